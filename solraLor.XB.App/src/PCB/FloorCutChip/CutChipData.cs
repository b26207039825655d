using System.Collections.Generic;
using Autodesk.Revit.DB;
using solraLor.XB.App.PCB.FloorCutChip.ViewModel;

namespace solraLor.XB.App.PCB.FloorCutChip
{
    /// <summary>
    /// 一个板角缺口：所在角、位置尺寸（mm）与钢筋处理；缺口挤出的轮廓线建好后存入NeedCurves
    /// </summary>
    public class CutChipData
    {
        /// <summary>
        /// 所在角：LeftTop、LeftBottom、RightTop、RightBottom
        /// </summary>
        public string MarkPosition { get; set; }

        /// <summary>
        /// 所在角，存入板数据的矩形洞口
        /// </summary>
        public solraLor.XB.DB.OpeningPosition Position { get; set; }

        /// <summary>
        /// 距板左边距离
        /// </summary>
        public int DistanceToLeft { get; set; }

        /// <summary>
        /// 距板下边距离
        /// </summary>
        public int DistanceToBottom { get; set; }

        /// <summary>
        /// 缺口长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 缺口宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 是否添加加强筋
        /// </summary>
        public bool IsNeedEnhance { get; set; }

        /// <summary>
        /// 钢筋伸出长度
        /// </summary>
        public int ExtendLength { get; set; }

        /// <summary>
        /// 钢筋处理方式
        /// </summary>
        public CutChipMode ChipMode { get; set; }

        /// <summary>
        /// 缺口挤出的轮廓线
        /// </summary>
        public List<Curve> NeedCurves { get; set; } = new List<Curve>();
    }
}

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Mvvm;

namespace solraLor.XB.App.Models
{
    /// <summary>
    /// 桁架配筋
    /// </summary>
    public class TrussRebarViewModel
    {
        /// <summary>
        /// 桁架钢筋高度H
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 桁架宽度B
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 上弦筋
        /// </summary>
        public int TopDiameter { get; set; }

        /// <summary>
        /// 下弦筋
        /// </summary>
        public int BottomDiameter { get; set; }

        /// <summary>
        /// 腹筋
        /// </summary>
        public int SideDiameter { get; set; }

        /// <summary>
        /// 钢筋间距
        /// </summary>
        public int Distance { get; set; }

        /// <summary>
        /// 添加线条是否沿X轴
        /// </summary>
        public bool RebarDirectionIsX { get; set; }
    }
}

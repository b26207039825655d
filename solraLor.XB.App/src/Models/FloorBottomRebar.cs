using DevExpress.Mvvm;
using System.ComponentModel.DataAnnotations;
using Autodesk.Revit.DB;
using solraLor.XB.DB;
using System.Windows;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace solraLor.XB.App.Models
{
    /// <summary>
    /// 底筋显示模型
    /// </summary>
    public class FloorBottomRebar
    {
        /// <summary>
        /// 底筋直径
        /// </summary>
        public int Diameter { get; set; }

        /// <summary>
        /// 底筋间距
        /// </summary>
        public int Distance { get; set; }

        /// <summary>
        /// 添加线条是否沿X轴
        /// </summary>
        public bool RebarDirectionIsX { get; set; }

        /// <summary>
        /// 底筋是否左出筋
        /// </summary>
        public bool IsLeftBend { get; set; } = false;

        /// <summary>
        /// 底筋是否右出筋
        /// </summary>
        public bool IsRightBend { get; set; } = false;

        /// <summary>
        /// 底筋两侧伸长类型
        /// </summary>
        public solraLor.XB.DB.RebarStretchType StretchType { get; set; }

        /// <summary>
        /// 左伸长
        /// </summary>
        public int LeftStretchLength { get; set; }

        /// <summary>
        /// 右伸长
        /// </summary>
        public int RightStretchLength { get; set; }

        /// <summary>
        /// 第一根底筋距板边距离
        /// </summary>
        public int FirstRebarDistanceToEdge { get; set; }

        /// <summary>
        /// 底筋与板内缘偏移距离
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// 底筋钢筋等级
        /// </summary>
        public string RebarGrade { get; set; }
    }
}

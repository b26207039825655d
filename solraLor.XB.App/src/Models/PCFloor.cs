using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace solraLor.XB.App.Models
{
    /// <summary>
    /// PCmodel
    /// </summary>
    public class PCFloor
    {
        /// <summary>
        /// 前缀
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// 楼板命名
        /// </summary>
        public string FloorName { get; set; }

        /// <summary>
        /// 长
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 宽
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 厚
        /// </summary>
        public int Thickness { get; set; }

        /// <summary>
        /// 保护层厚度
        /// </summary>
        public int ProtectiveLayerThickness { get; set; }

        /// <summary>
        /// 添加线条是否沿X轴
        /// </summary>
        public bool RebarDirectionIsX { get; set; }

        /// <summary>
        /// 是否导入原板边线
        /// </summary>
        public bool IsLoadInProject { get; set; } = true;

        /// <summary>
        /// 板编号
        /// </summary>
        public int FloorIndex { get; set; } = 1;

        /// <summary>
        /// PC板外轮廓线
        /// </summary>
        public List<Line> ProfileCurves { get; set; }

        /// <summary>
        /// PC板外轮廓线
        /// </summary>
        public List<Line> PCFloorCurves { get; set; }
    }
}

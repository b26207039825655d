using System.Collections.Generic;
using PC.Core.Base;

namespace PC.Core.Model
{
    /// <summary>
    /// 导出的楼板数据：楼板批量创建读入的模型文件
    /// </summary>
    public class ExportFloorModel
    {
        /// <summary>
        /// 基点
        /// </summary>
        public Point2i BasePoint { get; set; }

        /// <summary>
        /// 保护层厚度
        /// </summary>
        public int ProtectLayerThick { get; set; }

        /// <summary>
        /// 各块板
        /// </summary>
        public List<FloorShapeModel> ShapeModels { get; set; } = new List<FloorShapeModel>();
    }
}

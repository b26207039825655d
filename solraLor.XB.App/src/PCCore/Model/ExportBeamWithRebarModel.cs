using System.Collections.Generic;

namespace PC.Core.Model
{
    /// <summary>
    /// 导出的梁(含钢筋)数据：梁批量创建读入的模型文件
    /// </summary>
    public class ExportBeamWithRebarModel
    {
        /// <summary>
        /// 各根梁
        /// </summary>
        public List<BeamWithRebarModel> ShapeModels { get; set; } = new List<BeamWithRebarModel>();
    }
}

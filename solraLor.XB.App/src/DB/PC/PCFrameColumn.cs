using System.Collections.Generic;

namespace solraLor.XB.DB.PC
{
    /// <summary>
    /// 预制框架柱（尺寸单位mm）
    /// </summary>
    public class PCFrameColumn
    {
        /// <summary>
        /// 纵筋
        /// </summary>
        public List<StraightRebar> StraightRebars { get; set; } = new List<StraightRebar>();

        /// <summary>
        /// 灌浆套筒
        /// </summary>
        public List<Sleeve> Sleeves { get; set; } = new List<Sleeve>();

        /// <summary>
        /// 预埋件
        /// </summary>
        public List<ElectricalBox> EmbeddedCompoments { get; set; } = new List<ElectricalBox>();
    }
}

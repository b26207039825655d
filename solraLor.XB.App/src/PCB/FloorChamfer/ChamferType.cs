using System.ComponentModel;

namespace solraLor.XB.App.PCB.FloorChamfer
{
    /// <summary>
    /// 倒角的类型
    /// </summary>
    public enum ChamferType
    {
        /// <summary> 三角形 </summary>
        [Description("三角形")] Triangle,
        /// <summary> 四边形 </summary>
        [Description("四边形")] Quadrilateral,
        /// <summary> 防裂凹槽 </summary> 
        [Description("防裂凹槽")] Fillister,
    }
}

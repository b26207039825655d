using System.ComponentModel;

namespace solraLor.XB.App.Models
{
    /// <summary>
    /// 钢筋方向
    /// </summary>
    public enum RebarDirection
    {
        /// <summary> X方向 </summary>
        [Description("X方向")] X,
        /// <summary> Y方向 </summary>
        [Description("Y方向")] Y
    }
}

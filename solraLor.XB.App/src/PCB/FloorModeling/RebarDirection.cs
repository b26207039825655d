using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorModeling
{
    /// <summary>
    /// 钢筋方向
    /// </summary>
    public enum RebarDirection
    {
        /// <summary> X方向 </summary>
        [Display(Name = "X方向", Description = "钢筋方向 - X方向")]
        [System.ComponentModel.ReadOnly(false)]
        X,
        /// <summary> Y方向 </summary>
        [Display(Name = "Y方向", Description = "钢筋方向 - Y方向")]
        [System.ComponentModel.ReadOnly(false)]
        Y
    }
}

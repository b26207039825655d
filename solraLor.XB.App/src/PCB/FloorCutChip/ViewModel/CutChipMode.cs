/*
 * Two rebar modes, truncate or extend for lapping, each labeled through Display attributes and
 * marked not read-only.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorCutChip.ViewModel
{
    public enum CutChipMode
    {
        /// <summary> 截断 </summary>
        [Display(Name = "截断", Description = "截断钢筋")]
        [ReadOnly(false)]
        Truncation,
        /// <summary> （伸出）搭接 </summary>
        [Display(Name = "伸出(搭接)", Description = "钢筋伸出长度")]
        [ReadOnly(false)]
        Join
    }
}

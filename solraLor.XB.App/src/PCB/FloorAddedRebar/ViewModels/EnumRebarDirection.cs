/*
 * Rebar direction options, X and Y, each carrying a Display name and description and marked not
 * read-only.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorAddedRebar.ViewModels
{
    public enum EnumRebarDirection
    {
        /// <summary> X方向 </summary>
        [Display(Name = "X方向", Description = "钢筋方向 - X方向")]
        [ReadOnly(false)]
        X,
        /// <summary> Y方向 </summary>
        [Display(Name = "Y方向", Description = "钢筋方向 - Y方向")]
        [ReadOnly(false)]
        Y,
    }
}

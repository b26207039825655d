/*
 * Composite slab types, one-way or two-way, labeled through Display attributes and marked not
 * read-only; Single is 0 and Double is 1.
 */
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorSpliting.ViewModel
{
    /// <summary>
    /// 叠合板的类型
    /// </summary>
    public enum PCSlabCategory
    {
        [Display(Name = "单向板", Description = "叠合板类型 - 单向板")]
        [System.ComponentModel.ReadOnly(false)]
        Single,
        [Display(Name = "双向板", Description = "叠合板类型 - 双向板")]
        [System.ComponentModel.ReadOnly(false)]
        Double,
    }
}

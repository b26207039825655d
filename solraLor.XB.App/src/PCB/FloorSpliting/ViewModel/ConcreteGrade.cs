/*
 * Concrete strength grades C30 to C60 for floor splitting. The names, order and Display text match
 * the floor modeling grade enum, but this is a separate type, so values of the two cannot be
 * assigned to each other without a cast.
 */
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorSpliting.ViewModel
{
    /// <summary>
    /// 混凝土强度等级
    /// </summary>
    public enum ConcreteGrade
    {
        [Display(Name = "C30", Description = "混凝土强度等级 - C30")]
        [System.ComponentModel.ReadOnly(false)]
        C30,
        [Display(Name = "C35", Description = "混凝土强度等级 - C35")]
        [System.ComponentModel.ReadOnly(false)]
        C35,
        [Display(Name = "C40", Description = "混凝土强度等级 - C40")]
        [System.ComponentModel.ReadOnly(false)]
        C40,
        [Display(Name = "C45", Description = "混凝土强度等级 - C45")]
        [System.ComponentModel.ReadOnly(false)]
        C45,
        [Display(Name = "C50", Description = "混凝土强度等级 - C50")]
        [System.ComponentModel.ReadOnly(false)]
        C50,
        /// <summary>
        /// Declared right after C50, so its underlying value is 5.
        /// </summary>
        [Display(Name = "C60", Description = "混凝土强度等级 - C60")]
        [System.ComponentModel.ReadOnly(false)]
        C60,
    }
}

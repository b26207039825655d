/*
 * Concrete strength grades C30 to C60 for floor modeling. Each grade uses its own name as the
 * Display name, has a description and is marked not read-only.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorModeling
{
    /// <summary>
    /// 混凝土强度等级
    /// </summary>
    public enum ConcreteGrade
    {
        [Display(Name = "C30", Description = "混凝土强度等级 - C30")]
        [ReadOnly(false)]
        C30,
        [Display(Name = "C35", Description = "混凝土强度等级 - C35")]
        [ReadOnly(false)]
        C35,
        [Display(Name = "C40", Description = "混凝土强度等级 - C40")]
        [ReadOnly(false)]
        C40,
        [Display(Name = "C45", Description = "混凝土强度等级 - C45")]
        [ReadOnly(false)]
        C45,
        [Display(Name = "C50", Description = "混凝土强度等级 - C50")]
        [ReadOnly(false)]
        C50,
        /// <summary>
        /// Declared right after C50, so its underlying value is 5.
        /// </summary>
        [Display(Name = "C60", Description = "混凝土强度等级 - C60")]
        [ReadOnly(false)]
        C60,
    }
}

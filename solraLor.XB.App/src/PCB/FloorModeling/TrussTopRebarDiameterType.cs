/*
 * Top chord bar diameters for truss rebar, 8, 10 or 12, with the number as Display name. The
 * underlying values are 0 to 2, not the diameters.
 */
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorModeling
{
    /// <summary>
    /// 桁架钢筋的直径
    /// </summary>
    public enum TrussTopRebarDiameterType
    {
        [Display(Name = "8", Description = "桁架筋上弦筋直径 - 8")]
        [System.ComponentModel.ReadOnly(false)]
        D8,
        [Display(Name = "10", Description = "桁架筋上弦筋直径 - 10")]
        [System.ComponentModel.ReadOnly(false)]
        D10,
        [Display(Name = "12", Description = "桁架筋上弦筋直径 - 12")]
        [System.ComponentModel.ReadOnly(false)]
        D12,
    }
}

/*
 * Truss rebar widths of 80 or 100, named in Display; the underlying values are 0 and 1, not the
 * widths.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorModeling
{
    public enum TrussWidthOption
    {
        [Display(Name = "80", Description = "桁架筋宽度 - 80")]
        [System.ComponentModel.ReadOnly(false)]
        W80,
        [Display(Name = "100", Description = "桁架筋宽度 - 100")]
        [System.ComponentModel.ReadOnly(false)]
        W100,
    }
}

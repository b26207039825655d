/*
 * Families that can be placed; the only option is the 86 wiring box.
 */
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorPutBox.ViewModel
{
    public enum FamilyCategory
    {
        [Display(Name = "86线盒", Description = "放置族名称 - 86线盒")]
        [System.ComponentModel.ReadOnly(false)]
        Box86,
    }
}

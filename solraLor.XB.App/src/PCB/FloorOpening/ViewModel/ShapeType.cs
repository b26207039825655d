/*
 * Opening shapes, rectangle or circle, labeled through Display attributes, with values matching
 * OpeningType: 0 for rectangle, 1 for circle.
 */
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorOpening.ViewModel
{
    public enum ShapeType
    {
        [Display(Name = "矩形", Description = "洞口类型 - 矩形")]
        [System.ComponentModel.ReadOnly(false)]
        Rectangle,

        [Display(Name = "圆形", Description = "洞口类型 - 圆形")]
        [System.ComponentModel.ReadOnly(false)]
        Circle
    }
}

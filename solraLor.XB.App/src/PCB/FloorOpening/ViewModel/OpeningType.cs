/*
 * Opening shapes, rectangle or circle, with no display attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorOpening.ViewModel
{
    public enum OpeningType
    {
        Rectangle,
        Circle
    }
}

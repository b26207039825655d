/*
 * Two enums state which ends of a bar extend, one enum per direction. The X enum names left and
 * right ends, the Y enum top and bottom, and both also offer both ends or neither.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorModeling
{
    public enum SteelBarExtendModeOptions_X
    {
        [Display(Name = "两端伸出", Description = "钢筋形式 - 两端伸出")]
        [ReadOnly(false)]
        Both,
        [Display(Name = "左端伸出", Description = "钢筋形式 - 左端伸出")]
        [ReadOnly(false)]
        Left,
        [Display(Name = "右端伸出", Description = "钢筋形式 - 右端伸出")]
        [ReadOnly(false)]
        Right,
        [Display(Name = "均不伸出", Description = "钢筋形式 - 均不伸出")]
        [ReadOnly(false)]
        None,
    }

    /// <summary>
    /// Both and None have the same values as in the X enum, 0 and 3, while Top and Bottom take the
    /// values of Left and Right.
    /// </summary>
    public enum SteelBarExtendModeOptions_Y
    {
        [Display(Name = "两端伸出", Description = "钢筋形式 - 两端伸出")]
        [ReadOnly(false)]
        Both,
        [Display(Name = "上端伸出", Description = "钢筋形式 - 上端伸出")]
        [ReadOnly(false)]
        Top,
        [Display(Name = "下端伸出", Description = "钢筋形式 - 下端伸出")]
        [ReadOnly(false)]
        Bottom,
        [Display(Name = "均不伸出", Description = "钢筋形式 - 均不伸出")]
        [ReadOnly(false)]
        None,
    }
}

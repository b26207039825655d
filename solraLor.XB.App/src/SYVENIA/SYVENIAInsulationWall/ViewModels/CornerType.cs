/*
 * Lists the corner types Both, Left and Right numbered 0 to 2, the same as the PCF list but as a
 * separate type.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.SYVENIA.SYVENIAInsulationWall.ViewModels
{
	#region 枚举
	public enum CornerType
	{
		[Display(Name = "两端", Description = "转角类型 - 两端")]
		[ReadOnly(false)]
		Both = 0,
		[Display(Name = "左端", Description = "转角类型 - 左端")]
		[ReadOnly(false)]
		Left = 1,
		[Display(Name = "右端", Description = "转角类型 - 右端")]
		[ReadOnly(false)]
		Right = 2,
	}
	#endregion
}

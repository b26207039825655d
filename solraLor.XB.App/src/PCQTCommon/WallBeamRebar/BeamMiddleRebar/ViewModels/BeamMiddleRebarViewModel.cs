/*
 * Lists the inner bend and horizontal position choices for a wall beam's middle rebar. Each member
 * has a Display Name and a "label - value" Description.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamMiddleRebar.ViewModels
{
	#region 枚举
	/// <summary>
	/// Values run 1 to 3, so zero names no bend.
	/// </summary>
	public enum BeamMiddleRebarInnerBend
	{
		[Display(Name = "向内弯", Description = "板内弯折 - 向内弯")]
		[ReadOnly(false)]
		Inner = 1,
		[Display(Name = "向上弯", Description = "板内弯折 - 向上弯")]
		[ReadOnly(false)]
		Up = 2,
		[Display(Name = "不弯折", Description = "板内弯折 - 不弯折")]
		[ReadOnly(false)]
		None = 3
	}

	public enum BeamMiddleRebarHorizontalPosition
	{
		/// <summary>
		/// StirrupInner is 1 and StirrupOut is 2; there is no zero member.
		/// </summary>
		[Display(Name = "箍筋内", Description = "梁腰筋水平位置 - 箍筋内")]
		[ReadOnly(false)]
		StirrupInner = 1,
		[Display(Name = "箍筋外", Description = "梁腰筋水平位置 - 箍筋外")]
		[ReadOnly(false)]
		StirrupOut = 2,
	}
	#endregion
}

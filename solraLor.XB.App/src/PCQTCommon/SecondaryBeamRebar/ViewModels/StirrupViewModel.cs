/*
 * Lists the secondary beam position, the main rebar bend and the main rebar count used by the
 * secondary beam rebar settings. Each member has a Display Name and a "label - value" Description.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.ViewModels
{
	#region 枚举
	/// <summary>
	/// 次梁位置
	/// </summary>
	public enum SBeamLocaltionOption
	{
		/// <summary>
		/// Only the two position members also carry a System.ComponentModel Description, holding
		/// just "前" or "后". Reading that attribute gives the short text, while Display.Description
		/// gives the prefixed one.
		/// </summary>
		[Description("前")]
		[Display(Name = "前", Description = "次梁位置 - 前")]
		[ReadOnly(false)]
		Front = 1,
		[Description("后")]
		[Display(Name = "后", Description = "次梁位置 - 后")]
		[ReadOnly(false)]
		Back = 2
	}

	/// <summary>
	/// 弯折情况
	/// </summary>
	public enum SBeamMainRebarBendType
	{
		/// <summary>
		/// Values run 1 to 3, so zero names no bend type.
		/// </summary>
		[Display(Name = "向上弯", Description = "弯折情况 - 向上弯")]
		[ReadOnly(false)]
		Up = 1,
		[Display(Name = "向下弯", Description = "弯折情况 - 向下弯")]
		[ReadOnly(false)]
		Down = 2,
		[Display(Name = "不弯折", Description = "弯折情况 - 不弯折")]
		[ReadOnly(false)]
		None = 3
	}

	/// <summary>
	/// 数量
	/// </summary>
	public enum SBeamMainRebar
	{
		/// <summary>
		/// Here the integer equals the count: Single is 1 and Double is 2.
		/// </summary>
		[Display(Name = "单个", Description = "数量 - 单个")]
		[ReadOnly(false)]
		Single = 1,
		[Display(Name = "两个", Description = "数量 - 两个")]
		[ReadOnly(false)]
		Double = 2
	}
	#endregion
}

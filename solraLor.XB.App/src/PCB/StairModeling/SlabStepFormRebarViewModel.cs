/*
 * Lists the choices for stair step chamfer shape, anti-slip groove shape, through-hole shape,
 * platform join side and embedment count. Each member carries a Display Name and a "label - value"
 * Description. Only the first three lists also mark their members Editable(true).
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.StairModeling
{
	#region 枚举
	/// <summary>
	/// 踏步倒角样式
	/// </summary>
	public enum StepChamferOptions
	{
		[Display(Name = "直线", Description = "踏步倒角样式 - 直线")]
		[ReadOnly(false)]
		[Editable(true)]
		StraightLine = 0,
		[Display(Name = "弧形", Description = "踏步倒角样式 - 弧形")]
		[ReadOnly(false)]
		[Editable(true)]
		Arc = 1,
		/// <summary>
		/// None is last, at 2, so an unset StepChamferOptions holds StraightLine, not None.
		/// </summary>
		[Display(Name = "无", Description = "踏步倒角样式 - 无")]
		[ReadOnly(false)]
		[Editable(true)]
		None = 2,
	}

	/// <summary>
	/// 防滑槽样式
	/// </summary>
	public enum AntislipGrooveOptions
	{
		/// <summary>
		/// Trapezoid is 0 and so the default value; the no-groove option is None at 2.
		/// </summary>
		[Display(Name = "梯形", Description = "防滑槽样式 - 圆")]
		[ReadOnly(false)]
		[Editable(true)]
		Trapezoid = 0,
		[Display(Name = "半圆", Description = "防滑槽样式 - 半圆")]
		[ReadOnly(false)]
		[Editable(true)]
		Semicircle = 1,
		[Display(Name = "无", Description = "防滑槽样式 - 无")]
		[ReadOnly(false)]
		[Editable(true)]
		None = 2,
	}

	/// <summary>
	/// 通孔样式
	/// </summary>
	public enum GrooveStyleOptions
	{
		[Display(Name = "圆", Description = "通孔样式 - 圆")]
		[ReadOnly(false)]
		[Editable(true)]
		Circle = 0,
		[Display(Name = "方", Description = "通孔样式 - 方")]
		[ReadOnly(false)]
		[Editable(true)]
		Rectangle = 1,
	}


	/// <summary>
	/// 平台连接方式
	/// </summary>
	public enum PlatformJoinOptions
	{
		[Display(Name = "左", Description = "平台连接方式 - 左")]
		[ReadOnly(false)]
		Left = 0,
		[Display(Name = "右", Description = "平台连接方式 - 右")]
		[ReadOnly(false)]
		Right = 1,
	}

	/// <summary>
	/// 埋件数量
	/// </summary>
	public enum EmbedmentNumberOptions
	{
		/// <summary>
		/// The stored integer is the count minus one: One is 0 and Two is 1.
		/// </summary>
		[Display(Name = "1", Description = "埋件数量 - 1")]
		[ReadOnly(false)]
		One = 0,
		[Display(Name = "2", Description = "埋件数量 - 2")]
		[ReadOnly(false)]
		Two = 1,
	}
	#endregion
}

/*
 * Lists the choices for beam alignment, stirrup form and rabbet type in this wall family. Each
 * member has a Display Name and a "label - value" Description.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.ViewModels
{
	#region 枚举
	/// <summary>
	/// 梁定位
	/// </summary>
	public enum BeamLocaltionTypes
	{
		/// <summary>
		/// Numbering starts at 1, so a zero-initialised BeamLocaltionTypes or BeamStirrupTypes
		/// matches no named member.
		/// </summary>
		[Display(Name = "外侧对齐", Description = "梁定位 - 外侧对齐")]
		[ReadOnly(false)]
		OutSide = 1,
		[Display(Name = "内侧对齐", Description = "梁定位 - 内侧对齐")]
		[ReadOnly(false)]
		InnerSide = 2,
		[Display(Name = "中心对齐", Description = "梁定位 - 中心对齐")]
		[ReadOnly(false)]
		Center = 3
	}

	/// <summary>
	/// 箍筋形式
	/// </summary>
	public enum BeamStirrupTypes
	{
		[Display(Name = "封闭", Description = "箍筋形式 - 封闭")]
		[ReadOnly(false)]
		Close = 1,
		[Display(Name = "开口", Description = "箍筋形式 - 开口")]
		[ReadOnly(false)]
		Open = 2
	}

	/// <summary>
	/// 槽类型
	/// </summary>
	public enum RabbetCategory
	{
		/// <summary>
		/// Unlike the two lists above, this one starts at 0, so Groove is its default value.
		/// </summary>
		[Display(Name = "凹槽", Description = "槽类型 - 凹槽")]
		[ReadOnly(false)]
		Groove = 0,
		[Display(Name = "企口", Description = "槽类型 - 企口")]
		[ReadOnly(false)]
		Rabbat = 1,
		[Display(Name = "无", Description = "槽类型 - 无")]
		[ReadOnly(false)]
		None = 2,
	}
	#endregion
}

/*
 * Lists the family names that can be placed as embedments, the placement direction (up or right)
 * and the view the placement is made in (inner or outer). Each member has a Display Name and a
 * "label - value" Description.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCQTCommon.PutEmbedded.ViewModels
{

	#region 枚举
	/// <summary>
	/// 放置族名称
	/// </summary>
	public enum FamilyCategory
	{
		/// <summary>
		/// Nine families are indexed 0 to 8. Box86 is 0 and so the default value.
		/// </summary>
		[Display(Name = "86线盒", Description = "放置族名称 - 86线盒")]
		[ReadOnly(false)]
		Box86 = 0,
		[Display(Name = "S31", Description = "放置族名称 - S31")]
		[ReadOnly(false)]
		S31 = 1,
		[Display(Name = "S32", Description = "放置族名称 - S32")]
		[ReadOnly(false)]
		S32 = 2,
		[Display(Name = "吊钉", Description = "放置族名称 - 吊钉")]
		[ReadOnly(false)]
		HangNail = 3,
		[Display(Name = "S19", Description = "放置族名称 - S19")]
		[ReadOnly(false)]
		S19 = 4,
		[Display(Name = "单线盒手孔", Description = "放置族名称 - 单线盒手孔")]
		[ReadOnly(false)]
		SingleHandHole = 5,
		[Display(Name = "双线盒手孔", Description = "放置族名称 - 双线盒手孔")]
		[ReadOnly(false)]
		DoubleHandHole = 6,
		/// <summary>
		/// The member is named D20Hole, but its Display Name is only "圆孔" (round hole), so UI text
		/// and code names differ here.
		/// </summary>
		[Display(Name = "圆孔", Description = "放置族名称 - 圆孔")]
		[ReadOnly(false)]
		D20Hole = 7,
		/// <summary>
		/// Index 8 is ConnectRebar here. In the SYVENIA put-box list the same integer 8 is U42, so
		/// stored numbers are not interchangeable between the two lists.
		/// </summary>
		[Display(Name = "竖向连接钢筋", Description = "放置族名称 - 竖向连接钢筋")]
		[ReadOnly(false)]
		ConnectRebar = 8,
	}

	/// <summary>
	/// 布置方向
	/// </summary>
	public enum PutDirection
	{
		/// <summary>
		/// Up is 0 and therefore the default direction.
		/// </summary>
		[Display(Name = "向上", Description = "布置方向 - 向上")]
		[ReadOnly(false)]
		Up = 0,
		[Display(Name = "向右", Description = "布置方向 - 向右")]
		[ReadOnly(false)]
		Right = 1,
	}

	/// <summary>
	/// 布置视图
	/// </summary>
	public enum ViewCategory
	{
		/// <summary>
		/// InnerView is 0 and the default view. The outer view is the member named OUT.
		/// </summary>
		[Display(Name = "内视图", Description = "布置视图 - 内视图")]
		[ReadOnly(false)]
		InnerView = 0,
		[Display(Name = "外视图", Description = "布置视图 - 外视图")]
		[ReadOnly(false)]
		OUT = 1,
	}
	#endregion
}

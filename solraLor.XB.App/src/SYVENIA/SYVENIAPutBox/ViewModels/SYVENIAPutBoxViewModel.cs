/*
 * Lists the families that can be placed in a box, the placement direction and the placement view
 * for this wall type. Each member has a Display Name and a "label - value" Description. Indexes 0
 * to 7 match the PCQTCommon embedment list by name and number.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.ViewModels
{
	#region 枚举
	/// <summary>
	/// 放置族名称
	/// </summary>
	public enum FamilyCategory
	{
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
		/// Its Display Name is "圆洞", where the PCQTCommon list uses "圆孔" for the same member.
		/// </summary>
		[Display(Name = "圆洞", Description = "放置族名称 - 圆洞")]
		[ReadOnly(false)]
		D20Hole = 7,
		/// <summary>
		/// Index 8 is U42 here, where the PCQTCommon list has ConnectRebar. A stored 8 therefore
		/// means a different family depending on which enum reads it.
		/// </summary>
		[Display(Name = "板板连接件", Description = "放置族名称 - 板板连接件")]
		[ReadOnly(false)]
		U42 = 8,
	}

	/// <summary>
	/// 布置方向
	/// </summary>
	public enum PutDirection
	{
		/// <summary>
		/// Up is 0 and the default direction.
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
		/// InnerView is 0 and the default; the outer view is named OUT.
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

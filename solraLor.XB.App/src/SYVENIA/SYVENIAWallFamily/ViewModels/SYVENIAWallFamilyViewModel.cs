/*
 * Lists the choices for rabbet location, horizontal rebar form, two rebar distance lists and the
 * sleeve model for this wall family. Each member has a Display Name and a "label - value"
 * Description. The distance and sleeve lists store an index, not the number shown.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;


namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.ViewModels
{
	#region 枚举
	/// <summary>
	/// Values start at 1, so a zero-initialised value matches neither Inner nor Out.
	/// </summary>
	public enum RabbetLocationTypes
	{
		[Display(Name = "内", Description = "企口位置 - 内")]
		[ReadOnly(false)]
		Inner = 1,
		[Display(Name = "外", Description = "企口位置 - 外")]
		[ReadOnly(false)]
		Out = 2
	}

	/// <summary>
	/// Forms are numbered 1 to 3, so zero names none.
	/// </summary>
	public enum HRebarTypes
	{
		[Display(Name = "弯钩", Description = "水平钢筋形式 - 弯钩")]
		[ReadOnly(false)]
		BendHook = 1,
		[Display(Name = "直锚", Description = "水平钢筋形式 - 直锚")]
		[ReadOnly(false)]
		Straight = 2,
		[Display(Name = "封闭", Description = "水平钢筋形式 - 封闭")]
		[ReadOnly(false)]
		CloseHoop = 3,
	}

	/// <summary>
	/// D0 is appended at 3 after D600. The indexes therefore do not follow the size of the
	/// distance, and comparing members numerically does not compare distances.
	/// </summary>
	public enum VRebar3_CentralDistance
	{
		[Display(Name = "400", Description = "钢筋边距 - 400")]
		[ReadOnly(false)]
		D400 = 0,
		[Display(Name = "500", Description = "钢筋边距 - 500")]
		[ReadOnly(false)]
		D500 = 1,
		[Display(Name = "600", Description = "钢筋边距 - 600")]
		[ReadOnly(false)]
		D600 = 2,
		/// <summary>
		/// Casting D0 gives 3, not 0; the zero distance must come from the member or its Display
		/// Name.
		/// </summary>
		[Display(Name = "0", Description = "钢筋边距 - 0")]
		[ReadOnly(false)]
		D0 = 3,
	}

	/// <summary>
	/// Same first three members as VRebar3_CentralDistance, without the zero option.
	/// </summary>
	public enum VRebar3_EdgeDistance
	{
		[Display(Name = "400", Description = "钢筋边距 - 400")]
		[ReadOnly(false)]
		D400 = 0,
		[Display(Name = "500", Description = "钢筋边距 - 500")]
		[ReadOnly(false)]
		D500 = 1,
		[Display(Name = "600", Description = "钢筋边距 - 600")]
		[ReadOnly(false)]
		D600 = 2,
	}

	/// <summary>
	/// Eleven sleeve models are indexed 0 to 10 in ascending size. GT4_25 casts to 6, so the size
	/// number must be read from the name or the Display Name.
	/// </summary>
	public enum WallSleeveCategory
	{
		[Display(Name = "GT4 12", Description = "套筒型号 - GT4 12")]
		[ReadOnly(false)]
		GT4_12 = 0,
		[Display(Name = "GT4 14", Description = "套筒型号 - GT4 14")]
		[ReadOnly(false)]
		GT4_14 = 1,
		[Display(Name = "GT4 16", Description = "套筒型号 - GT4 16")]
		[ReadOnly(false)]
		GT4_16 = 2,
		[Display(Name = "GT4 18", Description = "套筒型号 - GT4 18")]
		[ReadOnly(false)]
		GT4_18 = 3,
		[Display(Name = "GT4 20", Description = "套筒型号 - GT4 20")]
		[ReadOnly(false)]
		GT4_20 = 4,
		[Display(Name = "GT4 22", Description = "套筒型号 - GT4 22")]
		[ReadOnly(false)]
		GT4_22 = 5,
		[Display(Name = "GT4 25", Description = "套筒型号 - GT4 25")]
		[ReadOnly(false)]
		GT4_25 = 6,
		[Display(Name = "GT4 28", Description = "套筒型号 - GT4 28")]
		[ReadOnly(false)]
		GT4_28 = 7,
		[Display(Name = "GT4 32", Description = "套筒型号 - GT4 32")]
		[ReadOnly(false)]
		GT4_32 = 8,
		[Display(Name = "GT4 36", Description = "套筒型号 - GT4 36")]
		[ReadOnly(false)]
		GT4_36 = 9,
		[Display(Name = "GT4 40", Description = "套筒型号 - GT4 40")]
		[ReadOnly(false)]
		GT4_40 = 10,
	}
	#endregion
}

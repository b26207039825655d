/*
 * Lists the fixed choices for a truss rebar's top chord diameter, the truss width and the rebar
 * grade. Each member pairs a Display Name holding the bare value with a Description in the form
 * "label - value", and each is marked ReadOnly(false). Nothing in these types converts between
 * them; each is a standalone list.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorSpliting.ViewModel
{
	#region 枚举
	/// <summary>
	/// 桁架筋上弦筋直径
	/// </summary>
	public enum TrussTopRebarDiameterType
	{
		/// <summary>
		/// The integer behind each member is its list index, not the diameter. D8 casts to 0 and
		/// D12 casts to 2, so code that needs the number 8, 10 or 12 must read the Display Name or
		/// map the member.
		/// </summary>
		[Display(Name = "8", Description = "桁架筋上弦筋直径 - 8")]
		[ReadOnly(false)]
		D8 = 0,
		[Display(Name = "10", Description = "桁架筋上弦筋直径 - 10")]
		[ReadOnly(false)]
		D10 = 1,
		[Display(Name = "12", Description = "桁架筋上弦筋直径 - 12")]
		[ReadOnly(false)]
		D12 = 2,
	}

	/// <summary>
	/// 桁架筋宽度
	/// </summary>
	public enum TrussWidthOption
	{
		/// <summary>
		/// As with the diameters, W80 is 0 and W100 is 1, so the width value has to come from the
		/// Display Name rather than a cast.
		/// </summary>
		[Display(Name = "80", Description = "桁架筋宽度 - 80")]
		[ReadOnly(false)]
		W80 = 0,
		[Display(Name = "100", Description = "桁架筋宽度 - 100")]
		[ReadOnly(false)]
		W100 = 1,
	}

	/// <summary>
	/// The seven grades are indexed 0 to 6 in the listed order, so HPB300 is also the default value
	/// of an unset RebarGrade.
	/// </summary>
	public enum RebarGrade
	{
		[Display(Name = "HPB300", Description = "钢筋等级 - HPB300")]
		[ReadOnly(false)]
		HPB300 = 0,
		[Display(Name = "HRB335", Description = "钢筋等级 - HRB335")]
		[ReadOnly(false)]
		HRB335 = 1,
		[Display(Name = "HRBF335", Description = "钢筋等级 - HRBF335")]
		[ReadOnly(false)]
		HRBF335 = 2,
		[Display(Name = "HRB400", Description = "钢筋等级 - HRB400")]
		[ReadOnly(false)]
		HRB400 = 3,
		[Display(Name = "HRBF400", Description = "钢筋等级 - HRBF400")]
		[ReadOnly(false)]
		HRBF400 = 4,
		[Display(Name = "HRB500", Description = "钢筋等级 - HRB500")]
		[ReadOnly(false)]
		HRB500 = 5,
		[Display(Name = "HRBF500", Description = "钢筋等级 - HRBF500")]
		[ReadOnly(false)]
		HRBF500 = 6,
	}
	#endregion
}

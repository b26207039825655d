using System.ComponentModel;
using System.ComponentModel.DataAnnotations;


namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.ViewModels
{
	#region 枚举
	public enum BeamBottomRebarOutBend
	{
		/// <summary>
		/// Up is 1 in this list but 2 in the inner bend list, so bend values cannot be copied
		/// between the two.
		/// </summary>
		[Display(Name = "向上弯", Description = "板内弯折 - 向上弯")]
		[ReadOnly(false)]
		Up = 1,
		[Display(Name = "向下弯", Description = "板内弯折 - 向下弯")]
		[ReadOnly(false)]
		Down = 2,
		[Display(Name = "不弯折", Description = "板内弯折 - 不弯折")]
		[ReadOnly(false)]
		None = 3
	}

	public enum BeamBottomRebarInnerBend
	{
		/// <summary>
		/// Values start at 1 and None is 3, as in the outer bend list.
		/// </summary>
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

	public enum BottomRebarPosition
	{
		/// <summary>
		/// DoubleSide is value 1, the first entry; a zero value matches no position.
		/// </summary>
		[Display(Name = "双侧", Description = "钢筋位置 - 双侧")]
		[ReadOnly(false)]
		DoubleSide = 1,
		[Display(Name = "内侧", Description = "钢筋位置 - 内侧")]
		[ReadOnly(false)]
		InnerSide = 2,
		[Display(Name = "外侧", Description = "钢筋位置 - 外侧")]
		[ReadOnly(false)]
		OutSide = 3,
		[Display(Name = "居中", Description = "钢筋位置 - 居中")]
		[ReadOnly(false)]
		Center = 4
	}
	#endregion
}

/*
 * Holds the bend and position choices for a wall beam's bottom rebar, plus a view model for the
 * left and right distances of that rebar within the selected wall's beam width. Setting either
 * distance while IsLREdited is false also sets the other side to BeamWidth minus the new value,
 * and then raises the flag. That flag is a static field, so all instances share it. Settings
 * forwards its own property changes as changes of Settings.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.UI;


namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.ViewModels
{
	#region 枚举
	/// <summary>
	/// Bend choices numbered 1 to 3; a zero value matches no member.
	/// </summary>
	public enum BeamBottomRebarOutBend
	{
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

	/// <summary>
	/// Positions are numbered 1 to 4, with DoubleSide first.
	/// </summary>
	public enum BottomRebarPosition
	{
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

	/// <summary>
	/// 梁底筋窗口的视图模型：居中布置时底筋距墙梁两侧面的左、右距，两者之和为梁宽
	/// </summary>
	public class BeamBottomRebarViewModel : PropertyChangedNotify
	{
		private double _leftDistance;/**< @brief 左距 */
		private double _rightDistance;/**< @brief 右距 */

		/// <summary>
		/// 是否编辑过左右距：点开标注时清零，其后第一次修改重算另一侧
		/// </summary>
		static public bool IsLREdited;

		/// <summary>
		/// Category and DisplayName group and label this property when it is shown in a property
		/// grid.
		/// </summary>
		[Category("底筋定位"), DisplayName("左距")]
		public double LeftDistance
		{
			get => _leftDistance; set
			{
				// The new value is stored and announced before the other side is worked out, so
				// the left change notice always comes first.
				_leftDistance = value; Notify(() => LeftDistance);
				// With no wall selected, only this side changes. Once the flag is set, each side
				// also changes alone.
				if (PcqtWall != null && !IsLREdited)
				{
					// The flag must be raised before the assignment below. Otherwise the
					// RightDistance setter would see it still false and write back into
					// LeftDistance, and the two setters would keep calling each other.
					IsLREdited = true;
					// Example: BeamWidth 200 and LeftDistance set to 50 give RightDistance 150. No
					// check keeps the result from going negative when the value exceeds the width.
					RightDistance = PcqtWall.BeamWidth - value;
				}
			}
		}

		[Category("底筋定位"), DisplayName("右距")]
		public double RightDistance
		{
			get => _rightDistance; set
			{
				_rightDistance = value; Notify(() => RightDistance);
				// Mirrors LeftDistance: whichever side is set first after the flag is cleared
				// decides the other.
				if (PcqtWall != null && !IsLREdited)
				{
					IsLREdited = true;
					// Example: BeamWidth 240 and RightDistance set to 90 give LeftDistance 150.
					LeftDistance = PcqtWall.BeamWidth - value;
				}
			}
		}

		/// <summary>
		/// Browsable(false) keeps this out of property-grid listings. BeamWidth is read from it on
		/// the first edit after the flag is cleared.
		/// </summary>
		[Browsable(false)]
		public PCQTWall PcqtWall { get; set; }/**< @brief 所选填充墙的数据 */

		private BeamBottomRebarModel _settings;

		/// <summary>
		/// 参数；其改动也作为Settings的改动通知，预览随之重画
		/// </summary>
		[Browsable(false)]
		public BeamBottomRebarModel Settings
		{
			get => _settings; set
			{
				_settings = value; Notify(() => Settings);
				// A null value adds no handler. Each non-null assignment adds a new handler to
				// that model, so any property change inside it raises a Settings notification.
				if (value != null) value.PropertyChanged += (s, e) => Notify(() => Settings);
			}
		}
	}
}

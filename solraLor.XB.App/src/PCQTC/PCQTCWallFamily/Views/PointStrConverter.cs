/*
 * Places dimension labels for the wall's front, right and top views, and computes three derived
 * lengths. values[0] names the dimension, and every later value becomes a double in v at the same
 * index, except the beam location enum, which is mapped to a factor instead. A double target goes
 * through a small switch of differences. A Point target is routed by whether the name starts with
 * "frontView", and names that match no case give 0.0 or the origin.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Views
{
	/// <summary>
	/// 标注文字的位置（mm，与各视图图形同一坐标：X向右、Y向上，楼面左端为原点）：values[0]为标注名，其后为该标注量取的参数。
	/// 水平标注放在所量边的中点，竖向标注放在所量边（或其外侧）的中点；绑定长度（double）时返回两参数之差的标注长度
	/// </summary>
	public class PointStrConverter : IMultiValueConverter
	{
		#region IMultiValueConverter 成员
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// 窗口设数据上下文前参数未到，不计算
			if (values == null || Array.IndexOf(values, DependencyProperty.UnsetValue) >= 0 || Array.IndexOf(values, null) >= 0)
			{
				// Returning a value of the requested type keeps both double and Point bindings
				// valid while inputs are still missing.
				return targetType == typeof(double) ? (object)0.0 : new Point();
			}
			var key = values[0].ToString();
			// v[0] is never filled, so parameters keep the index they have in values; a value that
			// fails to parse stays 0.
			var v = new double[values.Length];
			for (int i = 1; i < values.Length; i++)
			{
				// The factor is multiplied by the width difference below: beam 300 and wall 200
				// with Center give an offset of 50.
				if (values[i] is BeamLocaltionTypes type)
				{
					// 梁定位：外侧对齐时梁向墙外（-X）伸出两者宽度之差，中心对齐时伸出一半，内侧对齐时不伸出
					v[i] = type == BeamLocaltionTypes.OutSide ? 1 : type == BeamLocaltionTypes.Center ? 0.5 : 0;
				}
				else
				{
					double.TryParse(values[i].ToString(), out v[i]);
				}
			}

			if (targetType == typeof(double))
			{
				switch (key)
				{
					//墙顶至层顶：LevelHeight - BottomOffset - TotalHeight
					case "frontViewTotalToLevelTHeightDim":
					case "rightViewTotalToLevelHeightDim":
						// Level 3000, bottom offset 100 and total height 2600 give 300.
						return v[1] - v[2] - v[3];
					//窗底至墙底：LevelHeight - BeamHeight + BeamOverLevelHeight - WindowDistanceToBeamBottom - WindowHeight - BottomOffset
					case "frontViewWindowDisToWallBottomDim":
						// The double bindings pass a different parameter list from the Point ones.
						// Level 3000, beam 600, over level 100, window gap 200, window 1500 and
						// bottom offset 100 give 700.
						return v[1] - v[2] + v[3] - v[4] - v[5] - v[6];
					//窗距右端：WallLength - WindowDistanceToLeft - WindowWidth
					case "frontViewWindowDistanceRightDim":
						return v[1] - v[2] - v[3];
				}
				return 0.0;
			}

			//左侧标注文字在图形左端外的距离
			var outside = 400;

			// Any name without this prefix, including an unknown one, falls to the right and top
			// view branch.
			if (key.StartsWith("frontView"))
			{
				//正视各标注的参数：LeftSideLength, WallLength, BottomOffset, TotalHeight, LevelHeight, BeamHeight, BeamOverLevelHeight,
				//WindowDistanceToLeft, WindowWidth, WindowDistanceToBeamBottom, WindowHeight
				double left = v[1], length = v[2], bottom = v[3], height = v[4], level = v[5];
				// Level 3000, beam height 600 and over level 100 put the beam bottom at 2500; the
				// window top sits v[10] below it and the window bottom v[11] below that.
				double beamBottom = level - v[6] + v[7];
				double windowLeft = left + v[8], windowTop = beamBottom - v[10], windowBottom = windowTop - v[11];
				switch (key)
				{
					//墙长：墙底边中点
					case "frontViewLengthDim":
						return new Point(left + length / 2, bottom);
					//墙高：墙右边中点
					case "frontViewHeightDim":
						return new Point(left + length, bottom + height / 2);
					//底部偏移：墙右端楼面至墙底的中点
					case "frontViewBottomOffsetDim":
						return new Point(left + length, bottom / 2);
					//层高：图形左端外楼面至层顶的中点
					case "frontViewLevelHeightDim":
						// The X is a fixed 400 left of the origin, so the label clears the
						// drawing.
						return new Point(-outside, level / 2);
					//墙顶至层顶：墙右端墙顶至层顶的中点
					case "frontViewTotalToLevelTHeightDim":
						return new Point(left + length, (bottom + height + level) / 2);
					//梁高：梁右边中点
					case "frontViewBeamHeightDim":
						return new Point(left + length, beamBottom + v[6] / 2);
					//窗宽：窗底边中点
					case "frontViewWindowWidthDim":
						return new Point(windowLeft + v[9] / 2, windowBottom);
					//窗高：窗右边中点
					case "frontViewWindowHeightDim":
						return new Point(windowLeft + v[9], windowBottom + v[11] / 2);
					//窗顶至梁底：两者之间的中点
					case "frontViewWindowDisToBeamBottomDim":
						return new Point(windowLeft + v[9] / 2, windowTop + v[10] / 2);
					//窗距左端：墙左端至窗左边的中点，窗高的一半处
					case "frontViewWindowDistanceLeftDim":
						return new Point(left + v[8] / 2, windowBottom + v[11] / 2);
					//窗底至墙底：两者之间的中点
					case "frontViewWindowDisToWallBottomDim":
						return new Point(windowLeft + v[9] / 2, (bottom + windowBottom) / 2);
					//窗距右端：窗右边至墙右端的中点，窗高的一半处
					case "frontViewWindowDistanceRightDim":
						return new Point((windowLeft + v[9] + left + length) / 2, windowBottom + v[11] / 2);
				}
			}
			else
			{
				//右视、俯视各标注的参数：WallWidth, BeamWidth, BeamLocaltionType，右视再有BottomOffset, TotalHeight, LevelHeight,
				//BeamHeight, BeamOverLevelHeight, BeamGrooveDistanceToBeamBottom，俯视再有LeftSideLength, WallLength, RightSideLength
				double wallWidth = v[1], beamWidth = v[2];
				//右视：梁左边的X（与RightViewWallShape的BeamLeft相同）；俯视：梁宽大于墙厚时墙错开，否则梁错开（与TopViewWallShape相同）
				double beamLeft = -(beamWidth - wallWidth) * v[3];
				// Only one of wallY and beamY can be nonzero, because only the narrower member is
				// shifted. Beam 300, wall 200 and OutSide give wallY 100; wall 300, beam 200 and
				// Center give beamY 50.
				double wallY = beamWidth > wallWidth ? Math.Abs(beamWidth - wallWidth) * v[3] : 0;
				double beamY = beamWidth > wallWidth ? 0 : Math.Abs(beamWidth - wallWidth) * v[3];
				switch (key)
				{
					//右视墙厚：墙底边中点
					case "rightViewWallWidthDim":
						return new Point(wallWidth / 2, v[4]);
					//右视墙高：墙外边中点
					case "rightViewTotalHeightDim":
						return new Point(wallWidth, v[4] + v[5] / 2);
					//右视底部偏移：墙外边楼面至墙底的中点
					case "rightViewBottomOffsetDim":
						return new Point(wallWidth, v[4] / 2);
					//右视墙顶至层顶：墙外边墙顶至层顶的中点
					case "rightViewTotalToLevelHeightDim":
						return new Point(wallWidth, (v[4] + v[5] + v[6]) / 2);
					//右视梁高：梁外边中点
					case "rightViewBeamHeightDim":
						// Y is the beam's mid height: level 3000, over level 100 and beam height
						// 300 give 2950.
						return new Point(beamLeft + beamWidth, v[6] + v[8] - v[7] / 2);
					//右视槽口至梁底：图形左端外梁底至槽口底的中点
					case "rightViewGrooveToBottomDim":
						// Math.Min keeps the label left of whichever of wall or beam reaches
						// further toward -X.
						return new Point(Math.Min(0, beamLeft) - outside, v[6] - v[7] + v[8] + v[9] / 2);
					//右视层高：图形左端外楼面至层顶的中点
					case "rightViewLevelHeightDim":
						return new Point(Math.Min(0, beamLeft) - outside, v[6] / 2);
					//俯视左侧长度：左侧段底边中点
					case "topViewLeftLengthDim":
						return new Point(v[4] / 2, wallY);
					//俯视墙长：墙底边中点
					case "topViewLengthDim":
						return new Point(v[4] + v[5] / 2, 0);
					//俯视右侧长度：右侧段底边中点
					case "topViewRightLengthDim":
						return new Point(v[4] + v[5] + v[6] / 2, wallY);
					//俯视墙厚：图形右端墙厚的中点
					case "topViewWallWidthDim":
						return new Point(v[4] + v[5] + v[6], wallY + wallWidth / 2);
					//俯视梁宽：图形左端外梁宽的中点
					case "topViewBeamWidthDim":
						return new Point(-outside, beamY + beamWidth / 2);
				}
			}
			return new Point();
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return new object[2];
		}
		#endregion
	}
}

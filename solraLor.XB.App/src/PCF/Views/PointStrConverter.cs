/*
 * Computes the start Point of a dimension marker, choosing a formula by the dimension-type string
 * in values[0] and reading the remaining slots as integers or as a PcWall. Many formulas offset
 * from a fixed origin of (200, 200). Others use different fixed numbers; the RdView types, for
 * example, ignore that origin entirely. Integer slots go through int.TryParse, so text that does
 * not parse counts as 0, and the number and order of slots differ per type and must match the
 * binding that feeds it. An unmatched type returns the values array itself, and ConvertBack
 * returns two nulls.
 */
using System.Globalization;
using System.Windows.Shapes;
using System.Windows;
using System;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Data;
using Path = System.Windows.Shapes.Path;
using solraLor.XB.App.PCWall;

namespace solraLor.XB.App.PCF.Views
{
    public class PointStrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // xx and y are the origin shared by most branches; changing them moves those markers
            // together but leaves the ones built on literal coordinates where they are.
            var xx = 200;
            var y = 200;

            // A null array skips every branch and the method returns null through the final
            // return.
            if (values != null)
            {
                // values[0] must be non-null because ToString is called on it; the comparisons
                // below are exact and case-sensitive.
                string dimType = values[0].ToString();
                if (dimType == "osViewBottomOffsetDim")
                {
                    // The marker sits 150 units left of the origin, at (50, 200).
                    var depth = xx -150;
                    return new Point(depth , y);
                }                
                else if (dimType == "osViewOutSlabHeightDim")
                {
                    int slabOffset = 0;
                    int.TryParse(values[1].ToString(), out slabOffset);
                    var depth = xx -150;
                    // The slab offset moves the point down from the origin line: slabOffset 40
                    // gives (50, 240).
                    return new Point(depth, y + slabOffset);
                }
                else if (dimType == "osViewDisToInnerSlabLeftDim")
                { 
                    int wallThick = 0;
                    int slabOffset = 0;
                    int.TryParse(values[1].ToString(), out wallThick);
                    int.TryParse(values[2].ToString(), out slabOffset);
                    var wall = values[3] as PcWall;
                    // The point is placed at the wall's mid-height on the origin x, so with Height
                    // 300 it is (200, 350). Slot 3 must hold a PcWall, because its Height is read
                    // without a null check.
                    return new Point(xx, y + wall.Height / 2d);
                }
                else if (dimType == "osViewOutSlabLengthDim")
                { 
                    int outSlabLength = 0;
                    int wallThick = 0;
                    int.TryParse(values[1].ToString(), out outSlabLength);
                    int.TryParse(values[2].ToString(), out wallThick);
                    // With outSlabLength 120 and wallThick 30 the point is (200, 200 + 120 + 30 +
                    // 100) = (200, 450).
                    return new Point(xx, y + outSlabLength + wallThick + 100);
                }
                else if (dimType == "osViewInnerSlabLengthDim")
                {
                    int wallLength = 0;
                    int.TryParse(values[1].ToString(), out wallLength);
                    var wall = values[2] as PcWall;
                    // The marker sits 50 above the origin and is shifted right by the wall length:
                    // wallLength 400 gives (600, 150).
                    return new Point(xx + wallLength, y -50);
                }                
                else if (dimType == "osViewInnerSlabHeightDim")
                {
                    int wallLength = 0;
                    int wallThick = 0;
                    int.TryParse(values[1].ToString(), out wallLength);
                    int.TryParse(values[2].ToString(), out wallThick);
                    var wall = values[3] as PcWall;
                    // This chooses the x position. With wallLength 100, wallThick 500 and
                    // wall.Length 300, 500 > 400, so x = 200 + max(500, 300) + 50 = 750. Otherwise
                    // x = 200 + wall.Length + wallLength + 50. In both cases y is BottomOffset +
                    // 200.
                    if (wallThick > wallLength + wall.Length )
                        return new Point(xx + Math.Max(wallThick, wall.Length) + 50, wall.BottomOffset + y);
                    return new Point(xx + wall.Length + wallLength + 50, wall.BottomOffset + y);
                }
                else if (dimType == "osViewRightDim")
                {
                    int wallThick = 0;
                    int height = 0;
                    int.TryParse(values[1].ToString(), out wallThick);
                    int.TryParse(values[2].ToString(), out height);
                    var wall = values[3] as PcWall;
                    // When sex is negative, x = xx + wallThick + Length - (wallThick + Length -
                    // height), which reduces to xx + height, so x ends up as 200 + min(height,
                    // wallThick + Length). With wallThick 50, height 100 and Length 200, sex is
                    // -150 and x is 300. The y value is the wall's mid-height either way.
                    double sex = height - wallThick - wall.Length;
                    if (sex < 0)
                        return new Point(xx + wallThick + wall.Length - Math.Abs(sex), y + wall.Height / 2d);
                    return new Point(xx + wallThick + wall.Length, y + wall.Height / 2d);
                }                
               else if (dimType == "osViewDisTopDim")
                {
                    int wallThick = 0;
                    int heights = 0;
                    int disTop = 0;
                    int wallHeight = 0;
                    int.TryParse(values[1].ToString(), out wallThick);
                    int.TryParse(values[2].ToString(), out heights);
                    int.TryParse(values[3].ToString(), out disTop);
                    int.TryParse(values[4].ToString(), out wallHeight);
                    var wall = values[5] as PcWall;
                    // disTop becomes a correction only when it is below BottomOffset and Height +
                    // 2 * BottomOffset - disTop exceeds wallHeight; otherwise it is reset to 0.
                    // With BottomOffset 100, disTop 40, Height 300 and wallHeight 350, 460 > 350,
                    // so the correction is 60.
                    if (disTop < wall.BottomOffset && wall.Height + wall.BottomOffset+wall.BottomOffset- disTop > wallHeight)
                        disTop = wall.BottomOffset- disTop;
                    else
                        disTop = 0;
                    // With the numbers above, y is 100 + 200 + min(300, 350) - 60 = 540. The
                    // condition only chooses between the two x formulas; y is the same in both.
                    if (heights>wallThick+wall.Length)
                        return new Point(xx + Math.Max(heights, wall.Length) + 50,
                        wall.BottomOffset + y + Math.Min(wall.Height, wallHeight) - disTop);
                    return new Point(xx + wall.Length + wallThick + 50, wall.BottomOffset + y + Math.Min(wall.Height, wallHeight) - disTop);
                }
                else if (dimType == "osViewDisLevelDim")
                {
                    int bottomOffset = 0;
                    int disPm = 0;
                    int.TryParse(values[1].ToString(), out bottomOffset);
                    int.TryParse(values[2].ToString(), out disPm);
                    // This marker shares the x of 50 with the bottom-offset marker and drops by
                    // bottomOffset + disPm: 30 and 70 give (50, 300).
                    return new Point(xx - 150, y + bottomOffset + disPm);
                }
                else if (dimType == "osViewInnerWallBottomOffsetlDim")
                {
                    int wallThick = 0;
                    int slabOffset = 0;
                    int.TryParse(values[1].ToString(), out wallThick);
                    int.TryParse(values[2].ToString(), out slabOffset);
                    var wall = values[3] as PcWall;
                    // This is the same x choice as the inner slab height marker, but the point
                    // stays on the origin line y = 200.
                    if (slabOffset > wallThick + wall.Length)
                        return new Point(xx + Math.Max(slabOffset, wall.Length) + 50, y);
                    return new Point(xx + wall.Length + wallThick + 50, y);
                }
                else if (dimType == "osViewLevelDim")
                {
                    int slabOffset = 0;
                    int wallThick = 0;
                    int.TryParse(values[1].ToString(), out slabOffset);
                    int.TryParse(values[2].ToString(), out wallThick);
                    var wall = values[3] as PcWall;
                    // This uses the same comparison pattern, with slabOffset and wallThick swapped
                    // and a gap of 200 instead of 50, so the level marker sits further right:
                    // wallThick 20, slabOffset 40 and Length 300 give x = 200 + 300 + 40 + 200 =
                    // 740.
                    if (wallThick > slabOffset + wall.Length)
                        return new Point(xx + Math.Max(wallThick, wall.Length) + 200, y);
                    return new Point(xx + wall.Length + slabOffset + 200, y);
                }
                else if (dimType == "ilvTopEdgeDim")
                {
                    int depth = 0;
                    int edgeOffsetST = 0;
                    int edgeStLength = 0;
                    int.TryParse(values[1].ToString(), out depth);
                    int.TryParse(values[2].ToString(), out edgeOffsetST);
                    int.TryParse(values[3].ToString(), out edgeStLength);
                    // With depth 150, edgeOffsetST 20 and edgeStLength 300 the point is (200 + 300
                    // + 100, 200 + 150 - 20) = (600, 330).
                    return new Point(xx + edgeStLength+100, y + depth - edgeOffsetST);
                }
                else if (dimType == "ilvLeftEdgeDim")
                {
                    int edgeStLength = 0;
                    int edgeOffsetST = 0;
                    int.TryParse(values[1].ToString(), out edgeStLength);
                    int.TryParse(values[2].ToString(), out edgeOffsetST);
                    // With edgeStLength 300 and edgeOffsetST 20 the point is (200, 200 + 300 - 20
                    // - 100) = (200, 380).
                    return new Point(xx, y + edgeStLength - edgeOffsetST-100);
                }
                else if (dimType == "ilvRightEdgeDim")
                {
                    int heights = 0;
                    int edgeOffsetED = 0;
                    int edgeEdLength = 0;
                    int.TryParse(values[1].ToString(), out heights);
                    int.TryParse(values[2].ToString(), out edgeOffsetED);
                    int.TryParse(values[3].ToString(), out edgeEdLength);
                    // With heights 500, edgeOffsetED 40 and edgeEdLength 60 the point is (660,
                    // 460).
                    return new Point(xx + heights - edgeOffsetED, y + edgeEdLength+200);
                }
                else if (dimType == "ilvBottomEdgeDim")
                {
                    int heights = 0;
                    int edgeOffsetED = 0;
                   
                    int.TryParse(values[1].ToString(), out heights);
                    int.TryParse(values[2].ToString(), out edgeOffsetED);
                    // The -200 cancels xx, so x is simply heights - edgeOffsetED, and y stays on
                    // the origin line.
                    return new Point(xx + heights - edgeOffsetED-200, y);
                }
                else if (dimType == "ilvOutSlabLengthDim")
                {
                    // This branch and the three that follow return fixed points and read no slot
                    // beyond values[0].
                    return new Point(xx, y - 50);
                }
                else if (dimType == "ilvOutSlabHeightDim")
                {
                    return new Point(50, y);
                }
                else if (dimType == "rvInnerSlabWidthDim")
                {
                    return new Point(xx, y - 50);
                }
                else if (dimType == "rvInnerSlabHeightDim")
                {
                    return new Point(50, y);
                }
                else if (dimType == "rvLayerThicknessDim")
                {
                    var wall = values[1] as PcWall;
                    int heights = 0;
                    int.TryParse(values[2].ToString(), out heights);
                    // Slot 1 must hold a PcWall, because Width is read directly; with Width 80 and
                    // heights 100 the point is (280, 350).
                    return new Point(xx+wall.Width, y + heights+50);
                }
                else if (dimType == "rvOutSlabThicknessDim")
                {
                    var wall = values[1] as PcWall;
                    int heights = 0;
                    int.TryParse(values[2].ToString(), out heights);
                    // With heights 100 and Width 80 the point is (380, 150), 50 above the origin.
                    return new Point(xx + heights + wall.Width, y - 50);
                }
                else if (dimType == "RdViewTopRabbetObliqueWidthDim")
                {
                    // ed and st are fixed local offsets that do not use the origin; st + ed + st -
                    // 10 adds 260 to y.
                    int ed = 30;
                    int st = 120;
                    int edgeStLength = 0;
                    int edgeOffsetST = 0;
                    int outSlabLength = 0;
                    int outSlabLength2 = 0;
                    int innerSlabHeight = 0;
                    int.TryParse(values[1].ToString(), out edgeStLength);
                    int.TryParse(values[2].ToString(), out edgeOffsetST);
                    int.TryParse(values[3].ToString(), out outSlabLength);
                    int.TryParse(values[4].ToString(), out outSlabLength2);
                    int.TryParse(values[5].ToString(), out innerSlabHeight);
                    // With edgeStLength 200, edgeOffsetST 20 and outSlabLength 50, x = 30 + 200 -
                    // 20 - 50 = 160; with outSlabLength2 100 and innerSlabHeight 60, y = 100 + 260
                    // - 60 = 300.
                    return new Point(ed + edgeStLength - edgeOffsetST-outSlabLength, outSlabLength2 + st + ed + st - innerSlabHeight-10);
                }
                else if (dimType == "RdViewTopRabbetWidthDim")
                {
                    int ed = 30;
                    int st = 120;
                    int edgeStLength = 0;
                    int edgeOffsetST = 0;
                    int outSlabLength2 = 0;
                    int innerSlabHeight = 0;
                    int.TryParse(values[1].ToString(), out edgeStLength);
                    int.TryParse(values[2].ToString(), out edgeOffsetST);
                    int.TryParse(values[3].ToString(), out outSlabLength2);
                    int.TryParse(values[4].ToString(), out innerSlabHeight);
                    // This is the oblique width formula without the outSlabLength subtraction, so
                    // the marker lies outSlabLength to the right of that one at the same y when
                    // the shared slots hold the same values.
                    return new Point(ed + edgeStLength - edgeOffsetST, outSlabLength2 + st + ed + st - innerSlabHeight-10);
                }
                else if (dimType == "RdViewTopRabbeDepthDim")
                {
                    int ed = 30;
                    int st = 120;
                    int edgeStLength = 0;
                    int edgeOffsetST = 0;
                    int innerSlabHeight = 0;
                    int.TryParse(values[1].ToString(), out edgeStLength);
                    int.TryParse(values[2].ToString(), out edgeOffsetST);
                    int.TryParse(values[3].ToString(), out innerSlabHeight);
                    // The leading unary plus has no effect. x = innerSlabHeight + 40 and y =
                    // edgeOffsetST + 270 - edgeStLength: 60, 20 and 200 give (100, 90).
                    return new Point(+innerSlabHeight +10+30, edgeOffsetST + st + ed + st - edgeStLength);
                }
                else if (dimType == "RdViewBottomRabbetObliqueWidthDim")
                {
                    int innerSlabHeight = 0;
                    int outSlabLength = 0;
                    int edgeOffsetED = 0;
                    int edgeEdLength = 0;
                    int.TryParse(values[1].ToString(), out innerSlabHeight);
                    int.TryParse(values[2].ToString(), out outSlabLength);
                    int.TryParse(values[3].ToString(), out edgeOffsetED);
                    int.TryParse(values[4].ToString(), out edgeEdLength);
                    // With edgeOffsetED 200, innerSlabHeight 60, edgeEdLength 40 and outSlabLength
                    // 50 the point is (30 + 200 - 60 - 40, 60) = (130, 60).
                    return new Point(30 + edgeOffsetED - innerSlabHeight -edgeEdLength, outSlabLength + 10);
                }
                else if (dimType == "RdViewBottomRabbetWidthDim")
                {
                    int innerSlabHeight = 0;
                    int outSlabLength = 0;
                    int edgeOffsetED = 0;
                    int edgeEdLength = 0;
                    int.TryParse(values[1].ToString(), out innerSlabHeight);
                    int.TryParse(values[2].ToString(), out outSlabLength);
                    int.TryParse(values[3].ToString(), out edgeOffsetED);
                    int.TryParse(values[4].ToString(), out edgeEdLength);
                    // Here innerSlabHeight sets y and outSlabLength sets x: 60, 50 and
                    // edgeOffsetED 20 give (60, 70).
                    return new Point(30+ outSlabLength - edgeOffsetED, innerSlabHeight + 10);
                }
                else if (dimType == "RdViewBottomRabbeDepthDim")
                {
                    int innerSlabHeight = 0;
                    int.TryParse(values[1].ToString(), out innerSlabHeight);
                    // The point sits on the top edge, y = 0, at x = innerSlabHeight + 40.
                    return new Point(innerSlabHeight +30+ 10, 0);
                }
                else if (dimType == "RdViewOutSlabThicknessDim")
                {
                    int outSlabLength = 0;
                    int.TryParse(values[1].ToString(), out outSlabLength);
                    // With outSlabLength 50 the point is (30, 100).
                    return new Point(30, outSlabLength + 50);
                }
                else if (dimType == "outSlabLengthDim")
                {
                    // Slot 1 must hold a PcWall, because Width is read right away.
                    var wall = values[1] as PcWall;
                    double wallWidth = wall.Width;
                    int isSameCorners = 0;
                    int isTop = 0;
                    // Slot 4 holds the roof flag and the cast throws unless it holds a bool; the
                    // slab selector is read from slot 5, and when it is neither 1 nor 2 the Max
                    // branch decides.
                    bool isRoof = (bool)values[4];
                    int heights = 0;
                    int outSlabLength2 = 0;
                    int outSlabLength1 = 0;
                    int.TryParse(values[2].ToString(), out isSameCorners);
                    int.TryParse(values[3].ToString(), out isTop);
                    int.TryParse(values[5].ToString(), out heights);
                    int.TryParse(values[6].ToString(), out outSlabLength2);
                    int.TryParse(values[7].ToString(), out outSlabLength1);

                    int outSlabLength = 0;
                    // Outside the roof case the slab length stays 0. For a roof with
                    // outSlabLength2 80 and outSlabLength1 120, selector 1 gives 80, selector 2
                    // gives 120, and any other selector gives 120.
                    if (isRoof)
                    {
                        outSlabLength = Math.Max(outSlabLength2, outSlabLength1);
                        if (heights==1)
                            outSlabLength = outSlabLength2;
                        else if (heights==2)
                            outSlabLength = outSlabLength1;
                    }
                    double dimStartX = xx;
                    // y is built from absolute values, not offset by the origin y: Width 200,
                    // isSameCorners 10, slab length 120 and isTop 0 give (200, 430).
                    double dimStartY = wallWidth + isSameCorners + outSlabLength + isTop + 100;
                    Point dimStart = new Point(dimStartX, dimStartY);
                    return dimStart;


                }
                else if (dimType == "leftCornerLengthDim")
                {
                    var wall = values[1] as PcWall;
                    double wallWidth = wall.Width;
                    int isSameCorners = 0;
                    int isTop = 0;
                    // As in the branch above, slot 4 must hold a boxed bool or the cast throws.
                    bool isRoof = (bool)values[4];
                    int heights = 0;
                    int outSlabLength2 = 0;
                    int outSlabLength1 = 0;
                    int.TryParse(values[2].ToString(), out isSameCorners);
                    int.TryParse(values[3].ToString(), out isTop);
                    int.TryParse(values[5].ToString(), out heights);
                    int.TryParse(values[6].ToString(), out outSlabLength2);
                    int.TryParse(values[7].ToString(), out outSlabLength1);

                    int outSlabLength = 0;
                    if (isRoof)
                    {
                        outSlabLength = Math.Max(outSlabLength2, outSlabLength1);
                        if (heights == 1)
                            outSlabLength = outSlabLength2;
                        else if (heights == 2)
                            outSlabLength = outSlabLength1;
                    }
                    double dimStartX = 50;
                    // This uses the same slab selection, but subtracts outSlabLength2 instead of
                    // adding 100. For a roof with selector 1 the two cancel, leaving y = wallWidth
                    // + isSameCorners + isTop at the fixed x of 50.
                    double dimStartY = wallWidth + isSameCorners + outSlabLength + isTop - outSlabLength2;
                    Point dimStart = new Point(dimStartX, dimStartY);
                    return dimStart;
                } 
                else if (dimType == "rightCornerLengthDim")
                {
                    var wall = values[1] as PcWall;
                    double wallWidth = wall.Width;
                    int isSameCorners = 0;
                    int isTop = 0;
                    bool isRoof = (bool)values[4];
                    int heights = 0;
                    int outSlabLength2 = 0;
                    int outSlabLength1 = 0;
                    int zA = 0;
                    int.TryParse(values[2].ToString(), out isSameCorners);
                    int.TryParse(values[3].ToString(), out isTop);
                    int.TryParse(values[5].ToString(), out heights);
                    int.TryParse(values[6].ToString(), out outSlabLength2);
                    int.TryParse(values[7].ToString(), out outSlabLength1);
                    // Slot 8 moves the right corner line sideways.
                    int.TryParse(values[8].ToString(), out zA);

                    int outSlabLength = 0;
                    if (isRoof)
                    {
                        outSlabLength = Math.Max(outSlabLength2, outSlabLength1);
                        if (heights == 1)
                            outSlabLength = outSlabLength2;
                        else if(heights == 2)
                            outSlabLength = outSlabLength1;
                    }
                    // The right corner marker starts 30 past the origin x plus the zA shift: zA
                    // 100 gives x = 330.
                    double dimStartX = xx + zA + 30;
                    // This mirrors the left corner but subtracts outSlabLength1, so for a roof
                    // with selector 2 the slab terms cancel.
                    double dimStartY = wallWidth + isSameCorners + outSlabLength + isTop - outSlabLength1;
                    Point dimStart = new Point(dimStartX, dimStartY);
                    return dimStart;
                }
            }
            // The array itself is returned for an unmatched type, not a Point.
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Converting back yields two null entries whatever value is passed, so the source
            // values cannot be recovered from a Point.
            return new object[2];
        }
    }
}

/*
 * Turns the values of a multi-binding into a WPF Point that places one named dimension label on a
 * preview drawing. Convert reads the label name from values[0] and runs the one branch for that
 * name. That branch parses only the further values it needs, and builds the point from sums of
 * those sizes plus fixed margins such as 50, 100 and 200. A few branches ask SYVENIAUtils for a
 * derived size: Geta1 for rebar offsets, GetSleeveHeight for the sleeve length. The not-dense
 * spacing branch replays a whole tick layout over the sleeve before it can place its label. The
 * class holds no fields, so no state passes between calls, and ConvertBack returns a two-element
 * array without reading its arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Views
{
    /// <summary>
    /// Works out where each named dimension label sits on the preview drawings, in drawing units,
    /// from bound wall, sleeve and rebar sizes.
    /// </summary>
    public class PointStrConverter : IMultiValueConverter
    {
        /// <summary>
        /// A null array, or a name that matches no branch, falls through to the final return. A
        /// branch indexes values directly, so the array must have at least its highest index plus
        /// one elements, or indexing throws IndexOutOfRangeException. A null element throws when
        /// ToString is called on it.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null)
            {
                // values[0] selects the label. Each branch then reads its own fixed number of
                // values by index, so the binding order and count must match that branch. An
                // unparsable number becomes 0.
                string name = values[0].ToString();
                // String == compares ordinally and is case-sensitive, so a bound name must match
                // the branch text exactly.
                if (name == "topViewLengthDim")
                {
                    int length = 0;
                    int.TryParse(values[1].ToString(), out length);
                    // Example: length 3000 gives (3000, -50), at the far end of the length and 50
                    // off the y origin.
                    return new Point(length, -50);
                }
                else if (name == "topViewWidthDim")
                {
                    int width = 0;
                    int.TryParse(values[1].ToString(), out width);
                    int thickness = 0;
                    int.TryParse(values[2].ToString(), out thickness);
                    // Example: width 200 and thickness 50 give (350, 0), the sum plus a 100
                    // margin.
                    return new Point(thickness + width + 100, 0);
                }
                else if (name == "hRebarLeftExtendedLength")
                {
                    // Only the name is read here; the point is fixed.
                    return new Point(0, -50);
                }
                else if (name == "hRebarRightExtendedLength")
                {
                    int length = 0;
                    int.TryParse(values[1].ToString(), out length);
                    int rightExtendedLength = 0;
                    int.TryParse(values[2].ToString(), out rightExtendedLength);
                    // Example: length 3000 and right extension 200 give (3200, -50).
                    return new Point(rightExtendedLength + length, -50);
                }
                else if(name == "sleeveToFloorEdge")
                {
                    int distance = 0;
                    int.TryParse(values[1].ToString(), out distance);
                    int width = 0;
                    int.TryParse(values[2].ToString(), out width);
                    // x is the width alone and y the distance plus 100. Example: distance 300 and
                    // width 200 give (200, 400).
                    return new Point(width, distance + 100);
                }
                else if(name == "vRebar3_EdgeDistance")
                {
                    int distance = 0;
                    int.TryParse(values[1].ToString(), out distance);
                    int width = 0;
                    int.TryParse(values[2].ToString(), out width);
                    // values[3] to values[5] are passed to Geta1 in the order a, ra, rb, so the
                    // binding must supply them in that order.
                    int a = 0;
                    int ra = 0;
                    int rb = 0;
                    int.TryParse(values[3].ToString(), out a);
                    int.TryParse(values[4].ToString(), out ra);
                    int.TryParse(values[5].ToString(), out rb);
                    int a1 = 0;
                    int a2 = 0;
                    // a1 comes from Geta1, and a2 is not used. The label sits a1 to the right of
                    // the width. The central-distance branch adds ra on top of that.
                    SYVENIAUtils.Geta1(a, ra, rb, out a1, out a2);

                    // Example: width 200, a1 40 and distance 300 give (240, 400).
                    return new Point(width + a1, distance + 100);
                }
                else if (name == "vRebar3_CentralDistance")
                {
                    int distance = 0;
                    int.TryParse(values[1].ToString(), out distance);
                    int width = 0;
                    int.TryParse(values[2].ToString(), out width);
                    int a = 0;
                    int ra = 0;
                    int rb = 0;
                    int.TryParse(values[3].ToString(), out a);
                    int.TryParse(values[4].ToString(), out ra);
                    int.TryParse(values[5].ToString(), out rb);
                    int a1 = 0;
                    int a2 = 0;
                    SYVENIAUtils.Geta1(a, ra, rb, out a1, out a2);

                    // Same inputs as the edge-distance branch. Example: width 200, a1 40, ra 150
                    // and distance 300 give (390, 400).
                    return new Point(width + a1 + ra, distance + 100);
                }
                else if (name == "vRebar1_DistanceToFloorEdge")
                {
                    int distance = 0;
                    int.TryParse(values[1].ToString(), out distance);
                    int a = 0;
                    int.TryParse(values[2].ToString(), out a);
                    int distanceToBasePos = 0;
                    int.TryParse(values[3].ToString(), out distanceToBasePos);
                    int sleeveWidth = 0;
                    int.TryParse(values[4].ToString(), out sleeveWidth);
                    // x can fall below zero when the sleeve width exceeds a plus the base
                    // distance. Example: a 100, base distance 300 and sleeve width 60 give x 340,
                    // and distance 300 gives y 400.
                    return new Point(a + distanceToBasePos - sleeveWidth, distance + 100);
                }

                else if (name == "frontViewLengthDim")
                {
                    int dim = 0;
                    int.TryParse(values[1].ToString(), out dim);
                    // Only values[1] is read, and it becomes x on the y origin.
                    return new Point(dim, 0);
                }
                else if (name == "frontViewHeightDim")
                {
                    int dim = 0;
                    int.TryParse(values[1].ToString(), out dim);
                    int topOffset = 0;
                    int.TryParse(values[2].ToString(), out topOffset);
                    int topThick = 0;
                    int.TryParse(values[3].ToString(), out topThick);
                    int thickness = 0;
                    int.TryParse(values[4].ToString(), out thickness);
                    // Example: dim 3000, top offset 100, top thickness 200 and thickness 250 give
                    // (3350, 300).
                    return new Point(dim + topOffset + topThick + 50, thickness + 50);
                }
                else if (name == "frontViewBottomOffsetDim")
                {
                    int dim = 0;
                    int.TryParse(values[1].ToString(), out dim);
                    int top = 0;
                    int.TryParse(values[2].ToString(), out top);
                    int thickness = 0;
                    int.TryParse(values[3].ToString(), out thickness);
                    // Example: dim 3000, top 100 and thickness 200 give (3350, 50).
                    return new Point(dim + top + thickness + 50, 50);
                }
                else if (name == "frontViewLevelHeightDim")
                {
                    int dim = 0;
                    int.TryParse(values[1].ToString(), out dim);
                    int top = 0;
                    int.TryParse(values[2].ToString(), out top);
                    int thickness = 0;
                    int.TryParse(values[3].ToString(), out thickness);
                    int height = 0;
                    int.TryParse(values[4].ToString(), out height);
                    // Uses a 200 margin where the bottom-offset branch uses 50, so with equal
                    // inputs this label sits 150 further right on the same y.
                    return new Point(dim + top + thickness + 200, 50);
                }
                else if (name == "frontViewWallTopToLevelDim")
                {
                    int dim = 0;
                    int.TryParse(values[1].ToString(), out dim);
                    int top = 0;
                    int.TryParse(values[2].ToString(), out top);
                    int thickness = 0;
                    int.TryParse(values[3].ToString(), out thickness);
                    int topOffset = 0;
                    int.TryParse(values[4].ToString(), out topOffset);
                    int topThick = 0;
                    int.TryParse(values[5].ToString(), out topThick);
                    int height = 0;
                    int.TryParse(values[6].ToString(), out height);
                    // Needs seven values. Example: dim 3000, top 100 and thickness 200 give x
                    // 3350, and height 2900 with top thickness 200 gives y 2750.
                    return new Point(dim + top + thickness + 50, height - topThick + 50);
                }
                else if (name == "frontViewHRebarLeftExtendedLengthDim")
                {
                    // Fixed at the origin; only the name is read.
                    return new Point(0, 0);
                }
                else if (name == "frontViewHRebarRightExtendedLengthDim")
                {
                    int right = 0;
                    int.TryParse(values[1].ToString(), out right);
                    int width = 0;
                    int.TryParse(values[2].ToString(), out width);
                    // Example: right extension 200 and width 3000 give (3200, 0).
                    return new Point(right + width, 0);
                }
                else if (name == "frontViewVRebar12_ExtendedLengthDim")
                {
                    int height = 0;
                    int.TryParse(values[1].ToString(), out height);
                    int width = 0;
                    int.TryParse(values[2].ToString(), out width);
                    int ext = 0;
                    int.TryParse(values[3].ToString(), out ext);
                    int topOffset = 0;
                    int.TryParse(values[4].ToString(), out topOffset);
                    // y goes below zero whenever height exceeds top offset plus 50. Example: top
                    // offset 100 and height 600 give y -450, and extension 300 with width 200
                    // gives x 550.
                    return new Point(ext + width + 50, topOffset - height + 50);
                }
                else if (name == "frontViewVRebar3_ExtendedLengthDim")
                {
                    int height = 0;
                    int.TryParse(values[1].ToString(), out height);
                    int ext = 0;
                    int.TryParse(values[2].ToString(), out ext);
                    int topOffset = 0;
                    int.TryParse(values[3].ToString(), out topOffset);
                    // Example: extension 300 gives x 200, and top offset 100 with height 600 gives
                    // y -450.
                    return new Point(ext - 100, topOffset - height + 50);
                }
                else if (name == "frontViewHRebar_DenseSpacingDim")
                {
                    // size / 2 is integer division, so an odd size loses its half unit. Example:
                    // size 20 and spacing 100 give (-50, 200).
                    int size = 0;
                    int.TryParse(values[1].ToString(), out size);
                    int spacing = 0;
                    int.TryParse(values[2].ToString(), out spacing);
                    // The dense-spacing label is centred half its size above the 40 base plus the
                    // spacing and a 50 margin.
                    return new Point(-50, 40 + size / 2 + spacing + 50);
                }
                else if (name == "frontViewHRebar_NotDenseSpacingDim")
                {
                    // Reads eleven values, indices 0 to 10. values[2] is taken as a
                    // WallSleeveCategory number and values[3] as the step height between ticks.
                    int size = 0;
                    int.TryParse(values[1].ToString(), out size);
                    int sleeveCategory = 0;
                    int.TryParse(values[2].ToString(), out sleeveCategory);
                    int sleeveHeight = 0;
                    int.TryParse(values[3].ToString(), out sleeveHeight);
                    // A zero or unparsable height becomes 100. That keeps the divisions by
                    // sleeveHeight from throwing.
                    if(sleeveHeight == 0)
                    {
                        sleeveHeight = 100;
                    }
                    // The 40 is the fixed base under the first tick. It is also subtracted from
                    // sleeveH before the remainder test.
                    int sleeveArea = 40;
                    int sleeveFlangeThickness = 0;
                    int.TryParse(values[4].ToString(), out sleeveFlangeThickness);
                    // The cast does not check that the number is a defined member. An undefined
                    // number's ToString gives plain digits with no underscore, which reaches the
                    // same failing index.
                    ViewModels.WallSleeveCategory wallSleeveCategory = (ViewModels.WallSleeveCategory)sleeveCategory;
                    // Takes the text after the first underscore of the enum name. A name without
                    // an underscore throws IndexOutOfRangeException here.
                    var list = wallSleeveCategory.ToString().Split('_');
                    var wallSleeveCategoryVal = list[1];
                    // sleeveH is the sleeve's own height, taken from the category text. Everything
                    // below measures against it and the fixed 300 top embed.
                    int sleeveH = SYVENIAUtils.GetSleeveHeight(wallSleeveCategoryVal);
                    //直接指定套筒的上预埋长度为 300，符合规范
                    //暂时不支持用户更改
                    int topSleeveEmbedTophLength = 300;
                    // Example: sleeveH 400 gives a total length of 700.
                    int sleeveTotalLength = sleeveH + topSleeveEmbedTophLength;
                    // 50 is both the threshold that the remainder of (sleeveH - 40) % 100 is
                    // compared against and the single step inserted between the two tick zones.
                    // Example: sleeveH 400 leaves remainder 60, which is over 50, so the else
                    // branch runs; sleeveH 440 leaves 0, so the first branch runs.
                    int dimSpacing = 50;
                    // Number of sleeveHeight steps over the sleeve plus its 300 top embed. This
                    // value is used only in the else branch, because the other branch overwrites
                    // it.
                    int denseSpacing = sleeveTotalLength / sleeveHeight;
                    //计算刚开始的密集区数量
                    int sleeveHeightRemainderTemp = (sleeveH - sleeveArea) % 100;
                    // Holds the tick points, all at x 0. Only the coordinates of the last point
                    // are read after the layout is built.
                    var newV = new List<Point>();
                    double temp0X = 0;
                    // The first tick starts above the 40 sleeve area, the flange and a 50 margin.
                    // Example: flange 20 gives 110.
                    double temp0H = sleeveArea + sleeveFlangeThickness + 50;
                    //如果余数不大于间距，则计算出刚开始密集区数量
                    if (!(sleeveHeightRemainderTemp > dimSpacing))
                    {
                        // Example: sleeveH 440, step 100 and flange 20 give denseSpacing 4. The
                        // loop then adds five ticks at y 110, 210, 310, 410 and 510.
                        denseSpacing = sleeveH / sleeveHeight;
                        //计算刚开始密集区
                        for (int i = 0; i < denseSpacing + 1; i++)
                        {
                            Point p = new Point(temp0X, temp0H + (i * sleeveHeight));
                            newV.Add(p);
                        }
                        temp0X = newV.Last().X;
                        temp0H = newV.Last().Y;
                        // One 50 step marks the move from the dense part into the sparse part.
                        temp0H += dimSpacing;
                        // Continuing the example, the transition tick lands at 560.
                        Point pointTemp0 = new Point(temp0X, temp0H);
                        newV.Add(pointTemp0);
                        //计算完钢筋密集区，计算上面那个非密集区的子区间数量
                        //计算顶部距离
                        double topH = sleeveTotalLength + dimSpacing - temp0H;
                        // Example continued: topH = 740 + 50 - 560 = 230, so the count is
                        // ceil(2.3) = 3. Because the loop starts at 1 it adds only two more ticks,
                        // at 660 and 760, and 760 becomes the last y.
                        denseSpacing = (int)Math.Ceiling(topH / sleeveHeight);
                        for (int i = 1; i < denseSpacing; i++)
                        {
                            Point p = new Point(temp0X, temp0H + (i * sleeveHeight));
                            newV.Add(p);
                        }
                        //计算出这两个区间了
                    }
                    else
                    {
                        // Example: sleeveH 400, step 100 and flange 20 give denseSpacing 700 / 100
                        // = 7, so eight ticks are added from y 110 to 810.
                        for (int i = 0; i < denseSpacing + 1; i++)
                        {
                            //直接算出拆为多少段
                            Point p = new Point(temp0X, temp0H + (i * sleeveHeight));
                            newV.Add(p);
                        }
                    }

                    //这个地方算出 最右标注 符合要求的左侧刻度数值
                    int upRemander = 0;
                    // This value is the modulus of the final remainder, so the default of 200 for
                    // zero or unparsable input also keeps that % from throwing.
                    int.TryParse(values[5].ToString(), out upRemander);
                    //默认为 200 以上
                    if(upRemander == 0)
                    {
                        upRemander = 200;
                    }
                    int flangeThickness = 0;
                    int.TryParse(values[6].ToString(), out flangeThickness);
                    int topOffset = 0;
                    int.TryParse(values[7].ToString(), out topOffset);
                    bool isFloorTopBAR = false;
                    // bool.TryParse accepts only "True" or "False", in any letter case. Any other
                    // text leaves the flag false, so the floor-top bar width is then ignored.
                    bool.TryParse(values[8].ToString(), out isFloorTopBAR);
                    int floorTopBarWidth = 0;
                    int.TryParse(values[9].ToString(), out floorTopBarWidth);
                    int wallHeight = 0;
                    int.TryParse(values[10].ToString(), out wallHeight);
                    // Example: wall height 2900, sleeve flange 20 and top offset 80 give 2800.
                    int sleeveDistanceWallTop = wallHeight - sleeveFlangeThickness - topOffset;
                    //套筒中心距离顶部尺寸线
                    int htemp = 30;
                    // Distance left over between the last dense tick and the wall-top dimension
                    // line, after the 30 offset and half the label size. Example: 2800 + 20 + 50 -
                    // 30 - 510 - 10 = 2320.
                    int tempApr = (int)(sleeveDistanceWallTop + sleeveFlangeThickness + 50 - htemp - newV.Last().Y - size / 2);
                    if (isFloorTopBAR)
                    {
                        // When the flag is set, the floor-top bar width comes off the leftover
                        // before the remainder is taken.
                        tempApr = tempApr - floorTopBarWidth;
                    }
                    //这个是最后的那个密集区的剩余
                    int tempApr_sy = tempApr % upRemander;

                    // Example continued from the 2320 leftover: 2320 % 200 = 120, so y = 510 + 200
                    // + 120 + 10 = 840. A negative leftover gives a negative remainder in C#,
                    // which pulls the label down.
                    return new Point(-50, newV.Last().Y + upRemander + tempApr_sy + size / 2);
                }
                else if (name == "rightViewLevelHeightDim")
                {
                    // Fixed point; only the name is read.
                    return new Point(0, 100);
                }
                else if (name == "rightViewBottomOffsetDim")
                {
                    int bottom = 0;
                    int.TryParse(values[1].ToString(), out bottom);
                    // Example: bottom 150 gives (550, 100). The two 200 terms are margins on
                    // either side of the bottom value.
                    return new Point(200 + bottom + 200, 100);
                }
                else if (name == "rightViewTopThicknessDim")
                {
                    int bottom = 0;
                    int top = 0;
                    int topThick = 0;
                    int.TryParse(values[1].ToString(), out bottom);
                    int.TryParse(values[2].ToString(), out top);
                    int.TryParse(values[3].ToString(), out topThick);

                    // Example: bottom 150, top 2900 and top thickness 200 give (550, 2800).
                    return new Point(200 + bottom + 200, 100 + top - topThick);
                }
                else if (name == "rightViewWallHeightDim")
                {
                    int bottom = 0;
                    int thick = 0;
                    int.TryParse(values[1].ToString(), out bottom);
                    int.TryParse(values[2].ToString(), out thick);

                    // Example: bottom 150 and thickness 2900 give (550, 3000).
                    return new Point(200 + bottom + 200, 100 + thick);
                }
                else if (name == "rightViewWidthDim")
                {
                    // Fixed point; only the name is read.
                    return new Point(200, 30);
                }
                else if (name == "rightVieVRebar12_ExtendedLengthDim")
                {
                    int height = 0;
                    int topOffset = 0;
                    int.TryParse(values[1].ToString(), out height);
                    int.TryParse(values[2].ToString(), out topOffset);


                    // x is fixed at 150. Example: height 600 and top offset 100 give y 600.
                    return new Point(150, height - topOffset + 100);
                }
                else if (name == "rightVieVRebar3_ExtendedLengthDim")
                {
                    int ext = 0;
                    int.TryParse(values[1].ToString(), out ext);
                    int height = 0;
                    int topOffset = 0;
                    int.TryParse(values[2].ToString(), out height);
                    int.TryParse(values[3].ToString(), out topOffset);

                    // Example: extension 300, height 600 and top offset 100 give (500, 600).
                    return new Point(200 + ext, height - topOffset + 100);
                }
                else if (name == "rightViewGrooveBottomDim")
                {
                    int boottom = 0;
                    int height = 0;
                    int.TryParse(values[1].ToString(), out boottom);
                    int.TryParse(values[2].ToString(), out height);

                    // Example: bottom 150 and height 300 give (450, 400).
                    return new Point(200 + boottom + 100, 100 + height);
                }
                else if (name == "rightViewGrooveOutHigthDim")
                {
                    int boot = 0;
                    int height = 0;
                    int bootWidth = 0;
                    int.TryParse(values[1].ToString(), out boot);
                    int.TryParse(values[2].ToString(), out height);
                    int.TryParse(values[3].ToString(), out bootWidth);

                    // Example: bottom 150, height 300 and bottom width 50 give (450, 450).
                    return new Point(200 + boot + 100, 100 + bootWidth + height);
                }
                else if (name == "rightViewGrooveSpacingDim")
                {
                    int boottom = 0;
                    int height = 0;
                    int grooveH = 0;
                    int outBar = 0;
                    // Only the first comma-separated value of this list counts toward the height.
                    string bar = values[4].ToString();
                    int bartHeight = 0;
                    int.TryParse(values[1].ToString(), out boottom);
                    int.TryParse(values[2].ToString(), out height);
                    int.TryParse(values[3].ToString(), out grooveH);
                    int.TryParse(values[5].ToString(), out bartHeight);
                    string[] OutBarTemp = bar.Split(',');
                    // Split always returns at least one element, so First does not throw. Text
                    // that does not parse as a number leaves outBar at 0.
                    int.TryParse(OutBarTemp.First(), out outBar);


                    // grooveH / 2.0 is floating division, so an odd groove height keeps its half.
                    // Example: bottom 150, height 300, groove 45, outBar 20 and bar height 10 give
                    // (450, 452.5).
                    return new Point(200 + boottom + 100, (height + grooveH / 2.0 + outBar) + 100 + bartHeight);
                }
                else if (name == "topView_RightSleeveToFloorEdge")
                {
                    // 150 is the minimum left at the right end before the half-width remainder is
                    // added.
                    int minStru = 150;
                    int totalLength = 0;
                    int.TryParse(values[1].ToString(), out totalLength);
                    int width = 0;
                    int.TryParse(values[2].ToString(), out width);
                    int leftHeight = 0;
                    int.TryParse(values[3].ToString(), out leftHeight);
                    int rebarRightLength = 0;
                    int.TryParse(values[4].ToString(), out rebarRightLength);


                    int temp = 0;
                    int compute = totalLength - (leftHeight + minStru);
                    // Leftover of the length after the left part and the 150 minimum, counted in
                    // half-width steps. A width below 2 leaves no half-width step, so the
                    // remainder is 0. Example: (3000 - (400 + 150)) % 150 = 50, so temp is
                    // 200.
                    int tempRemainder = width / 2 == 0 ? 0 : compute % (width / 2);
                    temp = minStru + tempRemainder;

                    // Example: rebarRightLength 100, total length 3000 and temp 200 give (2900,
                    // -100).
                    return new Point(rebarRightLength + totalLength - temp, -100);
                }
                else if (name == "frontView_RightSleeveToFloorEdge")
                {
                    int minStru = 150;
                    int totalLength = 0;
                    int.TryParse(values[1].ToString(), out totalLength);
                    int width = 0;
                    int.TryParse(values[2].ToString(), out width);
                    int leftHeight = 0;
                    int.TryParse(values[3].ToString(), out leftHeight);

                    int rebarRightLength = 0;
                    int.TryParse(values[4].ToString(), out rebarRightLength);
                    int topOffset = 0;
                    int.TryParse(values[5].ToString(), out topOffset);




                    int temp = 0;
                    int compute = totalLength - (leftHeight + minStru);
                    // A width of 0 or 1 makes width / 2 zero, so the guard skips the modulo and
                    // the remainder is 0.
                    int tempRemainder = width / 2 == 0 ? 0 : compute % (width / 2);
                    // Same derivation as the top view, so the two views line up. Only the y value
                    // differs.
                    temp = minStru + tempRemainder;

                    // Example: with the same inputs as the top-view example this gives (2900,
                    // -50). The top offset read above does not enter the point.
                    return new Point(rebarRightLength + totalLength - temp, -50);
                }
                // 放置预埋件的内视图（PutBoxWindow）：墙左端在水平钢筋较长的伸出长度处，墙底在BottomOffset处，
                // 预埋件距墙左端LeftDistance、距墙底BottomDistance；values依次为标注名、左右伸出长度、底部偏移、墙长、墙高、
                // LeftDistance与BottomDistance
                else if (name == "leftDim" || name == "rightDim" || name == "topDim" || name == "bottomDim"
                    || name == "lengthDim" || name == "heightDim")
                {
                    int leftExtended = 0;
                    int.TryParse(values[1].ToString(), out leftExtended);
                    int rightExtended = 0;
                    int.TryParse(values[2].ToString(), out rightExtended);
                    int bottomOffset = 0;
                    int.TryParse(values[3].ToString(), out bottomOffset);
                    int length = 0;
                    int.TryParse(values[4].ToString(), out length);
                    int height = 0;
                    int.TryParse(values[5].ToString(), out height);
                    double leftDistance = 0;
                    // The two distances parse as double, so fractional positions carry through
                    // into the point. A failed parse leaves 0.
                    double.TryParse(values[6].ToString(), out leftDistance);
                    double bottomDistance = 0;
                    double.TryParse(values[7].ToString(), out bottomDistance);
                    // Example: left extension 200 and right extension 350 put the wall's left end
                    // at x 350.
                    int left = Math.Max(leftExtended, rightExtended);
                    switch (name)
                    {
                        // 距左边：墙左端至预埋件，向右
                        case "leftDim":
                            // Example: left 350, bottom offset 100 and bottom distance 500 give
                            // (350, 600).
                            return new Point(left, bottomOffset + bottomDistance);
                        // 距右边：墙右端至预埋件，向左
                        case "rightDim":
                            return new Point(left + length, bottomOffset + bottomDistance);
                        // 距上边：墙顶至预埋件，向下
                        case "topDim":
                            // Example: left 350, left distance 800, bottom offset 100 and height
                            // 2900 give (1150, 3000).
                            return new Point(left + leftDistance, bottomOffset + height);
                        // 距下边：墙底至预埋件，向上
                        case "bottomDim":
                            return new Point(left + leftDistance, bottomOffset);
                        // 墙长：沿墙顶边，向右
                        case "lengthDim":
                            return new Point(left, bottomOffset + height);
                        // 墙高：沿墙右边，向上
                        default:
                            // The outer condition admits only six names, so default is reached
                            // only by heightDim.
                            return new Point(left + length, bottomOffset);
                    }
                }
            }

            // With no values, the input array itself is returned, not a Point.
            return values;
        }

        /// <summary>
        /// Returns two null entries whatever the target types are, so nothing flows back to the
        /// bound sources.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2];
        }

    }
}

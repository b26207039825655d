/*
 * Multi-binding converter that turns a string key in values[0], plus integer inputs in the
 * following slots, into the start Point of one dimension line in a wall drawing. Most keys measure
 * from a fixed origin of (500, 200) plus fixed offsets; the top-view keys use 100 and 70 instead.
 * Each branch reads only its own slots, so the binding must supply at least as many values as that
 * key reads. Text that does not parse as an int, decimals included, counts as 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Views
{
    /// <summary>
    /// 绘制剪力墙时，求剪力墙轮廓坐标
    /// </summary>
    public class PointStrConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The origin below is shared by most keys, so changing it moves every front-view and
            // right-view point together. A null array is returned as is.
            if (values != null)
            {
                //与画布左边的偏移量
                var left = 500;

                //与画布上边的偏移量
                var top = 200;

                var key = values[0].ToString();
                //正视平面剪力墙轮廓线坐标
                if (key== "frontViewLengthDim")
                {
                    //剪力墙距离地面高度，默认为（0）
                    var lineBottomOffsetHeight = 0;
                    int.TryParse(values[1].ToString(), out lineBottomOffsetHeight);

                    // Example: an offset of 100 gives (500, 80).
                    return new Point(left, top - lineBottomOffsetHeight -20);
                }

                //正视平面剪力墙高度坐标
                if (key == "frontViewHeightDim")
                {
                    //剪力墙高度，默认为（0）
                    var wallHeight = 0;
                    int.TryParse(values[1].ToString(), out wallHeight);

                    //剪力墙中呼倒墙厚， 默认为（0）
                    var centerOffsetdim = 0;
                    int.TryParse(values[2].ToString(), out centerOffsetdim);

                    // x = offset + 800 and y = 200 + wall height; for example, wall 2700 and
                    // offset 120 give (920, 2900).
                    return new Point(centerOffsetdim + left + 300, top + wallHeight);
                }

                //正视平面剪力墙底部偏移坐标
                if (key == "frontViewBottomOffsetDim")
                {
                    //剪力墙距离地面高度，默认为（0）
                    var lineBottomOffsetHeight = 0;
                    int.TryParse(values[1].ToString(), out lineBottomOffsetHeight);

                    // Here the parsed value shifts x, not y: 100 gives (900, 200).
                    return new Point(lineBottomOffsetHeight + left + 300, top);
                }

                //正视平面剪力墙顶部距归属楼层底部总高度
                if (key == "frontViewTotalToLevelTHeightDim")
                {
                    //剪力墙高度，默认为（0）
                    var wallHeight = 0;
                    int.TryParse(values[1].ToString(), out wallHeight);

                    //剪力墙中呼倒墙厚， 默认为（0）
                    var centerOffsetdim = 0;
                    int.TryParse(values[2].ToString(), out centerOffsetdim);

                    //剪力墙到楼层的垂直距离，默认为（0）
                    var interval = 0;
                    int.TryParse(values[3].ToString(), out interval);
                   
                    // Same x as frontViewHeightDim, with y raised by the interval as well. Wall
                    // 2700, offset 120 and interval 300 give (920, 3200). DoubleConverter handles
                    // the same key but returns a length, not a point.
                    return new Point(centerOffsetdim + left + 300, top + wallHeight + interval);
                }

                //正视平面梁高度尺寸标注横坐标
                if (key == "frontViewBeamHeightDim")
                {
                    //梁高，默认为（0）
                    var  lineBtmHeight= 0;
                    int.TryParse(values[1].ToString(), out lineBtmHeight);

                    //槽口深度，默认为（0）       
                    var rebatetop = 0;
                    int.TryParse(values[2].ToString(), out rebatetop);

                    //梁最大宽度，默认为（0）
                    var loffsetdim = 0;
                    int.TryParse(values[3].ToString(), out loffsetdim);

                    //与剪力墙底部距离，默认为（0）
                    var lineOffsetdim = 0;
                    int.TryParse(values[4].ToString(), out lineOffsetdim);

                    // y = 200 + beam height - groove depth + offset, and x = 650 + the third
                    // value. For example, 600, 50, 400 and 0 give (1050, 750).
                    return new Point(loffsetdim + left + 150, top + lineBtmHeight - rebatetop+ lineOffsetdim);
                }

                //正视平面楼层高度坐标
                if (key == "frontViewLevelHeightDim")
                {
                    // Fixed point (350, 200); no inputs are read.
                    return new Point(left - 150, top);
                }

                //正视平面剪力墙左侧开口长度坐标
                if (key== "frontViewLeftDim")
                {
                    //因为要居中所以采用这种方式计算，总高度值依靠柱宽度决定，这些值将来在xml文件或者数据里由用户输入设定
                    //左开口顶部与剪力墙距离，默认为（0）
                    var lineOffsetdim = 0;
                    int.TryParse(values[1].ToString(), out lineOffsetdim);

                    //标注线偏移值
                    var lineOffset = 16;

                    //梁长度总体
                    var barLength = 750;

                    //柱子宽度，在左侧则为左右着墙开口宽度
                    var columnWidth = 260;

                    // The fixed 750 and 260 reduce y to lineOffsetdim - 102.5, from 200 - 490 +
                    // 187.5; for example, 300 gives (500, 197.5). barLength / 4.0 keeps that term
                    // in floating point, so 187.5 is not cut to 187.
                    return new Point(left, top + lineOffsetdim - (barLength - columnWidth) + barLength / 4.0);
                }

                //正视平面剪力墙开口距侧壁距离坐标
                if (key == "frontViewRightDim")
                {
                    //因为要居中所以采用这种方式计算，总高度值依靠柱宽度决定，这些值将来在xml文件或者数据里由用户输入设定
                    //右开口顶部与剪力墙距离，默认为（0）
                    var lineOffsetdim = 0;
                    int.TryParse(values[1].ToString(), out lineOffsetdim);

                    //剪力墙最大宽度，默认为（0）
                    var centerOffsetdim = 0;
                    int.TryParse(values[2].ToString(), out centerOffsetdim);

                    //标注线偏移值
                    var lineOffset = 16;

                    //梁长度总体
                    var barLength = 750;

                    //柱子宽度，在左侧则为左右着墙开口宽度
                    var columnWidth = 260;

                    //右开口宽度
                    var loffsetdim = 0;
                    int.TryParse(values[3].ToString(), out loffsetdim);

                    //开口的Offset
                    var roffsetdim = 0;
                    int.TryParse(values[4].ToString(), out roffsetdim);

                    // Shares the left key's y formula. x = 500 + the second value - the fourth;
                    // for example, 0, 2000 and 400 in those slots give (2100, -102.5).
                    return new Point(
                        left + centerOffsetdim - roffsetdim, 
                        top + lineOffsetdim - (barLength - columnWidth) + barLength / 4.0);
                }

                //正视平面剪力墙中间开口长度坐标
                if (key == "frontViewCenterDim")
                {
                    //因为要居中所以采用这种方式计算，总高度值依靠柱宽度决定，这些值将来在xml文件或者数据里由用户输入设定
                    //左开口顶部与剪力墙距离，默认为（0）
                    var lineOffsetdim = 0;
                    int.TryParse(values[1].ToString(), out lineOffsetdim);

                    //剪力墙最大宽度，默认为（0）
                    var centerOffsetdim = 0;
                    int.TryParse(values[2].ToString(), out centerOffsetdim);

                    //标注线偏移值
                    var lineOffset = 16;

                    //梁长度总体
                    var barlength = 750;

                    //柱子宽度，在左侧则为左右着墙开口宽度
                    var widthcolumn = 260;

                    //中间开口的Offset
                    var loffsetdim = 0;
                    int.TryParse(values[3].ToString(), out loffsetdim);

                    //开口的宽度
                    var width = 0;
                    int.TryParse(values[4].ToString(), out width);

                    // Same y as the left key; x is 500 plus the third value, so 600 gives 1100.
                    return new Point(left + loffsetdim, top + lineOffsetdim - (barlength - widthcolumn) + barlength / 4.0);
                }

                //俯视剖面顶数第一道标注
                if (key == "topViewLeftLengthDim")
                {
                    // Top-view points use their own base of (100, 70) rather than left and top.
                    return new Point(100, 70);
                }

                //俯视剖面顶数第二道标注
                if (key == "topViewLengthDim")
                {
                    var columnWidth = 0;
                    int.TryParse(values[1].ToString(), out columnWidth);

                    // x = 100 + columnWidth, the point a line of length columnWidth from the first
                    // top-view point would reach.
                    return new Point(100+ columnWidth, 70);
                }

                //俯视剖面顶数第二道标注
                if (key == "topViewRightLengthDim")
                {
                    //主起伏
                    var columnWidth = 0;
                    int.TryParse(values[1].ToString(), out columnWidth);

                    //主糙口与左边距离
                    var firstOffset = 0;
                    int.TryParse(values[2].ToString(), out firstOffset);

                    // x = 100 + columnWidth + firstOffset; for example, 260 and 400 give (760,
                    // 70).
                    return new Point(100 + columnWidth+ firstOffset, 70);
                }

                //俯视剖面顶数第三道标注：剪力墙厚度
                if (key == "topViewWallWidthDim")
                {
                    //偏移值
                    var firstOffset = 0;
                    int.TryParse(values[1].ToString(), out firstOffset);

                    //最大剪力墙宽度
                    var bottomWidth = 0;
                    int.TryParse(values[2].ToString(), out bottomWidth);

                    //对齐方式
                    var alignType = 0;
                    int.TryParse(values[3].ToString(), out alignType);

                    var top1 = 0.0;
                    // The y shift applies only when the wall is wider than the offset. alignType 1
                    // takes the whole difference, 3 takes half, and 2 or any other value leaves 0.
                    // Example: width 300, offset 200 and type 3 give top1 = 50 and the point (50,
                    // 150).
                    if (bottomWidth > firstOffset)
                    {
                        switch (alignType)
                        {
                            case 1:
                                top1 = Math.Abs(bottomWidth - firstOffset);
                                break;
                            case 2:
                                break;
                            case 3:
                                top1 = Math.Abs(bottomWidth - firstOffset) / 2.0;
                                break;
                        }
                    }

                    return new Point(left -450, 100+ top1);
                }

                //俯视剖面顶数第四道标注:梁宽
                if (key == "topViewBeamWidthDim")
                {
                    //墙的宽度
                    var columnWidth = 0;
                    int.TryParse(values[1].ToString(), out columnWidth);

                    //起始偏移量
                    var firstOffset = 0;
                    int.TryParse(values[2].ToString(), out firstOffset);

                    //终止偏移量
                    var lastOffset = 0;
                    int.TryParse(values[3].ToString(), out lastOffset);

                    //梁最大宽度
                    var beamWidth = 0;
                    int.TryParse(values[4].ToString(), out beamWidth);

                    //梁偏移值
                    var beamOffset = 0;
                    int.TryParse(values[5].ToString(), out beamOffset);

                    //对齐方式
                    var alignType = 0;
                    int.TryParse(values[6].ToString(), out alignType);

                    var top1 = 0.0;
                    // Same rule as the wall-width key with the test reversed: only a beamOffset
                    // smaller than beamWidth shifts y. Example: width 400, offset 100 and type 1
                    // give 300, so y = 400.
                    if (beamOffset < beamWidth)
                    {
                        switch (alignType)
                        {
                            case 1:
                                top1 = Math.Abs(beamOffset - beamWidth);
                                break;
                            case 2:
                                break;
                            case 3:
                                top1 = Math.Abs(beamOffset - beamWidth) / 2.0;
                                break;
                        }
                    }

                    // x = 150 + columnWidth + both offsets; for example, 260, 100 and 100 give
                    // 610.
                    return new Point(100 + columnWidth + firstOffset + lastOffset + 50, 100+ top1);
                }

                //右视剖面顶数第三道标注：剪力墙厚度
                if (key == "rightViewWallWidthDim")
                {
                    // Fixed point (500, 170); no inputs are read.
                    return new Point(left, 170);
                }

                //右视剖面纵向总距离
                if (key == "rightViewTotalHeightDim")
                {
                    //剪力墙高度，默认为（0）
                    var wallHeight = 0;
                    int.TryParse(values[1].ToString(), out wallHeight);

                    //横坐标偏移
                    var lineOffsetdim = 0;
                    int.TryParse(values[2].ToString(), out lineOffsetdim);

                    // The right-view vertical lines share x = 800 + lineOffsetdim. Here y adds the
                    // wall height, so wall 2700 and offset 50 give (850, 2900).
                    return new Point(left+300 + lineOffsetdim, top + wallHeight);
                }

                //右视剖面距楼层地面距离
                if (key == "rightViewBottomOffsetDim")
                {
                    //横坐标偏移， 默认为（0）
                    var lineOffsetdim = 0;
                    int.TryParse(values[1].ToString(), out lineOffsetdim);

                    // Same x, at the base y of 200.
                    return new Point(left+300 + lineOffsetdim, top);
                }

                //右切面剪力墙顶部总高度
                if (key == "rightViewTotalToLevelHeightDim")
                {
                    //剪力墙的高度，默认为（0）
                    var wallHeight = 0;
                    int.TryParse(values[1].ToString(), out wallHeight);

                    //横坐标，默认为（0）
                    var lineOffsetdim = 0;
                    int.TryParse(values[2].ToString(), out lineOffsetdim);

                    //墙体顶到楼层底距离，默认为（0）
                    var intervaldim = 0;
                    int.TryParse(values[3].ToString(), out intervaldim);

                    // y stacks the wall height and the interval: 2700 and 300 with offset 50 give
                    // (850, 3200). The same key in DoubleConverter expects its slots in a
                    // different order.
                    return new Point(left+300+lineOffsetdim, top + wallHeight + intervaldim);
                }

                //右视剖面梁高度尺寸标注横坐标
                if (key == "rightViewBeamHeightDim")
                {
                    //梁高，默认为（0）
                    var barheightdim = 0;
                    int.TryParse(values[1].ToString(), out barheightdim);

                    //槽口深度，默认为（0）       
                    var rebatetopdim = 0;
                    int.TryParse(values[2].ToString(), out rebatetopdim);

                    //梁最大宽度，默认为（0）
                    var topleftoffsetdim = 0;
                    int.TryParse(values[3].ToString(), out topleftoffsetdim);

                    //梁最大宽度，默认为（0）
                    var bottomrightoffsetdim = 0;
                    int.TryParse(values[4].ToString(), out bottomrightoffsetdim);

                    //与剪力墙底部距离，默认为（0）
                    var moveVerticaldim = 0;
                    int.TryParse(values[5].ToString(), out moveVerticaldim);

                    // x = 600 + the larger of the third and fourth values, so 300 and 450 give
                    // 1050. y = 200 + beam height - groove depth + the fifth value.
                    return new Point(left + 100 + Math.Max(topleftoffsetdim,bottomrightoffsetdim), top + barheightdim - rebatetopdim + moveVerticaldim);
                }

                //右视剖面槽口顶部距地面距离
                if (key == "rightViewGrooveToBottomDim")
                {
                    //剪力墙高度，默认为（0）
                    var moveVerticaldim = 0;
                    int.TryParse(values[1].ToString(), out moveVerticaldim);

                    //槽口顶部距梁顶距离， 默认为（0）
                    var intervaldim = 0;
                    int.TryParse(values[2].ToString(), out intervaldim);

                    //槽口高度，默认为（0）
                    var grooveheightdim = 0;
                    int.TryParse(values[3].ToString(), out grooveheightdim);

                    // y = 200 + the first value - the second + the third; for example, 100, 50 and
                    // 200 give (450, 450).
                    return new Point(left - 50, top + moveVerticaldim - intervaldim + grooveheightdim);
                }

                //右视剖面楼层高度坐标
                if (key == "rightViewLevelHeightDim")
                {
                    // Fixed point (300, 200); no inputs are read.
                    return new Point(left -200, top);
                }
            }
            // An unmatched key returns the input array unchanged.
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns two null entries; no conversion back is attempted.
            return new object[2];
        }
        #endregion
    }
}

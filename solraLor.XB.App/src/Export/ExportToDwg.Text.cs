/*
 * Geometry, text and layer helpers used while writing Revit content into a DXF/DWG model. The
 * angle helpers give a direction in degrees in [0, 360) from a point pair or a vector. The
 * distance helpers, including the line-length shortcut, measure in the XY plane only. The text
 * helpers rewrite special characters into CAD codes, estimate a width factor for multiline text
 * from its font and its mix of full- and half-width characters, then find or create a text style
 * carrying that factor. The layer helpers build candidate pipe layer names and resolve an element
 * type to a layer through the mapping collections.
 */
using System.Linq;

namespace solraLor.XB.App.Export
{
    /// <summary>
    /// 导出到电子文档
    /// </summary>
    public partial class ExportToDwg : solraLor.XB.App.Base.BaseCommand
    {
        /// <summary>
        ///     计算长度
        /// </summary>
        private double GetLineLength(WW.Cad.Model.Entities.DxfLine line)
            => GetDistance(line.Start, line.End);

        /// <summary>
        /// 计算墙表面XA夹角
        /// </summary>
        /// <param name="a">XYZ起点</param>
        /// <param name="b">XYZ终点</param>
        public double Angle_AX_to_AB(Autodesk.Revit.DB.XYZ a, Autodesk.Revit.DB.XYZ b)
        {
            // Result is the direction from a to b in degrees, counterclockwise from +X, in [0,
            // 360); Z is never read.
            double d = 0;
            if (a.X == b.X)
                d = b.Y >= a.Y ? 90 : 270;
            // This test runs after the vertical one, so when a and b coincide both hold and the
            // result ends as 0.
            if (a.Y == b.Y)
                d = b.X >= a.X ? 0 : 180;
            if (a.X != b.X && a.Y != b.Y)
            {
                // Atan of the slope lies in (-90, 90), so the branches below shift it into the
                // right quadrant.
                var t = System.Math.Atan((b.Y - a.Y) / (b.X - a.X)) * 180 / System.Math.PI;
                if (b.X > a.X && b.Y > a.Y)
                    d = t;
                // Covers both left quadrants: for b - a = (-1, 1), t = -45 and d = 135; for (-1,
                // -1), t = 45 and d = 225.
                if (b.X < a.X)
                    d = t + 180;
                // Lower-right quadrant: for b - a = (1, -1), t = -45 and d = 315.
                if (b.X > a.X && b.Y < a.Y)
                    d = t + 360;
            }
            return d;
        }

        /// <summary>
        ///     复制扩展信息
        /// </summary>
        public void CopyExtendedData(WW.Cad.Model.Entities.DxfEntity source
            , WW.Cad.Model.Entities.DxfEntity target)
        {
            // With either entity null nothing is copied and no exception is raised.
            if (!(source is null) && !(target is null))
            {
                foreach (var item in source.ExtendedDataCollection)
                {
                    // Each source record becomes a new record under the same AppId, holding the
                    // source's values in their original order.
                    WW.Cad.Model.DxfExtendedData dxfExtendedData = new WW.Cad.Model.DxfExtendedData(item.AppId);

                    if (!(item is null))
                    {
                        foreach (var value in item.Values)
                            dxfExtendedData.Values.Add(value);
                    }
                    // Records are added to the target's existing collection, which is not cleared
                    // first.
                    target.ExtendedDataCollection.Add(dxfExtendedData);
                }
            }
        }

        /// <summary>
        /// 计算向量夹角
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public double VectorAngleToXA(WW.Math.Vector3D vector)
        {
            // Same quadrant scheme as Angle_AX_to_AB applied to a vector; a zero vector passes
            // both axis tests and returns 0.
            double d = 0;
            if (0 == vector.X)
                d = 0 > vector.Y ? 270 : 90;
            if (0 == vector.Y)
                d = 0 > vector.X ? 180 : 0;
            if (0 != vector.X && 0 != vector.Y)
            {
                // For (-1, -1), t = 45 and the X < 0 branch gives 225.
                var t = System.Math.Atan(vector.Y / vector.X) * 180 / System.Math.PI;
                if (vector.X > 0 && vector.Y > 0)
                    d = t;
                if (vector.X < 0)
                    d = t + 180;
                if (vector.X > 0 && vector.Y < 0)
                    d = t + 360;
            }
            return d;
        }

        /// <summary>
        /// 特殊字符转换
        /// </summary>
        /// <param name="str">初始文字</param>
        /// <param name="textStyle">文字样式</param>
        /// <param name="changeTextStyle">文字样式是否需要替换</param>
        /// <returns></returns>
        public string SpecialCharReplace(string str, WW.Cad.Model.Tables.DxfTextStyle textStyle, bool changeTextStyle) 
        {
            string strs = str;
            // These four replacements run only for a style named exactly "Revit" and only when
            // changeTextStyle is true.
            if (textStyle.Name == "Revit" & changeTextStyle)
            {
                // "%" must be replaced first; done later, it would also rewrite the "%%" of the
                // codes just inserted for $, & and #.
                strs = strs.Replace("%", "%%131");
                strs = strs.Replace("$", "%%130");
                strs = strs.Replace("&", "%%132");
                strs = strs.Replace("#", "%%133");
            }
            // The remaining replacements run for every style, after the Revit-only block, so the
            // "%" in these codes is never rewritten again.
            strs = strs.Replace("φ", "%%C");
            strs = strs.Replace("㎡", "m%%1402%%141");
            strs = strs.Replace("m³", "m%%1403%%141");
            if (strs.Contains("\\U+33A1"))
                strs = strs.Replace("㎡", "\\U+33A1");

            return strs;
        }

        /// <summary>
        /// 多行文字宽度修正，解决引线文字压线问题
        /// </summary>
        /// <param name="mText">原多行文字</param>
        /// <param name="s">除空格外的原字符串</param>
        /// <returns></returns>
        public double WidthFactor(WW.Cad.Model.Entities.DxfMText mText, string s)
        {
            //计算各类型字体单字符宽度比例
            var factor = mText.Style.WidthFactor;

            // Counts are taken over s, which the caller passes without spaces.
            int fullWidthCount = 0;
            int halfWidthCount = 0;
            for (int i = 0; i < s.Length; i++)
            {
                // A character that encodes to one byte in Encoding.Default counts as half-width;
                // anything longer counts as full-width.
                if (System.Text.Encoding.Default.GetByteCount(s.Substring(i, 1)) == 1)
                    halfWidthCount += 1;
                else
                    fullWidthCount += 1;
            }
            // Ratios stay 1 for a font name that matches none of the checks below.
            double fullWidthRatio = 1, halfWidthRatio = 1;
            if (!mText.Style.Name.Contains("华文"))
            {
                if (mText.Style.Name.Contains("宋体") && !mText.Style.Name.Contains("仿"))
                {
                    fullWidthRatio = 1.13;
                    halfWidthRatio = 0.82;
                }
                else if (mText.Style.Name.Contains("黑体"))
                {
                    fullWidthRatio = 1.14;
                    halfWidthRatio = 0.82;
                }
                else if (mText.Style.Name.Contains("等线"))
                {
                    fullWidthRatio = 1.15;
                    halfWidthRatio = 0.91;
                }
                else if (mText.Style.Name.Contains("雅黑"))
                {
                    fullWidthRatio = 1.02;
                    halfWidthRatio = 0.9;
                }
                else if (mText.Style.Name.Contains("仿宋") && !mText.Style.Name.Contains("锐字"))
                {
                    fullWidthRatio = 1.18;
                    halfWidthRatio = 0.85;
                }
                else if (mText.Style.Name.Contains("仿宋") && mText.Style.Name.Contains("锐字"))
                {
                    fullWidthRatio = 1.08;
                    halfWidthRatio = 0.75;
                }
                else if (mText.Style.Name.Contains("新宋体"))
                {
                    fullWidthRatio = 1.15;
                    halfWidthRatio = 0.83;
                }
                else if (mText.Style.Name.Contains("楷体"))
                {
                    fullWidthRatio = 1.15;
                    halfWidthRatio = 0.82;
                }
            }
            else
            {
                // These checks are independent ifs, so a later match overwrites an earlier one,
                // e.g. a name containing both "宋体" and "细黑" ends with 1.06 and 0.95.
                if (mText.Style.Name.Contains("宋体"))
                {
                    fullWidthRatio = 1.2;
                    halfWidthRatio = 0.93;
                }
                if (mText.Style.Name.Contains("仿宋"))
                {
                    fullWidthRatio = 1.2;
                    halfWidthRatio = 0.93;
                }
                if (mText.Style.Name.Contains("中宋"))
                {
                    fullWidthRatio = 1.12;
                    halfWidthRatio = 1.03;
                }
                if (mText.Style.Name.Contains("细黑"))
                {
                    fullWidthRatio = 1.06;
                    halfWidthRatio = 0.95;
                }
            }
            // Weighted mix of the two ratios: style factor 0.7, 黑体, 3 full and 1 half gives 0.7 ×
            // (0.75 × 1.14 + 0.25 × 0.82) = 0.742; an empty s divides 0 by 0 and yields NaN.
            factor *= ((double)fullWidthCount / (fullWidthCount + halfWidthCount)) * fullWidthRatio + ((double)halfWidthCount / (fullWidthCount + halfWidthCount)) * halfWidthRatio;

            // Text mixing both kinds gets a further reduction: 0.742 × 0.95 ≈ 0.705 in the example
            // above.
            if (fullWidthCount > 0 && halfWidthCount > 0)
            {
                if (mText.Style.Name.Contains("华文"))
                    factor *= 0.89;
                else
                    factor *= 0.95;
            }
            
            return factor;
        }

        /// <summary>
        /// Tests whether two text boxes overlap along X in the frame the transform maps from,
        /// allowing 1 unit of slack on each side; Y is ignored.
        /// </summary>
        public bool IsHorizontallyOverlapping(WW.Cad.Model.Entities.DxfMText firstText, WW.Cad.Model.Entities.DxfMText secondText
            , Autodesk.Revit.DB.Transform transform)
        {
            // Insertion points are mapped through the inverse transform before their X is
            // compared; each box extends BoxWidth from that X.
            var a = new Autodesk.Revit.DB.XYZ(firstText.InsertionPoint.X, firstText.InsertionPoint.Y, 0);
            double xa = transform.Inverse.OfPoint(a).X;
            double xa2 = xa + firstText.BoxWidth;
            var b = new Autodesk.Revit.DB.XYZ(secondText.InsertionPoint.X, secondText.InsertionPoint.Y, 0);
            double xb = transform.Inverse.OfPoint(b).X;
            // Example: first spans [0, 10]; a second starting at 10.5 is not beyond 11, so it
            // counts as overlapping, while one starting at 11.5 does not.
            if (xb + secondText.BoxWidth < xa - 1)
                return false;
            else if (xb > xa2 + 1)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Returns a text style named after the base style and the width factor, reusing one
        /// already in the model or adding a clone of the base style.
        /// </summary>
        public WW.Cad.Model.Tables.DxfTextStyle GetTxtStyle(WW.Cad.Model.DxfModel dxfModel, WW.Cad.Model.Tables.DxfTextStyle baseTextStyle
            , double widthFactor)
        {
            // Digits and dots are removed so an earlier suffix does not stack: "宋体0.70" becomes
            // "宋体" and then "宋体0.85"; base names differing only in digits share one derived name.
            string oriStyleName = System.Text.RegularExpressions.Regex.Replace(baseTextStyle.Name, @"\d", "");
            oriStyleName = oriStyleName.Replace(".", "");
            oriStyleName += widthFactor.ToString("0.00");

            var textStyle = dxfModel.GetTextStyleWithName(oriStyleName);
            if (textStyle is null)
            {
                var cloneContext = new WW.Cad.Model.CloneContext(dxfModel, dxfModel
                    , WW.Cad.Model.ReferenceResolutionType.IgnoreMissing);
                textStyle = new WW.Cad.Model.Tables.DxfTextStyle(oriStyleName, baseTextStyle.FontFilename);
                textStyle.CopyFrom(baseTextStyle, cloneContext);
                textStyle.Name = oriStyleName;
                // The stored factor is the same two-decimal value written into the name, so a
                // lookup by name matches the factor.
                textStyle.WidthFactor = double.Parse(widthFactor.ToString("0.00"));
                dxfModel.TextStyles.Add(textStyle);
            }
            return textStyle;
        }

        /// <summary>
        /// True when s holds any circled number ① to ⑳, either literally or as its "U+2460" to
        /// "U+2473" code text; false otherwise.
        /// </summary>
        public bool IsSpecialCharacter(string s)
        {
            if (!(s.Contains("①") || s.Contains("②") || s.Contains("③") || s.Contains("④") || s.Contains("⑤") || s.Contains("⑥") || s.Contains("⑦") || s.Contains("⑧") || s.Contains("⑨") || s.Contains("⑩"))
                && !(s.Contains("⑪") || s.Contains("⑫") || s.Contains("⑬") || s.Contains("⑭") || s.Contains("⑮") || s.Contains("⑯") || s.Contains("⑰") || s.Contains("⑱") || s.Contains("⑲") || s.Contains("⑳")))
            {
                if (!(s.Contains("U+2460") || s.Contains("U+2461") || s.Contains("U+2462") || s.Contains("U+2463") || s.Contains("U+2464") || s.Contains("U+2465") || s.Contains("U+2466") || s.Contains("U+2467") || s.Contains("U+2468") || s.Contains("U+2469"))
                    && !(s.Contains("U+246A") || s.Contains("U+246B") || s.Contains("U+246C") || s.Contains("U+246D") || s.Contains("U+246E") || s.Contains("U+246F") || s.Contains("U+2470") || s.Contains("U+2471") || s.Contains("U+2472") || s.Contains("U+2473")))
                    return false;
                return true;
            }
            return true;
        }
        /// <summary>
        /// Builds pipe, valve and annotation layer names for each naming option "1." to "6." found
        /// in field, in option order; e.g. field "2." with prefix "M-" and system "Hot" gives
        /// "M-管道-Hot"; no match returns an empty list.
        /// </summary>
        public System.Collections.Generic.List<string> PipeLayerNameByField(string field, string prefix, string systemTypeName, string abbreviation)
        {
            var list = new System.Collections.Generic.List<string>();
            if (field.Contains("1."))
            {
                list.Add(prefix + systemTypeName + "-管道");
                list.Add(prefix + systemTypeName + "-阀门");
                list.Add(prefix + systemTypeName + "-标注");
            }
            if (field.Contains("2."))
            {
                list.Add(prefix + "管道" + "-" + systemTypeName);
                list.Add(prefix + "阀门" + "-" + systemTypeName);
                list.Add(prefix + "标注" + "-" + systemTypeName);
            }
            if (field.Contains("3."))
            {
                list.Add(prefix + abbreviation + "-管道");
                list.Add(prefix + abbreviation + "-阀门");
                list.Add(prefix + abbreviation + "-标注");
            }
            if (field.Contains("4."))
            {
                list.Add(prefix + "管道" + "-" + abbreviation);
                list.Add(prefix + "阀门" + "-" + abbreviation);
                list.Add(prefix + "标注" + "-" + abbreviation);
            }
            if (field.Contains("5."))
            {
                list.Add(prefix + "管道" + "-" + systemTypeName + abbreviation);
                list.Add(prefix + "阀门" + "-" + systemTypeName + abbreviation);
                list.Add(prefix + "标注" + "-" + systemTypeName + abbreviation);
            }
            if (field.Contains("6."))
            {
                list.Add(prefix + systemTypeName + abbreviation + "-管道");
                list.Add(prefix + systemTypeName + abbreviation + "-阀门");
                list.Add(prefix + systemTypeName + abbreviation + "-标注");
            }
            return list;
        }
        
        /// <summary>
        /// 获取管道类型名称（去掉通用设置导致的前缀）
        /// </summary>
        /// <param name="systemTypeName"></param>
        /// <returns></returns>
        public string GetRealSystemTypeName(string systemTypeName)
        {
            // Keeps the text between the first and second hyphens: "A-B-C" gives "B", "A-" gives
            // an empty string; names without a hyphen are returned unchanged.
            string real = systemTypeName;
            if (systemTypeName.Contains("-"))
            {
                real = systemTypeName.Split('-')[1];
            }
            return real;
        }

        /// <summary>
        /// 匹配图纸图层
        /// </summary>
        /// <param name="dxfModel"></param>
        /// <param name="typeMappings"></param>
        /// <param name="prefixMappings"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public WW.Cad.Model.Tables.DxfLayer GetOrNewLayerByType(WW.Cad.Model.DxfModel dxfModel, System.Collections.ObjectModel.ObservableCollection<ElementTypeLayerModel> typeMappings,
            System.Collections.ObjectModel.ObservableCollection<MajorPrefixModel> prefixMappings, string typeName)
        {
            WW.Cad.Model.Tables.DxfLayer layer = dxfModel.GetLayerWithName("0");
            try 
            {
                // First throws when no mapping has this type name; that and any other exception in
                // this block lead to the fallback below.
                ElementTypeLayerModel element = typeMappings.First(m => m.ElementType == typeName);
                WW.Cad.Model.Color color = WW.Cad.Model.Color.CreateFromColorIndex((short)(element.ColorIndex));
                //图层名
                var major = element.Major;
                string prefix = "";
                // Only majors other than "通用" get a prefix, joined to the layer name with a
                // hyphen; a missing major in prefixMappings also throws into the fallback.
                if (major != "通用")
                {
                    var majorPrefixModel = prefixMappings.First(m => m.Major == major);
                    prefix = majorPrefixModel.Prefix + "-";
                }
                string layerName = prefix + element.LayerName;

                layer = GetOrNewLayerByName(dxfModel, layerName, color);
            }
            catch
            {
                // Fallback layer is named after the type itself with color index 7.
                layer = GetOrNewLayerByName(dxfModel, typeName, WW.Cad.Model.Color.CreateFromColorIndex(7));
            }

            return layer;
        }

        /// <summary>
        /// Returns a new list of four type names on each call, so a caller can change it without
        /// affecting other callers.
        /// </summary>
        public System.Collections.Generic.List<string> FaCaNameNoChangeList()
        {
            var fittingIdList = new System.Collections.Generic.List<string> { "风管管件", "管件", "电缆桥架配件", "图框" };
            return fittingIdList;
        }

        /// <summary>
        /// 计算两点平面距离（三维点）
        /// </summary>
        public double GetDistance(WW.Math.Point3D point0, WW.Math.Point3D point1)
        {
            // Z is ignored, so (0, 0, 5) to (3, 4, 0) gives 5; the 0.5 power is the square root.
            return System.Math.Pow((point0.X - point1.X) * (point0.X - point1.X)
                + (point0.Y - point1.Y) * (point0.Y - point1.Y), 0.5);
        }
        /// <summary>
        /// 计算两点距离2d
        /// </summary>
        public double GetDistance(WW.Math.Point2D point0, WW.Math.Point2D point1)
        {
            // Same planar formula for 2D points.
            return System.Math.Pow((point0.X - point1.X) * (point0.X - point1.X)
                + (point0.Y - point1.Y) * (point0.Y - point1.Y), 0.5);
        }
    }
}

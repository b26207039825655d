// Small stand-in replacement for CadLib written for XB, not the library: the transform settings
// object, the graphics a dimension is drawn with, and the text box estimate.
using System.Globalization;
using System.Text.RegularExpressions;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.Drawing
{
    /// <summary>
    /// Settings for DxfEntity.TransformMe; the defaults are all there is.
    /// </summary>
    public partial class TransformConfig
    {
    }
}

namespace WW.Cad.Drawing.Data
{
    /// <summary>
    /// Draws a dimension: extension lines, the dimension line, two arrows (ticks when the style
    /// has a tick size) and the measured text above the line's middle.
    /// </summary>
    internal static class DimensionGraphics
    {
        internal static DxfBlock Build(DxfDimension dimension, out Point3D textPosition)
        {
            DxfDimensionStyle style = dimension.DimensionStyle;
            DxfDimensionStyleOverrides overrides = dimension.DimensionStyleOverrides;
            double scale = style?.Scale ?? 1;
            Point2D p1 = (Point2D)dimension.ExtensionLine1StartPoint;
            Point2D p2 = (Point2D)dimension.ExtensionLine2StartPoint;
            Point2D location = (Point2D)dimension.DimensionLineLocation;

            Vector2D d = dimension.MeasureDirection;
            d.Normalize();
            if (d.GetLength() == 0)
            {
                d = Vector2D.XAxis;
            }
            Vector2D n = new Vector2D(-d.Y, d.X);

            // The dimension line runs through the given location along d; q1 and q2 are the feet
            // of the extension lines on it.
            Point2D q1 = location + d * Dot(p1 - location, d);
            Point2D q2 = location + d * Dot(p2 - location, d);
            double measurement = System.Math.Abs(Dot(p2 - p1, d)) * overrides.LinearScaleFactorFor(style);

            var block = new DxfBlock("*D");
            var entities = block.Entities;
            entities.Add(new DxfLine(q1, q2));
            AddExtensionLine(block, p1, q1, (style?.ExtensionLineOffset ?? 0) * scale, (style?.ExtensionLineExtension ?? 0) * scale);
            AddExtensionLine(block, p2, q2, (style?.ExtensionLineOffset ?? 0) * scale, (style?.ExtensionLineExtension ?? 0) * scale);

            Vector2D inward = q2 - q1;
            inward.Normalize();
            if (inward.GetLength() == 0)
            {
                inward = d;
            }
            double tick = (style?.TickSize ?? 0) * scale;
            double arrow = overrides.ArrowSizeFor(style);
            AddArrow(block, q1, inward, n, tick, arrow);
            AddArrow(block, q2, -inward, n, tick, arrow);

            // Text reads left to right or bottom to top and sits a gap above the line.
            Vector2D reading = d;
            if (reading.X < -1e-9 || (System.Math.Abs(reading.X) <= 1e-9 && reading.Y < 0))
            {
                reading = -reading;
            }
            Vector2D up = new Vector2D(-reading.Y, reading.X);
            double textHeight = (style?.TextHeight ?? 2.5) * scale;
            double gap = (style?.TextGap ?? 0) * scale;
            Point2D at = dimension.UseTextMiddlePoint
                ? (Point2D)dimension.TextMiddlePoint
                : Point2D.GetMidPoint(q1, q2) + up * (gap + textHeight / 2);
            entities.Add(new DxfText(FormatText(dimension.Text, measurement, style?.DecimalPlaces ?? 0), at, textHeight)
            {
                Style = style?.TextStyle,
                HorizontalAlignment = TextHorizontalAlignment.Center,
                VerticalAlignment = TextVerticalAlignment.Middle,
                AlignmentPoint2 = at,
                Rotation = overrides.TextInsideHorizontalFor(style) ? 0 : reading.GetAngle(),
                WidthFactor = style?.TextStyle?.WidthFactor ?? 1
            });
            textPosition = at;
            return block;
        }

        internal static string FormatText(string text, double measurement, int decimals)
        {
            string value = measurement.ToString("F" + System.Math.Max(0, decimals), CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(text))
            {
                return value;
            }
            return text.Replace("<>", value);
        }

        private static void AddExtensionLine(DxfBlock block, Point2D from, Point2D foot, double offset, double extension)
        {
            Vector2D u = foot - from;
            if (u.GetLength() < 1e-9)
            {
                return;
            }
            u.Normalize();
            block.Entities.Add(new DxfLine(from + u * offset, foot + u * extension));
        }

        private static void AddArrow(DxfBlock block, Point2D tip, Vector2D inward, Vector2D normal, double tick, double size)
        {
            if (tick > 0)
            {
                Vector2D slash = inward + normal;
                slash.Normalize();
                block.Entities.Add(new DxfLine(tip - slash * (tick / 2), tip + slash * (tick / 2)));
                return;
            }
            if (size <= 0)
            {
                return;
            }
            Point2D back = tip + inward * size;
            block.Entities.Add(new DxfLwPolyline(new[] { tip, back + normal * (size / 6), back - normal * (size / 6) }) { Closed = true });
        }

        private static double Dot(Vector2D a, Vector2D b)
        {
            return a.X * b.X + a.Y * b.Y;
        }
    }
}

namespace WW.Cad.Drawing.GDI
{
    /// <summary>
    /// Estimates text widths without a font: a CJK or full-width character counts as one text
    /// height, any other as 0.6, all times the width factor; "%%" control codes count as one
    /// character or none.
    /// </summary>
    internal static class TextMetrics
    {
        private static readonly Regex controlCode = new Regex("%%(\\d{3}|[cdpCDP%]|[uoUO])");

        internal static double GetWidth(string text, double height, double widthFactor)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            // Symbols (%%c, %%d, %%p, %%nnn) become one narrow glyph; underline/overline toggles
            // take no room.
            string visible = controlCode.Replace(text, m => "uUoO".IndexOf(m.Groups[1].Value[0]) >= 0 ? "" : "x");
            double units = 0;
            foreach (char c in visible)
            {
                units += IsWide(c) ? 1.0 : 0.6;
            }
            return units * height * widthFactor;
        }

        private static bool IsWide(char c)
        {
            return (c >= 0x1100 && c <= 0x115F) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3)
                || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60)
                || (c >= 0xFFE0 && c <= 0xFFE6);
        }
    }
}

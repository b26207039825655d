// Small stand-in replacement for CadLib written for XB, not the library: puts a model out as ASCII
// DXF text (R2000 group codes) with HEADER, CLASSES, TABLES, BLOCKS, ENTITIES and OBJECTS sections.
// Characters beyond ASCII are written as \U+XXXX escapes, so the file is plain ASCII.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using WW.Cad.Base;
using WW.Cad.Model;
using WW.Cad.Model.Configuration;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.Base
{
    /// <summary>
    /// How strings and numbers look in DXF text.
    /// </summary>
    internal static class DxfCodec
    {
        internal static string Encode(string value)
        {
            if (value == null)
            {
                return "";
            }
            var sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c < 128 && c != '\r' && c != '\n')
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append("\\U+").Append(((int)c).ToString("X4"));
                }
            }
            return sb.ToString();
        }

        internal static string Decode(string value)
        {
            if (value == null || value.IndexOf("\\U+", System.StringComparison.OrdinalIgnoreCase) < 0)
            {
                return value;
            }
            var sb = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 7 <= value.Length
                    && (value[i + 1] == 'U' || value[i + 1] == 'u') && value[i + 2] == '+'
                    && int.TryParse(value.Substring(i + 3, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
                {
                    sb.Append((char)code);
                    i += 6;
                }
                else
                {
                    sb.Append(value[i]);
                }
            }
            return sb.ToString();
        }

        internal static string Format(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                value = 0;
            }
            return value.ToString("0.0##############", CultureInfo.InvariantCulture);
        }

        internal static double ParseDouble(string value)
        {
            double.TryParse(value?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result);
            return result;
        }

        internal static int ParseInt(string value)
        {
            string text = value?.Trim() ?? "";
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result))
            {
                return result;
            }
            return (int)ParseDouble(text);
        }
    }
}

namespace WW.Cad.Model.Configuration
{
    /// <summary>
    /// Header variables every written file carries: R2000 format, millimetres, metric.
    /// </summary>
    internal static class HeaderDefaults
    {
        internal static readonly (string Name, int Code, string Value)[] Variables =
        {
            ("$ACADVER", 1, "AC1015"),
            ("$DWGCODEPAGE", 3, "ANSI_1252"),
            ("$INSUNITS", 70, "4"),
            ("$MEASUREMENT", 70, "1"),
            ("$CLAYER", 8, "0"),
        };
    }
}

namespace WW.Cad.Model.Objects
{
    /// <summary>
    /// The OBJECTS section: the root dictionary with its group dictionary.
    /// </summary>
    internal static class NamedObjects
    {
        internal static void Write(Drawing.Exporting.DxfTextWriter w)
        {
            int root = w.NewHandle();
            int groups = w.NewHandle();
            w.Pair(0, "SECTION");
            w.Pair(2, "OBJECTS");
            w.Pair(0, "DICTIONARY");
            w.Handle(5, root);
            w.Pair(330, "0");
            w.Pair(100, "AcDbDictionary");
            w.Pair(281, 1);
            w.Pair(3, "ACAD_GROUP");
            w.Handle(350, groups);
            w.Pair(0, "DICTIONARY");
            w.Handle(5, groups);
            w.Handle(330, root);
            w.Pair(100, "AcDbDictionary");
            w.Pair(281, 1);
            w.Pair(0, "ENDSEC");
        }
    }
}

namespace WW.Cad.Drawing.Exporting
{
    internal sealed class DxfTextWriter
    {
        private readonly StringBuilder body = new StringBuilder();
        private readonly Dictionary<object, int> handles = new Dictionary<object, int>();
        private int lastHandle;

        private readonly List<DxfLineType> lineTypes = new List<DxfLineType>();
        private readonly List<DxfLayer> layers = new List<DxfLayer>();
        private readonly List<DxfTextStyle> textStyles = new List<DxfTextStyle>();
        private readonly List<DxfDimensionStyle> dimensionStyles = new List<DxfDimensionStyle>();
        private readonly List<DxfBlock> blocks = new List<DxfBlock>();
        private readonly Dictionary<DxfBlock, string> blockNames = new Dictionary<DxfBlock, string>();
        // Paper spaces: the first layout's block is *Paper_Space, the others *Paper_Space0, 1…
        private readonly List<DxfLayout> layouts = new List<DxfLayout>();

        internal static string Write(DxfModel model)
        {
            var writer = new DxfTextWriter();
            writer.Collect(model);
            writer.WriteClasses();
            writer.WriteTables();
            writer.WriteBlocks();
            writer.WriteEntities(model);
            NamedObjects.Write(writer);
            writer.Pair(0, "EOF");

            // The header goes first but needs the handle seed, known only now.
            var header = new DxfTextWriter { lastHandle = writer.lastHandle };
            header.Pair(0, "SECTION");
            header.Pair(2, "HEADER");
            foreach (var variable in HeaderDefaults.Variables)
            {
                header.Pair(9, variable.Name);
                header.Pair(variable.Code, variable.Value);
            }
            header.Pair(9, "$HANDSEED");
            header.Pair(5, (writer.lastHandle + 1).ToString("X"));
            header.Pair(0, "ENDSEC");
            return header.body.Append(writer.body).ToString();
        }

        #region group codes
        internal void Pair(int code, string value)
        {
            body.Append(code.ToString(CultureInfo.InvariantCulture).PadLeft(3)).Append("\r\n");
            body.Append(DxfCodec.Encode(value)).Append("\r\n");
        }

        internal void Pair(int code, double value) => Pair(code, DxfCodec.Format(value));
        internal void Pair(int code, int value) => Pair(code, value.ToString(CultureInfo.InvariantCulture));
        internal void Handle(int code, int handle) => Pair(code, handle.ToString("X"));

        internal int NewHandle() => ++lastHandle;

        private int HandleOf(object key)
        {
            if (!handles.TryGetValue(key, out int handle))
            {
                handle = NewHandle();
                handles[key] = handle;
            }
            return handle;
        }

        private void Point(int code, Point3D p)
        {
            Pair(code, p.X);
            Pair(code + 10, p.Y);
            Pair(code + 20, p.Z);
        }

        private void Point(int code, Point2D p)
        {
            Pair(code, p.X);
            Pair(code + 10, p.Y);
        }

        private static double Degrees(double radians) => radians * 180 / System.Math.PI;
        #endregion

        #region what goes out
        private void Collect(DxfModel model)
        {
            AddByName(lineTypes, new DxfLineType("ByBlock"), x => x.Name);
            AddByName(lineTypes, new DxfLineType("ByLayer"), x => x.Name);
            AddByName(lineTypes, new DxfLineType("Continuous") { Description = "Solid line" }, x => x.Name);
            AddByName(layers, new DxfLayer("0"), x => x.Name);
            AddByName(textStyles, new DxfTextStyle("Standard"), x => x.Name);
            AddByName(dimensionStyles, new DxfDimensionStyle("Standard"), x => x.Name);
            model.LineTypes.ForEach(x => AddByName(lineTypes, x, y => y.Name));
            model.Layers.ForEach(AddLayer);
            model.TextStyles.ForEach(x => AddByName(textStyles, x, y => y.Name));
            model.DimensionStyles.ForEach(AddDimensionStyle);

            var entities = new List<DxfEntity>(model.Entities);
            foreach (var block in model.Blocks.Where(x => x != null))
            {
                AddBlock(block, entities);
            }
            model.AnonymousBlocks.ForEach(x => AddBlock(x, entities));
            layouts.AddRange(model.Layouts);
            foreach (var layout in layouts)
            {
                entities.AddRange(layout.Viewports);
                entities.AddRange(layout.Entities);
            }
            int anonymous = 0;
            // Entities grow while blocks referenced by inserts are found.
            for (int i = 0; i < entities.Count; i++)
            {
                DxfEntity entity = entities[i];
                if (entity == null)
                {
                    continue;
                }
                AddLayer(entity.Layer);
                if (entity.LineType != null)
                {
                    AddByName(lineTypes, entity.LineType, x => x.Name);
                }
                switch (entity)
                {
                    case DxfInsert insert when insert.Block != null:
                        insert.Attributes.ForEach(x => AddLayer(x.Layer));
                        AddBlock(insert.Block, entities);
                        break;
                    case DxfText text when text.Style != null:
                        AddByName(textStyles, text.Style, x => x.Name);
                        break;
                    case DxfLeader leader:
                        AddDimensionStyle(leader.DimensionStyle);
                        break;
                    case DxfDimension dimension:
                        AddDimensionStyle(dimension.DimensionStyle);
                        if (dimension.Block == null)
                        {
                            dimension.GenerateBlock();
                        }
                        if (!blockNames.ContainsKey(dimension.Block))
                        {
                            blockNames[dimension.Block] = "*D" + (++anonymous);
                            AddBlock(dimension.Block, entities);
                        }
                        break;
                }
            }
        }

        private void AddBlock(DxfBlock block, List<DxfEntity> entities)
        {
            if (blocks.Contains(block))
            {
                return;
            }
            if (!blockNames.ContainsKey(block))
            {
                // Two blocks of one name would clash; the later one is left out.
                if (blockNames.Values.Any(x => string.Equals(x, block.Name, System.StringComparison.OrdinalIgnoreCase)))
                {
                    return;
                }
                blockNames[block] = block.Name;
            }
            blocks.Add(block);
            entities.AddRange(block.Entities);
        }

        private void AddLayer(DxfLayer layer)
        {
            if (layer != null && AddByName(layers, layer, x => x.Name) && layer.LineType != null)
            {
                AddByName(lineTypes, layer.LineType, x => x.Name);
            }
        }

        private void AddDimensionStyle(DxfDimensionStyle style)
        {
            if (style != null && AddByName(dimensionStyles, style, x => x.Name) && style.TextStyle != null)
            {
                AddByName(textStyles, style.TextStyle, x => x.Name);
            }
        }

        private static bool AddByName<T>(List<T> list, T item, System.Func<T, string> name)
        {
            if (list.Any(x => string.Equals(name(x), name(item), System.StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }
            list.Add(item);
            return true;
        }
        #endregion

        #region sections
        private void WriteClasses()
        {
            Pair(0, "SECTION");
            Pair(2, "CLASSES");
            Pair(0, "CLASS");
            Pair(1, "WIPEOUT");
            Pair(2, "AcDbWipeout");
            Pair(3, "WipeOut|AutoCAD Express Tool|expresstools@autodesk.com");
            Pair(90, 127);
            Pair(280, 0);
            Pair(281, 1);
            Pair(0, "ENDSEC");
        }

        private void WriteTables()
        {
            Pair(0, "SECTION");
            Pair(2, "TABLES");
            WriteTable("VPORT", 0);
            WriteTable("LTYPE", lineTypes.Count);
            foreach (var lineType in lineTypes)
            {
                TableRecord("LTYPE", lineType, "AcDbLinetypeTableRecord", lineType.Name);
                Pair(70, 0);
                Pair(3, lineType.Description ?? "");
                Pair(72, 65);
                Pair(73, lineType.Elements.Count);
                Pair(40, lineType.Elements.Sum(x => System.Math.Abs(x)));
                foreach (double element in lineType.Elements)
                {
                    Pair(49, element);
                    Pair(74, 0);
                }
            }
            Pair(0, "ENDTAB");

            WriteTable("LAYER", layers.Count);
            foreach (var layer in layers)
            {
                TableRecord("LAYER", layer, "AcDbLayerTableRecord", layer.Name);
                Pair(70, 0);
                short color = layer.Color.ColorIndex;
                Pair(62, (color <= 0 || color >= 256 ? 7 : (int)color) * (layer.Enabled ? 1 : -1));
                Pair(6, layer.LineType?.Name ?? "Continuous");
                Pair(370, (int)layer.LineWeight);
            }
            Pair(0, "ENDTAB");

            WriteTable("STYLE", textStyles.Count);
            foreach (var style in textStyles)
            {
                TableRecord("STYLE", style, "AcDbTextStyleTableRecord", style.Name);
                Pair(70, 0);
                Pair(40, style.FixedHeight);
                Pair(41, style.WidthFactor);
                Pair(50, 0.0);
                Pair(71, 0);
                Pair(42, 2.5);
                Pair(3, style.FontFile ?? "");
                Pair(4, style.BigFontFile ?? "");
            }
            Pair(0, "ENDTAB");

            WriteTable("VIEW", 0);
            WriteTable("UCS", 0);
            WriteTable("APPID", 1);
            TableRecord("APPID", "APPID:ACAD", "AcDbRegAppTableRecord", "ACAD");
            Pair(70, 0);
            Pair(0, "ENDTAB");

            WriteTable("DIMSTYLE", dimensionStyles.Count);
            foreach (var style in dimensionStyles)
            {
                // Dimension styles carry their handle on code 105.
                Pair(0, "DIMSTYLE");
                Handle(105, HandleOf(style));
                Handle(330, HandleOf("TABLE:DIMSTYLE"));
                Pair(100, "AcDbSymbolTableRecord");
                Pair(100, "AcDbDimStyleTableRecord");
                Pair(2, style.Name);
                Pair(70, 0);
                Pair(40, style.Scale);
                Pair(41, style.ArrowSize);
                Pair(42, style.ExtensionLineOffset);
                Pair(44, style.ExtensionLineExtension);
                Pair(142, style.TickSize);
                Pair(140, style.TextHeight);
                Pair(147, style.TextGap);
                Pair(144, style.LinearScaleFactor);
                Pair(73, style.TextInsideHorizontal ? 1 : 0);
                Pair(271, style.DecimalPlaces);
                Pair(279, (int)style.TextMovement);
                DxfTextStyle textStyle = FindByName(textStyles, style.TextStyle?.Name ?? "Standard", x => x.Name);
                Handle(340, HandleOf(textStyle));
            }
            Pair(0, "ENDTAB");

            int paperSpaces = System.Math.Max(1, layouts.Count);
            WriteTable("BLOCK_RECORD", blocks.Count + 1 + paperSpaces);
            TableRecord("BLOCK_RECORD", "*Model_Space", "AcDbBlockTableRecord", "*Model_Space");
            for (int i = 0; i < paperSpaces; i++)
            {
                TableRecord("BLOCK_RECORD", PaperSpace(i), "AcDbBlockTableRecord", PaperSpace(i));
            }
            foreach (var block in blocks)
            {
                TableRecord("BLOCK_RECORD", block, "AcDbBlockTableRecord", blockNames[block]);
                Pair(70, (int)block.BlockUnits);
            }
            Pair(0, "ENDTAB");
            Pair(0, "ENDSEC");
        }

        private void WriteTable(string name, int count)
        {
            Pair(0, "TABLE");
            Pair(2, name);
            Handle(5, HandleOf("TABLE:" + name));
            Pair(330, "0");
            Pair(100, "AcDbSymbolTable");
            Pair(70, count);
            if (count == 0)
            {
                Pair(0, "ENDTAB");
            }
        }

        private void TableRecord(string type, object key, string subclass, string name)
        {
            Pair(0, type);
            Handle(5, HandleOf(key));
            Handle(330, HandleOf("TABLE:" + type));
            Pair(100, "AcDbSymbolTableRecord");
            Pair(100, subclass);
            Pair(2, name);
        }

        private void WriteBlocks()
        {
            Pair(0, "SECTION");
            Pair(2, "BLOCKS");
            WriteBlock("*Model_Space", "*Model_Space", Point3D.Zero, new List<DxfEntity>(), 0);
            for (int i = 0; i < System.Math.Max(1, layouts.Count); i++)
            {
                var entities = new List<DxfEntity>();
                if (i < layouts.Count)
                {
                    entities.AddRange(layouts[i].Viewports);
                    entities.AddRange(layouts[i].Entities);
                }
                WriteBlock(PaperSpace(i), PaperSpace(i), Point3D.Zero, entities, 0);
            }
            foreach (var block in blocks)
            {
                string name = blockNames[block];
                WriteBlock(block, name, block.BasePoint, block.Entities, name.StartsWith("*") ? 1 : 0);
            }
            Pair(0, "ENDSEC");
        }

        private void WriteBlock(object key, string name, Point3D basePoint, List<DxfEntity> entities, int flags)
        {
            int record = HandleOf(key);
            Pair(0, "BLOCK");
            Handle(5, NewHandle());
            Handle(330, record);
            Pair(100, "AcDbEntity");
            Pair(8, (key as DxfBlock)?.BlockBegin.Layer?.Name ?? "0");
            Pair(100, "AcDbBlockBegin");
            Pair(2, name);
            Pair(70, flags);
            Point(10, basePoint);
            Pair(3, name);
            Pair(1, "");
            foreach (var entity in entities)
            {
                WriteEntity(entity, record);
            }
            Pair(0, "ENDBLK");
            Handle(5, NewHandle());
            Handle(330, record);
            Pair(100, "AcDbEntity");
            Pair(8, "0");
            Pair(100, "AcDbBlockEnd");
        }

        private static string PaperSpace(int index) => index == 0 ? "*Paper_Space" : "*Paper_Space" + (index - 1);

        private void WriteEntities(DxfModel model)
        {
            Pair(0, "SECTION");
            Pair(2, "ENTITIES");
            int owner = HandleOf("*Model_Space");
            foreach (var entity in model.Entities)
            {
                WriteEntity(entity, owner);
            }
            Pair(0, "ENDSEC");
        }
        #endregion

        #region entities
        private void WriteEntity(DxfEntity entity, int owner)
        {
            switch (entity)
            {
                case DxfLine line:
                    Common("LINE", line, owner);
                    Pair(100, "AcDbLine");
                    Point(10, line.Start);
                    Point(11, line.End);
                    break;
                case DxfCircle circle:
                    Common("CIRCLE", circle, owner);
                    Pair(100, "AcDbCircle");
                    Point(10, circle.Center);
                    Pair(40, circle.Radius);
                    break;
                case DxfArc arc:
                    Common("ARC", arc, owner);
                    Pair(100, "AcDbCircle");
                    Point(10, arc.Center);
                    Pair(40, arc.Radius);
                    Pair(100, "AcDbArc");
                    Pair(50, Degrees(arc.StartAngle));
                    Pair(51, Degrees(arc.EndAngle));
                    break;
                case DxfLwPolyline polyline:
                    Common("LWPOLYLINE", polyline, owner);
                    Pair(100, "AcDbPolyline");
                    Pair(90, polyline.Vertices.Count);
                    Pair(70, polyline.Closed ? 1 : 0);
                    Pair(43, polyline.ConstantWidth);
                    if (polyline.Elevation != 0)
                    {
                        Pair(38, polyline.Elevation);
                    }
                    foreach (var vertex in polyline.Vertices)
                    {
                        Point(10, vertex.Position);
                        if (vertex.Bulge != 0)
                        {
                            Pair(42, vertex.Bulge);
                        }
                    }
                    break;
                case DxfText text:
                    Common("TEXT", text, owner);
                    Pair(100, "AcDbText");
                    Point(10, text.Position);
                    Pair(40, text.Height);
                    Pair(1, text.Text ?? "");
                    Pair(50, Degrees(text.Rotation));
                    Pair(41, text.WidthFactor);
                    Pair(7, text.Style?.Name ?? "Standard");
                    Pair(72, (int)text.HorizontalAlignment);
                    if (text.AlignmentPoint2.HasValue)
                    {
                        Point(11, text.AlignmentPoint2.Value);
                    }
                    Pair(100, "AcDbText");
                    Pair(73, (int)text.VerticalAlignment);
                    break;
                case DxfInsert insert:
                    // An insert without a block draws nothing and is left out.
                    if (insert.Block == null || !blockNames.ContainsKey(insert.Block))
                    {
                        return;
                    }
                    Common("INSERT", insert, owner);
                    Pair(100, "AcDbBlockReference");
                    if (insert.Attributes.Count > 0)
                    {
                        Pair(66, 1);
                    }
                    Pair(2, blockNames[insert.Block]);
                    Point(10, insert.InsertionPoint);
                    // A zero scale would make the insert invalid; a flat (2D) insert keeps 1.
                    Pair(41, insert.ScaleFactor.X == 0 ? 1 : insert.ScaleFactor.X);
                    Pair(42, insert.ScaleFactor.Y == 0 ? 1 : insert.ScaleFactor.Y);
                    Pair(43, insert.ScaleFactor.Z == 0 ? 1 : insert.ScaleFactor.Z);
                    Pair(50, Degrees(insert.Rotation));
                    if (insert.ZAxis.X != 0 || insert.ZAxis.Y != 0 || insert.ZAxis.Z != 1)
                    {
                        Pair(210, insert.ZAxis.X);
                        Pair(220, insert.ZAxis.Y);
                        Pair(230, insert.ZAxis.Z);
                    }
                    if (insert.Attributes.Count > 0)
                    {
                        foreach (var attribute in insert.Attributes)
                        {
                            Common("ATTRIB", attribute, owner);
                            Pair(100, "AcDbText");
                            Point(10, attribute.Position);
                            Pair(40, attribute.Height);
                            Pair(1, attribute.Text ?? "");
                            Pair(100, "AcDbAttribute");
                            Pair(2, attribute.TagString ?? "");
                            Pair(70, 0);
                        }
                        Common("SEQEND", insert, owner);
                    }
                    break;
                case DxfMText text:
                    Common("MTEXT", text, owner);
                    Pair(100, "AcDbMText");
                    Point(10, text.InsertionPoint);
                    Pair(40, text.Height);
                    Pair(1, text.Text ?? "");
                    Pair(7, text.Style?.Name ?? "Standard");
                    Pair(11, text.XAxis.X);
                    Pair(21, text.XAxis.Y);
                    Pair(31, text.XAxis.Z);
                    Pair(42, text.BoxWidth);
                    Pair(43, text.BoxHeight);
                    break;
                case DxfEllipse ellipse:
                    Common("ELLIPSE", ellipse, owner);
                    Pair(100, "AcDbEllipse");
                    Point(10, ellipse.Center);
                    Pair(11, ellipse.MajorAxisEndPoint.X);
                    Pair(21, ellipse.MajorAxisEndPoint.Y);
                    Pair(31, ellipse.MajorAxisEndPoint.Z);
                    Pair(40, ellipse.MinorToMajorRatio);
                    Pair(41, ellipse.StartParameter);
                    Pair(42, ellipse.EndParameter);
                    break;
                case DxfViewport viewport:
                    Common("VIEWPORT", viewport, owner);
                    Pair(100, "AcDbViewport");
                    Point(10, viewport.Center);
                    Pair(40, viewport.Size.X);
                    Pair(41, viewport.Size.Y);
                    Point(12, viewport.ViewCenter);
                    Pair(45, viewport.ViewHeight);
                    Pair(68, viewport.ModelSpaceVisible ? 1 : 0);
                    break;
                case DxfDimension dimension:
                    WriteDimension(dimension, owner);
                    break;
                case DxfLeader leader:
                    Common("LEADER", leader, owner);
                    Pair(100, "AcDbLeader");
                    Pair(3, leader.DimensionStyle?.Name ?? "Standard");
                    Pair(71, 1);
                    Pair(72, 0);
                    Pair(73, 3);
                    Pair(74, 0);
                    Pair(75, 0);
                    Pair(40, 0.0);
                    Pair(41, 0.0);
                    var points = leader.Vertices.Count > 0 ? leader.Vertices : new List<Point3D> { leader.Origin };
                    Pair(76, points.Count);
                    points.ForEach(x => Point(10, x));
                    WriteOverrides(leader.DimensionStyleOverrides);
                    break;
                case DxfHatch hatch:
                    WriteHatch(hatch, owner);
                    break;
                case DxfSpline spline:
                    Common("SPLINE", spline, owner);
                    Pair(100, "AcDbSpline");
                    Pair(70, spline.Closed ? 9 : 8);
                    Pair(71, spline.Degree);
                    Pair(72, spline.Knots.Count);
                    Pair(73, spline.ControlPoints.Count);
                    spline.Knots.ForEach(x => Pair(40, x));
                    spline.ControlPoints.ForEach(x => Point(10, x));
                    break;
                case DxfWipeout wipeout:
                    WriteWipeout(wipeout, owner);
                    break;
                // Entity types not matched above, such as points or solids, are dropped in this
                // stub with no output and no error, and their extended data goes with them; CadLib
                // writes those types as well.
                default:
                    return;
            }
            foreach (var data in entity.ExtendedDataCollection)
            {
                Pair(1001, data.AppId);
                WriteValues(data.Values);
            }
        }

        private void WriteValues(DxfExtendedData.ValueCollection values)
        {
            foreach (var value in values)
            {
                if (value is DxfExtendedData.ValueCollection group)
                {
                    Pair(1002, "{");
                    WriteValues(group);
                    Pair(1002, "}");
                }
                else if (value is DxfExtendedData.Value item)
                {
                    Pair(item.Code, item.Text);
                }
            }
        }

        private void Common(string type, DxfEntity entity, int owner)
        {
            Pair(0, type);
            Handle(5, NewHandle());
            Handle(330, owner);
            Pair(100, "AcDbEntity");
            Pair(8, entity.Layer?.Name ?? "0");
            if (entity.LineType != null)
            {
                Pair(6, entity.LineType.Name);
            }
            if (entity.Color.Index != 256)
            {
                Pair(62, (int)entity.Color.Index);
            }
            if (entity.LineTypeScale != 1)
            {
                Pair(48, entity.LineTypeScale);
            }
            if (entity.LineWeight != -1)
            {
                Pair(370, (int)entity.LineWeight);
            }
        }

        private void WriteDimension(DxfDimension dimension, int owner)
        {
            Common("DIMENSION", dimension, owner);
            Pair(100, "AcDbDimension");
            Pair(2, blockNames[dimension.Block]);
            Point(10, dimension.DimensionLineLocation);
            Point(11, dimension.UseTextMiddlePoint ? dimension.TextMiddlePoint : dimension.TextPosition);
            int type = dimension is DxfDimension.Aligned ? 1 : dimension is DxfDimension.Radial ? 4 : 0;
            Pair(70, type | 32 | (dimension.UseTextMiddlePoint ? 128 : 0));
            if (dimension.Text != null)
            {
                Pair(1, dimension.Text);
            }
            Pair(3, dimension.DimensionStyle?.Name ?? "Standard");
            Pair(100, "AcDbAlignedDimension");
            Point(13, dimension.ExtensionLine1StartPoint);
            Point(14, dimension.ExtensionLine2StartPoint);
            if (dimension is DxfDimension.Linear linear)
            {
                Pair(50, Degrees(linear.Rotation));
                Pair(100, "AcDbRotatedDimension");
            }
            WriteOverrides(dimension.DimensionStyleOverrides);
        }

        /// <summary>
        /// Overrides go in the entity's ACAD extended data as DSTYLE pairs of variable code and
        /// value.
        /// </summary>
        private void WriteOverrides(DxfDimensionStyleOverrides overrides)
        {
            if (overrides.IsEmpty)
            {
                return;
            }
            Pair(1001, "ACAD");
            Pair(1000, "DSTYLE");
            Pair(1002, "{");
            if (overrides.ArrowSizeValue.HasValue)
            {
                Pair(1070, 41);
                Pair(1040, overrides.ArrowSizeValue.Value);
            }
            if (overrides.TextInsideHorizontalValue.HasValue)
            {
                Pair(1070, 73);
                Pair(1070, overrides.TextInsideHorizontalValue.Value ? 1 : 0);
            }
            if (overrides.OverrideLinearScaleFactor)
            {
                Pair(1070, 144);
                Pair(1040, overrides.LinearScaleFactor);
            }
            Pair(1002, "}");
        }

        private void WriteHatch(DxfHatch hatch, int owner)
        {
            Common("HATCH", hatch, owner);
            Pair(100, "AcDbHatch");
            Point(10, Point3D.Zero);
            Point(210, new Point3D(0, 0, 1));
            string name = hatch.Pattern?.Name ?? "SOLID";
            bool solid = string.Equals(name, "SOLID", System.StringComparison.OrdinalIgnoreCase);
            Pair(2, name);
            Pair(70, solid ? 1 : 0);
            Pair(71, 0);
            Pair(91, hatch.BoundaryPaths.Count);
            foreach (var path in hatch.BoundaryPaths)
            {
                var type = path.PolylineData != null ? path.Type | BoundaryPathType.Polyline : path.Type & ~BoundaryPathType.Polyline;
                Pair(92, (int)type);
                if (path.PolylineData != null)
                {
                    Pair(72, 0);
                    Pair(73, path.PolylineData.Closed ? 1 : 0);
                    Pair(93, path.PolylineData.Vertices.Count);
                    path.PolylineData.Vertices.ForEach(x => Point(10, x));
                }
                else
                {
                    var edges = path.Edges.Where(x => x is DxfHatch.BoundaryPath.ArcEdge || x is DxfHatch.BoundaryPath.LineEdge).ToList();
                    Pair(93, edges.Count);
                    foreach (var edge in edges)
                    {
                        if (edge is DxfHatch.BoundaryPath.LineEdge line)
                        {
                            Pair(72, 1);
                            Point(10, line.Start);
                            Point(11, line.End);
                            continue;
                        }
                        var arc = (DxfHatch.BoundaryPath.ArcEdge)edge;
                        Pair(72, 2);
                        Point(10, arc.Center);
                        Pair(40, arc.Radius);
                        Pair(50, Degrees(arc.StartAngle));
                        Pair(51, Degrees(arc.EndAngle));
                        Pair(73, arc.CounterClockWise ? 1 : 0);
                    }
                }
                Pair(97, 0);
            }
            Pair(75, (int)hatch.HatchStyle);
            Pair(76, (int)hatch.HatchPatternType);
            if (!solid)
            {
                Pair(52, Degrees(hatch.PatternAngle));
                Pair(41, hatch.Scale);
                Pair(77, 0);
                var lines = hatch.Pattern?.Lines ?? new List<DxfPattern.Line>();
                Pair(78, lines.Count);
                // Pattern lines are written turned and scaled as the hatch shows them.
                double cos = System.Math.Cos(hatch.PatternAngle), sin = System.Math.Sin(hatch.PatternAngle);
                foreach (var line in lines)
                {
                    Pair(53, Degrees(line.Angle + hatch.PatternAngle));
                    Pair(43, (line.BasePoint.X * cos - line.BasePoint.Y * sin) * hatch.Scale);
                    Pair(44, (line.BasePoint.X * sin + line.BasePoint.Y * cos) * hatch.Scale);
                    Pair(45, (line.Offset.X * cos - line.Offset.Y * sin) * hatch.Scale);
                    Pair(46, (line.Offset.X * sin + line.Offset.Y * cos) * hatch.Scale);
                    Pair(79, line.Dashes.Count);
                    line.Dashes.ForEach(x => Pair(49, x * hatch.Scale));
                }
            }
            Pair(47, hatch.PixelSize);
            Pair(98, 0);
        }

        /// <summary>
        /// A wipeout is an image frame: a square from the polygon's lower-left corner spanned by U
        /// and V, with the polygon in frame units (-0.5 to 0.5, y down) and closed by repeating its
        /// first vertex.
        /// </summary>
        private void WriteWipeout(DxfWipeout wipeout, int owner)
        {
            var polygon = wipeout.Polygon;
            double minX = polygon.Count > 0 ? polygon.Min(x => x.X) : 0;
            double minY = polygon.Count > 0 ? polygon.Min(x => x.Y) : 0;
            double size = polygon.Count > 0 ? System.Math.Max(polygon.Max(x => x.X) - minX, polygon.Max(x => x.Y) - minY) : 1;
            if (size <= 0)
            {
                size = 1;
            }
            Common("WIPEOUT", wipeout, owner);
            Pair(100, "AcDbWipeout");
            Pair(90, 0);
            Point(10, new Point3D(minX, minY, 0));
            Point(11, new Point3D(size, 0, 0));
            Point(12, new Point3D(0, size, 0));
            Point(13, new Point2D(1, 1));
            Pair(340, "0");
            Pair(70, 7);
            Pair(280, 1);
            Pair(281, 50);
            Pair(282, 50);
            Pair(283, 0);
            Pair(360, "0");
            Pair(71, 2);
            var frame = polygon.Select(p => new Point2D((p.X - minX) / size - 0.5, 0.5 - (p.Y - minY) / size)).ToList();
            if (frame.Count > 0)
            {
                frame.Add(frame[0]);
            }
            Pair(91, frame.Count);
            frame.ForEach(x => Point(14, x));
        }
        #endregion

        private static T FindByName<T>(List<T> list, string name, System.Func<T, string> nameOf)
        {
            return list.FirstOrDefault(x => string.Equals(nameOf(x), name, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}

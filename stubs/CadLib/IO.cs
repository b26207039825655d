// Small stand-in replacement for CadLib written for XB, not the library: the reader and the writer
// the Drawing code calls. A real DWG writer can't be had here: DwgWriter writes ASCII DXF text (see
// Writer.cs) into the file it is given, whatever its extension, and DwgReader reads that DXF text
// back (tables, blocks with their entities, entities).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using WW.Cad.Base;
using WW.Cad.Drawing.Exporting;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.IO
{
    public static class DwgWriter
    {
        /// <summary>
        /// Writes the model to the file as ASCII DXF text (not DWG).
        /// </summary>
        public static void Write(string filename, DxfModel model)
        {
            File.WriteAllText(filename, DxfTextWriter.Write(model), Encoding.ASCII);
        }
    }

    public class DwgReader
    {
        private readonly Stream stream;

        public DwgReader(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Reads DXF text (as DwgWriter writes it) into a new model.
        /// </summary>
        public DxfModel Read()
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                // The whole stream is parsed as DXF text, so only ASCII DXF, such as the text this
                // stub's DwgWriter writes, comes back as a model, whereas the real CadLib
                // DwgReader parses the binary DWG format.
                return new DxfTextReader(reader.ReadToEnd()).Read();
            }
        }
    }

    /// <summary>
    /// One group code and its value.
    /// </summary>
    internal struct DxfPair
    {
        internal int Code;
        internal string Value;
    }

    /// <summary>
    /// The pairs of one table entry or entity (after its code 0), with look-ups by code.
    /// </summary>
    internal sealed class DxfRecord
    {
        internal readonly string Type;
        internal readonly List<DxfPair> Pairs;
        internal readonly List<DxfPair> ExtendedData;

        internal DxfRecord(string type, List<DxfPair> pairs)
        {
            Type = type;
            int xdata = pairs.FindIndex(x => x.Code >= 1000);
            Pairs = xdata < 0 ? pairs : pairs.GetRange(0, xdata);
            ExtendedData = xdata < 0 ? new List<DxfPair>() : pairs.GetRange(xdata, pairs.Count - xdata);
        }

        internal bool Has(int code) => Pairs.Any(x => x.Code == code);

        internal string S(int code, string fallback = null)
        {
            int i = Pairs.FindIndex(x => x.Code == code);
            return i < 0 ? fallback : DxfCodec.Decode(Pairs[i].Value);
        }

        internal double D(int code, double fallback = 0)
        {
            int i = Pairs.FindIndex(x => x.Code == code);
            return i < 0 ? fallback : DxfCodec.ParseDouble(Pairs[i].Value);
        }

        internal int I(int code, int fallback = 0)
        {
            int i = Pairs.FindIndex(x => x.Code == code);
            return i < 0 ? fallback : DxfCodec.ParseInt(Pairs[i].Value);
        }

        internal Point3D P(int code) => new Point3D(D(code), D(code + 10), D(code + 20));
    }

    /// <summary>
    /// Walks a record's pairs in order, for entities whose codes repeat (polyline vertices, hatch
    /// paths).
    /// </summary>
    internal sealed class DxfCursor
    {
        private readonly List<DxfPair> pairs;
        private int index;

        internal DxfCursor(List<DxfPair> pairs)
        {
            this.pairs = pairs;
        }

        internal bool At(int code) => index < pairs.Count && pairs[index].Code == code;

        internal void SkipTo(int code)
        {
            while (index < pairs.Count && pairs[index].Code != code)
            {
                index++;
            }
        }

        internal double D(int code, double fallback = 0)
        {
            return At(code) ? DxfCodec.ParseDouble(pairs[index++].Value) : fallback;
        }

        internal int I(int code, int fallback = 0)
        {
            return At(code) ? DxfCodec.ParseInt(pairs[index++].Value) : fallback;
        }
    }

    internal sealed class DxfTextReader
    {
        private readonly List<DxfPair> pairs = new List<DxfPair>();
        private int index;
        private readonly DxfModel model = new DxfModel();
        private readonly Dictionary<string, DxfTextStyle> stylesByHandle = new Dictionary<string, DxfTextStyle>(StringComparer.OrdinalIgnoreCase);
        private readonly List<KeyValuePair<DxfDimensionStyle, string>> dimensionStyleTextStyles = new List<KeyValuePair<DxfDimensionStyle, string>>();
        private readonly Dictionary<string, DxfBlock> blocks = new Dictionary<string, DxfBlock>(StringComparer.OrdinalIgnoreCase);
        private readonly List<DxfInsert> inserts = new List<DxfInsert>();
        private readonly List<DxfDimension> dimensions = new List<DxfDimension>();
        private readonly Dictionary<string, DrawingUnits> blockUnits = new Dictionary<string, DrawingUnits>(StringComparer.OrdinalIgnoreCase);

        internal DxfTextReader(string text)
        {
            string[] lines = text.Split('\n');
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                pairs.Add(new DxfPair { Code = DxfCodec.ParseInt(lines[i]), Value = lines[i + 1].TrimEnd('\r') });
            }
        }

        internal DxfModel Read()
        {
            while (index < pairs.Count)
            {
                DxfPair pair = pairs[index];
                if (pair.Code == 0 && pair.Value.Trim() == "SECTION" && index + 1 < pairs.Count)
                {
                    string name = pairs[index + 1].Value.Trim();
                    index += 2;
                    switch (name)
                    {
                        case "TABLES":
                            ReadTables();
                            break;
                        case "BLOCKS":
                            ReadBlocks();
                            break;
                        case "ENTITIES":
                            ReadEntities(model.Entities);
                            break;
                        default:
                            SkipSection();
                            break;
                    }
                }
                else if (pair.Code == 0 && pair.Value.Trim() == "EOF")
                {
                    break;
                }
                else
                {
                    index++;
                }
            }

            // Block references are resolved once every block is known.
            foreach (var insert in inserts)
            {
                blocks.TryGetValue(insert.BlockName ?? "", out insert.Block);
            }
            foreach (var dimension in dimensions)
            {
                blocks.TryGetValue(dimension.BlockName ?? "", out dimension.Block);
            }
            return model;
        }

        /// <summary>
        /// The record starting at the current code 0; leaves the index on the next code 0.
        /// </summary>
        private DxfRecord NextRecord()
        {
            string type = pairs[index].Value.Trim();
            int start = ++index;
            while (index < pairs.Count && pairs[index].Code != 0)
            {
                index++;
            }
            return new DxfRecord(type, pairs.GetRange(start, index - start));
        }

        private void SkipSection()
        {
            while (index < pairs.Count && !(pairs[index].Code == 0 && pairs[index].Value.Trim() == "ENDSEC"))
            {
                index++;
            }
            index++;
        }

        #region tables
        private void ReadTables()
        {
            while (index < pairs.Count)
            {
                DxfRecord record = NextRecord();
                switch (record.Type)
                {
                    case "ENDSEC":
                        foreach (var pair in dimensionStyleTextStyles)
                        {
                            stylesByHandle.TryGetValue(pair.Value, out pair.Key.TextStyle);
                        }
                        return;
                    case "LTYPE":
                        var lineType = new DxfLineType(record.S(2, "")) { Description = record.S(3, "") };
                        lineType.Elements.AddRange(record.Pairs.Where(x => x.Code == 49).Select(x => DxfCodec.ParseDouble(x.Value)));
                        model.LineTypes.Add(lineType);
                        break;
                    case "LAYER":
                        var layer = new DxfLayer(record.S(2, "0"))
                        {
                            Color = Color.CreateFromColorIndex((short)System.Math.Abs(record.I(62, 7))),
                            LineType = FindLineType(record.S(6)),
                            LineWeight = (short)record.I(370, -3),
                            Enabled = record.I(62, 7) >= 0
                        };
                        model.Layers.Add(layer);
                        break;
                    case "STYLE":
                        var style = new DxfTextStyle(record.S(2, ""))
                        {
                            FixedHeight = record.D(40),
                            WidthFactor = record.D(41, 1),
                            FontFile = record.S(3, ""),
                            BigFontFile = record.S(4, "")
                        };
                        model.TextStyles.Add(style);
                        if (record.Has(5))
                        {
                            stylesByHandle[record.S(5)] = style;
                        }
                        break;
                    case "DIMSTYLE":
                        var dimensionStyle = new DxfDimensionStyle(record.S(2, ""))
                        {
                            Scale = record.D(40, 1),
                            ArrowSize = record.D(41, 2.5),
                            ExtensionLineOffset = record.D(42, 0.625),
                            ExtensionLineExtension = record.D(44, 1.25),
                            TickSize = record.D(142),
                            TextHeight = record.D(140, 2.5),
                            TextGap = record.D(147, 0.625),
                            LinearScaleFactor = record.D(144, 1),
                            TextInsideHorizontal = record.I(73) != 0,
                            DecimalPlaces = record.I(271),
                            TextMovement = (TextMovement)record.I(279)
                        };
                        model.DimensionStyles.Add(dimensionStyle);
                        if (record.Has(340))
                        {
                            dimensionStyleTextStyles.Add(new KeyValuePair<DxfDimensionStyle, string>(dimensionStyle, record.S(340)));
                        }
                        break;
                    case "BLOCK_RECORD":
                        blockUnits[record.S(2, "")] = (DrawingUnits)record.I(70);
                        break;
                }
            }
        }

        private DxfLineType FindLineType(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Equals("ByLayer", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return Find(model.LineTypes, name, x => x.Name, () => new DxfLineType(name));
        }

        private DxfLayer FindLayer(string name)
        {
            return Find(model.Layers, string.IsNullOrEmpty(name) ? "0" : name, x => x.Name, () => new DxfLayer(name));
        }

        private DxfTextStyle FindTextStyle(string name)
        {
            return Find(model.TextStyles, string.IsNullOrEmpty(name) ? "Standard" : name, x => x.Name, () => new DxfTextStyle(name));
        }

        private DxfDimensionStyle FindDimensionStyle(string name)
        {
            return Find(model.DimensionStyles, string.IsNullOrEmpty(name) ? "Standard" : name, x => x.Name, () => new DxfDimensionStyle(name));
        }

        /// <summary>
        /// The table entry of that name; one that is missing is made and added to the model.
        /// </summary>
        private static T Find<T>(List<T> table, string name, Func<T, string> nameOf, Func<T> create)
        {
            T found = table.FirstOrDefault(x => string.Equals(nameOf(x), name, StringComparison.OrdinalIgnoreCase));
            if (found == null)
            {
                found = create();
                table.Add(found);
            }
            return found;
        }
        #endregion

        #region blocks and entities
        private void ReadBlocks()
        {
            while (index < pairs.Count)
            {
                DxfRecord record = NextRecord();
                if (record.Type == "ENDSEC")
                {
                    return;
                }
                if (record.Type != "BLOCK")
                {
                    continue;
                }
                string name = record.S(2, "");
                var block = new DxfBlock(name) { BasePoint = record.P(10) };
                block.BlockBegin.Layer = FindLayer(record.S(8, "0"));
                blockUnits.TryGetValue(name, out DrawingUnits units);
                block.BlockUnits = units;
                ReadEntities(block.Entities, "ENDBLK");
                if (name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase))
                {
                    // Each paper space block with content is a layout: its viewports and the rest.
                    if (block.Entities.Count > 0)
                    {
                        var layout = new DxfLayout();
                        layout.Viewports.AddRange(block.Entities.OfType<DxfViewport>());
                        layout.Entities.AddRange(block.Entities.Where(x => !(x is DxfViewport)));
                        model.Layouts.Add(layout);
                    }
                    continue;
                }
                blocks[name] = block;
                // Anonymous blocks (a dimension's graphics) belong to their owner, not the model's
                // block list.
                if (!name.StartsWith("*"))
                {
                    model.Blocks.Add(block);
                }
                else
                {
                    model.AnonymousBlocks.Add(block);
                }
            }
        }

        private void ReadEntities(List<DxfEntity> entities, string end = "ENDSEC")
        {
            while (index < pairs.Count)
            {
                DxfRecord record = NextRecord();
                if (record.Type == end)
                {
                    return;
                }
                DxfEntity entity = ReadEntity(record);
                if (entity != null)
                {
                    entity.Layer = FindLayer(record.S(8, "0"));
                    entity.LineType = FindLineType(record.S(6));
                    if (record.Has(62))
                    {
                        entity.Color = EntityColor.CreateFromColorIndex((short)record.I(62));
                    }
                    entity.LineTypeScale = record.D(48, 1);
                    entity.LineWeight = (short)record.I(370, -1);
                    ReadExtendedData(record, entity.ExtendedDataCollection);
                    entities.Add(entity);
                }
            }
        }

        private DxfEntity ReadEntity(DxfRecord record)
        {
            switch (record.Type)
            {
                case "LINE":
                    return new DxfLine(record.P(10), record.P(11));
                case "CIRCLE":
                    return new DxfCircle(record.P(10), record.D(40));
                case "ARC":
                    return new DxfArc(record.P(10), record.D(40), Radians(record.D(50)), Radians(record.D(51)));
                case "LWPOLYLINE":
                    return ReadPolyline(record);
                case "TEXT":
                    return new DxfText(record.S(1, ""), record.P(10), record.D(40, 1))
                    {
                        Rotation = Radians(record.D(50)),
                        WidthFactor = record.D(41, 1),
                        Style = FindTextStyle(record.S(7)),
                        HorizontalAlignment = (TextHorizontalAlignment)record.I(72),
                        VerticalAlignment = (TextVerticalAlignment)record.I(73),
                        AlignmentPoint2 = record.Has(11) ? record.P(11) : (Point3D?)null
                    };
                case "INSERT":
                    var insert = new DxfInsert(null, record.P(10))
                    {
                        BlockName = record.S(2),
                        ScaleFactor = new Vector3D(record.D(41, 1), record.D(42, 1), record.D(43, 1)),
                        Rotation = Radians(record.D(50)),
                        ZAxis = new Vector3D(record.D(210), record.D(220), record.D(230, 1))
                    };
                    inserts.Add(insert);
                    return insert;
                case "MTEXT":
                    return new DxfMText
                    {
                        InsertionPoint = record.P(10),
                        Height = record.D(40, 1),
                        Text = string.Concat(record.Pairs.Where(x => x.Code == 3).Select(x => DxfCodec.Decode(x.Value))) + record.S(1, ""),
                        Style = FindTextStyle(record.S(7)),
                        XAxis = record.Has(11) ? new Vector3D(record.D(11), record.D(21), record.D(31)) : Vector3D.XAxis,
                        BoxWidth = record.D(42),
                        BoxHeight = record.D(43)
                    };
                case "ELLIPSE":
                    return new DxfEllipse
                    {
                        Center = record.P(10),
                        MajorAxisEndPoint = new Vector3D(record.D(11), record.D(21), record.D(31)),
                        MinorToMajorRatio = record.D(40, 1),
                        StartParameter = record.D(41),
                        EndParameter = record.D(42, 2 * System.Math.PI)
                    };
                case "VIEWPORT":
                    return new DxfViewport
                    {
                        Center = record.P(10),
                        Size = new Vector2D(record.D(40), record.D(41)),
                        ViewCenter = new Point2D(record.D(12), record.D(22)),
                        ViewHeight = record.D(45, 1),
                        ModelSpaceVisible = record.I(68) != 0
                    };
                case "DIMENSION":
                    return ReadDimension(record);
                case "LEADER":
                    var leader = new DxfLeader(FindDimensionStyle(record.S(3)));
                    leader.Vertices.AddRange(Points(record, 10, 20).Select(x => (Point3D)x));
                    if (leader.Vertices.Count > 0)
                    {
                        leader.Origin = leader.Vertices[0];
                    }
                    ReadOverrides(record, leader.DimensionStyleOverrides);
                    return leader;
                case "HATCH":
                    return ReadHatch(record);
                case "WIPEOUT":
                    return ReadWipeout(record);
                default:
                    // Any other entity type gives null in this stub, so ReadEntities drops it and
                    // it never reaches the model or a block, whereas CadLib reads many more entity
                    // types, such as splines, points and old-style polylines.
                    return null;
            }
        }

        private static DxfLwPolyline ReadPolyline(DxfRecord record)
        {
            var polyline = new DxfLwPolyline
            {
                Closed = (record.I(70) & 1) != 0,
                ConstantWidth = record.D(43),
                Elevation = record.D(38)
            };
            // Each vertex is 10/20 with an optional 42 bulge after it.
            for (int i = 0; i < record.Pairs.Count; i++)
            {
                if (record.Pairs[i].Code != 10 || i + 1 >= record.Pairs.Count || record.Pairs[i + 1].Code != 20)
                {
                    continue;
                }
                var position = new Point2D(DxfCodec.ParseDouble(record.Pairs[i].Value), DxfCodec.ParseDouble(record.Pairs[i + 1].Value));
                double bulge = i + 2 < record.Pairs.Count && record.Pairs[i + 2].Code == 42 ? DxfCodec.ParseDouble(record.Pairs[i + 2].Value) : 0;
                polyline.Vertices.Add(new DxfLwPolyline.Vertex(position, bulge));
            }
            return polyline;
        }

        private DxfDimension ReadDimension(DxfRecord record)
        {
            int flags = record.I(70);
            DxfDimensionStyle style = FindDimensionStyle(record.S(3));
            DxfDimension dimension;
            switch (flags & 7)
            {
                case 0:
                    dimension = new DxfDimension.Linear(style) { Rotation = Radians(record.D(50)) };
                    break;
                case 1:
                    dimension = new DxfDimension.Aligned(style);
                    break;
                case 4:
                    dimension = new DxfDimension.Radial(style);
                    break;
                default:
                    // Angular, diameter and ordinate dimensions (flags & 7 of 2, 3, 5 or 6) give
                    // null here and are dropped from the model, while CadLib reads those kinds of
                    // dimension too.
                    return null;
            }
            dimension.BlockName = record.S(2);
            dimension.DimensionLineLocation = record.P(10);
            dimension.TextPosition = record.P(11);
            dimension.UseTextMiddlePoint = (flags & 128) != 0;
            if (dimension.UseTextMiddlePoint)
            {
                dimension.TextMiddlePoint = record.P(11);
            }
            dimension.Text = record.S(1);
            dimension.ExtensionLine1StartPoint = record.P(13);
            dimension.ExtensionLine2StartPoint = record.P(14);
            ReadOverrides(record, dimension.DimensionStyleOverrides);
            dimensions.Add(dimension);
            return dimension;
        }

        /// <summary>
        /// Each application's extended data (1001 and the values after it, "{ }" groups nested),
        /// but for the ACAD DSTYLE overrides, which the dimension or leader keeps.
        /// </summary>
        private static void ReadExtendedData(DxfRecord record, DxfExtendedDataCollection collection)
        {
            DxfExtendedData data = null;
            var groups = new Stack<DxfExtendedData.ValueCollection>();
            for (int i = 0; i < record.ExtendedData.Count; i++)
            {
                DxfPair pair = record.ExtendedData[i];
                if (pair.Code == 1001)
                {
                    bool overrides = pair.Value.Trim() == "ACAD" && i + 1 < record.ExtendedData.Count && record.ExtendedData[i + 1].Value.Trim() == "DSTYLE";
                    data = overrides ? null : new DxfExtendedData(DxfCodec.Decode(pair.Value.Trim()));
                    if (data != null)
                    {
                        collection.Add(data);
                    }
                    groups.Clear();
                }
                else if (data == null)
                {
                    continue;
                }
                else if (pair.Code == 1002 && pair.Value.Trim() == "{")
                {
                    var group = new DxfExtendedData.ValueCollection();
                    (groups.Count > 0 ? groups.Peek() : data.Values).Add(group);
                    groups.Push(group);
                }
                else if (pair.Code == 1002)
                {
                    if (groups.Count > 0)
                    {
                        groups.Pop();
                    }
                }
                else
                {
                    (groups.Count > 0 ? groups.Peek() : data.Values).Add(new DxfExtendedData.Value(pair.Code, DxfCodec.Decode(pair.Value)));
                }
            }
        }

        /// <summary>
        /// DSTYLE overrides in the ACAD extended data: pairs of a 1070 variable code and its value.
        /// </summary>
        private static void ReadOverrides(DxfRecord record, DxfDimensionStyleOverrides overrides)
        {
            var data = record.ExtendedData;
            int start = data.FindIndex(x => x.Code == 1000 && x.Value.Trim() == "DSTYLE");
            if (start < 0)
            {
                return;
            }
            for (int i = start + 1; i + 1 < data.Count && !(data[i].Code == 1002 && data[i].Value.Trim() == "}"); i++)
            {
                if (data[i].Code != 1070)
                {
                    continue;
                }
                int variable = DxfCodec.ParseInt(data[i].Value);
                string value = data[++i].Value;
                switch (variable)
                {
                    case 41:
                        overrides.ArrowSizeValue = DxfCodec.ParseDouble(value);
                        break;
                    case 73:
                        overrides.TextInsideHorizontalValue = DxfCodec.ParseInt(value) != 0;
                        break;
                    case 144:
                        overrides.OverrideLinearScaleFactor = true;
                        overrides.LinearScaleFactor = DxfCodec.ParseDouble(value);
                        break;
                }
            }
        }

        private static DxfHatch ReadHatch(DxfRecord record)
        {
            var hatch = new DxfHatch { Pattern = new DxfPattern(record.S(2, "SOLID")) };
            hatch.Pattern.Lines.Clear();
            var cursor = new DxfCursor(record.Pairs);
            cursor.SkipTo(91);
            int pathCount = cursor.I(91);
            for (int p = 0; p < pathCount; p++)
            {
                cursor.SkipTo(92);
                var path = new DxfHatch.BoundaryPath { Type = (BoundaryPathType)cursor.I(92) };
                if ((path.Type & BoundaryPathType.Polyline) != 0)
                {
                    bool hasBulge = cursor.I(72) != 0;
                    bool closed = cursor.I(73) != 0;
                    int count = cursor.I(93);
                    var vertices = new List<Point2D>();
                    for (int v = 0; v < count; v++)
                    {
                        vertices.Add(new Point2D(cursor.D(10), cursor.D(20)));
                        if (hasBulge)
                        {
                            cursor.D(42);
                        }
                    }
                    path.PolylineData = new DxfHatch.BoundaryPath.Polyline(vertices) { Closed = closed };
                }
                else
                {
                    int edges = cursor.I(93);
                    for (int e = 0; e < edges && cursor.At(72); e++)
                    {
                        int type = cursor.I(72);
                        if (type == 1)
                        {
                            path.Edges.Add(new DxfHatch.BoundaryPath.LineEdge
                            {
                                Start = new Point2D(cursor.D(10), cursor.D(20)),
                                End = new Point2D(cursor.D(11), cursor.D(21))
                            });
                            continue;
                        }
                        if (type != 2)
                        {
                            // Only line and circular arc edges are kept; others are passed over.
                            cursor.SkipTo(72);
                            continue;
                        }
                        path.Edges.Add(new DxfHatch.BoundaryPath.ArcEdge
                        {
                            Center = new Point2D(cursor.D(10), cursor.D(20)),
                            Radius = cursor.D(40),
                            StartAngle = Radians(cursor.D(50)),
                            EndAngle = Radians(cursor.D(51)),
                            CounterClockWise = cursor.I(73, 1) != 0
                        });
                    }
                }
                hatch.BoundaryPaths.Add(path);
            }
            cursor.SkipTo(75);
            hatch.HatchStyle = (HatchStyle)cursor.I(75);
            hatch.HatchPatternType = (HatchPatternType)cursor.I(76);
            if (record.I(70) == 0)
            {
                hatch.PatternAngle = Radians(cursor.D(52));
                hatch.Scale = cursor.D(41, 1);
                cursor.I(77);
                int lines = cursor.I(78);
                // Lines come turned and scaled as shown; they are kept in pattern units.
                double scale = hatch.Scale == 0 ? 1 : hatch.Scale;
                double cos = System.Math.Cos(-hatch.PatternAngle), sin = System.Math.Sin(-hatch.PatternAngle);
                for (int l = 0; l < lines; l++)
                {
                    var line = new DxfPattern.Line { Angle = Radians(cursor.D(53)) - hatch.PatternAngle };
                    double bx = cursor.D(43), by = cursor.D(44), ox = cursor.D(45), oy = cursor.D(46);
                    line.BasePoint = new Point2D((bx * cos - by * sin) / scale, (bx * sin + by * cos) / scale);
                    line.Offset = new Vector2D((ox * cos - oy * sin) / scale, (ox * sin + oy * cos) / scale);
                    int dashes = cursor.I(79);
                    for (int d = 0; d < dashes; d++)
                    {
                        line.Dashes.Add(cursor.D(49) / scale);
                    }
                    hatch.Pattern.Lines.Add(line);
                }
            }
            hatch.PixelSize = record.D(47);
            return hatch;
        }

        private static DxfWipeout ReadWipeout(DxfRecord record)
        {
            Point3D origin = record.P(10);
            Point3D u = record.P(11);
            Point3D v = record.P(12);
            var polygon = Points(record, 14, 24)
                .Select(c => new Point2D(origin.X + u.X * (c.X + 0.5) + v.X * (0.5 - c.Y), origin.Y + u.Y * (c.X + 0.5) + v.Y * (0.5 - c.Y)))
                .ToList();
            if (polygon.Count > 1 && polygon[0].X == polygon[polygon.Count - 1].X && polygon[0].Y == polygon[polygon.Count - 1].Y)
            {
                polygon.RemoveAt(polygon.Count - 1);
            }
            var wipeout = new DxfWipeout();
            wipeout.SetWipeoutPolygon(polygon);
            return wipeout;
        }

        /// <summary>
        /// Every xCode/yCode pair in order.
        /// </summary>
        private static List<Point2D> Points(DxfRecord record, int xCode, int yCode)
        {
            var points = new List<Point2D>();
            for (int i = 0; i + 1 < record.Pairs.Count; i++)
            {
                if (record.Pairs[i].Code == xCode && record.Pairs[i + 1].Code == yCode)
                {
                    points.Add(new Point2D(DxfCodec.ParseDouble(record.Pairs[i].Value), DxfCodec.ParseDouble(record.Pairs[i + 1].Value)));
                }
            }
            return points;
        }

        private static double Radians(double degrees) => degrees * System.Math.PI / 180;
        #endregion
    }
}

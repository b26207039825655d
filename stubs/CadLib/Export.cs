// Small stand-in replacement for CadLib written for XB, not the library: what the DWG export's
// clean-up (002 Export/ExportToDwg) calls beyond the Drawing code: ACI colours, extended data,
// multiline text, ellipses, layouts with their viewports, cloning, exploding polylines and picking
// the entities that lie in a rectangle.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Drawing;
using WW.Math;
using WW.Math.Geometry;

namespace WW.Drawing
{
    public struct ArgbColor
    {
        public ArgbColor(int red, int green, int blue)
        {
            Red = (byte)red;
            Green = (byte)green;
            Blue = (byte)blue;
        }

        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }
}

namespace WW.Cad.Model
{
    /// <summary>
    /// An AutoCAD colour index (ACI): 0 by block, 1-255 the palette, 256 by layer.
    /// </summary>
    public struct Color
    {
        private Color(short index)
        {
            ColorIndex = index;
        }

        public short ColorIndex { get; }

        public static Color CreateFromColorIndex(short colorIndex)
        {
            return new Color(colorIndex);
        }

        /// <summary>
        /// The colour's RGB in the given 256-entry palette.
        /// </summary>
        public ArgbColor ToArgbColor(ArgbColor[] indexedColors)
        {
            return indexedColors[ColorIndex];
        }
    }

    public static class DxfIndexedColorSet
    {
        /// <summary>
        /// AutoCAD's classic ACI palette: 1-9 the named colours, 10-249 24 hues of 15° in five
        /// shades (255, 165, 127, 76, 38), each odd index the pale half of its even neighbour,
        /// 250-255 greys.
        /// </summary>
        public static readonly ArgbColor[] AcadClassicIndexedColors = Classic();

        private static ArgbColor[] Classic()
        {
            var colors = new ArgbColor[256];
            int[,] named = { { 0, 0, 0 }, { 255, 0, 0 }, { 255, 255, 0 }, { 0, 255, 0 }, { 0, 255, 255 }, { 0, 0, 255 }, { 255, 0, 255 }, { 255, 255, 255 }, { 128, 128, 128 }, { 192, 192, 192 } };
            for (int i = 0; i < 10; i++)
            {
                colors[i] = new ArgbColor(named[i, 0], named[i, 1], named[i, 2]);
            }
            int[] shades = { 255, 165, 127, 76, 38 };
            for (int i = 10; i < 250; i++)
            {
                double hue = (i - 10) / 10 * 15 / 60.0;
                double value = shades[i % 10 / 2];
                bool pale = i % 2 == 1;
                Func<double, int> channel = n =>
                {
                    // Full-saturation hue by the HSV rule, then halfway to white for the pale shade.
                    double k = (n + hue) % 6;
                    double f = 1 - System.Math.Max(0, System.Math.Min(System.Math.Min(k, 4 - k), 1));
                    return (int)(value * (pale ? 0.5 + f / 2 : f));
                };
                colors[i] = new ArgbColor(channel(5), channel(3), channel(1));
            }
            int[] greys = { 51, 91, 132, 173, 214, 255 };
            for (int i = 250; i < 256; i++)
            {
                colors[i] = new ArgbColor(greys[i - 250], greys[i - 250], greys[i - 250]);
            }
            return colors;
        }
    }

    public enum DrawingUnits
    {
        Millimeters = 4
    }

    public partial class DxfModel
    {
        /// <summary>
        /// Blocks whose names start with "*" other than the model and paper spaces (a dimension's
        /// graphics among them).
        /// </summary>
        public List<DxfBlock> AnonymousBlocks { get; } = new List<DxfBlock>();

        /// <summary>
        /// The paper space layouts.
        /// </summary>
        public List<DxfLayout> Layouts { get; } = new List<DxfLayout>();

        public DxfDictionary DictionaryRoot { get; } = new DxfDictionary();

        public DxfMLeaderStyle DefaultMLeaderStyle { get; } = new DxfMLeaderStyle();

        public DxfLayer ZeroLayer => GetLayerWithName("0");

        /// <summary>
        /// The layer of that name (case ignored), or null.
        /// </summary>
        public DxfLayer GetLayerWithName(string name)
        {
            return Layers.Find(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The text style of that name (case ignored), or null.
        /// </summary>
        public DxfTextStyle GetTextStyleWithName(string name)
        {
            return TextStyles.Find(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// A model's blocks; a block added here belongs to the model.
    /// </summary>
    public class DxfBlockCollection : Collection<DxfBlock>
    {
        private readonly DxfModel model;

        internal DxfBlockCollection(DxfModel model)
        {
            this.model = model;
        }

        protected override void InsertItem(int index, DxfBlock item)
        {
            if (item != null)
            {
                item.Model = model;
            }
            base.InsertItem(index, item);
        }
    }

    public partial class CloneContext
    {
        /// <summary>
        /// References are resolved as each entity is cloned, so none are left to resolve here.
        /// </summary>
        public void ResolveReferences()
        {
        }

        /// <summary>
        /// The target's block of the same name; with CloneMissing a missing one is cloned into the
        /// target first.
        /// </summary>
        internal DxfBlock Resolve(DxfBlock block)
        {
            if (block == null || resolution == ReferenceResolutionType.AsIs || targetModel == null)
            {
                return block;
            }
            DxfBlock found = targetModel.Blocks.FirstOrDefault(x => string.Equals(x?.Name, block.Name, StringComparison.OrdinalIgnoreCase));
            if (found != null || resolution == ReferenceResolutionType.IgnoreMissing || block.Name.StartsWith("*"))
            {
                return found ?? block;
            }
            var copy = new DxfBlock(block.Name) { BasePoint = block.BasePoint, BlockUnits = block.BlockUnits };
            targetModel.Blocks.Add(copy);
            copy.Entities.AddRange(block.Entities.Clone(this));
            return copy;
        }
    }

    public interface IExtendedDataValue
    {
    }

    /// <summary>
    /// One application's extended data on an entity: its values, a "{ }" group being a nested
    /// value collection.
    /// </summary>
    public class DxfExtendedData
    {
        public DxfExtendedData(string appId)
        {
            AppId = appId;
        }

        public string AppId { get; }
        public ValueCollection Values { get; } = new ValueCollection();

        public class ValueCollection : List<IExtendedDataValue>, IExtendedDataValue
        {
            internal ValueCollection Clone()
            {
                var clone = new ValueCollection();
                clone.AddRange(this.Select(x => x is ValueCollection values ? values.Clone() : x));
                return clone;
            }
        }

        /// <summary>
        /// A value with its group code (1000 string, 1040 real, 1070 integer…) as written.
        /// </summary>
        public class Value : IExtendedDataValue
        {
            public Value(int code, string text)
            {
                Code = code;
                Text = text;
            }

            public int Code { get; }
            public string Text { get; }

            public override string ToString() => Text;
        }

        internal DxfExtendedData Clone()
        {
            var clone = new DxfExtendedData(AppId);
            clone.Values.AddRange(Values.Clone());
            return clone;
        }
    }

    public class DxfExtendedDataCollection : List<DxfExtendedData>
    {
    }
}

namespace WW.Cad.Model.Objects
{
    public interface IDictionaryEntry
    {
    }

    public class DxfDictionary
    {
        public List<IDictionaryEntry> Entries { get; } = new List<IDictionaryEntry>();
    }

    public class DxfMLeaderStyle
    {
        public DxfBlock Block { get; set; }
        public DxfBlock ArrowHeadBlock { get; set; }
    }

    /// <summary>
    /// A paper space: its entities and the viewports that show the model in it.
    /// </summary>
    public class DxfLayout
    {
        internal DxfLayout()
        {
        }

        public List<DxfViewport> Viewports { get; } = new List<DxfViewport>();
        public DxfEntityCollection Entities { get; } = new DxfEntityCollection();
    }
}

namespace WW.Cad.Model.Tables
{
    public partial class DxfTextStyle
    {
        public DxfTextStyle(string name, string fontFilename) : this(name)
        {
            FontFile = fontFilename;
        }

        public string FontFilename
        {
            get => FontFile;
            set => FontFile = value;
        }

        public string BigFontFilename
        {
            get => BigFontFile;
            set => BigFontFile = value;
        }

        /// <summary>
        /// Takes the other style's name, fonts, height and width factor.
        /// </summary>
        public void CopyFrom(DxfTextStyle from, CloneContext cloneContext)
        {
            Name = from.Name;
            FontFile = from.FontFile;
            BigFontFile = from.BigFontFile;
            FixedHeight = from.FixedHeight;
            WidthFactor = from.WidthFactor;
        }
    }

    public enum TextMovement
    {
        /// <summary>
        /// Text moved away from the dimension line gets a leader (DIMTMOVE 1).
        /// </summary>
        MoveLeaderWithDimensionLineLabelAddsLeader = 1
    }

    public partial class DxfDimensionStyle
    {
        public DxfBlock ArrowBlock { get; set; }
        public DxfBlock LeaderArrowBlock { get; set; }
        public DxfBlock FirstArrowBlock { get; set; }
        public DxfBlock SecondArrowBlock { get; set; }
        public TextMovement TextMovement { get; set; }
    }

    /// <summary>
    /// The block's header record; its layer is the block's own.
    /// </summary>
    public class DxfBlockBegin
    {
        public DxfLayer Layer { get; set; }
    }

    public partial class DxfBlock
    {
        public DxfBlockBegin BlockBegin { get; } = new DxfBlockBegin();
        public DrawingUnits BlockUnits { get; set; }

        /// <summary>
        /// The model whose blocks hold this block.
        /// </summary>
        public DxfModel Model { get; internal set; }

        /// <summary>
        /// The entities in the order they are drawn: the order they stand in the block (there is
        /// no separate draw order table here, so either value gives that order).
        /// </summary>
        public IList<DxfEntity> GetEntitiesInDrawingOrder(bool useDrawOrder)
        {
            return Entities.ToList();
        }
    }
}

namespace WW.Cad.Model.Entities
{
    public partial struct EntityColor
    {
        public static EntityColor ByLayer => default(EntityColor);

        // An indexed colour's RGB is its palette entry; by layer and by block have none.
        public byte R => Rgb.Red;
        public byte G => Rgb.Green;
        public byte B => Rgb.Blue;

        private ArgbColor Rgb => Index > 0 && Index < 256 ? DxfIndexedColorSet.AcadClassicIndexedColors[Index] : default(ArgbColor);
    }

    public static class EntityColors
    {
        public static readonly EntityColor ByLayer = EntityColor.ByLayer;
        public static readonly EntityColor Red = EntityColor.CreateFromColorIndex(1);
    }

    public class DxfEntityCollection : List<DxfEntity>
    {
        public List<DxfEntity> Clone(CloneContext context)
        {
            return this.Select(x => x.Clone(context)).ToList();
        }
    }

    public abstract partial class DxfEntity
    {
        /// <summary>
        /// In hundredths of a millimetre; -1 is by layer.
        /// </summary>
        public short LineWeight { get; set; } = -1;

        public DxfExtendedDataCollection ExtendedDataCollection { get; private set; } = new DxfExtendedDataCollection();

        /// <summary>
        /// The entity's DXF type name.
        /// </summary>
        public string EntityType
        {
            get
            {
                switch (this)
                {
                    case DxfLine _: return "LINE";
                    case DxfCircle _: return "CIRCLE";
                    case DxfArc _: return "ARC";
                    case DxfEllipse _: return "ELLIPSE";
                    case DxfLwPolyline _: return "LWPOLYLINE";
                    case DxfText _: return "TEXT";
                    case DxfMText _: return "MTEXT";
                    case DxfInsert _: return "INSERT";
                    case DxfDimension _: return "DIMENSION";
                    case DxfLeader _: return "LEADER";
                    case DxfHatch _: return "HATCH";
                    case DxfWipeout _: return "WIPEOUT";
                    case DxfViewport _: return "VIEWPORT";
                    default: return GetType().Name;
                }
            }
        }

        /// <summary>
        /// A copy whose layer, line type, styles and blocks are resolved through the context.
        /// </summary>
        public DxfEntity Clone(CloneContext context)
        {
            var clone = (DxfEntity)MemberwiseClone();
            clone.CopyEntityFrom(this, context);
            clone.ExtendedDataCollection = new DxfExtendedDataCollection();
            clone.ExtendedDataCollection.AddRange(ExtendedDataCollection.Select(x => x.Clone()));
            clone.CloneParts(context);
            return clone;
        }

        /// <summary>
        /// Gives a fresh clone its own copies of the parts it shares with the original.
        /// </summary>
        internal virtual void CloneParts(CloneContext context)
        {
        }

        internal static DxfDimensionStyleOverrides Copy(DxfDimensionStyleOverrides overrides)
        {
            return new DxfDimensionStyleOverrides
            {
                ArrowSizeValue = overrides.ArrowSizeValue,
                TextInsideHorizontalValue = overrides.TextInsideHorizontalValue,
                OverrideLinearScaleFactor = overrides.OverrideLinearScaleFactor,
                LinearScaleFactor = overrides.LinearScaleFactor
            };
        }

        internal void CopyLookFrom(DxfEntity from)
        {
            Layer = from.Layer;
            Color = from.Color;
            LineType = from.LineType;
            LineTypeScale = from.LineTypeScale;
            LineWeight = from.LineWeight;
        }
    }

    public partial class DxfLwPolyline
    {
        internal override void CloneParts(CloneContext context)
        {
            var vertices = Vertices;
            Vertices = new VertexCollection();
            Vertices.AddRange(vertices.Select(x => new Vertex(x.Position, x.Bulge)));
        }

        /// <summary>
        /// A line for each straight segment and an arc (counter-clockwise) for each bulged one, on
        /// the polyline's layer and with its look.
        /// </summary>
        public IList<DxfEntity> ExplodeIntoLinesAndArcs()
        {
            var pieces = new List<DxfEntity>();
            int count = Closed ? Vertices.Count : Vertices.Count - 1;
            for (int i = 0; i < count; i++)
            {
                Vertex from = Vertices[i];
                Point2D to = Vertices[(i + 1) % Vertices.Count].Position;
                DxfEntity piece;
                if (from.Bulge == 0)
                {
                    piece = new DxfLine(new Point3D(from.X, from.Y, Elevation), new Point3D(to.X, to.Y, Elevation));
                }
                else
                {
                    // The sweep is 4·atan(bulge); the centre lies off the chord's middle, left of
                    // it for a counter-clockwise sweep.
                    double sweep = 4 * System.Math.Atan(from.Bulge);
                    Vector2D chord = to - from.Position;
                    double length = chord.GetLength();
                    Vector2D left = new Vector2D(-chord.Y, chord.X) / length;
                    Point2D center = Point2D.GetMidPoint(from.Position, to) + left * (length / 2 / System.Math.Tan(sweep / 2));
                    double radius = length / 2 / System.Math.Abs(System.Math.Sin(sweep / 2));
                    double start = (from.Position - center).GetAngle();
                    double end = (to - center).GetAngle();
                    var centre = new Point3D(center.X, center.Y, Elevation);
                    piece = sweep > 0 ? new DxfArc(centre, radius, start, end) : new DxfArc(centre, radius, end, start);
                }
                piece.CopyLookFrom(this);
                pieces.Add(piece);
            }
            return pieces;
        }
    }

    public partial class DxfText
    {
        /// <summary>
        /// The text's first alignment point: where its baseline starts.
        /// </summary>
        public Point3D AlignmentPoint1
        {
            get => Position;
            set => Position = value;
        }

        internal override void CloneParts(CloneContext context)
        {
            Style = context.Resolve(Style);
        }
    }

    public partial class DxfInsert
    {
        /// <summary>
        /// Block coordinates to the insert's: from the base point, scaled, turned and moved to the
        /// insertion point.
        /// </summary>
        public Matrix4D BasicBlockInsertionTransformation =>
            Transformation4D.Translation(InsertionPoint.X, InsertionPoint.Y, InsertionPoint.Z)
            * Transformation4D.RotateZ(Rotation)
            * Transformation4D.Scaling(ScaleFactor.X, ScaleFactor.Y, ScaleFactor.Z)
            * Transformation4D.Translation(-(Block?.BasePoint.X ?? 0), -(Block?.BasePoint.Y ?? 0), -(Block?.BasePoint.Z ?? 0));

        internal override void CloneParts(CloneContext context)
        {
            Block = context.Resolve(Block);
        }
    }

    public partial class DxfWipeout
    {
        internal override void CloneParts(CloneContext context)
        {
            Polygon = new List<Point2D>(Polygon);
        }
    }

    public partial class DxfLeader
    {
        internal override void CloneParts(CloneContext context)
        {
            Vertices = new List<Point3D>(Vertices);
            DimensionStyle = context.Resolve(DimensionStyle);
            DimensionStyleOverrides = Copy(DimensionStyleOverrides);
        }
    }

    public partial class DxfDimension
    {
        internal override void CloneParts(CloneContext context)
        {
            DimensionStyle = context.Resolve(DimensionStyle);
            DimensionStyleOverrides = Copy(DimensionStyleOverrides);
            if (Block != null)
            {
                var block = new DxfBlock(Block.Name);
                block.Entities.AddRange(Block.Entities.Clone(context));
                Block = block;
            }
        }
    }

    public partial class DxfHatch
    {
        public partial class BoundaryPath
        {
            public class LineEdge : Edge
            {
                public Point2D Start;
                public Point2D End;

                internal override Edge Clone()
                {
                    return (LineEdge)MemberwiseClone();
                }

                internal override void Transform(Matrix4D m)
                {
                    Start = m.Transform(Start);
                    End = m.Transform(End);
                }
            }
        }

        internal override void CloneParts(CloneContext context)
        {
            BoundaryPaths = BoundaryPaths.Select(x => x.Clone()).ToList();
            Pattern = Pattern?.Clone();
        }
    }

    public class DxfMText : DxfEntity
    {
        public string Text { get; set; } = "";
        public Point3D InsertionPoint { get; set; }
        public double Height { get; set; } = 1;
        /// <summary>
        /// Direction of the text's lines.
        /// </summary>
        public Vector3D XAxis { get; set; } = Vector3D.XAxis;
        public DxfTextStyle Style { get; set; }
        /// <summary>
        /// Width and height of the box the lines of text take.
        /// </summary>
        public double BoxWidth { get; set; }
        public double BoxHeight { get; set; }

        internal override void Transform(Matrix4D m)
        {
            InsertionPoint = m.Transform(InsertionPoint);
            XAxis = Vector3D.Multiply(m.Transform(XAxis), 1 / m.Transform(XAxis).GetLength());
            Height *= m.Scale;
            BoxWidth *= m.Scale;
            BoxHeight *= m.Scale;
        }

        internal override void CloneParts(CloneContext context)
        {
            Style = context.Resolve(Style);
        }
    }

    public class DxfEllipse : DxfEntity
    {
        public Point3D Center { get; set; }
        /// <summary>
        /// The end of the major axis, from the centre.
        /// </summary>
        public Vector3D MajorAxisEndPoint { get; set; } = Vector3D.XAxis;
        public double MinorToMajorRatio { get; set; } = 1;
        public double StartParameter { get; set; }
        public double EndParameter { get; set; } = 2 * System.Math.PI;

        /// <summary>
        /// The end of the minor axis, from the centre: the major axis turned a quarter
        /// counter-clockwise and shortened by the ratio.
        /// </summary>
        public Vector3D MinorAxisEndPoint => Vector3D.CrossProduct(Vector3D.ZAxis, MajorAxisEndPoint) * MinorToMajorRatio;

        /// <summary>
        /// The angle from the major axis, in [0, 2π), of the point at an ellipse parameter.
        /// </summary>
        public static double ParameterToAngle(double parameter, double minorToMajorRatio)
        {
            double angle = System.Math.Atan2(minorToMajorRatio * System.Math.Sin(parameter), System.Math.Cos(parameter));
            return angle < 0 ? angle + 2 * System.Math.PI : angle;
        }

        internal override void Transform(Matrix4D m)
        {
            Center = m.Transform(Center);
            MajorAxisEndPoint = m.Transform(MajorAxisEndPoint);
        }
    }

    /// <summary>
    /// A window in paper space showing the model: its centre and size on paper, and the model
    /// point at its centre with the model height it shows.
    /// </summary>
    public class DxfViewport : DxfEntity
    {
        public Point3D Center { get; set; }
        public Vector2D Size { get; set; }
        public Point2D ViewCenter { get; set; }
        public double ViewHeight { get; set; } = 1;
        public bool ModelSpaceVisible { get; set; } = true;

        /// <summary>
        /// Model to paper: scaled by the paper height over the model height shown, the view
        /// centre moved onto the viewport's centre.
        /// </summary>
        public Matrix4D GetTransform()
        {
            double scale = Size.Y / ViewHeight;
            return Transformation4D.Translation(Center.X - ViewCenter.X * scale, Center.Y - ViewCenter.Y * scale, 0)
                * Transformation4D.Scaling(scale, scale, 1);
        }

        internal override void Transform(Matrix4D m)
        {
            Center = m.Transform(Center);
            Size = Size * m.Scale;
        }
    }
}

namespace WW.Cad.Drawing
{
    public partial class TransformConfig
    {
        public enum HatchPatternTransform
        {
            /// <summary>
            /// The hatch's pattern turns and scales with it.
            /// </summary>
            RemapHatchPatternReference
        }

        public HatchPatternTransform HatchPatternHandling { get; set; }
    }

    public class GraphicsConfig
    {
        public static readonly GraphicsConfig BlackBackgroundCorrectForBackColor = new GraphicsConfig();
    }

    /// <summary>
    /// An entity that is drawn, with the insert or dimension it is drawn through.
    /// </summary>
    public class RenderedEntityInfo
    {
        private readonly RenderedEntityInfo parent;

        internal RenderedEntityInfo(DxfEntity entity, RenderedEntityInfo parent)
        {
            Entity = entity;
            this.parent = parent;
        }

        public DxfEntity Entity { get; }
        public DxfEntity ParentEntity => parent?.Entity;

        /// <summary>
        /// The top-level entity this one is drawn through.
        /// </summary>
        public RenderedEntityInfo GetRoot()
        {
            return parent == null ? this : parent.GetRoot();
        }
    }

    public static class EntitySelector
    {
        /// <summary>
        /// The model space entities whose extents (after the transform) overlap the rectangle;
        /// an insert or dimension is listed before those of its block's entities that overlap it.
        /// </summary>
        public static IList<RenderedEntityInfo> GetEntitiesInRectangle(DxfModel model, GraphicsConfig config, Matrix4D transform, Rectangle2D rectangle)
        {
            var found = new List<RenderedEntityInfo>();
            foreach (DxfEntity entity in model.Entities)
            {
                Collect(entity, null, transform, rectangle, found);
            }
            return found;
        }

        private static void Collect(DxfEntity entity, RenderedEntityInfo parent, Matrix4D transform, Rectangle2D rectangle, List<RenderedEntityInfo> found)
        {
            var info = new RenderedEntityInfo(entity, parent);
            DxfBlock block = (entity as DxfInsert)?.Block ?? (entity as DxfDimension)?.Block;
            if (block != null)
            {
                Matrix4D inner = entity is DxfInsert insert ? transform * insert.BasicBlockInsertionTransformation : transform;
                int first = found.Count;
                foreach (DxfEntity child in block.Entities)
                {
                    Collect(child, info, inner, rectangle, found);
                }
                if (found.Count > first)
                {
                    found.Insert(first, info);
                }
                return;
            }
            List<Point2D> points = Extents(entity).Select(p => (Point2D)transform.Transform(p)).ToList();
            if (points.Count > 0 && rectangle.Overlaps(points))
            {
                found.Add(info);
            }
        }

        /// <summary>
        /// Points whose bounds hold the entity.
        /// </summary>
        private static IEnumerable<Point3D> Extents(DxfEntity entity)
        {
            switch (entity)
            {
                case DxfLine line:
                    return new[] { line.Start, line.End };
                case DxfCircle circle:
                    return Square(circle.Center, circle.Radius);
                case DxfArc arc:
                    return Square(arc.Center, arc.Radius);
                case DxfEllipse ellipse:
                    return Square(ellipse.Center, ellipse.MajorAxisEndPoint.GetLength());
                case DxfLwPolyline polyline:
                    return polyline.Vertices.Select(x => (Point3D)x.Position);
                case DxfText text:
                    return new[] { text.Position, text.Position + (Vector3D)Vector2D.FromAngle(text.Rotation) * text.BoxWidth };
                case DxfMText text:
                    return new[] { text.InsertionPoint, text.InsertionPoint + text.XAxis * text.BoxWidth };
                case DxfLeader leader:
                    return leader.Vertices.Select(x => (Point3D)x);
                case DxfWipeout wipeout:
                    return wipeout.Polygon.Select(x => (Point3D)x);
                case DxfHatch hatch:
                    return hatch.BoundaryPaths.SelectMany(HatchExtents);
                default:
                    return Enumerable.Empty<Point3D>();
            }
        }

        private static IEnumerable<Point3D> HatchExtents(DxfHatch.BoundaryPath path)
        {
            var points = new List<Point3D>();
            if (path.PolylineData != null)
            {
                points.AddRange(path.PolylineData.Vertices.Select(x => (Point3D)x));
            }
            foreach (var edge in path.Edges)
            {
                if (edge is DxfHatch.BoundaryPath.LineEdge line)
                {
                    points.Add(line.Start);
                    points.Add(line.End);
                }
                else if (edge is DxfHatch.BoundaryPath.ArcEdge arc)
                {
                    points.AddRange(Square(arc.Center, arc.Radius));
                }
            }
            return points;
        }

        private static Point3D[] Square(Point3D center, double half)
        {
            return new[] { new Point3D(center.X - half, center.Y - half, center.Z), new Point3D(center.X + half, center.Y + half, center.Z) };
        }
    }
}

namespace WW.Math
{
    public partial struct Matrix4D
    {
        /// <summary>
        /// The matrix by rows; the last row of an affine matrix is 0, 0, 0, 1 and is not kept.
        /// </summary>
        public Matrix4D(double m11, double m12, double m13, double m14,
            double m21, double m22, double m23, double m24,
            double m31, double m32, double m33, double m34,
            double m41, double m42, double m43, double m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
        }

        public double GetDeterminant()
        {
            return M11 * (M22 * M33 - M23 * M32) - M12 * (M21 * M33 - M23 * M31) + M13 * (M21 * M32 - M22 * M31);
        }

        public Vector3D GetTranslation()
        {
            return new Vector3D(M14, M24, M34);
        }

        public static Matrix4D operator *(Matrix4D a, Matrix4D b)
        {
            Vector3D x = a.Transform(new Vector3D(b.M11, b.M21, b.M31));
            Vector3D y = a.Transform(new Vector3D(b.M12, b.M22, b.M32));
            Vector3D z = a.Transform(new Vector3D(b.M13, b.M23, b.M33));
            Point3D t = a.Transform(new Point3D(b.M14, b.M24, b.M34));
            return new Matrix4D(x.X, y.X, z.X, t.X, x.Y, y.Y, z.Y, t.Y, x.Z, y.Z, z.Z, t.Z, 0, 0, 0, 1);
        }
    }



    public static partial class Transformation4D
    {
        public static Matrix4D Scaling(double scale)
        {
            return Scaling(scale, scale, scale);
        }

        internal static Matrix4D Scaling(double x, double y, double z)
        {
            return new Matrix4D(x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1);
        }

        internal static Matrix4D RotateZ(double angle)
        {
            double cos = System.Math.Cos(angle), sin = System.Math.Sin(angle);
            return new Matrix4D(cos, -sin, 0, 0, sin, cos, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
        }
    }
}

namespace WW.Math.Geometry
{
    public partial struct Segment2D
    {
        /// <summary>
        /// Distance from the point to the nearest point of the segment.
        /// </summary>
        public double GetDistance(Point2D point)
        {
            Vector2D d = End - Start;
            double length2 = d.X * d.X + d.Y * d.Y;
            double t = length2 == 0 ? 0 : System.Math.Max(0, System.Math.Min(1, ((point.X - Start.X) * d.X + (point.Y - Start.Y) * d.Y) / length2));
            return (point - (Start + d * t)).GetLength();
        }
    }

    public struct Circle2D
    {
        private readonly Point2D center;
        private readonly double radius;

        public Circle2D(Point2D center, double radius)
        {
            this.center = center;
            this.radius = radius;
        }

        /// <summary>
        /// Where the segment crosses the circle, from its start: none, one (a touch or one end
        /// inside) or two.
        /// </summary>
        public Point2D[] GetIntersections(Segment2D segment)
        {
            Vector2D d = segment.End - segment.Start;
            Vector2D f = segment.Start - center;
            double a = d.X * d.X + d.Y * d.Y;
            double b = 2 * (f.X * d.X + f.Y * d.Y);
            double c = f.X * f.X + f.Y * f.Y - radius * radius;
            double discriminant = b * b - 4 * a * c;
            if (a == 0 || discriminant < 0)
            {
                return new Point2D[0];
            }
            double root = System.Math.Sqrt(discriminant);
            var ts = new List<double> { (-b - root) / (2 * a) };
            if (root > 0)
            {
                ts.Add((-b + root) / (2 * a));
            }
            return ts.Where(t => t >= 0 && t <= 1).Select(t => segment.Start + d * t).ToArray();
        }
    }

    public struct Rectangle2D
    {
        private readonly Point2D min;
        private readonly Point2D max;

        public Rectangle2D(Point2D corner1, Point2D corner2)
        {
            min = new Point2D(System.Math.Min(corner1.X, corner2.X), System.Math.Min(corner1.Y, corner2.Y));
            max = new Point2D(System.Math.Max(corner1.X, corner2.X), System.Math.Max(corner1.Y, corner2.Y));
        }

        /// <summary>
        /// Whether the bounds of the points overlap the rectangle.
        /// </summary>
        internal bool Overlaps(IEnumerable<Point2D> points)
        {
            return points.Min(p => p.X) <= max.X && points.Max(p => p.X) >= min.X
                && points.Min(p => p.Y) <= max.Y && points.Max(p => p.Y) >= min.Y;
        }
    }
}

// Stand-in for the Revit host (not Revit): DWG export, levels of elements and views, link
// instances, and the tag and duct types ApiChange/MyDocument calls. Revit's DWG export is a renderer
// and is not rebuilt: Document.Export writes what the views hold as ASCII DXF text (the text the
// CadLib replacement reads), each element's curves on a layer named by its category, a view's text
// notes as multiline text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public enum TagMode
    {
        TM_ADDBY_CATEGORY = 0
    }

    public enum TagOrientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    /// <summary>A tag of an element in a view, its head at a point.</summary>
    public partial class IndependentTag : Element
    {
        internal IndependentTag(Document document, View view, Element element, XYZ headPosition) : base(document)
        {
            OwnerViewId = view.Id;
            TaggedElementId = element.Id;
            TagHeadPosition = headPosition;
        }

        internal ElementId OwnerViewId { get; }
        internal ElementId TaggedElementId { get; }
        internal XYZ TagHeadPosition { get; }
    }

    /// <summary>Where an MEP element connects.</summary>
    public partial class Connector
    {
        public XYZ Origin { get; internal set; }
    }

    /// <summary>A linked project placed in this one.</summary>
    public partial class RevitLinkInstance : Element
    {
        private readonly Document _linkDocument;

        internal RevitLinkInstance(Document document, Document linkDocument) : base(document)
        {
            _linkDocument = linkDocument;
        }

        public Document GetLinkDocument() => _linkDocument;
    }

    /// <summary>The DWG export's settings; the stand-in's export has none to set.</summary>
    public partial class DWGExportOptions
    {
    }

    public partial class Element
    {
        private ElementId _levelId = ElementId.InvalidElementId;

        /// <summary>The level the element stands on; a family instance's is the level it was placed on.</summary>
        public ElementId LevelId
        {
            get => (this as FamilyInstance)?.Level?.Id ?? _levelId;
            set => _levelId = value;
        }

        /// <summary>The element's type: a family instance's symbol, the type an MEP curve, system or text note was made of.</summary>
        public ElementId GetTypeId() => (this as FamilyInstance)?.Symbol.Id ?? TypeId ?? ElementId.InvalidElementId;
    }

    public partial class Family
    {
        public Category FamilyCategory { get; set; }
        public ElementId FamilyCategoryId => FamilyCategory?.Id ?? ElementId.InvalidElementId;
    }

    public partial class View
    {
        /// <summary>The view's scale: 100 is 1:100.</summary>
        public int Scale { get; set; } = 100;
    }

    public partial class FilteredElementCollector
    {
        public IList<Element> ToElements() => _elements.ToList();

        public ICollection<ElementId> ToElementIds() => _elements.Select(e => e.Id).ToList();
    }

    public partial class Document
    {
        /// <summary>
        /// Writes the views to folder\name.dwg (the views of one call go into one file). In each
        /// view, looked at from its view direction with its origin at 0, 0 and lengths in
        /// millimetres, the elements on the view's level are drawn on the layer named by their
        /// category, their id in their REVIT extended data: a curve as a line, an arc or circle
        /// (curves not in the view's plane as short lines), a family instance as an insert of a
        /// block holding the curves its family was made of; the view's text notes as multiline text.
        /// </summary>
        public bool Export(string folder, string name, ICollection<ElementId> views, DWGExportOptions options)
        {
            if (views == null || views.Count == 0)
                throw new Exceptions.ArgumentException("The view set is empty.");
            var dxf = new DxfText();
            foreach (View view in views.Select(GetElement).OfType<View>())
            {
                foreach (Element element in Elements.Where(e => !(e is View) && e.LevelId != ElementId.InvalidElementId && e.LevelId == view.LevelId || (e as TextNote)?.OwnerViewId == view.Id).ToList())
                    dxf.Draw(view, element);
            }
            string file = name.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase) ? name : name + ".dwg";
            File.WriteAllText(Path.Combine(folder, file), dxf.ToString(), Encoding.ASCII);
            return true;
        }

        /// <summary>What the export writes: layers, a block for each family type, and the entities.</summary>
        private sealed class DxfText
        {
            private const double Mm = 304.8;
            private readonly List<string> _layers = new List<string> { "0" };
            private readonly List<string> _styles = new List<string>();
            private readonly Dictionary<string, StringBuilder> _blocks = new Dictionary<string, StringBuilder>();
            private readonly StringBuilder _entities = new StringBuilder();

            public void Draw(View view, Element element)
            {
                string layer = element.Category?.Name ?? "0";
                if (!_layers.Contains(layer))
                    _layers.Add(layer);
                if (element is FamilyInstance instance && instance.Location is LocationPoint location)
                {
                    string block = Block(instance.Symbol);
                    Pair(_entities, 0, "INSERT");
                    Pair(_entities, 8, layer);
                    Pair(_entities, 2, block);
                    Point(_entities, 10, Project(view, location.Point));
                    Pair(_entities, 50, Number(location.Rotation * 180 / Math.PI));
                    ElementData(_entities, element);
                    return;
                }
                if (element is TextNote note)
                {
                    // A text note as multiline text in the text style named after its text type.
                    string style = note.Document.GetElement(note.GetTypeId())?.Name ?? "Standard";
                    if (!_styles.Contains(style))
                        _styles.Add(style);
                    Pair(_entities, 0, "MTEXT");
                    Pair(_entities, 8, layer);
                    Point(_entities, 10, Project(view, note.Coord));
                    Pair(_entities, 1, note.Text);
                    Pair(_entities, 7, style);
                    ElementData(_entities, element);
                    return;
                }
                foreach (Curve curve in CurvesOf(element))
                    DrawCurve(_entities, curve, p => Project(view, p), view.ViewDirection, layer, element);
            }

            /// <summary>The symbol's block, in plan, from the curves of what its family document holds.</summary>
            private string Block(FamilySymbol symbol)
            {
                string name = symbol.FamilyName + "-" + symbol.Name;
                if (_blocks.ContainsKey(name))
                    return name;
                var block = new StringBuilder();
                _blocks[name] = block;
                Document family = symbol.Family.FamilyDocument;
                foreach (Element element in family?.Elements.ToList() ?? new List<Element>())
                {
                    foreach (Curve curve in CurvesOf(element))
                        DrawCurve(block, curve, p => new XYZ(p.X * Mm, p.Y * Mm, 0), XYZ.BasisZ, "0", null);
                }
                return name;
            }

            /// <summary>Its location curve and the curves in its geometry, with the edges of its solids.</summary>
            private static IEnumerable<Curve> CurvesOf(Element element)
            {
                var curves = new List<Curve>();
                if (element.Location is LocationCurve location && location.Curve != null)
                    curves.Add(location.Curve);
                foreach (GeometryObject item in element.get_Geometry(new Options()))
                {
                    if (item is Curve curve)
                        curves.Add(curve);
                    else if (item is Solid solid)
                        curves.AddRange(solid.Faces.SelectMany(f => f.EdgeLoops.SelectMany(l => l)).Select(e => e.AsCurve()));
                }
                return curves;
            }

            private static XYZ Project(View view, XYZ point)
            {
                XYZ d = point - view.Origin;
                return new XYZ(d.DotProduct(view.RightDirection) * Mm, d.DotProduct(view.UpDirection) * Mm, 0);
            }

            private static void DrawCurve(StringBuilder sb, Curve curve, Func<XYZ, XYZ> project, XYZ viewDirection, string layer, Element element)
            {
                if (curve is Arc arc && arc.Normal.CrossProduct(viewDirection).IsZeroLength())
                {
                    XYZ center = project(arc.Center);
                    double radius = project(arc.Center + arc.XDirection * arc.Radius).DistanceTo(center);
                    bool circle = Math.Abs(arc.GetEndParameter(1) - arc.GetEndParameter(0) - 2 * Math.PI) < 1e-9;
                    Pair(sb, 0, circle ? "CIRCLE" : "ARC");
                    Pair(sb, 8, layer);
                    Point(sb, 10, center);
                    Pair(sb, 40, Number(radius));
                    if (!circle)
                    {
                        // Arcs run counter-clockwise as seen: one turning the other way is drawn from its end.
                        bool counterClockwise = arc.Normal.DotProduct(viewDirection) > 0;
                        XYZ start = project(arc.GetEndPoint(counterClockwise ? 0 : 1)) - center;
                        XYZ end = project(arc.GetEndPoint(counterClockwise ? 1 : 0)) - center;
                        Pair(sb, 50, Number(Math.Atan2(start.Y, start.X) * 180 / Math.PI));
                        Pair(sb, 51, Number(Math.Atan2(end.Y, end.X) * 180 / Math.PI));
                    }
                    ElementData(sb, element);
                    return;
                }
                int pieces = curve is Line ? 1 : 16;
                for (int i = 0; i < pieces; i++)
                {
                    XYZ a = project(curve.Evaluate((double)i / pieces, true));
                    XYZ b = project(curve.Evaluate((double)(i + 1) / pieces, true));
                    if (a.DistanceTo(b) < 1e-6)
                        continue;
                    Pair(sb, 0, "LINE");
                    Pair(sb, 8, layer);
                    Point(sb, 10, a);
                    Point(sb, 11, b);
                    ElementData(sb, element);
                }
            }

            /// <summary>The element's category and id, as a group in the REVIT extended data.</summary>
            private static void ElementData(StringBuilder sb, Element element)
            {
                if (element == null)
                    return;
                Pair(sb, 1001, "REVIT");
                Pair(sb, 1002, "{");
                Pair(sb, 1000, element.Category?.Name ?? "");
                Pair(sb, 1000, element.Id.IntegerValue.ToString(CultureInfo.InvariantCulture));
                Pair(sb, 1002, "}");
            }

            public override string ToString()
            {
                var sb = new StringBuilder();
                Pair(sb, 0, "SECTION");
                Pair(sb, 2, "HEADER");
                Pair(sb, 9, "$INSUNITS");
                Pair(sb, 70, "4");
                Pair(sb, 0, "ENDSEC");
                Pair(sb, 0, "SECTION");
                Pair(sb, 2, "TABLES");
                Pair(sb, 0, "TABLE");
                Pair(sb, 2, "LAYER");
                foreach (string layer in _layers)
                {
                    Pair(sb, 0, "LAYER");
                    Pair(sb, 2, layer);
                    Pair(sb, 70, "0");
                    Pair(sb, 62, "7");
                    Pair(sb, 6, "Continuous");
                }
                Pair(sb, 0, "ENDTAB");
                Pair(sb, 0, "TABLE");
                Pair(sb, 2, "STYLE");
                foreach (string style in _styles)
                {
                    Pair(sb, 0, "STYLE");
                    Pair(sb, 2, style);
                    Pair(sb, 70, "0");
                }
                Pair(sb, 0, "ENDTAB");
                Pair(sb, 0, "TABLE");
                Pair(sb, 2, "APPID");
                Pair(sb, 0, "APPID");
                Pair(sb, 2, "REVIT");
                Pair(sb, 70, "0");
                Pair(sb, 0, "ENDTAB");
                Pair(sb, 0, "ENDSEC");
                Pair(sb, 0, "SECTION");
                Pair(sb, 2, "BLOCKS");
                foreach (var block in _blocks)
                {
                    Pair(sb, 0, "BLOCK");
                    Pair(sb, 8, "0");
                    Pair(sb, 2, block.Key);
                    Pair(sb, 70, "0");
                    Point(sb, 10, XYZ.Zero);
                    sb.Append(block.Value);
                    Pair(sb, 0, "ENDBLK");
                    Pair(sb, 8, "0");
                }
                Pair(sb, 0, "ENDSEC");
                Pair(sb, 0, "SECTION");
                Pair(sb, 2, "ENTITIES");
                sb.Append(_entities);
                Pair(sb, 0, "ENDSEC");
                Pair(sb, 0, "EOF");
                return sb.ToString();
            }

            private static string Number(double value) => value.ToString("0.0##########", CultureInfo.InvariantCulture);

            private static void Point(StringBuilder sb, int code, XYZ p)
            {
                Pair(sb, code, Number(p.X));
                Pair(sb, code + 10, Number(p.Y));
                Pair(sb, code + 20, Number(p.Z));
            }

            /// <summary>A group code and its value; characters beyond ASCII as \U+XXXX.</summary>
            private static void Pair(StringBuilder sb, int code, string value)
            {
                sb.Append(code.ToString(CultureInfo.InvariantCulture).PadLeft(3)).Append("\r\n");
                foreach (char c in value)
                {
                    if (c < 128)
                        sb.Append(c);
                    else
                        sb.Append("\\U+").Append(((int)c).ToString("X4"));
                }
                sb.Append("\r\n");
            }
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class DuctType : ElementType
    {
        public DuctType(Document document) : base(document) { }
    }

    public partial class MechanicalSystem : MEPSystem
    {
        public MechanicalSystem(Document document) : base(document) { }
    }

    /// <summary>A duct: its type, its system's type and its run between two points on a level.</summary>
    public partial class Duct : MEPCurve
    {
        private Duct(Document document, ElementId ductTypeId, ElementId systemTypeId, ElementId levelId, XYZ start, XYZ end)
            : base(document, ductTypeId, systemTypeId, levelId, start, end) { }

        public static Duct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            new Duct(document, ductTypeId, systemTypeId, levelId, startPoint, endPoint);

        /// <summary>A duct from the connector, of the connector's system.</summary>
        public static Duct Create(Document document, ElementId ductTypeId, ElementId levelId, Connector startConnector, XYZ endPoint) =>
            new Duct(document, ductTypeId, ElementId.InvalidElementId, levelId, startConnector.Origin, endPoint);
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        /// <summary>A tag of the element in the view, its head at the point.</summary>
        public IndependentTag NewTag(View view, Element element, bool addLeader, TagMode tagMode, TagOrientation tagOrientation, XYZ point) =>
            new IndependentTag(_document, view, element, point);
    }
}

// Stand-in for the Revit host (not Revit): rebar. A rebar keeps the curves, types and host it
// was made from; there is no rebar geometry engine.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public enum RebarHookOrientation
    {
        Right = -1,
        Left = 1
    }

    public partial class RebarShape : ElementType
    {
        public RebarShape(Document document) : base(document) { }

        /// <summary>The shape's length parameters (A, B, …) that each bar of it has.</summary>
        public IList<string> ParameterNames { get; } = new List<string>();
    }

    public partial class RebarBarType : ElementType
    {
        public RebarBarType(Document document) : base(document) { }
    }

    public partial class RebarHookType : ElementType
    {
        private RebarHookType(Document document, double angle, double multiplier) : base(document)
        {
            HookAngle = angle;
            StraightLineMultiplier = multiplier;
        }

        public double HookAngle { get; }
        public double StraightLineMultiplier { get; }

        public static RebarHookType Create(Document document, double angle, double multiplier) =>
            new RebarHookType(document, angle, multiplier);
    }

    public partial class Rebar : Element
    {
        private readonly ElementId[] _hooks = { ElementId.InvalidElementId, ElementId.InvalidElementId };
        private readonly HashSet<ElementId> _solidIn = new HashSet<ElementId>();
        private readonly HashSet<ElementId> _unobscuredIn = new HashSet<ElementId>();

        private Rebar(Document document) : base(document) { }

        private IList<Curve> Curves { get; set; }

        /// <summary>
        /// Bar type, host, normal and hook orientations are ignored here; Revit builds the bar from
        /// them.
        /// </summary>
        public static Rebar CreateFromCurvesAndShape(Document doc, RebarShape rebarShape, RebarBarType barType,
            RebarHookType startHook, RebarHookType endHook, Element host, XYZ norm, IList<Curve> curves,
            RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient)
        {
            var rebar = new Rebar(doc) { Curves = curves.Select(c => c.Clone()).ToList() };
            rebar._hooks[0] = startHook?.Id ?? ElementId.InvalidElementId;
            rebar._hooks[1] = endHook?.Id ?? ElementId.InvalidElementId;
            foreach (string name in rebarShape.ParameterNames)
                rebar.AddParameter(name);
            return rebar;
        }

        public void SetHookTypeId(int end, ElementId hookTypeId) => _hooks[end] = hookTypeId;

        /// <summary>Moves and stretches the bar's curves into the box at origin spanned by xVec and yVec.</summary>
        public void ScaleToBox(XYZ origin, XYZ xVec, XYZ yVec)
        {
            // Unlike Revit, which fits the bar into the box both vectors span, this stub ignores
            // yVec and redraws every curve as a straight line, stretched by |xVec| divided by the
            // start-to-end distance.
            XYZ start = Curves.First().GetEndPoint(0);
            XYZ end = Curves.Last().GetEndPoint(1);
            double scale = xVec.GetLength() / start.DistanceTo(end);
            var transform = Transform.CreateTranslation(origin - start);
            Curves = Curves.Select(c => (Curve)Line.CreateBound(transform.OfPoint(c.GetEndPoint(0)),
                origin + (transform.OfPoint(c.GetEndPoint(1)) - origin) * scale)).ToList();
        }

        public void SetSolidInView(View3D view, bool solid)
        {
            if (solid) _solidIn.Add(view.Id); else _solidIn.Remove(view.Id);
        }

        public void SetUnobscuredInView(View view, bool unobscured)
        {
            if (unobscured) _unobscuredIn.Add(view.Id); else _unobscuredIn.Remove(view.Id);
        }
    }
}

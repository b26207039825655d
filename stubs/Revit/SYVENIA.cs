// Stand-in for the Revit host (not Revit): what the SYVENIA shear-wall commands call beyond the
// rest: fill patterns (their grids kept as given) and a material's surface pattern.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum FillPatternTarget
    {
        Drafting,
        Model
    }

    public enum FillPatternHostOrientation
    {
        ToView,
        ToHost,
        AsText,
        AsInLegacy
    }

    /// <summary>One family of parallel lines of a fill pattern: its origin, angle, spacing, shift and dashes.</summary>
    public partial class FillGrid
    {
        private List<double> _segments = new List<double>();

        public UV Origin { get; set; } = UV.Zero;
        public double Angle { get; set; }
        public double Offset { get; set; }
        public double Shift { get; set; }

        public void SetSegments(IList<double> segments) => _segments = segments.ToList();

        public IList<double> GetSegments() => _segments.ToList();
    }

    public partial class FillPattern
    {
        private List<FillGrid> _grids = new List<FillGrid>();

        public FillPattern(string name, FillPatternTarget target, FillPatternHostOrientation hostOrientation)
        {
            Name = name;
            Target = target;
            HostOrientation = hostOrientation;
        }

        public string Name { get; set; }
        public FillPatternTarget Target { get; set; }
        public FillPatternHostOrientation HostOrientation { get; set; }

        public void SetFillGrids(IList<FillGrid> fillGrids) => _grids = fillGrids.ToList();

        public IList<FillGrid> GetFillGrids() => _grids.ToList();
    }

    public partial class FillPatternElement
    {
        private FillPattern _fillPattern;

        /// <summary>A fill pattern element of the pattern's name, added to the document.</summary>
        public static FillPatternElement Create(Document document, FillPattern fillPattern) =>
            new FillPatternElement(document) { Name = fillPattern.Name, _fillPattern = fillPattern };

        public FillPattern GetFillPattern() => _fillPattern;
    }

    public partial class Material
    {
        public ElementId SurfacePatternId { get; set; } = ElementId.InvalidElementId;
        public bool UseRenderAppearanceForShading { get; set; }
    }

    public partial class CombinableElementArray
    {
        public Element this[int index] => get_Item(index);
    }
}

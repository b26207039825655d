// Stand-in for the Revit host (not Revit): what the PCF panel command calls beyond the shared
// pieces: fill patterns (a pattern's grids, kept as given; also used by SYVENIA's insulation wall).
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
        AsText
    }

    /// <summary>One family of parallel lines of a fill pattern: dashes and gaps along each line.</summary>
    public partial class FillGrid
    {
        private List<double> _segments = new List<double>();

        public UV Origin { get; set; }
        public double Offset { get; set; }
        public double Angle { get; set; }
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

        public string Name { get; }
        public FillPatternTarget Target { get; }
        public FillPatternHostOrientation HostOrientation { get; }

        public void SetFillGrids(IList<FillGrid> fillGrids) => _grids = fillGrids.ToList();

        public IList<FillGrid> GetFillGrids() => _grids.ToList();
    }

    public partial class FillPatternElement
    {
        private FillPattern _pattern;

        /// <summary>A fill pattern element named after the pattern, added to the document.</summary>
        public static FillPatternElement Create(Document document, FillPattern fillPattern) =>
            new FillPatternElement(document) { Name = fillPattern.Name, _pattern = fillPattern };

        public FillPattern GetFillPattern() => _pattern;
    }
}

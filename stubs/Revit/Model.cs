// Stand-in for the Revit host (not Revit): the element kinds XB creates and reads, transactions,
// family creation and view filters. Creation methods make the element asked for and add it to
// the document; there is no regeneration and no solid modelling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Imitates the Revit element kinds, transactions, family creation and view filters. Elements
    /// are built with public constructors here, which Revit's Wall, Floor, Material, Family and
    /// FamilySymbol do not offer. Family-creation methods return the requested element type without
    /// building any geometry.
    /// </summary>
    public enum BuiltInCategory
    {
        OST_Walls = -2000011,
        OST_StructuralColumns = -2001330,
        OST_StructuralFraming = -2001320,
        OST_DuctSystem = -2008015,
        OST_Levels = -2000240
    }

    public enum BuiltInParameter
    {
        SWEEP_PROFILE_SYMBOL_PARAM,
        PROFILE_FAMILY_NAME_PARAM,
        WALL_ATTR_WIDTH_PARAM = -1001000,
        STRUCTURAL_SECTION_SHAPE = -1154614,
        WINDOW_TYPE_ID = -1002050,
        EXTRUSION_START_PARAM = -1002301,
        EXTRUSION_END_PARAM = -1002300,
        STRUCTURAL_BEND_DIR_ANGLE = -1001556,
        FAMILY_WORK_PLANE_ROTATION = -1001376,
        SCHEDULE_LEVEL_PARAM = -1001531,
        EXTRUSION_START_PLANE,
        EXTRUSION_END_PLANE,
        STRUCTURAL_FRAME_ROTATION_PARAM,
        SWEEP_PROFILE_PARAM
    }

    public enum UnitType
    {
        UT_Length = 0
    }

    public enum DisplayUnitType
    {
        DUT_METERS = 0
    }

    public enum TransactionStatus
    {
        Uninitialized = 0,
        Started = 1,
        RolledBack = 2,
        Committed = 3,
        Pending = 4
    }

    /// <summary>Changes to a document are made inside a started transaction.</summary>
    public partial class Transaction : IDisposable
    {
        private TransactionStatus _status;

        public Transaction(Document document, string name)
        {
            Document = document;
            Name = name;
        }

        public Document Document { get; }
        public string Name { get; }

        public TransactionStatus Start()
        {
            if (_status == TransactionStatus.Started)
                throw new Exceptions.InvalidOperationException("The transaction has already been started.");
            return _status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            if (_status != TransactionStatus.Started)
                throw new Exceptions.InvalidOperationException("The transaction has not been started.");
            _status = TransactionStatus.Committed;
            Document.CommitChanges();
            return _status;
        }

        public TransactionStatus RollBack() => _status = TransactionStatus.RolledBack;

        public TransactionStatus GetStatus() => _status;

        public void Dispose()
        {
            if (_status == TransactionStatus.Started)
                RollBack();
        }
    }

    public partial class Color
    {
        public Color(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    public partial class Material : Element
    {
        public Material(Document document) : base(document) { }

        public Color Color { get; set; }
        public Color SurfacePatternColor { get; set; }
        public Color CutPatternColor { get; set; }

        /// <summary>A copy of this material under a new name.</summary>
        public Material Duplicate(string name) => new Material(Document)
        {
            Name = name,
            Color = Color,
            SurfacePatternColor = SurfacePatternColor,
            CutPatternColor = CutPatternColor
        };
    }

    public partial class Wall : Element
    {
        public Wall(Document document) : base(document) { }
    }

    public partial class Floor : Element
    {
        public Floor(Document document) : base(document) { }
    }

    public partial class ElementType : Element
    {
        public ElementType(Document document) : base(document) { }
    }

    public partial class Family : Element
    {
        public Family(Document document) : base(document) { }

        internal List<ElementId> SymbolIds { get; } = new List<ElementId>();

        public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(SymbolIds);

        /// <summary>The parameters the family defines for its instances.</summary>
        public IList<string> ParameterNames { get; } = new List<string>();
    }

    public partial class FamilySymbol : ElementType
    {
        /// <summary>
        /// Revit has no public FamilySymbol constructor; new types come from Duplicate or from
        /// loading a family. This stub makes a type directly and copies every family parameter name
        /// onto it.
        /// </summary>
        public FamilySymbol(Family family) : base(family.Document)
        {
            Family = family;
            family.SymbolIds.Add(Id);
            // the placeholder families don't tell type from instance parameters: the type has them all too
            foreach (string name in family.ParameterNames)
                AddParameter(name);
        }

        public Family Family { get; }
        public string FamilyName => Family.Name;
        public bool IsActive { get; private set; }
        public void Activate() => IsActive = true;
    }

    public partial class FamilyInstance : Element
    {
        public FamilyInstance(FamilySymbol symbol) : base(symbol.Document)
        {
            Symbol = symbol;
        }

        public FamilySymbol Symbol { get; }
        public Reference HostFace { get; internal set; }
        public XYZ HandOrientation { get; internal set; } = XYZ.BasisX;
        public XYZ FacingOrientation => XYZ.BasisZ.CrossProduct(HandOrientation);
    }

    public partial class SketchPlane : Element
    {
        private SketchPlane(Document document, Plane plane) : base(document)
        {
            _plane = plane;
        }

        private readonly Plane _plane;

        public static SketchPlane Create(Document document, Plane plane) => new SketchPlane(document, plane);

        public Plane GetPlane() => _plane;
    }

    public partial class ModelCurve : Element
    {
        internal ModelCurve(Document document, Curve curve, SketchPlane sketchPlane) : base(document)
        {
            GeometryCurve = curve.Clone();
            GeometryCurve.Reference = new Reference(this);
            SketchPlane = sketchPlane;
            Geometry.Add(GeometryCurve);
        }

        public Curve GeometryCurve { get; }
        public SketchPlane SketchPlane { get; }
        public bool IsReferenceLine { get; private set; }

        public void ChangeToReferenceLine() => IsReferenceLine = true;
    }

    /// <summary>A form: the profiles it was made from.</summary>
    public partial class Form : Element
    {
        internal Form(Document document) : base(document) { }
        public IList<Reference> Profiles { get; } = new List<Reference>();
    }

    public partial class Blend : Element
    {
        internal Blend(Document document) : base(document) { }
    }

    public partial class ElementArray<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();
        public void Append(T item) => _items.Add(item);
        public int Size => _items.Count;
        public T get_Item(int index) => _items[index];
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class CurveArray : ElementArray<Curve> { }

    public partial class ReferenceArray : ElementArray<Reference> { }

    public partial class FormArray : ElementArray<Form> { }

    public partial class FillPatternElement : Element
    {
        public FillPatternElement(Document document) : base(document) { }
    }

    public abstract partial class FilterRule
    {
        internal FilterRule(ElementId parameter)
        {
            Parameter = parameter;
        }

        public ElementId Parameter { get; }

        /// <summary>Whether a parameter value passes the rule.</summary>
        internal abstract bool Passes(double value);
    }

    public static partial class ParameterFilterRuleFactory
    {
        private class Rule : FilterRule
        {
            private readonly Func<double, bool> _test;

            public Rule(ElementId parameter, Func<double, bool> test) : base(parameter)
            {
                _test = test;
            }

            internal override bool Passes(double value) => _test(value);
        }

        public static FilterRule CreateEqualsRule(ElementId parameter, int value) => new Rule(parameter, v => (int)v == value);

        public static FilterRule CreateGreaterOrEqualRule(ElementId parameter, double value, double epsilon) =>
            new Rule(parameter, v => v > value - epsilon);
    }

    public partial class ParameterFilterElement : Element
    {
        private IList<FilterRule> _rules = new List<FilterRule>();

        /// <summary>
        /// The categories argument is ignored in this stub, unlike Revit, which stores the filter's
        /// categories for GetCategories.
        /// </summary>
        private ParameterFilterElement(Document document, string name, ICollection<ElementId> categories) : base(document)
        {
            Name = name;
        }

        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories)
        {
            if (new FilteredElementCollector(document).OfClass(typeof(ParameterFilterElement)).Any(e => e.Name == name))
                throw new Exceptions.ArgumentException("The name is already in use by another filter.");
            return new ParameterFilterElement(document, name, categories);
        }

        public bool SetRules(IList<FilterRule> rules)
        {
            _rules = rules.ToList();
            return true;
        }

    }

    public partial class OverrideGraphicSettings
    {
        public Color CutFillColor { get; private set; }
        public Color ProjectionFillColor { get; private set; }
        public ElementId ProjectionFillPatternId { get; private set; }
        public ElementId CutFillPatternId { get; private set; }

        public OverrideGraphicSettings SetCutFillColor(Color color) { CutFillColor = color; return this; }
        public OverrideGraphicSettings SetProjectionFillColor(Color color) { ProjectionFillColor = color; return this; }
        public OverrideGraphicSettings SetProjectionFillPatternId(ElementId id) { ProjectionFillPatternId = id; return this; }
        public OverrideGraphicSettings SetCutFillPatternId(ElementId id) { CutFillPatternId = id; return this; }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    /// <summary>Document.FamilyCreate: creation of family elements.</summary>
    public partial class FamilyItemFactory
    {
        private readonly DB.Document _document;

        internal FamilyItemFactory(DB.Document document)
        {
            _document = document;
        }

        private void CheckFamilyDocument()
        {
            if (!_document.IsFamilyDocument)
                throw new Exceptions.InvalidOperationException("This document is not a family document.");
        }

        public ModelCurve NewModelCurve(Curve curve, SketchPlane sketchPlane)
        {
            CheckFamilyDocument();
            return new ModelCurve(_document, curve, sketchPlane);
        }

        /// <summary>
        /// This stub ignores isSolid, the axis and both angles and builds no solid; it only records
        /// the profile references on one form. Revit creates revolved geometry from these
        /// arguments.
        /// </summary>
        public FormArray NewRevolveForms(bool isSolid, ReferenceArray profile, Reference axis, double startAngle, double endAngle)
        {
            CheckFamilyDocument();
            var form = new Form(_document);
            foreach (Reference r in profile)
                form.Profiles.Add(r);
            var forms = new FormArray();
            forms.Append(form);
            return forms;
        }

        /// <summary>
        /// This stub ignores both profiles, the sketch plane and isSolid and returns an empty
        /// blend. Revit builds the blend's geometry from them.
        /// </summary>
        public Blend NewBlend(bool isSolid, CurveArray topProfile, CurveArray baseProfile, SketchPlane sketchPlane)
        {
            CheckFamilyDocument();
            return new Blend(_document);
        }

        /// <summary>An instance of the symbol hosted on the face, with the family's parameters.</summary>
        public FamilyInstance NewFamilyInstance(Face face, XYZ location, XYZ referenceDirection, FamilySymbol symbol) =>
            FamilyInstance.Place(symbol, new LocationPoint { Point = location }, referenceDirection, face.Reference);
    }
}

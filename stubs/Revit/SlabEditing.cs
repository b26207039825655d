// Stand-in for the Revit host (not Revit): what the slab editing commands call beyond the rest:
// copying a family instance, moved, with its parameters and stored data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>Takes the other element's parameter values and stored data.</summary>
        internal void CopyFrom(Element other)
        {
            foreach (KeyValuePair<string, Parameter> p in other._parameters)
                AddParameter(p.Key).CopyFrom(p.Value);
            foreach (KeyValuePair<Guid, ExtensibleStorage.Entity> e in other._entities)
                _entities[e.Key] = e.Value.Copy();
        }
    }

    public partial class Parameter
    {
        internal void CopyFrom(Parameter other)
        {
            _value = other._value;
            _string = other._string;
            _elementId = other._elementId;
        }
    }

    public static partial class ElementTransformUtils
    {
        /// <summary>A copy of the family instance moved by the translation: same type, host, parameters and data.</summary>
        public static ICollection<ElementId> CopyElement(Document document, ElementId elementToCopy, XYZ translation)
        {
            if (!(document.GetElement(elementToCopy) is FamilyInstance source))
                throw new Exceptions.ArgumentException("The element cannot be copied.");
            Location location = source.Location;
            if (location is LocationPoint point)
                location = new LocationPoint { Point = point.Point + translation, Rotation = point.Rotation };
            else if (location is LocationCurve curve)
                location = new LocationCurve { Curve = curve.Curve.CreateTransformed(Transform.CreateTranslation(translation)) };
            var copy = new FamilyInstance(source.Symbol)
            {
                Location = location,
                HostFace = source.HostFace,
                HandOrientation = source.HandOrientation
            };
            copy.CopyFrom(source);
            return new List<ElementId> { copy.Id };
        }
    }
}

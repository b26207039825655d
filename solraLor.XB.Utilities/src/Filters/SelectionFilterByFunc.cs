/*
 * Wraps a caller's predicate and a fixed flag as a Revit selection filter: each element is judged
 * by the predicate, while references are all allowed or all refused by the flag.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace solraLor.XB.Utilities.Filters
{
    /// <summary>
    /// 按条件过滤选择的构件
    /// </summary>
    public class SelectionFilterByFunc : ISelectionFilter
    {
        private readonly Func<Element, bool> _allowElement;
        private readonly bool _allowReference;

        /// <param name="allowElement">可选构件的条件</param>
        /// <param name="allowReference">是否允许选择构件的参照</param>
        public SelectionFilterByFunc(Func<Element, bool> allowElement, bool allowReference)
        {
            _allowElement = allowElement;
            _allowReference = allowReference;
        }

        public bool AllowElement(Element elem) => _allowElement(elem);

        /// <summary>
        /// Neither argument is read, so every picked reference and position gets the same answer.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position) => _allowReference;
    }
}

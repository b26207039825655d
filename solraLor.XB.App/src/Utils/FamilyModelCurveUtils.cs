/*
 * Creates model curves in a family document: a full circle from a center and a radius in
 * millimetres, a curve from an existing arc, or a curve from a line. Each overload builds a plane
 * that contains the curve, turns it into a sketch plane, and passes both to
 * FamilyCreate.NewModelCurve. Every overload returns null without creating anything when the
 * document is not a family document.
 */
namespace solraLor.XB.App.Utils
{
    #region Namespaces
    using System;
    using ApiChange;
    using Autodesk.Revit.DB;
    #endregion
    /// <summary>
    ///     模型直线，模型（饼）切面，模型线
    /// </summary>
    public static class FamilyModelCurveUtils
    {
        /// <summary>
        ///创建模型（2d）饼
        /// </summary>
        /// <param name="r">半径，毫米单位</param>
        public static ModelCurve CreateModelCurve(Document familyDoc, XYZ point, double r)
        {
            if (!familyDoc.IsFamilyDocument) return null;
            XYZ normalz = new XYZ(0, 0, 1);
            // Converts millimetres to feet, the internal length unit of Revit, so r = 304.8 gives
            // a radius of 1.0.
            double radius = r / 304.8;
            double startAngle = 0;
            double endAngle = 2 * Math.PI;
            var plane = MultiVersionApi.NewPlane(-normalz, point);
            // Angles from 0 to 2π make the arc a full circle in the horizontal plane through
            // point.
            var arc = Arc.Create(plane, radius, startAngle, endAngle);
            var skplane = SketchPlane.Create(familyDoc, plane);
            var modelCurve = familyDoc.FamilyCreate.NewModelCurve(arc, skplane);
            return modelCurve;
        }
        /// <summary>
        /// 创建模型对象
        /// </summary>
        public static ModelCurve CreateModelCurve(Document familyDoc, Arc arc)
        {
            if (!familyDoc.IsFamilyDocument) return null;
            Plane plane = MultiVersionApi.NewPlane(arc.Normal, arc.Center);
            SketchPlane skplane = SketchPlane.Create(familyDoc, plane);
            ModelCurve modelCurve = familyDoc.FamilyCreate.NewModelCurve(arc, skplane);
            return modelCurve;
        }
        /// <param name="line">CreateLine(startPoint, endPoint)</param>
        public static ModelCurve CreateModelCurve(Document familyDoc, Line line)
        {
            if (!familyDoc.IsFamilyDocument) return null;

            var normalVector = XYZ.BasisZ;
            // A vertical line is parallel to BasisZ, so crossing it with Z would give a zero
            // normal; X is used instead.
            if (line.Direction.Normalize().IsAlmostEqualTo(XYZ.BasisZ) ||
                line.Direction.Normalize().IsAlmostEqualTo(-XYZ.BasisZ))
            {
                normalVector = XYZ.BasisX;
            }
            // The normal is perpendicular to the line and the plane passes through its start
            // point, so the line lies in the sketch plane; direction (1,0,0) crossed with Z gives
            // (0,-1,0), a vertical plane.
            Plane plane = MultiVersionApi.NewPlane(line.Direction.CrossProduct(normalVector), line.GetEndPoint(0));
            SketchPlane skplane = SketchPlane.Create(familyDoc, plane);
            ModelCurve modelCurve = familyDoc.FamilyCreate.NewModelCurve(line, skplane);
            return modelCurve;
        }
    }
}

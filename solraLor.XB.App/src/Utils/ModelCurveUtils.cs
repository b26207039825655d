/*
 * Creates model curves through doc.Create, the project-document factory, with no check on the
 * document type. The curve can be a line, an existing arc, or a full circle from a center and a
 * radius in millimetres. Each method builds a plane that contains the curve, makes a sketch plane
 * on it, and returns the new ModelCurve.
 */
namespace solraLor.XB.App.Utils
{
    #region Namespaces
    using System;
    using ApiChange;
    using Autodesk.Revit.DB;
    #endregion
    /// <summary>
    /// 创建斜线和曲线的工具类
    /// </summary>
    public static class ModelCurveUtils
    {
        public static ModelCurve CreateModelLine(Document doc, Line line)
        {
            // Crossing with X gives zero for a line along X, so the code falls back to Y and then
            // Z; direction (1,0,0) crossed with Y gives (0,0,1), a horizontal plane through the
            // start point.
            var normalVector = line.Direction.CrossProduct(XYZ.BasisX);
            normalVector = normalVector.IsAlmostEqualTo(XYZ.Zero)
                ? line.Direction.CrossProduct(XYZ.BasisY)
                : normalVector;
            normalVector = normalVector.IsAlmostEqualTo(XYZ.Zero)
                ? line.Direction.CrossProduct(XYZ.BasisZ)
                : normalVector;
            //替换书上的方法，因为结果一样都要用到一个平面，目测这个方法字数还少
            ModelCurve modelCurve = doc.Create.NewModelCurve(line,
                SketchPlane.Create(doc,
                    MultiVersionApi.NewPlane(normalVector, line.GetEndPoint(0))));
            return modelCurve;
        }

        public static ModelCurve CreateModelCurve(Document doc, Arc arc)
        {
            Plane plane = MultiVersionApi.NewPlane(arc.Normal, arc.Center);
            SketchPlane skplane = SketchPlane.Create(doc, plane);
            ModelCurve modelCurve = doc.Create.NewModelCurve(arc, skplane);
            return modelCurve;
        }

        public static ModelCurve CreateModelArc(Document doc, XYZ centerPoint, double r)
        {
            XYZ normalz = new XYZ(0, 0, 1);
            // Converts millimetres to feet, so r = 152.4 gives a radius of 0.5.
            double radius = r / 304.8;
            double startAngle = 0;
            double endAngle = 2 * Math.PI;
            var plane = MultiVersionApi.NewPlane(normalz, centerPoint);
            var arc = Arc.Create(plane, radius, startAngle, endAngle);
            var skplane = SketchPlane.Create(doc, plane);
            var modelCurve = doc.Create.NewModelCurve(arc, skplane);
            return modelCurve;
        }
    }
}

/*
 * Static geometry helpers for Revit floor and family work. They build a triangular void prism
 * along an edge, drop lines or curves that lie on given lines, extract solids and planar faces
 * from element geometry, intersect and flatten curve lists, test a point against a polygon, split
 * profile lines around cut segments, and deep-copy objects through XML. GetFaces depends on
 * GetSolids, which depends on the recursive SolidSearch; the other helpers stand alone. Distance
 * matches use a 0.01 tolerance in Revit internal units (feet), except the 0.0001 check in the
 * triangle builder.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.DB;
using Autodesk.Revit.DB.Structure;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

namespace solraLor.XB.App.PCB
{
    public static class PcbFloorUitils
    {
        /// <summary>
        /// 创建三角形的拉伸体
        /// </summary>
        /// <param name="edgeLine">边线</param>
        public static Extrusion CreateTriangleExtrusion(Document familyDoc, List<Line> lineList, Line edgeLine, XYZ directionY, XYZ directionZ, out Chamfer chamfer)
        {
            Extrusion retExtrusion = null;
            chamfer = null;
            try
            {
                // The same 20 mm is used for both triangle legs and recorded as the chamfer's
                // Length and Width.
                int height = 20;
                XYZ startPoint = edgeLine.GetEndPoint(0);
                // The first leg runs along directionY from the edge start; if no line in lineList
                // passes within 0.0001 ft of its tip, the leg is flipped to -directionY. Example:
                // start (0,0,0) with directionY (1,0,0) tries a tip 20 mm along +X, then switches
                // to -X if nothing touches it.
                XYZ tempPoint1 = startPoint.Add(directionY * height.MmToFeet());
                //开始点不存在线段
                if (!lineList.Where(a => a.Distance(tempPoint1) < 0.0001).Any())
                {
                    tempPoint1 = startPoint.Add(-directionY * height.MmToFeet());
                }
                XYZ tempPoint2 = startPoint.Add(directionZ * height.MmToFeet());

                // The three lines close the loop start → tip1 → tip2 → start, forming one
                // right-triangle profile.
                Line line1 = Line.CreateBound(startPoint, tempPoint1);
                Line line2 = Line.CreateBound(tempPoint1, tempPoint2);
                Line line3 = Line.CreateBound(tempPoint2, startPoint);
                CurveArrArray curveArrArray = new CurveArrArray();
                CurveArray curveArray1 = new CurveArray();
                curveArray1.Append(line1);
                curveArray1.Append(line2);
                curveArray1.Append(line3);
                curveArrArray.Append(curveArray1);

                XYZ normalDirection = edgeLine.Direction;
                // The sketch plane is normal to the edge at its start point, and the depth is the
                // edge length, so the prism runs the full edge; the false argument makes it a
                // void, not a solid.
                SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normalDirection, edgeLine.GetEndPoint(0));
                retExtrusion = familyDoc.FamilyCreate.NewExtrusion(false, curveArrArray, sketchPlane, edgeLine.ApproximateLength);

                // The chamfer keeps the new extrusion's id as text plus the three profile lines.
                chamfer = new Chamfer
                {
                    ChamferOption = ChamferCategory.Triangle,
                    ID = retExtrusion.Id.ToString(),
                    Length = height,
                    Width = height,
                };
                chamfer.Profiles.Add(line1);
                chamfer.Profiles.Add(line2);
                chamfer.Profiles.Add(line3);
            }
            catch { }
            // Exceptions are swallowed, so a failure before NewExtrusion returns null with chamfer
            // still null; callers must check.
            return retExtrusion;
        }

        public static List<Line> GetFloorNeedLines(List<Line> elemLines)
        {
            List<Line> retLines = new List<Line>();
            // Lines are rebuilt from the vertex points LineUtils derives from the input.
            var vertexPoints = LineUtils.GetRectangleVertexPoints(elemLines);
            var floorLines = LineUtils.GetPoints2Lines(vertexPoints);
            foreach (var line in elemLines)
            {
                var midPoint = LineUtils.GetCurveCenter(line);
                // A line whose midpoint is within 0.01 ft of any rebuilt line is skipped, so only
                // lines off that outline are returned.
                if (floorLines.Where(a => a.Distance(midPoint) < 0.01).Any())
                    continue;
                retLines.Add(line);
            }
            return retLines;
        }

        public static List<Curve> GetFloorNeedCurves(List<Curve> elemCurves, List<Line> lines)
        {
            List<Curve> retLines = new List<Curve>();
            foreach (var curve in elemCurves)
            {
                var midPoint = LineUtils.GetCurveCenter(curve);
                // For arcs, the test point becomes the point on the arc along the ray from its
                // center through the chord midpoint. Example: center (0,0), radius 1, ends (1,0)
                // and (0,1): the chord midpoint is (0.5,0.5), the ray is extended by the radius,
                // and it meets the arc at about (0.707,0.707).
                if (curve is Arc)
                {
                    var arc = curve as Arc;
                    var arcCenterPoint = (arc.GetEndPoint(0).Add(arc.GetEndPoint(1)) * 0.5);
                    // When the chord midpoint is within 0.01 of the center, as for a half circle,
                    // the ray has no usable direction, so GetCurveCenter's point is kept.
                    if (arc.Center.DistanceTo(arcCenterPoint) >= 0.01)
                    {
                        var judegeLine = Line.CreateBound(arc.Center, arcCenterPoint);
                        judegeLine = Line.CreateBound(judegeLine.GetEndPoint(0), judegeLine.GetEndPoint(1).Add(judegeLine.Direction * arc.Radius));
                        midPoint = LineUtils.GetIntersectPoint(judegeLine, arc);
                    }
                }
                // Curves whose test point is within 0.01 ft of any given line are dropped.
                if (lines.Where(a => a.Distance(midPoint) < 0.01).Any())
                    continue;

                retLines.Add(curve);
            }
            return retLines;
        }

        public static IList<PlanarFace> GetFaces(this Element elem)
        {
            // Only planar faces with positive area are returned; any other face type is skipped.
            var solids = GetSolids(elem);
            IList<PlanarFace> retFaces = new List<PlanarFace>();
            foreach (var solid in solids)
            {
                foreach (Face item in solid.Faces)
                {
                    if (item.Area > 0.0 && item is PlanarFace)
                    {
                        retFaces.Add(item as PlanarFace);
                    }
                }
            }
            return retFaces;
        }

        public static IList<PlanarFace> GetFaces(Solid solid)
        {
            IList<PlanarFace> retFaces = new List<PlanarFace>();
            foreach (Face item in solid.Faces)
            {
                if (item.Area > 0.0 && item is PlanarFace)
                {
                    retFaces.Add(item as PlanarFace);
                }
            }
            return retFaces;
        }

        /// <summary>
        /// Returns the first solid with nonzero volume, recursing into geometry instances in their
        /// instance coordinates. If nothing matches, the result is whatever the last object
        /// produced, which can be null or a zero-volume solid.
        /// </summary>
        public static Solid SolidSearch(GeometryElement geoElem)
        {
            Solid solid = null;
            foreach (GeometryObject geomObj in geoElem)
            {
                solid = geomObj as Solid;
                if (solid != null && solid.Volume != 0.0)
                {
                    break;
                }
                GeometryInstance geoInstance = geomObj as GeometryInstance;
                if (geoInstance != null)
                {
                    GeometryElement geomElem = geoInstance.GetInstanceGeometry();
                    // A non-null result from nested geometry ends the search even if its volume is
                    // zero.
                    solid = SolidSearch(geomElem);
                    if (solid != null)
                    {
                        break;
                    }
                }
            }
            return solid;
        }

        public static List<Solid> GetSolids(Element elem)
        {
            List<Solid> solids = new List<Solid>();
            try
            {
                // A null element gives null, not an empty list.
                if (elem == null)
                    return null;

                // Fine detail with hidden objects included and references computed, so the
                // returned faces can be used as references.
                Options option = new Options
                {
                    ComputeReferences = true,
                    IncludeNonVisibleObjects = true,
                    DetailLevel = ViewDetailLevel.Fine,
                };
                GeometryElement elemGeometry = elem.get_Geometry(option);
                Solid elemSolid = SolidSearch(elemGeometry);
                if (elemSolid != null)
                {
                    solids.Add(elemSolid);
                }
                // The list holds at most one solid; on an exception it comes back empty.
                return solids;
            }
            catch
            {
                return solids;
            }
        }

        /// <summary>
        /// 获取拉伸体轮廓
        /// </summary>
        public static List<Curve> GetExtrusionProfiles(this Extrusion extrusion)
        {
            List<Curve> retLines = new List<Curve>();
            CurveArrArray curveArrArray = null;
            // All loops of the sketch profile are flattened into one list, so loop boundaries are
            // lost.
            curveArrArray = extrusion.Sketch.Profile;
            if (curveArrArray != null)
            {
                foreach (CurveArray curveArray in curveArrArray)
                {
                    foreach (Curve curve in curveArray)
                    {
                        retLines.Add(curve);
                    }
                }
            }
            return retLines;
        }

        /// <summary>
        /// 求相交点
        /// </summary>
        public static List<Autodesk.Revit.DB.XYZ> GetIntersectionPoints(this Curve curve, List<Curve> curves)
        {
            List<XYZ> retList = new List<XYZ>();
            foreach (var element in curves)
            {
                // Intersect leaves resultArray null when the curves do not meet; every returned
                // point is collected, and points shared by several curves appear more than once.
                curve.Intersect(element, out IntersectionResultArray resultArray);
                if (resultArray != null)
                {
                    for (int a = 0; a < resultArray.Size; a++)
                    {
                        XYZ tempPoint = resultArray[a].XYZPoint;
                        retList.Add(tempPoint);
                    }
                }
            }
            return retList;
        }

        public static List<XYZ> GetIntersectionPoints(this Curve curve, List<Line> lines)
        {
            List<XYZ> retList = new List<XYZ>();
            foreach (var element in lines)
            {
                // Same as the Curve overload, for a list of lines.
                curve.Intersect(element, out IntersectionResultArray resultArray);
                if (resultArray != null)
                {
                    for (int a = 0; a < resultArray.Size; a++)
                    {
                        XYZ tempPoint = resultArray[a].XYZPoint;
                        retList.Add(tempPoint);
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// 获取线段端点
        /// </summary>
        public static List<XYZ> LineToPoints(this List<Curve> lines)
        {
            List<XYZ> retPoints = new List<XYZ>();
            foreach (var line in lines)
            {
                // Each curve adds both endpoints in order, so shared vertices appear twice.
                retPoints.Add(line.GetEndPoint(0));
                retPoints.Add(line.GetEndPoint(1));
            }
            return retPoints;
        }

        public static List<XYZ> LineToPoints(List<Line> lines)
        {
            List<XYZ> retPoints = new List<XYZ>();
            foreach (var line in lines)
            {
                retPoints.Add(line.GetEndPoint(0));
                retPoints.Add(line.GetEndPoint(1));
            }
            return retPoints;
        }

        /// <summary>
        /// Even-odd ray test in the XY plane, with Z ignored; the points must be in boundary order,
        /// and j starts at the last index so the closing edge is included. An empty list returns
        /// false.
        /// </summary>
        public static bool IsInPolygon(this XYZ checkPoint, List<XYZ> polygonPoints)
        {
            bool inside = false;
            int pointCount = polygonPoints.Count;
            XYZ p1, p2;
            for (int i = 0, j = pointCount - 1; i < pointCount; j = i, i++)
            {
                p1 = polygonPoints[i];
                p2 = polygonPoints[j];
                // Each edge that straddles the point's Y flips the flag when it lies in +X of the
                // point. Example: square (0,0),(1,0),(1,1),(0,1) with point (0.5,0.5) toggles only
                // on the edge from (1,0) to (1,1), so the result is true.
                if (checkPoint.Y < p2.Y)
                {
                    if (p1.Y <= checkPoint.Y)
                    {
                        if ((checkPoint.Y - p1.Y) * (p2.X - p1.X) > (checkPoint.X - p1.X) * (p2.Y - p1.Y))
                        {
                            inside = !inside;
                        }
                    }
                }
                else if (checkPoint.Y < p1.Y)
                {
                    if ((checkPoint.Y - p1.Y) * (p2.X - p1.X) < (checkPoint.X - p1.X) * (p2.Y - p1.Y))
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        /// <summary>
        /// Changes bigExtrusionProfiles in place and returns it. Segments added for one cut line
        /// can be split again by a later one.
        /// </summary>
        public static List<Line> GetCutedExtrusionProfiles(List<Line> bigExtrusionProfiles, List<Line> isNotSolidExtrusionProfiles)
        {
            foreach (var element in isNotSolidExtrusionProfiles)
            {
                var tempList = new List<XYZ>();
                List<Line> removeLines = new List<Line>();
                var symbolFaceSP = element.GetEndPoint(0);
                var symbolFaceEP = element.GetEndPoint(1);

                var cutMidPoint = (symbolFaceSP.Add(symbolFaceEP) * 0.5);
                // The profile line being cut is the first one whose midpoint match with the cut
                // line's midpoint is within 0.01 ft.
                var profileLine = bigExtrusionProfiles.Where(a => a.Distance(cutMidPoint) < 0.01).FirstOrDefault();
                if (profileLine != null && element != null)
                {
                    var startPoint = profileLine.GetEndPoint(0);
                    var endPoint = profileLine.GetEndPoint(1);

                    tempList.Add(symbolFaceSP);
                    tempList.Add(symbolFaceEP);
                    tempList.Add(startPoint);
                    tempList.Add(endPoint);

                    // The two cut endpoints and two profile endpoints are sorted by distance from
                    // the profile start, giving consecutive segments along the line. Example:
                    // profile (0,0)-(10,0) with cut (3,0)-(5,0) sorts to 0,3,5,10.
                    tempList = (tempList.OrderBy(a => a.DistanceTo(startPoint))).ToList();

                    for (int i = 0; i < tempList.Count; i++)
                    {
                        if (i < tempList.Count - 1)
                        {
                            // Coincident points are skipped, because Line.CreateBound rejects
                            // zero-length lines.
                            if (tempList[i].DistanceTo(tempList[i + 1]) < 0.01)
                                continue;

                            Line tempLine = Line.CreateBound(tempList[i], tempList[i + 1]);
                            XYZ tempMidPoint = LineUtils.GetCurveCenter(tempLine);
                            double judgeDistance = element.Distance(tempMidPoint);
                            bool judgeBool = judgeDistance < 0.01;
                            // Segments whose midpoint lies on the cut line are dropped. In the
                            // example, 0-3 and 5-10 are kept and 3-5 is removed.
                            if (judgeBool == false)
                            {
                                bigExtrusionProfiles.Add(tempLine);
                            }
                        }
                    }

                    bigExtrusionProfiles.Remove(profileLine);
                }
                else
                {
                    // A cut line that matches no profile line is added as it is.
                    bigExtrusionProfiles.Add(element);
                }
            }
            return bigExtrusionProfiles;
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        public static T XmlDeepCopy<T>(T t)
        {
            // XmlSerializer needs T to be public with a parameterless constructor, and it copies
            // only public read/write members.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            using (MemoryStream memoryStream = new MemoryStream())
            {
                xmlSerializer.Serialize(memoryStream, t);
                // The stream is rewound because Serialize leaves its position at the end.
                memoryStream.Position = 0;
                return (T)xmlSerializer.Deserialize(memoryStream);
            }
        }
    }
}

/*
 * Builds the groove and edge-strip extrusions for a precast wall family document, taking sizes
 * from the view model's Settings in millimetres and converting them to feet with MmToFeet.
 * CreateSideGrooves draws two small trapezoid void profiles near the ends of the outer slab and
 * extrudes them through CreateExtrusion. It moves a profile from the top line to a side line when
 * a corner edge allows it, and records both grooves as AntiShearGroove entries on the PcWall. Each
 * of the four edge methods returns null when its setting is off or its size is not positive.
 * Otherwise it extrudes one solid loop along Z, either from the caller's outline points or from a
 * rectangle anchored at the outline's left or right end. Every method creates Revit elements, so
 * it needs an open transaction on familyDoc.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCF.ViewModels;
using solraLor.XB.App.PCWall;
using solraLor.XB.App.Utils;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using Document = Autodesk.Revit.DB.Document;

namespace solraLor.XB.App.PCF
{
    public partial class PCFCommand : BaseCommand
    {
        /// <summary>
        /// 创建侧边小口
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcWall"></param>
        /// <param name="outSlabExtrusion"></param>
        /// <returns></returns>
        private List<Extrusion> CreateSideGrooves(Document familyDoc, PcWall pcWall, Extrusion outSlabExtrusion)
        {
            // The three lines are chosen by their midpoints: highest Y for the top, lowest X for
            // the left and highest X for the right. First throws if the slab has no profile lines.
            Line topLine = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().Y).First();//取得上边线；
            Line bottomLine = pcWall.OutSlab.Profiles.OrderBy(a => a.CenterPoint().X).First();//取得左边线；
            Line rightLine = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().X).First();//取得右边线；
            PCFModel model = _viewModel.Settings;
            Dictionary<string, Line> dict = new Dictionary<string, Line>();
            // Side lines are candidates only when a corner edge is set. CornerTy Left rules out
            // the right side and Right rules out the left, so any other corner type keeps both. A
            // side line shorter than its threshold is left out, and that groove stays on the top
            // line.
            if (model.IsSetCornerEdge)
            {
                if (model.CornerTy != CornerType.Left)
                {
                    // The right line must be at least slab thickness plus bottom offset long. For
                    // example, 60 mm and 20 mm require 80 mm, about 0.262 ft after MmToFeet.
                    if (rightLine.Length.CompareTo((model.OutSlabThickness + model.OutSlabBottomOffset).MmToFeet()) >= 0)
                    {
                        dict.Add("Right", rightLine);
                    }
                }
                if (model.CornerTy != CornerType.Right)
                {
                    // The left line needs only the slab thickness; the bottom offset is not added
                    // here.
                    if (bottomLine.Length.CompareTo((model.OutSlabThickness).MmToFeet()) >= 0)
                    {
                        dict.Add("Left", bottomLine);
                    }
                }
            }
            // "Top" is always present but has no case in the switch below, so it leaves the
            // default points taken from the top line as they are.
            dict.Add("Top", topLine);
            // Groove sizes in millimetres: a2 is the trapezoid's base length, b2 its height
            // (recorded as Depth), c2 the gap from the chosen line end to the base, and m2 the run
            // of each sloped side (recorded as SlopeWidth). e2 is the slab height and is recorded
            // as ExternalHeight.
            int a2 = 15;
            int b2 = 3;
            int c2 = 20;
            int e2 = model.OutSlabHeight;
            // f2 is used only in the Location Z of the groove records: 20 mm plus half the slab
            // height, so a 200 mm slab gives 120 mm.
            double f2 = c2 + e2 * 0.5;//偏移一半；
            int m2 = 2;
            // By default both profiles hang off the top line. The start-side profile begins at end
            // 1 and the end-side profile at end 0, each moved 20 mm along −Y.
            XYZ start = topLine.GetEndPoint(1);
            XYZ end = topLine.GetEndPoint(0);
            start = start.Add(-XYZ.BasisY * c2.MmToFeet());
            // Traced from start: P2 is 3 mm along +X and 2 mm down, P3 is a further 11 mm down (15
            // − 2×2), and P4 is 3 mm back and 2 mm down. The base from start to P4 is therefore 15
            // mm and the far side 11 mm.
            XYZ topP2 = start.Add(XYZ.BasisX * b2.MmToFeet()).Add(-XYZ.BasisY * m2.MmToFeet());
            XYZ topP3 = topP2.Add(-XYZ.BasisY * (a2 - 2 * m2).MmToFeet());
            XYZ topP4 = topP3.Add(-XYZ.BasisX * b2.MmToFeet()).Add(-XYZ.BasisY * m2.MmToFeet());
            end = end.Add(-XYZ.BasisY * c2.MmToFeet());
            // Mirror of the start-side profile, stepping along −X instead of +X so this trapezoid
            // opens toward the other side.
            XYZ bottomP2 = end.Add(-XYZ.BasisX * b2.MmToFeet()).Add(-XYZ.BasisY * m2.MmToFeet());
            XYZ bottomP3 = bottomP2.Add(-XYZ.BasisY * (a2 - 2 * m2).MmToFeet());
            XYZ bottomP4 = bottomP3.Add(XYZ.BasisX * b2.MmToFeet()).Add(-XYZ.BasisY * m2.MmToFeet());
            // Each case overwrites every point of one profile, so the order of the dictionary
            // entries does not matter. A side that is absent keeps its top-line default.
            foreach (var item in dict)
            {
                switch (item.Key)
                {
                    // The left groove moves to end 1 of the left line, 20 mm along +X. Its base
                    // runs along +X and its 3 mm height points toward +Y.
                    case "Left":
                        start = item.Value.GetEndPoint(1);
                        start = start.Add(XYZ.BasisX * c2.MmToFeet());
                        topP2 = start.Add(XYZ.BasisY * b2.MmToFeet()).Add(XYZ.BasisX * m2.MmToFeet());
                        topP3 = topP2.Add(XYZ.BasisX * (a2 - 2 * m2).MmToFeet());
                        topP4 = topP3.Add(-XYZ.BasisY * b2.MmToFeet()).Add(XYZ.BasisX * m2.MmToFeet());
                        break;
                    // The right groove moves to end 0 of the right line, 20 mm along −X. Its base
                    // runs along −X and its height points toward +Y.
                    case "Right":
                        end = item.Value.GetEndPoint(0);
                        end = end.Add(-XYZ.BasisX * c2.MmToFeet());
                        bottomP2 = end.Add(XYZ.BasisY * b2.MmToFeet()).Add(-XYZ.BasisX * m2.MmToFeet());
                        bottomP3 = bottomP2.Add(-XYZ.BasisX * (a2 - 2 * m2).MmToFeet());
                        bottomP4 = bottomP3.Add(-XYZ.BasisY * b2.MmToFeet()).Add(-XYZ.BasisX * m2.MmToFeet());
                        break;
                }
            }
            // Each list forms a closed loop of four lines that ends back at its first point, which
            // NewExtrusion needs for a profile.
            List<Line> topList = new List<Line>() { Line.CreateBound(start, topP2), Line.CreateBound(topP2, topP3), Line.CreateBound(topP3, topP4), Line.CreateBound(topP4, start) };//横向小口轮廓线；
            List<Line> bottomList = new List<Line>() { Line.CreateBound(end, bottomP2), Line.CreateBound(bottomP2, bottomP3), Line.CreateBound(bottomP3, bottomP4), Line.CreateBound(bottomP4, end) };//横向小口轮廓线；
            // The grooves are extruded from zero up to the slab top, including the bottom offset.
            double e = (model.OutSlabHeight + model.OutSlabBottomOffset).MmToFeet();//加上基础的偏移高度；
            // Both are voids (isSolid false) and use the same height e, so the two cuts span the
            // same Z range.
            Extrusion extrusionTop = CreateExtrusion(familyDoc, topList, false, e, XYZ.BasisZ);//上边侧面小口；
            Extrusion extrusionBottom = CreateExtrusion(familyDoc, bottomList, false, e, XYZ.BasisZ);//下边侧面小口；
            //添加侧边后切；
            AntiShearGroove topTemp = new AntiShearGroove()//创建顶边侧面小口；
            {
                ID = extrusionTop.Id.IntegerValue.ToString(),
                Name = "左侧边小口",
                Location = start.Add(-XYZ.BasisZ * model.OutSlabBottomOffset.MmToFeet()).Add(new XYZ(0, 0, (f2).MmToFeet())),
                HostfaceNormal = -XYZ.BasisX,
                Normal = XYZ.BasisX,
                ExternalWidth = a2,
                ExternalHeight = e2,
                Depth = b2,
                SlopeWidth = m2
            };//加上偏移的坐标点即是所求；
            // As for topTemp, Location starts from the point that may have been moved (end here),
            // drops by the bottom offset and rises by f2. A point at Z 0 with a 20 mm offset and a
            // 200 mm slab ends at 100 mm. The normals are the reverse of topTemp's.
            AntiShearGroove bottomTemp = new AntiShearGroove()//创建底边侧面小口；
            {
                ID = extrusionBottom.Id.IntegerValue.ToString(),
                Name = "右侧边小口",
                Location = end.Add(-XYZ.BasisZ * model.OutSlabBottomOffset.MmToFeet()).Add(new XYZ(0, 0, (f2).MmToFeet())),
                HostfaceNormal = XYZ.BasisX,
                Normal = -XYZ.BasisX,
                ExternalWidth = a2,
                ExternalHeight = e2,
                Depth = b2,
                SlopeWidth = m2
            };//加上偏移的坐标点即是所求；

            // The grooves are recorded on the wall in the same order as the extrusions returned
            // below.
            pcWall.AntiShearGrooves.Add(topTemp);
            pcWall.AntiShearGrooves.Add(bottomTemp);
            return new List<Extrusion>() { extrusionTop, extrusionBottom };
        }

        /// <summary>
        /// Puts the lines, in list order, into one profile loop and extrudes it from the sketch
        /// plane by end feet along the plane normal. isSolid false makes a void that cuts other
        /// solids in the family. The sketch plane comes from CommonUtils with the given normal and
        /// the origin.
        /// </summary>
        private Extrusion CreateExtrusion(Document familyDoc, List<Line> profileCurves, bool isSolid, double end, XYZ normal)
        {
            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curves = new CurveArray();
            SketchPlane familydcSketchPlane = CommonUtils.CreateSketchPlane(familyDoc, normal, XYZ.Zero);
            foreach (var item in profileCurves)
            {
                curves.Append(item);
            }
            curveArrArray.Append(curves);
            // The result is returned as is; the caller decides what to join or cut with it.
            Extrusion helpExtr = familyDoc.FamilyCreate.NewExtrusion(isSolid, curveArrArray, familydcSketchPlane, end);//沿着B边方向生成拉伸体;
            return helpExtr;
        }

        /// <summary>
        /// 创建上部边；
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcWall"></param>
        /// <param name="myPoints"></param>
        private Extrusion CreateTopEdgeExtrusion(Document familyDoc, PcWall pcWall, List<XYZ> myPoints)
        {
            Extrusion extrusionTemp = null;
            PCFModel dataModel = _viewModel.Settings;
            // Returns null when the top edge is off or TopEdge is zero or negative, so callers
            // must handle a null result.
            if (dataModel.IsSetTopEdge)
            {
                int topEdge = dataModel.TopEdge;//顶部边长；
                if (topEdge > 0)
                {
                    CurveArrArray curveArrArray = new CurveArrArray();
                    CurveArray curveArray = new CurveArray();
                    XYZ normal = XYZ.BasisZ;
                    SketchPlane familyDCSketchPlane = CommonUtils.CreateSketchPlane(familyDoc, normal, XYZ.Zero);//创建绘图平面；
                    List<Line> topLines = new List<Line>();
                    // Puts the profile TopEdge below the slab top, which is height plus bottom
                    // offset. For example, height 200, top edge 50 and offset 20 give 170 mm, 50
                    // mm under the 220 mm top.
                    double offset = (dataModel.OutSlabHeight - topEdge + dataModel.OutSlabBottomOffset).MmToFeet();
                    // Each point is joined to the next, and the last back to the first. Segments
                    // under 1 mm (1/304.8 ft) are skipped so Line.CreateBound never gets points
                    // too close to form a line. A repeated closing point only produces a skipped
                    // zero-length segment.
                    for (int i = 0; i < myPoints.Count; i++)
                    {
                        if (i != myPoints.Count - 1)
                        {
                            XYZ startTemp = myPoints[i].Add(XYZ.BasisZ * offset);
                            XYZ endTemp = myPoints[i + 1].Add(XYZ.BasisZ * offset);
                            if (startTemp.DistanceTo(endTemp) < 1.0d / 304.8d)
                            {
                                continue;
                            }
                            topLines.Add(Line.CreateBound(startTemp, endTemp));
                        }
                        else
                        {
                            // Closing segment from the last point back to the first, under the
                            // same 1 mm rule.
                            XYZ startTemp = myPoints[i].Add(XYZ.BasisZ * offset);
                            XYZ endTemp = myPoints[0].Add(XYZ.BasisZ * offset);
                            if (startTemp.DistanceTo(endTemp) < 1.0d / 304.8d)
                            {
                                continue;
                            }
                            topLines.Add(Line.CreateBound(startTemp, endTemp));
                        }
                    }
                    foreach (var item in topLines)
                    {
                        curveArray.Append(item);
                    }
                    curveArrArray.Append(curveArray);
                    // A solid strip TopEdge millimetres thick, extruded along Z.
                    extrusionTemp = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, familyDCSketchPlane, topEdge.MmToFeet());//沿着z轴方向生成拉伸体;
                }
            }
            return extrusionTemp;
        }

        /// <summary>
        /// 创建墙底部边；
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcWall"></param>
        /// <param name="myPoints"></param>
        /// <returns></returns>
        private Extrusion CreateBottomEdgeExtrusion(Document familyDoc, PcWall pcWall, List<XYZ> myPoints)
        {
            Extrusion extrusionTemp = null;
            PCFModel dataModel = _viewModel.Settings;
            // Same null rule as the top strip, driven by IsSetBottomEdge and BottomEdge.
            if (dataModel.IsSetBottomEdge)
            {
                int bottomEdge = dataModel.BottomEdge;//底部边长；
                if (bottomEdge > 0)
                {
                    CurveArrArray curveArrArray = new CurveArrArray();
                    CurveArray curveArray = new CurveArray();
                    XYZ normal = XYZ.BasisZ;
                    SketchPlane familyDCSketchPlane = CommonUtils.CreateSketchPlane(familyDoc, normal, XYZ.Zero);//创建绘图平面；
                    List<Line> topLines = new List<Line>();
                    // The profile sits only at the bottom offset, so the strip starts at the slab
                    // base. For example, a 20 mm offset and BottomEdge 30 put the profile at 20 mm
                    // with a 30 mm thickness.
                    double offset = dataModel.OutSlabBottomOffset.MmToFeet();
                    // Same loop as the top strip: consecutive segments plus the closing one,
                    // skipping any under 1 mm.
                    for (int i = 0; i < myPoints.Count; i++)
                    {
                        if (i != myPoints.Count - 1)
                        {
                            XYZ startTemp = myPoints[i].Add(XYZ.BasisZ * offset);
                            XYZ endTemp = myPoints[i + 1].Add(XYZ.BasisZ * offset);
                            if (startTemp.DistanceTo(endTemp) < 1.0d / 304.8d)
                            {
                                continue;
                            }
                            topLines.Add(Line.CreateBound(startTemp, endTemp));
                        }
                        else
                        {
                            XYZ startTemp = myPoints[i].Add(XYZ.BasisZ * offset);
                            XYZ endTemp = myPoints[0].Add(XYZ.BasisZ * offset);
                            if (startTemp.DistanceTo(endTemp) < 1.0d / 304.8d)
                            {
                                continue;
                            }
                            topLines.Add(Line.CreateBound(startTemp, endTemp));
                        }
                    }
                    foreach (var item in topLines)
                    {
                        curveArray.Append(item);
                    }
                    curveArrArray.Append(curveArray);
                    extrusionTemp = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, familyDCSketchPlane, bottomEdge.MmToFeet());//沿着z轴方向生成拉伸体;
                }
            }
            return extrusionTemp;
        }

        /// <summary>
        /// 创建墙左边加厚；
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcWall"></param>
        /// <param name="myPoints"></param>
        /// <returns></returns>
        private Extrusion CreateLeftEdgeExtrusion(Document familyDoc, PcWall pcWall, List<XYZ> myPoints)
        {
            Extrusion extrusionTemp = null;
            PCFModel dataModel = _viewModel.Settings;
            // Null unless IsSetLeftEdge is on and LeftEdge is positive.
            if (dataModel.IsSetLeftEdge)
            {
                int leftEdge = dataModel.LeftEdge;//左部边长；
                if (leftEdge > 0)
                {
                    List<XYZ> pointXYZs = new List<XYZ>();
                    // The rectangle is anchored at the leftmost X and at the lowest Y among points
                    // left of half the slab length. For a 3000 mm slab, that half is 1500 mm,
                    // about 4.92 ft. If no point lies left of it, Min throws.
                    double x = myPoints.Min(a => a.X);
                    double y = myPoints.Where(a => a.X < dataModel.OutSlabLength.MmToFeet() / 2).Min(a => a.Y);
                    XYZ bottomP1 = new XYZ(x, y, 0);
                    pointXYZs.Add(bottomP1);
                    // This is the same condition under which CreateSideGrooves may move a groove
                    // to the left line: a corner edge whose type is not Right.
                    if (dataModel.IsSetCornerEdge && dataModel.CornerTy != CornerType.Right)
                    {
                        // In the corner case the rectangle runs LeftEdge along −Y from the anchor
                        // and is insulation-thick along +X.
                        XYZ bottomP2 = bottomP1.Add(-XYZ.BasisY * leftEdge.MmToFeet());
                        XYZ bottomP3 = bottomP2.Add(XYZ.BasisX * dataModel.InsulationLayerThickness.MmToFeet());
                        XYZ bottomP4 = bottomP3.Add(XYZ.BasisY * leftEdge.MmToFeet());
                        pointXYZs.Add(bottomP2);
                        pointXYZs.Add(bottomP3);
                        pointXYZs.Add(bottomP4);
                        // P1 is appended again; the loop below skips the zero-length closing
                        // segment from P1 to itself, leaving four lines.
                        pointXYZs.Add(bottomP1);
                    }
                    else
                    {
                        // Otherwise the rectangle runs LeftEdge along −X from the anchor and is
                        // insulation-thick along +Y, closing back at P1 the same way.
                        XYZ bottomP2 = bottomP1.Add(-XYZ.BasisX * leftEdge.MmToFeet());
                        XYZ bottomP3 = bottomP2.Add(XYZ.BasisY * dataModel.InsulationLayerThickness.MmToFeet());
                        XYZ bottomP4 = bottomP3.Add(XYZ.BasisX * leftEdge.MmToFeet());
                        pointXYZs.Add(bottomP2);
                        pointXYZs.Add(bottomP3);
                        pointXYZs.Add(bottomP4);
                        pointXYZs.Add(bottomP1);
                    }
                    CurveArrArray curveArrArray = new CurveArrArray();
                    CurveArray curveArray = new CurveArray();
                    XYZ normal = XYZ.BasisZ;
                    SketchPlane familyDCSketchPlane = CommonUtils.CreateSketchPlane(familyDoc, normal, XYZ.Zero);//创建绘图平面；
                    List<Line> topLines = new List<Line>();
                    double offset = dataModel.OutSlabBottomOffset.MmToFeet();
                    // The rectangle is raised by the bottom offset and then joined with the same 1
                    // mm skip rule as the other strips.
                    for (int i = 0; i < pointXYZs.Count; i++)
                    {
                        if (i != pointXYZs.Count - 1)
                        {
                            XYZ startTemp = pointXYZs[i].Add(XYZ.BasisZ * offset);
                            XYZ endTemp = pointXYZs[i + 1].Add(XYZ.BasisZ * offset);
                            if (startTemp.DistanceTo(endTemp) < 1.0d / 304.8d)
                            {
                                continue;
                            }
                            topLines.Add(Line.CreateBound(startTemp, endTemp));
                        }
                        else
                        {
                            XYZ startTemp = pointXYZs[i].Add(XYZ.BasisZ * offset);
                            XYZ endTemp = pointXYZs[0].Add(XYZ.BasisZ * offset);
                            if (startTemp.DistanceTo(endTemp) < 1.0d / 304.8d)
                            {
                                continue;
                            }
                            topLines.Add(Line.CreateBound(startTemp, endTemp));
                        }
                    }
                    foreach (var item in topLines)
                    {
                        curveArray.Append(item);
                    }
                    curveArrArray.Append(curveArray);
                    // The side strip is extruded the full OutSlabHeight, whereas the top and
                    // bottom strips use their own edge sizes.
                    extrusionTemp = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, familyDCSketchPlane, dataModel.OutSlabHeight.MmToFeet());//沿着z轴方向生成拉伸体;
                }
            }
            return extrusionTemp;
        }

        /// <summary>
        /// 创建墙右边加厚；
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcWall"></param>
        /// <param name="myPoints"></param>
        /// <returns></returns>
        private Extrusion CreateRightEdgeExtrusion(Document familyDoc, PcWall pcWall, List<XYZ> myPoints)
        {
            Extrusion extrusionTemp = null;
            PCFModel dataModel = _viewModel.Settings;
            if (dataModel.IsSetRightEdge)
            {
                int rightEdge = dataModel.RightEdge;//右部边长；
                if (rightEdge > 0)
                {
                    List<XYZ> pointXYZs = new List<XYZ>();
                    // Mirror of the left anchor: the rightmost X and the lowest Y among points
                    // beyond half the slab length. Min throws when no point lies there.
                    double x = myPoints.Max(a => a.X);
                    double y = myPoints.Where(a => a.X > dataModel.OutSlabLength.MmToFeet() / 2).Min(a => a.Y);
                    XYZ bottomP1 = new XYZ(x, y, 0);
                    pointXYZs.Add(bottomP1);
                    // This matches the condition for a right-line groove in CreateSideGrooves: a
                    // corner edge whose type is not Left.
                    if (dataModel.IsSetCornerEdge && dataModel.CornerTy != CornerType.Left)
                    {
                        // In the corner case the rectangle runs RightEdge along −Y and is
                        // insulation-thick along −X, toward the slab.
                        XYZ bottomP2 = bottomP1.Add(-XYZ.BasisY * rightEdge.MmToFeet());
                        XYZ bottomP3 = bottomP2.Add(-XYZ.BasisX * dataModel.InsulationLayerThickness.MmToFeet());
                        XYZ bottomP4 = bottomP3.Add(XYZ.BasisY * rightEdge.MmToFeet());
                        pointXYZs.Add(bottomP2);
                        pointXYZs.Add(bottomP3);
                        pointXYZs.Add(bottomP4);
                        pointXYZs.Add(bottomP1);
                    }
                    else
                    {
                        // Otherwise it runs RightEdge along +X and is insulation-thick along +Y.
                        // P1 is repeated at the end, so the last segment is zero-length and
                        // skipped.
                        XYZ bottomP2 = bottomP1.Add(XYZ.BasisX * rightEdge.MmToFeet());
                        XYZ bottomP3 = bottomP2.Add(XYZ.BasisY * dataModel.InsulationLayerThickness.MmToFeet());
                        XYZ bottomP4 = bottomP3.Add(-XYZ.BasisX * rightEdge.MmToFeet());
                        pointXYZs.Add(bottomP2);
                        pointXYZs.Add(bottomP3);
                        pointXYZs.Add(bottomP4);
                        pointXYZs.Add(bottomP1);
                    }
                    CurveArrArray curveArrArray = new CurveArrArray();
                    CurveArray curveArray = new CurveArray();
                    XYZ normal = XYZ.BasisZ;
                    SketchPlane familyDCSketchPlane = CommonUtils.CreateSketchPlane(familyDoc, normal, XYZ.Zero);//创建绘图平面；
                    List<Line> topLines = new List<Line>();
                    double offset = dataModel.OutSlabBottomOffset.MmToFeet();
                    for (int i = 0; i < pointXYZs.Count; i++)
                    {
                        if (i != pointXYZs.Count - 1)
                        {
                            XYZ startTemp = pointXYZs[i].Add(XYZ.BasisZ * offset);
                            XYZ endTemp = pointXYZs[i + 1].Add(XYZ.BasisZ * offset);
                            if (startTemp.DistanceTo(endTemp) < 1.0d / 304.8d)
                            {
                                continue;
                            }
                            topLines.Add(Line.CreateBound(startTemp, endTemp));
                        }
                        else
                        {
                            XYZ startTemp = pointXYZs[i].Add(XYZ.BasisZ * offset);
                            XYZ endTemp = pointXYZs[0].Add(XYZ.BasisZ * offset);
                            if (startTemp.DistanceTo(endTemp) < 1.0d / 304.8d)
                            {
                                continue;
                            }
                            topLines.Add(Line.CreateBound(startTemp, endTemp));
                        }
                    }
                    foreach (var item in topLines)
                    {
                        curveArray.Append(item);
                    }
                    curveArrArray.Append(curveArray);
                    // Like the left strip, it is extruded the full slab height from the raised
                    // profile.
                    extrusionTemp = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, familyDCSketchPlane, dataModel.OutSlabHeight.MmToFeet());//沿着z轴方向生成拉伸体;
                }
            }
            return extrusionTemp;
        }
    }
}

/*
 * Places truss rebar family instances in an outer-slab family document, and builds the plan point
 * outlines of the outer slab and the insulation layer, all from the shared _viewModel.Settings
 * with millimetre values passed through MmToFeet. PutTrussRebar picks a face and a profile line
 * for each side and hands each pair to CreateTrussRebar, which sets out instances along the line
 * and appends them to one list shared by ref. GetOutSlabPoints and GetInsulationLayerPoints walk a
 * corner outline point by point, branching on IsSetCornerEdge and CornerTy, and return the points
 * in drawing order. CreateGrid packs an origin, offset, angle, shift and dash segments into a
 * FillGrid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCF.ViewModels;
using solraLor.XB.App.PCWall;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCF
{
    public partial class PCFCommand : BaseCommand
    {
        /// <summary>
        /// 组装钢筋桁架筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcWall"></param>
        /// <param name="trusssRebrFamily"></param>
        /// <param name="planarFaces"></param>
        /// <returns></returns>
        public List<FamilyInstance> PutTrussRebar(Document familyDoc, PCWall.PcWall pcWall, Family trusssRebrFamily,
            List<PlanarFace> planarFaces)
        {
            var pcfModel = _viewModel.Settings;
            //查找桁架筋实例
            var familySymbolList = trusssRebrFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a))
                .Cast<FamilySymbol>().ToList();
            // Only the first type of the family is used, and First throws if the family has none.
            // A symbol must be active before NewFamilyInstance can place it.
            var familySymbol = familySymbolList.First();
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }

            //外叶板轮廓线
            var yMaxLine = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().Y).First();
            // yMinLine is the profile whose center point has the smallest X, and xMaxLine is the
            // one with the largest X. The two corner blocks below use them.
            var yMinLine = pcWall.OutSlab.Profiles.OrderBy(a => a.CenterPoint().X).First();
            var xMaxLine = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().X).First();
            // Passed by ref to each CreateTrussRebar call, so instances from every side end up in
            // this one list.
            var instanceList = new List<FamilyInstance>();
            //左阳角处面
            if (pcfModel.IsSetCornerEdge)
            {
                // This side is skipped when CornerTy is Left, or when xMaxLine is shorter than
                // slab thickness plus bottom offset. For example, with 60 mm and 20 mm, a line
                // under 80 mm gets no rebar.
                if (pcfModel.CornerTy != CornerType.Left && xMaxLine.Length.CompareTo((pcfModel.OutSlabThickness + pcfModel.OutSlabBottomOffset).MmToFeet()) >= 0)
                {
                    // Of the faces facing +X, the one whose origin lies farthest from the model
                    // origin is used. First throws if no face faces +X.
                    var tempPlanarFaces1 = planarFaces.Where(a => a.FaceNormal.IsAlmostEqualTo(XYZ.BasisX))
                        .OrderByDescending(a => a.Origin.DistanceTo(XYZ.Zero)).ToList();
                    // Mark "0" makes CreateTrussRebar place a single instance at the middle of the
                    // line instead of a row.
                    CreateTrussRebar(familyDoc, familySymbol, tempPlanarFaces1.First(), xMaxLine,
                        pcfModel.OutSlabHeight, ref instanceList,"0");
                }

                //右阳角处面
                if (pcfModel.CornerTy != CornerType.Right &&
                    yMinLine.Length.CompareTo(pcfModel.OutSlabThickness.MmToFeet()) >= 0)
                {
                    // Mirrors the block above for faces facing -X, taking the one nearest the
                    // origin. Here the length test uses slab thickness alone.
                    var tempPlanarFaces3 = planarFaces.Where(a => a.FaceNormal.IsAlmostEqualTo(-XYZ.BasisX))
                        .OrderBy(a => a.Origin.DistanceTo(XYZ.Zero)).ToList();
                    CreateTrussRebar(familyDoc, familySymbol, tempPlanarFaces3.First(), yMinLine,
                        pcfModel.OutSlabHeight, ref instanceList,"0");
                }
            }

            //正面 
            var tempPlanarFace = planarFaces.GetFace(XYZ.BasisY);
            // The default mark "1" lays a row of instances at 600 mm spacing along yMaxLine.
            CreateTrussRebar(familyDoc, familySymbol, tempPlanarFace, yMaxLine, pcfModel.OutSlabHeight, ref instanceList);

            return instanceList;
        }

        /// <summary>
        /// 创建钢筋桁架筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="familySymbol"></param>
        /// <param name="planarFace"></param>
        /// <param name="tempLine"></param>
        /// <param name="outSlabHeight"></param>
        /// <param name="instanceList"></param>
        /// <param name="mark"></param>
        private void CreateTrussRebar(Document familyDoc, FamilySymbol familySymbol, PlanarFace planarFace, Line tempLine,
            int outSlabHeight, ref List<FamilyInstance> instanceList,string mark = "1")
        {
            // These spacings, bar diameters and the 10 mm cover are fixed here, not read from
            // settings. The diameters are halved into radius parameters below.
            var startDis = 300; //距离端部300
            var spaceDis = 600; //布设间距600
            var mainSteelDia = 12; //主筋直径
            var bottomSteelDia = 8; //底筋直径
            var sidebarSteelDia = 6; //边筋直径
            var mainSteelWidth = 80; //主筋心间距
            var mainSteelHeight = 75; //主筋心间距
            var protectiveDis = 10; //保护层厚度 外叶板表面距钢筋桁架
            // Used only as the value of the family's offset parameter, not for the insertion
            // point.
            var insulatiolayerthickness = _viewModel.Settings.ProtectiveLayerThickness;

            //偏移
            double offset = insulatiolayerthickness;
            //插入点
            var tempPt = tempLine.GetEndPoint(0);
            // The row starts 300 mm along the line from its start point and is lifted by the 10 mm
            // cover in Z.
            var insertPt = tempPt.Add(tempLine.Direction * startDis.MmToFeet());
            insertPt = insertPt.Add(XYZ.BasisZ * protectiveDis.MmToFeet());
            //桁架筋数量
            var tempLen = tempLine.Length.FeetToMm(2);
            // The loop below runs for i = 0 up to this value. For a 2000 mm line, (2000 - 300) /
            // 600 is about 2.83, so instances land at 300, 900 and 1500 mm. A line under 300 mm
            // gives a negative count and no instances.
            var tempCount = (tempLen - startDis) / spaceDis;
            if (mark != "1")
            {
                // Any mark other than "1" puts the single start point at the line's midpoint.
                insertPt = tempPt.Add(tempLine.Direction * (tempLine.Length /2));
                insertPt = insertPt.Add(XYZ.BasisZ * protectiveDis.MmToFeet());

                // With a zero count the loop runs once, giving exactly one instance.
                tempCount = 0;
            }
            // The rebar line height is the slab height less the cover at top and bottom. For
            // example, 60 - 2 × 10 = 40 mm, which becomes 30 mm if a 10 mm top rabbet is set.
            double tempLenHeight = outSlabHeight - 2 * protectiveDis;
            if (_viewModel.Settings.IsSetTopRabbet)
            {
                tempLenHeight -= _viewModel.Settings.TopRabbetDepth;
            }
            for (int i = 0; i <= tempCount; i++)
            {
                // Each step moves i × 600 mm along the line's direction from the start point.
                var tempInsertPt = insertPt.Add(tempLine.Direction * i * spaceDis.MmToFeet());
                var tempEndPt = tempInsertPt.Add(XYZ.BasisZ * tempLenHeight.MmToFeet());
                var tempTrussRebarLine = Line.CreateBound(tempInsertPt, tempEndPt);
                //放置桁架筋实例
                var familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace, tempTrussRebarLine, familySymbol);
                var offsetParameter = familyInstance.LookupParameter("偏移量");
                if (offsetParameter == null)
                {
                    //这里有多个版本，有的没有对应参数，所以要兼容一下
                    offsetParameter = familyInstance.LookupParameter("偏移");
                }

                // The family needs one of the two parameter names. The value set is the protective
                // layer thickness converted to feet.
                offsetParameter.Set(offset.MmToFeet());
                // Dividing by 2d keeps the halving in floating point, so the 12 mm bar gets a 6 mm
                // radius.
                familyInstance.LookupParameter("面筋半径").Set((mainSteelDia / 2d).MmToFeet());
                familyInstance.LookupParameter("底筋半径").Set((bottomSteelDia / 2d).MmToFeet());
                familyInstance.LookupParameter("侧筋半径").Set((sidebarSteelDia / 2d).MmToFeet());
                // The 80 mm overall width and 75 mm overall height of the truss are set as fixed
                // values.
                familyInstance.LookupParameter("桁架筋总宽").Set(mainSteelWidth.MmToFeet());
                familyInstance.LookupParameter("桁架筋总高").Set(mainSteelHeight.MmToFeet());
                //修复现版本镜像后翻转的问题，将工作平面翻转
                familyInstance.IsWorkPlaneFlipped = true;
                // Appending to the caller's list gathers instances from every face into one
                // result.
                instanceList.Add(familyInstance);
            }
        }

        /// <summary>
        /// Copies the params segments into a List because SetSegments takes a list. With no
        /// segments, SetSegments gets an empty list.
        /// </summary>
        FillGrid CreateGrid(UV origin, double offset, double angle, double shift, params double[] segments)
        {
            FillGrid g = new FillGrid();
            g.Origin = origin;
            g.Offset = offset;
            g.Angle = angle;
            g.Shift = shift;
            List<double> lines = new List<double>();
            foreach (double s in segments)
            {
                lines.Add(s);
            }

            g.SetSegments(lines);
            return g;
        }

        /// <summary>
        /// 获取外叶墙点
        /// </summary>
        /// <returns></returns>
        List<XYZ> GetOutSlabPoints(PCWall.PcWall pcWall)
        {
            // pt1 lies at X = -DisToInnerSlabLeft, on the outer face of the outer slab. For
            // example, with a 200 mm wall, 50 mm insulation and a 60 mm slab, Y = 310 mm.
            var pts = new List<XYZ>();
            var pcfModel = _viewModel.Settings;
            //右上角点
            var pt1 = XYZ.Zero.Add(-XYZ.BasisX * pcfModel.DisToInnerSlabLeft.MmToFeet());
            pt1 = pt1.Add(XYZ.BasisY * (pcWall.Width + pcfModel.InsulationLayerThickness + pcfModel.OutSlabThickness)
                .MmToFeet());
            //如果有阳角
            pts.Add(pt1);
            if (pcfModel.IsSetCornerEdge)
            {
                // For the left corner, the outline drops LeftCornerLength, steps in by the slab
                // thickness, then rises LeftCornerLength - thickness. With 400 and 60, it goes
                // down to Y = -90, across to X = 60 and back up to Y = 250, the slab's inner face.
                if (pcfModel.CornerTy != CornerType.Right)
                {
                    //左阳角
                    var pt1_1 = pt1.Add(-XYZ.BasisY * pcfModel.LeftCornerLength.MmToFeet());
                    var pt1_3 = pt1_1.Add(XYZ.BasisX * (pcfModel.OutSlabThickness).MmToFeet());
                    var pt1_4 = pt1_3.Add(XYZ.BasisY * (pcfModel.LeftCornerLength - pcfModel.OutSlabThickness).MmToFeet());
                    pts.Add(pt1_1);
                    pts.Add(pt1_3);
                    pts.Add(pt1_4);
                }
                else
                {
                    // For a Right corner type, the outline only drops one slab thickness and steps
                    // across it.
                    var pt1_1 = pt1.Add(-XYZ.BasisY * pcfModel.OutSlabThickness.MmToFeet());
                    var pt1_2 = pt1_1.Add(XYZ.BasisX * (pcfModel.OutSlabThickness).MmToFeet());
                    pts.Add(pt1_1);
                    pts.Add(pt1_2);
                }

                // Adding length - thickness to the last X, which is already one thickness in,
                // brings pt2 to X = OutSlabLength from pt1.
                var tempPt = pts.Last();
                //右边下角点
                var pt2 = tempPt.Add(XYZ.BasisX * (pcfModel.OutSlabLength - pcfModel.OutSlabThickness).MmToFeet());
                //如果有阴角
                if (pcfModel.CornerTy != CornerType.Left)
                {
                    //右阴角
                    var pt2_2 = pt2.Add(-XYZ.BasisX * (pcfModel.OutSlabThickness).MmToFeet());
                    // The right corner goes back one thickness, down RightCornerLength -
                    // thickness, across one thickness, then up RightCornerLength. That ends one
                    // thickness above the inner face, back on the outer face at Y = 310 in the
                    // example.
                    var pt2_4 = pt2_2.Add(-XYZ.BasisY * (pcfModel.RightCornerLength - pcfModel.OutSlabThickness).MmToFeet());
                    var pt2_5 = pt2_4.Add(XYZ.BasisX * (pcfModel.OutSlabThickness).MmToFeet());
                    var pt2_6 = pt2_5.Add(XYZ.BasisY * (pcfModel.RightCornerLength).MmToFeet());
                    pts.Add(pt2_2);
                    pts.Add(pt2_4);
                    pts.Add(pt2_5);
                    pts.Add(pt2_6);
                }
                else
                {
                    // Without a right corner, pt2 and the point one thickness above it close the
                    // right end.
                    var pt2_1 = pt2.Add(XYZ.BasisY * (pcfModel.OutSlabThickness).MmToFeet());
                    pts.Add(pt2);
                    pts.Add(pt2_1);
                }

                // Repeating pt1 closes the outline.
                pts.Add(pt1);
            }
            else
            {
                //左下角点
                var pt2 = pt1.Add(-XYZ.BasisY * pcfModel.OutSlabThickness.MmToFeet());
                //右下角点
                var pt3 = pt2.Add(XYZ.BasisX * pcfModel.OutSlabLength.MmToFeet());
                //右上角点
                var pt4 = pt3.Add(XYZ.BasisY * pcfModel.OutSlabThickness.MmToFeet());
                // pt5 returns exactly to pt1, so the list is a closed OutSlabLength × thickness
                // rectangle.
                var pt5 = pt4.Add(-XYZ.BasisX * pcfModel.OutSlabLength.MmToFeet());
                pts.Add(pt2);
                pts.Add(pt3);
                pts.Add(pt4);
                pts.Add(pt5);
            }

            return pts;
        }

        /// <summary>
        /// 获取保温层点
        /// </summary>
        /// <returns></returns>
        List<XYZ> GetInsulationLayerPoints(PCWall.PcWall pcWall)
        {
            var pts = new List<XYZ>();
            var pcfModel = _viewModel.Settings;
            var leftEdge = 0;
            var rightEdge = 0;
            // An edge is used only when its flag is set, as the edge seals are made; a value kept
            // with the flag off does not apply.
            if (pcfModel.IsSetLeftEdge && pcfModel.LeftEdge > 0)
            {
                leftEdge = pcfModel.LeftEdge;
            }

            if (pcfModel.IsSetRightEdge && pcfModel.RightEdge > 0)
            {
                rightEdge = pcfModel.RightEdge;
            }

            //左上角点
            var pt1 = XYZ.Zero.Add(XYZ.BasisY * (pcWall.Width + pcfModel.InsulationLayerThickness).MmToFeet());
            // pt1 lies on the outer side of the insulation at Y = width + insulation. Only the
            // branch without corners uses it.
            pt1 = pt1.Add(-XYZ.BasisX * pcfModel.DisToInnerSlabLeft.MmToFeet());
            //如果有阳角
            if (pcfModel.IsSetCornerEdge)
            {
                // pt3 sits on the inner side of the insulation at Y = wall width, starting
                // leftEdge in from the slab's left end.
                var pt3 = new XYZ((leftEdge - pcfModel.DisToInnerSlabLeft).MmToFeet(),
                    pcWall.Width.MmToFeet(), 0);
                if (pcfModel.CornerTy != CornerType.Right)
                {
                    // With a left corner, the insulation starts inside the slab thickness instead,
                    // at X = thickness - DisToInnerSlabLeft.
                    pt3 = new XYZ((pcfModel.OutSlabThickness - pcfModel.DisToInnerSlabLeft).MmToFeet(), pt3.Y, 0);
                        // The insulation leg runs down the corner by LeftCornerLength less slab
                        // thickness, insulation thickness and left edge. For example, 400 - 60 -
                        // 50 - 0 = 290 mm; pt4 to pt6 go down, across one insulation thickness and
                        // back up.
                        var lengthH = (pcfModel.LeftCornerLength - pcfModel.OutSlabThickness -  pcfModel.InsulationLayerThickness-leftEdge);
                    var pt4 = new XYZ(pt3.X, pt3.Y - lengthH.MmToFeet(), 0);
                    var pt5 = new XYZ(pt4.X + pcfModel.InsulationLayerThickness.MmToFeet(),
                        pt4.Y, 0);
                    var pt6 = new XYZ(pt5.X, pt5.Y + lengthH.MmToFeet(), 0);
                    pts.Add(pt3);
                    pts.Add(pt4);
                    pts.Add(pt5);
                    pts.Add(pt6);
                }
                else
                {
                    pts.Add(pt3);
                }

                var tempPt = pts.Last();
                //右边下角点
                var pt7 = new XYZ(pcfModel.OutSlabLength.MmToFeet() - pcfModel.DisToInnerSlabLeft.MmToFeet() - rightEdge.MmToFeet() ,
                    tempPt.Y, 0);
                //如果有阴角
                if (pcfModel.CornerTy != CornerType.Left)
                {
                    // With a right corner, the top run stops one slab thickness plus one
                    // insulation thickness before the slab end.
                    pt7 = new XYZ(pcfModel.OutSlabLength.MmToFeet() - pcfModel.DisToInnerSlabLeft.MmToFeet() -
                                  pcfModel.OutSlabThickness.MmToFeet() - pcfModel.InsulationLayerThickness.MmToFeet(),
                        tempPt.Y, 0);
                    // The right leg follows the same rule as the left, using RightCornerLength and
                    // rightEdge.
                    var lengthH = (pcfModel.RightCornerLength - pcfModel.OutSlabThickness - pcfModel.InsulationLayerThickness-rightEdge);
                    var pt8 = new XYZ(pt7.X, pt7.Y - lengthH.MmToFeet(), 0);
                    var pt9 = new XYZ(pt8.X + pcfModel.InsulationLayerThickness.MmToFeet(),
                        pt8.Y, 0);
                    var pt10 = new XYZ(pt9.X, pt9.Y + lengthH.MmToFeet(), 0);
                    pts.Add(pt7);
                    pts.Add(pt8);
                    pts.Add(pt9);
                    pts.Add(pt10);
                }
                else
                {
                    pts.Add(pt7);
                }

                tempPt = pts.Last();
                // pt14 rises one insulation thickness from the last point, and pt15 returns to
                // pt3's X at that height. The list therefore ends above its first point rather
                // than on it.
                var pt14 = new XYZ(tempPt.X, tempPt.Y + pcfModel.InsulationLayerThickness.MmToFeet(), 0);
                var pt15 = new XYZ(pt3.X, pt14.Y, 0);
                pts.Add(pt14);
                pts.Add(pt15);
            }
            else
            {
                // The insulation is shortened by both edges. For example, 3000 - (20 + 30) = 2950
                // mm, and pt1 moves 20 mm right before the rectangle is traced.
                var width = pcfModel.OutSlabLength - (leftEdge+rightEdge);
                if (leftEdge > 0)
                {
                    pt1 = pt1.Add(XYZ.BasisX * leftEdge.MmToFeet());
                }
                //右下点
                var pt2 = pt1.Add(-XYZ.BasisY * pcfModel.InsulationLayerThickness.MmToFeet());
                //右上点
                var pt3 = pt2.Add(XYZ.BasisX * width.MmToFeet());
                //左上点
                var pt4 = pt3.Add(XYZ.BasisY * pcfModel.InsulationLayerThickness.MmToFeet());
                //闭合线
                pts.Add(pt1);
                pts.Add(pt2);
                pts.Add(pt3);
                pts.Add(pt4);
                // Adding pt1 again closes the rectangle.
                pts.Add(pt1);
            }

            return pts;
        }
    }
}

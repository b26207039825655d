/*
 * Places vertical rebar family instances in a Revit family document for a precast wall with a
 * window, and records each bar in the wall's rebar lists. Both methods follow the same path. They
 * compute bar centre lines in millimetres and convert them to feet, find or create the
 * "VRebarMaterial" material and a named family type, and activate that type. They then place one
 * instance per line on a first face, then a second set with Y reflected about half the wall width.
 * Start points of the first set are appended to the shared _horizontal_U_Rebar_Positions field,
 * and every bar is also added to pcqtcWall as a StraightRebar or ComplexShapeRebar.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily
{
    public partial class PCQTCWallCommand : Base.BaseCommand
    {
        /// <summary>
        ///     竖直分布筋创建
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        void CreateVerticalDistributionRebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, DB.PC.PCQTCWall pcqtcWall)
        {
            #region 竖直分布筋

            //拉接筋直径
            var pullRebarDiameter = 8;
            var verticalRebarDiameter = _pcqtcDataModel.WindowDistributionRebarDiameter;
            // Bars after the first are spaced 200 mm apart along X.
            var horizontalSpace = 200;
            //高度方向
            var deep = pcqtcWall.LevelHeight - pcqtcWall.BeamHeight - _pcqtcDataModel.WindowDistanceToBeamBottom - _pcqtcDataModel.WindowHeight - pcqtcWall.BottomOffset - 2 * pcqtcWall.ProtectiveLayerThickness + _pcqtcDataModel.BeamOverLevelHeight;

            // Start point: X begins at the left side length, Y is one cover plus one and a half
            // bar diameters in from the face, and Z is one cover above the data model's bottom
            // offset.
            var point = XYZ.Zero.Add(XYZ.BasisX * _pcqtcDataModel.LeftSideLength.MmToFeet());
            point = point.Add(XYZ.BasisY * (pcqtcWall.ProtectiveLayerThickness + 3 * verticalRebarDiameter / 2).MmToFeet());
            point = point.Add(XYZ.BasisZ * (pcqtcWall.ProtectiveLayerThickness + _pcqtcDataModel.BottomOffset).MmToFeet());
            // With no left window offset, the start is stepped in by cover plus 1.5 diameters;
            // otherwise it moves to the window's left distance less cover, the 8 mm tie bar and
            // half a bar diameter.
            if (_pcqtcDataModel.WindowDistanceToLeft <= 0)
            {
                point = point.Add(XYZ.BasisX * (pcqtcWall.ProtectiveLayerThickness + 3 * verticalRebarDiameter / 2.0).MmToFeet());
            }
            else
            {
                point = point.Add(XYZ.BasisX * (_pcqtcDataModel.WindowDistanceToLeft - pcqtcWall.ProtectiveLayerThickness - pullRebarDiameter - verticalRebarDiameter / 2).MmToFeet());
            }
            var endPoint = point.Add(XYZ.BasisZ * deep.MmToFeet());
            var lines = new List<Line>();
            var verticalDistributionLine = Line.CreateBound(point, endPoint);
            // The bar at the start point itself is kept only when the window has no left offset;
            // otherwise every bar comes from the loop below, starting one spacing to the right.
            if (_pcqtcDataModel.WindowDistanceToLeft <= 0)
            {
                lines.Add(verticalDistributionLine);
            }

            // Width spanned by the bars is the window width plus cover, tie bar and half a bar
            // diameter on each side. Example: a width of 1000 mm gives count 5 and bars at 200,
            // 400, 600, 800 and 1000 mm from the start point.
            var width = _pcqtcDataModel.WindowWidth + 2 * pcqtcWall.ProtectiveLayerThickness + 2 * pullRebarDiameter + verticalRebarDiameter;
            var count = width / horizontalSpace;
            for (int i = 1; i < (count + 1); i++)
            {
                var p1 = point.Add(XYZ.BasisX * i * horizontalSpace.MmToFeet());
                var p2 = endPoint.Add(XYZ.BasisX * i * horizontalSpace.MmToFeet());
                var line = Line.CreateBound(p1, p2);
                lines.Add(line);
            }
            // The material is reused by name so repeated calls don't duplicate it; when absent,
            // the document's first material is duplicated and coloured, and First throws if the
            // document has no materials.
            var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var material = materials.Where(a => a.Name == "VRebarMaterial").FirstOrDefault();
            if (material == null)
            {
                material = materials.First().Duplicate("VRebarMaterial");
                var color = new Color(127, 255, 159);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            // The bar type is looked up by name or duplicated from the family's first type, and it
            // must be active before NewFamilyInstance can place it.
            var familySymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var familySymbol = familySymbols.Where(a => a.Name == "竖直分布筋").FirstOrDefault();
            if (familySymbol == null)
            {
                familySymbol = familySymbols.First().Duplicate("竖直分布筋") as FamilySymbol;
            }
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }
            foreach (var line in lines)
            {
                // The instance sits at the line midpoint with half the line length on each side,
                // so it spans exactly from start to end point.
                var rebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, line.CenterPoint(), line.Direction, familySymbol);
                rebarInstance.LookupParameter("钢筋半径").Set((verticalRebarDiameter / 2).MmToFeet());
                rebarInstance.LookupParameter("左侧长度").Set(line.Length / 2);
                rebarInstance.LookupParameter("右侧长度").Set(line.Length / 2);
                rebarInstance.LookupParameter("左侧弯钩").Set(0);
                rebarInstance.LookupParameter("右侧弯钩").Set(0);
                rebarInstance.LookupParameter("材质").Set(material.Id);
                // Only first-side bars add their start point to _horizontal_U_Rebar_Positions; the
                // mirrored loop below adds none.
                _horizontal_U_Rebar_Positions.Add(line.GetEndPoint(0));

                // The data record gets zero-angle hooks five diameters long, while the placed
                // instance has both hook parameters set to 0.
                var startHook = new DB.Hook
                {
                    Angle = 0,
                    Length = verticalRebarDiameter * 5,
                    Radius = 16
                };
                var endHook = new DB.Hook
                {
                    Angle = 0,
                    Length = verticalRebarDiameter * 5,
                    Radius = 16
                };
                // The length is converted from feet back to millimetres, and ID links the record
                // to the placed element.
                var sb = new DB.StraightRebar
                {
                    Diameter = verticalRebarDiameter,
                    ID = rebarInstance.Id.IntegerValue.ToString(),
                    Length = line.Length.FeetToMm(2),
                    Name = "竖直分布筋",
                    RebarType = DB.RebarType.Distribtue_BarsVertical,
                    Center = line.CenterPoint(),
                    Normal = line.Direction,
                    StartHook = startHook,
                    EndHook = endHook,
                };
                pcqtcWall.StraightRebars.Add(sb);
            }
            foreach (var line in lines)
            {
                var center = line.CenterPoint();
                // Mirrors the bar across the wall thickness, so Y becomes Width minus Y: in a 200
                // mm wall, a bar at Y = 27 mm moves to Y = 173 mm. Direction and length are
                // unchanged.
                center = center.Add(XYZ.BasisY * (pcqtcWall.Width.MmToFeet() - 2 * center.Y));

                // The mirrored bars are hosted on the same face reference as the first set.
                var rebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, center, line.Direction, familySymbol);
                rebarInstance.LookupParameter("钢筋半径").Set((verticalRebarDiameter / 2).MmToFeet());
                rebarInstance.LookupParameter("左侧长度").Set(line.Length / 2);
                rebarInstance.LookupParameter("右侧长度").Set(line.Length / 2);
                rebarInstance.LookupParameter("左侧弯钩").Set(0);
                rebarInstance.LookupParameter("右侧弯钩").Set(0);
                rebarInstance.LookupParameter("材质").Set(material.Id);

                var startHook = new DB.Hook
                {
                    Angle = 0,
                    Length = verticalRebarDiameter * 5,
                    Radius = 16
                };
                var endHook = new DB.Hook
                {
                    Angle = 0,
                    Length = verticalRebarDiameter * 5,
                    Radius = 16
                };
                var sb = new DB.StraightRebar
                {
                    Diameter = verticalRebarDiameter,
                    ID = rebarInstance.Id.IntegerValue.ToString(),
                    Length = line.Length.FeetToMm(2),
                    Name = "竖直分布筋",
                    RebarType = DB.RebarType.Distribtue_BarsVertical,
                    Center = center,
                    Normal = line.Direction,
                    StartHook = startHook,
                    EndHook = endHook,
                };
                pcqtcWall.StraightRebars.Add(sb);
            }

            #endregion
        }


        /// <summary>
        ///     创建窗边竖向筋
        /// </summary>
        void CreateVerticalRebars(Document familyDoc, Family vRebarFamily,
            PlanarFace planarFace1, PlanarFace planarFace2,
            DB.PC.PCQTCWall pcqtcWall, XYZ origin, int stirrupDiameter,
            int windowDistanceToDide)
        {
            // No bars are made when the window has no distance to the side.
            if (windowDistanceToDide <= 0)
            {
                return;
            }

            #region 窗边竖向筋
            var diameter = _pcqtcDataModel.WindowSideVRebarDiameter;

            var lines = new List<Line>();

            // The first bar sits at origin X plus stirrup and half a bar, inset in Y by cover,
            // stirrup and half a bar, and runs the wall's total height less cover at both ends.
            var p1 = new XYZ(origin.X, 0, (pcqtcWall.ProtectiveLayerThickness + pcqtcWall.BottomOffset).MmToFeet());
            p1 = p1.Add(XYZ.BasisX * (stirrupDiameter + diameter / 2.0).MmToFeet());
            p1 = p1.Add(XYZ.BasisY * (pcqtcWall.ProtectiveLayerThickness + stirrupDiameter + diameter / 2.0).MmToFeet());
            var p2 = p1.Add(XYZ.BasisZ * (pcqtcWall.TotalHeight - 2 * pcqtcWall.ProtectiveLayerThickness).MmToFeet());

            var line = Line.CreateBound(p1, p2);
            lines.Add(line);

            var count = 2;
            // wWidth is the centre-to-centre distance from the first to the last bar: the strip
            // less cover and stirrup on each side and one bar diameter.
            var wWidth = windowDistanceToDide - 2 * (pcqtcWall.ProtectiveLayerThickness + stirrupDiameter) - diameter;

            // Strips up to 200 mm get one extra bar at wWidth, so two bars in total. The diameter
            // is switched to 12 only after wWidth is computed, so the switch affects only the
            // anchorage length and the instance and record values below.
            if (windowDistanceToDide <= 200)
            {
                diameter = 12;
                var x = wWidth;
                for (int i = 1; i < (count); i++)
                {
                    var pt1 = p1.Add(XYZ.BasisX * i * x.MmToFeet());
                    var pt2 = p2.Add(XYZ.BasisX * i * x.MmToFeet());
                    var ptLine = Line.CreateBound(pt1, pt2);
                    lines.Add(ptLine);
                }
            }
            else
            {
                // Wider strips use 250 mm spacing, or 200 mm when the strip exceeds 600 mm.
                var space = 250;
                if (windowDistanceToDide > 600)
                {
                    space = 200;
                }
                count = wWidth / space;
                for (int i = 1; i < (count + 1); i++)
                {
                    var pt1 = p1.Add(XYZ.BasisX * i * space.MmToFeet());
                    var pt2 = p2.Add(XYZ.BasisX * i * space.MmToFeet());
                    var ptLine = Line.CreateBound(pt1, pt2);
                    lines.Add(ptLine);
                }
                // With integer millimetre values the last bar always lands at wWidth. A remainder
                // of 150 mm or more adds a bar; a smaller one shifts the last spaced bar over.
                // Example: strip 470, cover 15, stirrup 8, diameter 12 give wWidth 412, one bar at
                // 250 and remainder 162, so a bar is added at 412.
                var covReduce = wWidth % space;
                if (covReduce >= 150)
                {
                    var pt1 = lines.Last().GetEndPoint(0).Add(XYZ.BasisX * covReduce.MmToFeet());
                    var pt2 = lines.Last().GetEndPoint(1).Add(XYZ.BasisX * covReduce.MmToFeet());
                    var ptLine = Line.CreateBound(pt1, pt2);
                    lines.Add(ptLine);
                }
                else
                {
                    var oldLine = lines.Last();
                    var pt1 = oldLine.GetEndPoint(0).Add(XYZ.BasisX * covReduce.MmToFeet());
                    var pt2 = oldLine.GetEndPoint(1).Add(XYZ.BasisX * covReduce.MmToFeet());
                    var ptLine = Line.CreateBound(pt1, pt2);

                    lines.Remove(oldLine);
                    lines.Add(ptLine);
                }
            }

            // Same find-or-duplicate material step as the distribution bars, so both methods share
            // one VRebarMaterial.
            var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var material = materials.Where(a => a.Name == "VRebarMaterial").FirstOrDefault();
            if (material == null)
            {
                material = materials.First().Duplicate("VRebarMaterial");
                var color = new Color(127, 255, 159);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }

            // Same type lookup and activation as for the distribution bars, under this bar's own
            // type name.
            var familySymbols = vRebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var familySymbol = familySymbols.Where(a => a.Name == "窗边竖向筋").FirstOrDefault();
            if (familySymbol == null)
            {
                familySymbol = familySymbols.First().Duplicate("窗边竖向筋") as FamilySymbol;
            }
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }


            var legSpace = 20;//主筋水平向一侧长
            var legDeep = 40;//主筋垂直向端头长
            // topRebarToPoint is the height of the lower straight leg from the bar start up to the
            // crank; the crank itself rises legDeep * 6 = 240 mm.
            var topRebarToPoint = (pcqtcWall.LevelHeight - _pcqtcDataModel.BeamHeight - legSpace - _pcqtcDataModel.BottomOffset - pcqtcWall.ProtectiveLayerThickness - legDeep * 6 + _pcqtcDataModel.BeamOverLevelHeight);//距离预制墙板底部
            // The anchorage length la depends on concrete grade, rebar grade and the possibly
            // overridden diameter, and it caps the upper leg.
            var la = AnchorageLengthUtils.GetRebarOfLa(pcqtcWall.ConcreteGrade.ToString(), pcqtcWall.RebarGrade.ToString(), diameter);
            foreach (var l in lines)
            {
                var pt1 = l.GetEndPoint(0);
                var pt2 = l.GetEndPoint(1);
                // length is the part of the bar above the crank; when it exceeds la, the top point
                // is lowered by the excess.
                var length = l.Length.FeetToMm(2) - topRebarToPoint - legDeep * 6;
                if (length > la)
                {
                    pt2 = pt2.Add(-XYZ.BasisZ * (length - la).MmToFeet());
                    length = la;
                }
                else
                {
                    // The rabbet depth is taken off only when the length was not capped at la. A
                    // capped bar keeps la, with its top point lowered to match.
                    if (_pcqtcDataModel.RabbetCategory != ViewModels.RabbetCategory.None)
                    {
                        length -= _pcqtcDataModel.RabbetDepth;
                        pt2 = pt2.Add(-XYZ.BasisZ * _pcqtcDataModel.RabbetDepth.MmToFeet());
                    }
                }
                // Bent shape: l1 rises topRebarToPoint, l2 cranks 40 mm in +Y over a 240 mm rise
                // (a 1 in 6 slope), and l3 runs vertically to the possibly lowered top point.
                var legPt1 = pt1.Add(XYZ.BasisZ * topRebarToPoint.MmToFeet());
                var legPt2 = legPt1.Add(XYZ.BasisY * legDeep.MmToFeet());
                legPt2 = legPt2.Add(XYZ.BasisZ * (legDeep * 6).MmToFeet());
                var legPt3 = pt2.Add(XYZ.BasisY * legDeep.MmToFeet());

                var l1 = Line.CreateBound(pt1, legPt1);
                var l2 = Line.CreateBound(legPt1, legPt2);
                var l3 = Line.CreateBound(legPt2, legPt3);

                // Instance parameters carry the same geometry in feet: the upper leg length, the
                // 40 mm crank offset (40 / 304.8) and the lower leg height.
                var rebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace1.Reference, pt1, l.Direction, familySymbol);
                rebarInstance.LookupParameter("钢筋直径").Set(diameter.MmToFeet());
                rebarInstance.LookupParameter("右侧长度").Set(length.MmToFeet());
                rebarInstance.LookupParameter("上翻高度").Set(40 / 304.8);
                rebarInstance.LookupParameter("水平段长度").Set(topRebarToPoint.MmToFeet());
                rebarInstance.LookupParameter("材质").Set(material.Id);
                _horizontal_U_Rebar_Positions.Add(pt1);

                // The record length is the sum of the three segments in millimetres; for the 40 by
                // 240 mm crank, l2 is about 243.3 mm.
                var cr = new DB.Rebar.ComplexShapeRebar
                {
                    Diameter = diameter,
                    ID = rebarInstance.Id.IntegerValue.ToString(),
                    Length = l1.Length.FeetToMm(2) + l2.Length.FeetToMm(2) + l3.Length.FeetToMm(2),
                    Name = "窗边竖向筋",
                    Location = pt1,
                    RebarType = pcqtcWall.RebarGrade,
                    RebarLines = new List<Line>()
                };
                cr.RebarLines.Add(l1);
                cr.RebarLines.Add(l2);
                cr.RebarLines.Add(l3);
                pcqtcWall.ComplexShapeRebars.Add(cr);
            }

            foreach (var l in lines)
            {
                var pt1 = l.GetEndPoint(0);
                var pt2 = l.GetEndPoint(1);
                // Reflects the start point across the wall's mid-thickness, as for the
                // distribution bars.
                var center = pt1.Add(XYZ.BasisY * (pcqtcWall.Width.MmToFeet() - 2 * pt1.Y));

                // Same capping at la and rabbet deduction as on the first side.
                var length = l.Length.FeetToMm(2) - topRebarToPoint - legDeep * 6;
                if (length > la)
                {
                    pt2 = pt2.Add(-XYZ.BasisZ * (length - la).MmToFeet());
                    length = la;
                }
                else
                {
                    if (_pcqtcDataModel.RabbetCategory != ViewModels.RabbetCategory.None)
                    {
                        length -= _pcqtcDataModel.RabbetDepth;
                        pt2 = pt2.Add(-XYZ.BasisZ * _pcqtcDataModel.RabbetDepth.MmToFeet());
                    }
                }

                var legPt1 = center.Add(XYZ.BasisZ * topRebarToPoint.MmToFeet());
                // On the far side the crank goes in -Y, toward the wall's interior.
                var legPt2 = legPt1.Add(-XYZ.BasisY * legDeep.MmToFeet());
                legPt2 = legPt2.Add(XYZ.BasisZ * (legDeep * 6).MmToFeet());
                // pt2 still has the first-side Y, so this shift puts it at the mirrored Y less 40
                // mm, in line with legPt2.
                var legPt3 = pt2.Add(XYZ.BasisY * (pcqtcWall.Width.MmToFeet() - 2 * pt1.Y - legDeep.MmToFeet()));

                var l1 = Line.CreateBound(center, legPt1);
                var l2 = Line.CreateBound(legPt1, legPt2);
                var l3 = Line.CreateBound(legPt2, legPt3);

                // Far-side bars are hosted on the second face and record no positions in
                // _horizontal_U_Rebar_Positions.
                var rebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace2.Reference, center, l.Direction, familySymbol);
                rebarInstance.LookupParameter("钢筋直径").Set(diameter.MmToFeet());
                rebarInstance.LookupParameter("右侧长度").Set(length.MmToFeet());
                rebarInstance.LookupParameter("上翻高度").Set(40 / 304.8);
                rebarInstance.LookupParameter("水平段长度").Set(topRebarToPoint.MmToFeet());
                rebarInstance.LookupParameter("材质").Set(material.Id);

                var cr = new DB.Rebar.ComplexShapeRebar
                {
                    Diameter = diameter,
                    ID = rebarInstance.Id.IntegerValue.ToString(),
                    Length = l1.Length.FeetToMm(2) + l2.Length.FeetToMm(2) + l3.Length.FeetToMm(2),
                    Name = "窗边竖向筋",
                    RebarType = pcqtcWall.RebarGrade,
                    Location = center,
                    RebarLines = new List<Line>()
                };
                cr.RebarLines.Add(l1);
                cr.RebarLines.Add(l2);
                cr.RebarLines.Add(l3);
                pcqtcWall.ComplexShapeRebars.Add(cr);
            }

            #endregion
        }
    }
}

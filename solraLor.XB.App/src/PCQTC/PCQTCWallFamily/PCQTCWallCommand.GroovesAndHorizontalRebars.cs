/*
 * Builds three pieces of a precast wall family in a Revit family document: a void rabbet extrusion
 * along the wall top, a pair of shear-groove instances on two host faces, and two mirrored layers
 * of straight horizontal distribution rebars. Each method reads millimetre dimensions from
 * _pcqtcDataModel and the PCQTCWall, converts them to feet for the Revit API, creates the
 * elements, and records matching description objects on pcqtcWall (WallRabbet, AntiShearGrooves,
 * StraightRebars). The rebar method also appends the first layer's bar start points to
 * _vertical_U_Rebar_Positions. All three create elements in familyDoc, so Revit requires them to
 * run inside an open transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.Views;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily
{
    public partial class PCQTCWallCommand : BaseCommand
    {
        /// <summary>
        /// Cuts the rabbet by extruding a closed four-sided profile, drawn at x = LeftSideLength,
        /// along +X for the full wall length; the profile lines are kept on pcqtcWall.WallRabbet.
        /// </summary>
        private Extrusion CreateRabbetExtrusion(Document familyDoc, PCQTCWall pcqtcWall)
        {
            // The profile starts at the far face (y = wall width), RabbetDepth below the wall top;
            // e.g. TotalHeight 2800, BottomOffset 20 and RabbetDepth 30 give z = 2790 mm.
            XYZ startPoint = new XYZ(_pcqtcDataModel.LeftSideLength.MmToFeet(), pcqtcWall.Width.MmToFeet(), (pcqtcWall.TotalHeight + _pcqtcDataModel.BottomOffset - _pcqtcDataModel.RabbetDepth).MmToFeet());
            XYZ secondPoint = startPoint.Add(-XYZ.BasisY * _pcqtcDataModel.RabbetWidth.MmToFeet());
            // The third point steps a further RabbetObliqueWidth inward while rising RabbetDepth,
            // so this edge is the sloped side; the fourth point sits straight above the start at
            // the wall top.
            XYZ thirdPoint = secondPoint.Add(-XYZ.BasisY * _pcqtcDataModel.RabbetObliqueWidth.MmToFeet()).Add(XYZ.BasisZ * _pcqtcDataModel.RabbetDepth.MmToFeet());
            XYZ fouthPoint = startPoint.Add(XYZ.BasisZ * _pcqtcDataModel.RabbetDepth.MmToFeet());
            Line firstLine = Line.CreateBound(startPoint, secondPoint);
            Line secondLine = Line.CreateBound(secondPoint, thirdPoint);
            Line thirdLine = Line.CreateBound(thirdPoint, fouthPoint);
            // Closes the loop back to startPoint; NewExtrusion needs a closed profile.
            Line fouthLine = Line.CreateBound(fouthPoint, startPoint);

            CurveArrArray curveArrays = new CurveArrArray();
            CurveArray curveArray = new CurveArray();
            curveArray.Append(firstLine);
            curveArray.Append(secondLine);
            curveArray.Append(thirdLine);
            curveArray.Append(fouthLine);
            curveArrays.Append(curveArray);

            // The plane's normal is X and it passes through startPoint, so the profile lies in the
            // plane x = LeftSideLength and the extrusion grows along +X.
            Plane geomPlane1 = ApiChange.MultiVersionApi.NewPlane(XYZ.BasisX, startPoint);
            SketchPlane sketch = SketchPlane.Create(familyDoc, geomPlane1);

            // The first argument is isSolid; false makes this a void that cuts the notch out of
            // the solid wall geometry.
            Extrusion rabbetExtrusion = familyDoc.FamilyCreate.NewExtrusion(false,
                curveArrays, sketch, pcqtcWall.Length.MmToFeet());

            List<Line> curveLines = new List<Line>() { firstLine, secondLine, thirdLine, fouthLine };
            pcqtcWall.WallRabbet = new WallRabbet()
            {
                ID = rabbetExtrusion.Id.ToString(),
                Name = "企口",
                ProfileLines = curveLines,
                RabbetDepth = _pcqtcDataModel.RabbetDepth,
                RabbetObliqueWidth = _pcqtcDataModel.RabbetObliqueWidth,
                RabbetWidth = _pcqtcDataModel.RabbetWidth
            };
            rabbetExtrusion.SetData(Resources.PCQTCRabbetExtrrusion, "PCQTCRabbetExtrrusion", rabbetExtrusion.Id.ToString());
            return rabbetExtrusion;
        }

        /// <summary>
        /// Places one groove instance on planarFace1 at the wall's start and a second on
        /// planarFace2 one wall length further along X, with the same size, and adds both to
        /// grooveFamilyInstances and pcqtcWall.AntiShearGrooves.
        /// </summary>
        private void CreateBeamGroove(Document familyDoc, PlanarFace planarFace1, PlanarFace planarFace2,
           Family family, PCQTCWall pcqtcWall, List<FamilyInstance> grooveFamilyInstances)
        {
            int antiShearGrooveExternalWidth = 50;
            int BeamGrooveDistanceToBeamBottom = _pcqtcDataModel.BeamGrooveDistanceToBeamBottom;//剪力槽上边离梁下边距离
            int grooveSlopeWidth = 10;

            // The groove leaves 50 mm of beam on each side; e.g. BeamWidth 200 gives a 100 mm wide
            // groove.
            int antiShearWidth = pcqtcWall.BeamWidth - antiShearGrooveExternalWidth * 2;
            int antiShearDepth = 30;
            // Gap between the precast top (BottomOffset + TotalHeight) and LevelHeight; the cast
            // to int truncates any fraction.
            int levelDifferencePCDelta = (int)(pcqtcWall.LevelHeight - _pcqtcDataModel.BottomOffset - pcqtcWall.TotalHeight);
            // Half of the beam height left after the gap and the bottom distance; e.g. 500 − 120 −
            // 80 = 300 gives 150. Convert.ToInt32 rounds halves to even, so 75.5 becomes 76 and
            // 74.5 becomes 74.
            int antiShearHeight = Convert.ToInt32((_pcqtcDataModel.BeamHeight - levelDifferencePCDelta - BeamGrooveDistanceToBeamBottom) * 0.5);

            List<FamilySymbol> familySymbols = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // Reuses the named type if the family has one, otherwise duplicates the family's first
            // type; First throws if the family has no types.
            FamilySymbol familySymbol = familySymbols.Where(a => a.Name == "有窗填充墙梁剪力槽").FirstOrDefault();
            if (familySymbol == null)
            {
                var dupIdType = familySymbols.First().Duplicate("有窗填充墙梁剪力槽");
                familySymbol = dupIdType as FamilySymbol;
            }
            // Revit requires a symbol to be active before instances of it are placed.
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }

            // Y offset of the groove centre from the wall's mid-plane; OutSide and InnerSide give
            // opposite signs, and any other location type keeps the groove centred. E.g. Width
            // 200, BeamWidth 240, OutSide gives −20, so the centre is at y = 80 mm.
            double positionDif = 0;
            if (_pcqtcDataModel.BeamLocaltionType == BeamLocaltionTypes.OutSide)
            {
                positionDif = (pcqtcWall.Width - pcqtcWall.BeamWidth) / 2.0;
            }
            else if (_pcqtcDataModel.BeamLocaltionType == BeamLocaltionTypes.InnerSide)
            {
                positionDif = (pcqtcWall.BeamWidth - pcqtcWall.Width) / 2.0;
            }
            // Normal × Z is a horizontal direction lying in the face, used as the instance's
            // reference direction.
            XYZ faceZ = planarFace1.FaceNormal.CrossProduct(XYZ.BasisZ);
            XYZ p = XYZ.Zero.Add(XYZ.BasisX * _pcqtcDataModel.LeftSideLength.MmToFeet()).Add(XYZ.BasisY * ((pcqtcWall.Width / 2.0 + positionDif).MmToFeet()));
            // Groove centre height: beam bottom relative to the level, plus the bottom distance,
            // plus half the groove height. antiShearHeight / 2 is integer division, so 151 gives
            // 75.
            XYZ antiShearGrooveStart = p.Add(XYZ.BasisZ * (pcqtcWall.LevelHeight - _pcqtcDataModel.BeamHeight + _pcqtcDataModel.BeamOverLevelHeight + BeamGrooveDistanceToBeamBottom + antiShearHeight / 2).MmToFeet());

            FamilyInstance antiShearBeam1 = familyDoc.FamilyCreate.NewFamilyInstance(planarFace1,
                  antiShearGrooveStart, faceZ, familySymbol);

            antiShearBeam1.LookupParameter("外宽").Set(antiShearWidth.MmToFeet());
            antiShearBeam1.LookupParameter("外高").Set(antiShearHeight.MmToFeet());
            antiShearBeam1.LookupParameter("挖深").Set(antiShearDepth.MmToFeet());
            antiShearBeam1.LookupParameter("斜宽").Set(grooveSlopeWidth.MmToFeet());

            // Same Y and Z as the first groove, shifted by the wall length to the far end.
            XYZ ps = antiShearGrooveStart.Add(XYZ.BasisX * pcqtcWall.Length.MmToFeet());
            XYZ v2 = planarFace2.FaceNormal.CrossProduct(XYZ.BasisZ);
            FamilyInstance antiShearBeam2 = familyDoc.FamilyCreate.NewFamilyInstance(planarFace2, ps, v2, familySymbol);
            antiShearBeam2.LookupParameter("外宽").Set(antiShearWidth.MmToFeet());
            antiShearBeam2.LookupParameter("外高").Set(antiShearHeight.MmToFeet());
            antiShearBeam2.LookupParameter("挖深").Set(antiShearDepth.MmToFeet());
            antiShearBeam2.LookupParameter("斜宽").Set(grooveSlopeWidth.MmToFeet());
            // Flips the second instance's work plane so it is oriented for the opposite face; if
            // flipping is not allowed it stays as placed.
            if (antiShearBeam2.CanFlipWorkPlane)
            {
                antiShearBeam2.IsWorkPlaneFlipped = !antiShearBeam2.IsWorkPlaneFlipped;
            }

            grooveFamilyInstances.Add(antiShearBeam1);
            grooveFamilyInstances.Add(antiShearBeam2);
            AntiShearGroove antiShearGroove1 = new AntiShearGroove()
            {
                ID = antiShearBeam1.Id.IntegerValue.ToString(),
                Name = "有窗填充墙梁剪力槽",
                Location = antiShearGrooveStart,
                HostfaceNormal = planarFace1.FaceNormal,
                Normal = planarFace1.FaceNormal,
                ExternalWidth = antiShearWidth,
                ExternalHeight = antiShearHeight,
                Depth = antiShearDepth,
                SlopeWidth = grooveSlopeWidth
            };
            AntiShearGroove antiShearGroove2 = new AntiShearGroove()
            {
                ID = antiShearBeam2.Id.IntegerValue.ToString(),
                Name = "有窗填充墙梁剪力槽",
                Location = ps,
                HostfaceNormal = planarFace2.FaceNormal,
                Normal = planarFace2.FaceNormal,
                ExternalWidth = antiShearWidth,
                ExternalHeight = antiShearHeight,
                Depth = antiShearDepth,
                SlopeWidth = grooveSlopeWidth
            };
            pcqtcWall.AntiShearGrooves.Add(antiShearGroove1);
            pcqtcWall.AntiShearGrooves.Add(antiShearGroove2);

        }

        /// <summary>
        /// Builds one reference line per bar in the layer near y = 0, places a rebar instance at
        /// each line's midpoint, then repeats with every centre mirrored to the opposite face.
        /// </summary>
        private void CreateHorizontalDistributionRebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTCWall pcqtcWall)
        {
            int rebarDiameter = _pcqtcDataModel.WindowDistributionRebarDiameter;
            int distributionInterval = 200;

            List<Line> lines = new List<Line>();
            // First bar: X inset by the cover from LeftSideLength; Y at cover plus radius; Z at
            // cover + _ruleValue + radius + BottomOffset. rebarDiameter / 2 is integer division,
            // so a 9 mm bar counts as 4.
            XYZ startPoint = XYZ.Zero.Add(XYZ.BasisX * _pcqtcDataModel.LeftSideLength.MmToFeet()).Add(XYZ.BasisY * (pcqtcWall.ProtectiveLayerThickness + rebarDiameter / 2).MmToFeet()).Add(XYZ.BasisZ * (pcqtcWall.ProtectiveLayerThickness + _ruleValue + rebarDiameter / 2 + _pcqtcDataModel.BottomOffset).MmToFeet()).Add(XYZ.BasisX * (pcqtcWall.ProtectiveLayerThickness).MmToFeet());
            // The bar spans the wall length less the cover at both ends; e.g. Length 3000 and
            // cover 20 give 2960 mm.
            XYZ endPoint = startPoint.Add(XYZ.BasisX * (pcqtcWall.Length - 2 * pcqtcWall.ProtectiveLayerThickness).MmToFeet());
            Line firstLine = Line.CreateBound(startPoint, endPoint);
            lines.Add(firstLine);

            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            Material material = materials.Where(a => a.Name == "HorizontalRebarMaterial").FirstOrDefault();
            // Without the named material, the document's first material is duplicated and coloured
            // olive (127, 127, 0) for shading, surface and cut patterns; First throws if the
            // document has no materials.
            if (material == null)
            {
                material = materials.First().Duplicate("HorizontalRebarMaterial");
                Color color = new Color(127, 127, 0);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            List<FamilySymbol> familySymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol = familySymbols.Where(a => a.Name == "水平分布钢筋").FirstOrDefault();
            if (familySymbol == null)
            {
                var dupIdType = familySymbols.First().Duplicate("水平分布钢筋");
                familySymbol = dupIdType as FamilySymbol;
            }
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }

            // Vertical span from the first bar to the topmost bar in the zone below the window,
            // after covers, rebar diameter and both rule values are taken off.
            int distributionHeight = pcqtcWall.LevelHeight - pcqtcWall.BeamHeight - _pcqtcDataModel.WindowDistanceToBeamBottom - _pcqtcDataModel.WindowHeight - pcqtcWall.BottomOffset - 2 * pcqtcWall.ProtectiveLayerThickness - rebarDiameter - _ruleValue-_topRuleValue+ _pcqtcDataModel.BeamOverLevelHeight;
            // E.g. a 650 mm span gives 3 full spacings and 50 left over, so bars sit at 0, 200,
            // 400, 600 and 650 mm above the first.
            int completeCount = distributionHeight / distributionInterval;
            int remainder = distributionHeight % distributionInterval;

            // i starts at 1 because the bar at offset 0 is already in lines.
            for (int i = 1; i < completeCount + 1; i++)
            {
                XYZ singlePointStart = startPoint.Add(XYZ.BasisZ * i * distributionInterval.MmToFeet());
                XYZ singlePointEnd = endPoint.Add(XYZ.BasisZ * i * distributionInterval.MmToFeet());
                Line singleLine = Line.CreateBound(singlePointStart, singlePointEnd);
                lines.Add(singleLine);
            }
            // Adds one more bar remainder above the last one so the top bar lands exactly at the
            // span's end; with no remainder the last full spacing already reaches it.
            if (remainder != 0)
            {
                Line remainderLine = lines.Last();
                XYZ remainderPointStart = (remainderLine.GetEndPoint(0)).Add(XYZ.BasisZ * remainder.MmToFeet());
                XYZ remainderPointEnd = (remainderLine.GetEndPoint(1)).Add(XYZ.BasisZ * remainder.MmToFeet());
                Line remainderSingleLine = Line.CreateBound(remainderPointStart, remainderPointEnd);
                lines.Add(remainderSingleLine);
            }
            foreach (var item in lines)
            {
                XYZ centerPoint = item.CenterPoint();
                // The instance is placed at the line's midpoint along the line's direction, so the
                // left and right lengths below are each half the line.
                FamilyInstance singleRebarFamily = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, centerPoint, item.Direction, familySymbol);
                singleRebarFamily.LookupParameter("钢筋半径").Set((rebarDiameter / 2).MmToFeet());
                singleRebarFamily.LookupParameter("左侧长度").Set(item.Length / 2);
                singleRebarFamily.LookupParameter("右侧长度").Set(item.Length / 2);
                singleRebarFamily.LookupParameter("左侧弯钩").Set(0);
                singleRebarFamily.LookupParameter("右侧弯钩").Set(0);
                singleRebarFamily.LookupParameter("材质").Set(material.Id);
                // These hooks are recorded on the description only; the instance's own hook
                // parameters are set to 0. Each is 5 diameters long with radius equal to the
                // diameter.
                Hook startHook = new Hook()
                {
                    Angle = 0,
                    Length = rebarDiameter * 5,
                    Radius = rebarDiameter,
                };
                Hook endHook = new Hook()
                {
                    Angle = 0,
                    Length = rebarDiameter * 5,
                    Radius = rebarDiameter,
                };
                StraightRebar singleRebar = new StraightRebar()
                {
                    Diameter = rebarDiameter,
                    ID = singleRebarFamily.Id.IntegerValue.ToString(),
                    Length = item.Length.FeetToMm(2),
                    Name = "水平分布钢筋",
                    RebarType = pcqtcWall.RebarGrade,
                    Center = centerPoint,
                    Normal = item.Direction,
                    StartHook = startHook,
                    EndHook = endHook
                };
                pcqtcWall.StraightRebars.Add(singleRebar);
                // Only the first layer's start points are collected here.
                _vertical_U_Rebar_Positions.Add(item.GetEndPoint(0));

            }
            // Second layer: same lines and lengths, placed on the opposite face.
            foreach (var item in lines)
            {
                XYZ centerPoint = item.CenterPoint();
                // Adds W − 2y to the centre's Y, giving W − y, a mirror about the wall's
                // mid-plane; e.g. W 200 and y 25 mm give 175 mm.
                centerPoint = centerPoint.Add(XYZ.BasisY*(pcqtcWall.Width.MmToFeet()-2*centerPoint.Y));
                FamilyInstance singleRebarFamily = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, centerPoint, item.Direction, familySymbol);
                singleRebarFamily.LookupParameter("钢筋半径").Set((rebarDiameter / 2).MmToFeet());
                singleRebarFamily.LookupParameter("左侧长度").Set(item.Length / 2);
                singleRebarFamily.LookupParameter("右侧长度").Set(item.Length / 2);
                singleRebarFamily.LookupParameter("左侧弯钩").Set(0);
                singleRebarFamily.LookupParameter("右侧弯钩").Set(0);
                singleRebarFamily.LookupParameter("材质").Set(material.Id);
                Hook startHook = new Hook()
                {
                    Angle = 0,
                    Length = rebarDiameter * 5,
                    Radius = rebarDiameter,
                };
                Hook endHook = new Hook()
                {
                    Angle = 0,
                    Length = rebarDiameter * 5,
                    Radius = rebarDiameter,
                };
                StraightRebar singleRebar = new StraightRebar()
                {
                    Diameter = rebarDiameter,
                    ID = singleRebarFamily.Id.IntegerValue.ToString(),
                    Length = item.Length.FeetToMm(2),
                    Name = "水平分布钢筋",
                    RebarType = pcqtcWall.RebarGrade,
                    Center = centerPoint,
                    Normal = item.Direction,
                    StartHook = startHook,
                    EndHook = endHook
                };
                pcqtcWall.StraightRebars.Add(singleRebar);
            };
        }
    }
}

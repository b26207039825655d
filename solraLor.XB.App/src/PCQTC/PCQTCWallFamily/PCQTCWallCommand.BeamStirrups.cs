/*
 * Places beam stirrups as family instances in a Revit family document for a PCQTC wall, and
 * records each one as a rebar object on the wall model. CreateBeamStirrupBars lays out stirrups
 * along the full wall length, using dense zones at both ends where the spacings allow it. It
 * places either closed hoops or open U bars, chosen by the data model's stirrup type.
 * CreateBeamBottomStirrupRebars places open U bars across the window width below the beam. Both
 * methods read the shared _pcqtcDataModel, convert millimetre inputs with MmToFeet for Revit, and
 * append to pcqtcWall.HoopRebars or pcqtcWall.URears. Revit only allows the element creation,
 * duplication and parameter writes inside an open transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.Views;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using Color = Autodesk.Revit.DB.Color;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily
{
    /// <summary>
    /// PCQTC墙生成命令
    /// </summary>
    public partial class PCQTCWallCommand : BaseCommand
    {
        /// <summary>
        /// Builds one list of stirrup positions in millimetre-derived feet, then creates a family
        /// instance and a matching HoopRebar or URear for every position. Closed hoops are hosted
        /// on planarFace2 and open bars on planarFace1.
        /// </summary>
        private void CreateBeamStirrupBars(Document familyDoc, PlanarFace planarFace1,PlanarFace  planarFace2, Family rebarFamily,Family stirrupRebarFamily, PCQTCWall pcqtcWall)
        {
            var materials =
                        new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>()
                            .ToList();
            // Reuses the material named "StirrupMaterial" when it exists, so repeated runs do not
            // create duplicates.
            var stirrupMaterial = materials.Where(a => a.Name == "StirrupMaterial").FirstOrDefault();
            if (stirrupMaterial == null)
            {
                // First() throws if the family document has no materials at all; otherwise the
                // copy gets one colour for shading, surface pattern and cut pattern.
                stirrupMaterial = materials.First().Duplicate("StirrupMaterial");
                var color = new Color(223, 127, 255);
                stirrupMaterial.Color = color;
                stirrupMaterial.SurfacePatternColor = color;
                stirrupMaterial.CutPatternColor = color;
            }
            var offsetLength = 0.0;
            // The Y coordinate used later is (Width + offsetLength) / 2, which gives Width -
            // BeamWidth/2 for OutSide, BeamWidth/2 for InnerSide and Width/2 for any other
            // location type.
            if(_pcqtcDataModel.BeamLocaltionType == BeamLocaltionTypes.OutSide)
            {
                offsetLength = pcqtcWall.Width-pcqtcWall.BeamWidth;
            }
            else if(_pcqtcDataModel.BeamLocaltionType == BeamLocaltionTypes.InnerSide)
            {
                offsetLength = pcqtcWall.BeamWidth - pcqtcWall.Width;
            }
            // Fixed millimetre values: 16 is the bend radius for bends and hooks, 50 is the end
            // clearance from each wall end, and 8 is written to the bar diameter parameters. The
            // hook straight length is 10 × 8 = 80.
            var leftBottomRebarBendRadius = 16;
            var distance = 50;
            var stiTopRebarBendRadius = 8;
            var stirrupHookLength = 10 *stiTopRebarBendRadius;
            // Dense-zone length is twice the beam height, or 1.5 times it for a nonzero seismic
            // rating, and never less than 500. For example, a 300 beam with rating 0 gives 600.
            var spacing = 2*_pcqtcDataModel.BeamHeight;
            if((int)pcqtcWall.SeismicRating!=0)
            {
                spacing = Convert.ToInt32(1.5 * _pcqtcDataModel.BeamHeight);
            }
            // 不小于500
            spacing = Math.Max(spacing, 500);
            // 不密
            var notDenseLength = pcqtcWall.Length - 2 * spacing;
            // Z of the stirrup bottom: beam bottom (level height minus beam height, raised by
            // BeamOverLevelHeight) plus cover plus half of the 8 bar value.
            var BottomRebarSpace = pcqtcWall.LevelHeight - _pcqtcDataModel.BeamHeight + pcqtcWall.ProtectiveLayerThickness + stiTopRebarBendRadius / 2+_pcqtcDataModel.BeamOverLevelHeight;
            // Start point: X is LeftSideLength plus the 50 end clearance, and Y is the beam centre
            // computed from offsetLength.
            var location = XYZ.Zero.Add(XYZ.BasisX * _pcqtcDataModel.LeftSideLength.MmToFeet());
            location = location.Add(XYZ.BasisY * (pcqtcWall.Width + offsetLength).MmToFeet() / 2);
            location = location.Add(XYZ.BasisZ * BottomRebarSpace.MmToFeet());
            location=location .Add(XYZ.BasisX * distance.MmToFeet());
            // Clear stirrup width and height are the beam section minus cover on both sides.
            var rebarClorWidth = pcqtcWall.BeamWidth - 2 * pcqtcWall.ProtectiveLayerThickness;
            var rebarCloseheight =_pcqtcDataModel.BeamHeight - 2 * pcqtcWall.ProtectiveLayerThickness;
            var locations = new List<XYZ>();
            // Separate dense and non-dense zones are used only when the middle stretch exceeds one
            // non-dense spacing and the two spacings differ; otherwise the whole length uses the
            // dense spacing.
            if (notDenseLength>_pcqtcDataModel.StirrupNotDenseSpacing && _pcqtcDataModel.StirrupNotDenseSpacing!= _pcqtcDataModel.StirrupDenseSpacing)
            {
                // Number of dense steps from the start point to the end of the dense zone. With
                // spacing 600 and dense spacing 50, this gives (600-50)/50 = 11, so 12 stirrups
                // run from 50 to 600 from the wall start.
                var times = Convert.ToInt32((spacing-distance) / _pcqtcDataModel.StirrupDenseSpacing);
                for (var i = 0; i <= times; i++)
                {
                    var pt = location.Add(XYZ.BasisX * i * _pcqtcDataModel.StirrupDenseSpacing.MmToFeet());
                    locations.Add(pt);
                }
                var leftDenseEnd = locations.Last();
                // The right dense zone mirrors the left one, stepping back in −X from Length − 50.
                // The list therefore holds left points ascending, then right points descending.
                var rightLocation = location.Add(XYZ.BasisX * (pcqtcWall.Length-2*distance).MmToFeet());
                for (int i = 0; i <= times; i++)
                {
                    var pt = rightLocation.Add((-XYZ.BasisX) * i * _pcqtcDataModel.StirrupDenseSpacing.MmToFeet());
                    locations.Add(pt);
                }

                // The gap is re-measured between the last left dense stirrup and the last right
                // dense stirrup, which is the innermost one. With Length 3000 and the values
                // above, the gap is 600 to 2400 = 1800.
                notDenseLength = leftDenseEnd.DistanceTo(locations.Last()).FeetToMm(2);
                var notDenseTimes = Convert.ToInt32(notDenseLength / _pcqtcDataModel.StirrupNotDenseSpacing);
                var remainder = notDenseLength % _pcqtcDataModel.StirrupNotDenseSpacing;
                // A nonzero remainder shifts the first middle stirrup by half the remainder and
                // adds it. When the gap divides evenly, one step is dropped so that no bar lands
                // on the existing right dense stirrup. For example, 1800/200 = 9 becomes 8 bars at
                // 800…2200.
                if(remainder!=0)
                {
                    leftDenseEnd = leftDenseEnd.Add(XYZ.BasisX* (remainder/2.0).MmToFeet());
                    locations.Add(leftDenseEnd);
                }
                else
                {
                    notDenseTimes = notDenseTimes - 1;
                }
                
                // Starts at 1 because leftDenseEnd is either already in the list or is the added
                // shifted point.
                for (int i = 1; i <= notDenseTimes; i++)
                {
                    var pt = leftDenseEnd.Add(XYZ.BasisX* i * _pcqtcDataModel.StirrupNotDenseSpacing.MmToFeet());
                    locations.Add(pt);
                }
            }
            else
            {
                // Uniform layout: half of the clear length is split into dense steps, and a
                // partial step is counted as a whole one. With integer millimetres, Length 1160
                // and spacing 100 give a length of 1060, a half of 530, 5 steps with remainder 30,
                // so 6 steps per half.
                var length = pcqtcWall.Length - 2 * distance;
                var halfLength = length / 2;
                var time = halfLength / _pcqtcDataModel.StirrupDenseSpacing;
                var remainder = halfLength % _pcqtcDataModel.StirrupDenseSpacing;
                if (remainder!=0)
                {
                    time++;
                }
                var denseTimes = 2*time;
                locations.Add(location);
                for (int i = 0; i < denseTimes; i++)
                {
                    var l = _pcqtcDataModel.StirrupDenseSpacing;
                    // The remainder is used for the first and last steps so the bars stay
                    // symmetric. Continuing the example: 30 + 10 × 100 + 30 = 1060, which gives 13
                    // bars.
                    if((i==0 || i==denseTimes-1) && remainder!=0)
                    {
                        l = remainder;
                    }
                    var pt = locations.Last().Add(XYZ.BasisX * l.MmToFeet());
                    locations.Add(pt);
                }
            }
            // Closed hoops use stirrupRebarFamily. The type is found by name, or created by
            // duplicating the family's first type, and it must be activated before
            // NewFamilyInstance can use it.
            if (_pcqtcDataModel.BeamStirrupType == BeamStirrupTypes.Close)
            {
                var familySymbols = stirrupRebarFamily.GetFamilySymbolIds()
                    .Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>()
                    .ToList();
                var familySymbol = familySymbols
                    .Where(a => a.Name == "梁闭口箍筋").FirstOrDefault();
                if(familySymbol == null)
                    familySymbol = familySymbols.First().Duplicate("梁闭口箍筋") as FamilySymbol;
                if (!familySymbol.IsActive) familySymbol.Activate();
                // Recorded length is twice the sum of clear width, clear height and the 80
                // allowance. For example, with a 160 width and 340 height: (160+340+80) × 2 =
                // 1160.
                var rebarCloseLength = (rebarClorWidth + rebarCloseheight + stiTopRebarBendRadius* 10) * 2;
                foreach (var pt in locations)
                {
                    // Raises the insertion point from the stirrup bottom to mid-height, which is
                    // also stored as the hoop Center.
                    var pt1 = pt.Add(XYZ.BasisZ * rebarCloseheight.MmToFeet()/2);
                    var familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace2.Reference, pt1, XYZ.BasisY, familySymbol);
                    familyInstance.LookupParameter("箍筋直径").Set(stiTopRebarBendRadius.MmToFeet());
                    familyInstance.LookupParameter("箍筋宽度").Set(rebarClorWidth.MmToFeet());
                    familyInstance.LookupParameter("箍筋高度").Set(rebarCloseheight.MmToFeet());
                    familyInstance.LookupParameter("材质").Set(stirrupMaterial.Id);
                    // ID holds the Revit element id as a string, which ties this record to the
                    // created instance.
                    var hoopRebar = new HoopRebar
                    {
                        Diameter = stiTopRebarBendRadius,
                        ID = familyInstance.Id.IntegerValue.ToString(),
                        Length = rebarCloseLength,
                        Name = "梁闭口箍筋",
                        RebarType = pcqtcWall.RebarGrade,
                        Center = pt1,
                        Normal = XYZ.BasisZ,
                        HoopRebarWidth = rebarClorWidth,
                        HoopRebarHeigh = rebarCloseheight,
                        HoopCornerDiameter = stiTopRebarBendRadius
                    };
                    pcqtcWall.HoopRebars.Add(hoopRebar);
                }
            }
            else
            {
                var familySymbols = rebarFamily.GetFamilySymbolIds()
                    .Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>()
                    .ToList();
                var familySymbol = familySymbols
                    .Where(a => a.Name == "梁开口箍筋").FirstOrDefault();
                if(familySymbol == null)
                    familySymbol = familySymbols.First().Duplicate("梁开口箍筋") as FamilySymbol;
                if (!familySymbol.IsActive) familySymbol.Activate();
                foreach (var location1 in locations)
                {
                    // Open stirrups use rebarFamily on planarFace1. Each bar sets both hooks on,
                    // 135° hooks of radius 16 and straight length 80, equal side heights, and half
                    // the clear width per side.
                    var familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace1.Reference,location1, XYZ.BasisY, familySymbol);
                    familyInstance.LookupParameter("左侧弯钩").Set(1);
                    familyInstance.LookupParameter("右侧弯钩").Set(1);
                    familyInstance.LookupParameter("左侧弯钩弯曲半径").Set(leftBottomRebarBendRadius.MmToFeet());
                    familyInstance.LookupParameter("右侧弯钩弯曲半径").Set(leftBottomRebarBendRadius.MmToFeet());
                    familyInstance.LookupParameter("左侧弯钩直段长度").Set(stirrupHookLength.MmToFeet());
                    familyInstance.LookupParameter("右侧弯钩直段长度").Set(stirrupHookLength.MmToFeet());
                    familyInstance.LookupParameter("右侧高度").Set(rebarCloseheight.MmToFeet());
                    familyInstance.LookupParameter("左侧高度").Set(rebarCloseheight.MmToFeet());
                    familyInstance.LookupParameter("右侧长度").Set(rebarClorWidth.MmToFeet()/2);
                    familyInstance.LookupParameter("左侧长度").Set(rebarClorWidth.MmToFeet()/2);
                    familyInstance.LookupParameter("右侧弯曲半径").Set(leftBottomRebarBendRadius.MmToFeet());
                    familyInstance.LookupParameter("左侧弯曲半径").Set(leftBottomRebarBendRadius.MmToFeet());
                    familyInstance.LookupParameter("钢筋直径").Set(stiTopRebarBendRadius.MmToFeet());
                    familyInstance.LookupParameter("材质").Set(stirrupMaterial.Id);
                    // Separate Hook objects are created for the start and end so the two ends do
                    // not share one instance.
                    var startHook = new Hook { Angle = 135,Length=stirrupHookLength,Radius= leftBottomRebarBendRadius };
                    var enHook = new Hook { Angle = 135, Length = stirrupHookLength, Radius = leftBottomRebarBendRadius };
                    var uRear = new URear()
                    {
                        ID = familyInstance.Id.IntegerValue.ToString(),
                        Diameter = stiTopRebarBendRadius,
                        RebarType = pcqtcWall.RebarGrade,
                        Name = "梁开口箍筋",
                        StartHook= startHook,
                        EndHook = enHook,
                        BottomLength = rebarClorWidth,
                        LeftLength = rebarCloseheight,
                        RightLength = rebarCloseheight,
                        Location = location1,
                        Normal = XYZ.BasisZ
                    };
                    pcqtcWall.URears.Add(uRear);
                }
            }

        }

        /// <summary>
        /// Places open U bars across the window opening, starting at the window's left edge. The
        /// positions come from an even split of the window width, symmetric about its centre, with
        /// a maximum spacing of 200.
        /// </summary>
        public void CreateBeamBottomStirrupRebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTCWall pcqtcWall)
        {
            var leftBottomRebarBendRadius = 16;
            var stiTopRebarBendRadius = 8;
            var barMaxSpacing = 200;
            var closeoffset = 160;
            var stirrupHookLength = 10 * stiTopRebarBendRadius;
            double offsetLength = 0.0;
            if(_pcqtcDataModel.BeamLocaltionType == BeamLocaltionTypes.OutSide)
            {
                offsetLength = pcqtcWall.Width - pcqtcWall.BeamWidth;
            }
            else if(_pcqtcDataModel.BeamLocaltionType == BeamLocaltionTypes.InnerSide)
            {
                offsetLength = pcqtcWall.BeamWidth - pcqtcWall.Width;
            }
            // Z sits below the beam by WindowDistanceToBeamBottom, raised by BeamOverLevelHeight,
            // cover and half the 8 bar value. It uses pcqtcWall.BeamHeight, whereas
            // CreateBeamStirrupBars uses the data model's BeamHeight.
            var BottomRebarSpace = pcqtcWall.LevelHeight - pcqtcWall.BeamHeight - _pcqtcDataModel.WindowDistanceToBeamBottom + _pcqtcDataModel.BeamOverLevelHeight+ pcqtcWall.ProtectiveLayerThickness+ stiTopRebarBendRadius / 2.0;
            // X starts at the window's left edge with no end clearance; Y uses the same
            // beam-centre offset as CreateBeamStirrupBars.
            var location = XYZ.Zero.Add(XYZ.BasisX * (_pcqtcDataModel.WindowDistanceToLeft + _pcqtcDataModel.LeftSideLength).MmToFeet());
            location = location.Add(XYZ.BasisZ * BottomRebarSpace.MmToFeet());
            location = location.Add(XYZ.BasisY * (pcqtcWall.Width+ offsetLength).MmToFeet() / 2);
            var locs = new List<XYZ>();
            // With integer millimetres, WindowWidth 900 gives a half of 450: 2 full steps plus a
            // remainder of 50, so 3 steps per half. The steps are then 50, 200, 200, 200, 200, 50,
            // giving 7 bars covering the full 900.
            var rebarCenterHalf = _pcqtcDataModel.WindowWidth / 2;
            var num = rebarCenterHalf / barMaxSpacing;
            var remainder = rebarCenterHalf % barMaxSpacing;
            if (remainder!=0)
            {
                num++;
            }
            var numUs = 2 * num;
            locs.Add(location);
            for (int i = 0; i <numUs; i++)
            {
                var l = barMaxSpacing;
                // The remainder goes to the outermost steps only, which keeps the bars symmetric
                // about the window centre.
                if((i==0||i==numUs-1) && remainder!=0)
                {
                    l = remainder;
                }
                var pt = locs.Last().Add(XYZ.BasisX * l.MmToFeet());
                locs.Add(pt);
            }
            var familySymbols = rebarFamily.GetFamilySymbolIds()
                .Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>()
                .ToList();
            // The type and the material share the name "梁配筋箍筋". Each is found by name or created
            // from the first existing item, so First() throws if none exist.
            var familySymbol = familySymbols
                .Where(a => a.Name == "梁配筋箍筋").FirstOrDefault();
            if(familySymbol == null)
                familySymbol = familySymbols.First().Duplicate("梁配筋箍筋") as FamilySymbol;
            if (!familySymbol.IsActive) familySymbol.Activate();
            var materials =
                        new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>()
                            .ToList();
            var material = materials.Where(a => a.Name == "梁配筋箍筋").FirstOrDefault();
            if (material == null)
            {
                material = materials.First().Duplicate("梁配筋箍筋");
                var color = new Color(223, 127, 255);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            // Width uses the narrower of wall and beam, minus cover on both sides. Height is the
            // window-to-beam distance minus cover plus a fixed 160 extension.
            var rebarClorWidth = Math.Min(pcqtcWall.Width, pcqtcWall.BeamWidth) - 2 * pcqtcWall.ProtectiveLayerThickness;
            var rebarCloseheight = _pcqtcDataModel.WindowDistanceToBeamBottom - pcqtcWall.ProtectiveLayerThickness + closeoffset;
            foreach (var location1 in locs)
            {
                var familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference,location1, XYZ.BasisY, familySymbol);
                familyInstance.LookupParameter("左侧弯钩").Set(1);
                familyInstance.LookupParameter("右侧弯钩").Set(1);
                familyInstance.LookupParameter("左侧弯钩弯曲半径").Set(leftBottomRebarBendRadius.MmToFeet());
                familyInstance.LookupParameter("右侧弯钩弯曲半径").Set(leftBottomRebarBendRadius.MmToFeet());
                familyInstance.LookupParameter("左侧弯钩直段长度").Set(stirrupHookLength.MmToFeet());
                familyInstance.LookupParameter("右侧弯钩直段长度").Set(stirrupHookLength.MmToFeet());
                familyInstance.LookupParameter("右侧高度").Set(rebarCloseheight.MmToFeet());
                familyInstance.LookupParameter("左侧高度").Set(rebarCloseheight.MmToFeet());
                familyInstance.LookupParameter("右侧长度").Set(rebarClorWidth.MmToFeet()/2);
                familyInstance.LookupParameter("左侧长度").Set(rebarClorWidth.MmToFeet()/2);
                familyInstance.LookupParameter("右侧弯曲半径").Set(leftBottomRebarBendRadius.MmToFeet());
                familyInstance.LookupParameter("左侧弯曲半径").Set(leftBottomRebarBendRadius.MmToFeet());
                familyInstance.LookupParameter("钢筋直径").Set(stiTopRebarBendRadius.MmToFeet());
                familyInstance.LookupParameter("材质").Set(material.Id);
                var startHook = new Hook { Angle = 135, Length= stirrupHookLength, Radius = leftBottomRebarBendRadius };
                var enHook = new Hook { Angle = 135, Length = stirrupHookLength, Radius = leftBottomRebarBendRadius };
                var uRear = new URear()
                {
                    ID = familyInstance.Id.IntegerValue.ToString(),
                    Diameter = stiTopRebarBendRadius,
                    RebarType = pcqtcWall.RebarGrade,
                    Name = "梁配筋箍筋",
                    StartHook= startHook,
                    EndHook = enHook,
                    BottomLength = rebarClorWidth,
                    LeftLength = rebarCloseheight,
                    RightLength = rebarCloseheight,
                    Location = location1,
                    Normal = XYZ.BasisZ
                };
                // Each bar is recorded with the same hook, diameter and length values written to
                // the instance, so the model and the family geometry stay consistent.
                pcqtcWall.URears.Add(uRear);
            }
        }
    }
}

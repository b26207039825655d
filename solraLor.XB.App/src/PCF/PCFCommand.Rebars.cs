/*
 * Generates the outer slab's horizontal and vertical distribution bars for a precast sandwich
 * wall. Each bar is placed as a family instance in the rebar family's own document and also
 * recorded as a StraightRebar in pcWall.StraightRebars. Both methods run the same sequence: ensure
 * a named material and family type exist, pick the slab's top border and optionally its left and
 * right borders, lay out bar lines along each border, choose hooks, then place and parameterise
 * one instance per line. Slab dimensions come in millimetres from _viewModel.Settings and are
 * converted to feet for Revit geometry. Both methods duplicate elements and create instances, so
 * the family document must be open for modification in a Revit transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using System.Windows;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.PCWall;
using solraLor.XB.DB;
using solraLor.XB.App.PCF.ViewModels;
using System.Windows.Forms;

namespace solraLor.XB.App.PCF
{
    public partial class PCFCommand : BaseCommand
    {
        //创建水平钢筋
        public void CreateHorizontalRebars(Family rebarFamily, PlanarFace planarFace, PcWall pcWall)
        {
            // Clearance in millimetres kept at both ends of the vertical range the horizontal bars
            // are spread over.
            int offset = 35;

            PCFModel settings = _viewModel.Settings;
            var familyDoc = rebarFamily.Document;
            // A top rabbet shortens the height the bars are spread over; without one the depth
            // stays 0.
            int rabbetDepth = 0;
            if (_viewModel.Settings.IsSetTopRabbet)
            {
                rabbetDepth = _viewModel.Settings.TopRabbetDepth;
            }

            // Reuses the named material if an earlier call created it; otherwise the first
            // material in the family document is duplicated under that name, so the document needs
            // at least one material.
            var mats = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var rebarMatToUse = mats.Where(a => a.Name == "HorizontalRebarMaterial").FirstOrDefault();

            if (rebarMatToUse == null)
            {
                // Duplicate and rename
                rebarMatToUse = mats.First().Duplicate("HorizontalRebarMaterial");

                // Change colour 
                Color revitColour = new Color((byte)127, (byte)223, (byte)255);

                // All three colours are set, so the bars show the same colour shaded, on the
                // surface pattern and when cut.
                rebarMatToUse.Color = revitColour;
                rebarMatToUse.SurfacePatternColor = revitColour;
                rebarMatToUse.CutPatternColor = revitColour;

            }

            // The bar type is looked up by name and, if absent, copied from the family's first
            // type; First throws if the family has no types.
            var familySymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol fs1 = familySymbols.Where(a => a.Name == "PCF水平分布筋").FirstOrDefault();
            if (fs1 == null)
            {
                fs1 = (FamilySymbol)familySymbols.First().Duplicate("PCF水平分布筋");
            }

            // An inactive type must be activated before instances of it can be placed.
            if (!fs1.IsActive)
            {
                fs1.Activate();
            }

            // Keys are "Top", "Left" and "Right"; later branches and the Top hook logic test these
            // keys, and Add throws on a repeated key.
            Dictionary<String, Line> lines = new Dictionary<string, Line>();
            // Borders are picked by profile midpoints: the highest midpoint Y is the top, and the
            // lowest and highest midpoint X are the left and right.
            var upborder = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().Y).First();
            var leftBorder = pcWall.OutSlab.Profiles.OrderBy(a => a.CenterPoint().X).First();
            var rightBorder = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().X).First();

            // Side borders get bars only for a corner edge. CornerType.Left excludes the right
            // side, CornerType.Right excludes the left, and any other value allows both, each only
            // if long enough.
            if (settings.IsSetCornerEdge)
            {
                if (settings.CornerTy != CornerType.Left)
                {
                    // The right border must reach slab thickness plus the bottom offset; the left
                    // border needs only the thickness.
                    var flag = (double)rightBorder.Length >=
                               (settings.OutSlabThickness + settings.OutSlabBottomOffset).MmToFeet();
                    if (flag)
                    {
                        lines.Add("Right", rightBorder);
                    }
                }

                if (settings.CornerTy != CornerType.Right)
                {
                    var flag = (double)leftBorder.Length >= settings.OutSlabThickness.MmToFeet();
                    if (flag)
                    {
                        lines.Add("Left", leftBorder);
                    }
                }
            }

            // The top border always gets bars and is added after the sides, so its hook check can
            // see which sides were included.
            lines.Add("Top", upborder);

            foreach (var l in lines)
            {
                var line = l.Value;
                // A horizontal direction perpendicular to the border: for a border running along
                // +X, X × (−Z) gives +Y.
                XYZ widthDir = line.Direction.CrossProduct(-XYZ.BasisZ);

                // The bar centre sits cover plus one and a half diameters in, one diameter deeper
                // than the vertical bars (cover plus half a diameter), so the two layers are one
                // diameter apart centre to centre.
                double offsetToRebar = pcWall.ProtectiveLayerThickness + 3 * settings.OutSlabRebarDiameter / 2.0;
                // First bar start: one cover along the border from its first end, moved inward,
                // then raised by the end clearance.
                XYZ start = line.GetEndPoint(0)
                   .Add(line.Direction * pcWall.ProtectiveLayerThickness.MmToFeet());
                start = start.Add(widthDir * offsetToRebar.Mm2Feet());
                start = start.Add(XYZ.BasisZ * offset.MmToFeet());

                // numRebar counts full spacings in the usable height and addSpacing is what is
                // left over.
                var numRebar = (settings.OutSlabHeight - 2 * offset - rabbetDepth) /
                               settings.OutSlabRebarSpacing;
                var addSpacing = (settings.OutSlabHeight - 2 * offset - rabbetDepth) %
                                 settings.OutSlabRebarSpacing;
                // When the span divides exactly, its last full spacing is the leftover.
                if (addSpacing == 0)
                {
                    // Example: a 2800 mm span at 200 mm spacing gives 14 and 0, becoming 13 and
                    // 200, so the last bar lands at 13 × 200 + 200 = 2800.
                    numRebar--;
                    addSpacing = settings.OutSlabRebarSpacing;
                }
                int dec = 0;
                // On side borders the first bar is raised and the last lowered by one bar
                // diameter.
                if (l.Key != "Top")
                {
                    dec = settings.OutSlabRebarDiameter;
                }

                List<Line> newCurves = new List<Line>();
                // Bars go one spacing apart, and the final pass is placed at the span end instead.
                // With 14 whole spacings and 130 mm left over, bars sit at 0, 200 … 2800 and the
                // last at 2800 + 130 = 2930.
                for (var i = 0; i < numRebar + 2; i++)
                {
                    var newStart = start.Add(XYZ.BasisZ * ((i * settings.OutSlabRebarSpacing + dec).MmToFeet()));
                    if (i == (numRebar + 1))
                    {
                        newStart = start.Add(XYZ.BasisZ *
                                             ((i - 1) * settings.OutSlabRebarSpacing + addSpacing - dec).MmToFeet());
                    }

                    // Each bar runs along the border, shortened by one cover at each end.
                    var newEnd = newStart.Add(line.Direction *
                                              (line.Length - 2 * (pcWall.ProtectiveLayerThickness.MmToFeet())));
                    Line newLine = Line.CreateBound(newStart, newEnd);
                    newCurves.Add(newLine);
                }

                // Hook bend radius in millimetres.
                var arcLen = 16;

                // New hook objects are made per border and shared by the records of every bar on
                // that border.
                var sh = new Hook()
                {
                    Angle = 0,
                    Length = 0, Radius = arcLen
                };
                var eh = new Hook()
                {
                    Angle = 0,
                    Length = 0,
                    Radius = arcLen
                };

                int sv = 0, ev = 0;

                // The top bars get a start hook when IsSetRightEdge is set and no Right border is
                // in the dictionary. They get an end hook when IsSetLeftEdge is set and no Left
                // border is.
                if (l.Key == "Top")
                {
                    var isLeftSetEdge = settings.IsSetRightEdge;
                    var isLFind = lines.Where(a => a.Key == "Right").Any();
                    if (isLeftSetEdge && !isLFind)
                    {
                        sh.Angle = 90;
                        sv = 1;
                    }

                    var isRightSetEdge = settings.IsSetLeftEdge;
                    var isRFind = lines.Where(a => a.Key == "Left").Any();
                    if (isRightSetEdge && !isRFind)
                    {
                        eh.Angle = 90;
                        ev = 1;
                    }

                    // The hook's straight leg length is the bar start's Y in millimetres, rounded
                    // to two decimals, minus wall width, cover and bend radius.
                    var len = (start.Y.FeetToMm(2) - pcWall.Width - pcWall.ProtectiveLayerThickness - arcLen);

                    sh.Length = len;
                    eh.Length = len;
                }
                //左侧边集合
                else if (l.Key == "Left")
                {
                    // Left border bars get only an end hook, and only when IsSetLeftEdge is set.
                    // Their leg spans slab plus insulation thickness, less both covers, the bend
                    // radius and one and a half diameters.
                    var isRightSetEdge = settings.IsSetLeftEdge;
                    if (isRightSetEdge)
                    {
                        eh.Angle = 90;
                        ev = 1;
                    }

                    var len = settings.OutSlabThickness + settings.InsulationLayerThickness - 2 * pcWall.ProtectiveLayerThickness - arcLen - 3 * settings.OutSlabRebarDiameter / 2;
                    sh.Length = len;
                    eh.Length = len;
                }
                //右侧边集合
                else
                {
                    // Right border bars mirror the left: a start hook when IsSetRightEdge is set,
                    // with the same leg length.
                    var isLeftSetEdge = settings.IsSetRightEdge;
                    if (isLeftSetEdge)
                    {
                        sh.Angle = 90;

                        sv = 1;
                    }

                    var len = settings.OutSlabThickness + settings.InsulationLayerThickness - 2 * pcWall.ProtectiveLayerThickness - arcLen - 3 * settings.OutSlabRebarDiameter / 2;
                    sh.Length = len;
                    eh.Length = len;
                }

                foreach (var newLine in newCurves)
                {
                    var center1 = newLine.CenterPoint();
                    var direction1 = newLine.Direction;
                    // Each instance is hosted on the given face at the bar's midpoint and oriented
                    // along it.
                    var famIns = rebarFamily.Document.FamilyCreate.NewFamilyInstance(planarFace.Reference, center1, direction1, fs1);
                    famIns.LookupParameter("钢筋半径").Set((settings.OutSlabRebarDiameter / 2.0).MmToFeet());
                    // Both half-lengths are half the bar length, so the bar extends equally either
                    // side of the insertion point.
                    famIns.LookupParameter("左侧长度").Set(newLine.Length / 2.0);
                    famIns.LookupParameter("右侧长度").Set(newLine.Length / 2.0);
                    // Whether each end has a hook is carried by the 0/1 flags; the hook angle
                    // parameters below are always set to a right angle.
                    famIns.LookupParameter("左侧弯钩").Set(sv);
                    famIns.LookupParameter("右侧弯钩").Set(ev);
                    famIns.LookupParameter("左侧弯钩角度").Set(Math.PI / 2.0);
                    famIns.LookupParameter("右侧弯钩角度").Set(Math.PI / 2.0);
                    famIns.LookupParameter("左侧弯钩直段长度").Set(sh.Length.MmToFeet());
                    famIns.LookupParameter("右侧弯钩直段长度").Set(eh.Length.MmToFeet());
                    famIns.LookupParameter("左侧弯钩半径").Set(arcLen.MmToFeet());
                    famIns.LookupParameter("右侧弯钩半径").Set(arcLen.MmToFeet());
                    famIns.LookupParameter("材质").Set(rebarMatToUse.Id);
                    // Horizontal bars are placed with zero tilt.
                    famIns.LookupParameter("倾角").Set(0);

                    // The record stores the bar length in millimetres rounded to two decimals and
                    // the element id as text. It also keeps the hook objects, whose Angle is 0 or
                    // 90 depending on the hook flags.
                    StraightRebar sr = new StraightRebar()
                    {
                        Diameter = (int)settings.OutSlabRebarDiameter,
                        ID = famIns.Id.IntegerValue.ToString(),
                        Length = newLine.Length.FeetToMm(2),
                        Name = "夹心保温水平分布筋",
                        RebarType = RebarType.国标,
                        Center = center1,
                        Normal = direction1,
                        StartHook = sh,
                        EndHook = eh
                    };
                    pcWall.StraightRebars.Add(sr);
                }
            }
        }
        //创建竖直钢筋
        public void CreateVerticalRebars(Family rebarFamily, PlanarFace planarFace, PcWall pcWall)
        {
            // Along-border clearance for vertical bars on the top border; it is also subtracted
            // from the spans below.
            int offset = 40;

            PCFModel settings = _viewModel.Settings;
            var familyDoc = rebarFamily.Document;
            int rabbetDepth = 0;
            if (settings.IsSetTopRabbet)
            {
                rabbetDepth = settings.TopRabbetDepth;
            }

            // Material and type handling matches the horizontal method, under the vertical names.
            var mats = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var rebarMatToUse = mats.Where(a => a.Name == "VerticalRebarMaterial").FirstOrDefault();

            if (rebarMatToUse == null)
            {
                // Duplicate and rename
                rebarMatToUse = mats.First().Duplicate("VerticalRebarMaterial");

                // Change colour 
                Color revitColour = new Color((byte)127, (byte)223, (byte)255);

                rebarMatToUse.Color = revitColour;
                rebarMatToUse.SurfacePatternColor = revitColour;
                rebarMatToUse.CutPatternColor = revitColour;

            }

            var familySymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol fs1 = familySymbols.Where(a => a.Name == "夹心保温竖直分布筋").FirstOrDefault();
            if (fs1 == null)
            {
                fs1 = (FamilySymbol)familySymbols.First().Duplicate("夹心保温竖直分布筋");
            }

            if (!fs1.IsActive)
            {
                fs1.Activate();
            }

            Dictionary<String, Line> lines = new Dictionary<string, Line>();
            // Borders are chosen and filtered exactly as in the horizontal method.
            var upborder = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().Y).First();
            var leftBorder = pcWall.OutSlab.Profiles.OrderBy(a => a.CenterPoint().X).First();
            var rightBorder = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().X).First();

            if (settings.IsSetCornerEdge)
            {
                if (settings.CornerTy != CornerType.Left)
                {
                    var flag = (double)rightBorder.Length >=
                               (settings.OutSlabThickness + settings.OutSlabBottomOffset).MmToFeet();
                    if (flag)
                    {
                        lines.Add("Right", rightBorder);
                    }
                }

                if (settings.CornerTy != CornerType.Right)
                {
                    var flag = (double)leftBorder.Length >= settings.OutSlabThickness.MmToFeet();
                    if (flag)
                    {
                        lines.Add("Left", leftBorder);
                    }
                }
            }

            lines.Add("Top", upborder);
            foreach (var l in lines)
            {
                var line = l.Value;
                XYZ widthDir = line.Direction.CrossProduct(-XYZ.BasisZ);

                // Vertical bars sit cover plus half a diameter from the face, the outer of the two
                // layers.
                double offsetToRebar = pcWall.ProtectiveLayerThickness + settings.OutSlabRebarDiameter / 2.0;
                XYZ start = line.GetEndPoint(0);
                XYZ lineDir = line.Direction;
                // Right border bars are laid from its second end back along the border.
                if (l.Key == "Right")
                {
                    start = line.GetEndPoint(1);
                    lineDir = -line.Direction;
                }

                // On side borders the first position is cover plus half a diameter from the
                // corner; on the top border it is the 40 mm clearance.
                if (l.Key != "Top")
                {
                    start = start.Add(lineDir *
                                      (pcWall.ProtectiveLayerThickness + settings.OutSlabRebarDiameter / 2.0).MmToFeet());
                }
                else
                {
                    start = start.Add(lineDir * offset.MmToFeet());
                }

                start = start.Add(widthDir * offsetToRebar.Mm2Feet());
                // Bars start one cover above the slab base.
                start = start.Add(XYZ.BasisZ * pcWall.ProtectiveLayerThickness.MmToFeet());

                var len = line.Length.FeetToMm(2);

                // On the top border the span excludes the clearance at both ends.
                var numRebar = (len - 2 * offset) / settings.OutSlabRebarSpacing;
                var addSpacing = (len - 2 * offset) % settings.OutSlabRebarSpacing;

                int startK = 0;
                if (l.Key != "Top")
                {
                    // On side borders the span excludes one clearance and the corner cover, and
                    // startK = 1 skips position 0, so the first bar stands one spacing in.
                    numRebar = (len - offset - pcWall.ProtectiveLayerThickness - settings.OutSlabRebarDiameter / 2) / settings.OutSlabRebarSpacing;
                    addSpacing = (len - offset - pcWall.ProtectiveLayerThickness - settings.OutSlabRebarDiameter / 2) % settings.OutSlabRebarSpacing;
                    startK = 1;
                }

                // Where the spacing divides the span exactly, its last bar stands at the span's end.
                int num = (int)numRebar + (addSpacing != 0 ? 2 : 1);

                // With no full spacing, the count is forced to one.
                if (numRebar == 0)
                {
                    num = 1;
                }

                List<Line> newCurves = new List<Line>();
                // Regular bars sit one spacing apart. When a remainder exists, the last two gaps
                // are evened out. Top example: a 2000 mm border gives a 1920 mm span; 200 mm
                // spacing gives 9 and 120; num = 11. Bars go at 0 … 1600, then at i = 9 the
                // remaining 320 mm is split into two 160 mm gaps, placing bars at 1760 and 1920.
                for (var i = startK; i < num; i++)
                {
                    if (i >= (num - 2) && addSpacing != 0)
                    {
                        // Half of one spacing plus the remainder, used as each of the last two
                        // gaps.
                        var commSpace = (settings.OutSlabRebarSpacing + addSpacing) / 2.0;

                        var newStart = start.Add(lineDir * (((i - 1) * settings.OutSlabRebarSpacing + commSpace).MmToFeet()));
                        // Bars rise the slab height less top and bottom cover and any rabbet
                        // depth.
                        var newEnd = newStart.Add(XYZ.BasisZ * (settings.OutSlabHeight - 2 * pcWall.ProtectiveLayerThickness - rabbetDepth).MmToFeet());
                        var newStart1 = newStart.Add(lineDir * (commSpace.MmToFeet()));
                        var newEnd1 = newEnd.Add(lineDir * (commSpace.MmToFeet()));

                        Line newLine = Line.CreateBound(newStart, newEnd);
                        Line newLine1 = Line.CreateBound(newStart1, newEnd1);

                        newCurves.Add(newLine);
                        newCurves.Add(newLine1);
                        break;
                    }

                    var newStart0 = start.Add(lineDir * ((double)i * settings.OutSlabRebarSpacing).MmToFeet());

                    var newEnd0 = newStart0.Add(XYZ.BasisZ * (settings.OutSlabHeight - 2 * pcWall.ProtectiveLayerThickness - rabbetDepth).MmToFeet());

                    Line newLine0 = Line.CreateBound(newStart0, newEnd0);
                    newCurves.Add(newLine0);
                }
                // The hook leg spans slab plus insulation thickness, less both covers, the bend
                // radius and half a diameter.
                var arcLen = 16; var leng = settings.InsulationLayerThickness + settings.OutSlabThickness - 2 * pcWall.ProtectiveLayerThickness - arcLen - settings.OutSlabRebarDiameter / 2.0;

                // The recorded hook length is rounded to an integer, while the instance parameters
                // get the unrounded value.
                var sh = new Hook()
                {
                    Angle = 0,
                    Length = Convert.ToInt32(leng), Radius = arcLen
                };
                var eh = new Hook()
                {
                    Angle = 0,
                    Length = Convert.ToInt32(leng),
                    Radius = arcLen
                };
                int sv = 0, ev = 0;
                var isLeftSetEdge = false;
                if (settings.IsSetBottomEdge)
                {
                    isLeftSetEdge = true;
                }

                // Bars run upward, so the start hook is at the bottom. It is added for a bottom
                // edge or when there is no insulation layer.
                if (isLeftSetEdge || !settings.IsSetInsulationLayer)
                {
                    sh.Angle = 90;
                    sv = 1;
                }

                var isRightSetEdge = false;
                if (settings.IsSetTopEdge)
                {
                    isRightSetEdge = true;
                }

                // The top end gets a hook for a top edge or when there is no insulation layer.
                if (!settings.IsSetInsulationLayer || isRightSetEdge)
                {
                    eh.Angle = 90;
                    ev = 1;
                }

                foreach (var newLine in newCurves)
                {
                    var center1 = newLine.CenterPoint();
                    var direction1 = newLine.Direction;
                    var famIns = rebarFamily.Document.FamilyCreate.NewFamilyInstance(planarFace.Reference, center1, direction1, fs1);
                    famIns.LookupParameter("钢筋半径").Set((settings.OutSlabRebarDiameter / 2.0).MmToFeet());
                    famIns.LookupParameter("左侧长度").Set(newLine.Length / 2.0);
                    famIns.LookupParameter("右侧长度").Set(newLine.Length / 2.0);
                    famIns.LookupParameter("左侧弯钩").Set(sv);
                    famIns.LookupParameter("右侧弯钩").Set(ev);
                    famIns.LookupParameter("左侧弯钩角度").Set(Math.PI / 2.0);
                    famIns.LookupParameter("右侧弯钩角度").Set(Math.PI / 2.0);
                    famIns.LookupParameter("左侧弯钩直段长度").Set(leng.MmToFeet());
                    famIns.LookupParameter("右侧弯钩直段长度").Set(leng.MmToFeet());
                    famIns.LookupParameter("左侧弯钩半径").Set(arcLen.MmToFeet());
                    famIns.LookupParameter("右侧弯钩半径").Set(arcLen.MmToFeet());
                    famIns.LookupParameter("材质").Set(rebarMatToUse.Id);

                    // Tilt turns the hooks toward the slab: a quarter turn on the top border, none
                    // on the left and a half turn on the right.
                    if (l.Key == "Top")
                    {
                        famIns.LookupParameter("倾角").Set(Math.PI / 2.0);
                    }
                    else if (l.Key == "Left")
                    {
                        famIns.LookupParameter("倾角").Set(0);
                    }
                    else
                    {
                        famIns.LookupParameter("倾角").Set(Math.PI);
                    }
                    // Each vertical bar is recorded with the same naming, length rounding and
                    // shared hook objects as the horizontal ones.
                    StraightRebar sr = new StraightRebar()
                    {
                        Diameter = (int)settings.OutSlabRebarDiameter,
                        ID = famIns.Id.IntegerValue.ToString(),
                        Length = newLine.Length.FeetToMm(2),
                        Name = "夹心保温竖直分布筋",
                        RebarType = RebarType.国标,
                        Center = center1,
                        Normal = direction1,
                        StartHook = sh,
                        EndHook = eh
                    };
                    pcWall.StraightRebars.Add(sr);
                }
            }
        }
    }
}

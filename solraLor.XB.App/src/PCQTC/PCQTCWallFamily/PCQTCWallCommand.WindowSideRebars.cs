/*
 * Builds the reinforcement beside a window in a wall family document, but only when the wall strip
 * next to the window is wider than 600 mm. Horizontal bar lines are laid up the window height at a
 * 200 mm pitch, with one more bar for any remainder. Each line becomes a straight bar near one
 * face and a mirrored twin near the opposite face, and each end of each line gets a U-shaped tie
 * joining the two faces. Each placed instance is also recorded as a StraightRebar or URear on
 * pcqtcWall, keyed by its element id. Family types and materials are looked up by name and created
 * the first time, so later runs reuse them.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using System.Linq;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.Views;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using solraLor.XB.DB.Rebar;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily
{
    public partial class PCQTCWallCommand : BaseCommand
    {
        /// <summary>
        /// Integer lengths are millimetres and go through MmToFeet before reaching Revit, which
        /// works in feet. planarFace hosts the straight bars, while planarFace1 and planarFace2
        /// host the U ties at the start and end of each line. Placing instances and duplicating
        /// types edits familyDoc, so the caller needs an open transaction on it.
        /// </summary>
        private void CreateWindowSideHRebars(Document familyDoc, Family uRebarFamily, Family straightRebarFamily, PlanarFace planarFace,
                        PlanarFace planarFace1, PlanarFace planarFace2, PCQTCWall pcqtcWall, XYZ origin, int stirrupDiameter, int windowDistanceToDide)
        {
            // Strips of 600 mm or less get no bars at all.
            if (windowDistanceToDide > 600)
            {
                int span = 200;
                // Reuses the symbol with this exact name; otherwise the family's first symbol is
                // duplicated under that name, so First throws if the family has no symbols.
                var rebarTypes = straightRebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
                var rebarType = rebarTypes.Where(a => a.Name == "窗边水平分布钢筋").FirstOrDefault();
                if (rebarType == null)
                {
                    rebarType = rebarTypes.First().Duplicate("窗边水平分布钢筋") as FamilySymbol;
                }
                // NewFamilyInstance cannot place a symbol that has not been activated.
                if (!rebarType.IsActive)
                {
                    rebarType.Activate();
                }

                List<Line> lines = new List<Line>();
                // Integer division counts whole 200 mm pitches over window height plus cover. For
                // example, height 1500 and cover 15 give 1515 / 200 = 7 lines, at 200, 400 … 1400
                // mm above origin.
                int quotients = (_pcqtcDataModel.WindowHeight + pcqtcWall.ProtectiveLayerThickness) / span;

                for (int i = 1; i < quotients + 1; i++)
                {
                    // Each line sits i pitches above origin. It is pushed toward -Y by half the
                    // wall width, less the cover and half the stirrup diameter, which puts the bar
                    // axis just inside the cover on one face.
                    var from = origin.Add(XYZ.BasisZ * i * span.MmToFeet());
                    from = from.Add(-XYZ.BasisY * (pcqtcWall.Width / 2 - pcqtcWall.ProtectiveLayerThickness - stirrupDiameter / 2d).MmToFeet());
                    // The line runs along +X across the strip less cover at both ends; for
                    // example, a distance of 800 with cover 15 gives 770 mm.
                    var to = from.Add(XYZ.BasisX * (windowDistanceToDide - 2 * pcqtcWall.ProtectiveLayerThickness).MmToFeet());
                    var curve = Line.CreateBound(from, to);
                    lines.Add(curve);
                }

                // With the example's remainder of 115, an extra line goes 115 mm above the 1400 mm
                // line, at 1515 mm. It starts from the last line's start point, so it keeps that
                // line's X and Y offsets.
                var remaindar = (_pcqtcDataModel.WindowHeight + pcqtcWall.ProtectiveLayerThickness) % span;
                if (remaindar > 0)
                {
                    var from = lines.Last().GetEndPoint(0).Add(XYZ.BasisZ * remaindar.MmToFeet());
                    var to = from.Add(XYZ.BasisX * (windowDistanceToDide - 2 * pcqtcWall.ProtectiveLayerThickness).MmToFeet());
                    var curve = Line.CreateBound(from, to);
                    lines.Add(curve);
                }

                // The list mats is reused below for the U-tie material. A missing material is made
                // by duplicating the document's first material and giving it a fixed colour.
                var mats = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
                var mat = mats.Where(a => a.Name == "HorizontalRebarMaterial").FirstOrDefault();
                if (mat == null)
                {
                    mat = mats.First().Duplicate("HorizontalRebarMaterial");
                    var color = new Color(0x7f, 0x7f, 0x00);
                    mat.Color = color;
                    mat.SurfacePatternColor = color;
                    mat.CutPatternColor = color;
                }

                foreach (var line in lines)
                {
                    var location = line.CenterPoint();
                    // The instance is centred on the line and aimed along it. Left and right
                    // lengths of half the line each rebuild the full length about that centre, and
                    // the family's hook switches are set to 0.
                    var rebar = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, location, line.Direction, rebarType);
                    rebar.LookupParameter("钢筋半径").Set((stirrupDiameter / 2).MmToFeet());
                    rebar.LookupParameter("左侧长度").Set(line.Length / 2);
                    rebar.LookupParameter("右侧长度").Set(line.Length / 2);
                    rebar.LookupParameter("左侧弯钩").Set(0);
                    rebar.LookupParameter("右侧弯钩").Set(0);
                    rebar.LookupParameter("材质").Set(mat.Id);
                    var hook1 = new Hook { Angle = 0, Length = stirrupDiameter * 5, Radius = stirrupDiameter };
                    var hook2 = new Hook { Angle = 0, Length = stirrupDiameter * 5, Radius = stirrupDiameter };
                    // The record keeps hooks of 5 d length and d radius, even though the placed
                    // family has its hooks off. Its length is the line length passed back through
                    // FeetToMm(2).
                    var cip1 = new StraightRebar { Diameter = stirrupDiameter, ID = rebar.Id.IntegerValue.ToString(), Length = line.Length.FeetToMm(2), Name = "窗边水平分布钢筋", RebarType = pcqtcWall.RebarGrade, Center = location, Normal = line.Direction, StartHook = hook1, EndHook = hook2 };
                    pcqtcWall.StraightRebars.Add(cip1);
                }

                foreach (var hLine in lines)
                {
                    var location = hLine.CenterPoint();
                    // Adding Width - 2Y moves the point to Width - Y, a reflection across y =
                    // Width/2 in feet. For example, with width 200 mm, a bar at y = 30 mm gets a
                    // twin at 170 mm.
                    location = location.Add(XYZ.BasisY * (pcqtcWall.Width.MmToFeet() - 2 * location.Y));
                    var rebar = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, location, hLine.Direction, rebarType);
                    rebar.LookupParameter("钢筋半径").Set((stirrupDiameter / 2).MmToFeet());
                    rebar.LookupParameter("左侧长度").Set(hLine.Length / 2);
                    rebar.LookupParameter("右侧长度").Set(hLine.Length / 2);
                    rebar.LookupParameter("左侧弯钩").Set(0);
                    rebar.LookupParameter("右侧弯钩").Set(0);
                    rebar.LookupParameter("材质").Set(mat.Id);
                    var hook1 = new Hook { Angle = 0, Length = stirrupDiameter * 5, Radius = stirrupDiameter };
                    var hook2 = new Hook { Angle = 0, Length = stirrupDiameter * 5, Radius = stirrupDiameter };
                    var cip1 = new StraightRebar { Diameter = stirrupDiameter, ID = rebar.Id.IntegerValue.ToString(), Length = hLine.Length.FeetToMm(2), Name = "窗边水平分布钢筋", RebarType = pcqtcWall.RebarGrade, Center = location, Normal = hLine.Direction, StartHook = hook1, EndHook = hook2 };
                    pcqtcWall.StraightRebars.Add(cip1);
                }


                //拉筋
                var mat1 = mats.Where(a => a.Name == "URebarMaterial").FirstOrDefault();
                if (mat1 == null)
                {
                    // Same fallback as the horizontal material, but with its own colour.
                    mat1 = mats.First().Duplicate("URebarMaterial");
                    var color = new Color(0x00, 0x7f, 0x5f);
                    mat1.Color = color;
                    mat1.SurfacePatternColor = color;
                    mat1.CutPatternColor = color;
                }

                //窗边拉筋
                var rebarTypes1 = uRebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
                // Same lookup, duplicate and activate steps as the straight bar type, here on the
                // U family.
                var rebarType1 = rebarTypes1.Where(a => a.Name == "窗边U形箍筋").FirstOrDefault();
                if (rebarType1 == null)
                {
                    rebarType1 = rebarTypes1.First().Duplicate("窗边U形箍筋") as FamilySymbol;
                }
                if (!rebarType1.IsActive)
                {
                    rebarType1.Activate();
                }

                // Bend radius in mm for both U legs; the recorded Hook radius uses the same 16.
                var r = 16;
                foreach (var line in lines)
                {
                    var from = line.GetEndPoint(0);
                    // ysd is the gap between this line's Y and its mirrored twin at Width - Y.
                    // Adding half of it moves the point to y = Width/2, midway between the faces.
                    // For example, width 200 and Y 30 give ysd 140 and a point at 100 mm.
                    var ysd = pcqtcWall.Width.MmToFeet() - 2 * from.Y;
                    var from_new = from.Add(XYZ.BasisY * ysd / 2);
                    // The tie is lifted one stirrup diameter above the bar line and moved half a
                    // diameter along +X, into the strip from the line's start.
                    from_new = from_new.Add(XYZ.BasisZ * stirrupDiameter.MmToFeet());
                    from_new = from_new.Add(XYZ.BasisX * stirrupDiameter.MmToFeet() / 2);
                    var rebar = familyDoc.FamilyCreate.NewFamilyInstance(planarFace1.Reference, from_new, XYZ.BasisY, rebarType1);
                    // Each side is half the gap plus half a diameter, so the two sides together
                    // span ysd + d, which BottomLength records. For example, with d = 8, (140 + 8)
                    // / 2 = 74 mm per side and 148 mm in total.
                    var length = (ysd + stirrupDiameter.MmToFeet()) / 2;
                    // Only an instance that was actually created gets parameters and a URear
                    // record.
                    if (rebar != null)
                    {
                        rebar.LookupParameter("左侧弯钩").Set(0);
                        rebar.LookupParameter("右侧弯钩").Set(0);
                        // Legs are 15 d high, for example 120 mm for an 8 mm stirrup; the record's
                        // LeftLength and RightLength repeat this in mm.
                        rebar.LookupParameter("右侧高度").Set(15 * stirrupDiameter.MmToFeet());
                        rebar.LookupParameter("左侧高度").Set(15 * stirrupDiameter.MmToFeet());
                        rebar.LookupParameter("右侧长度").Set(length);
                        rebar.LookupParameter("左侧长度").Set(length);
                        rebar.LookupParameter("右侧弯曲半径").Set(r.MmToFeet());
                        rebar.LookupParameter("左侧弯曲半径").Set(r.MmToFeet());
                        rebar.LookupParameter("钢筋直径").Set(0);
                        rebar.LookupParameter("钢筋直径").Set(stirrupDiameter.MmToFeet());
                        rebar.LookupParameter("材质").Set(mat1.Id);
                        var hook1 = new Hook { Angle = 0, Length = stirrupDiameter * 5, Radius = 16 };
                        var hook2 = new Hook { Angle = 0, Length = stirrupDiameter * 5, Radius = 16 };
                        var cip1 = new URear { ID = rebar.Id.IntegerValue.ToString(), Diameter = stirrupDiameter, RebarType = pcqtcWall.RebarGrade, Name = "填充墙U型钢筋", StartHook = hook1, EndHook = hook2, BottomLength = 2 * length.FeetToMm(2), LeftLength = 15 * stirrupDiameter, RightLength = 15 * stirrupDiameter, Location = from_new, Normal = XYZ.BasisX };
                        pcqtcWall.URears.Add(cip1);
                    }
                }

                foreach (var line in lines)
                {
                    // Repeats the previous loop at each line's far end: it takes the end point,
                    // moves half a diameter toward -X, and uses planarFace2 as host.
                    var from = line.GetEndPoint(1);
                    var ysd = pcqtcWall.Width.MmToFeet() - 2 * from.Y;
                    var from_new = from.Add(XYZ.BasisY * ysd / 2);
                    from_new = from_new.Add(XYZ.BasisZ * stirrupDiameter.MmToFeet());
                    from_new = from_new.Add(XYZ.BasisX * -stirrupDiameter.MmToFeet() / 2);
                    var rebar = familyDoc.FamilyCreate.NewFamilyInstance(planarFace2.Reference, from_new, XYZ.BasisY, rebarType1);
                    var length = (ysd + stirrupDiameter.MmToFeet()) / 2;
                    if (rebar != null)
                    {
                        rebar.LookupParameter("左侧弯钩").Set(0);
                        rebar.LookupParameter("右侧弯钩").Set(0);
                        rebar.LookupParameter("右侧高度").Set(15 * stirrupDiameter.MmToFeet());
                        rebar.LookupParameter("左侧高度").Set(15 * stirrupDiameter.MmToFeet());
                        rebar.LookupParameter("右侧长度").Set(length);
                        rebar.LookupParameter("左侧长度").Set(length);
                        rebar.LookupParameter("右侧弯曲半径").Set(r.MmToFeet());
                        rebar.LookupParameter("左侧弯曲半径").Set(r.MmToFeet());
                        rebar.LookupParameter("钢筋直径").Set(0);
                        rebar.LookupParameter("钢筋直径").Set(stirrupDiameter.MmToFeet());
                        rebar.LookupParameter("材质").Set(mat1.Id);

                        // The work plane is flipped only when the instance allows it. The rotation
                        // is read before the flip and written back negated afterwards, and this
                        // tie is recorded with Normal -X, while start ties use +X.
                        if (rebar.CanFlipWorkPlane)
                        {
                            var angle = rebar.get_Parameter(BuiltInParameter.FAMILY_WORK_PLANE_ROTATION).AsDouble();
                            rebar.IsWorkPlaneFlipped = !rebar.IsWorkPlaneFlipped;
                            rebar.get_Parameter(BuiltInParameter.FAMILY_WORK_PLANE_ROTATION).Set(-angle);
                        }

                        var hook1 = new Hook { Angle = 0, Length = stirrupDiameter * 5, Radius = 16 };
                        var hook2 = new Hook { Angle = 0, Length = stirrupDiameter * 5, Radius = 16 };
                        var cip1 = new URear { ID = rebar.Id.IntegerValue.ToString(), Diameter = stirrupDiameter, RebarType = pcqtcWall.RebarGrade, Name = "填充墙U型钢筋", StartHook = hook1, EndHook = hook2, BottomLength = 2 * length.FeetToMm(2), LeftLength = 15 * stirrupDiameter, RightLength = 15 * stirrupDiameter, Location = from_new, Normal = -XYZ.BasisX };
                        pcqtcWall.URears.Add(cip1);
                    }
                }
            }
        }
    }
}

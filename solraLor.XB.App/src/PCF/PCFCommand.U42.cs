/*
 * Places U42 family instances around an exterior slab inside a family document and builds a
 * rectangular extrusion beside each one, returning the instances and handing the extrusions back
 * through an out list. PutU42 uses the first type of the given family, picks three slab profile
 * lines by their midpoints and the ±X facing faces of the slab, then branches on the
 * IsSetCornerEdge setting: with it, positions come from the profile lines and the corner type;
 * without it, from the extreme coordinates of outSlabPointList. Side placements form vertical
 * columns spaced 1000 mm apart, while top and bottom placements are single midpoint points or
 * pairs inset 500 mm from the ends of leftLine. Each side has its own IsSet…U42 flag, and the
 * matching Edge flag decides whether a second extrusion is made and the instance is hosted on the
 * first extrusion's face instead of on a slab face. Since it creates elements through
 * FamilyCreate, it must run in a family document with an open transaction.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCWall;
using solraLor.XB.App.PCF.ViewModels;
using solraLor.XB.DB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Json;
using solraLor.XB.App.PCB;
using System.Security.Policy;
#endregion

namespace solraLor.XB.App.PCF
{
    public partial class PCFCommand : BaseCommand
    {
        
        //压型板侧墙上边挂U42
        private List<FamilyInstance> PutU42(Document familyDoc, Family u42Family, List<PlanarFace> planarFaces,PcWall pcWall, List<XYZ> outSlabPointList, out List<Extrusion> extrusionList)
        {
            // All four sizes are millimetres and are converted with MmToFeet wherever they are
            // used, because Revit geometry is measured in feet. u42Width is the 130 mm side of
            // every profile rectangle, u42Height is the height of the first row in a side column,
            // u42NodeOffset is the 80 mm inset from a line end or from the top and bottom planes,
            // and gap is the vertical spacing between rows.
            int u42Width = 130;
            int u42Height = 230;
            int u42NodeOffset = 80;
            int gap = 1000;

            // Every placement flag and slab dimension used below is read from this settings
            // object; the method only reads it.
            var dataModel = _viewModel.Settings;
            // Maps each type id of the family to its element in familyDoc; the as cast yields null
            // for any element that is not a FamilySymbol.
            var symbolIds = from a in u42Family.GetFamilySymbolIds() select familyDoc.GetElement(a) as FamilySymbol;
            var fmbOl = symbolIds.ToList();
            // Only the first type of the family is used for every instance created here; First
            // throws if the family has no types.
            var families = fmbOl.First();
            // Revit requires a symbol to be active before instances of it can be created, so the
            // type is activated once, ahead of every NewFamilyInstance call below.
            if (!families.IsActive)
            {
                families.Activate();
            }

            // Assigned before any branch so the out parameter is set on every path, and stays
            // empty when no flag is on. Each placement appends two extrusions when its Edge flag
            // is set and one otherwise.
            extrusionList = new List<Extrusion>();

            // Collects every placed instance in creation order; this list is the return value.
            List<FamilyInstance> instanceList = new List<FamilyInstance>();
            // Records the profile line each side was built from under the keys Right, Left and
            // Top. Dictionary.Add throws on a repeated key; each key is added at most once per
            // call.
            var dicLines = new Dictionary<string, Line>();
            //取出 10 左slab
            var leftLine = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().Y).First();
            //取出 9 下slab
            var bottomLine = pcWall.OutSlab.Profiles.OrderBy(a => a.CenterPoint().X).First();
            //取出 8 右slab
            var rightLine = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().X).First();

            // Slab faces whose normal is +X, ordered by the distance of their origin from the
            // model origin, nearest first; leftFace is the fallback host on the left side when no
            // edge extrusion is requested.
            var noX = planarFaces.Where(a => a.FaceNormal.IsAlmostEqualTo(XYZ.BasisX)).OrderBy(a => a.Origin.DistanceTo(XYZ.Zero)).ToList();
            var leftFace = noX.First();

            // Faces whose normal is -X, ordered farthest first, so rightFace is the -X face lying
            // furthest from the model origin. Both lookups throw if no face has the required
            // normal.
            var px = planarFaces.Where(a => a.FaceNormal.IsAlmostEqualTo(-XYZ.BasisX)).OrderByDescending(a => a.Origin.DistanceTo(XYZ.Zero)).ToList();
            var rightFace = px.First();

            // With the corner-edge option, positions are taken from the slab profile lines and the
            // corner type. Without it, the else branch further down derives them from the extreme
            // coordinates of outSlabPointList and a fixed -Y direction.
            if (dataModel.IsSetCornerEdge)
            {
                // The -Y facing slab face, used as the fallback host for every placement in this
                // branch that is built on leftLine.
                var my = GeometryUtils.GetFace(planarFaces, -XYZ.BasisY);
                //处理去左边角处理
                if (dataModel.CornerTy != CornerType.Left)
                {
                    // The right side is only built when rightLine is at least as long as slab
                    // thickness plus bottom offset, both converted from mm to feet to match
                    // Line.Length. Because the test is CornerTy != Left, any corner type other
                    // than Left or Right runs this block and the left-side block below; Left sends
                    // the right column to the else branch, which uses leftLine instead.
                    if (rightLine.Length.CompareTo((dataModel.OutSlabThickness + dataModel.OutSlabBottomOffset).MmToFeet())>= 0)
                    {
                        // Stored before any placement, so the line is recorded even when none of
                        // the right-side flags is set.
                        dicLines.Add("Right", rightLine);
                        // Horizontal unit vector perpendicular to rightLine: crossing (dx, dy, 0)
                        // with (0, 0, -1) gives (-dy, dx, 0), the direction turned 90°
                        // anticlockwise in plan, e.g. (1, 0, 0) becomes (0, 1, 0). Every profile
                        // in this block is pushed along it by slab thickness and then by
                        // insulation thickness.
                        var shu = rightLine.Direction.CrossProduct(-XYZ.BasisZ);
                        if (dataModel.IsSetRightU42)
                        {
                            // The first row sits 80 mm along the line from its start and 230 mm
                            // above that point; the height is relative to the start point's Z, not
                            // to any level.
                            var goP5 = rightLine.GetEndPoint(0);
                            goP5 = goP5.Add(rightLine.Direction * u42NodeOffset.MmToFeet());
                            goP5 = goP5.Add(XYZ.BasisZ * u42Height.MmToFeet());

                            // Row count minus one, since each row is 1000 mm higher than the last.
                            // Example: OutSlabHeight 3000 gives 2770 / 1000, so k runs 0, 1, 2 and
                            // the rows sit at 230, 1230 and 2230 mm above the start point.
                            var a = (dataModel.OutSlabHeight - u42Height) / gap;

                            for (int k = 0; k <= a; k++)
                            {
                                // Row k is lifted k × 1000 mm above the first row; this point is
                                // also where the instance of the row is placed.
                                var goP6 = goP5.Add(XYZ.BasisZ * k * gap.MmToFeet());
                                // Moving out by slab thickness along shu and back 80 mm along the
                                // line puts the profile centre on the vertical through the line's
                                // start point, one slab thickness to the side.
                                var uGoP1 = goP6.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                                    .Add(-rightLine.Direction * u42NodeOffset.MmToFeet());
                                // uGoP2 and uGoP3 are 65 mm above and below the centre, and uGoP4
                                // and uGoP5 are those two pushed a further insulation thickness
                                // along shu, so the rectangle is 130 mm tall, insulation-thick,
                                // and stands in the vertical plane across the line.
                                var uGoP2 = uGoP1.Add(XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                                var uGoP3 = uGoP1.Add(-XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                                var uGoP4 = uGoP2.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                                var uGoP5 = uGoP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                                // Closed loop P2 → P4 → P5 → P3 → P2, each segment starting where
                                // the previous one ends. If InsulationLayerThickness is 0, two
                                // segments have zero length and Line.CreateBound throws.
                                var uGoList = new List<Line>
                                {
                                    Line.CreateBound(uGoP2, uGoP4),
                                    Line.CreateBound(uGoP4, uGoP5),
                                    Line.CreateBound(uGoP5, uGoP3),
                                    Line.CreateBound(uGoP3, uGoP2)
                                };

                                // The same 130 mm, in feet, is passed to CreateExtrusion as its
                                // height argument for every profile in this method.
                                var height = u42Width.MmToFeet();

                                // With the right-edge flag the loop is extruded twice, once with
                                // each value of the boolean argument, and the instance is hosted
                                // on the -X facing face of the first (true) extrusion. Without it
                                // only the false extrusion is made and the instance is hosted on
                                // the slab's rightFace.
                                if (dataModel.IsSetRightEdge)
                                {
                                    var extrusion = CreateExtrusion(familyDoc, uGoList, true, height, rightLine.Direction);
                                    extrusionList.Add(extrusion);
                                    var extrusion1 = CreateExtrusion(familyDoc, uGoList, false, height, rightLine.Direction);
                                    extrusionList.Add(extrusion1);
                                    // GetFaces reads the faces of the new extrusion, and GetFace
                                    // then picks the one facing -X as the host for this row.
                                    var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                                    var face = GeometryUtils.GetFace(faces, -XYZ.BasisX);

                                    // Face overload of NewFamilyInstance: the row point as
                                    // location, XYZ.Zero as reference direction, and the activated
                                    // first type.
                                    var instance =
                                        familyDoc.FamilyCreate.NewFamilyInstance(face, goP6, XYZ.Zero, families);
                                    instanceList.Add(instance);

                                }
                                else
                                {
                                    // Here the instance is created before its extrusion, the
                                    // reverse of the edge case; both still land in their lists in
                                    // loop order.
                                    var instance = familyDoc.FamilyCreate.NewFamilyInstance(rightFace, goP6, XYZ.Zero, families);
                                    instanceList.Add(instance);
                                    var extrusion = CreateExtrusion(familyDoc, uGoList, false, height, rightLine.Direction);
                                    extrusionList.Add(extrusion);
                                } 
                            }

                        }
                        // A single bottom placement at the midpoint of rightLine, taken
                        // independently of the right column above.
                        if (dataModel.IsSetBottomU42)
                        {
                            // The instance point itself is pushed out by slab thickness along shu
                            // before moving to the midpoint and up 80 mm, so the instance and
                            // profile share the same offset.
                            var goP7 = rightLine.GetEndPoint(0).Add(shu * dataModel.OutSlabThickness.MmToFeet());
                            // Direction × Length / 2 moves from the start to the midpoint; e.g. a
                            // 1200 mm line puts the point 600 mm from its start.
                            goP7 = goP7.Add(rightLine.Direction * rightLine.Length / 2);
                            goP7 = goP7.Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());

                            // The profile drops back to the start point's height and lies flat:
                            // ±65 mm along the line and insulation thickness along shu, giving a
                            // horizontal 130 mm by insulation-thick rectangle.
                            var rGoP1 = goP7.Add(-XYZ.BasisZ * u42NodeOffset.MmToFeet());
                            var rGoP2 = rGoP1.Add(rightLine.Direction * (u42Width / 2d).MmToFeet());
                            var rGoP3 = rGoP1.Add(-rightLine.Direction * (u42Width / 2d).MmToFeet());
                            var rGoP4 = rGoP2.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                            var rGoP5 = rGoP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                            var rGoList = new List<Line>
                            {
                                Line.CreateBound(rGoP2, rGoP4),
                                Line.CreateBound(rGoP4, rGoP5),
                                Line.CreateBound(rGoP5, rGoP3),
                                Line.CreateBound(rGoP3, rGoP2)
                            };
                            var height = u42Width.MmToFeet();
                            // Same two-way choice as the right column, with +Z as the direction
                            // argument; the edge case hosts on the -X face of the first extrusion,
                            // the other case on rightFace.
                            if (dataModel.IsSetBottomEdge)
                            {
                                var extrusion = CreateExtrusion(familyDoc, rGoList, true, height, XYZ.BasisZ);
                                extrusionList.Add(extrusion);
                                var extrusion1 = CreateExtrusion(familyDoc, rGoList, false, height, XYZ.BasisZ);
                                extrusionList.Add(extrusion1);
                                var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                                var face = GeometryUtils.GetFace(faces, -XYZ.BasisX);

                                var instance =
                                    familyDoc.FamilyCreate.NewFamilyInstance(face, goP7, XYZ.Zero, families);
                                instanceList.Add(instance);

                            }
                            else
                            {
                                var extrusion = CreateExtrusion(familyDoc, rGoList, false, height, XYZ.BasisZ);
                                extrusionList.Add(extrusion);

                                // This call passes rightFace.Reference, the Reference overload,
                                // while the other fallbacks in this method pass the Face object
                                // itself.
                                var instance = familyDoc.FamilyCreate.NewFamilyInstance(rightFace.Reference, goP7, XYZ.Zero, families);
                                instanceList.Add(instance);

                            }
                        }
                        // A single top placement at the same midpoint, with the instance 80 mm
                        // below OutSlabHeight and the profile rectangle built at OutSlabHeight
                        // itself.
                        if (dataModel.IsSetTopU42)
                        {
                            var goP1 = rightLine.GetEndPoint(0).Add(shu * dataModel.OutSlabThickness.MmToFeet());
                            goP1 = goP1.Add(rightLine.Direction * rightLine.Length / 2);
                            // Example: OutSlabHeight 3000 puts goP1 2920 mm above the line start,
                            // and goP2 and the whole profile at 3000 mm.
                            goP1 = goP1.Add(XYZ.BasisZ * (dataModel.OutSlabHeight - u42NodeOffset).MmToFeet());

                            var goP2 = goP1.Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());
                            var goP3 = goP2.Add(rightLine.Direction * (u42Width / 2d).MmToFeet());
                            var goP4 = goP2.Add(-rightLine.Direction * (u42Width / 2d).MmToFeet());
                            var goP5 = goP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                            var goP6 = goP4.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                            var goList = new List<Line>
                            {
                                Line.CreateBound(goP3, goP5),
                                Line.CreateBound(goP5, goP6),
                                Line.CreateBound(goP6, goP4),
                                Line.CreateBound(goP4, goP3)
                            };
                            var height = u42Width.MmToFeet();
                            // Top profiles take -Z as the direction argument, the opposite of the
                            // bottom ones; the host choice matches the other right-side
                            // placements.
                            if (dataModel.IsSetTopEdge)
                            {

                                var extrusion = CreateExtrusion(familyDoc, goList, true, height, -XYZ.BasisZ);
                                extrusionList.Add(extrusion);
                                var extrusion1 = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                                extrusionList.Add(extrusion1);
                                var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                                var face = GeometryUtils.GetFace(faces, -XYZ.BasisX);

                                var instance =
                                    familyDoc.FamilyCreate.NewFamilyInstance(face, goP1, XYZ.Zero, families);
                                instanceList.Add(instance);

                            }
                            else
                            {
                                var extrusion = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                                extrusionList.Add(extrusion); 

                                // Without the top-edge flag the instance is hosted on the slab's
                                // rightFace at the point 80 mm below the top.
                                var instance = familyDoc.FamilyCreate.NewFamilyInstance(rightFace, goP1, XYZ.Zero, families);
                                instanceList.Add(instance);

                            }
                        }
                    }
                }
                else
                {
                    //去右边角处理
                    if (dataModel.IsSetRightU42)
                    {
                        // Corner type Left: the right-side column is built on leftLine instead,
                        // with no length check, its own perpendicular, and the -Y face as host
                        // instead of -X.
                        var shu = leftLine.Direction.CrossProduct(-XYZ.BasisZ);
                        var goP5 = leftLine.GetEndPoint(0);
                        goP5 = goP5.Add(leftLine.Direction * u42NodeOffset.MmToFeet());
                        goP5 = goP5.Add(XYZ.BasisZ * u42Height.MmToFeet());

                        // Same row count as the other columns; e.g. OutSlabHeight 2230 gives
                        // exactly 2, so k runs 0 to 2 and the top row sits at 2230 mm.
                        var a = (dataModel.OutSlabHeight - u42Height)/gap;

                        for (int k = 0; k <= a; k++)
                        {
                            var goP6 = goP5.Add(XYZ.BasisZ * k * gap.MmToFeet());
                            // Back 80 mm along leftLine from the row point, so the profile centre
                            // is on the vertical through leftLine's start, offset by slab
                            // thickness along shu.
                            var uGoP1 = goP6.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                                .Add(-leftLine.Direction * u42NodeOffset.MmToFeet());
                            var uGoP2 = uGoP1.Add(XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                            var uGoP3 = uGoP1.Add(-XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                            var uGoP4 = uGoP2.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                            var uGoP5 = uGoP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                            var uGoList = new List<Line>
                            {
                                Line.CreateBound(uGoP2, uGoP4),
                                Line.CreateBound(uGoP4, uGoP5),
                                Line.CreateBound(uGoP5, uGoP3),
                                Line.CreateBound(uGoP3, uGoP2)
                            };
                            var height = u42Width.MmToFeet();
                            if (dataModel.IsSetRightEdge)
                            {
                                // Extruded with leftLine.Direction as the direction argument in
                                // both cases, matching the right column built on rightLine.
                                var extrusion = CreateExtrusion(familyDoc, uGoList, true, height, leftLine.Direction);
                                extrusionList.Add(extrusion);
                                var extrusion1 = CreateExtrusion(familyDoc, uGoList, false, height, leftLine.Direction);
                                extrusionList.Add(extrusion1);
                                var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                                // The host face here is the -Y face of the extrusion, since this
                                // column lies along leftLine rather than on an X-facing side.
                                var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                                var instance =
                                    familyDoc.FamilyCreate.NewFamilyInstance(face, goP6, XYZ.Zero, families);
                                instanceList.Add(instance);

                            }
                            else
                            {
                                // Fallback host is the slab's -Y face found at the start of the
                                // corner branch.
                                var instance = familyDoc.FamilyCreate.NewFamilyInstance(my, goP6, XYZ.Zero, families);
                                instanceList.Add(instance);
                                var extrusion = CreateExtrusion(familyDoc, uGoList, false, height, leftLine.Direction);
                                extrusionList.Add(extrusion);
                            }
                        }
                    }
                }
                // Runs for every corner type except Right; with Right, the else branch below
                // builds the left column on leftLine instead of bottomLine.
                if (dataModel.CornerTy != CornerType.Right)
                {
                    // The length threshold here is slab thickness only, without the bottom offset
                    // that the rightLine test adds.
                    if (bottomLine.Length.CompareTo(dataModel.OutSlabThickness.MmToFeet()) >= 0)
                    {
                        // Stored before any placement, so the Left key is recorded even when no
                        // left-side flag is set.
                        dicLines.Add("Left", bottomLine);
                        var shu = bottomLine.Direction.CrossProduct(-XYZ.BasisZ);

                        if (dataModel.IsSetLeftU42)
                        {
                            // The left column starts from the end point of bottomLine and steps
                            // back 80 mm, mirroring the right column that starts from rightLine's
                            // start point.
                            var goP6 = bottomLine.GetEndPoint(1);
                            goP6 = goP6.Add(-bottomLine.Direction * u42NodeOffset.MmToFeet());
                            goP6 = goP6.Add(XYZ.BasisZ * u42Height.MmToFeet());

                            // Same row count formula, so the left and right columns have the same
                            // number of rows for a given OutSlabHeight.
                            var a = (dataModel.OutSlabHeight - u42Height) / gap;

                            for (int k = 0; k <= a; k++)
                            {
                                var goP7 = goP6.Add(XYZ.BasisZ * k * gap.MmToFeet());
                                // Stepping +80 mm along the line returns to the end point, so the
                                // profile centre is on the vertical through bottomLine's end,
                                // offset by slab thickness along shu.
                                var lGoP1 = goP7.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                                    .Add(bottomLine.Direction * u42NodeOffset.MmToFeet());
                                var lGoP2 = lGoP1.Add(XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                                var lGoP3 = lGoP1.Add(-XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                                var lGoP4 = lGoP2.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                                var lGoP5 = lGoP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                                var lGoList = new List<Line>
                                {
                                    Line.CreateBound(lGoP2, lGoP4),
                                    Line.CreateBound(lGoP4, lGoP5),
                                    Line.CreateBound(lGoP5, lGoP3),
                                    Line.CreateBound(lGoP3, lGoP2)
                                };
                                var height = u42Width.MmToFeet();
                                if (dataModel.IsSetLeftEdge)
                                {
                                    // Extruded with -bottomLine.Direction as the direction
                                    // argument and hosted on the +X face of the first extrusion,
                                    // the mirror of the -X face used on the right.
                                    var extrusion = CreateExtrusion(familyDoc, lGoList, true, height, -bottomLine.Direction);
                                    extrusionList.Add(extrusion);
                                    var extrusion1 = CreateExtrusion(familyDoc, lGoList, false, height, -bottomLine.Direction);
                                    extrusionList.Add(extrusion1);
                                    var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                                    var face = GeometryUtils.GetFace(faces, XYZ.BasisX);

                                    var instance =
                                        familyDoc.FamilyCreate.NewFamilyInstance(face, goP7, XYZ.Zero, families);
                                    instanceList.Add(instance);
                                }
                                else
                                {
                                    // Without the left-edge flag the instance is hosted on
                                    // leftFace, the nearest +X slab face.
                                    var instance = familyDoc.FamilyCreate.NewFamilyInstance(leftFace, goP7, XYZ.Zero, families);
                                    instanceList.Add(instance);
                                    var extrusion = CreateExtrusion(familyDoc, lGoList, false, height, -bottomLine.Direction);
                                    extrusionList.Add(extrusion);
                                }
                            }

                        }
                        // A bottom placement at the midpoint of bottomLine, made in addition to
                        // any placed at the midpoint of rightLine when both side blocks run.
                        if (dataModel.IsSetBottomU42)
                        {
                            var goP9 = bottomLine.GetEndPoint(1);
                            // Subtracting half the length from the end point reaches the same
                            // midpoint as adding it to the start point.
                            goP9 = goP9.Add(-bottomLine.Direction * bottomLine.Length / 2);
                            goP9 = goP9.Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());

                            // Here slab thickness is applied only to the profile point, not to the
                            // instance point goP9, so the instance sits on the line while its
                            // profile is offset; the rightLine case offsets both.
                            var lGoP7 = goP9.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                                .Add(-XYZ.BasisZ * u42NodeOffset.MmToFeet());
                            var lGoP8 = lGoP7.Add(bottomLine.Direction * (u42Width / 2d).MmToFeet());
                            var lGoP9 = lGoP7.Add(-bottomLine.Direction * (u42Width / 2d).MmToFeet());
                            var lGoP10 = lGoP8.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                            var lGoP11 = lGoP9.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                            var lGoList = new List<Line>
                            {
                                Line.CreateBound(lGoP8, lGoP10),
                                Line.CreateBound(lGoP10, lGoP11),
                                Line.CreateBound(lGoP11, lGoP9),
                                Line.CreateBound(lGoP9, lGoP8)
                            };

                            var height = u42Width.MmToFeet();
                            if (dataModel.IsSetBottomEdge)
                            {
                                // Extruded with +Z as the direction argument and hosted on the +X
                                // face of the first extrusion, or on leftFace without the
                                // bottom-edge flag.
                                var extrusion = CreateExtrusion(familyDoc, lGoList, true, height, XYZ.BasisZ);
                                extrusionList.Add(extrusion);
                                var extrusion1 = CreateExtrusion(familyDoc, lGoList, false, height, XYZ.BasisZ);
                                extrusionList.Add(extrusion1);
                                var faces = PcbFloorUitils.GetFaces(extrusion).ToList();
                                var face = GeometryUtils.GetFace(faces, XYZ.BasisX);
                                var instance =
                                    familyDoc.FamilyCreate.NewFamilyInstance(face, goP9, XYZ.Zero, families);
                                instanceList.Add(instance);
                            }
                            else
                            {
                                var extrusion = CreateExtrusion(familyDoc, lGoList, false, height, XYZ.BasisZ);
                                extrusionList.Add(extrusion);
                                var instance = familyDoc.FamilyCreate.NewFamilyInstance(leftFace, goP9, XYZ.Zero, families);
                                instanceList.Add(instance);
                            }
                        }
                        // A top placement at the midpoint of bottomLine, 80 mm below OutSlabHeight
                        // for the instance and at OutSlabHeight for the profile.
                        if (dataModel.IsSetTopU42)
                        {
                            var goP3 = bottomLine.GetEndPoint(1);
                            goP3 = goP3.Add(-bottomLine.Direction * bottomLine.Length / 2);
                            goP3 = goP3.Add(XYZ.BasisZ * (dataModel.OutSlabHeight - u42NodeOffset).MmToFeet());

                            // As in the bottom case, only the profile is pushed out by slab
                            // thickness; the instance point goP3 stays on the line itself.
                            var goP4 = goP3.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                                .Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());
                            var goP5 = goP4.Add(bottomLine.Direction * (u42Width / 2d).MmToFeet());
                            var goP6 = goP4.Add(-bottomLine.Direction * (u42Width / 2d).MmToFeet());
                            var goP7 = goP5.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                            var goP8 = goP6.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                            var goList = new List<Line>
                            {
                                Line.CreateBound(goP5, goP7),
                                Line.CreateBound(goP7, goP8),
                                Line.CreateBound(goP8, goP6),
                                Line.CreateBound(goP6, goP5)
                            };

                            var height = u42Width.MmToFeet();
                            if (dataModel.IsSetTopEdge)
                            {
                                // Top profiles take -Z as the direction argument; host is the +X
                                // face of the first extrusion or leftFace.
                                var extrusion = CreateExtrusion(familyDoc, goList, true, height, -XYZ.BasisZ);
                                extrusionList.Add(extrusion);
                                var extrusion1 = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                                extrusionList.Add(extrusion1);
                                var faces = PcbFloorUitils.GetFaces(extrusion).ToList();
                                var face = GeometryUtils.GetFace(faces, XYZ.BasisX);
                                var instance =
                                    familyDoc.FamilyCreate.NewFamilyInstance(face, goP3, XYZ.Zero, families);
                                instanceList.Add(instance);
                            }
                            else
                            {
                                var extrusion = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                                extrusionList.Add(extrusion);
                                var instance = familyDoc.FamilyCreate.NewFamilyInstance(leftFace, goP3, XYZ.Zero, families);
                                instanceList.Add(instance);
                            }
                        }
                    }
                }
                else
                {
                    //去右边角处理
                    var shu = leftLine.Direction.CrossProduct(-XYZ.BasisZ);
                    // Corner type Right: the left column is built from the end point of leftLine,
                    // with the perpendicular taken from leftLine and no length check.
                    if (dataModel.IsSetLeftU42)
                    {
                        var goP6 = leftLine.GetEndPoint(1);
                        goP6 = goP6.Add(-leftLine.Direction * u42NodeOffset.MmToFeet());
                        // First row 80 mm back from leftLine's end and 230 mm above that point.
                        goP6 = goP6.Add(XYZ.BasisZ * u42Height.MmToFeet());

                        var a = (dataModel.OutSlabHeight - u42Height) / gap;

                        for (int k = 0; k <= a; k++)
                        {
                            var goP7 = goP6.Add(XYZ.BasisZ * k * gap.MmToFeet());
                            // Stepping +80 mm along leftLine returns to its end point, so the
                            // profile centre lies on that vertical, offset by slab thickness along
                            // shu.
                            var lGoP1 = goP7.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                                .Add(leftLine.Direction * u42NodeOffset.MmToFeet());
                            var lGoP2 = lGoP1.Add(XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                            var lGoP3 = lGoP1.Add(-XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                            var lGoP4 = lGoP2.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                            var lGoP5 = lGoP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                            var lGoList = new List<Line>
                            {
                                Line.CreateBound(lGoP2, lGoP4),
                                Line.CreateBound(lGoP4, lGoP5),
                                Line.CreateBound(lGoP5, lGoP3),
                                Line.CreateBound(lGoP3, lGoP2)
                            };

                            var height = u42Width.MmToFeet();
                            if (dataModel.IsSetLeftEdge)
                            {
                                // Extruded with -leftLine.Direction as the direction argument,
                                // mirroring the right column built on leftLine with +Direction.
                                var extrusion = CreateExtrusion(familyDoc, lGoList, true, height, -leftLine.Direction);
                                extrusionList.Add(extrusion);
                                var extrusion1 = CreateExtrusion(familyDoc, lGoList, false, height, -leftLine.Direction);
                                extrusionList.Add(extrusion1);
                                var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                                // The host face is the -Y face of the extrusion, as for the other
                                // columns built on leftLine.
                                var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                                var instance =
                                    familyDoc.FamilyCreate.NewFamilyInstance(face, goP7, XYZ.Zero, families);
                                instanceList.Add(instance);
                            }
                            else
                            {
                                // Fallback host is the slab's -Y face found at the start of the
                                // corner branch.
                                var instance = familyDoc.FamilyCreate.NewFamilyInstance(my, goP7, XYZ.Zero, families);
                                instanceList.Add(instance);
                                var extrusion = CreateExtrusion(familyDoc, lGoList, false, height, -leftLine.Direction);
                                extrusionList.Add(extrusion);

                            }
                        }
                    }
                }

                // Top placements along leftLine run for every corner type whenever IsSetTopU42 is
                // set, in addition to any top placement made above at the midpoint of rightLine or
                // bottomLine.
                if (dataModel.IsSetTopU42)
                {
                    var shu = leftLine.Direction.CrossProduct(-XYZ.BasisZ);
                    // Writes the text Top to the trace listeners; it has no effect on the
                    // geometry.
                    System.Diagnostics.Trace.TraceInformation("Top");
                    // Local inset in mm from each end of leftLine; the two top placements sit 500
                    // mm from its start and 500 mm from its end.
                    var nodeOffset = 500;
                    var goP1 = leftLine.GetEndPoint(0);
                    goP1 = goP1.Add(leftLine.Direction * nodeOffset.MmToFeet());
                    // The instance point is 80 mm below OutSlabHeight, measured from the Z of
                    // leftLine's start point.
                    goP1 = goP1.Add(XYZ.BasisZ * (dataModel.OutSlabHeight - u42NodeOffset).MmToFeet());

                    // The profile is moved out by slab thickness along shu and up 80 mm to
                    // OutSlabHeight; the instance point goP1 stays on the line.
                    var goP2 = goP1.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                        .Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());
                    var goP3 = goP2.Add(leftLine.Direction * (u42Width / 2d).MmToFeet());
                    var goP4 = goP2.Add(-leftLine.Direction * (u42Width / 2d).MmToFeet());
                    var goP5 = goP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                    var goP6 = goP4.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                    var goList = new List<Line>
                    {
                        Line.CreateBound(goP3, goP5),
                        Line.CreateBound(goP5, goP6),
                        Line.CreateBound(goP6, goP4),
                        Line.CreateBound(goP4, goP3)
                    };

                    var height = u42Width.MmToFeet();
                    // Declared here and assigned after the first placement, when it becomes the
                    // point of the second one.
                    XYZ goP7;
                    if (dataModel.IsSetTopEdge)
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, true, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var extrusion1 = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion1);
                        var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                        // Host face is the -Y face of the first extrusion, or the slab's -Y face
                        // without the top-edge flag.
                        var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                        var instance =
                            familyDoc.FamilyCreate.NewFamilyInstance(face, goP1, XYZ.Zero, families);
                        instanceList.Add(instance);

                    }
                    else
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var instance = familyDoc.FamilyCreate.NewFamilyInstance(my, goP1, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }


                    // Second placement: leftLine.Length is in feet, so the 500 mm inset is
                    // converted before subtracting. Example: a 6000 mm line gives points at 500 mm
                    // and 5500 mm along it; a line under 1000 mm makes the two swap sides, and one
                    // under 500 mm puts the second before the start point.
                    goP7 = leftLine.GetEndPoint(0);
                    goP7 = goP7.Add(leftLine.Direction * (leftLine.Length - nodeOffset.MmToFeet()));
                    goP7 = goP7.Add(XYZ.BasisZ * (dataModel.OutSlabHeight - u42NodeOffset).MmToFeet());

                    // The first placement's variables are reused for the second, and goList is
                    // replaced by a new list, so the list already passed to CreateExtrusion is not
                    // modified.
                    goP2 = goP7.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                        .Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());
                    goP3 = goP2.Add(leftLine.Direction * (u42Width / 2d).MmToFeet());
                    goP4 = goP2.Add(-leftLine.Direction * (u42Width / 2d).MmToFeet());
                    goP5 = goP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                    goP6 = goP4.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                    goList = new List<Line>
                    {
                        Line.CreateBound(goP3, goP5),
                        Line.CreateBound(goP5, goP6),
                        Line.CreateBound(goP6, goP4),
                        Line.CreateBound(goP4, goP3)
                    };

                    // Same two-way choice as the first top placement, so both ends always get the
                    // same kind of host.
                    if (dataModel.IsSetTopEdge)
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, true, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var extrusion1 = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion1);
                        var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                        var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                        var instance =
                            familyDoc.FamilyCreate.NewFamilyInstance(face, goP7, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }
                    else
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var instance = familyDoc.FamilyCreate.NewFamilyInstance(my, goP7, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }

                }

                // Bottom pair along leftLine, also independent of the corner type and of any
                // bottom placement made at a midpoint above.
                if (dataModel.IsSetBottomU42)
                {
                    var shu = leftLine.Direction.CrossProduct(-XYZ.BasisZ);
                    // Writes the text Bottom to the trace listeners; geometry is unaffected.
                    System.Diagnostics.Trace.TraceInformation("Bottom");
                    var nodeOffset = 500;
                    var goP1 = leftLine.GetEndPoint(0);
                    goP1 = goP1.Add(leftLine.Direction * nodeOffset.MmToFeet());
                    // Instance point 80 mm above the start of leftLine; the profile below drops
                    // back to the start point's height and takes +Z as the direction argument.
                    goP1 = goP1.Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());

                    var goP2 = goP1.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                        .Add(-XYZ.BasisZ * u42NodeOffset.MmToFeet());
                    var goP3 = goP2.Add(leftLine.Direction * (u42Width / 2d).MmToFeet());
                    var goP4 = goP2.Add(-leftLine.Direction * (u42Width / 2d).MmToFeet());
                    var goP5 = goP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                    var goP6 = goP4.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                    var goList = new List<Line>
                    {
                        Line.CreateBound(goP3, goP5),
                        Line.CreateBound(goP5, goP6),
                        Line.CreateBound(goP6, goP4),
                        Line.CreateBound(goP4, goP3)
                    };

                    var height = u42Width.MmToFeet();
                    XYZ goP7;
                    if (dataModel.IsSetBottomEdge)
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, true, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var extrusion1 = CreateExtrusion(familyDoc, goList, false, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion1);
                        var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                        // Host face is the -Y face of the first extrusion, or the slab's -Y face
                        // without the bottom-edge flag.
                        var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                        var instance =
                            familyDoc.FamilyCreate.NewFamilyInstance(face, goP1, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }
                    else
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, false, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var instance = familyDoc.FamilyCreate.NewFamilyInstance(my, goP1, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }


                    // Second bottom point 500 mm back from the end of leftLine, at the same 80 mm
                    // height as the first.
                    goP7 = leftLine.GetEndPoint(0);
                    goP7 = goP7.Add(leftLine.Direction * (leftLine.Length - nodeOffset.MmToFeet()));
                    goP7 = goP7.Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());

                    // Rebuilds the profile around the second point using the same slab and
                    // insulation offsets as the first.
                    goP2 = goP7.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                        .Add(-XYZ.BasisZ * u42NodeOffset.MmToFeet());
                    goP3 = goP2.Add(leftLine.Direction * (u42Width / 2d).MmToFeet());
                    goP4 = goP2.Add(-leftLine.Direction * (u42Width / 2d).MmToFeet());
                    goP5 = goP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                    goP6 = goP4.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                    goList = new List<Line>
                    {
                        Line.CreateBound(goP3, goP5),
                        Line.CreateBound(goP5, goP6),
                        Line.CreateBound(goP6, goP4),
                        Line.CreateBound(goP4, goP3)
                    };

                    if (dataModel.IsSetBottomEdge)
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, true, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var extrusion1 = CreateExtrusion(familyDoc, goList, false, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion1);
                        var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                        var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                        var instance =
                            familyDoc.FamilyCreate.NewFamilyInstance(face, goP7, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }
                    else
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, false, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var instance = familyDoc.FamilyCreate.NewFamilyInstance(my, goP7, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }
                }
            }
            else
            {
                // Without the corner-edge option, the slab's -Y face is the fallback host for
                // every placement in this branch.
                var faceNoX = GeometryUtils.GetFace(planarFaces, -XYZ.BasisY);

                // minX and lineY set the origin of both side columns: lineY is the lowest Y among
                // points whose X is below half the slab length in feet. Min throws if
                // outSlabPointList is empty or no point passes that filter.
                var minX =  outSlabPointList.Min(a => a.X);
                var lineY = outSlabPointList.Where(x=> x.X< (dataModel.OutSlabLength.MmToFeet()/2) ).Min(a => a.Y);
                // Unlike the corner branch, Z here is absolute: 230 mm plus OutSlabBottomOffset,
                // then the point moves 80 mm along +X. Example: an offset of 100 mm gives the
                // first row at Z 330 mm and X = minX + 80 mm.
                var lastZ = u42Height.MmToFeet();
                var insPoint = new XYZ(minX,lineY,lastZ);
                insPoint = insPoint.Add(XYZ.BasisZ* dataModel.OutSlabBottomOffset.MmToFeet());
                insPoint = insPoint.Add(XYZ.BasisX * u42NodeOffset.MmToFeet());

                // A fixed -Y replaces the line-derived perpendicular; the side columns below
                // offset their profiles only by insulation thickness, not by slab thickness.
                var shu = -XYZ.BasisY;

                if (dataModel.IsSetLeftU42)
                {
                    // Same row count formula as the corner branch, measured up from insPoint
                    // rather than from a profile line.
                    var a = (dataModel.OutSlabHeight - u42Height) / gap;

                    for (int k = 0; k <= a; k++)
                    {
                        // Row point k × 1000 mm above insPoint; the instance is placed here, and
                        // the profile is centred 80 mm back toward -X, on the vertical through
                        // minX.
                        var goP5 = insPoint.Add(XYZ.BasisZ * k * gap.MmToFeet());
                        var goP6 = goP5.Add(-XYZ.BasisX * u42NodeOffset.MmToFeet());
                        var goP7 = goP6.Add(XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                        var goP8 = goP6.Add(-XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                        var goP9 = goP7.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                        var goP10 = goP8.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                        var goList5 = new List<Line>
                        {
                            Line.CreateBound(goP7, goP9),
                            Line.CreateBound(goP9, goP10),
                            Line.CreateBound(goP10, goP8),
                            Line.CreateBound(goP8, goP7)
                        };

                        var height = u42Width.MmToFeet();
                        if (dataModel.IsSetLeftEdge)
                        {
                            // Extruded with +X as the direction argument and hosted on the -Y face
                            // of the first extrusion, or on the slab's -Y face without the
                            // left-edge flag.
                            var extrusion = CreateExtrusion(familyDoc, goList5, true, height, XYZ.BasisX);
                            extrusionList.Add(extrusion);
                            var extrusion1 = CreateExtrusion(familyDoc, goList5, false, height, XYZ.BasisX);
                            extrusionList.Add(extrusion1);
                            var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                            var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                            var instance =
                                familyDoc.FamilyCreate.NewFamilyInstance(face, goP5, XYZ.Zero, families);
                            instanceList.Add(instance);

                        }
                        else
                        {
                            var instance = familyDoc.FamilyCreate.NewFamilyInstance(faceNoX, goP5, XYZ.Zero, families);
                            instanceList.Add(instance);
                            var extrusion = CreateExtrusion(familyDoc, goList5, false, height, XYZ.BasisX);
                            extrusionList.Add(extrusion);
                        }
                    }
                }

                if (dataModel.IsSetRightU42)
                {
                    // The right column shares insPoint and the row count with the left one, so
                    // both have the same rows.
                    var a = (dataModel.OutSlabHeight - u42Height) / gap;
                    for (int k = 0; k <= a; k++)
                    {
                        var goP5 = insPoint.Add(XYZ.BasisZ * k * gap.MmToFeet());
                        // The right column is reached from insPoint by OutSlabLength − 160 mm,
                        // then 80 mm more for the profile. Example: a 6000 mm slab puts the
                        // instance at minX + 5920 mm and the profile at minX + 6000 mm, mirroring
                        // the left column's 80 mm inset.
                        var goP6 = goP5.Add(XYZ.BasisX * (dataModel.OutSlabLength-2*u42NodeOffset).MmToFeet());
                        var goP7 = goP6.Add(XYZ.BasisX * u42NodeOffset.MmToFeet());
                        var goP8 = goP7.Add(XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                        var goP9 = goP7.Add(-XYZ.BasisZ * (u42Width / 2d).MmToFeet());
                        var goP10 = goP8.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                        var goP11 = goP9.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                        var goList12 = new List<Line>
                        {
                            Line.CreateBound(goP8, goP10),
                            Line.CreateBound(goP10, goP11),
                            Line.CreateBound(goP11, goP9),
                            Line.CreateBound(goP9, goP8)
                        };
                        var height = u42Width.MmToFeet();
                        if (dataModel.IsSetRightEdge)
                        {
                            // Extruded with -X as the direction argument, the opposite of the left
                            // column, and hosted on the -Y face of the first extrusion or on the
                            // slab's -Y face.
                            var extrusion = CreateExtrusion(familyDoc, goList12, true, height, -XYZ.BasisX);
                            extrusionList.Add(extrusion);
                            var extrusion1 = CreateExtrusion(familyDoc, goList12, false, height, -XYZ.BasisX);
                            extrusionList.Add(extrusion1);
                            var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                            var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                            var instance =
                                familyDoc.FamilyCreate.NewFamilyInstance(face, goP6, XYZ.Zero, families);
                            instanceList.Add(instance);

                        }
                        else
                        {
                            var instance = familyDoc.FamilyCreate.NewFamilyInstance(faceNoX, goP6, XYZ.Zero, families);
                            instanceList.Add(instance);
                            var extrusion = CreateExtrusion(familyDoc, goList12, false, height, -XYZ.BasisX);
                            extrusionList.Add(extrusion);
                        }
                    }
                }

                // The top pair in this branch still uses leftLine and the 500 mm insets, but
                // pushes the profile out along the fixed -Y direction instead of a perpendicular
                // to the line.
                if (dataModel.IsSetTopU42)
                {
                    var nodeOffset = 500;
                    var goP1 = leftLine.GetEndPoint(0);
                    goP1 = goP1.Add(leftLine.Direction * nodeOffset.MmToFeet());
                    goP1 = goP1.Add(XYZ.BasisZ * (dataModel.OutSlabHeight - u42NodeOffset).MmToFeet());

                    // Profile moved out by slab thickness along -Y and up 80 mm to OutSlabHeight;
                    // the instance point stays 80 mm lower on the line.
                    var goP2 =goP1.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                        .Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());
                    var goP3 = goP2.Add(leftLine.Direction * (u42Width / 2d).MmToFeet());
                    var goP4 = goP2.Add(-leftLine.Direction * (u42Width / 2d).MmToFeet());
                    var goP5 = goP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                    var goP6 = goP4.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                    var goList = new List<Line>
                    {
                        Line.CreateBound(goP3, goP5),
                        Line.CreateBound(goP5, goP6),
                        Line.CreateBound(goP6, goP4),
                        Line.CreateBound(goP4, goP3)
                    };

                    var height = u42Width.MmToFeet();
                    XYZ goP7;
                    // Host choice matches the corner branch: the -Y face of the first extrusion
                    // with the top-edge flag, otherwise the slab's -Y face.
                    if (dataModel.IsSetTopEdge)
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, true, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var extrusion1 = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion1);
                        var faces = PcbFloorUitils.GetFaces(extrusion).ToList();
                        var face = GeometryUtils.GetFace( faces, -XYZ.BasisY);
                        var instance =
                            familyDoc.FamilyCreate.NewFamilyInstance(face, goP1, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }
                    else
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var instance = familyDoc.FamilyCreate.NewFamilyInstance(faceNoX, goP1, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }


                    // Second top point 500 mm back from the end of leftLine, with its profile
                    // rebuilt from the same offsets.
                    goP7 = leftLine.GetEndPoint(0);
                    goP7 = goP7.Add(leftLine.Direction * (leftLine.Length - nodeOffset.MmToFeet()));
                    goP7 = goP7.Add(XYZ.BasisZ * (dataModel.OutSlabHeight - u42NodeOffset).MmToFeet());

                    goP2 = goP7.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                        .Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());
                    goP3 = goP2.Add(leftLine.Direction * (u42Width / 2d).MmToFeet());
                    goP4 = goP2.Add(-leftLine.Direction * (u42Width / 2d).MmToFeet());
                    goP5 = goP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                    goP6 = goP4.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                    goList = new List<Line>
                    {
                        Line.CreateBound(goP3, goP5),
                        Line.CreateBound(goP5, goP6),
                        Line.CreateBound(goP6, goP4),
                        Line.CreateBound(goP4, goP3)
                    };

                    if (dataModel.IsSetTopEdge)
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, true, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var extrusion1 = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion1);
                        var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                        var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                        var instance =
                            familyDoc.FamilyCreate.NewFamilyInstance(face, goP7, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }
                    else
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, false, height, -XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var instance = familyDoc.FamilyCreate.NewFamilyInstance(faceNoX, goP7, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }

                }

                // The bottom pair mirrors the top pair: instance points 80 mm above leftLine's
                // start height, profiles at that height taking +Z as the direction argument.
                if (dataModel.IsSetBottomU42)
                {
                    var nodeOffset = 500;
                    var goP1 = leftLine.GetEndPoint(0);
                    goP1 = goP1.Add(leftLine.Direction * nodeOffset.MmToFeet());
                    goP1 = goP1.Add(XYZ.BasisZ *  u42NodeOffset.MmToFeet());

                    var goP2 = goP1.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                        .Add(-XYZ.BasisZ * u42NodeOffset.MmToFeet());
                    var goP3 = goP2.Add(leftLine.Direction * (u42Width / 2d).MmToFeet());
                    var goP4 = goP2.Add(-leftLine.Direction * (u42Width / 2d).MmToFeet());
                    var goP5 = goP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                    var goP6 = goP4.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                    var goList = new List<Line>
                    {
                        Line.CreateBound(goP3, goP5),
                        Line.CreateBound(goP5, goP6),
                        Line.CreateBound(goP6, goP4),
                        Line.CreateBound(goP4, goP3)
                    };

                    var height = u42Width.MmToFeet();
                    XYZ goP7;
                    // Host is the -Y face of the first extrusion with the bottom-edge flag,
                    // otherwise the slab's -Y face.
                    if (dataModel.IsSetBottomEdge)
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, true, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var extrusion1 = CreateExtrusion(familyDoc, goList, false, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion1);
                        var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                        var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                        var instance =
                            familyDoc.FamilyCreate.NewFamilyInstance(face, goP1, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }
                    else
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, false, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var instance = familyDoc.FamilyCreate.NewFamilyInstance(faceNoX, goP1, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }


                    // Second bottom point 500 mm back from the end of leftLine, at the same 80 mm
                    // height as the first.
                    goP7 = leftLine.GetEndPoint(0);
                    goP7 = goP7.Add(leftLine.Direction * (leftLine.Length - nodeOffset.MmToFeet()));
                    goP7 = goP7.Add(XYZ.BasisZ * u42NodeOffset.MmToFeet());

                    goP2 = goP7.Add(shu * dataModel.OutSlabThickness.MmToFeet())
                        .Add(-XYZ.BasisZ * u42NodeOffset.MmToFeet());
                    goP3 = goP2.Add(leftLine.Direction * (u42Width / 2d).MmToFeet());
                    goP4 = goP2.Add(-leftLine.Direction * (u42Width / 2d).MmToFeet());
                    goP5 = goP3.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());
                    goP6 = goP4.Add(shu * dataModel.InsulationLayerThickness.MmToFeet());

                    goList = new List<Line>
                    {
                        Line.CreateBound(goP3, goP5),
                        Line.CreateBound(goP5, goP6),
                        Line.CreateBound(goP6, goP4),
                        Line.CreateBound(goP4, goP3)
                    };

                    if (dataModel.IsSetBottomEdge)
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, true, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var extrusion1 = CreateExtrusion(familyDoc, goList, false, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion1);
                        var faces = PcbFloorUitils.GetFaces(extrusion).ToList();

                        var face = GeometryUtils.GetFace(faces, -XYZ.BasisY);

                        var instance =
                            familyDoc.FamilyCreate.NewFamilyInstance(face, goP7, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }
                    else
                    {
                        var extrusion = CreateExtrusion(familyDoc, goList, false, height, XYZ.BasisZ);
                        extrusionList.Add(extrusion);
                        var instance = familyDoc.FamilyCreate.NewFamilyInstance(faceNoX, goP7, XYZ.Zero, families);
                        instanceList.Add(instance);
                    }
                }


            }


            // The Top key is recorded from leftLine after all placements, on every path that
            // reaches this point.
            dicLines.Add("Top", leftLine);

            // Instances come back in the order they were created: side columns and midpoint
            // placements first, then the top pair and the bottom pair along leftLine; the
            // extrusions reach the caller only through extrusionList.
            return instanceList;
        }

    }

}

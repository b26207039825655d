/*
 * Builds the reinforcement inside a precast wall family document in three passes: diagonal tie
 * bars across the wall thickness, and two rows of U-shaped bars at the top and bottom edges. All
 * three methods read the shared position lists `_horizontal_U_Rebar_Positions` and
 * `_vertical_U_Rebar_Positions`, plus `_pcqtcDataModel`. Each places family instances on the given
 * face's reference and fills their named parameters. Each bar also gets a matching model record,
 * whose ID is the new element id, appended to the wall's `StraightRebars` or `URears` lists. A
 * method reuses its named material and family type if they exist, otherwise it duplicates the
 * first of each and renames the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.ApplicationServices;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily {
    public partial class PCQTCWallCommand : BaseCommand {
        /// <summary>
        /// Places tie bars on a staggered grid whose rows are horizontal-bar heights and whose
        /// columns are vertical-bar positions. It skips the bottom and top rows and the first
        /// column, and spaces both directions by minimum distances. The position lists need at
        /// least three heights and two columns, because entries are removed and then `First()` is
        /// read; any odd row also reads index 1 of the trimmed column list.
        /// </summary>
        void CreateWallPullRebars(Document familyDoc, PlanarFace planarFace,
                                Family rebarFamily, DB.PC.PCQTCWall pcqtcWall) {
            // The 6 mm tie diameter feeds the family radius parameter (3 mm) and the model hook
            // length (5 × 6 = 30 mm).
            int straightRebarDiameter = 6;//拉筋直径（mm）
            // Threshold in millimetres for the column scan below: a tie is placed once the next
            // column would be at least this far from the last tie in the row.
            int horizontalSpacing = 600;//横向间距
            int windowRebarDiameter = _pcqtcDataModel.WindowDistributionRebarDiameter;//交窗钢筋直径

            // Working copies sorted along X and Z, so removing entries here leaves the shared
            // fields untouched.
            var horizontalLocations2 =
                    _horizontal_U_Rebar_Positions.OrderBy(a => a.X).ToList();
            var verticalLocations2 =
                   _vertical_U_Rebar_Positions.OrderBy(a => a.Z).ToList();
            //底下开始的第一个水平钢筋

            verticalLocations2.RemoveAt(0);
            //顶端倒数的第一个水平钢筋
            verticalLocations2.RemoveAt(verticalLocations2.Count - 1);
            // Drops the lowest-X column; the first tie column in a row is therefore the second
            // position overall.
            horizontalLocations2.RemoveAt(0);
            // Tracks the Z of the last row that received ties, starting at the lowest remaining
            // height.
            double z = verticalLocations2.First().Z;
            List<XYZ> locations = new List<XYZ>();
            // Counts the rows that received ties; its parity picks the starting column so adjacent
            // rows are staggered.
            int ind = 0;

            for (int i = 0; i < verticalLocations2.Count; i++) {
                // Height in millimetres above the last used row. With rows at 100, 300, 550 and
                // 800 mm, 100 is taken as the first row. 300 is only 200 above it and is skipped.
                // 550 is 450 above 100 and is taken. 800 is only 250 above 550 and is skipped.
                int mc = verticalLocations2[i].Z.FeetToMm(2) - z.FeetToMm(2);
                if (i == 0 || mc >= 400) {
                    double x;
                    int j = 0;
                    // Even-counted rows start at the first remaining column and odd rows at the
                    // next one. `j` stays at the start index, so the scan below resumes one column
                    // later.
                    if (ind % 2 == 0) {
                        x = horizontalLocations2.First().X;
                        locations.Add(new XYZ(x, horizontalLocations2.First().Y,
                                         verticalLocations2[i].Z));
                    } else {
                        //间距偏差一个横向钢筋的高度
                        j = 1;
                        x = horizontalLocations2[j].X;
                        locations.Add(new XYZ(x,
                                       horizontalLocations2[j].Y, verticalLocations2[i].Z));
                    }
                    // Scans from the position after the start and places a tie at position j when the next
                    // position is at least 600 mm beyond the last placed tie, so spacing stays
                    // under 600 mm without going past the last position. With positions at 0, 300,
                    // 600 and 900 mm, starting at 0: 600 - 0 is not yet 600 at j=1, so a tie goes
                    // at 300 when j=1 looks ahead to 600... only once the look-ahead reaches 600
                    // mm is the current point taken.
                    for (j++; j < horizontalLocations2.Count - 1; j++) {
                        // Distance from the last tie in this row to the column after `j`. With
                        // columns at 0, 200, 400, 600 and 800 mm, starting at 0: at j=1 the
                        // look-ahead gives 400 (skip); at j=2 it gives 600, so a tie goes at 400.
                        // At j=3, 800 − 400 = 400 (skip). The row gets ties at 0 and 400, and the
                        // last column is never chosen.
                        double mcp = horizontalLocations2[j + 1].X.FeetToMm(2) - x.FeetToMm(2);
                        if (mcp >= horizontalSpacing) {
                            x = horizontalLocations2[j].X;
                            locations.Add(new XYZ(horizontalLocations2[j].X,
                                           horizontalLocations2[j].Y, verticalLocations2[i].Z));
                        }
                    }
                    // Updated only when a row receives ties, so the 400 mm gap is always measured
                    // from the last tied row, not the last row seen.
                    ind++;
                    z = verticalLocations2[i].Z;
                }
            }

            //创建拉筋族实例
            var materials = new FilteredElementCollector(familyDoc)
                .OfClass(typeof(Material)).Cast<Material>().ToList();
            // Tie material is looked up by name. When it is absent it is created once and
            // coloured, so later calls reuse it. `First()` requires the family document to contain
            // at least one material.
            Material material = materials.Where(a => a.Name == "pullRebarMaterial")
                 .FirstOrDefault();
            if (material == null) {
                material = materials.First().Duplicate("pullRebarMaterial");
                Color mc = new Color(205, 133, 63);
                material.Color = mc;
                material.SurfacePatternColor = mc;
                material.CutPatternColor = mc;
            }

            // Every type of the rebar family is loaded so one can be picked by name or cloned.
            var familySymbols = rebarFamily.GetFamilySymbolIds()
                  .Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();

            FamilySymbol familySymbol = familySymbols
               .Where(a => a.Name == "有窗填充墙拉筋").FirstOrDefault();
            // A missing tie type is made by duplicating the family's first type under the tie
            // name.
            if (familySymbol == null) {
                familySymbol = familySymbols.First().Duplicate("有窗填充墙拉筋")
                    as FamilySymbol;
            }
            // Revit requires a family symbol to be active before `NewFamilyInstance` can place it.
            if (!familySymbol.IsActive) {
                familySymbol.Activate();
            }

            // Each tie spans the wall thickness symmetrically about mid-width, lengthened by three
            // bar diameters. For width 200 mm, location Y 30 mm and diameter 8 mm: dy = 200 − 60 +
            // 24 = 164. The start Y is 30 − 12 = 18 and the end Y is 182, so the centre sits at
            // 100 = width / 2.
            foreach (var location in locations) {
                //最外侧水平钢筋布置点的间距
                double dy = pcqtcWall.Width.MmToFeet() - location.Y * 2 +
                                         3 * windowRebarDiameter.MmToFeet();
                XYZ startPoint = location;
                //basisY方向偏差钢筋厚度
                startPoint = startPoint.Add(-XYZ.BasisY *
                              (3 * windowRebarDiameter.MmToFeet() / 2));
                //basisX方向偏差一个钢筋直径表示在钢筋上
                startPoint = startPoint.Add(XYZ.BasisX *
                              windowRebarDiameter.MmToFeet());
                // Together with the X shift above, this raises the tie by one bar diameter so it
                // rests against the horizontal bar it hooks.
                startPoint = startPoint.Add(
                    XYZ.BasisZ * windowRebarDiameter.MmToFeet());
                XYZ endPoint = startPoint.Add(XYZ.BasisY * dy);
                Line line = Line.CreateBound(startPoint, endPoint);
                // The instance is placed at the line's midpoint. Each side is then set to half the
                // length, so the family reproduces the full span.
                XYZ centerPoint = line.CenterPoint();

                // The line direction (along +Y) becomes the instance's reference direction on the
                // face.
                var familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(
                               planarFace.Reference, centerPoint,
                               line.Direction, familySymbol);
                // The family takes a radius, so half the 6 mm diameter, converted to feet, is
                // written.
                familyInstance.LookupParameter("钢筋半径")
                    .Set((straightRebarDiameter / 2.0).MmToFeet());
                //左侧间距，为直线的和的一般
                familyInstance.LookupParameter("左侧长度")
                    .Set(line.Length / 2.0);
                //右侧间距，为直线的和的一般
                familyInstance.LookupParameter("右侧长度")
                   .Set(line.Length / 2.0);
                // Both hook tails get a 30 mm straight segment, the same value as the model hooks'
                // 5 × 6 mm.
                familyInstance.LookupParameter("左侧弯钩直段长度")
                    .Set((30.0).MmToFeet());
                familyInstance.LookupParameter("右侧弯钩直段长度")
                    .Set((30.0).MmToFeet());
                //左侧弯钩
                familyInstance.LookupParameter("左侧弯钩").Set(1);
                //右侧弯钩
                familyInstance.LookupParameter("右侧弯钩").Set(1);
                // All ties share the material found or created above.
                familyInstance.LookupParameter("材质")
                          .Set(material.Id);
                //设置拉筋为空间钢筋
                familyInstance.LookupParameter("倾角").Set(Math.PI / 4);
                //生成这根直钢筋模型
                //拉筋
                DB.Hook begin = new DB.Hook() {
                    Angle = 135,
                    Length = straightRebarDiameter * 5,
                    Radius = 16
                };
                //拉筋
                DB.Hook end = new DB.Hook() {
                    Angle = 135,
                    Length = straightRebarDiameter * 5,
                    Radius = 16
                };
                // Model record in millimetres: the length is converted back from feet, and the
                // centre and direction repeat the placement values. The ID ties it to the created
                // element.
                var model = new DB.StraightRebar() {
                    Diameter = straightRebarDiameter,
                    ID = familyInstance.Id.IntegerValue.ToString(),
                    Length = line.Length.FeetToMm(2),
                    Name = "有窗填充墙拉筋",
                    RebarType = pcqtcWall.RebarGrade,
                    Center = centerPoint,
                    //箍筋的法线
                    Normal = line.Direction,
                    StartHook = begin,
                    EndHook = end
                };
                (pcqtcWall as DB.PC.PCQTWall).StraightRebars.Add(model);
            }
        }

        /// <summary>
        /// Places one U bar at every vertical-bar column, raised above the column's point by
        /// `_ruleValue`. Each U spans the wall thickness, centred on its mid-width. Uses the same
        /// material and type lookup-or-create steps as the other methods.
        /// </summary>
        void CreateHorizontal_Up_URebars(Document familyDoc, PlanarFace planarFace,
                            Family rebarFamily, DB.PC.PCQTCWall pcqtcWall) {
            //横向钢筋的直径
            //鞍筋的直径
            int windowRebarDiameter = _pcqtcDataModel.WindowDistributionRebarDiameter;
            // Bend radius of 16 mm for both U corners, written to the family in feet.
            int bendingRadius = 16;
            //安定定为600mm
            int horizontalSpacing = 600;
            //钢筋材质
            var materials = new FilteredElementCollector(familyDoc)
                .OfClass(typeof(Material)).Cast<Material>().ToList();
            Material material = materials.Where(a => a.Name == "URebarMaterial")
                 .FirstOrDefault();
            if (material == null) {
                material = materials.First().Duplicate("URebarMaterial");
                Color color = new Color(0, 127, 95);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            //钢筋族实例
            var familySymbols = rebarFamily.GetFamilySymbolIds()
                  .Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();

            FamilySymbol familySymbol = familySymbols
               .Where(a => a.Name == "填充墙U型钢筋").FirstOrDefault();
            if (familySymbol == null) {
                familySymbol = familySymbols.First().Duplicate("填充墙U型钢筋")
                    as FamilySymbol;
            }
            if (!familySymbol.IsActive) {
                familySymbol.Activate();
            }
            //按X方向升序排序
            var horizontalLocations = _horizontal_U_Rebar_Positions
                .OrderBy(a => a.X).ToList();
            // X is sorted ascending, so the last index is the highest-X column; the loop treats
            // that one differently.
            double x = horizontalLocations.First().X;
            for (int i = 0; i < horizontalLocations.Count; i++) {
                FamilyInstance familyInstance = null;
                XYZ location = horizontalLocations[i];
                //最外侧QTC下方那一排水平钢筋布置点的间距
                double dy = pcqtcWall.Width.MmToFeet() - location.Y * 2;
                // Moves Y to mid-width: Y + (W − 2Y) / 2 = W / 2 for any location Y.
                XYZ point = location.Add(XYZ.BasisY * dy / 2.0);
                // `windowRebarDiameter / 2` is integer division, so an odd diameter such as 7
                // gives 3 mm, not 3.5.
                point = point.Add(XYZ.BasisZ * (_ruleValue - windowRebarDiameter / 2).MmToFeet());
                // The highest-X U is shifted back by one diameter and all others forward by one
                // diameter, so every U sits on the inner side of its column.
                if (i == horizontalLocations.Count - 1) {
                    point = point.Add(-XYZ.BasisX * windowRebarDiameter.MmToFeet());
                    familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, point, XYZ.BasisY, familySymbol);
                } else {
                    point = point.Add(XYZ.BasisX * windowRebarDiameter.MmToFeet());
                    familyInstance =
                    familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, point, XYZ.BasisY, familySymbol);
                    x = horizontalLocations[i].X;
                }
                //钢筋长度的一半
                var length_half = (dy + windowRebarDiameter * 3.0.MmToFeet()) / 2.0;
                // The half length above adds three diameters to the span between outer bar
                // positions. For width 200 mm, Y 30 mm and diameter 8 mm: (140 + 24) / 2 = 82 mm
                // per side, and the model's bottom length is 164 mm.
                if (familyInstance != null) {
                    //左侧弯钩
                    familyInstance.LookupParameter("左侧弯钩").Set(0);
                    //右侧弯钩
                    familyInstance.LookupParameter("右侧弯钩").Set(0);
                    // Both legs are 15 diameters tall, e.g. 120 mm for an 8 mm bar. This matches
                    // `LeftLength` and `RightLength` in the model record.
                    familyInstance.LookupParameter("右侧高度")
                        .Set(windowRebarDiameter * 15.0.MmToFeet());
                    familyInstance.LookupParameter("左侧高度")
                        .Set(windowRebarDiameter * 15.0.MmToFeet());
                    //长度均分
                    familyInstance.LookupParameter("右侧长度")
                        .Set(length_half);
                    familyInstance.LookupParameter("左侧长度")
                       .Set(length_half);
                    //弯曲半径
                    familyInstance.LookupParameter("右侧弯曲半径")
                        .Set(bendingRadius.MmToFeet());
                    familyInstance.LookupParameter("左侧弯曲半径")
                        .Set(bendingRadius.MmToFeet());
                    familyInstance.LookupParameter("钢筋直径").Set(0);
                    familyInstance.LookupParameter("钢筋直径")
                       .Set(windowRebarDiameter.MmToFeet());
                    familyInstance.LookupParameter("材质")
                              .Set(material.Id);

                    // Hooks are recorded with angle 0 and a five-diameter length, matching the
                    // hook switches set to 0 on the instance above.
                    DB.Hook begin = new DB.Hook() {
                        Angle = 0,
                        Length = windowRebarDiameter * 5,
                        Radius = windowRebarDiameter
                    };
                    DB.Hook end = new DB.Hook() {
                        Angle = 0,
                        Length = windowRebarDiameter * 5,
                        Radius = windowRebarDiameter
                    };
                   
                   
                    // U-bar record whose legs point up (+Z). Bottom length is rounded to whole
                    // millimetres from twice the half length.
                    var model = new DB.Rebar.URear {
                        ID = familyInstance.Id.IntegerValue.ToString(),
                        Diameter = windowRebarDiameter,
                        RebarType = pcqtcWall.RebarGrade,
                        Name = "填充墙U型钢筋",
                        StartHook = begin,
                        EndHook = end,
                        BottomLength = Convert.ToInt32(
                            length_half.FeetToMm(2) * 2),
                        LeftLength = 15 * windowRebarDiameter,
                        RightLength = 15 * windowRebarDiameter,
                        Location = point,
                        Normal = XYZ.BasisZ
                    };
                    (pcqtcWall as DB.PC.PCQTWall).URears.Add(model);
                }
            }
        }


        /// <summary>
        /// Like the top row, but the first and last columns are skipped. The bar sits at a fixed
        /// height taken from the vertical position list, and the instance's offset parameter is set
        /// from `BottomOffset`. The model records legs pointing down.
        /// </summary>
        void CreateHorizontal_Down_URebars(Document familyDoc, PlanarFace planarFace,
                             Family rebarFamily, DB.PC.PCQTCWall pcqtcWall) {
            //横向钢筋的直径
            //鞍筋的直径
            int windowRebarDiameter = _pcqtcDataModel.WindowDistributionRebarDiameter;
            int bendingRadius = 16;
            //安定定为600
            int horizontalSpacing = 600;
            var materials = new FilteredElementCollector(familyDoc)
                .OfClass(typeof(Material)).Cast<Material>().ToList();
            Material material = materials.Where(a => a.Name == "URebarMaterial")
                 .FirstOrDefault();
            if (material == null) {
                material = materials.First().Duplicate("URebarMaterial");
                Color color = new Color(0, 127, 95);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }

            var familySymbols = rebarFamily.GetFamilySymbolIds()
                  .Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();

            FamilySymbol familySymbol = familySymbols
               .Where(a => a.Name == "填充墙U型钢筋").FirstOrDefault();
            if (familySymbol == null) {
                familySymbol = familySymbols.First().Duplicate("填充墙U型钢筋")
                    as FamilySymbol;
            }
            if (!familySymbol.IsActive) {
                familySymbol.Activate();
            }
            //按X方向升序排序
            var horizontalLocations = _horizontal_U_Rebar_Positions
                .OrderBy(a => a.X).ToList();
            double x = horizontalLocations.First().X;
            for (int i = 0; i < horizontalLocations.Count; i++) {
                // Skipping both end columns means lists with two or fewer columns produce no bars
                // here.
                if (i == 0 || i == horizontalLocations.Count - 1) {
                    //第一个与最后一个鞍筋省略
                    continue;
                }
                FamilyInstance familyInstance = null;
                XYZ location = horizontalLocations[i];
                //最外侧QTC下方那一排水平钢筋布置点的间距
                double dy = pcqtcWall.Width.MmToFeet() - location.Y * 2;
                // Same mid-width centring as the top row: the resulting Y is always W / 2.
                XYZ point = location.Add(XYZ.BasisY * dy / 2.0);
                // Z is replaced rather than offset. It is the Z of the list's last vertical
                // position plus (d + d) / 2 = d mm, since both terms read the same diameter.
                point = new XYZ(point.X, point.Y,
                    _vertical_U_Rebar_Positions.Last().Z + 
                    (windowRebarDiameter + _pcqtcDataModel.
                    WindowDistributionRebarDiameter).MmToFeet() / 2.0);

                //过头半个钢筋直径避免与角落U型钢筋干涉
                point = point.Add(XYZ.BasisX * windowRebarDiameter.MmToFeet());
                // Placed with +Y as the reference direction, like the top row. Orientation
                // differences appear only in the offset parameter and the model normal.
                familyInstance =
                familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, point, XYZ.BasisY, familySymbol);
                x = horizontalLocations[i].X;
                //钢筋长度的一半
                var length_half = (dy + windowRebarDiameter * 3.0.MmToFeet()) / 2.0;

                if (familyInstance != null) {
                    //左侧弯钩
                    familyInstance.LookupParameter("左侧弯钩").Set(0);
                    //右侧弯钩
                    familyInstance.LookupParameter("右侧弯钩").Set(0);
                    familyInstance.LookupParameter("右侧高度")
                        .Set(windowRebarDiameter * 15.0.MmToFeet());
                    familyInstance.LookupParameter("左侧高度")
                        .Set(windowRebarDiameter * 15.0.MmToFeet());
                    //长度均分
                    familyInstance.LookupParameter("右侧长度")
                        .Set(length_half);
                    familyInstance.LookupParameter("左侧长度")
                       .Set(length_half);
                    //弯曲半径
                    familyInstance.LookupParameter("右侧弯曲半径")
                        .Set(bendingRadius.MmToFeet());
                    familyInstance.LookupParameter("左侧弯曲半径")
                        .Set(bendingRadius.MmToFeet());
                    familyInstance.LookupParameter("钢筋直径").Set(0);
                    familyInstance.LookupParameter("钢筋直径")
                       .Set(windowRebarDiameter.MmToFeet());
                    familyInstance.LookupParameter("材质")
                              .Set(material.Id);

                    // The offset parameter is tried under two names, so families using either name
                    // are handled.
                    var l = familyInstance.LookupParameter("偏移量");
                    if (l == null) {
                        l = familyInstance.LookupParameter("偏移");
                    }
                    // Setting the offset to −Z + `BottomOffset` makes the offset cancel the
                    // instance's placed height and apply the configured bottom offset instead.
                    l.Set(-point.Z +
                      _pcqtcDataModel.BottomOffset.MmToFeet());


                    var begin = new DB.Hook() {
                        Angle = 0,
                        Length = windowRebarDiameter * 5,
                        Radius = windowRebarDiameter
                    };
                   
                    var end = new DB.Hook() {
                        Angle = 0,
                        Length = windowRebarDiameter * 5,
                        Radius = windowRebarDiameter
                    };
                    
                    // Same record layout as the top row, but `Normal` is −Z because these U bars
                    // open downward.
                    var model = new DB.Rebar.URear {
                        ID = familyInstance.Id.IntegerValue.ToString(),
                        Diameter = windowRebarDiameter,
                        RebarType = pcqtcWall.RebarGrade,
                        Name = "填充墙U型钢筋",
                        StartHook = begin,
                        EndHook = end,
                        BottomLength = Convert.ToInt32(
                        length_half.FeetToMm(2) * 2),
                        LeftLength = 15 * windowRebarDiameter,
                        RightLength = 15 * windowRebarDiameter,
                        Location = point,
                        Normal = -XYZ.BasisZ
                    };
                    (pcqtcWall as DB.PC.PCQTWall).URears.Add(model);
                }
            }
        }
    }
}

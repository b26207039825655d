/*
 * Exports drawings for selected precast slab family instances into one DWG file. Invoke lets the
 * user pick instances whose family carries PCSlab data and sorts them by the last number in their
 * names. It then lays each slab out on a grid of sheets, ten per row. For each slab it draws a top
 * view, a reinforcement view to its right, horizontal and vertical sections, three tables and a
 * sheet frame, all into one shared ModelBase that collects the entities. After the loop a save
 * dialog writes that ModelBase to disk.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Filters;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace solraLor.XB.App.Drawing
{
    /// <summary>
    /// Invoke opens no Revit transaction itself; it only reads slab data from the document and
    /// writes entities into the ModelBase drawing.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class MultiPcbDrawing : BaseCommand
    {
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            // Availability is checked in three steps: the base check, then the function-control
            // text, then the active document.
            if (!base.CanExecute(parameter)) return false;

            // The command stays disabled unless functionControl is non-empty and contains the slab
            // keyword; a null or empty value also disables it.
            if (string.IsNullOrEmpty(functionControl) ||
                !functionControl.Contains("叠合板"))
            {
                return false;
            }

            // When the ribbon item's Tag holds no UIApplication, the command is reported as
            // available without checking for an open document.
            var uiApp = parameter.Tag as UIApplication;
            if (uiApp != null)
            {
                return uiApp.ActiveUIDocument != null;
            }

            return true;
        }

        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // One ModelBase collects every entity for every selected slab, so all sheets end up in
            // the single DWG saved at the end.
            ModelBase modelBase = new ModelBase();

            // The filter accepts only family instances whose family returns PCSlab data under the
            // "pcFloorData" key, so every picked element below has that data. The picked
            // references are mapped back to FamilyInstance objects in selection order.
            var floors = ActiveUIDocument.Selection.PickObjects(ObjectType.Element,
                    new SelectionFilterByFunc(x =>
                        x is FamilyInstance f && f.Symbol.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData") != null, true), "选择叠合板实例")
                .Select(x => ActiveDocument.GetElement(x.ElementId) as FamilyInstance).ToList();
            //按优先级排序FloorName
            var sorted_floors = floors.OrderBy(x => GetFloorIndex(x.Name));

            //当前行内序号
            var id = 0;
            //行号
            var saveCount = 0;
            //复制块的context
            CloneContext context = new CloneContext(modelBase.Model, modelBase.Model,
                ReferenceResolutionType.CloneMissing);

            // sorted_floors is a lazy OrderBy over floors, so the sort runs here. It is stable, so
            // slabs with equal name numbers keep their selection order.
            foreach (FamilyInstance floor in sorted_floors)
            {
                //每行最多10个,超出换行
                if (id >= 10)
                {
                    id = 0;
                    saveCount++;
                }
                // The sheet base point advances 23000 per slab along a row and 15000 downward per
                // row. For example, the fourth slab of the second row has id 3 and saveCount 1,
                // giving a base point of (69000, -15000).
                try
                {
                    //基点
                    var point = new Point2D(id * 23000, saveCount * -15000);

                    var pcFloor = floor.Symbol.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");
                    // Both initialisation calls run before GetTop and the drawing calls below,
                    // which read geometry and blocks from pcFloor and modelBase.
                    pcFloor.Init(modelBase);
                    modelBase.Init();

                    // pointFloors[0] is used as the outer outline throughout this method, and
                    // entries from index 1 onward as inner outlines.
                    var pointFloors = pcFloor.GetTop();
                    // The gap between the two views grows with the number of distinct X values on
                    // the outer outline. For example, an outline with 4 distinct X coordinates
                    // gives (4 - 1) * 600 + 1500 = 3300.
                    int sizeHoleRight =
                        (pointFloors[0].Select(b => b.X.GetInt()).Distinct().Count() - 1) * 600 + 1500;

                    // The top view is placed so its right side leaves room for twice the slab
                    // length plus the gap. For example, with Length 3000, Width 2000 and a gap of
                    // 3300, the offset from point is (11120 - 3300 - 6000, 12600 - 2000 - 3000) =
                    // (1820, 7600).
                    var originForLib = point + new Vector2D(11120 - sizeHoleRight - pcFloor.Length * 2,
                                                12600 - pcFloor.Width - 3000);

                    //顶面配筋图
                    //添加轮廓
                    modelBase.AddEntity(originForLib, pcFloor.Rebars
                        .Select(x =>
                        {
                            // Each rebar is drawn as an insert of the block named after the bar
                            // plus "-Top", rotated by its normal. Only a normal whose X is exactly
                            // 1 selects the X layer; any other normal, including X of -1, gets the
                            // Y layer.
                            var blockName = $"{x.GetBlockName()}-Top";
                            var block = modelBase.GetBlock(blockName);
                            var layer = x.Normal.X == 1
                                ? modelBase.GetLayer("PC 水平筋（X）")
                                : modelBase.GetLayer("PC 水平筋（Y）");
                            var insert = new DxfInsert(block, x.Center.GetPoint3D()) { Layer = layer, Rotation = x.Normal.GetRotation() };
                            return insert;
                        }).ToList());

                    //添加尺寸
                    modelBase.AddEntity(originForLib, pcFloor.GetTopDims(modelBase));

                    //添加显示内轮廓的Wipeout里面是轮廓图
                    var wipeout = new DxfWipeout { Layer = modelBase.GetLayer("PC 躯体轮廓") };

                    // The wipeout follows only the outer outline, masking whatever lies beneath
                    // the slab's footprint.
                    wipeout.SetWipeoutPolygon(pointFloors[0]);
                    modelBase.AddEntity(originForLib, wipeout);

                    //先添加hatch
                    var hatch = new DxfHatch
                    {
                        HatchPatternType = HatchPatternType.Predefined,
                        HatchStyle = HatchStyle.Outermost,
                        Pattern = new DxfPattern("ANSI31"),
                        Scale = 40,
                        PixelSize = 8,
                        Layer = modelBase.GetLayer(XBConfig.PCHatch)
                    };
                    // The hatch takes its remaining settings from the first DxfHatch found in the
                    // HatchBlock block, using the clone context created before the loop. Its
                    // boundary paths are then cleared and rebuilt below on the same instance that
                    // was already passed to AddEntity.
                    hatch.CopyFrom(
                        modelBase.GetBlock(XBConfig.HatchBlock).Entities.FirstOrDefault(x => x is DxfHatch),
                        context);
                    modelBase.AddEntity(originForLib, hatch);

                    //添加最外轮廓
                    hatch.BoundaryPaths.Clear();
                    // Hatch boundary points are shifted by originForLib by hand, while the other
                    // entities here receive originForLib through AddEntity.
                    var boundaryOuter = pointFloors[0].Select(x => new Point2D(x.X + originForLib.X, x.Y + originForLib.Y))
                        .ToList();
                    hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath
                    {
                        PolylineData = new DxfHatch.BoundaryPath.Polyline(boundaryOuter) { Closed = true },
                        IsExternal = true,
                        Type = BoundaryPathType.External | BoundaryPathType.Polyline | BoundaryPathType.Derived
                    });

                    //一个叠合板所有部分加为boundary
                    for (var i = 1; i < pointFloors.Count; i++)
                    {
                        // Each inner outline is drawn as a closed polyline and also added to the
                        // hatch as an outermost path, so the hatch pattern treats it as a boundary
                        // of the filled area.
                        modelBase.AddEntity(originForLib, new DxfLwPolyline(pointFloors[i])
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                            Closed = true
                        });

                        //内轮廓为boundary的进出
                        var boundary = pointFloors[i].Select(x => new Point2D(x.X + originForLib.X, x.Y + originForLib.Y))
                            .ToList();
                        hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath
                        {
                            PolylineData = new DxfHatch.BoundaryPath.Polyline(boundary) { Closed = true },
                            Type = BoundaryPathType.Polyline | BoundaryPathType.Derived | BoundaryPathType.Outermost,
                            IsOutermost = true
                        });
                    }

                    //添加缺口,不含在轮廓图中
                    foreach (CircleOpening circle in pcFloor.CircleOpenings)
                    {
                        // Circular openings get a circle entity plus a circular hatch edge. Like
                        // the outlines above, the edge is offset by originForLib explicitly,
                        // because the circle location is local to the slab.
                        modelBase.AddEntity(originForLib, new DxfCircle((Point2D)circle.Location.GetPoint3D(), circle.Radius) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });

                        //hatch,孔洞应该做为最里轮廓添加为OUTERMOST XIN192498
                        var boundaryHole = new DxfHatch.BoundaryPath
                        {
                            Type = BoundaryPathType.Polyline | BoundaryPathType.Derived | BoundaryPathType.Outermost,
                            IsOutermost = true
                        };
                        boundaryHole.Edges.Add(DxfHatch.BoundaryPath.ArcEdge.CreateCircle((Point2D)circle.Location.GetPoint3D() + new Vector2D(originForLib.X, originForLib.Y), circle.Radius));
                        hatch.BoundaryPaths.Add(boundaryHole);
                    }

                    //预制构件箭头
                    modelBase.AddEntity(originForLib, new DxfInsert(modelBase.GetBlock(XBConfig.PCArrow), new Point3D(282, pcFloor.Width - 332, 0)) { Layer = modelBase.GetLayer(XBConfig.PCText) });

                    //三角缺失
                    pcFloor.GetChamfers().ForEach(x =>
                    {
                        // GetChamfers yields closed point lists for the corner cut-outs, drawn
                        // only as boundary polylines and not added to the hatch.
                        modelBase.AddEntity(originForLib,
                            new DxfLwPolyline(x) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
                    });

                    //add模板图名字
                    var headerTextTop = DrawEx.Addtext("模板图", new Point2D(pcFloor.Length * 0.5, -700),
                        ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
                    // The underline is built from the text entity's own extent before either is
                    // added, so both share the same local coordinates relative to originForLib.
                    var underlineForTop = new DxfLwPolyline(headerTextTop.GetUnderline())
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 10
                        };
                    //add楼板名与外轮廓
                    modelBase.AddEntity(originForLib, headerTextTop);
                    modelBase.AddEntity(originForLib, underlineForTop);

                    //底面配筋图
                    var originForBottomLib = originForLib + new Vector2D(pcFloor.Length + sizeHoleRight, 0);
                    // Unlike the top view, this loop starts at index 0, so the outer outline is
                    // drawn as a polyline here too, with no wipeout or hatch.
                    for (int i = 0; i < pointFloors.Count; i++)
                    {
                        modelBase.AddEntity(originForBottomLib, new DxfLwPolyline(pointFloors[i])
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                            Closed = true
                        });
                    }


                    //包含孔洞的轮廓图
                    foreach (CircleOpening circle in pcFloor.CircleOpenings)
                    {
                        modelBase.AddEntity(originForBottomLib,
                            new DxfCircle((Point2D)circle.Location.GetPoint3D(), circle.Radius) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                    }

                    //添加钢筋
                    modelBase.AddEntity(originForBottomLib, pcFloor.Rebars
                        .Select(x =>
                        {
                            // Rebars are drawn the same way as in the top view, with the same
                            // "-Top" block names, but on the configured X and Y rebar layers.
                            var blockName = $"{x.GetBlockName()}-Top";
                            var block = modelBase.GetBlock(blockName);
                            var layer = x.Normal.X == 1
                                ? modelBase.GetLayer(XBConfig.PCRebarX)
                                : modelBase.GetLayer(XBConfig.PCRebarY);

                            var insert = new DxfInsert(block, x.Center.GetPoint3D()) { Layer = layer, Rotation = x.Normal.GetRotation() };
                            return insert;
                        }).ToList());

                    //按长度分类#x
                    var xGourpRebar = pcFloor.Rebars
                        .Where(x => Math.Abs(x.Normal.X) > 0.99)
                        .Select(x => x.Center.Y.FeetToMm(2)).Distinct().OrderBy(x => x).ToList();

                    // yValuesList holds the midpoints between consecutive distinct Y positions of
                    // X-normal bars. For example, Y values [100, 300, 500] give [200, 400]. The
                    // sum is divided as an integer, so an odd sum truncates.
                    List<int> yValuesList = new List<int>();
                    for (var i = 0; i < xGourpRebar.Count - 1; i++)
                    {
                        yValuesList.Add((xGourpRebar[i] + xGourpRebar[i + 1]) / 2);
                    }

                    var yGourpRebar = pcFloor.Rebars
                        .Where(x => Math.Abs(x.Normal.Y) > 0.99)
                        .Select(x => x.Center.X.FeetToMm(2)).Distinct().OrderBy(x => x).ToList();
                    // xValuesList holds the midpoints between consecutive distinct X positions of
                    // Y-normal bars. These midpoints give the X of vertical leaders for the
                    // X-normal groups below, so the leaders run between bars rather than over
                    // them. Fewer than two distinct values leave the list empty.
                    List<int> xValuesList = new List<int>();
                    for (var i = 0; i < yGourpRebar.Count - 1; i++)
                    {
                        xValuesList.Add((yGourpRebar[i] + yGourpRebar[i + 1]) / 2);
                    }

                    List<GroupRebars> groupRebarsList = new List<GroupRebars>();

                    // Bars are grouped when their length, hook group, diameter and both hook
                    // lengths all match. The index i of each group becomes its bubble number i +
                    // 1.
                    var groupRebars = pcFloor.Rebars.GroupBy(x => (Length: x.Length, Hook: x.Group(), Diameter: x.Diameter, StartLength: x.StartHook.Length, EndLength: x.EndHook.Length));
                    for (var i = 0; i < groupRebars.Count(); i++)
                    {
                        var key = groupRebars.ElementAt(i).Key;

                        // The group's key values are copied into a RebarGroup that is paired with
                        // the group's bars for the rebar table.
                        var groupRebarTemp = new RebarGroup
                        {
                            Length = key.Length,
                            Diameter = key.Diameter,
                            Hook = key.Hook,
                            StartLength = key.StartLength,
                            EndLength = key.EndLength
                        };

                        var rebars = new List<StraightRebar>();

                        //筋沿着x方向(竖向筋)
                        var groupRebarsX = groupRebars.ElementAt(i).Where(x => Math.Abs(x.Normal.X) > 0.99);
                        if (groupRebarsX.Any())
                        {
                            rebars.AddRange(groupRebarsX.ToList());
                            // Leaders for X-normal bars end 700 above the slab's top edge, where
                            // the bubble sits.
                            var xPosTemp = pcFloor.Width + 700;
                            // The target X is the first bar's centre in millimetres minus 20
                            // percent of its length.
                            var xGroupXTemp = groupRebarsX.First().Center.X.Feet2Mm(2) - groupRebarsX.First().Length * 0.2;

                            // Candidate midpoints are stored as points with X = midpoint and Y =
                            // distance to the target, then sorted by distance. For example, a
                            // target of 1100 with midpoints [800, 1300] gives distances 300 and
                            // 200, so 1300 is chosen. A tie keeps the earlier midpoint because the
                            // sort is stable.
                            var groupXsort = xValuesList.Select(x => new Point2D(x, Math.Abs(x - xGroupXTemp)))
                                .OrderBy(x => x.Y).ToList();
                            var headerYValue = groupXsort.Any() ? groupXsort.First().X : xGroupXTemp;
                            // The chosen midpoint is removed so that no two groups share a leader
                            // line. If every midpoint is already used, the target itself is taken.
                            if (groupXsort.Any()) xValuesList.Remove((int)groupXsort.First().X);
                            foreach (var x in groupRebarsX)
                            {
                                // Every bar in the group gets its own two-vertex leader. It runs
                                // from the bar's Y at the chosen X straight up to the common end
                                // height.
                                var dim = new DxfLeader(modelBase.HeaderStyle)
                                {
                                    Layer = modelBase.GetLayer(XBConfig.PCText),
                                    Origin = new Point2D(headerYValue, x.Center.Y.Feet2Mm(2))
                                };
                                dim.Vertices.Add(dim.Origin);
                                dim.Vertices.Add(new Point2D(headerYValue, xPosTemp));
                                modelBase.AddEntity(originForBottomLib, dim);
                                // The arrow size override is applied after the leader has been
                                // passed to AddEntity.
                                dim.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                            }

                            // The bubble is placed one header radius above the leader end, so its
                            // circle touches the leaders' end point.
                            var bubble = new DxfInsert(modelBase.GetHeader($"{i + 1}", ModelBase.HeaderRadius, ModelBase.HeaderText),
                                new Point2D(headerYValue, xPosTemp + ModelBase.HeaderRadius))
                            { Layer = modelBase.GetLayer(XBConfig.PCText) };
                            modelBase.AddEntity(originForBottomLib, bubble);
                        }

                        var groupRebarsY = groupRebars.ElementAt(i).Where(x => Math.Abs(x.Normal.Y) > 0.99);
                        if (groupRebarsY.Any())
                        {
                            rebars.AddRange(groupRebarsY.ToList());
                            // Y-normal groups mirror the X-normal case. Leaders run horizontally
                            // to X = -700, left of the slab, and the bubble sits one radius
                            // further left.
                            var yPosTemp = -700;
                            var yGroupYTemp = groupRebarsY.First().Center.Y.Feet2Mm(2) - groupRebarsY.First().Length * 0.2;
                            var groupXsort = yValuesList.Select(x => new Point2D(x, Math.Abs(x - yGroupYTemp))).OrderBy(x => x.Y).ToList();
                            var headerXValue = groupXsort.Any() ? groupXsort.First().X : yGroupYTemp;
                            // The chosen midpoint is removed from yValuesList for the same reason
                            // as in the X-normal branch.
                            if (groupXsort.Any()) yValuesList.Remove((int)groupXsort.First().X);
                            foreach (var x in groupRebarsY)
                            {
                                var dim = new DxfLeader(modelBase.HeaderStyle)
                                {
                                    Layer = modelBase.GetLayer(XBConfig.PCText),
                                    Origin = new Point2D(x.Center.X.Feet2Mm(2), headerXValue)
                                };
                                dim.Vertices.Add(dim.Origin);
                                dim.Vertices.Add(new Point2D(yPosTemp, headerXValue));
                                modelBase.AddEntity(originForBottomLib, dim);
                                dim.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                            }
                            var bubble = new DxfInsert(modelBase.GetHeader($"{i + 1}", ModelBase.HeaderRadius, ModelBase.HeaderText),
                                new Point2D(yPosTemp - ModelBase.HeaderRadius, headerXValue))
                            { Layer = modelBase.GetLayer(XBConfig.PCText) };
                            modelBase.AddEntity(originForBottomLib, bubble);
                        }

                        // groupRebarsList is filled in bubble-number order, and that list is
                        // handed to the rebar table below.
                        groupRebarsList.Add(new GroupRebars()
                        {
                            Group = groupRebarTemp,
                            Rebars = rebars
                        });
                    }
                    // GetRebarDims receives the view origin as well as being offset by it through
                    // AddEntity.
                    modelBase.AddEntity(originForBottomLib, pcFloor.GetRebarDims(modelBase, originForBottomLib));

                    //add配筋图名字
                    var headerTextBottom = DrawEx.Addtext("配筋图", new Point2D(pcFloor.Length * 0.5, -700),
                        ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
                    var underlineForBottom = new DxfLwPolyline(headerTextBottom.GetUnderline())
                    { Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
                    modelBase.AddEntity(originForBottomLib, headerTextBottom);
                    modelBase.AddEntity(originForBottomLib, underlineForBottom);

                    //配电盒
                    var pcElectricals = pcFloor.ElectricalBoxs.Select(x =>
                    {
                        // The electrical-box inserts come from a lazy Select. Each of the two
                        // AddEntity calls below enumerates it and so gets its own inserts.
                        var insert = new DxfInsert(modelBase.GetBlock(XBConfig.PC86), x.Location.GetPoint3D())
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCElectricalBox)
                        };
                        return insert;
                    });
                    modelBase.AddEntity(originForLib, pcElectricals);
                    modelBase.AddEntity(originForBottomLib, pcElectricals);
                    //标注
                    modelBase.AddEntity(originForLib, pcFloor.GetElectricalBoxDims(modelBase));

                    //桁架筋
                    modelBase.AddEntity(originForLib, pcFloor.TrussRebars.Select(x =>
                    {
                        // Truss rebars are drawn in the top view only, on a fixed layer named in
                        // the code rather than an XBConfig entry.
                        var blockName = $"{x.GetBlockName()}-Top";
                        var block = modelBase.GetBlock(blockName);
                        var layer = modelBase.GetLayer("PC 桁架筋");
                        var insert = new DxfInsert(block, x.Center.GetPoint3D()) { Layer = layer, Rotation = x.Normal.GetRotation() };
                        return insert;
                    }));

                    //标注
                    if (pcFloor.TrussRebars.FirstOrDefault()?.Normal.X == 1)
                    {
                        // Trusses are grouped by length and the groups are ordered by the Y of
                        // their first member. Each group gets one leader column and one bubble.
                        var trussGroupedByLength = pcFloor.TrussRebars.GroupBy(x => x.Length)
                            .OrderBy(x => x.First().Center.Y).ToList();
                        var trussYPos = pcFloor.Width + 700;

                        for (var i = 0; i < trussGroupedByLength.Count; i++)
                        {
                            // Leader columns start 300 right of the slab's middle and step 200 per
                            // group. For example, Length 3000 gives columns at 1800, 2000, 2200.
                            var pos = (pcFloor.Length * 0.5 + 300) + i * 200;
                            foreach (var trussRebar in trussGroupedByLength[i])
                            {
                                var dim = new DxfLeader(modelBase.HeaderStyle)
                                {
                                    Layer = modelBase.GetLayer(XBConfig.PCText),
                                    Origin = new Point2D(pos, trussRebar.Center.Y.Feet2Mm(2))
                                };
                                dim.Vertices.Add(dim.Origin);
                                dim.Vertices.Add(new Point2D(pos, trussYPos));
                                modelBase.AddEntity(originForLib, dim);
                                dim.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                            }
                            // The bubble label is "D" followed by the group length divided by 100.
                            // For example, a length of 1200 gives "D12".
                            var bubble = new DxfInsert(modelBase.GetHeader($"D{trussGroupedByLength[i].Key / 100}",
                                    ModelBase.HeaderRadius, ModelBase.HeaderTrussText),
                                new Point2D(pos, trussYPos + ModelBase.HeaderRadius))
                            { Layer = modelBase.GetLayer(XBConfig.PCText) };
                            modelBase.AddEntity(originForLib, bubble);
                        }
                    }
                    else
                    {
                        // This branch mirrors the one above with axes swapped. Groups are ordered
                        // by X, leaders end at X = -700, and rows start 300 above the slab's
                        // vertical middle and step 200 per group.
                        var trussGroupedByLength = pcFloor.TrussRebars.GroupBy(x => x.Length)
                            .OrderBy(x => x.First().Center.X).ToList();
                        var trussXPos = -700;

                        for (var i = 0; i < trussGroupedByLength.Count; i++)
                        {
                            var pos = (pcFloor.Width * 0.5 + 300) + i * 200;
                            foreach (var trussRebar in trussGroupedByLength[i])
                            {
                                var dim = new DxfLeader(modelBase.HeaderStyle)
                                {
                                    Layer = modelBase.GetLayer(XBConfig.PCText),
                                    Origin = new Point2D(trussRebar.Center.X.Feet2Mm(2), pos)
                                };
                                dim.Vertices.Add(dim.Origin);
                                dim.Vertices.Add(new Point2D(trussXPos, pos));
                                modelBase.AddEntity(originForLib, dim);
                                dim.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                            }

                            var bubble = new DxfInsert(modelBase.GetHeader($"D{trussGroupedByLength[i].Key / 100}",
                                    ModelBase.HeaderRadius, ModelBase.HeaderTrussText),
                                new Point2D(trussXPos - ModelBase.HeaderRadius, pos))
                            { Layer = modelBase.GetLayer(XBConfig.PCText) };

                            modelBase.AddEntity(originForLib, bubble);
                        }
                    }

                    // Truss hang points are added to the top view.
                    modelBase.AddEntity(originForLib, pcFloor.GetTrussHangPoints(modelBase));

                    //横剖面
                    var horizonSectionTitleStartPoint = originForLib + new Vector2D(0, -1600);
                    // HorizontalSections returns pairs whose Key is used below as the Y offset of
                    // the section mark on the top view and whose Value holds the section's
                    // entities.
                    var horizonSections = pcFloor.HorizontalSections(modelBase, horizonSectionTitleStartPoint);
                    // A section number is taken from modelBase for each section. The same number
                    // labels the cut mark beside the top view and the title of the section
                    // drawing.
                    foreach (var horizonSection in horizonSections)
                    {
                        //剖面序号
                        var sectionNum = modelBase.GetSectionNum();

                        //剖面序号的引线位置
                        modelBase.AddEntity(originForLib + new Vector2D(-900, horizonSection.Key),
                            new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), Point3D.Zero)
                            {
                                Rotation = -Vector2D.YAxis.GetAngle(),
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });

                        //剖面序号
                        modelBase.AddEntity(originForLib, DrawEx.Addtext($"{sectionNum}", new Point2D(-800, horizonSection.Key + 50),
                            90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                        //剖面题头+下划线
                        string textString = $"{sectionNum}-{sectionNum}断面图";
                        // The title is centred at half the slab length, 250 below the section's
                        // start point.
                        var text = DrawEx.Addtext(textString, new Point2D(pcFloor.Length / 2d, -250), height: 105,
                            layer: modelBase.GetLayer(XBConfig.PCText), txtStyle: modelBase.TitleStyle);
                        modelBase.AddEntity(horizonSectionTitleStartPoint, text);
                        var line = new DxfLwPolyline(text.GetUnderline())
                        { Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 20 };
                        // The underline is added with a zero offset, unlike its text, which is
                        // offset by horizonSectionTitleStartPoint.
                        modelBase.AddEntity(Point2D.Zero, line);

                        modelBase.AddEntity(horizonSectionTitleStartPoint, horizonSection.Value);
                        // Each further horizontal section is stacked 800 lower.
                        horizonSectionTitleStartPoint += new Vector2D(0, -800);
                    }

                    // Vertical sections start 600 right of the top view's right edge. Their Key is
                    // used as the X offset of the section mark below the slab.
                    var verticalSectionTitleStartPoint = originForLib + new Vector2D(pcFloor.Length + 600, 0);
                    var verticalSections = pcFloor.VerticalSections(modelBase, verticalSectionTitleStartPoint);
                    foreach (var verticalSection in verticalSections)
                    {

                        //剖面序号
                        var sectionNum = modelBase.GetSectionNum();

                        //剖面序号的引线位置
                        modelBase.AddEntity(originForLib + new Vector2D(verticalSection.Key, -900),
                            new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), Point3D.Zero)
                            { Layer = modelBase.GetLayer(XBConfig.PCText) });
                        //剖面序号
                        modelBase.AddEntity(originForLib, DrawEx.Addtext($"{sectionNum}", new Point2D(verticalSection.Key - 50, -800),
                            90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                        //剖面题头+下划线
                        string textString = $"{sectionNum}-{sectionNum}断面图";
                        // Vertical section titles are centred on half the slab thickness, since
                        // these sections are drawn with the thickness across.
                        var text = DrawEx.Addtext(textString, new Point2D(pcFloor.Thickness / 2d, -500), height: 105,
                            layer: modelBase.GetLayer(XBConfig.PCText), txtStyle: modelBase.TitleStyle);
                        modelBase.AddEntity(verticalSectionTitleStartPoint, text);
                        var line = new DxfLwPolyline(text.GetUnderline())
                        { Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 20 };
                        modelBase.AddEntity(Point2D.Zero, line);

                        modelBase.AddEntity(verticalSectionTitleStartPoint, verticalSection.Value);
                        // Each further vertical section is placed 600 further right.
                        verticalSectionTitleStartPoint += new Vector2D(600, 0);
                    }

                    //图纸信息
                    var tableStartPoint = new Point2D(point.X + 15420, point.Y + 12300);
                    // A 70 unit vertical gap separates consecutive tables.
                    var gap = new Vector2D(0, 70);

                    //材料表
                    tableStartPoint = pcFloor.AddMaterialTable(modelBase, tableStartPoint);
                    tableStartPoint -= gap;

                    //钢筋表
                    tableStartPoint = pcFloor.AddRebarTable(modelBase, tableStartPoint, groupRebarsList);
                    tableStartPoint -= gap;

                    //叠合板设计信息表
                    AddSlabInfoTable(pcFloor, modelBase, tableStartPoint, (floor.Name));

                    //图签
                    tableStartPoint = tableStartPoint + new Vector2D(0, -2700);
                    // The HatchBlock block is inserted below the tables as well as serving as the
                    // hatch prototype above.
                    modelBase.AddEntity(Point2D.Zero,
                        new DxfInsert(modelBase.GetBlock(XBConfig.HatchBlock), tableStartPoint - gap));

                    // The sheet frame block is inserted at the slab's grid point, scaled to 0.2 in
                    // X and Y.
                    modelBase.AddEntity(Point2D.Zero,
                        new DxfInsert(modelBase.GetBlock(XBConfig.PCA2), point)
                        { Layer = modelBase.GetLayer(XBConfig.PCDrawing), ScaleFactor = new Vector3D(0.2, 0.2, 0) });
                    //图签文字
                    modelBase.AddEntity(point + new Vector2D(32940 / 2, 2400 / 2),
                        DrawEx.Addtext(floor.Name ?? "", point: default,
                            height: 105, layer: modelBase.GetLayer(XBConfig.PCText), txtStyle: modelBase.TitleStyle));
                }
                catch (Exception)
                {
                    // Any failure while drawing a slab propagates out of Invoke, so the save
                    // dialog is never shown for a partial drawing.
                    throw;
                }

                // id advances after each slab, and the row check at the top of the next iteration
                // wraps it at 10.
                id++;
            }

            //保存dwg
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CAD图纸 (*.dwg)|*.dwg";
            saveFileDialog.DefaultExt = ".dwg";
            saveFileDialog.Title = "楼板出图";
            // The default file name uses the first and last slab in selection order, not the
            // sorted order, plus the selection count.
            saveFileDialog.FileName =
                $"{floors.First().Name}-{floors.Last().Name}-{floors.Count}块";

            // Nothing is written unless the user confirms the dialog; the command reports success
            // either way.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                modelBase.Save(saveFileDialog.FileName);
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// 获取楼层编码
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private int GetFloorIndex(string name)
        {
            // Returns the value of the last run of digits in the name. For example, "B2-12" gives
            // 12. A name without digits gives 0.
            int number = 0;
            var regex = new System.Text.RegularExpressions.Regex(@"\d+");
            var matchs = regex.Matches(name);
            if (matchs.Count > 0)
            {
                // When the last run is too large for an int, TryParse fails and leaves number at
                // 0, so such names sort with the digit-free ones.
                if (int.TryParse(matchs.OfType<System.Text.RegularExpressions.Match>().Last().Value, out number))
                    return number;
            }
            return number;
        }

        /// <summary>
        /// Draws a fixed ten-row table whose top-right corner is pointSchedule. Rows are 300 high
        /// and the table spans 2700 to the left and 2700 downward.
        /// </summary>
        private void AddSlabInfoTable(PCSlab pCSlab, ModelBase modelBase, Point2D pointSchedule, string name)
        {
            var height = -2700;
            var top = -2700;
            var unitLength = 300;

            var layer = modelBase.GetLayer(XBConfig.PCText);

            // The volume is the plan area less circular and rectangular openings, times the
            // thickness, divided by 1000^3 to turn cubic millimetres into cubic metres, rounded to
            // 2 places. For example, 3000 by 2000 by 60 with no openings gives 0.36.
            var slabVolumn = Math.Round((pCSlab.Width * pCSlab.Length -
                             pCSlab.CircleOpenings.Sum(x => System.Math.PI * x.Radius * x.Radius) -
                             pCSlab.RectangleOpenings.Sum(x => x.Length * x.Width)) * pCSlab.Thickness / (Math.Pow(1000, 3)), 2);
            // These two lines are the table's left and right borders.
            modelBase.AddEntity(Point2D.Zero, new DxfLine(pointSchedule + new Vector2D(top, 0), pointSchedule + new Vector2D(top, height)) { Layer = modelBase.GetLayer(XBConfig.PCText) });

            modelBase.AddEntity(Point2D.Zero, new DxfLine(pointSchedule + new Vector2D(0, 0), pointSchedule + new Vector2D(0, height)) { Layer = modelBase.GetLayer(XBConfig.PCText) });

            // The column divider at -1900 starts below the title row. The unit column divider at
            // -1500 starts only at -1200, below the rows that have no unit.
            modelBase.AddEntity(Point2D.Zero, new DxfLine(pointSchedule + new Vector2D(-1900, -300), pointSchedule + new Vector2D(-1900, height)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
            modelBase.AddEntity(Point2D.Zero, new DxfLine(pointSchedule + new Vector2D(-1500, -1200), pointSchedule + new Vector2D(-1500, height)) { Layer = modelBase.GetLayer(XBConfig.PCText) });

            var horizonLine = 10;
            // Ten horizontal lines at y = 0, -300, ..., -2700 form the top edge and the row
            // separators.
            for (int i = 0; i < horizonLine; i++)
            {
                var y = -i * 300;
                modelBase.AddEntity(Point2D.Zero, new DxfLine(pointSchedule + new Vector2D(top, y), pointSchedule + new Vector2D(0, y)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
            }

            var nameTextPos = -2300;
            var valTextPos = -1700;
            var sortTextPos = -750;
            // The block count spans the level range inclusively. For example, levels 3 to 7 give
            // 5. An end level at or below the start gives 1.
            var floorCount = pCSlab.Level_End > pCSlab.Level_Start ? (pCSlab.Level_End - pCSlab.Level_Start + 1) : 1;

            // posArrow starts at the middle of the first row and drops by one row height before
            // each following row.
            var posArrow = -unitLength * 0.5;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("预制构件信息表", pointSchedule + new Vector2D(top * 0.5, posArrow), 90, layer, modelBase.DimTextStyle));
            posArrow -= unitLength;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("构件编号", pointSchedule + new Vector2D(nameTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext(name ?? "", pointSchedule + new Vector2D(sortTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            posArrow -= unitLength;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("混凝土强度等级", pointSchedule + new Vector2D(nameTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{pCSlab.ConcreteGrade}", pointSchedule + new Vector2D(sortTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            posArrow -= unitLength;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("楼层", pointSchedule + new Vector2D(nameTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{pCSlab.Level_Start}{"~"}{pCSlab.Level_End}{"层"}", pointSchedule + new Vector2D(sortTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            posArrow -= unitLength;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("数量", pointSchedule + new Vector2D(nameTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("块", pointSchedule + new Vector2D(valTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{floorCount}", pointSchedule + new Vector2D(sortTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            posArrow -= unitLength;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("截面尺寸", pointSchedule + new Vector2D(nameTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("mm", pointSchedule + new Vector2D(valTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{pCSlab.Length}{"×"}{pCSlab.Width}", pointSchedule + new Vector2D(sortTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            posArrow -= unitLength;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("厚度", pointSchedule + new Vector2D(nameTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("mm", pointSchedule + new Vector2D(valTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{pCSlab.Thickness}", pointSchedule + new Vector2D(sortTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            posArrow -= unitLength;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("混凝土", pointSchedule + new Vector2D(nameTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("m", pointSchedule + new Vector2D(valTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            // A smaller "3" raised 30 and shifted 40 right of the "m" forms the cubic-metre unit.
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("3", pointSchedule + new Vector2D(valTextPos + 40, posArrow + 30), 40, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{slabVolumn}{"×"}{floorCount}", pointSchedule + new Vector2D(sortTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            posArrow -= unitLength;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("重量", pointSchedule + new Vector2D(nameTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("t", pointSchedule + new Vector2D(valTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
            // The weight treats the volume as concrete at 2.5 tonnes per cubic metre. For example,
            // 0.36 gives 0.9, printed with the block count.
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{slabVolumn * 2.5}{"×"}{floorCount}", pointSchedule + new Vector2D(sortTextPos, posArrow), 90, layer, modelBase.DimTextStyle));
        }
    }
}

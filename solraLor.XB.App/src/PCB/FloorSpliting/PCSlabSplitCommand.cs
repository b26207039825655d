/*
 * Splits a picked rectangular floor into prefabricated composite slab panels, each built as its
 * own family, loaded into the project and placed where the panel lies. Invoke picks the floor,
 * reads stored settings and shows the outline, moved to the origin, in a dialog. It then hands the
 * confirmed settings to CreatePCSlabs. CreatePCSlabs finds the supports around the floor and cuts
 * its enlarged outline into panels with SplitFloor. For every panel it chooses bar extensions and
 * hooks, then builds an extrusion, bottom bars, truss girders and joint chamfers in a new family
 * document before loading, placing, rotating, naming and tagging that family. State passes through
 * fields in a fixed order: the overall size and long edge are set before splitting, the extrusion
 * step sets the split direction that the chamfers read, and the serial number rises with each
 * panel.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using solraLor.XB.App.Base;
using solraLor.XB.App.Models;
using solraLor.XB.App.PCB.FloorSpliting.View;
using solraLor.XB.App.PCB.FloorSpliting.ViewModel;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.License;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.EnumUtils;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Document = Autodesk.Revit.DB.Document;
using Floor = Autodesk.Revit.DB.Floor;
using View3D = Autodesk.Revit.DB.View3D;

namespace solraLor.XB.App.PCB.FloorSpliting
{
    /// <summary>
    /// Manual mode is needed because Invoke opens its own transaction group and several inner
    /// transactions, both in the project and in each panel's family document.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PCSlabSplitCommand : BaseCommand
    {
        /// <summary>
        /// Both sizes include the embedded length at each end and are set before SplitFloor, which
        /// reads them.
        /// </summary>
        int _originFloorLen; // 楼板原始长度,单位mm
        int _originFloorWidth; // 楼板原始宽度，单位mm
        /// <summary>
        /// Starts one above the highest PCB number found in the project and rises by one each time
        /// a panel's family is named, so the panels from one run get consecutive numbers.
        /// </summary>
        int _orderNo; // 构件序号
        /// <summary>
        /// Set by CreateExtrusion and read afterwards by SingleDirectionFloorChamfer, so the
        /// extrusion must be built before the chamfers.
        /// </summary>
        private XYZ _spirtDirection; // 开始拆分方向
        /// <summary>
        /// Holds the selected floor's long edge in model coordinates for the whole run. Its
        /// direction decides which bar set takes the lap hooks, and once it is rotated in
        /// CreateExtrusion it becomes the split direction.
        /// </summary>
        private Line _maxFloorLengthLine;



        /// <summary>
        /// Base availability is checked first, then the licensed feature list; when the ribbon
        /// item's Tag carries a UIApplication, an open document is also required.
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
                return false;
            // The command is only available when the licensed feature list contains the composite
            // slab entry.
            if (string.IsNullOrEmpty(functionControl) ||
                !functionControl.Contains("叠合板"))
                return false;

            if (parameter.Tag is Autodesk.Revit.UI.UIApplication uiApplication)
                return uiApplication.ActiveUIDocument != null;

            // Without a UIApplication in the Tag, the base check and the feature list alone
            // decide.
            return true;
        }
        /// <summary>
        /// 程序入口
        /// </summary>
        /// <param name="commandData">外部命令数据</param>
        /// <param name="message">处理命令的消息</param>
        /// <param name="elements">选中元素集</param>
        /// <returns></returns>
        protected override Autodesk.Revit.UI.Result Invoke(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            TransactionStatus status = TransactionStatus.Uninitialized;
            // Every step runs inside one transaction group, so the whole split can be undone as a
            // single action. On an exception, the group is rolled back.
            using (TransactionGroup transGroup = new TransactionGroup(this.ActiveDocument, "楼板拆分"))
            {
                try
                {
                    // The pick, the dialog and the split run only when the group has started;
                    // otherwise the method goes straight on to Assimilate.
                    if (transGroup.Start() == TransactionStatus.Started)
                    {
                        Reference reference = null;
                        //***********************选择一个楼板**************************
                        try
                        {
                            // PickObject throws when the user presses Escape, so any exception
                            // from the pick is read as a cancel rather than a failure; nothing in
                            // the model has changed yet at this point.
                            reference =
                                this.ActiveUIDocument.Selection.PickObject(ObjectType.Element, new FloorFilter(), "请选择楼板");
                        }
                        catch
                        {
                            return Autodesk.Revit.UI.Result.Cancelled;
                        }
                        Element element = ActiveDocument.GetElement(reference);
                        Floor floor = element as Floor;

                        // The view model carries the settings, the outline points and the floor
                        // sizes into the dialog, and comes back with the user's choices.
                        PCSlabSplitViewModel model = new PCSlabSplitViewModel();
                        //****************读取配置***********************
                        Transaction dataReadTransaction = new Transaction(ActiveDocument, "读取配置");
                        try
                        {
                            // Reading runs in its own transaction inside the group. If GetData
                            // throws, the transaction is rolled back and Settings keeps whatever
                            // the view model was constructed with.
                            dataReadTransaction.Start();
                            // Settings are keyed by command type name. When none are stored yet,
                            // the defaults are used.
                            model.Settings = ActiveDocument.GetData<SplitViewModel>(Resources.FloorModelingGuid, this.GetType().Name);
                            if (model.Settings == null)
                            {
                                model.Settings = new SplitViewModel();
                            }
                            dataReadTransaction.Commit();
                        }
                        catch (Exception)
                        {
                            if (dataReadTransaction.HasStarted())
                            {
                                dataReadTransaction.RollBack();
                            }
                        }
                        //****************读取配置***********************

                        List<PlanarFace> pfs = floor.GetFaces<PlanarFace>().ToList();
                        // The outline is taken from the face matched against -Z, the floor's
                        // underside, so the floor's thickness plays no part in its plan shape.
                        var pf = GeometryUtils.GetFace(pfs, -XYZ.BasisZ);
                        List<Curve> lineList = pf.GetFaceEdges();
                        // Only straight edges are kept; arcs or other curves on the outline are
                        // left out before the corners are worked out.
                        List<Line> elemLines = lineList.Where(a => a is Line).Cast<Line>().ToList();
                        // pts holds the corner points derived from those edges, and lines joins
                        // them back into edges. The long and short sides are then chosen among
                        // lines, not among the raw face edges.
                        List<XYZ> pts = elemLines.GetRectangleVertexPoints();
                        List<Line> lines = pts.GetPoints2Lines();
                        //获得长边线和短边线
                        pts.Sort(new XYZComparer());
                        // After sorting with XYZComparer, the first point is the reference corner;
                        // every later direction and the dialog's origin are measured from it.
                        var markPoint = pts.First();
                        // Of the edges passing within 0.01 ft of that corner, normally two for a
                        // rectangle, the longer becomes longLine and the other becomes shortLine.
                        // For a square, the choice between them rests on the order the sort
                        // leaves.
                        Line longLine = lines.OrderByDescending(a => a.ApproximateLength)
                            .Where(b => b.Distance(markPoint) < 0.01).ElementAt(0);
                        Line shortLine = lines.OrderByDescending(a => a.ApproximateLength)
                            .Where(b => b.Distance(markPoint) < 0.01).ElementAt(1);
                        XYZ longLineDirection = longLine.Direction;
                        // Direction vectors are flipped so they point away from markPoint,
                        // whichever way the edge was drawn.
                        if (longLine.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
                        {
                            longLineDirection = -longLineDirection;
                        }
                        XYZ shortLineDirection = shortLine.Direction;
                        if (shortLine.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
                        {
                            shortLineDirection = -shortLineDirection;
                        }

                        // GetFamilyLines moves the outline so the reference corner sits at the
                        // origin and rotates it toward the X axis. This is the same frame the
                        // panel families are built in.
                        List<Line> familyLines = GetFamilyLines(elemLines, longLineDirection, shortLineDirection, markPoint);

                        foreach (var line in familyLines)
                        {
                            // Only each edge's start point is sent, which for a closed loop gives
                            // one point per corner, converted to mm for display.
                            var end0 = line.GetEndPoint(0);
                            model.PointList.Add(new System.Windows.Point(end0.X.FeetToMm(2), end0.Y.FeetToMm(2)));
                        }

                        // The length and width shown in the dialog are worked out from the
                        // origin-based outline, after the edges have been rotated.
                        SettingFloorSize(model, familyLines);
                        //***************创建UI界面**************
                        PCBSlabSplitWindow view = new PCBSlabSplitWindow(model);

                        // ShowDialog blocks until the window closes; the settings edited there are
                        // read back from its DataContext.
                        view.ShowDialog();
                        var viewModel = view.DataContext as PCSlabSplitViewModel;
                        // Closing the dialog without confirming cancels the command, and settings
                        // are not saved.
                        if (!view.DialogResult.Value)
                        {
                            return Autodesk.Revit.UI.Result.Cancelled;
                        }
                        // CreatePCSlabs reports Failed only when a family document cannot be
                        // created. Returning here skips Assimilate, so disposing the group rolls
                        // back every panel made so far.
                        if (CreatePCSlabs(viewModel, floor, elemLines, lines, longLine, shortLine) == Autodesk.Revit.UI.Result.Failed)
                        {
                            return Autodesk.Revit.UI.Result.Failed;
                        }
                    }
                    status = transGroup.Assimilate();
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    transGroup.RollBack();
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            // Succeeded is returned when no exception occurred; after a rollback Failed is returned
            // with the error text in message.
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// 按界面返回的设置拆分楼板，创建各叠合板族并放置实例
        /// </summary>
        private Autodesk.Revit.UI.Result CreatePCSlabs(PCSlabSplitViewModel viewModel, Floor floor, List<Line> elemLines, List<Line> lines, Line longLine, Line shortLine)
        {
            // These locals are filled per panel inside the loop; the lines, longLine and shortLine
            // parameters are also overwritten with each panel's own edges.
            List<XYZ> pts;
            XYZ markPoint, longLineDirection, shortLineDirection;
            //****************保存配置***********************
            Transaction dataSaveTransaction = new Transaction(this.ActiveDocument, "读取配置");
            try
            {
                // Settings are saved inside the group, so a later failure that rolls the group
                // back discards them as well.
                dataSaveTransaction.Start();
                ActiveDocument.SetData(Resources.FloorModelingGuid, this.GetType().Name, viewModel.Settings);
                dataSaveTransaction.Commit();
            }
            catch
            {
                if (dataSaveTransaction.HasStarted())
                {
                    dataSaveTransaction.RollBack();
                }
            }
            //****************保存配置***********************

            // 获得构件序号
            _orderNo = GetPCBFloorOrderNo();
            var settings = viewModel.Settings;
            // Both sizes are taken from the original edges in mm and include the embed length at
            // each end. Example: a 6000 mm long edge with an embed length of 10 gives 6020.
            _originFloorLen = longLine.Length.FeetToMm(2) + 2 * settings.EmbedStructureLength;
            _originFloorWidth = shortLine.Length.FeetToMm(2) + 2 * settings.EmbedStructureLength;


            // 支座宽度集合
            Dictionary<XYZ, double> supportWidthDatas =
                GetSupportWidthDatas(elemLines, floor.Id.IntegerValue);

            //获得搭接长度
            int backLength = AnchorageLengthUtils.GetRebarOfLa(settings.SlabConcreteGrade.ToString(),
            settings.BottomRebarGrade.ToString(), settings.XRebarDiameter);
            // The lap length is at least 300 mm, whatever the anchorage table returns.
            backLength = Math.Max(300, backLength);
            // This is captured before the loop, which reassigns longLine per panel, so it keeps
            // the long edge of the whole slab. Just below, backLength serves twice: as the gap
            // between panels in SplitFloor, which receives the model-coordinate outline rebuilt
            // from the corners, and as the hooked bar extension at inner joints.
            _maxFloorLengthLine = longLine;

            // 对楼板进行拆分，并生成对应的拆分楼板数据
            List<PCFloor> pcFloors = this.SplitFloor(settings, lines, backLength);

            // 循环变量预制板集合
            for (int i = 0; i < pcFloors.Count; i++)
            {
                var pcFloor = pcFloors[i];
                // FloorIndex is 1-based; CreateBottomRebar uses its parity to decide whether the
                // stagger offset is kept.
                pcFloor.FloorIndex = i + 1;
                pcFloor.Thickness = settings.PcSlabThickness;
                // Every panel is marked X-first, so for this command the X-first branches in
                // CreatePcFloorRebars and CreateBottomRebar are the ones taken.
                pcFloor.RebarDirectionIsX = true;
                pcFloor.ProtectiveLayerThickness = settings.ProtectiveThickness;
                // Panels alternate between 50 mm and 30 mm from the edge to their
                // first bar, so bars in neighbouring panels do not line up.
                int middleLineBack = 30; // 主筋距边缘距离
                // Example: i 0, 2 and 4 get 50 mm; i 1 and 3 get 30 mm.
                if (i % 2 == 0)
                {
                    middleLineBack = 50;
                }

                #region 底筋设置
                //获得底筋参数
                List<Line> floorLines = pcFloor.ProfileCurves;
                // This tests the selected floor's edges, not the panel outline, so the result is
                // the same for every panel of one floor.
                if (elemLines.Count != 0)
                {
                    // Each panel's corner and directions are worked out from its own outline, in
                    // the same way as for the whole floor.
                    pts = floorLines.GetRectangleVertexPoints();
                    lines = pts.GetPoints2Lines();
                    //获得长边线和短边线
                    pts.Sort(new XYZComparer());
                    markPoint = pts.First();
                    longLine = lines.OrderByDescending(a => a.ApproximateLength)
                        .Where(b => b.Distance(markPoint) < 0.01).First();
                    // Here the short side is the shortest edge at the corner, found with OrderBy,
                    // rather than the second edge in descending order.
                    shortLine = lines.OrderBy(a => a.ApproximateLength)
                        .Where(b => b.Distance(markPoint) < 0.01).First();
                    longLineDirection = longLine.Direction;
                    shortLineDirection = shortLine.Direction;
                    if (longLine.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
                    {
                        longLineDirection = -longLineDirection;
                    }
                    if (shortLine.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
                    {
                        shortLineDirection = -shortLineDirection;
                    }

                    // 上层预制板
                    XYZ upPCFloorDirection = supportWidthDatas.Keys.FirstOrDefault(a => a.IsAlmostEqualTo(longLineDirection));
                    // 下层预制板
                    XYZ downPCFloorDirection = supportWidthDatas.Keys.FirstOrDefault(a => a.IsAlmostEqualTo(-longLineDirection));
                    // 紧靠的边
                    XYZ adjacentEdgeDirection = supportWidthDatas.Keys.FirstOrDefault(a => a.IsAlmostEqualTo(shortLineDirection));
                    // 远离的边
                    XYZ distantEdgeDirection = supportWidthDatas.Keys.FirstOrDefault(a => a.IsAlmostEqualTo(-shortLineDirection));

                    // The support widths come from the whole slab, keyed by the four outward
                    // directions from its centre and stored in feet. A lookup above yields null
                    // when no stored direction matches within tolerance, and the width is then 0,
                    // meaning no support on that side. Found widths are converted to whole mm
                    // before GetStretchLength turns them into bar extensions.
                    int upPCFloorWidth = upPCFloorDirection != null ? Convert.ToInt32((supportWidthDatas[upPCFloorDirection]).FeetToMm(2)) : 0;
                    int downPCFloorWidth = downPCFloorDirection != null ? Convert.ToInt32((supportWidthDatas[downPCFloorDirection]).FeetToMm(2)) : 0;

                    int adjacentEdgeWidth = adjacentEdgeDirection != null ? Convert.ToInt32((supportWidthDatas[adjacentEdgeDirection]).FeetToMm(2)) : 0;
                    int distantEdgeWidth = distantEdgeDirection != null ? Convert.ToInt32((supportWidthDatas[distantEdgeDirection]).FeetToMm(2)) : 0;
                    int supportEdge = 10; // 钢筋距离支座边10mm

                    // 安装支座位置
                    upPCFloorWidth = GetStretchLength(upPCFloorWidth, settings.EmbedStructureLength, supportEdge, pcFloor.ProtectiveLayerThickness);
                    downPCFloorWidth = GetStretchLength(downPCFloorWidth, settings.EmbedStructureLength, supportEdge, pcFloor.ProtectiveLayerThickness);

                    adjacentEdgeWidth = GetStretchLength(adjacentEdgeWidth, settings.EmbedStructureLength, supportEdge, pcFloor.ProtectiveLayerThickness);
                    distantEdgeWidth = GetStretchLength(distantEdgeWidth, settings.EmbedStructureLength, supportEdge, pcFloor.ProtectiveLayerThickness);

                    FloorBottomRebar floorBottomRebarX = null;//X方向
                    FloorBottomRebar floorBottomRebarY = null;//Y方向

                    // For panels along the slab's long direction, the Y bars take the
                    // side supports and the X bars take lap hooks at inner joints.
                    // Otherwise the roles are reversed.
                    if (_maxFloorLengthLine.Direction.IsAlmostEqualTo(longLineDirection) || _maxFloorLengthLine.Direction.IsAlmostEqualTo(-longLineDirection))
                    {
                        floorBottomRebarY = new FloorBottomRebar
                        {
                            Diameter = settings.YRebarDiameter,
                            Distance = settings.YRebarSpacing,
                            FirstRebarDistanceToEdge = middleLineBack,
                            LeftStretchLength = adjacentEdgeWidth,
                            RightStretchLength = distantEdgeWidth,
                            RebarDirectionIsX = false,
                            StretchType = RebarStretchType.Both,
                            RebarGrade = settings.BottomRebarGrade.ToString()
                        };

                        if (i == 0)
                        {
                            // i is both first and last only when the slab was not split, and that
                            // single panel reaches supports at both ends.
                            if (i == pcFloors.Count - 1)
                            {
                                floorBottomRebarX = new FloorBottomRebar
                                {
                                    Diameter = settings.XRebarDiameter,
                                    Distance = settings.XRebarSpacing,
                                    FirstRebarDistanceToEdge = middleLineBack,
                                    LeftStretchLength = upPCFloorWidth,
                                    RightStretchLength = downPCFloorWidth,
                                    RebarDirectionIsX = true,
                                    StretchType = RebarStretchType.Both,
                                    RebarGrade = settings.BottomRebarGrade.ToString()
                                };
                            }
                            else
                            {
                                // The first of several panels has a support at its start and an
                                // inner joint at its end. At the joint the bar extends by the lap
                                // length less the 10 mm clearance and ends in a hook. Example:
                                // backLength 300 gives 290.
                                floorBottomRebarX = new FloorBottomRebar
                                {
                                    Diameter = settings.XRebarDiameter,
                                    Distance = settings.XRebarSpacing,
                                    FirstRebarDistanceToEdge = middleLineBack,
                                    LeftStretchLength = upPCFloorWidth,
                                    RightStretchLength = backLength - supportEdge,
                                    IsRightBend = true,
                                    RebarDirectionIsX = true,
                                    StretchType = RebarStretchType.Both,
                                    RebarGrade = settings.BottomRebarGrade.ToString()
                                };

                                // Single-direction slabs have no lap at inner joints;
                                // the bars stop one cover short of the edge and have
                                // no hook.
                                if (settings.SlabCategory == PCSlabCategory.Single)
                                {
                                    // A negative extension pulls the bar end back inside the
                                    // panel. Example: a 15 mm cover gives -15, so the bar ends 15
                                    // mm short of the edge.
                                    floorBottomRebarX.RightStretchLength = -pcFloor.ProtectiveLayerThickness;
                                    floorBottomRebarX.IsRightBend = false;
                                }
                            }
                        }
                        else if (i == pcFloors.Count - 1)
                        {
                            // The last panel mirrors the first: the hooked lap is at its start and
                            // the support at its end, and Offset 20 staggers its bars against the
                            // neighbour's.
                            floorBottomRebarX = new FloorBottomRebar
                            {
                                Diameter = settings.XRebarDiameter,
                                Distance = settings.XRebarSpacing,
                                FirstRebarDistanceToEdge = middleLineBack,
                                LeftStretchLength = backLength - supportEdge,
                                IsLeftBend = true,
                                RightStretchLength = downPCFloorWidth,
                                RebarDirectionIsX = true,
                                StretchType = RebarStretchType.Both,
                                Offset = 20,
                                RebarGrade = settings.BottomRebarGrade.ToString()
                            };
                            if (settings.SlabCategory == PCSlabCategory.Single)
                            {
                                floorBottomRebarX.LeftStretchLength = -pcFloor.ProtectiveLayerThickness;
                                floorBottomRebarX.IsLeftBend = false;
                                floorBottomRebarX.Offset = 20;
                            }
                        }
                        else
                        {
                            // Middle panels have inner joints at both ends, so both ends carry the
                            // lap extension and a hook.
                            floorBottomRebarX = new FloorBottomRebar
                            {
                                Diameter = settings.XRebarDiameter,
                                Distance = settings.XRebarSpacing,
                                FirstRebarDistanceToEdge = middleLineBack,
                                LeftStretchLength = backLength - supportEdge,
                                RightStretchLength = backLength - supportEdge, //保证搭接长度
                                IsLeftBend = true,
                                IsRightBend = true,
                                RebarDirectionIsX = true,
                                Offset = 20,
                                StretchType = RebarStretchType.Both,
                                RebarGrade = settings.BottomRebarGrade.ToString()
                            };
                            // In single mode, middle panels have no laps or hooks: both ends are
                            // pulled back by the cover and the stagger is removed.
                            if (settings.SlabCategory == PCSlabCategory.Single)
                            {
                                floorBottomRebarX.LeftStretchLength = -pcFloor.ProtectiveLayerThickness;
                                floorBottomRebarX.RightStretchLength = -pcFloor.ProtectiveLayerThickness;
                                floorBottomRebarX.Offset = 0;
                                floorBottomRebarX.IsLeftBend = false;
                                floorBottomRebarX.IsRightBend = false;
                            }
                        }
                    }
                    else
                    {
                        // Across the slab's long direction, the X bars reach the supports on both
                        // sides in every panel, and the first, last and middle rules are applied
                        // to the Y bars instead.
                        floorBottomRebarX = new FloorBottomRebar
                        {
                            Diameter = settings.XRebarDiameter,
                            Distance = settings.XRebarSpacing,
                            FirstRebarDistanceToEdge = middleLineBack,
                            LeftStretchLength = upPCFloorWidth,
                            RightStretchLength = downPCFloorWidth,
                            RebarDirectionIsX = true,
                            StretchType = RebarStretchType.Both,
                            RebarGrade = settings.BottomRebarGrade.ToString()
                        };

                        if (i == 0)
                        {
                            // As in the other branch, a panel that is both first and last gets
                            // supports at both ends.
                            if (i == pcFloors.Count - 1)
                            {
                                floorBottomRebarY = new FloorBottomRebar
                                {
                                    Diameter = settings.YRebarDiameter,
                                    Distance = settings.YRebarSpacing,
                                    FirstRebarDistanceToEdge = middleLineBack,
                                    LeftStretchLength = adjacentEdgeWidth,
                                    RightStretchLength = distantEdgeWidth,
                                    RebarDirectionIsX = false,
                                    StretchType = RebarStretchType.Both,
                                    RebarGrade = settings.BottomRebarGrade.ToString()
                                };
                            }
                            else
                            {
                                floorBottomRebarY = new FloorBottomRebar
                                {
                                    Diameter = settings.YRebarDiameter,
                                    Distance = settings.YRebarSpacing,
                                    FirstRebarDistanceToEdge = middleLineBack,
                                    LeftStretchLength = adjacentEdgeWidth,
                                    RightStretchLength = backLength - supportEdge,
                                    IsRightBend = true,
                                    RebarDirectionIsX = false,
                                    StretchType = RebarStretchType.Both,
                                    RebarGrade = settings.BottomRebarGrade.ToString()
                                };
                                if (settings.SlabCategory == PCSlabCategory.Single)
                                {
                                    floorBottomRebarY.RightStretchLength = -pcFloor.ProtectiveLayerThickness;
                                    floorBottomRebarY.IsRightBend = false;
                                }
                            }
                        }
                        else if (i == pcFloors.Count - 1)
                        {
                            floorBottomRebarY = new FloorBottomRebar
                            {
                                Diameter = settings.YRebarDiameter,
                                Distance = settings.YRebarSpacing,
                                FirstRebarDistanceToEdge = middleLineBack,
                                LeftStretchLength = backLength - supportEdge,
                                IsLeftBend = true,
                                RightStretchLength = distantEdgeWidth,
                                RebarDirectionIsX = false,
                                StretchType = RebarStretchType.Both,
                                Offset = 20,
                                RebarGrade = settings.BottomRebarGrade.ToString()
                            };
                            if (settings.SlabCategory == PCSlabCategory.Single)
                            {
                                floorBottomRebarY.LeftStretchLength = -pcFloor.ProtectiveLayerThickness;
                                floorBottomRebarY.IsLeftBend = false;
                                floorBottomRebarY.Offset = 0;
                            }
                        }
                        else
                        {
                            floorBottomRebarY = new FloorBottomRebar
                            {
                                Diameter = settings.YRebarDiameter,
                                Distance = settings.YRebarSpacing,
                                FirstRebarDistanceToEdge = middleLineBack,
                                LeftStretchLength = backLength - supportEdge,
                                RightStretchLength = backLength - supportEdge, //保证搭接长度
                                IsLeftBend = true,
                                IsRightBend = true,
                                RebarDirectionIsX = false,
                                Offset = 20,
                                StretchType = RebarStretchType.Both,
                                RebarGrade = settings.BottomRebarGrade.ToString()
                            };
                            if (settings.SlabCategory == PCSlabCategory.Single)
                            {
                                floorBottomRebarY.LeftStretchLength = -pcFloor.ProtectiveLayerThickness;
                                floorBottomRebarY.RightStretchLength = -pcFloor.ProtectiveLayerThickness;
                                floorBottomRebarY.IsLeftBend = false;
                                floorBottomRebarY.Offset = 0;
                                floorBottomRebarY.IsRightBend = false;
                            }
                        }
                    }

                    #endregion

                    #region 设置桁架筋

                    // 桁架筋设置
                    int tempTrussTopDiameter = 0;
                    // The chosen option is mapped to a diameter in mm; an option not listed here
                    // leaves 0.
                    if (settings.TopRebarDiameterType == TrussTopRebarDiameterType.D8)
                    {
                        tempTrussTopDiameter = 8;
                    }
                    else if (settings.TopRebarDiameterType == TrussTopRebarDiameterType.D10)
                    {
                        tempTrussTopDiameter = 10;
                    }
                    else if (settings.TopRebarDiameterType == TrussTopRebarDiameterType.D12)
                    {
                        tempTrussTopDiameter = 12;
                    }

                    int tempTrussWidth = 0;
                    // Only W100 and W80 are mapped; any other option leaves the width at 0.
                    if (settings.TrussWidth == TrussWidthOption.W100)
                    {
                        tempTrussWidth = 100;
                    }
                    else if (settings.TrussWidth == TrussWidthOption.W80)
                    {
                        tempTrussWidth = 80;
                    }

                    // The bottom and side diameters and the 600 mm spacing are fixed here; only
                    // the top diameter, width and height come from the settings. Because
                    // RebarDirectionIsX is true, CreateTrussRebars runs the girders along the
                    // direction passed in as the long side, with no swap.
                    TrussRebarViewModel trussRebarViewModel = new TrussRebarViewModel
                    {
                        BottomDiameter = 6,
                        Distance = 600,
                        Height = settings.TrussHeight,
                        RebarDirectionIsX = true,
                        SideDiameter = 6,
                        TopDiameter = tempTrussTopDiameter,
                        Width = tempTrussWidth,
                    };
                    #endregion

                    #region 新建族

                    // Every panel gets its own family document built from the generic model
                    // template in the folder for the running Revit version.
                    Document familyDoc = ActiveUIDocument.Application.Application.NewFamilyDocument(Path.Combine(FamilyPath + RevitVersion, "公制常规模型.rft"));
                    // Returning Failed here makes Invoke leave the group without Assimilate, so
                    // panels already placed are rolled back too.
                    if (familyDoc == null)
                    {
                        return Autodesk.Revit.UI.Result.Failed;
                    }
                    #endregion

                    #region PCSlab数据
                    // The Length and Width set here are overwritten by axis in
                    // CreateNewFamilyInstance. The four extension lengths are copied from the bar
                    // settings chosen above.
                    PCSlab pcSlab = new PCSlab
                    {
                        Width = pcFloor.Width,
                        Prefix = pcFloor.Prefix,
                        Length = pcFloor.Length,
                        Thickness = pcFloor.Thickness,
                        SeismicRating = SeismicRating.SeismicGrade3,
                        ConcreteGrade = settings.SlabConcreteGrade.ToString().GetEnumFromStr<solraLor.XB.DB.ConcreteGrade>(),
                        ProtectiveLayerThickness = pcFloor.ProtectiveLayerThickness,
                        Profiles = new List<Line>(),
                        LeftRebarExtendLength = floorBottomRebarX.LeftStretchLength,
                        RightRebarExtendLength = floorBottomRebarX.RightStretchLength,
                        TopRebarExtendLength = floorBottomRebarY.LeftStretchLength,
                        BottomRebarExtendLength = floorBottomRebarY.RightStretchLength,
                        Level_Start = settings.Leve_Start,
                        Level_End = settings.Leve_End,
                    };
                    #endregion

                    CombinableElementArray combinableElements = new CombinableElementArray();
                    // extrusion stays null if CreateExtrusion returns null; then no bars, chamfers
                    // or profile edges are added for this panel.
                    Extrusion extrusion = null;
                    List<Extrusion> chamfers = new List<Extrusion>();

                    Family floorFamily;
                    using (Transaction familyTransaction = new Transaction(familyDoc, "创建叠合板和钢筋"))
                    {
                        familyTransaction.Start();
                        // 获得PCB连接件，可能更改了数据
                        extrusion = CreateExtrusion(familyDoc, pcFloor);

                        if (extrusion != null)
                        {
                            // The extrusion's faces are in family coordinates, with the panel
                            // corner at the origin. Its -Z face is the underside, which hosts the
                            // truss girders.
                            List<PlanarFace> profilePlanarFaces = extrusion.GetFaces<PlanarFace>().ToList();
                            var profileFace = GeometryUtils.GetFace(profilePlanarFaces, -XYZ.BasisZ);
                            List<Line> needLines = profileFace.GetFaceEdges().Where(a => a is Line).Cast<Line>().ToList();
                            // Profiles collects every straight edge of every face, each once, so
                            // the stored data describes the whole panel solid.
                            foreach (PlanarFace face in profilePlanarFaces)
                            {
                                var curves = face.GetFaceEdges();
                                var edges = curves.Where(a => a is Line).Cast<Line>().ToList();
                                foreach (var line in edges)
                                {
                                    XYZ midPoint = line.CenterPoint();
                                    // Edges shared by neighbouring faces are stored only
                                    // once, matched by their midpoint.
                                    var exists = pcSlab.Profiles.Where(a => a is Line && a.Distance(midPoint) < 0.01).Any();
                                    if (!exists)
                                    {
                                        pcSlab.Profiles.Add(line);
                                    }
                                }
                            }

                            // Bars and girders are placed relative to the underside face and its
                            // outline, in the same rotated frame as the extrusion.
                            CreatePcFloorRebars(familyDoc, pcFloor, floorBottomRebarX, floorBottomRebarY, trussRebarViewModel, profileFace, needLines, pcSlab);
                            //创建单方向防滑条

                            if (pcFloors.Count > 1 && settings.SlabCategory == PCSlabCategory.Single)
                            {
                                // Chamfers apply only when the slab was actually split into
                                // single-direction panels. Their edges are taken with +Z, while
                                // the bars used the -Z face.
                                List<Line> elemLine = profilePlanarFaces.GetFaceEdges(XYZ.BasisZ).Cast<Line>().ToList();
                                List<Extrusion> singleChamfers = SingleDirectionFloorChamfer(familyDoc, elemLine, pcFloors.Count, i, pcSlab);
                                // Chamfer solids are kept aside here and combined with the slab
                                // body below.
                                if (singleChamfers.Any())
                                {
                                    chamfers.AddRange(singleChamfers);
                                }
                            }
                            // The stored curves are the underside edges in family coordinates, not
                            // the model-coordinate outline.
                            pcFloor.PCFloorCurves = needLines;
                        }

                        // The chamfer solids are only joined with the slab body when
                        // some chamfers exist.
                        if (chamfers.Any())
                        {
                            foreach (var chamfer in chamfers)
                            {
                                combinableElements.Append(chamfer);
                            }
                            // The slab body is appended after the chamfers, and the whole set is
                            // combined in one call.
                            combinableElements.Append(extrusion);
                            familyDoc.CombineElements(combinableElements);
                        }

                        familyTransaction.Commit();
                    }
                    // The family is loaded before the family document is closed, and
                    // closed without saving.
                    floorFamily = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
                    // Closing without saving leaves nothing of the family document on disk; the
                    // family loaded into the project is what remains.
                    familyDoc.Close(false);
                    using (Transaction familyInstanceTransaction = new Transaction(ActiveDocument, "创建叠合板族实例"))
                    {
                        familyInstanceTransaction.Start();
                        // 放置新的叠合板
                        CreateNewFamilyInstance(floorFamily, pcFloor, floor, pcSlab);
                        var smbs = floorFamily.GetFamilySymbolIds().Select(a => ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
                        // Only the first type of the new family is renamed.
                        FamilySymbol familySymbol = smbs.First();
                        // The prefix and name are set after the instance is placed, so
                        // they are stored with the family data.
                        pcSlab.Prefix = "PCB";
                        // Name holds the bare serial number, while the family and type names carry
                        // the PCB prefix that GetPCBFloorOrderNo parses on the next run.
                        pcSlab.Name = _orderNo.ToString();
                        floorFamily.Name = $"PCB{_orderNo}";
                        familySymbol.Name = $"PCB{_orderNo}";
                        _orderNo++;
                        // The panel data is stored on the family under the key that
                        // GetPCBFloorOrderNo checks when it counts existing panels.
                        floorFamily.SetData(Resources.ExternalGuid, "pcFloorData", pcSlab);
                        // The original floor is only temporarily hidden in the active
                        // view, and it is not deleted.
                        bool isHidden = floor.IsHidden(ActiveDocument.ActiveView);
                        if (!isHidden)
                        {
                            ActiveDocument.ActiveView.HideElementTemporary(floor.Id);
                        }
                        familyInstanceTransaction.Commit();
                    }
                }
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>   
        /// 创造单向防滑条
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="elemLines"></param>
        /// <param name="count"></param>
        /// <param name="i"></param>
        /// <param name="pcSlab"></param>
        /// <returns></returns>
        private List<Extrusion> SingleDirectionFloorChamfer(Document familyDoc,List<Line> elemLines,int count,int i,PCSlab pcSlab)
        {
            // The edges are in family coordinates. The reference corner and its long and short
            // sides are found in the same way as in CreatePCSlabs.
            List<XYZ> pts = elemLines.GetRectangleVertexPoints();
            List<Line> lines = pts.GetPoints2Lines();
            //获得长边线和短边线
            pts.Sort(new XYZComparer());
            var markPoint = pts.First();
            Line longLine = lines.OrderByDescending(a => a.ApproximateLength)
                .Where(b => b.Distance(markPoint) < 0.01).First();
            Line shortLine = lines.OrderBy(a => a.ApproximateLength)
                .Where(b => b.Distance(markPoint) < 0.01).First();
            // Chamfers go on the edges perpendicular to the split direction, which are the joints
            // between panels.
            XYZ direction = _spirtDirection.CrossProduct(XYZ.BasisZ);
            List<Line> needCreateLines = new List<Line>();
            // An edge is kept when its centre lies on the rectangle's sides and it runs along the
            // joint direction. For a plain rectangular panel, that leaves its two joint sides.
            foreach (var item in elemLines)
            {
                XYZ center = item.GetCurveCenter();
                if (lines.Where(a => a.Distance(center) < 0.01).Any())
                {
                    if (item.Direction.IsAlmostEqualTo(direction) || item.Direction.IsAlmostEqualTo(-direction))
                    {
                        needCreateLines.Add(item);
                    }
                }
            }
            Line firstLine = null;
            Line secondLine = null;
            // If more than one kept edge falls on either side, the last one seen is the one used.
            foreach (var item in needCreateLines)
            {
                XYZ center = item.GetCurveCenter();
                // The edge touching the corner's long or short side becomes firstLine, and the
                // opposite edge becomes secondLine.
                if (longLine.Distance(center) < 0.01 || shortLine.Distance(center) < 0.01)
                {
                    firstLine = item;
                }
                else
                {
                    secondLine = item;
                }
            }
            XYZ loadDirection = -XYZ.BasisZ;
            XYZ mainDirection = _spirtDirection;
            List<Extrusion> elements = new List<Extrusion>();
            // If either joint side was not found, no chamfer is made and the list comes back
            // empty.
            if (firstLine != null && secondLine != null)
            {
                Chamfer firstChamfer = null;
                Chamfer secondChamfer = null;
                // The first panel gets a chamfer only on its far joint and the last panel only on
                // its near joint. Middle panels get both.
                if (i == 0)
                {
                    // The first panel's only chamfer sits on secondLine but comes back through
                    // firstChamfer; it is still recorded on the panel below.
                    Extrusion extrusion = PcbFloorUitils.CreateTriangleExtrusion(familyDoc, lines, secondLine, mainDirection, loadDirection, out firstChamfer);
                    if (extrusion != null)
                    {
                        elements.Add(extrusion);
                        firstChamfer.LocationLine = secondLine;
                    }
                }
                else if (i == count - 1)
                {
                    Extrusion extrusion = PcbFloorUitils.CreateTriangleExtrusion(familyDoc, lines, firstLine, mainDirection, loadDirection, out firstChamfer);
                    if (extrusion != null)
                    {
                        elements.Add(extrusion);
                        firstChamfer.LocationLine = firstLine;
                    }
                }
                else
                {
                    // Middle panels call the builder twice, once per joint side, with the same
                    // split and load directions.
                    Extrusion firstExtrusion = PcbFloorUitils.CreateTriangleExtrusion(familyDoc, lines, firstLine, mainDirection, loadDirection, out firstChamfer);
                    Extrusion secondExtrusion = PcbFloorUitils.CreateTriangleExtrusion(familyDoc, lines, secondLine, mainDirection, loadDirection, out secondChamfer);
                    if (firstExtrusion != null)
                    {
                        firstChamfer.LocationLine = firstLine;
                        elements.Add(firstExtrusion);
                    }

                    if (secondExtrusion != null)
                    {
                        elements.Add(secondExtrusion);
                        secondChamfer.LocationLine = secondLine;
                    }
                }
                // Both chamfers go into the panel data, so the stored family data records where
                // each one lies.
                if (firstChamfer != null)
                {
                    pcSlab.Chamfers.Add(firstChamfer);
                }
                if (secondChamfer != null)
                {
                    pcSlab.Chamfers.Add(secondChamfer);
                }
            }
            return elements;
        }

        #region 创造楼板连接件挤出
        /// <summary>
        /// 创建楼板连接柄挤出
        /// </summary>
        /// <param name="familyDoc">族实例</param>
        /// <param name="pCFloor">叠合板数据</param>
        /// <returns></returns>
        private Extrusion CreateExtrusion(Document familyDoc, PCFloor pCFloor)
        {
            Extrusion extrusion = null;
            try
            {
                // ProfileCurves are the panel's edges in model coordinates, as produced by
                // SplitFloor.
                List<Line> elemLines = pCFloor.ProfileCurves;
                List<XYZ> pts = elemLines.GetRectangleVertexPoints();
                List<Line> lines = pts.GetPoints2Lines();

                //获得长边线和短边线
                pts.Sort(new XYZComparer());
                var position = pts.First();
                Line longLine = lines.OrderByDescending(a => a.ApproximateLength)
                    .Where(b => b.Distance(position) < 0.01).ElementAt(0);
                Line shortLine = lines.OrderByDescending(a => a.ApproximateLength)
                    .Where(b => b.Distance(position) < 0.01).ElementAt(1);
                XYZ longLineDirection = longLine.Direction;
                if (longLine.GetEndPoint(1).DistanceTo(position) < 0.01)
                {
                    longLineDirection = -longLineDirection;
                }
                XYZ shortLineDirection = shortLine.Direction;
                if (shortLine.GetEndPoint(1).DistanceTo(position) < 0.01)
                {
                    shortLineDirection = -shortLineDirection;
                }

                // The angle is chosen as in GetFamilyLines, so the panel solid and the dialog
                // outline follow one rotation rule.
                double angle = longLineDirection.AngleTo(XYZ.BasisX);
                if (angle.CompareTo(Math.PI / 2) > 0)
                {
                    angle = shortLineDirection.AngleTo(XYZ.BasisX);
                }
                if (Math.Abs(angle.Round(6) - (Math.PI / 2).Round(6)) < 0.00001)
                {
                    angle = 0;
                }

                // A rotation about -Z by angle turns clockwise when seen from above. Example: a
                // long edge along (1,1,0) gives 45 degrees and ends up on +X.
                Transform trsForward = Transform.CreateRotationAtPoint(-XYZ.BasisZ, angle, XYZ.Zero);

                // trsBack translates by minus the corner's XY, built from a line from the origin
                // to that point, so the corner lands on the origin.
                XYZ tempEnd = position.Add(-XYZ.BasisZ * position.Z);
                Line tempLine = Line.CreateBound(XYZ.Zero, tempEnd);
                Transform trsBack = Transform.CreateTranslation(-tempLine.Direction * tempLine.ApproximateLength);
                List<Line> tempLines = new List<Line>();
                foreach (var line in elemLines)
                {
                    var end1 = line.GetEndPoint(0);
                    var end2 = line.GetEndPoint(1);
                    // Z is dropped so the profile lies on the family's base plane.
                    XYZ newEnd1 = new XYZ(end1.X, end1.Y, 0);
                    XYZ newEnd2 = new XYZ(end2.X, end2.Y, 0);
                    newEnd1 = trsBack.OfPoint(newEnd1);
                    newEnd2 = trsBack.OfPoint(newEnd2);
                    Line createLine = Line.CreateBound(newEnd1, newEnd2);
                    tempLines.Add(createLine);
                }
                List<Curve> newOutCurves = new List<Curve>();
                foreach (var line in tempLines)
                {
                    var end1 = line.GetEndPoint(0);
                    var end2 = line.GetEndPoint(1);
                    XYZ newEnd1 = trsForward.OfPoint(end1);
                    XYZ newEnd2 = trsForward.OfPoint(end2);
                    Line createLine = Line.CreateBound(newEnd1, newEnd2);
                    newOutCurves.Add(createLine);
                }
                // The slab's long direction is turned by the same rotation, which gives the split
                // direction in family coordinates; SingleDirectionFloorChamfer reads it later for
                // this same panel.
                _spirtDirection = trsForward.OfVector(this._maxFloorLengthLine.Direction);
                // The panel thickness in mm becomes the extrusion depth in feet.
                extrusion = CreateExtrusions(familyDoc, newOutCurves, pCFloor.Thickness.MmToFeet());
            }
            catch
            {
                throw;
            }

            return extrusion;
        }

        /// <summary>
        /// 在当前族的工作平面，创建拉伸
        /// </summary>
        /// <param name="familyDoc">族</param>
        /// <param name="curves">轮廓线环</param>
        /// <param name="thickness">厚度</param>
        private Extrusion CreateExtrusions(Document familyDoc, List<Curve> curves, double thickness)
        {
            // The sketch plane lies at the origin with a +Z normal, so the solid rises from Z 0 to
            // the given thickness.
            XYZ plane = XYZ.BasisZ;
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, plane, XYZ.Zero);
            CurveArrArray curveArrArray = new CurveArrArray();
            // All curves go into a single loop, so together they have to form one closed profile;
            // no inner loops are made here.
            CurveArray curveArray = new CurveArray();
            foreach (Curve curve in curves)
            {
                curveArray.Append(curve);
            }
            curveArrArray.Append(curveArray);
            // true makes the extrusion a solid rather than a void.
            Extrusion extrusion = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, sketchPlane, thickness);
            return extrusion;
        }
        #endregion
        /// <summary>
        /// 创建新的PCFloor
        /// </summary>
        /// <param name="family">族实例</param>
        /// <param name="pCFloor"></param>
        /// <param name="floor">叠合板实例</param>
        private void CreateNewFamilyInstance(Family family, PCFloor pCFloor, Floor floor, PCSlab pcSlab)
        {
            // The corner and directions are found from the panel's model-coordinate outline. This
            // is the same corner that CreateExtrusion moved to the origin, so it serves as the
            // insertion point.
            List<Line> floorLines = pCFloor.ProfileCurves;
            List<XYZ> pts = floorLines.GetRectangleVertexPoints();
            List<Line> lines = pts.GetPoints2Lines();
            //获得长边线和短边线
            pts.Sort(new XYZComparer());
            var position = pts.First();
            Line longLine = lines.OrderByDescending(a => a.ApproximateLength)
                .Where(b => b.Distance(position) < 0.01).ElementAt(0);
            Line shortLine = lines.OrderByDescending(a => a.ApproximateLength)
                .Where(b => b.Distance(position) < 0.01).ElementAt(1);
            XYZ longLineDirection = longLine.Direction;
            if (longLine.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                longLineDirection = -longLineDirection;
            }
            XYZ shortLineDirection = shortLine.Direction;
            if (shortLine.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                shortLineDirection = -shortLineDirection;
            }
            // Only a side running along +X counts as the length; any other side is stored as
            // Width. When neither side runs along +X, both assignments go to Width and the long
            // side's value is the one kept.
            if (shortLineDirection.IsAlmostEqualTo(XYZ.BasisX))
            {
                pcSlab.Length = shortLine.Length.FeetToMm(2);
            }
            else
            {
                pcSlab.Width = shortLine.Length.FeetToMm(2);
            }

            if (longLineDirection.IsAlmostEqualTo(XYZ.BasisX))
            {
                pcSlab.Length = longLine.Length.FeetToMm(2);
            }
            else
            {
                pcSlab.Width = longLine.Length.FeetToMm(2);
            }

            // LookupParameter matches on the parameter's display name, so these lookups depend on
            // the names of the language in use.
            ElementId levelId = floor.LookupParameter("标高").AsElementId();
            double offsetDepth = floor.LookupParameter("厚度").AsDouble();
            double fromLevelOffset = floor.LookupParameter("自标高的高度偏移").AsDouble();
            var smbs = family.GetFamilySymbolIds().Select(a => ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol = smbs.First();
            // A family type has to be active before an instance of it can be placed.
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }

            var level = ActiveDocument.GetElement(levelId) as Level;
            // The instance is placed at the panel corner on the floor's level.
            FamilyInstance pcbInstanse = ActiveDocument.Create.NewFamilyInstance(position, familySymbol, level,
                StructuralType.NonStructural);

            // The instance is offset from the level by the floor's level offset less the floor
            // thickness, so its top meets the floor's position.
            double offset = offsetDepth - fromLevelOffset;
            // Example: a floor 0.5 ft thick with no level offset gives -0.5 ft, so the instance
            // sits one floor thickness below the level.
            Parameter paramOffset = pcbInstanse.LookupParameter("偏移量");
            if (paramOffset == null)
            {
                paramOffset = pcbInstanse.LookupParameter("偏移");
            }
            paramOffset.Set(-offset);
            // The angle that rotated the family geometry about -Z is now applied about an upward
            // axis, which turns the instance back to the panel's true orientation in the model.
            double rotateAngle = longLineDirection.AngleTo(XYZ.BasisX);
            if (rotateAngle.CompareTo(Math.PI / 2) > 0)
            {
                rotateAngle = shortLineDirection.AngleTo(XYZ.BasisX);
            }
            if (Math.Abs(rotateAngle.Round(6) - (Math.PI / 2).Round(6)) < 0.00001)
            {
                rotateAngle = 0;
            }

            // The rotation axis is a vertical line through the insertion point, and its height has
            // no effect.
            Line newAxis = Line.CreateBound(position, position.Add(XYZ.BasisZ * pCFloor.Length.MmToFeet() / 2));
            ElementTransformUtils.RotateElement(ActiveDocument, pcbInstanse.Id, newAxis, rotateAngle);
        }

        #region 创建桁架筋

        private void CreatePcFloorRebars(Document familyDoc, PCFloor pCFloor, FloorBottomRebar floorBottomRebarX,
           FloorBottomRebar floorBottomRebarY, TrussRebarViewModel trussRebar,
           PlanarFace bottomPlanarFace, List<Line> elemLines, PCSlab pcSlab)
        {
            List<Line> needLines = PcbFloorUitils.GetFloorNeedLines(elemLines);//所有应该创建钢筋的面（除去开洞）
            // elemLines here are the underside edges in family coordinates, so markPoint is at or
            // near the origin.
            List<XYZ> pts = elemLines.GetRectangleVertexPoints();
            List<Line> lines = pts.GetPoints2Lines();
            //获得长边线和短边线
            pts.Sort(new XYZComparer());
            var markPoint = pts.First();
            Line longLine = lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(markPoint) < 0.01).First();
            Line shortLine = lines.OrderBy(a => a.ApproximateLength).Where(b => b.Distance(markPoint) < 0.01).First();
            XYZ longLineDirection = longLine.Direction;
            XYZ shortLineDirection = shortLine.Direction;
            if (longLine.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
            {
                longLineDirection = -longLineDirection;
            }
            if (shortLine.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
            {
                shortLineDirection = -shortLineDirection;
            }

            // When the long side runs along Y, the X and Y diameters are swapped so each diameter
            // stays with its physical direction.
            if (longLineDirection.IsAlmostEqualTo(XYZ.BasisY))
            {
                // 如果长度超出了，调换方向,x方向变为y方向
                int tempDiameter = floorBottomRebarX.Diameter;
                floorBottomRebarX.Diameter = floorBottomRebarY.Diameter;
                floorBottomRebarY.Diameter = tempDiameter;
            }

            // Both bar sets use the same family, and each call also receives the other set's
            // diameter so it can lift one layer above the other.
            Family beamFamily = FamilyTools.GetFamily(familyDoc, "叠合板底筋钢筋族", FamilyPath + RevitVersion);
            CreateBottomRebar(beamFamily, pCFloor, floorBottomRebarX, markPoint, longLineDirection, shortLineDirection, floorBottomRebarY.Diameter, pcSlab);

            CreateBottomRebar(beamFamily, pCFloor, floorBottomRebarY, markPoint, longLineDirection, shortLineDirection, floorBottomRebarX.Diameter, pcSlab);

            // The girder height follows the lower layer: when the girder runs the same way as the
            // first layer, it sits on it less its own bottom diameter; otherwise it sits one bar
            // diameter above.
            int offset = pCFloor.ProtectiveLayerThickness + (floorBottomRebarX.Diameter - trussRebar.BottomDiameter); // 获得桁架筋距离底层的高度
            // CreatePCSlabs sets both flags to true, so the first formula stands. Example: a cover
            // of 15, an X diameter of 8 and a truss bottom diameter of 6 give 17 mm.
            if (pCFloor.RebarDirectionIsX)
            {
                // X优先
                if (!trussRebar.RebarDirectionIsX)
                {
                    offset = pCFloor.ProtectiveLayerThickness + floorBottomRebarX.Diameter;
                }
            }
            else
            {
                // Y优先
                if (trussRebar.RebarDirectionIsX)
                {
                    offset = pCFloor.ProtectiveLayerThickness + floorBottomRebarY.Diameter;
                }
                else
                {
                    offset = pCFloor.ProtectiveLayerThickness + (floorBottomRebarY.Diameter - trussRebar.BottomDiameter);
                }
            }
            Family truss = FamilyTools.GetFamily(familyDoc, "参数化桁架筋", FamilyPath + RevitVersion);
            CreateTrussRebars(truss, pCFloor, trussRebar, bottomPlanarFace, elemLines, needLines, markPoint, longLineDirection, shortLineDirection, offset, pcSlab);
        }

        /// <summary>
        /// 创建桁架
        /// </summary>
        /// <param name="family"></param>
        /// <param name="pCFloor"></param>
        /// <param name="trussRebarViewModel"></param>
        /// <param name="face"></param>
        /// <param name="elemLines"></param>
        /// <param name="needLines"></param>
        /// <param name="markPoint"></param>
        /// <param name="direction"></param>
        /// <param name="verticalDirection"></param>
        /// <param name="offset"></param>
        private void CreateTrussRebars(Family family, PCFloor pCFloor, TrussRebarViewModel trussRebarViewModel, PlanarFace face, List<Line> elemLines, List<Line> needLines, XYZ markPoint, XYZ direction, XYZ verticalDirection, int offset, PCSlab pcSlab)
        {
            Document familyDoc = family.Document;
            var length = pCFloor.Length.MmToFeet() / 2;
            var width = pCFloor.Width.MmToFeet() / 2;
            // A Distance of 0 falls back to the 600 mm spacing.
            int interval = 600;
            if (trussRebarViewModel.Distance != 0)
            {
                interval = trussRebarViewModel.Distance;
            }
            int maxLength = pCFloor.Length;
            int maxWidth = pCFloor.Width;
            // maxLength is the run of each girder and maxWidth the span they are spread across;
            // for this command the flag is true and no swap takes place.
            if (!trussRebarViewModel.RebarDirectionIsX)
            {
                // 方向错了就替换回去
                maxLength = pCFloor.Width;
                maxWidth = pCFloor.Length;
                XYZ temp = direction;
                direction = verticalDirection;
                verticalDirection = temp;
            }

            var number = (int)Math.Ceiling((double)maxWidth / interval);// 获得数量
            // Half of the leftover width goes to each side, truncated to whole mm. Example:
            // maxWidth 2000, interval 600 gives number 4 and leftover 200, so widthMore is 100.
            double widthMore = (int)(maxWidth % interval / 2d); // 起始点线，与邻近点的距离
            // With no leftover, the first girder sits half an interval in; a leftover under 80 mm
            // would put it too close to the edge, so half an interval is added to it.
            if (widthMore == 0)
            {
                widthMore = interval / 2d;
            }
            else if (widthMore < 80)
            {
                widthMore = interval / 2d + widthMore;
            }

            // Widening the margin can push the last girder past the far edge; one girder is
            // dropped so both margins plus the spacing still fit inside maxWidth.
            if (widthMore * 2 + (number - 1) * interval > maxWidth) // 如果修正后，超出了范围
            {
                // Example: maxWidth 2450 and interval 600 give number 5, with widthMore 25 raised
                // to 325. Since 650 + 4 × 600 = 3050 exceeds 2450, number drops to 4, and the
                // girders sit at 325, 925, 1525 and 2125 mm.
                number--;
            }

            // The margin is rounded up to the next multiple of 5 mm. Example: 103 becomes 105,
            // while 105 stays as it is.
            if (widthMore % 5 != 0) // 为5的倍数
            {
                widthMore -= widthMore % 5;
                widthMore += 5;
            }
            // The first girder starts on the edge through markPoint, moved inward by the margin,
            // and runs the full panel length.
            var tempStart = markPoint.Add(verticalDirection * widthMore.MmToFeet()); // 起始点
            var tempEnd = tempStart.Add(direction * maxLength.MmToFeet());

            // When the girders run along Y, the start and end are measured from markPoint along
            // the swapped axes.
            if (!trussRebarViewModel.RebarDirectionIsX)
            {
                // 若优先方向为Y时，最外围是tempEnd2
                tempStart = markPoint.Add(direction * widthMore.MmToFeet());
                tempEnd = markPoint.Add(verticalDirection * maxWidth.MmToFeet());
            }

            // The first type of the truss family is used for every girder.
            List<FamilySymbol> familySymbols = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var symbol = familySymbols.First();
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }

            // 获得材质数据
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // The material is created once per family document by duplicating its first material,
            // and later calls find it by name.
            var material = materials.FirstOrDefault(a => a.Name == "TrussRebarMaterial");
            if (material == null)
            {
                //获得材质数据
                material = materials.First().Duplicate("TrussRebarMaterial");
                //颜色
                Color color = new Color(128, 64, 64);
                material.Color = color;
                //表面颜色
                material.SurfacePatternColor = color;
                //截面颜色
                material.CutPatternColor = color;
            }
            // Each further girder is the first one shifted across the panel by j intervals.
            for (int j = 0; j < number; j++) // 桁架筋方向
            {
                var tempStart2 = tempStart.Add(verticalDirection * j * interval.MmToFeet());
                var tempEnd2 = tempEnd.Add(verticalDirection * j * interval.MmToFeet());
                Line tempLine = Line.CreateBound(tempStart2, tempEnd2);

                // 修改起始点直线
                foreach (Line elem in needLines)
                {
                    // Each opening edge is tested against tempLine as left by the edges before it,
                    // so several crossings shorten the girder in turn. The line is first lifted to
                    // the edge's height so the crossing is found in one plane.
                    XYZ newEnd1 = new XYZ(tempLine.GetEndPoint(0).X, tempLine.GetEndPoint(0).Y, elem.GetEndPoint(0).Z);
                    XYZ newEnd2 = new XYZ(tempLine.GetEndPoint(1).X, tempLine.GetEndPoint(1).Y, elem.GetEndPoint(0).Z);
                    Line newTempLine = Line.CreateBound(newEnd1, newEnd2);
                    XYZ direction0 = newTempLine.Direction;

                    // 求交点
                    XYZ intersectPoint = elem.GetIntersectPoint(newTempLine);
                    // When the centre line misses this edge, it is moved half a truss width to one
                    // side and then to the other, so a girder running along an opening edge still
                    // finds the crossing.
                    if (intersectPoint == null)
                    {
                        direction0 = -XYZ.BasisZ.CrossProduct(newTempLine.Direction);
                        // 先向一侧偏移半个桁架宽度
                        XYZ newEnd12 = newEnd1 + direction0 * trussRebarViewModel.Width.MmToFeet() / 2;
                        XYZ newEnd22 = newEnd2 + direction0 * trussRebarViewModel.Width.MmToFeet() / 2;
                        newTempLine = Line.CreateBound(newEnd12, newEnd22);
                        intersectPoint = elem.GetIntersectPoint(newTempLine);
                        if (intersectPoint == null)
                        {
                            direction0 = newTempLine.Direction.CrossProduct(-XYZ.BasisZ);
                            // 再向另一侧偏移半个桁架宽度
                            newEnd12 = newEnd1 + direction0 * trussRebarViewModel.Width.MmToFeet() / 2;
                            newEnd22 = newEnd2 + direction0 * trussRebarViewModel.Width.MmToFeet() / 2;
                            newTempLine = Line.CreateBound(newEnd12, newEnd22);
                            intersectPoint = elem.GetIntersectPoint(newTempLine);
                        }
                    }

                    if (intersectPoint != null)
                    {
                        // 上述扩大，确保桁架筋与钢筋必须碰撞
                        if (!direction0.IsAlmostEqualTo(newTempLine.Direction))
                        {
                            // direction0 differs from the line's direction only when a shifted
                            // line was used; the crossing point is then moved back by half a truss
                            // width onto the centre line.
                            intersectPoint = intersectPoint.Add(-direction0 * trussRebarViewModel.Width.MmToFeet() / 2);
                        }

                        var pipeCenter = intersectPoint;
                        // The girder stops one protective-layer thickness short of the crossing
                        // edge on each side.
                        XYZ point1 = pipeCenter.Add(-direction * pCFloor.ProtectiveLayerThickness.MmToFeet()); // 避开保护层
                        XYZ point2 = pipeCenter.Add(direction * pCFloor.ProtectiveLayerThickness.MmToFeet()); // 避开保护层
                        // tempLine1 runs from well before the start up to the crossing, and
                        // tempLine2 from just past the crossing to well beyond the end. Extending
                        // by the panel length makes sure the slab outline is reached.
                        Line tempLine1 = Line.CreateBound(newEnd1.Add(-direction * pCFloor.Length.MmToFeet()), point1);
                        Line tempLine2 = Line.CreateBound(point2, newEnd2.Add(direction * pCFloor.Length.MmToFeet()));
                        // Of the two pieces on either side of the crossing, the one that runs back
                        // to the start edge is kept when its extension meets the slab outline;
                        // otherwise the far piece is kept.
                        var checkFloor = elemLines.Where(a => a.GetIntersectPoint(tempLine1) != null);
                        if (checkFloor.Any())
                        {
                            // The kept piece is set back to the girder's own height.
                            tempLine = Line.CreateBound(new XYZ(newEnd1.X, newEnd1.Y, tempStart2.Z), new XYZ(point1.X, point1.Y, tempStart2.Z));
                        }
                        else
                        {
                            tempLine = Line.CreateBound(new XYZ(point2.X, point2.Y, tempStart2.Z), new XYZ(newEnd2.X, newEnd2.Y, tempStart2.Z));
                        }
                    }
                }

                // 最后处理，以分米取整
                var length1 = tempLine.ApproximateLength.FeetToMm(2);
                // The girder length is cut down to whole 100 mm steps, with half the cut taken off
                // each end so the girder stays centred. Example: 2370 mm gives temp 70; the start
                // moves in 35 and the length becomes 2300.
                int temp = length1 % 100;
                if (temp != 0)
                {
                    // The halving is integer division, so an odd cut such as 75 moves the start by
                    // 37 mm.
                    XYZ newEnd1 = tempLine.GetEndPoint(0).Add(tempLine.Direction * (temp / 2).MmToFeet());
                    XYZ newEnd2 = newEnd1.Add(tempLine.Direction * (length1 - temp).MmToFeet());
                    tempLine = Line.CreateBound(newEnd1, newEnd2);
                }
                // Each girder is hosted on the panel's underside face and placed along tempLine.
                var structuralFraming = familyDoc.FamilyCreate.NewFamilyInstance(face.Reference, tempLine, symbol);
                Parameter paramOffset = structuralFraming.LookupParameter("偏移量");
                if (paramOffset == null)
                {
                    paramOffset = structuralFraming.LookupParameter("偏移");
                }
                // The offset is the height above the underside worked out in CreatePcFloorRebars,
                // converted from mm.
                paramOffset.Set(offset.MmToFeet());

                // The radii are half the diameters, converted to feet.
                structuralFraming.LookupParameter("面筋半径").Set((trussRebarViewModel.TopDiameter / 2d).MmToFeet());
                structuralFraming.LookupParameter("底筋半径").Set((trussRebarViewModel.BottomDiameter / 2d).MmToFeet());
                structuralFraming.LookupParameter("侧筋半径").Set((trussRebarViewModel.SideDiameter / 2d).MmToFeet());
                structuralFraming.LookupParameter("桁架筋总宽").Set(trussRebarViewModel.Width.MmToFeet());
                structuralFraming.LookupParameter("桁架筋总高").Set(trussRebarViewModel.Height.MmToFeet());
                structuralFraming.LookupParameter("材质").Set(material.Id);
                // The element's own id is stored on it as text under the rebar key.
                structuralFraming.SetData(Resources.RebarGuid, "RebarData", structuralFraming.Id.IntegerValue.ToString());

                // The record keeps the girder length in mm, with its direction and centre in
                // family coordinates; WaveLength is fixed at 200.
                TrussRebar rebar = new TrussRebar
                {
                    ID = structuralFraming.Id.ToString(),
                    Name = "桁架筋",
                    Length = tempLine.Length.FeetToMm(2),
                    Normal = tempLine.Direction,
                    Center = tempLine.CenterPoint(),
                    BottomDiameter = trussRebarViewModel.BottomDiameter, // 底部直径
                    TopDiameter = trussRebarViewModel.TopDiameter,
                    Height = trussRebarViewModel.Height,
                    Width = trussRebarViewModel.Width,
                    ObliqueDiameter = trussRebarViewModel.SideDiameter, // 腹部，即斜筋
                    WaveLength = 200,
                    Offset = offset
                };
                pcSlab.TrussRebars.Add(rebar);
            }
        }
        #endregion
        #region 创建钢筋
        /// <summary>
        /// 创建底部钢筋
        /// </summary>
        /// <param name="family"></param>
        /// <param name="pCFloor"></param>
        /// <param name="floorBottomRebar"></param>
        /// <param name="markPoint"></param>
        /// <param name="direction"></param>
        /// <param name="verticalDirection"></param>
        /// <param name="otherDiameter">另一个方向的直径</param>
        private void CreateBottomRebar(Family family, PCFloor pCFloor, FloorBottomRebar floorBottomRebar, XYZ markPoint, XYZ direction, XYZ verticalDirection,int otherDiameter, PCSlab pcSlab)
        {
            Document familyDoc = family.Document;
            // 获得材质数据
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // The bar material is created once per family document by duplicating its first
            // material, and is then reused by name.
            var material = materials.FirstOrDefault(a => a.Name == "BottomRebarMaterial");
            if (material == null)
            {
                Color color = new Color(127, 223, 255);
                //获得材质数据
                material = materials.First().Duplicate("BottomRebarMaterial");
                //颜色
                material.Color = color;
                //表面颜色
                material.SurfacePatternColor = color;
                //截面颜色
                material.CutPatternColor = color;
            }

            // Odd panel indices are the lower panels, so their bars get no stagger offset. Only
            // even-indexed panels keep the Offset set by the caller.
            if (pCFloor.FloorIndex % 2 != 0)
            {
                // FloorIndex is i + 1, so the panels with i 0, 2, 4 and so on lose the stagger set
                // by the caller.
                floorBottomRebar.Offset = 0; // 下层预制板无错位，全部对齐
            }
            XYZ position = markPoint;
            List<Line> createLine = new List<Line>();
            if (floorBottomRebar.RebarDirectionIsX)
            {
                // X bars run along the panel Length and are spread across its Width. Example:
                // Width 2400, an edge distance of 50 and spacing 200 give an inner span of 2300,
                // numCount 11 and a remainder of 100.
                double innerLineLength = pCFloor.Width - 2 * floorBottomRebar.FirstRebarDistanceToEdge;
                int numCount = (int)(innerLineLength / floorBottomRebar.Distance);
                //底筋与楼板距离
                double tempProtectiveThickness = pCFloor.ProtectiveLayerThickness + floorBottomRebar.Diameter / 2d;
                // The bar height is the cover plus half the bar diameter, and bars of the upper
                // layer sit one diameter of the other set higher. For this command the panel is
                // X-first, so X bars stay in the lower layer.
                if (!pCFloor.RebarDirectionIsX)
                {
                    tempProtectiveThickness += otherDiameter;
                }
                // markPoint supplies only X and Y; Z is replaced by the bar height in feet.
                XYZ start = new XYZ(position.X, position.Y, tempProtectiveThickness.MmToFeet());
                start = start.Add(verticalDirection * floorBottomRebar.FirstRebarDistanceToEdge.MmToFeet());
                XYZ end = start.Add(direction * pCFloor.Length.MmToFeet());
                // Every bar set built in CreatePCSlabs uses Both, so the extensions set there
                // apply at both ends, and a negative value shortens the bar.
                switch (floorBottomRebar.StretchType)
                {
                    case RebarStretchType.Both:
                        start = start.Add(-direction * floorBottomRebar.LeftStretchLength.MmToFeet());
                        end = end.Add(direction * floorBottomRebar.RightStretchLength.MmToFeet());
                        break;
                    case RebarStretchType.Left:
                        start = start.Add(-direction * floorBottomRebar.LeftStretchLength.MmToFeet());
                        end = end.Add(-direction * pCFloor.ProtectiveLayerThickness.MmToFeet());
                        break;
                    case RebarStretchType.Right:
                        start = start.Add(direction * pCFloor.ProtectiveLayerThickness.MmToFeet());
                        end = end.Add(direction * floorBottomRebar.RightStretchLength.MmToFeet());
                        break;
                    case RebarStretchType.None:
                        start = start.Add(direction * pCFloor.ProtectiveLayerThickness.MmToFeet());
                        end = end.Add(-direction * pCFloor.ProtectiveLayerThickness.MmToFeet());
                        break;
                }

                // The first bar lies FirstRebarDistanceToEdge in from the edge.
                Line tempLine = Line.CreateBound(start, end);
                createLine.Add(tempLine);
                // 计算余量
                var temainder = innerLineLength % floorBottomRebar.Distance;
                var spacing = floorBottomRebar.Distance;
                // Continuing the example with Offset 0: the loop adds bars from 250 to 2050 mm in
                // 200 mm steps, then one at 2200 in the middle of the last gap. The extra bar
                // below lands at 2350, which is Width less the edge distance.
                for (int i = 0; i < numCount; i++)
                {
                    // 如果有余量,且是最后一次循环,居中处理
                    if (temainder > 0 && i == numCount - 1)
                    {
                        XYZ start2 = start.Add(verticalDirection * (i * spacing + spacing / 2d + temainder / 2 + floorBottomRebar.Offset).MmToFeet());
                        XYZ end2 = end.Add(verticalDirection * (i * spacing + spacing / 2d + temainder / 2 + floorBottomRebar.Offset).MmToFeet());
                        Line rebarLine = Line.CreateBound(start2, end2);
                        createLine.Add(rebarLine);
                    }
                    else
                    {
                        XYZ start2 = start.Add(verticalDirection * (i + 1) * spacing.MmToFeet());
                        XYZ end2 = end.Add(verticalDirection * (i + 1) * spacing.MmToFeet());
                        Line rebarLine = Line.CreateBound(start2, end2);
                        createLine.Add(rebarLine);
                    }
                }

                // With no remainder, the loop's last bar already sits at the far edge distance and
                // no extra bar is added.
                if (temainder > 0)
                {
                    // Offset moves the loop's last bar forward and this final bar back by the same
                    // amount. Example: with Offset 20, the two bars from the example move to 2220
                    // and 2330 mm.
                    XYZ start2 = start.Add(verticalDirection * (numCount * spacing.MmToFeet() + temainder.MmToFeet() - floorBottomRebar.Offset.MmToFeet()));
                    XYZ end2 = end.Add(verticalDirection * (numCount * spacing.MmToFeet() + temainder.MmToFeet() - floorBottomRebar.Offset.MmToFeet()));
                    Line rebarLine = Line.CreateBound(start2, end2);
                    createLine.Add(rebarLine);
                }
            }
            else
            {
                // 以Y方向优先
                var temp = direction;
                // The two directions swap, so Y bars follow the Width and are spread along the
                // Length.
                direction = verticalDirection;
                verticalDirection = temp;

                double innerLineLength = pCFloor.Length - 2 * floorBottomRebar.FirstRebarDistanceToEdge;
                int numCount = (int)(innerLineLength / floorBottomRebar.Distance);
                //底筋与楼板距离
                double tempProtectiveThickness = pCFloor.ProtectiveLayerThickness + floorBottomRebar.Diameter / 2d;
                // For an X-first panel the Y bars form the upper layer and are lifted by the X
                // diameter. Example: a cover of 15 with 8 mm bars in both sets puts Y bar centres
                // at 27 mm and X bar centres at 19 mm.
                if (pCFloor.RebarDirectionIsX)
                {
                    tempProtectiveThickness += otherDiameter;
                }
                XYZ start = new XYZ(position.X, position.Y, tempProtectiveThickness.MmToFeet());
                start = start.Add(verticalDirection * floorBottomRebar.FirstRebarDistanceToEdge.MmToFeet());
                XYZ end = start.Add(direction * pCFloor.Width.MmToFeet());
                switch (floorBottomRebar.StretchType)
                {
                    case RebarStretchType.Both:
                        start = start.Add(-direction * floorBottomRebar.LeftStretchLength.MmToFeet());
                        end = end.Add(direction * floorBottomRebar.RightStretchLength.MmToFeet());
                        break;
                    case RebarStretchType.Left:
                        start = start.Add(-direction * floorBottomRebar.LeftStretchLength.MmToFeet());
                        end = end.Add(-direction * pCFloor.ProtectiveLayerThickness.MmToFeet());
                        break;
                    case RebarStretchType.Right:
                        start = start.Add(direction * pCFloor.ProtectiveLayerThickness.MmToFeet());
                        end = end.Add(direction * floorBottomRebar.RightStretchLength.MmToFeet());
                        break;
                    case RebarStretchType.None:
                        start = start.Add(direction * pCFloor.ProtectiveLayerThickness.MmToFeet());
                        end = end.Add(-direction * pCFloor.ProtectiveLayerThickness.MmToFeet());
                        break;
                }

                Line tempLine = Line.CreateBound(start, end);
                createLine.Add(tempLine);
                // 计算余量
                var temainder = innerLineLength % floorBottomRebar.Distance;
                var spacing = floorBottomRebar.Distance;
                for (int i = 0; i < numCount; i++)
                {

                    // 如果有余量,且是最后一次循环,居中处理
                    if (temainder > 0 && i == numCount - 1)
                    {
                        XYZ start2 = start.Add(verticalDirection * (i * spacing + spacing / 2d + temainder / 2 + floorBottomRebar.Offset).MmToFeet());
                        XYZ end2 = end.Add(verticalDirection * (i * spacing + spacing / 2d + temainder / 2 + floorBottomRebar.Offset).MmToFeet());
                        Line rebarLine = Line.CreateBound(start2, end2);
                        createLine.Add(rebarLine);
                    }
                    else
                    {
                        XYZ start2 = start.Add(verticalDirection * (i + 1) * spacing.MmToFeet());
                        XYZ end2 = end.Add(verticalDirection * (i + 1) * spacing.MmToFeet());
                        Line rebarLine = Line.CreateBound(start2, end2);
                        createLine.Add(rebarLine);
                    }


                }

                if (temainder > 0)
                {
                    XYZ start2 = start.Add(verticalDirection * (numCount * spacing.MmToFeet() + temainder.MmToFeet()));
                    XYZ end2 = end.Add(verticalDirection * (numCount * spacing.MmToFeet() + temainder.MmToFeet()));
                    Line rebarLine = Line.CreateBound(start2, end2);
                    createLine.Add(rebarLine);
                }
            }

            // The first type of the bar family is used for every bar.
            List<FamilySymbol> familySymbols = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var symbol = familySymbols.First();
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
            foreach (var line in createLine)
            {
                // The family is placed at the line's midpoint with both arm lengths at half the
                // length, so its total length matches the line.
                var leftStretchLength = line.Length / 2;
                var rightStretchLength = line.Length / 2;
                Line rebarLine = line;
                var center = rebarLine.GetCurveCenter();
                // Each bar is placed at its line's midpoint, oriented along the line, without a
                // host.
                var structuralFraming = familyDoc.FamilyCreate.NewFamilyInstance(center, symbol, line.Direction, null, StructuralType.NonStructural);
                var rebar = structuralFraming.Location as LocationPoint;
                structuralFraming.LookupParameter("钢筋半径").Set((floorBottomRebar.Diameter / 2).MmToFeet());
                structuralFraming.LookupParameter("左侧长度").Set(leftStretchLength);
                structuralFraming.LookupParameter("右侧长度").Set(rightStretchLength);
                structuralFraming.LookupParameter("左侧弯钩").Set(floorBottomRebar.IsLeftBend ? 1 : 0);
                structuralFraming.LookupParameter("右侧弯钩").Set(floorBottomRebar.IsRightBend ? 1 : 0);
                structuralFraming.LookupParameter("材质").Set(material.Id);
                structuralFraming.SetData(Resources.RebarGuid, "RebarData", structuralFraming.Id.IntegerValue.ToString());
                // The regenerate runs inside the loop so that each instance is updated after its
                // parameters are set and before its id is stored.
                familyDoc.Regenerate();
                // The hook data is fixed at length 40 and radius 16; only the angle depends on the
                // bend flags, 135 when bent and 0 otherwise.
                Hook startHook = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                if (floorBottomRebar.IsLeftBend)
                {
                    startHook.Angle = 135;
                }
                Hook endHook = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                if (floorBottomRebar.IsRightBend)
                {
                    endHook.Angle = 135;
                }
                // The grade text is turned into the stored bar type, and the centre and direction
                // are in family coordinates.
                StraightRebar rebarData = new StraightRebar
                {
                    Center = rebarLine.CenterPoint(),
                    Diameter = floorBottomRebar.Diameter,
                    ID = structuralFraming.Id.IntegerValue.ToString(),
                    Length = rebarLine.Length.FeetToMm(2),
                    Normal = line.Direction,
                    RebarType = floorBottomRebar.RebarGrade.GetEnumFromStr<RebarType>(),
                    Name = "X方向钢筋",
                    StartHook = startHook,
                    EndHook = endHook,
                };
                // Bars are named by their direction flag, not by the diameter swap made earlier.
                if (!floorBottomRebar.RebarDirectionIsX)
                {
                    rebarData.Name = "Y方向钢筋";
                }
                pcSlab.Rebars.Add(rebarData);
            }
        }
        #endregion



        /// <summary>
        /// 对楼板进行拆分，并生成对应的拆分楼板数据
        /// </summary>
        /// <param name="splitViewModel"></param>
        /// <param name="floorLines">楼板边线</param>
        /// <param name="gapWidth"></param>
        /// <returns></returns>
        public List<PCFloor> SplitFloor(SplitViewModel splitViewModel, List<Line> floorLines, double gapWidth)
        {
            List<PCFloor> floors = new List<PCFloor>();
            // The outline is enlarged by the embed length before splitting, so the panels reach
            // into the supports.
            floorLines = floorLines.ZoomPlusLines(splitViewModel.EmbedStructureLength);
            // The corners are taken from the enlarged outline, so the panels start from the
            // enlarged corner.
            List<XYZ> pts = floorLines.GetRectangleVertexPoints();
            List<Line> lines = pts.GetPoints2Lines();
            //获得长边线和短边线
            pts.Sort(new XYZComparer());
            var startCorner = pts.First();
            // The fields hold the sizes in mm including the embed length at both ends, so they
            // match the enlarged outline.
            double len = _originFloorLen; // 原始楼板长度，单位mm
            double width = _originFloorWidth; // 原始楼板宽度，单位mm
            // Only the width limit includes both embedded ends; the length is compared against
            // 4500 mm directly. Either limit being reached causes a split.
            if (width < 3000 + 2 * splitViewModel.EmbedStructureLength && len < 4500)
            {
                // 未达限制,不需要拆分
                PCFloor pcFloor = new PCFloor { Width = _originFloorWidth, Length = _originFloorLen };
                // Example: an embed length of 10 gives a width limit of 3020, so a 2420 by 4400
                // slab is not split and its single panel takes the whole enlarged outline.
                pcFloor.ProfileCurves = floorLines;
                floors.Add(pcFloor);
            }
            else
            {
                if (splitViewModel.SlabCategory == PCSlabCategory.Single)
                {
                    // Single-direction slabs leave no lap gap between panels.
                    gapWidth = 0;
                }
                // 超出限制，进行拆分
                int gapBase = 2600; // 每一块预制板拆分基准2600mm
                // The panel count is the length divided by the 2600 mm base, rounded up. The total
                // lap width is taken off before dividing the rest evenly. Example: len 6000 with
                // gapWidth 300 gives slabCount 3, tempLen 5400 and gap 1800.
                double tempLength = len / gapBase; // 小数值
                int slabCount = Convert.ToInt32(Math.Ceiling(tempLength));//拆分的预制板数量
                int tempLen = Convert.ToInt32(len - (slabCount - 1) * gapWidth); // 有效长度
                int gap = tempLen / slabCount; // 分隔长度

                // 矫正预制板数量,由于后续会修正，所以弱化
                if (gap < width && width < gapBase && slabCount > 2)
                {
                    // Example: len 6000, width 2000 and gapWidth 300 first give 3 panels of 1800.
                    // As 1800 is below the width, the count drops to 2, tempLen becomes 5700 and
                    // gap becomes 2850.
                    slabCount--;
                    tempLen = Convert.ToInt32(len - (slabCount - 1) * gapWidth);
                    gap = tempLen / slabCount;
                }
                // The long and short sides are chosen as in CreatePCSlabs, using the enlarged
                // outline.
                Line longLine = lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(startCorner) < 0.01).First();
                Line shortLine = lines.OrderBy(a => a.ApproximateLength).Where(b => b.Distance(startCorner) < 0.01).First();
                // Both directions start reversed and are flipped back when the edge begins at the
                // corner, so each ends up pointing away from startCorner.
                XYZ longLineDirection = -longLine.Direction;
                XYZ shortLineDirection = -shortLine.Direction;
                if (shortLine.GetEndPoint(0).DistanceTo(startCorner) < 0.01)
                {
                    shortLineDirection = shortLine.Direction;
                }
                if (longLine.GetEndPoint(0).DistanceTo(startCorner) < 0.01)
                {
                    longLineDirection = longLine.Direction;
                }
                XYZ tempPoint = startCorner;
                int max = 0;
                for (int i = 0; i < slabCount; i++)
                {
                    // 以长度方向为基准
                    int tempGap = gap;
                    // Every panel but the last is trimmed to a multiple of 5 mm. The trimmed
                    // amounts build up in max and are added to the last panel, so the lengths
                    // still add up to tempLen.
                    var remainder = gap % 5; // 小数点余数，即超过dm取整不足5mm的部分
                    if (i == slabCount - 1)
                    {
                        //最后一层取完全部
                        var lastNum = tempLen - slabCount * gap; // 余数
                        // Example: tempLen 5403 over 3 panels gives gap 1801 with remainder 1. The
                        // first two panels are 1800, and the last gets 1801 plus lastNum 0 plus
                        // max 2, which is 1803.
                        tempGap = (gap + lastNum) + max;
                    }
                    else
                    {
                        max += remainder;
                        tempGap -= remainder;
                    }
                    // Width is the slab's full width and Length is the panel's share of the long
                    // side, before the swap below.
                    PCFloor pcFloor = new PCFloor { Width = Convert.ToInt32(width), Length = tempGap };

                    XYZ tempPoint2 = tempPoint.Add(longLineDirection * tempGap.MmToFeet());
                    XYZ tempPoint3 = tempPoint.Add(shortLineDirection * pcFloor.Width.MmToFeet());
                    XYZ tempPoint4 = tempPoint3.Add(longLineDirection * tempGap.MmToFeet());

                    // For slabs wider than the base, length and width swap, so Length is always
                    // the side the bars span along the slab width.
                    if (width > gapBase) // 如果宽度大于拆分基准，则调换方向
                    {
                        // The corner points come out the same as before the swap; only which value
                        // is called Length changes.
                        pcFloor.Width = tempGap;
                        pcFloor.Length = Convert.ToInt32(width);
                        tempPoint2 = tempPoint.Add(longLineDirection * pcFloor.Width.MmToFeet());
                        tempPoint3 = tempPoint.Add(shortLineDirection * pcFloor.Length.MmToFeet());
                        tempPoint4 = tempPoint3.Add(longLineDirection * pcFloor.Width.MmToFeet());
                    }

                    // The four edges run around the panel from its start corner and close the
                    // loop.
                    Line line = Line.CreateBound(tempPoint, tempPoint2);
                    Line line2 = Line.CreateBound(tempPoint2, tempPoint4);
                    Line line3 = Line.CreateBound(tempPoint4, tempPoint3);
                    Line line4 = Line.CreateBound(tempPoint3, tempPoint);
                    List<Line> setLines = new List<Line>
                    {
                        line,
                        line2,
                        line3,
                        line4
                    };
                    pcFloor.ProfileCurves = setLines;
                    floors.Add(pcFloor);

                    // The next panel starts one lap width beyond this one. In single-direction
                    // mode that width is 0, so the panels touch.
                    tempPoint = tempPoint2.Add(longLineDirection * gapWidth.MmToFeet()); //第一次拆分的下一个点
                }
            }

            return floors;
        }


        /// <summary>
        /// 获得内置钢筋延伸长度
        /// </summary>
        /// <param name="stretchLength">延伸长度</param>
        /// <param name="embedStructureLength">嵌入框架长度</param>
        /// <param name="middleLineBack">预制板底部钢筋距离支座距离</param>
        /// <returns></returns>
        private int GetStretchLength(double stretchLength, double embedStructureLength, double middleLineBack, double ProtectiveThickness)
        {
            // A support of width W gives a bar extension of W/2 - embed - edge clearance. Example:
            // W 200, embed 10 and clearance 10 give 80. With no support, the bar stops one cover
            // short of the edge.
            if (stretchLength > 0)
            {
                // 如果有伸出
                stretchLength = stretchLength / 2 - embedStructureLength - middleLineBack;
            }
            else
            {
                stretchLength = -ProtectiveThickness;
            }
            // Convert.ToInt32 rounds halves to the nearest even number. Example: a 205 mm support
            // with embed 10 and clearance 10 gives 82.5, which becomes 82.
            return Convert.ToInt32(stretchLength);
        }
        /// <summary>
        /// 获得构件宽度
        /// </summary>
        /// <param name="element">构件</param>
        /// <returns></returns>
        public double GetSupportWidth(Element element)
        {
            // Widths are returned in feet, and 0 means the element matched none of the cases
            // below.
            double eleWidth = 0;
            if (element is Wall wall) // 获得墙体厚度
            {
                WallType type = wall.WallType;
                // A wall's width is the thickness parameter of its type, looked up by name.
                eleWidth = (type.LookupParameter("厚度")).AsDouble();
            }

            // The beam and column checks compare against fixed category names, so they only match
            // models that use those names.
            if (element is FamilyInstance beam && element.Category.Name== "结构框架") // 获得梁宽度
            {
                FamilyInstance famInstance = beam;
                // The beam width is read from the type, trying the parameter b first and B second;
                // if neither exists, the width stays 0.
                Parameter widthParameter = famInstance.Symbol.LookupParameter("b");
                if (widthParameter != null)
                {
                    eleWidth = widthParameter.AsDouble();
                }
                else
                {
                    if (famInstance.Symbol.LookupParameter("B") != null)
                    {
                        eleWidth = famInstance.Symbol.LookupParameter("B").AsDouble();
                    }
                }
            }
            if (element is FamilyInstance  column && element.Category.Name == "结构柱") // 获得柱宽度
            {
                List<PlanarFace> planarFaces = element.GetFaces<PlanarFace>().ToList();
                List<Line> lineList = planarFaces.GetFaceEdges(XYZ.BasisZ).Cast<Line>().ToList();
                // The column's width is taken as the shortest top edge of its faces.
                eleWidth = lineList.Min(a => a.ApproximateLength);
            }

            return eleWidth;
        }
        /// <summary>
        /// 通过直线获得射线获得弹出点元素
        /// </summary>
        /// <param name="doc">文档</param>
        /// <param name="center">点</param>
        /// <param name="direction">方向</param>
        /// <param name="elemId"></param>
        /// <param name="outPoint">弹出点</param>
        public Element FindElems(Document doc, XYZ center, XYZ direction, int elemId, out XYZ outPoint)
        {
            // outPoint stays null when nothing other than the slab is hit.
            outPoint = null;
            var collector = new FilteredElementCollector(doc);
            //获得3D视图
            View3D view3D = collector.OfClass(typeof(View3D)).Cast<View3D>().First(v3 => !v3.IsTemplate);
            // The ray test uses the first non-template 3D view, so only elements that view shows
            // can be hit.
            ReferenceIntersector refInter = new ReferenceIntersector(view3D);
            // Find returns every reference along the ray starting at center and running in
            // direction.
            var refs = refInter.Find(center, direction).ToList();
            // ToList never returns null, so this branch never runs; an empty result returns null
            // after the loop instead.
            if (refs == null)
                return null;

            Element finalElement = null;
            // Hits are sorted nearest first, and the slab's own hit is skipped, so the nearest
            // other element is treated as the support.
            refs = refs.OrderBy(a => a.GetReference().GlobalPoint.DistanceTo(center)).ToList(); // 弹出点距离从近到远
            foreach (var reference in refs)
            {
                Reference reference1 = reference.GetReference();
                Element element = doc.GetElement(reference1);
                if (element == null)
                    continue;

                if (element.Id.IntegerValue == elemId)
                    continue;

                finalElement = element;
                outPoint = reference1.GlobalPoint; // 交点
                break;
            }

            return finalElement;
        }
        /// <summary>
        /// 获得上下左右支座层宽度
        /// </summary>
        /// <param name="floorLines"></param>
        /// <param name="floorId"></param>
        private Dictionary<XYZ, double> GetSupportWidthDatas(List<Line> floorLines, int floorId)
        {
            Dictionary<XYZ, double> pairs = new Dictionary<XYZ, double>();
            // The corner and sides are found as elsewhere, from the selected floor's edges in
            // model coordinates.
            List<XYZ> pts = floorLines.GetRectangleVertexPoints();
            List<Line> lines = pts.GetPoints2Lines();
            //获得长边线和短边线
            pts.Sort(new XYZComparer());
            var markPoint = pts.First();
            Line longLine = lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(markPoint) < 0.01)
                .First();
            Line shortLine = lines.OrderBy(a => a.ApproximateLength).Where(b => b.Distance(markPoint) < 0.01).First();
            XYZ longLineDirection = longLine.Direction;
            XYZ shortLineDirection = shortLine.Direction;
            if (shortLine.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
            {
                shortLineDirection = -shortLine.Direction;
            }
            if (longLine.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
            {
                longLineDirection = -longLine.Direction;
            }
            // 从楼板中心向四周寻找支座
            XYZ centerPoint = pts.Aggregate((a, b) => a + b) / pts.Count;

            XYZ outPoint = null;
            // The rays start at the slab centre, the average of the corner points, at the height
            // of the underside. Up and down follow the short side's direction and its reverse;
            // left and right follow the long side's direction and its reverse.
            var upCurves = FindElems(this.ActiveDocument, centerPoint, shortLineDirection, floorId, out outPoint);
            double upWidth = 0;
            // A hit only counts as a support when it lies on the slab outline. Anything else gives
            // a width of 0.
            if (outPoint != null && floorLines.Where(a => a.Distance(outPoint) < 0.01).Any())
            {
                // GetSupportWidth returns feet, so all four stored values are in feet.
                upWidth = GetSupportWidth(upCurves);
            }

            var downCurves = FindElems(this.ActiveDocument, centerPoint, -shortLineDirection, floorId, out outPoint);
            double downWidth = 0;
            if (outPoint != null && floorLines.Where(a => a.Distance(outPoint) < 0.01).Any())
            {
                downWidth = GetSupportWidth(downCurves);
            }

            var leftCurves = FindElems(this.ActiveDocument, centerPoint, longLineDirection, floorId, out outPoint);
            double leftWidth = 0;
            if (outPoint != null && floorLines.Where(a => a.Distance(outPoint) < 0.01).Any())
            {
                leftWidth = GetSupportWidth(leftCurves);
            }

            var rightCurves = FindElems(this.ActiveDocument, centerPoint, -longLineDirection, floorId, out outPoint);
            double rightWidth = 0;
            if (outPoint != null && floorLines.Where(a => a.Distance(outPoint) < 0.01).Any())
            {
                rightWidth = GetSupportWidth(rightCurves);
            }


            // The keys are direction vectors. Callers look them up with IsAlmostEqualTo, because
            // exact XYZ equality fails on rounding.
            pairs.Add(shortLineDirection, upWidth);
            pairs.Add(-shortLineDirection, downWidth);
            pairs.Add(longLineDirection, leftWidth);
            pairs.Add(-longLineDirection, rightWidth);
            return pairs;
        }

        /// <summary>
        /// 获得叠合板序列号
        /// </summary>
        /// <returns></returns>
        private int GetPCBFloorOrderNo()
        {
            int serialNumber = 0;
            FilteredElementCollector collector = new FilteredElementCollector(ActiveDocument);
            List<Family> familyDatas = collector.OfClass(typeof(Family)).Cast<Family>().ToList();
            // Every family in the project is checked for panel data under the key that
            // CreatePCSlabs writes.
            foreach (var family in familyDatas)
            {
                var beamData = family.GetData<PCFloor>(Resources.ExternalGuid, "pcFloorData");
                if (beamData != null)
                {
                    string name = family.Name;
                    int familyNumber = 0;
                    // Only families named PCB plus a number count; a name that fails to parse
                    // gives 0. The next number is one above the highest found.
                    if (name.Contains("PCB"))
                    {
                        // Example: families PCB3 and PCB12 give 13 as the next number. A name such
                        // as XPCB5 leaves B5 after the first three characters are removed, fails
                        // to parse and counts as 0.
                        int.TryParse(name.Remove(0, 3), out familyNumber);
                        if (familyNumber > serialNumber)
                        {
                            serialNumber = familyNumber;
                        }
                    }
                }
            }

            // With no panel families yet, numbering starts at 1.
            serialNumber++;
            return serialNumber;
        }

        /// <summary>
        /// 获得每个族实例的线
        /// </summary>
        /// <param name="elemLines"></param>
        /// <param name="longLineDirection"></param>
        /// <param name="shortLineDirection"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        private List<Line> GetFamilyLines(List<Line> elemLines, XYZ longLineDirection, XYZ shortLineDirection, XYZ position)
        {
            List<Line> tempLines = new List<Line>();
            try
            {
                // The rotation brings the long edge onto the X axis. When its angle is over 90
                // degrees, the short edge is used instead; an exact 90 degrees means the slab is
                // already axis-aligned, so no rotation is applied.
                double angle = longLineDirection.AngleTo(XYZ.BasisX);
                if (angle.CompareTo(Math.PI / 2) > 0)
                {
                    angle = shortLineDirection.AngleTo(XYZ.BasisX);
                }
                if (Math.Abs(angle.Round(6) - (Math.PI / 2).Round(6)) < 0.00001)
                {
                    angle = 0;
                }
                // Example: a long edge along (1,1,0) gives 45 degrees, and rotating by 45 degrees
                // about -Z turns it onto +X. A long edge along +Y gives 90 degrees and is not
                // rotated; SettingFloorSize handles that case by swapping.
                Transform trsForward = Transform.CreateRotationAtPoint(-XYZ.BasisZ, angle, XYZ.Zero);

                // Points are first moved so that markPoint lands on the origin, with Z set to 0,
                // and then rotated. Family geometry is built around the origin.
                XYZ tempEnd = position.Add(-XYZ.BasisZ * position.Z);
                Line tempLine = Line.CreateBound(XYZ.Zero, tempEnd);
                Transform trsBack = Transform.CreateTranslation(-tempLine.Direction * tempLine.ApproximateLength);
                List<Line> createLines = new List<Line>();
                foreach (var line in elemLines)
                {
                    var end1 = line.GetEndPoint(0);
                    var end2 = line.GetEndPoint(1);
                    XYZ newEnd1 = new XYZ(end1.X, end1.Y, 0);
                    XYZ newEnd2 = new XYZ(end2.X, end2.Y, 0);
                    newEnd1 = trsBack.OfPoint(newEnd1);
                    newEnd2 = trsBack.OfPoint(newEnd2);
                    Line createLine = Line.CreateBound(newEnd1, newEnd2);
                    createLines.Add(createLine);
                }

                foreach (var line in createLines)
                {
                    var end1 = line.GetEndPoint(0);
                    var end2 = line.GetEndPoint(1);
                    XYZ newEnd1 = trsForward.OfPoint(end1);
                    XYZ newEnd2 = trsForward.OfPoint(end2);
                    Line createLine = Line.CreateBound(newEnd1, newEnd2);
                    tempLines.Add(createLine);
                }
            }
            catch {
                throw;
            }

            return tempLines;
        }

        /// <summary>
        /// 设置Floor大小
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="familyLines"></param>
        private void SettingFloorSize(PCSlabSplitViewModel viewModel, List<Line> familyLines)
        {
            List<XYZ> pts = familyLines.GetRectangleVertexPoints();
            List<Line> lines = pts.GetPoints2Lines();
            //获得长边线和短边线
            pts.Sort(new XYZComparer());
            var markPoint = pts.First();
            // The outline is already at the origin and rotated, so the sides are measured in the
            // same frame the dialog draws.
            Line longLine = lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(markPoint) < 0.01).ElementAt(0);
            Line shortLine = lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(markPoint) < 0.01).ElementAt(1);
            XYZ longLineDirection = longLine.Direction;
            if (longLine.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
            {
                longLineDirection = -longLineDirection;
            }
            XYZ shortLineDirection = shortLine.Direction;
            if (shortLine.GetEndPoint(1).DistanceTo(markPoint) < 0.01)
            {
                shortLineDirection = -shortLineDirection;
            }

            // Example: a 6000 by 3000 slab whose long side runs along +Y shows FloorLength 3000
            // and FloorWidth 6000.
            viewModel.FloorLength = longLine.Length.FeetToMm(2);
            viewModel.FloorWidth = shortLine.Length.FeetToMm(2);

            // A long edge along Y has the displayed length and width swapped, so FloorLength
            // follows the X axis.
            if (longLineDirection.IsAlmostEqualTo(XYZ.BasisY))
            {
                // 如果长度超出了，调换方向
                viewModel.FloorLength = shortLine.Length.FeetToMm(2);
                viewModel.FloorWidth = longLine.Length.FeetToMm(2);
            }
        }
    }
}

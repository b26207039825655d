/*
 * Revit external command that cuts a rectangular or circular void opening through a precast
 * composite slab family and rebuilds the slab's reinforcement around it. Invoke finds the family
 * document, either the open family or the family of a picked slab instance, reloads the previous
 * dialog settings and shows the dialog. It then hands control to CreateOpening inside one
 * transaction group. CreateOpening creates the void, cuts the bottom bars and truss bars, may add
 * reinforcing bars and trusses, reloads the family and writes the slab data. The PCSlab in _pcSlab
 * is shared state: every helper removes and adds records in it, and it is written back last.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB.FloorOpening.View;
using solraLor.XB.App.PCB.FloorOpening.ViewModel;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.ApiChange;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Filters;
using solraLor.XB.Utilities.FamilyUtils;

namespace solraLor.XB.App.PCB.FloorOpening
{
    /// <summary>
    /// Manual mode is required because Invoke opens its own transaction group and separate
    /// transactions on both the active document and the edited family document.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class FloorOpeningCommand : BaseCommand
    {
        /// <summary>
        /// Slab data read from the family in Invoke. CreateExtrusion adds opening records to it and
        /// the rebar helpers swap rebar records in it. CreateOpening then serializes it back onto
        /// the family, so it must be loaded before any helper runs.
        /// </summary>
        private PCSlab _pcSlab;
        /// <summary>
        /// Decides whether the ribbon button is enabled. All three checks must pass: the base
        /// check, the marker text in functionControl, and an open document when the Tag carries the
        /// application.
        /// </summary>
        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            // A null or empty functionControl disables the command, just as one that lacks the
            // marker text does.
            if (string.IsNullOrEmpty(functionControl)
                || !functionControl.Contains("叠合板"))
            {
                return false;
            }
            // Only when the ribbon item's Tag is a UIApplication is an active document required.
            // Any other Tag leaves the button enabled.
            if (parameter.Tag is UIApplication)
            {
                return (parameter.Tag as UIApplication).ActiveUIDocument != null;
            }
            return true;
        }
        /// <summary>
        /// Returns Cancelled when the pick is aborted, the element is not a slab family instance,
        /// or the dialog is not confirmed. Returns Failed with the exception text when anything
        /// throws. Otherwise returns Succeeded.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            TransactionStatus transactionStatus = TransactionStatus.Uninitialized;
            // The group gathers the transactions made on the active document: the settings read
            // and write, and the final data save. In the in-family case it also gathers the
            // opening itself, so a single undo removes them together.
            using (TransactionGroup transactionGroup = new TransactionGroup(ActiveDocument, "楼板开洞"))
            {
                try
                {
                    if (transactionGroup.Start() == TransactionStatus.Started)
                    {
                        Family family = null;
                        Document familyDoc = null;
                        FamilyInstance familyInstance = null;

                        #region 判断是否是编辑族文档进行的开洞
                        // When a family is open in the editor, its own document is edited in place
                        // and no instance pick is needed.
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            familyDoc = ActiveDocument;
                            family = familyDoc.OwnerFamily;
                        }
                        else
                        {
                            try
                            {
                                // The selection filter only lets the user pick family instances
                                // whose family already carries slab data under the external key,
                                // so ordinary families cannot be chosen.
                                Reference reference = ActiveUIDocument.Selection.PickObject(ObjectType.Element
                                   , new SelectionFilterByFunc(x => x is FamilyInstance instance && instance.Symbol.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData") != null, true)
                                   , "选择叠合板实例");
                                familyInstance = ActiveDocument.GetElement(reference) as FamilyInstance;
                                if (familyInstance is null)
                                {
                                    TaskDialog.Show("Fabrikam", "请选择叠合板族实例");
                                    return Result.Cancelled;
                                }
                                family = familyInstance.Symbol.Family; // 获取选择元素的族实例中的族
                                // EditFamily opens a separate family document. All geometry and
                                // rebar edits go there, and CreateOpening later loads it back into
                                // the project.
                                familyDoc = ActiveDocument.EditFamily(family); // 打开选择的族实例族文档
                            }
                            catch
                            {
                                // PickObject throws when the user presses Escape, and any
                                // exception from the pick ends the command as Cancelled rather
                                // than Failed.
                                return Result.Cancelled;
                            }
                        }
                        #endregion

                        // The family document is checked again with IsPcFloorFamily. This also
                        // covers the in-editor path, which never went through the pick filter.
                        if (!familyDoc.IsPcFloorFamily())
                        {
                            TaskDialog.Show("Fabrikam", "请选择叠合板族实例");
                            return Result.Cancelled;
                        }
                        // The slab data is read from the family, not the instance, so all
                        // instances of that family share the same openings and rebar records.
                        this._pcSlab = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");
                        FloorOpeningViewModel windowVeiwModel = new FloorOpeningViewModel();
                        windowVeiwModel.PcSlab = _pcSlab;
                        var elemLines = _pcSlab.Profiles.OrderByDescending(a => a.Length).ToList();
                        #region 获取上一次配置数据
                        // A failure while reading the settings is rolled back and otherwise
                        // ignored, so the dialog is still shown.
                        using (Transaction transaction = new Transaction(ActiveDocument, "读取配置"))
                        {
                            try
                            {
                                transaction.Start();
                                // Settings are stored on the document keyed by this command's type
                                // name, so the dialog reopens with the last values; a missing
                                // record gives defaults.
                                windowVeiwModel.Settings = ActiveDocument.GetData<FloorOpeningModel>(Resources.FloorOpeningGuid, GetType().Name);
                                if (windowVeiwModel.Settings == null)
                                {
                                    windowVeiwModel.Settings = new FloorOpeningModel();
                                }
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                if (transaction.HasStarted())
                                {
                                    transaction.RollBack();
                                }
                            }
                        }
                        #endregion
                        #region 填写开洞参数
                        // The window is built on the same view model. The model read back from
                        // DataContext after closing is passed to CreateOpening alongside the
                        // original.
                        FloorOpeningWindow floorOpeningWindow = new FloorOpeningWindow(windowVeiwModel);
                        floorOpeningWindow.ShowDialog();
                        // Closing the dialog without confirming cancels the command before
                        // anything is written.
                        if (!floorOpeningWindow.DialogResult.Value)
                        {
                            return Result.Cancelled;
                        }
                        var veiwModel = floorOpeningWindow.DataContext as FloorOpeningViewModel;
                        #endregion
                        CreateOpening(familyDoc, family, windowVeiwModel, veiwModel);
                        // Assimilate merges all inner transactions into one undo step named for
                        // the command.
                        transactionStatus = transactionGroup.Assimilate();
                    }
                }
                catch (Exception ex)
                {
                    // Revit shows this message to the user when Failed is returned.
                    message = ex.Message;
                    // Any failure rolls back the whole group, including the opening and any rebar
                    // changes already made.
                    transactionGroup.RollBack();
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }
        /// <summary>
        /// 开洞：保存本次配置，在族文档中创建洞口并处理钢筋，载入项目并保存板数据
        /// </summary>
        private void CreateOpening(Document familyDoc, Family family, FloorOpeningViewModel windowVeiwModel, FloorOpeningViewModel veiwModel)
        {
            #region 保存本次配置数据
            // Settings are written under the same document key and command type name that Invoke
            // reads, so the next run opens with these values. A failed write is rolled back and
            // does not stop the opening.
            using (Transaction transaction = new Transaction(ActiveDocument, "读取配置"))
            {
                try
                {
                    transaction.Start();
                    ActiveDocument.SetData(Resources.FloorOpeningGuid, GetType().Name, veiwModel.Settings);
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    if (transaction.HasStarted())
                    {
                        transaction.RollBack();
                    }
                }
            }
            #endregion

            #region 开洞
            // Every extrusion in the family is collected. The first solid one is treated as the
            // slab body, and all of them, solid or not, take part in the join with the new void.
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
            var extrusions = collector.OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();
            var extrusion = extrusions.Where(a => a.IsSolid).FirstOrDefault();
            var faces = extrusion.GetFaces().ToList();
            //获取上表面
            var face = faces.GetFace(-XYZ.BasisZ);
            //获取面的边线
            var extrusionProfiles = face.GetFaceEdges().Where(a => a is Line).Cast<Line>().ToList();
            List<Extrusion> createSuccessExtrusion = new List<Extrusion>();
            // Geometry and rebar changes share one family-document transaction. It is committed
            // even when no opening was created, in which case nothing in the family changes.
            using (Transaction transaction = new Transaction(familyDoc, "开洞"))
            {
                transaction.Start();
                // CreateExtrusion returns null when the distances or the radius are out of range.
                // No join or rebar change follows, but the unchanged slab data is still saved.
                Extrusion extr = this.CreateExtrusion(familyDoc, veiwModel, extrusionProfiles);
                if (extr != null)
                {
                    CombinableElementArray combinableElementArray = new CombinableElementArray();
                    foreach (var item in extrusions)
                    {
                        combinableElementArray.Append(item);
                    }
                    combinableElementArray.Append(extr);
                    // Joining the new opening extrusion with every existing extrusion
                    // makes the void cut the slab solid.
                    familyDoc.CombineElements(combinableElementArray);
                    createSuccessExtrusion.Add(extr);
                    var extrusionCurves = new List<Curve>();
                    // createSuccessExtrusion only ever holds the new void here, so extrusionCurves
                    // is just the opening's profile.
                    foreach (var item in createSuccessExtrusion)
                    {
                        extrusionCurves.AddRange(item.GetExtrusionProfiles());
                    }
                    // The slab outline is rebuilt with the opening edges that fall on
                    // it, giving the edge list used to decide where cut bars meet the
                    // slab edge.
                    var extrusionLines = extrusion.GetExtrusionProfiles().Where(a => a is Line).Cast<Line>().ToList();
                    var cutProfileLines = extrusionCurves.Where(a => a is Line).Cast<Line>().ToList();
                    var cutExtrusionLines = GetCutedExtrusionProfiles(extrusionLines, cutProfileLines).ToList();
                    // The opening's own profile curves are what every rebar helper intersects bars
                    // against, and what it uses to test whether a point is inside the hole.
                    var openingExtrProfiles = extr.GetExtrusionProfiles();
                    bool needCut = false;
                    if (veiwModel.Settings.OpeningType == ShapeType.Circle)
                    {
                        // Only circles of radius 50 mm or more, or rectangles with a
                        // side of 100 mm or more, cut the reinforcement; smaller
                        // openings only cut the concrete.
                        if (veiwModel.Settings.CircleSize.Radius >= 50)
                        {
                            needCut = true;
                        }
                    }
                    else
                    {
                        int width = veiwModel.Settings.RectangleSize.Width;
                        int length = veiwModel.Settings.RectangleSize.Length;
                        if (width >= 100 || length >= 100)
                        {
                            needCut = true;
                        }
                    }
                    // Whether bars are touched at all depends on IsCutRebar from the original view
                    // model. The enhance flag and the sizes come from the model returned by the
                    // dialog.
                    if (needCut)
                    {
                        //切底筋
                        if (windowVeiwModel.Settings.IsCutRebar)
                        {
                            // Bottom bars are cut before trusses. Both receive the rebuilt edge
                            // list, so a piece end can be recognised as lying on the slab outline
                            // or on a hole edge.
                            this.CutBottomRebars(familyDoc, openingExtrProfiles, cutExtrusionLines);
                            //切桁架筋
                            this.CutTrussRebars(familyDoc, openingExtrProfiles, cutExtrusionLines);
                            if (veiwModel.Settings.NeedEnhance)
                            {
                                //添加加强筋
                                this.AddStraightRebars(familyDoc, veiwModel, openingExtrProfiles);
                                // For example, on a 3000 by 2000 mm slab, a 500 by 400 mm
                                // rectangle at left 2500 and bottom 0 matches the second corner
                                // case (left equals 3000 minus 500, bottom 0), so no truss is
                                // added.
                                int left = Convert.ToInt32(windowVeiwModel.LeftDistance);
                                int bottom = Convert.ToInt32(windowVeiwModel.BottomDistance);
                                int width = windowVeiwModel.Settings.RectangleSize.Width;
                                int length = windowVeiwModel.Settings.RectangleSize.Length;
                                // Reinforcing trusses are added only when the
                                // rectangle does not sit in any of the four slab
                                // corners, checked by its left and bottom distances
                                // against the slab length and width.
                                if (((!(left == 0 && bottom == 0) && (!(left == (this._pcSlab.Length - length) && bottom == 0) && !(left == (this._pcSlab.Length - length) && bottom == this._pcSlab.Width - width))) && !(left == 0 && bottom == this._pcSlab.Width - width)))
                                {
                                    //添加桁架筋
                                    this.AddTrussRebars(familyDoc, veiwModel, openingExtrProfiles);
                                }
                            }
                        }

                    }
                }
                transaction.Commit();
            }
            #endregion

            #region 将族文档载入项目文档并在族文档中添加钢筋信息
            // When run from a project, the edited family is loaded back, replacing the
            // original, and its document closed without saving; when run inside the
            // family, the active document is already the target.
            if (!ActiveDocument.IsFamilyDocument)
            {                          
                // LoadFamily returns the family as it now exists in the project. Reassigning it
                // here makes the data save below target the project's copy rather than the closed
                // family document.
                family = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
                #region 关闭族文档
                familyDoc.Close(false);
                #endregion
            }
            #region 添加外部数据保存
            // This transaction runs on the active document in both cases: the project after the
            // reload, or the family document itself when editing in place.
            using (Transaction transaction = new Transaction(ActiveDocument, "保存数据"))
            {
                transaction.Start();
                // The slab data, now holding the new opening and rebuilt bars, is
                // written back onto the family so later commands read the updated
                // state.
                family.SetData(Resources.ExternalGuid, "pcFloorData", this._pcSlab);
                transaction.Commit();
            }
            #endregion
            #endregion
        }
        /// <summary>
        /// 创建模型挤出
        /// </summary>
        private Extrusion CreateExtrusion(Document familyDoc, FloorOpeningViewModel windowVeiwModel, List<Line> elemLines)
        {
            Extrusion extrusion = null;
            // The slab's bottom-face edge lines are turned into corner points and border lines.
            // The origin corner and the two edges meeting at it are taken from these.
            var pts = elemLines.GetRectangleVertexPoints();
            var borderLines = pts.GetPoints2Lines();
            // After sorting, the first vertex is taken as the slab origin corner that the left and
            // bottom distances are measured from.
            pts.Sort(new XYZComparer());
            var position = pts.First();
            // Of the two edges through the origin corner, the longer is taken as the vertical edge
            // and the shorter as the horizontal edge.
            var verticalLine = borderLines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(position) < 0.01).ElementAt(0);
            // ElementAt(1) needs at least two border lines within 0.01 ft of the origin corner.
            // Sorting by length first makes index 0 the longer edge.
            var horizontalLine = borderLines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(position) < 0.01).ElementAt(1);
            //方向点向量
            XYZ verticalDirection = verticalLine.Direction;
            // Edge directions are flipped when needed so that both point away from the origin
            // corner.
            if (verticalLine.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                verticalDirection = -verticalDirection;
            }
            XYZ horizonalDirection = horizontalLine.Direction;
            if (horizontalLine.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                horizonalDirection = -horizonalDirection;
            }
            // The dialog values are converted to whole millimetres before the range checks and
            // before the opening position is built.
            int left = Convert.ToInt32(windowVeiwModel.LeftDistance);
            int bottom = Convert.ToInt32(windowVeiwModel.BottomDistance);
            int width = Convert.ToInt32(windowVeiwModel.Settings.RectangleSize.Width);
            int length = Convert.ToInt32(windowVeiwModel.Settings.RectangleSize.Length);
            int rdius = Convert.ToInt32(windowVeiwModel.Settings.CircleSize.Radius);
            // Distances outside the slab, or a non-positive radius for a circle, return null so
            // no opening is made.
            if (left < 0 || left > (verticalDirection.IsAlmostEqualTo(XYZ.BasisY) ? horizontalLine : verticalLine).Length.FeetToMm(2))
            {
                return null;
            }
            // Left and bottom are each checked against the edge length in mm along their own
            // direction, using the same swap rule that picks d1 and d2 below.
            if (bottom < 0 || bottom > (verticalDirection.IsAlmostEqualTo(XYZ.BasisY) ? verticalLine : horizontalLine).Length.FeetToMm(2))
            {
                return null;
            }
            if (rdius <= 0 && windowVeiwModel.Settings.OpeningType == ShapeType.Circle)
            {
                return null;
            }

            CurveArrArray profile = new CurveArrArray();
            CurveArray curvearray = new CurveArray();
            XYZ normal = XYZ.BasisZ;
            // The sketch plane passes through the origin with a +Z normal. The extrusion depth is
            // the slab thickness, so the void spans the slab's full depth.
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero);
            double lineLength1 = verticalLine.ApproximateLength;
            double lineLength2 = horizontalLine.ApproximateLength;

            //以水平线为基准以竖线为长度画线重置位置
            XYZ d1 = verticalDirection;
            XYZ d2 = horizonalDirection;
            // If the vertical edge runs along Y, the two directions are swapped so that the left
            // distance is always measured along the first direction.
            if (verticalDirection.IsAlmostEqualTo(XYZ.BasisY))
            {
                d1 = horizonalDirection;
                d2 = verticalDirection;
                lineLength1 = horizontalLine.ApproximateLength;
                lineLength2 = verticalLine.ApproximateLength;
            }

            if (windowVeiwModel.Settings.OpeningType == ShapeType.Rectangle)
            {
                // For a rectangle the radius is zeroed so the corner offset uses left and bottom
                // only; for a circle the centre sits one radius further in, for example left 200
                // and radius 50 put the centre at 250 mm.
                rdius = 0;
            }
            XYZ insertOrigin = XYZ.Zero;
            // For a rectangle at left 200 and bottom 150, realPosition is the origin corner moved
            // 200 mm along d1 and then 150 mm along d2. That point becomes corner p1.
            XYZ realPosition = position.Add(d1 * (left + rdius).MmToFeet());
            realPosition = realPosition.Add(d2 * (bottom + rdius).MmToFeet());
            solraLor.XB.DB.Opening opening = null;
            if (windowVeiwModel.Settings.OpeningType == ShapeType.Circle)
            {
                // A full 0 to 2π arc is one closed curve, so the circle profile needs no other
                // segments. Its centre becomes the stored location.
                Arc arc = Arc.Create(normal.NewPlane(realPosition), (rdius).MmToFeet(), 0, 2 * Math.PI);
                curvearray.Append(arc);
                insertOrigin = arc.Center;
                CircleOpening circleOpening = new CircleOpening();
                // Left and bottom are stored as entered, not as the centre offsets, so the record
                // reflects the dialog values.
                circleOpening.Left = left;
                circleOpening.Bottom = bottom;
                circleOpening.Radius = rdius;
                circleOpening.Location = new DbXYZ(insertOrigin.X, insertOrigin.Y, insertOrigin.Z);
                opening = circleOpening;
            }
            else
            {
                // Length runs along d1 and width along d2. With p1 at (0,0), length 500 and width
                // 400, p2 is (500,0), p3 is (0,400) and p4 is (500,400), and the four lines
                // p1-p2-p4-p3 close the loop without crossing.
                XYZ p1 = realPosition;
                XYZ p2 = p1.Add(d1 * length.MmToFeet());
                XYZ p3 = p1.Add(d2 * width.MmToFeet());
                XYZ p4 = p3.Add(d1 * length.MmToFeet());

                Line line1 = Line.CreateBound(p1, p2);
                Line line2 = Line.CreateBound(p2, p4);
                Line line3 = Line.CreateBound(p4, p3);
                Line line4 = Line.CreateBound(p3, p1);

                curvearray.Append(line1);
                curvearray.Append(line2);
                curvearray.Append(line3);
                curvearray.Append(line4);

                var corners = new List<XYZ>() { p1, p2, p3, p4 };
                // The rectangle's stored location is the average of its four corners, its centre.
                insertOrigin = corners.Aggregate((a, b) => a + b) / corners.Count;
                RectangleOpening rectangleOpening = new RectangleOpening();
                rectangleOpening.Left = left;
                rectangleOpening.Bottom = bottom;
                rectangleOpening.Length = length;
                rectangleOpening.Width = width;
                rectangleOpening.Location = new DbXYZ(insertOrigin.X, insertOrigin.Y, insertOrigin.Z);
                opening = rectangleOpening;
            }
            profile.Append(curvearray);
            // Passing false to NewExtrusion makes a void form rather than a solid, which is what
            // the join later uses to cut the slab.
            extrusion = familyDoc.FamilyCreate.NewExtrusion(false, profile, sketchPlane, windowVeiwModel.PcSlab.Thickness.MmToFeet());
            // The opening record takes the extrusion id and is also attached to the extrusion so
            // the two can be matched later.
            opening.ID = extrusion.Id.ToString();
            // Rectangle and circle records are kept in separate slab lists. Either way, the record
            // is added to _pcSlab before the rebar helpers run.
            if (opening is RectangleOpening)
            {
                RectangleOpening rectangleOpening = opening as RectangleOpening;
                _pcSlab.RectangleOpenings.Add(rectangleOpening);
                extrusion.SetData(Resources.OpeningGuid, "OpeningData", rectangleOpening);
            }
            else
            {
                CircleOpening circleOpening = opening as CircleOpening;
                _pcSlab.CircleOpenings.Add(circleOpening);
                extrusion.SetData(Resources.OpeningGuid, "OpeningData", circleOpening);
            }
            return extrusion;
        }
        /// <summary>
        /// 切底筋
        /// </summary>
        private void CutBottomRebars(Document familyDoc, List<Curve> needCurves, List<Line> profiles)
        {
            //底筋
            var protectiveLayerThickness = this._pcSlab.ProtectiveLayerThickness;
            // Bottom bars are found by family name among all family instances in the slab family.
            // Each is a point-based instance whose left and right lengths run along
            // HandOrientation from its insertion point.
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
            var allData = collector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            var bottoms = allData.Where(a => a.Symbol.FamilyName == "叠合板底筋钢筋族").ToList();
            //获取穿过洞的线集合
            var curves = needCurves.LineToPoints();
            foreach (var bottomRebar in bottoms)
            {
                try
                {
                    var bottomRebarCymbol = bottomRebar.Symbol;
                    var leftLength = bottomRebar.LookupParameter("左侧长度").AsDouble();
                    var rightLength = bottomRebar.LookupParameter("右侧长度").AsDouble();
                    var rebarRadius = bottomRebar.LookupParameter("钢筋半径").AsDouble();
                    var leftHook = bottomRebar.LookupParameter("左侧弯钩").AsInteger();
                    var rightHook = bottomRebar.LookupParameter("右侧弯钩").AsInteger();
                    var material = bottomRebar.LookupParameter("材质").AsElementId();
                    var location = bottomRebar.Location as LocationPoint;
                    var basePoint = location.Point;
                    // The bar's span is rebuilt from its insertion point: left length backwards
                    // and right length forwards. For example, at (1,1) with a +X hand, left 0.5
                    // and right 0.8 give the span (0.5,1) to (1.8,1).
                    var point1 = basePoint.Add(-bottomRebar.HandOrientation * leftLength);
                    var point2 = basePoint.Add(bottomRebar.HandOrientation * rightLength);
                    var line = Line.CreateBound(point1, point2);
                    var originPoint1 = line.Direction;
                    // The test line is flattened to Z 0 so it can be intersected in plan with the
                    // opening curves, whatever elevation the bar sits at.
                    var originPoint2 = new XYZ(line.GetEndPoint(0).X, line.GetEndPoint(0).Y, 0);
                    var originPoint3 = new XYZ(line.GetEndPoint(1).X, line.GetEndPoint(1).Y, 0);
                    var newLine = Line.CreateBound(originPoint2, originPoint3);

                    bool isInLine = false;
                    foreach (var item in needCurves)
                    {
                        var midPoint = (item.GetEndPoint(0).Add(item.GetEndPoint(1))) * 0.5;
                        // A bar counts as lying on the opening outline when any outline edge's
                        // midpoint is within 0.01 ft of it.
                        if (newLine.Distance(midPoint) < 0.01)
                        {
                            isInLine = true;
                        }
                    }
                    // dir is the bar direction crossed with +Z, a horizontal vector at right
                    // angles to the bar, used to slide the test line sideways by the cover.
                    var dir = line.Direction.CrossProduct(XYZ.BasisZ);
                    // When the bar lies on the opening outline, the test line is shifted sideways
                    // by the cover thickness, first to one side and, if that meets nothing, to the
                    // other, so the intersection test runs inside the concrete.
                    if (isInLine)
                    {
                        //找与洞交点最多的线段，创建保护层线。
                        var point_1 = originPoint2.Add(dir * protectiveLayerThickness.MmToFeet());
                        var point_2 = originPoint3.Add(dir * protectiveLayerThickness.MmToFeet());
                        newLine = Line.CreateBound(point_1, point_2);
                        var intersectPointss = newLine.GetIntersectionPoints(needCurves);
                        if (!intersectPointss.Any())
                        {
                            dir = -dir;
                            point_1 = originPoint2.Add(dir * protectiveLayerThickness.MmToFeet());
                            point_2 = originPoint3.Add(dir * protectiveLayerThickness.MmToFeet());
                            newLine = Line.CreateBound(point_1, point_2);
                        }
                    }
                    // When the test line misses the opening, saveData stays empty and the bar is
                    // left as it is, with no record changed.
                    var intersectPoints = newLine.GetIntersectionPoints(needCurves);
                    var saveData = new Dictionary<StraightRebar, List<Line>>();
                    if (intersectPoints.Any())
                    {
                        var cutPoints = new List<Line>();
                        // The start point is added so that the first station is the bar's own left
                        // end.
                        intersectPoints.Insert(0, newLine.GetEndPoint(0));
                        // The end point is inserted before the last intersection rather than
                        // appended; the OrderBy on the next line restores the order from the start
                        // point, so only membership matters here.
                        intersectPoints.Insert(intersectPoints.Count - 1, newLine.GetEndPoint(1));
                        // Sorting by distance from the start point turns the point list into
                        // consecutive stations along the bar, so each pair i, i+1 is one candidate
                        // segment.
                        intersectPoints = intersectPoints.OrderBy(a => a.DistanceTo(newLine.GetEndPoint(0))).ToList();
                        // Example: a bar from 0 to 3 ft through a hole spanning 1 to 2 ft gives
                        // stations 0, 1, 2, 3. Segments 0–1 and 2–3 are kept. Segment 1–2 is
                        // dropped because both ends lie on the hole and its midpoint is inside.
                        for (int i = 0; i < intersectPoints.Count; i++)
                        {
                            if (i < intersectPoints.Count - 1)
                            {
                                // Stations closer than 0.01 ft count as the same point, which
                                // avoids zero-length pieces where a crossing coincides with a bar
                                // end.
                                if (intersectPoints[i].DistanceTo(intersectPoints[i + 1]) > 0.01)
                                {
                                    bool isPoint1 = needCurves.Where(a => a.Distance(intersectPoints[i]) < 0.01).Any();
                                    bool isPoint2 = needCurves.Where(a => a.Distance(intersectPoints[i + 1]) < 0.01).Any();
                                    bool isEdge = profiles.Where(a => a.Distance(intersectPoints[i]) < 0.01 || a.Distance(intersectPoints[i + 1]) < 0.01).Any();
                                    if (needCurves.Where(a => a is Arc).Any())
                                    {
                                        isEdge = true;
                                    }
                                    var center = (intersectPoints[i].Add(intersectPoints[i + 1])) * 0.5;
                                    var isIn = center.IsInPolygon(curves);
                                    // A segment is kept only if at most one end lies on the
                                    // opening outline, at least one end lies on the slab edge
                                    // (always treated as true for a circular opening), and its
                                    // midpoint is outside the opening polygon; this drops the
                                    // piece lying inside the hole.
                                    if (((!isPoint1 || !isPoint2) && isEdge) && !isIn)
                                    {
                                        //可以切断钢筋
                                        var line1 = Line.CreateBound(intersectPoints[i], intersectPoints[i + 1]);
                                        cutPoints.Add(line1);
                                    }
                                }
                            }
                        }
                        var rebarId = bottomRebar.GetData<string>(Resources.RebarGuid, "RebarData");
                        // The stored rebar is matched either by the id saved in the instance's
                        // external data or by the element id itself, so instances written by
                        // either path are found.
                        var rebar = this._pcSlab.Rebars.Where(a => a.ID == rebarId || a.ID == bottomRebar.Id.IntegerValue.ToString()).FirstOrDefault();
                        if (rebar != null)
                        {
                            // The old record and element are removed only when a matching record
                            // exists; without one, the bar is left untouched and no pieces are
                            // created for it.
                            this._pcSlab.Rebars.Remove(rebar);
                            // The pieces are filed under the removed record, so each new bar
                            // inherits its name and rebar type.
                            saveData.Add(rebar, cutPoints);
                            familyDoc.Delete(bottomRebar.Id);
                        }
                    }
                    // saveData holds at most this bar's single record, so the loop creates the
                    // pieces of one original bar.
                    foreach (var item in saveData)
                    {
                        var rebar = item.Key;
                        var curvs = item.Value;
                        foreach (var curv in curvs)
                        {
                            var cLine = curv;
                            // Each piece is turned to run the same way as the original bar so that
                            // its start and end map to the original left and right hooks.
                            if (!cLine.Direction.IsAlmostEqualTo(line.Direction))
                            {
                                cLine = cLine.CreateReversed() as Line;
                            }
                            int leftHook_ = 0;
                            int rightHook_ = 0;
                            var lineStartPoint = cLine.GetEndPoint(0);
                            var lineEndPoint = cLine.GetEndPoint(1);
                            // A piece end counts as on an edge when it is within 0.01 ft of any
                            // edge line, which includes the hole edges added to that list. For a
                            // circular opening the test is against the arc instead.
                            bool isStartOnEdge = profiles.Where(a => a.Distance(lineStartPoint) < 0.01).Any();
                            bool isEndOnEdge = profiles.Where(a => a.Distance(lineEndPoint) < 0.01).Any();
                            if (needCurves.Where(a => a is Arc).Any())
                            {
                                isStartOnEdge = needCurves.Where(a => a.Distance(lineStartPoint) < 0.01).Any();
                                isEndOnEdge = needCurves.Where(a => a.Distance(lineEndPoint) < 0.01).Any();
                            }
                            //移开保护层
                            if (isStartOnEdge && isEndOnEdge)
                            {
                                lineStartPoint = lineStartPoint.Add(line.Direction * protectiveLayerThickness.MmToFeet());
                                lineEndPoint = lineEndPoint.Add(-line.Direction * protectiveLayerThickness.MmToFeet());
                                leftHook_ = 0;
                                rightHook_ = 0;
                            }
                            else if (isStartOnEdge)
                            {
                                lineStartPoint = lineStartPoint.Add(line.Direction * protectiveLayerThickness.MmToFeet());
                                leftHook_ = 0;
                                rightHook_ = rightHook;
                            }
                            else if (isEndOnEdge)
                            {
                                lineEndPoint = lineEndPoint.Add(-line.Direction * protectiveLayerThickness.MmToFeet());
                                leftHook_ = leftHook;
                                rightHook_ = 0;
                            }
                            else
                            {
                                leftHook_ = leftHook;
                                rightHook_ = rightHook;
                            }
                            // Z is restored from the original left end, so the new bar sits at the
                            // same elevation as the bar it replaces.
                            var rebarLine = Line.CreateBound(new XYZ(lineStartPoint.X, lineStartPoint.Y, point1.Z), new XYZ(lineEndPoint.X, lineEndPoint.Y, point1.Z));
                            var newLine1 = rebarLine.GetCurveCenter();
                            // The family is placed at the piece's midpoint, so the length is split
                            // evenly; for example a 1.2 ft piece gets 0.6 ft on each side.
                            leftLength = rebarLine.Length / 2;
                            rightLength = leftLength;
                            // The piece direction is passed as the reference direction, so the new
                            // instance's left and right lengths extend along the piece.
                            var nFamilyInstance = familyDoc.FamilyCreate.NewFamilyInstance(newLine1, bottomRebarCymbol, cLine.Direction, null, StructuralType.NonStructural);
                            nFamilyInstance.LookupParameter("材质").Set(material);
                            nFamilyInstance.LookupParameter("钢筋半径").Set(rebarRadius);
                            nFamilyInstance.LookupParameter("左侧弯钩").Set(leftHook_);
                            nFamilyInstance.LookupParameter("右侧弯钩").Set(rightHook_);
                            nFamilyInstance.LookupParameter("左侧长度").Set(leftLength);
                            nFamilyInstance.LookupParameter("右侧长度").Set(rightLength);
                            // The instance stores its own element id as its rebar key, matching
                            // the new record's ID, so a later opening can find and cut this piece.
                            nFamilyInstance.SetData(Resources.RebarGuid, "RebarData", nFamilyInstance.Id.IntegerValue.ToString());
                            // A hook flag of 1 is recorded as a 135 degree hook; otherwise the
                            // angle stays 0.
                            var startHook = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                            if (leftHook_ == 1)
                            {
                                startHook.Angle = 135;
                            }
                            var endHook = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                            if (rightHook_ == 1)
                            {
                                endHook.Angle = 135;
                            }
                            // Length is the piece length after the cover trim. Diameter is twice
                            // the family radius converted to mm.
                            var rebar1 = new StraightRebar
                            {
                                ID = nFamilyInstance.Id.IntegerValue.ToString(),
                                Name = rebar.Name,
                                Length = rebarLine.Length.FeetToMm(2),
                                Center = newLine1,
                                Diameter = 2 * rebarRadius.FeetToMm(2),
                                StartHook = startHook,
                                EndHook = endHook,
                                Normal = cLine.Direction,
                                RebarType = rebar.RebarType,
                            };
                            this._pcSlab.Rebars.Add(rebar1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

        }
        /// <summary>
        /// 切桁架筋
        /// </summary>
        private void CutTrussRebars(Document familyDoc, List<Curve> needCurves, List<Line> profiles)
        {
            // The 100 mm step serves both as the minimum truss piece length and as the multiple
            // each kept piece is trimmed to.
            var diameter = 100;
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
            var allData = collector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            var trusss = allData.Where(a => a.Symbol.FamilyName == "参数化桁架筋").ToList();
            //获取穿过洞的线集合
            var curves = needCurves.LineToPoints();
            foreach (var trussRebar in trusss)
            {
                #region 切桁架筋
                // Only truss instances that expose a total width parameter are treated as lattice
                // trusses; others are skipped.
                if (trussRebar.LookupParameter("桁架筋总宽") is null)
                {
                    //版内筋
                    continue;
                }
                var trussRebarCymbol = trussRebar.Symbol;
                // The host face is kept so that each replacement piece is hosted on the same face
                // as the truss it replaces.
                var hostRef = trussRebar.HostFace;
                var offsetParameter = trussRebar.LookupParameter("偏移量");
                // Some family versions name the offset parameter differently, so both names are
                // tried.
                if (offsetParameter == null)
                {
                    offsetParameter = trussRebar.LookupParameter("偏移");
                }
                var offset = offsetParameter.AsDouble();
                var topRadius = trussRebar.LookupParameter("面筋半径").AsDouble();
                var bottomRadius = trussRebar.LookupParameter("底筋半径").AsDouble();
                var obliqueRadius = trussRebar.LookupParameter("侧筋半径").AsDouble();
                var totalWidth = trussRebar.LookupParameter("桁架筋总宽").AsDouble();
                var totalHeight = trussRebar.LookupParameter("桁架筋总高").AsDouble();
                var waveLength = trussRebar.LookupParameter("波长").AsDouble();
                var material = trussRebar.LookupParameter("材质").AsElementId();
                // Trusses are line-based, so the location curve is the truss axis from which the
                // pieces are cut.
                var locationCurve = trussRebar.Location as LocationCurve;
                var locationLine = locationCurve.Curve as Line;
                var p1 = locationLine.GetEndPoint(0);
                var p2 = locationLine.GetEndPoint(1);

                var direction1 = locationLine.Direction;

                var intersectPoints = locationLine.GetIntersectionPoints(needCurves);
                // If the truss axis misses the opening, the axis is shifted by half the truss
                // width to one side and then the other, so a truss whose body but not axis crosses
                // the hole is still cut.
                if (!intersectPoints.Any())
                {
                    // direction1 is reset to the horizontal perpendicular of the axis. Because it
                    // no longer matches the axis direction, later code can tell that a shifted
                    // line was used.
                    direction1 = locationLine.Direction.CrossProduct(XYZ.BasisZ);
                    var cMin1 = p1.Add(direction1 * totalWidth / 2);
                    var cMax1 = p2.Add(direction1 * totalWidth / 2);
                    locationLine = Line.CreateBound(cMin1, cMax1);
                    intersectPoints = locationLine.GetIntersectionPoints(needCurves);

                    if (!intersectPoints.Any())
                    {
                        // The second try uses the opposite perpendicular and starts again from the
                        // original axis ends p1 and p2, not from the first shifted line.
                        direction1 = locationLine.Direction.CrossProduct(-XYZ.BasisZ);
                        cMin1 = p1.Add(direction1 * totalWidth / 2);
                        cMax1 = p2.Add(direction1 * totalWidth / 2);
                        locationLine = Line.CreateBound(cMin1, cMax1);
                        intersectPoints = locationLine.GetIntersectionPoints(needCurves);
                    }
                }
                var lines = new List<Line>();
                // If neither the axis nor either shifted line meets the opening, lines stays empty
                // and this truss is not touched.
                if (intersectPoints.Any())
                {
                    intersectPoints.Insert(0, locationLine.GetEndPoint(0));
                    intersectPoints.Insert(intersectPoints.Count - 1, locationLine.GetEndPoint(1));
                    intersectPoints = intersectPoints.OrderBy(a => a.DistanceTo(locationLine.GetEndPoint(0))).ToList();
                    for (int i = 0; i < intersectPoints.Count; i++)
                    {
                        if (i < intersectPoints.Count - 1)
                        {
                            if (intersectPoints[i].DistanceTo(intersectPoints[i + 1]) > 0.01)
                            {
                                bool isPoint1 = needCurves.Where(a => a.Distance(intersectPoints[i]) < 0.01).Any();
                                bool isPoint2 = needCurves.Where(a => a.Distance(intersectPoints[i + 1]) < 0.01).Any();
                                bool isEdge = profiles.Where(a => a.Distance(intersectPoints[i]) < 0.01 || a.Distance(intersectPoints[i + 1]) < 0.01).Any();
                                if (needCurves.Where(a => a is Arc).Any())
                                {
                                    isEdge = true;
                                }
                                // The keep rule matches the bottom bars: no more than one end on
                                // the hole, at least one end on an edge (always for a circle), and
                                // a midpoint outside the hole.
                                var center = (intersectPoints[i].Add(intersectPoints[i + 1])) * 0.5;
                                var isIn = center.IsInPolygon(curves);
                                if (((!isPoint1 || !isPoint2) && isEdge) && !isIn)
                                {
                                    //可以切断钢筋
                                    var line1 = Line.CreateBound(intersectPoints[i], intersectPoints[i + 1]);
                                    // Truss pieces shorter than the 100 mm module are dropped.
                                    if (intersectPoints[i].DistanceTo(intersectPoints[i + 1]) >= diameter.MmToFeet())
                                    {
                                        lines.Add(line1);
                                    }
                                }
                            }
                        }
                    }
                    if (!locationLine.Direction.IsAlmostEqualTo(locationLine.Direction))
                    {
                        locationLine = locationLine.CreateReversed() as Line;
                    }
                    // When the axis was shifted to test intersections, it is moved back by half
                    // the width before the new trusses are placed.
                    if (!direction1.IsAlmostEqualTo(locationLine.Direction))
                    {
                        var pp1 = locationLine.GetEndPoint(0).Add(-direction1 * totalWidth / 2);
                        var pp2 = locationLine.GetEndPoint(1).Add(-direction1 * totalWidth / 2);
                        locationLine = Line.CreateBound(pp1, pp2);
                    }
                    var rebarId = trussRebar.GetData<string>(Resources.RebarGuid, "RebarData");
                    var rebar = this._pcSlab.TrussRebars.Where(a => a.ID == rebarId || a.ID == trussRebar.Id.IntegerValue.ToString()).FirstOrDefault();
                    // The old truss and its record are removed only when a matching record is
                    // found.
                    if (rebar != null)
                    {
                        this._pcSlab.TrussRebars.Remove(rebar);
                        familyDoc.Delete(trussRebar.Id);
                    }
                }
                // Each piece is turned to run along the axis direction. If the axis was shifted
                // for the test, the piece is moved back by half the truss width onto the real axis
                // line.
                foreach (var item in lines)
                {
                    var curv = item;
                    if (!curv.Direction.IsAlmostEqualTo(locationLine.Direction))
                    {
                        curv = curv.CreateReversed() as Line;
                    }
                    if (!direction1.IsAlmostEqualTo(locationLine.Direction))
                    {
                        var pp1 = curv.GetEndPoint(0).Add(-direction1 * totalWidth / 2);
                        var pp2 = curv.GetEndPoint(1).Add(-direction1 * totalWidth / 2);
                        curv = Line.CreateBound(pp1, pp2);
                    }
                    var newCurvLength = curv.ApproximateLength.FeetToMm(2);
                    // Each piece is trimmed to a whole multiple of 100 mm, taking half the
                    // remainder off each end; for example 1234 mm becomes 1200 mm starting 17 mm
                    // in.
                    var yuShu = newCurvLength % diameter;
                    if (yuShu != 0)
                    {
                        var start1 = curv.GetEndPoint(0).Add(curv.Direction * (yuShu / 2).MmToFeet());
                        var end1 = start1.Add(curv.Direction * (newCurvLength - yuShu).MmToFeet());
                        curv = Line.CreateBound(start1, end1);
                    }
                    // The new instance is line-based on the saved host face, with the trimmed
                    // piece as its curve. Its parameters are then copied from the old truss.
                    var nInstance = familyDoc.FamilyCreate.NewFamilyInstance(hostRef, curv, trussRebarCymbol);
                    var offset_ = nInstance.LookupParameter("偏移量");
                    if (offset_ == null)
                    {
                        offset_ = nInstance.LookupParameter("偏移");
                    }
                    offset_.Set(offset);
                    nInstance.LookupParameter("波长").Set(waveLength);
                    nInstance.LookupParameter("面筋半径").Set(topRadius);
                    nInstance.LookupParameter("底筋半径").Set(bottomRadius);
                    nInstance.LookupParameter("侧筋半径").Set(obliqueRadius);
                    nInstance.LookupParameter("桁架筋总宽").Set(totalWidth);
                    nInstance.LookupParameter("桁架筋总高").Set(totalHeight);
                    nInstance.LookupParameter("材质").Set(material);
                    // As with bottom bars, the instance stores its own id as its key, so later
                    // cuts can match it to its record.
                    nInstance.SetData(Resources.RebarGuid, "RebarData", nInstance.Id.IntegerValue.ToString());
                    var item_ = new TrussRebar()
                    {
                        ID = nInstance.Id.ToString(),
                        Name = "桁架筋",
                        Normal = curv.Direction,
                        WaveLength = waveLength.FeetToMm(2),
                        BottomDiameter = 2 * bottomRadius.FeetToMm(2),
                        ObliqueDiameter = 2 * obliqueRadius.FeetToMm(2),
                        TopDiameter = 2 * topRadius.FeetToMm(2),
                        Center = curv.CenterPoint(),
                        Height = totalHeight.FeetToMm(2),
                        Length = curv.Length.FeetToMm(2),
                        Width = totalWidth.FeetToMm(2),
                        Offset = offset.FeetToMm(2),
                    };

                    this._pcSlab.TrussRebars.Add(item_);
                }
                #endregion
            }
        }
        /// <summary>
        /// 添加加强筋
        /// </summary>
        private void AddStraightRebars(Document familyDoc, FloorOpeningViewModel windowVeiwModel, List<Curve> needCurves)
        {
            //12-50-30
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
            // Candidates are ordered by left length only. The longest X bar and the longest Y bar
            // then provide the templates and the half-lengths used when a bar spans the slab.
            var allData = collector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            var bottoms = allData.Where(a => a.Symbol.FamilyName == "叠合板底筋钢筋族").ToList();
            // The longest X-direction and Y-direction bottom bars supply the symbol, material,
            // offsets and lengths for the new bars; at least one of each must exist.
            var xdirectionInstance = bottoms.OrderByDescending(a => a.LookupParameter("左侧长度").AsDouble()).Where(a => a.HandOrientation.IsAlmostEqualTo(XYZ.BasisX)).First();
            var ydirectionInstance = bottoms.OrderByDescending(a => a.LookupParameter("左侧长度").AsDouble()).Where(a => a.HandOrientation.IsAlmostEqualTo(XYZ.BasisY)).First();
            var bottomRebarCymbol = xdirectionInstance.Symbol;
            var material = xdirectionInstance.LookupParameter("材质").AsElementId();
            //第一方向辅筋偏移值
            var offsetParameter = xdirectionInstance.LookupParameter("偏移量");
            if (offsetParameter == null)
            {
                offsetParameter = xdirectionInstance.LookupParameter("偏移");
            }
            // The X and Y layer offsets are compared below. The result decides which direction's
            // bars run the full slab length and the sign of each new bar's offset adjustment.
            var offset1 = offsetParameter.AsDouble();
            //第二方向辅筋偏移值
            var offset2Parameter = ydirectionInstance.LookupParameter("偏移量");
            if (offset2Parameter == null)
            {
                offset2Parameter = ydirectionInstance.LookupParameter("偏移");
            }
            var offset2 = offset2Parameter.AsDouble();
            var xLength = xdirectionInstance.LookupParameter("左侧长度").AsDouble();
            var yLength = ydirectionInstance.LookupParameter("左侧长度").AsDouble();
            // Fixed values, not taken from the dialog: a 12 mm bar diameter, 50 mm from the
            // opening edge, and 30 mm between the two bars of each pair.
            int addDiameter = 12;
            int addDistance = 50;
            //保护层和底筋的距离
            int pRDistance = 30;
            // The rebar type comes from the first existing rebar record, so the slab needs at
            // least one. Together with the concrete grade it fixes the anchorage length in mm for
            // a 12 mm bar.
            var rebarType = windowVeiwModel.PcSlab.Rebars.First().RebarType.ToString();
            var concreteGrade = windowVeiwModel.PcSlab.ConcreteGrade.ToString();
            //获取加强筋的锚固长度
            int lL = AnchorageLengthUtils.GetRebarOfLa(concreteGrade, rebarType, addDiameter);
            #region 获取添加加强筋的钢筋曲线
            List<Line> elemCurves = new List<Line>();
            if (windowVeiwModel.Settings.OpeningType == ShapeType.Rectangle)
            {
                foreach (var curve in needCurves)
                {
                    // Each rectangle edge is offset 50 mm and extended by the anchorage length at
                    // both ends. For example, a 500 mm edge with a 420 mm anchorage gives a 1340
                    // mm bar.
                    Line line = curve.CreateOffset(addDistance.MmToFeet(), XYZ.BasisZ) as Line;
                    var start = line.GetEndPoint(0).Add(-line.Direction * lL.MmToFeet());
                    var end = line.GetEndPoint(1).Add(line.Direction * lL.MmToFeet());
                    //如果辅筋和主筋垂直，则辅筋应没搭接且长度和建筑长度一样
                    if (!(offset1.CompareTo(offset2) > 0))
                    {
                        if (line.Direction.IsAlmostEqualTo(XYZ.BasisX) || line.Direction.IsAlmostEqualTo(-XYZ.BasisX))
                        {
                            var xRNLength = windowVeiwModel.PcSlab.Length.MmToFeet();
                            var start1 = line.GetEndPoint(0).Add(-line.Direction * xRNLength);
                            var end1 = line.GetEndPoint(1).Add(line.Direction * xRNLength);
                            start = start1;
                            end = end1;
                        }
                    }
                    else
                    {
                        if (line.Direction.IsAlmostEqualTo(XYZ.BasisY) || line.Direction.IsAlmostEqualTo(-XYZ.BasisY))
                        {
                            var yRNLength = windowVeiwModel.PcSlab.Length.MmToFeet();
                            var start1 = line.GetEndPoint(0).Add(-line.Direction * yRNLength);
                            var end1 = line.GetEndPoint(1).Add(line.Direction * yRNLength);
                            start = start1;
                            end = end1;
                        }
                    }
                    var line1 = Line.CreateBound(start, end);
                    // Each rectangular edge gets two bars: one 50 mm outside the opening and a
                    // second 30 mm further out.
                    var line2 = line1.CreateOffset(pRDistance.MmToFeet(), XYZ.BasisZ) as Line;
                    elemCurves.Add(line1);
                    elemCurves.Add(line2);
                }
            }
            else
            {
                // For a circular opening, the first curve is taken as the arc, and all eight bars
                // are laid out around its centre.
                var arc = needCurves.First() as Arc;
                var center = arc.Center;
                // A circle gets eight straight bars: two each side in X and Y, at 50 mm and 80 mm
                // beyond the radius, each running the radius plus anchorage length either way from
                // its midpoint.
                var xpp1 = center.Add(XYZ.BasisX * (arc.Radius + addDistance.MmToFeet()));
                // For a 100 mm radius and a 420 mm anchorage, this bar sits 150 mm to the right of
                // the centre and runs 520 mm up and down from that point.
                var xpp2 = xpp1.Add(XYZ.BasisY * (arc.Radius + lL.MmToFeet()));
                var xpp3 = xpp1.Add(-XYZ.BasisY * (arc.Radius + lL.MmToFeet()));
                Line lineX1 = Line.CreateBound(xpp2, xpp3);

                var xpp4 = center.Add(-XYZ.BasisX * (arc.Radius + addDistance.MmToFeet()));
                var xpp5 = xpp4.Add(XYZ.BasisY * (arc.Radius + lL.MmToFeet()));
                var xpp6 = xpp4.Add(-XYZ.BasisY * (arc.Radius + lL.MmToFeet()));
                Line lineX2 = Line.CreateBound(xpp5, xpp6);

                var ypp1 = center.Add(XYZ.BasisY * (arc.Radius + addDistance.MmToFeet()));
                var ypp2 = ypp1.Add(XYZ.BasisX * (arc.Radius + lL.MmToFeet()));
                var ypp3 = ypp1.Add(-XYZ.BasisX * (arc.Radius + lL.MmToFeet()));
                Line lineY1 = Line.CreateBound(ypp2, ypp3);

                var ypp4 = center.Add(-XYZ.BasisY * (arc.Radius + addDistance.MmToFeet()));
                var ypp5 = ypp4.Add(XYZ.BasisX * (arc.Radius + lL.MmToFeet()));
                var ypp6 = ypp4.Add(-XYZ.BasisX * (arc.Radius + lL.MmToFeet()));
                Line lineY2 = Line.CreateBound(ypp5, ypp6);

                var lpLodd11 = center.Add(XYZ.BasisX * (arc.Radius + (addDistance + pRDistance).MmToFeet()));
                var lppOdd12 = lpLodd11.Add(XYZ.BasisY * (arc.Radius + lL.MmToFeet()));
                var lppOdd13 = lpLodd11.Add(-XYZ.BasisY * (arc.Radius + lL.MmToFeet()));
                Line linePOdd1 = Line.CreateBound(lppOdd12, lppOdd13);

                var lpLodd21 = center.Add(-XYZ.BasisX * (arc.Radius + (addDistance + pRDistance).MmToFeet()));
                var lppOdd22 = lpLodd21.Add(XYZ.BasisY * (arc.Radius + lL.MmToFeet()));
                var lppOdd23 = lpLodd21.Add(-XYZ.BasisY * (arc.Radius + lL.MmToFeet()));
                Line linePOdd2 = Line.CreateBound(lppOdd22, lppOdd23);

                var lpLodd31 = center.Add(XYZ.BasisY * (arc.Radius + (addDistance + pRDistance).MmToFeet()));
                var lppOdd32 = lpLodd31.Add(XYZ.BasisX * (arc.Radius + lL.MmToFeet()));
                var lppOdd33 = lpLodd31.Add(-XYZ.BasisX * (arc.Radius + lL.MmToFeet()));
                Line lineDOdd1 = Line.CreateBound(lppOdd32, lppOdd33);

                var lpLodd41 = center.Add(-XYZ.BasisY * (arc.Radius + (addDistance + pRDistance).MmToFeet()));
                var lppOdd42 = lpLodd41.Add(XYZ.BasisX * (arc.Radius + lL.MmToFeet()));
                var lppOdd43 = lpLodd41.Add(-XYZ.BasisX * (arc.Radius + lL.MmToFeet()));
                Line lineDOdd2 = Line.CreateBound(lppOdd42, lppOdd43);

                elemCurves.Add(lineX1);
                elemCurves.Add(lineX2);
                elemCurves.Add(lineY1);
                elemCurves.Add(lineY2);
                elemCurves.Add(linePOdd1);
                elemCurves.Add(linePOdd2);
                elemCurves.Add(lineDOdd1);
                elemCurves.Add(lineDOdd2);

            }
            var profiles = windowVeiwModel.PcSlab.Profiles;
            // Only outline edges at elevation zero bound where bars may go.
            profiles = profiles.Where(a => a.CenterPoint().Z == 0).ToList();
            //获取可绘制线范围
            List<XYZ> curves = profiles.GetLinePoints();
            #endregion
            //保留切为1断的钢筋
            foreach (var curv in elemCurves)
            {
                // Bars whose midpoint lies outside the slab are skipped.
                var isIn = curv.CenterPoint().IsInPolygon(curves);
                if (isIn)
                {
                    var point1 = curv.GetEndPoint(0);
                    var point2 = curv.GetEndPoint(1);
                    var line = curv;
                    // Bars that do not cross the slab outline keep their full computed length.
                    var intersectPoints = curv.GetIntersectionPoints(profiles);
                    if (intersectPoints.Any())
                    {
                        // A bar crossing one slab edge keeps its longer part, trimmed by the cover
                        // at the edge; a bar crossing two edges is recentred with the full length
                        // of an existing bar in that direction.
                        if (intersectPoints.Count == 1)
                        {
                            // Example: a bar from 0 to 3 ft crossing the outline at 0.4 ft keeps
                            // the 0.4–3 part. The crossing becomes the start and is moved inwards
                            // by the cover.
                            line = Line.CreateBound(intersectPoints[0], point1);
                            var line1 = Line.CreateBound(intersectPoints[0], point2);
                            if (line1.Length.CompareTo(line.Length) > 0)
                            {
                                line = line1;
                            }
                            line = Line.CreateBound(line.GetEndPoint(0).Add(line.Direction * this._pcSlab.ProtectiveLayerThickness.MmToFeet()), line.GetEndPoint(1));
                        }
                        else
                        {
                            // Only the first two crossings are used. Their midpoint fixes the
                            // position, and the longest existing bar's left length is applied each
                            // way, so the bar spans twice that length.
                            line = Line.CreateBound(intersectPoints[0], intersectPoints[1]);
                            var centerPoint = line.CenterPoint();
                            if (line.Direction.IsAlmostEqualTo(XYZ.BasisX) || line.Direction.IsAlmostEqualTo(-XYZ.BasisX))
                            {
                                line = Line.CreateBound(centerPoint.Add(-line.Direction * xLength), centerPoint.Add(line.Direction * xLength));
                            }
                            else
                            {
                                line = Line.CreateBound(centerPoint.Add(-line.Direction * yLength), centerPoint.Add(line.Direction * yLength));
                            }
                            // A model curve along the recentred bar is also created in the family
                            // document.
                            FamilyTools.CreateModelCurve(familyDoc, line);
                        }
                    }
                    // Bars are turned to point along +X or +Y so the direction tests below pick
                    // the right layer.
                    if (line.Direction.IsAlmostEqualTo(-XYZ.BasisX))
                    {
                        line = line.CreateReversed() as Line;
                    }
                    else if (line.Direction.IsAlmostEqualTo(-XYZ.BasisY))
                    {
                        line = line.CreateReversed() as Line;
                    }
                    //创建线的中点
                    var newLine1 = line.GetCurveCenter();
                    var leftLength = line.Length / 2;
                    var rightLength = leftLength;
                    var nFamilyInstance = familyDoc.FamilyCreate.NewFamilyInstance(newLine1, bottomRebarCymbol, line.Direction, null, StructuralType.NonStructural);
                    nFamilyInstance.LookupParameter("材质").Set(material);
                    // The family takes a radius, so half of the 12 mm diameter is set, in feet.
                    nFamilyInstance.LookupParameter("钢筋半径").Set(addDiameter.MmToFeet() / 2);
                    nFamilyInstance.LookupParameter("左侧弯钩").Set(0);
                    nFamilyInstance.LookupParameter("右侧弯钩").Set(0);
                    var offset = nFamilyInstance.LookupParameter("偏移量");
                    if (offset is null)
                    {
                        offset = nFamilyInstance.LookupParameter("偏移");
                    }
                    //如果辅筋和主筋垂直，则辅筋应没搭接且长度和建筑长度一样
                    if (line.Direction.IsAlmostEqualTo(XYZ.BasisX))
                    {
                        var xRadius = xdirectionInstance.LookupParameter("钢筋半径").AsDouble();


                        // The offset keeps the added bar touching the same face as the existing
                        // bar of its direction, adjusting by the difference between the 12 mm
                        // bar's radius and the existing radius.
                        var prRadius = offset1 + ((addDiameter.MmToFeet() / 2) - xRadius);
                        // Example: with offset1 at 0.05 ft and an existing X bar radius of 4 mm,
                        // the new X bar gets 0.05 ft plus 2 mm (in feet) when offset1 exceeds
                        // offset2, and 0.05 ft minus 2 mm otherwise.
                        if (!(offset1.CompareTo(offset2) > 0))
                        {
                            prRadius = offset1 - (addDiameter.MmToFeet() / 2 - xRadius);
                        }
                        //设置偏移值
                        point1 = line.GetEndPoint(0);
                        point2 = line.GetEndPoint(1);
                        // The line is lifted to the offset height, but the bar is positioned by
                        // the offset parameter. The line is used afterwards only for the record's
                        // length, centre and direction.
                        line = Line.CreateBound(new XYZ(point1.X, point1.Y, prRadius), new XYZ(point2.X, point2.Y, prRadius));
                        offset.Set(prRadius);
                    }
                    else
                    {
                        var yRadius = ydirectionInstance.LookupParameter("钢筋半径").AsDouble();


                        // The Y branch uses the opposite signs from the X branch for the same
                        // offset comparison.
                        var prRadius = offset2 - (addDiameter.MmToFeet() / 2 - yRadius);
                        if (!(offset1.CompareTo(offset2) > 0))
                        {
                            prRadius = offset2 + (addDiameter.MmToFeet() / 2 - yRadius);
                        }
                        //设置偏移值
                        point1 = line.GetEndPoint(0);
                        point2 = line.GetEndPoint(1);
                        line = Line.CreateBound(new XYZ(point1.X, point1.Y, prRadius), new XYZ(point2.X, point2.Y, prRadius));
                        offset.Set(prRadius);

                    }
                    nFamilyInstance.LookupParameter("左侧长度").Set(leftLength);
                    nFamilyInstance.LookupParameter("右侧长度").Set(rightLength);
                    nFamilyInstance.SetData(Resources.RebarGuid, "RebarData", nFamilyInstance.Id.IntegerValue.ToString());
                    var startHook = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                    var endHook = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                    // Added bars are recorded with the PSR rebar type and the fixed 12 mm
                    // diameter. Any bar not running along +X is named as a Y-direction bar.
                    var item = new StraightRebar
                    {
                        ID = nFamilyInstance.Id.IntegerValue.ToString(),
                        Length = line.Length.FeetToMm(2),
                        Center = line.CenterPoint(),
                        Diameter = addDiameter,
                        StartHook = startHook,
                        EndHook = endHook,
                        Normal = line.Direction,
                        RebarType = solraLor.XB.DB.RebarType.PSR,
                    };
                    //加强筋
                    if (line.Direction.IsAlmostEqualTo(XYZ.BasisX))
                    {
                        item.Name = "X方向辅强钢筋";
                    }
                    else
                    {
                        item.Name = "Y方向辅强钢筋";
                    }

                    this._pcSlab.Rebars.Add(item);

                }
            }
        }
        /// <summary>
        /// 添加桁架筋
        /// </summary>
        private void AddTrussRebars(Document familyDoc, FloorOpeningViewModel windowVeiwModel, List<Curve> needCurves)
        {
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
            var allData = collector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            var trusss = allData.Where(a => a.Symbol.FamilyName == "参数化桁架筋").ToList();
            //线体
            var ruleLines = new List<Line>();
            // The first truss starts the search, so the family must hold at least one. A later
            // truss replaces it only if its length parameter is strictly greater.
            var trussRebar = trusss.First();
            // The longest existing truss is used as the template, and all truss axes are kept to
            // test whether a new truss would overlap one.
            for (int i = 0; i < trusss.Count; i++)
            {
                var length1 = trussRebar.LookupParameter("长度").AsDouble();
                var length2 = trusss[i].LookupParameter("长度").AsDouble();
                if (length2.CompareTo(length1) > 0)
                {
                    trussRebar = trusss[i];
                }
                var p = trusss[i].Location as LocationCurve;
                var p1 = p.Curve as Line;
                // The collector runs after CutTrussRebars, so ruleLines holds the axes of the
                // trusses just placed as well as the untouched ones.
                ruleLines.Add(p1);
            }
            var trussRebarCymbol = trussRebar.Symbol;
            var hostRef = trussRebar.HostFace;
            var offsetParameter = trussRebar.LookupParameter("偏移量");
            if (offsetParameter is null)
            {
                offsetParameter = trussRebar.LookupParameter("偏移");
            }
            var offset = offsetParameter.AsDouble();
            var topRadius = trussRebar.LookupParameter("面筋半径").AsDouble();
            var bottomRadius = trussRebar.LookupParameter("底筋半径").AsDouble();
            var obliqueRadius = trussRebar.LookupParameter("侧筋半径").AsDouble();
            var totalWidth = trussRebar.LookupParameter("桁架筋总宽").AsDouble();
            var totalHeight = trussRebar.LookupParameter("桁架筋总高").AsDouble();
            var waveLength = trussRebar.LookupParameter("波长").AsDouble();
            var material = trussRebar.LookupParameter("材质").AsElementId();

            var locationCurve = trussRebar.Location as LocationCurve;
            var locationLine = locationCurve.Curve as Line;
            var direction1 = locationLine.Direction;
            // direction2 is the horizontal perpendicular to the template axis. The circle probes
            // run along it.
            var direction2 = locationLine.Direction.CrossProduct(XYZ.BasisZ);
            #region 画桁架线
            //获取转角处的线
            var profiles = windowVeiwModel.PcSlab.Profiles;
            profiles = profiles.Where(a => a.CenterPoint().Z == 0).ToList();
            //获取可绘制线范围
            List<XYZ> curves = profiles.GetLinePoints();
            // 300 mm is the probe distance beside the opening, and 100 mm is the gap left between
            // the opening edge and the new truss.
            var topdistance = 300;
            var bottomDistance = 100;
            var elemCurves = new List<Line>();
            if (windowVeiwModel.Settings.OpeningType == ShapeType.Rectangle)
            {
                //矩形洞口
                foreach (var needCurve in needCurves)
                {
                    var line = needCurve as Line;
                    // Only opening edges parallel to the template truss get a new truss, and only
                    // on the side where a point 300 mm away is still inside the slab.
                    if (line.Direction.IsAlmostEqualTo(direction1) || line.Direction.IsAlmostEqualTo(-direction1))
                    {
                        var center = line.CenterPoint();
                        var line1 = line.CreateOffset(topdistance.MmToFeet(), XYZ.BasisZ) as Line;
                        var retult = line1.CenterPoint().IsInPolygon(curves);
                        //取与洞口相连的线
                        if (retult)
                        {
                            var line2 = Line.CreateBound(center, line1.CenterPoint());
                            var pInrC = line2.GetIntersectionPoint(ruleLines);
                            // A new truss is added only if no existing truss axis crosses the 300
                            // mm gap beside the opening.
                            if (pInrC is null)
                            {
                                // The new truss sits its width plus 100 mm beside the opening
                                // edge, centred on and as long as the template truss.
                                var line3 = line.CreateOffset(bottomDistance.MmToFeet() + totalWidth, XYZ.BasisZ) as Line;
                                var newC = line3.CenterPoint();


                                //如果截取线偏移方向是x轴，则与线同中心
                                if (direction1.IsAlmostEqualTo(XYZ.BasisX))
                                {
                                    newC = new XYZ(locationLine.CenterPoint().X, newC.Y, newC.Z);
                                }
                                else
                                {
                                    newC = new XYZ(newC.X, locationLine.CenterPoint().Y, newC.Z);
                                }
                                //根据主筋长度截取线
                                line3 = Line.CreateBound(newC.Add(-direction1 * locationLine.Length / 2), newC.Add(direction1 * locationLine.Length / 2));

                                elemCurves.Add(line3);
                            }
                        }
                    }
                }
            }
            else
            {
                //圆形洞口
                var arc = needCurves.First() as Arc;
                var c = arc.Center;
                // For a circle, the two probes run 300 mm outward from the hole across the truss
                // direction, one on each side.
                var cMin = Line.CreateBound(c.Add(direction2 * arc.Radius), c.Add(direction2 * (arc.Radius + topdistance.MmToFeet())));
                var cMax = Line.CreateBound(c.Add(-direction2 * arc.Radius), c.Add(-direction2 * (arc.Radius + topdistance.MmToFeet())));
                var ls = new List<Line>() { cMin, cMax };
                foreach (var item in ls)
                {

                    // Only the probe's far end, 300 mm beyond the hole, must lie inside the slab
                    // for that side to be considered.
                    var retult = item.GetEndPoint(1).IsInPolygon(curves);
                    //取与洞口相连的线
                    if (retult)
                    {
                        var pInrC = item.GetIntersectionPoint(ruleLines);
                        if (pInrC is null)
                        {
                            // For a 0.5 ft radius, the new axis point is the hole edge moved
                            // outward by the truss width plus 100 mm along the probe.
                            var res = item.GetEndPoint(0).Add(item.Direction * (totalWidth + bottomDistance.MmToFeet()));

                            //如果截取线偏移方向是x轴，则与线同中心
                            if (direction1.IsAlmostEqualTo(XYZ.BasisX))
                            {
                                res = new XYZ(locationLine.CenterPoint().X, res.Y, res.Z);
                            }
                            else
                            {
                                res = new XYZ(res.X, locationLine.CenterPoint().Y, res.Z);
                            }
                            //根据主筋长度截取线
                            var itemr1 = Line.CreateBound(res.Add(-direction1 * locationLine.Length / 2), res.Add(direction1 * locationLine.Length / 2));
                            elemCurves.Add(itemr1);
                        }
                    }
                }
            }
            #endregion
            foreach (var line in elemCurves)
            {
                // Each new truss is hosted on the template's face and copies its offset, radii,
                // width, height, wavelength and material.
                var nInstance = familyDoc.FamilyCreate.NewFamilyInstance(hostRef, line, trussRebarCymbol);
                var offset_ = nInstance.LookupParameter("偏移量");
                if (offset_ == null)
                {
                    offset_ = nInstance.LookupParameter("偏移");
                }
                offset_.Set(offset);
                nInstance.LookupParameter("面筋半径").Set(topRadius);
                nInstance.LookupParameter("底筋半径").Set(bottomRadius);
                nInstance.LookupParameter("侧筋半径").Set(obliqueRadius);
                nInstance.LookupParameter("桁架筋总宽").Set(totalWidth);
                nInstance.LookupParameter("桁架筋总高").Set(totalHeight);
                nInstance.LookupParameter("波长").Set(waveLength);
                nInstance.LookupParameter("材质").Set(material);
                nInstance.SetData(Resources.RebarGuid, "RebarData", nInstance.Id.IntegerValue.ToString());
                // Like the cut pieces, each added truss is recorded with its own element id, so it
                // can be matched by a later opening.
                var item = new TrussRebar()
                {
                    ID = nInstance.Id.ToString(),
                    Name = "桁架筋",
                    Normal = line.Direction,
                    WaveLength = waveLength.FeetToMm(2),
                    BottomDiameter = 2 * bottomRadius.FeetToMm(2),
                    ObliqueDiameter = 2 * obliqueRadius.FeetToMm(2),
                    TopDiameter = 2 * topRadius.FeetToMm(2),
                    Center = line.CenterPoint(),
                    Height = totalHeight.FeetToMm(2),
                    Length = line.Length.FeetToMm(2),
                    Width = totalWidth.FeetToMm(2),
                    Offset = offset.FeetToMm(2),
                };
                this._pcSlab.TrussRebars.Add(item);
            }

        }

        /// <summary>
        /// 将洞口生成位置生成面周边符合洞口的线
        /// </summary>
        /// <param name="bigExtrusionProfiles">需要包含洞口的面的边集</param>
        /// <param name="isNotSolidExtrusionProfiles">洞口生成的边线集</param>
        private List<Line> GetCutedExtrusionProfiles(List<Line> bigExtrusionProfiles, List<Line> isNotSolidExtrusionProfiles)
        {
            // Each opening edge that lies on a slab outline edge splits it, keeping only the
            // pieces not covered by the opening; opening edges off the outline are added whole.
            foreach (var isnNotSolidLine in isNotSolidExtrusionProfiles)
            {
                List<XYZ> points = new List<XYZ>();
                var cutPoints = new List<Line>();
                XYZ p1 = isnNotSolidLine.GetEndPoint(0);
                XYZ p2 = isnNotSolidLine.GetEndPoint(1);
                XYZ midPoint = (p1 + p2) * 0.5;//获取中点
                // An opening edge belongs to the outline line on which its midpoint lies within
                // 0.01 ft. Only the first such line is used.
                Line line = bigExtrusionProfiles.Where(a => a.Distance(midPoint) < 0.01).FirstOrDefault();
                if (line != null && isnNotSolidLine != null)
                {
                    XYZ startPoint = line.GetEndPoint(0);
                    XYZ endPoint = line.GetEndPoint(1);
                    points.Add(p1);
                    points.Add(p2);
                    points.Add(startPoint);
                    points.Add(endPoint);
                    // Sorting the four endpoints from the outline line's start gives up to three
                    // segments. For example, outline 0–10 and opening edge 4–6 give 0–4, 4–6 and
                    // 6–10, and the middle one, lying on the opening edge, is dropped.
                    points = points.OrderBy(a => a.DistanceTo(startPoint)).ToList();
                    //切断洞口的线
                    for (int i = 0; i < points.Count; i++)
                    {
                        if (i < points.Count - 1)
                        {

                            // A zero-length segment appears when the opening edge shares an
                            // endpoint with the outline line, and it is skipped.
                            if (points[i].DistanceTo(points[i + 1]) < 0.01) { continue; }
                            var item_Line = Line.CreateBound(points[i], points[i + 1]);
                            var item_Center = item_Line.GetCurveCenter();
                            var isInLine = isnNotSolidLine.Distance(item_Center) < 0.01;
                            if (!isInLine)
                            {
                                bigExtrusionProfiles.Add(item_Line);
                            }
                        }
                    }
                    // The outline edge being split is removed after its uncovered pieces are
                    // added; the input list is changed in place and also returned.
                    bigExtrusionProfiles.Remove(line);
                }
                else
                {
                    // Interior hole edges added here count as edge lines for the cut routines.
                    // That is why piece ends at a rectangular hole are trimmed by the cover.
                    bigExtrusionProfiles.Add(isnNotSolidLine);
                }
            }
            return bigExtrusionProfiles;
        }
    }
}

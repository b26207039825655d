/*
 * Imports floor data from a JSON text file into the active Revit project. Cast-in-place floors
 * become native floors with generated types, and each precast slab is built as its own family,
 * loaded into the project and placed on a chosen level. Invoke wraps the import in one transaction
 * group and splits the shape models by IsPC into mainInfo and the slabInfo field. It then asks for
 * a level through LevelView, creates the cast-in-place floors and opens a progress window whose
 * ContentRendered handler calls CreateSingleSlab once per precast model. CreateSingleSlab fills a
 * new family document with the extrusion, bottom bars, truss bars, corner voids and electrical
 * boxes, recording each part in a PCSlab that is stored on the loaded family. The slabInfo and
 * viewModel fields carry state from Invoke into the event handler, so both must be set before the
 * progress window opens; millimetre input is converted to feet with MmToFeet wherever geometry is
 * built.
 */
using global::Autodesk.Revit.UI;
using global::Autodesk.Revit.DB;
using global::Autodesk.Revit.Attributes;

using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using solraLor.XB.App.Base;
using solraLor.XB.App.PCLevel.View;
using solraLor.XB.App.PCLevel;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCB.FloorModeling;
using solraLor.XB.App.PCB.FloorCutChip;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.Utilities.CommonUtils;

using PC.Core.Base;
using PC.Core.Model;

using solraLor.XB.App.PCBatchFloor.Views;
using solraLor.XB.App.Properties;
using solraLor.XB.Utilities.Json;
using solraLor.XB.DB;

namespace solraLor.XB.App.PCBatchFloor
{
    /// <summary>
    /// Manual mode lets the command open its own transaction group and the many transactions inside
    /// it, on the project as well as on each temporary family document.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class PCQTModeling : BaseCommand
    {
        /// <summary>
        /// Holds only the precast models (IsPC true) and the cover thickness. Invoke fills it and
        /// the progress handler reads it, so it must be populated before the progress window is
        /// shown.
        /// </summary>
        public ExportFloorModel slabInfo = new ExportFloorModel();
        /// <summary>
        /// Carries the level list and the level picked in LevelView. CreateCastInPlaceFloors and
        /// CreateSingleSlab both read SelectedLevelId from it, and Invoke clears it once the
        /// precast loop has ended.
        /// </summary>
        public LevelViewModel viewModel;

        /// <summary>
        /// Kept because CreateSingleSlab runs from the progress window's event handler rather than
        /// from Invoke, and still needs the application to create family documents.
        /// </summary>
        private ExternalCommandData CommandData;

        /// <summary>
        /// The button is enabled only when the base check passes, functionControl contains the
        /// model-import entry and, when the ribbon tag carries a UIApplication, a document is open;
        /// if the tag is not a UIApplication the button stays enabled.
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
                return false;
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("模型导入"))
                return false;
            var uia = parameter.Tag as UIApplication;
            if (uia != null)
                return uia.ActiveUIDocument != null;
            return true;
        }

        /// <summary>
        /// Every floor type, floor and slab family placed in the project is either merged into one
        /// undo step by Assimilate or discarded by RollBack. Returning Cancelled inside the using
        /// block leaves the group started, and disposing a started group rolls it back, so a
        /// cancelled dialog leaves the project unchanged.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            using (TransactionGroup transG = new TransactionGroup(ActiveDocument, "楼板批量创建"))
            {
                try
                {
                    // If the group does not start, the whole import body is skipped.
                    if (transG.Start() == TransactionStatus.Started)
                    {
                        if (ActiveDocument == null)
                        {
                            message = "无法获取项目文档";
                            return Result.Failed;
                        }
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            TaskDialog.Show("tip", "请在项目文档操作该命令！");
                            return Result.Failed;
                        }
                        // Stored before any slab work, because the progress handler needs it
                        // later.
                        CommandData = commandData;
                        OpenFileDialog dlg = new OpenFileDialog();
                        dlg.Multiselect = false;
                        dlg.Title = "请选择填充墙模型文件";
                        dlg.Filter = "txt文件|*.txt";
                        // Cancelling the file dialog ends the command as Cancelled with nothing
                        // created.
                        if (dlg.ShowDialog() != DialogResult.OK)
                            return Result.Cancelled;
                        var content = System.IO.File.ReadAllText(dlg.FileName);
                        var fileName = Path.GetFileNameWithoutExtension(dlg.FileName);
                        var modelSlabInfo = new ExportFloorModel();
                        // The whole file is parsed as one ExportFloorModel. A null result or a
                        // null ShapeModels list makes the following lines throw into the outer
                        // catch, which fails the command.
                        modelSlabInfo = JsonUtils.JsonToObject<ExportFloorModel>(content);

                        var mainInfo = new ExportFloorModel();
                        mainInfo.BasePoint = modelSlabInfo.BasePoint;
                        // Cast-in-place models are those whose IsPC is false. ProtectLayerThick is
                        // not copied, because the native-floor path never reads it.
                        mainInfo.ShapeModels = modelSlabInfo.ShapeModels.Where(t => !(t.OriginModel.IsPC == true)).Select(x => x).ToList();

                        slabInfo.BasePoint = modelSlabInfo.BasePoint;
                        slabInfo.ProtectLayerThick = modelSlabInfo.ProtectLayerThick;
                        // Precast models are the complement of the filter above, so each shape
                        // model lands in exactly one of the two lists.
                        slabInfo.ShapeModels = modelSlabInfo.ShapeModels.Where(t => !(t.OriginModel.IsPC == false)).Select(x => x).ToList();
                        FilteredElementCollector collector = new FilteredElementCollector(ActiveDocument);

                        // Level ids are ordered by integer value, so the level with the smallest
                        // id is preselected. With no levels, First throws into the outer catch.
                        List<ElementId> levelsIds = collector.OfCategory(BuiltInCategory.OST_Levels).OfClass(typeof(Level)).ToElementIds().OrderBy(a => a.IntegerValue).ToList();
                        viewModel = new LevelViewModel();
                        foreach (ElementId item in levelsIds)
                        {
                            // LevelList is keyed by the id's integer value, which is how
                            // SelectedLevelId later maps back to an ElementId.
                            viewModel.LevelList.Add(item.IntegerValue, ActiveDocument.GetElement(item).Name);
                        }
                        viewModel.SelectedLevelId = levelsIds.First().IntegerValue;
                        LevelView levelUI = new LevelView(viewModel);
                        // LevelView is modal, so IsConfirm is read only after the window closes.
                        levelUI.ShowDialog();
                        if (!viewModel.IsConfirm)
                        {
                            return Result.Cancelled;
                        }

                        // Cast-in-place floors are committed before any precast slab is built. If
                        // the precast loop fails later, the group rollback removes them too.
                        CreateCastInPlaceFloors(mainInfo);

                        try
                        {
                            // progress bar //
                            ProgressStatusUI pBarStatus = new ProgressStatusUI();
                            pBarStatus.ContentRendered += ProgressBarUI_ContentRendered;
                            // ShowDialog blocks until the window closes. Slab creation runs in
                            // ProgressBarUI_ContentRendered once the window has drawn, so every
                            // per-slab transaction executes while the dialog is open.
                            pBarStatus.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            // A failure inside the progress window is reported through the message,
                            // and everything placed in the group so far is rolled back.
                            message = ex.Message + "\n" + ex.StackTrace;
                            transG.RollBack();
                            return Result.Failed;
                        }
                        // Clearing the view model after the loop leaves no stale level selection
                        // on the command object.
                        viewModel = null;
                    }
                    // Merges every transaction committed inside the group into one undo entry.
                    transG.Assimilate();
                }
                catch (Exception ex)
                {
                    // Any exception before this point undoes every floor type, floor and slab
                    // created so far. The command reports the failure.
                    message = ex.Message;
                    transG.RollBack();
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// 现浇楼板：在所选标高上建其楼板类型和楼板，各在其事务中（选标高窗口之后、逐块预制板之前）
        /// </summary>
        private void CreateCastInPlaceFloors(ExportFloorModel mainInfo)
        {
            List<FloorType> floortypes = new List<FloorType>();

            // Floor types must be committed before any floor uses them, so they get
            // their own transaction.
            // create floorType
            using (Transaction ct = new Transaction(ActiveDocument, "创建楼板类型"))
            {
                ct.Start();
                floortypes = CreateFloorTypes(ActiveDocument, mainInfo);
                ct.Commit();
            }

            // create floor
            using (Transaction t = new Transaction(ActiveDocument, "创建楼板"))
            {
                t.Start();
                // Converts the integer id picked in LevelView back into the Level element that
                // hosts the floors.
                Level selectedLevel = ActiveDocument.GetElement(new ElementId(viewModel.SelectedLevelId)) as Level;
                // create floors //
                CreateFloor(ActiveDocument, mainInfo, selectedLevel, floortypes);

                t.Commit();
            }
        }

        /// <summary>
        /// Handler for the progress window's ContentRendered event. It builds one precast slab per
        /// model in slabInfo, in list order, and updates the window after each slab.
        /// </summary>
        private void ProgressBarUI_ContentRendered(object sender, EventArgs e)
        {
            ProgressStatusUI pBarStatus = sender as ProgressStatusUI;
            if (pBarStatus == null)
                throw new Exception("Error trying to create progress bar window");
            // With no precast models the loop is skipped and JobCompleted closes the window
            // straight away.
            int roomCount = slabInfo.ShapeModels.Count();
            for (int i = 0; i < roomCount; i++)
            {
                CreateSingleSlab(slabInfo.ShapeModels[i], viewModel);
                // Example: with 8 models, after the third slab entryCreated is 3 and 3 / 8 * 100 =
                // 37.5, which GetInt turns into the percentage. Because entryCreated is a double,
                // the division is not truncated to zero.
                double entryCreated = i + 1;
                // Update Status with new values of processed entries and percentage
                int percentage = (entryCreated / roomCount * 100d).GetInt();
                pBarStatus.UpdateStatus(string.Format("总数: {0}, 当前完成数量: {1}", roomCount, entryCreated), percentage);
                // Break process if process cancelled
                if (pBarStatus.ProcessCancelled)
                {
                    // Cancellation is checked only after a slab is finished, so the slab in
                    // progress is always completed. Slabs already placed stay in the group and are
                    // assimilated when the window closes.
                    break;
                }
            }

            // Finish and close progress bar window
            pBarStatus.JobCompleted();
        }

        // create family document, and add family info.
        private void CreateSingleSlab(FloorShapeModel shapeModel, LevelViewModel viewModel)
        {
            // Builds one precast slab: models it in a new generic-model family document, loads it
            // into the project and places an instance at the slab's lower-left corner on the
            // selected level. FamilyPath and RevitVersion are joined before Path.Combine, so the
            // template folder is FamilyPath with the version appended directly.
            Document document = this.CommandData.Application.Application.NewFamilyDocument(Path.Combine(this.FamilyPath + this.RevitVersion, "公制常规模型.rft"));
            if (document == null) return;

            // GetSlabProfile sets this to the minimum X and Y of the outline, and it is used at
            // the end as the placement point in the project.
            Point2i origin;

            FloorModel floorInfo = shapeModel.OriginModel;
            RebarDirection forceDirection = shapeModel.OriginModel.IsXOfForceDirection ? RebarDirection.X : RebarDirection.Y;
            // Truss defaults used when the model has no trusses: 80 mm wide and high, 600 mm
            // spacing, a 12 mm top bar, running along X.
            TrussWidthOption trussWidth = TrussWidthOption.W80;
            int trussHeight = 80;
            int trussSpacing = 600;
            TrussTopRebarDiameterType topDia = TrussTopRebarDiameterType.D12;
            RebarDirection trussDirection = RebarDirection.X;
            if (shapeModel.Trusses.Any())
            {
                // The first truss alone supplies width, height, top diameter and direction; the
                // other trusses only take part in the spacing measurement.
                var tr = shapeModel.Trusses.First();
                // Any width other than 100 keeps W80.
                if (tr.Width == 100)
                {
                    trussWidth = TrussWidthOption.W100;
                }
                trussHeight = tr.Heigh;
                // Spacing is measured only with three or more trusses; with one or two, the 600 mm
                // default stays.
                if (shapeModel.Trusses.Count > 2)
                {
                    // Trusses are ordered by the projection of their centres onto their normal, so
                    // neighbours across the slab become consecutive; TransToXYZ keeps raw
                    // millimetres, which is enough for ordering. The spacing is the largest gap
                    // between neighbours: projections 300, 900 and 1600 give gaps of 600 and 700,
                    // so 700 is used.
                    var trussPoints = shapeModel.Trusses.OrderBy(t => TransToXYZ(t.GetCenter()).DotProduct(TransToXYZ(t.GetVerticalNormal()))).Select(x => x.GetCenter()).ToList();
                    trussSpacing = GetDisFromOrderedPoints(trussPoints);
                }

                // Top diameters other than 8 or 10 stay D12.
                if (tr.TopDiameter == 8)
                {
                    topDia = TrussTopRebarDiameterType.D8;
                }
                else if (tr.TopDiameter == 10)
                {
                    topDia = TrussTopRebarDiameterType.D10;
                }
                // A truss runs along Y here when its ends differ by more than 100 mm in Y.
                // CreateTrussRebars uses a different test based on X.
                bool isYDirection = Math.Abs(tr.End.Y - tr.Start.Y) > 100;
                if (isYDirection)
                {
                    trussDirection = RebarDirection.Y;
                }
            }
            // Collects the parameters stored on the main extrusion. FloorLength and FloorWidth are
            // added once the outline is known.
            var slabModel = new FloorModelingModel
            {
                ForceDirection = forceDirection,
                FloorThickness = shapeModel.OriginModel.PcThick,
                FloorProtectThickness = slabInfo.ProtectLayerThick,
                SlabConcreteGrade = solraLor.XB.App.PCB.FloorModeling.ConcreteGrade.C30,
                TrussWidthType = trussWidth,
                TrussHeight = trussHeight,
                TrussSpacing = trussSpacing,
                TopRebarDiameterType = topDia,
                ThrussDiretion = trussDirection,
                Diameter_X = floorInfo.RebarDiatemerInX,
                Spacing_X = floorInfo.RebarSpacingInX,
                FirstSideSpacing_X = floorInfo.xToEdge,
                SteelBarExtendMode_X = SteelBarExtendModeOptions_X.Both,
                LeftExtendLength = floorInfo.LeftHook.Length,
                LeftBendHook = floorInfo.LeftHook.Angle != 0,
                RightExtendLengt = floorInfo.RightHook.Length,
                RightBendHook = floorInfo.RightHook.Angle != 0,

                Diameter_Y = floorInfo.RebarDiatemerInY,
                Spacing_Y = floorInfo.RebarSpacingInY,
                FirstSideSpacing_Y = floorInfo.yToEdge,
                SteelBarExtendMode_Y = SteelBarExtendModeOptions_Y.Both,
                BottomExtendLength = floorInfo.UpHook.Length,
                BottomBendHook = floorInfo.UpHook.Angle != 0,
                TopExtendLength = floorInfo.DownHook.Length,
                TopBendHook = floorInfo.DownHook.Angle != 0
            };
            // The record stored on the loaded family. The helper methods below fill its rebar,
            // truss, opening and box lists as each element is created.
            var pcSlab = new PCSlab
            {
                ConcreteGrade = solraLor.XB.DB.ConcreteGrade.C30,
                Thickness = shapeModel.OriginModel.PcThick,
                SeismicRating = SeismicRating.SeismicGrade2,
                ProtectiveLayerThickness = slabInfo.ProtectLayerThick,
                Profiles = new List<Line>(),
                LeftRebarExtendLength = slabModel.LeftExtendLength,
                RightRebarExtendLength = slabModel.RightExtendLengt,
                TopRebarExtendLength = slabModel.TopExtendLength,
                BottomRebarExtendLength = slabModel.BottomExtendLength
            };
            // Filled by putBox inside the transaction and used after the transaction to set each
            // box's level.
            List<FamilyInstance> elecBoxes = new List<FamilyInstance>();
            using (Transaction trans = new Transaction(document, "创建叠合板族实例"))
            {
                trans.Start();

                // main extrustion
                CurveArray profile = GetSlabProfile(shapeModel.FloorShape, out origin, out int xlen, out int ylen);
                // The extrusion runs from z = 0 up to PcThick over the bounding rectangle from
                // GetSlabProfile. CutChip removes any notched corners later.
                Extrusion mainExtrusion = CreateExtrusion(document, profile, shapeModel);
                if (mainExtrusion == null) return;

                // Length and width are millimetre extents of the bounding box. CutChip and the
                // hook tests in CreateRebars read them.
                pcSlab.Length = xlen;
                pcSlab.Width = ylen;

                // FloorModelingModel
                slabModel.FloorLength = xlen;
                slabModel.FloorWidth = ylen;
                // Stores the modelling parameters on the extrusion under the main-extrusion
                // schema.
                mainExtrusion.SetData(Resources.PCBMainExtrusion, "MianExtrusion", slabModel);

                // cut chip
                List<PlanarFace> mainFaces = mainExtrusion.GetFaces().Cast<PlanarFace>().ToList();
                // Bottom face (normal -Z) of the uncut extrusion. Its straight edges drive the
                // placement of the corner voids in CutChip.
                PlanarFace bottomFace = mainFaces.GetFace(-XYZ.BasisZ);

                // 添加轮廓
                List<Line> elemLines = bottomFace.GetFaceEdges().Where(a => a is Line).Cast<Line>().ToList();

                // Collects every straight edge of every face. An edge is skipped when its midpoint
                // lies within 0.01 ft of an edge already kept, so shared edges are stored once and
                // a rectangular box yields its 12 edges. This runs before CutChip, so the stored
                // profile is the uncut rectangle.
                foreach (var item in mainFaces)
                {
                    var faceLines = item.GetFaceEdges();
                    var edgeLines = faceLines.Where(a => a is Line).Cast<Line>().ToList();
                    foreach (var edge in edgeLines)
                    {
                        var midPoint = edge.CenterPoint();
                        bool isExist = pcSlab.Profiles.Where(a => a != null && a.Distance(midPoint) < 0.01).Any();
                        if (!isExist)
                        {
                            pcSlab.Profiles.Add(edge);
                        }
                    }
                }

                // The bottom face is fetched again as the host for the trusses; the top face hosts
                // the electrical boxes.
                PlanarFace downFace = mainFaces.GetFace(-XYZ.BasisZ);
                PlanarFace topFace = mainFaces.GetFace(XYZ.BasisZ);

                // Each family is loaded into the slab family document from the versioned family
                // folder.
                Family rebarFamily = FamilyTools.GetFamily(document, "叠合板底筋钢筋族", FamilyPath + RevitVersion);
                Family trussFamily = FamilyTools.GetFamily(document, "参数化桁架筋", FamilyPath + RevitVersion);
                Family boxFamily = FamilyTools.GetFamily(document, "86Box", FamilyPath + RevitVersion);

                // Bars and trusses are placed before the corner voids are cut; CutChip changes
                // only the main extrusion geometry.
                CreateRebars(rebarFamily, shapeModel, pcSlab, slabInfo.ProtectLayerThick);
                CreateTrussRebars(trussFamily, shapeModel, pcSlab, slabInfo.ProtectLayerThick, downFace);

                CutChip(document, pcSlab, elemLines, mainExtrusion, shapeModel.FloorShape);

                // put box
                if (shapeModel.ElectricalBoxes.Any())
                {
                    elecBoxes = putBox(boxFamily, pcSlab, shapeModel, topFace);
                }

                trans.Commit();
            }

            // write 86 box into another transaction.
            FilteredElementCollector boxCollector = new FilteredElementCollector(document);
            List<Level> levels = boxCollector.OfClass(typeof(Level)).Cast<Level>().ToList();
            Level referLevel = levels.Where(a => a.Name == "参照标高").FirstOrDefault();
            // The schedule level of each box is set to the family's reference level in a second
            // transaction. This runs only when that level is found and boxes were placed.
            if (referLevel != null && elecBoxes.Any())
            {
                using (Transaction boxTrans = new Transaction(document, "设置86线盒标高"))
                {
                    boxTrans.Start();
                    foreach (FamilyInstance box in elecBoxes)
                    {
                        box.LookupParameter("明细表标高").Set(referLevel.Id);
                    }
                    document.Regenerate();
                    boxTrans.Commit();
                }
            }


            // Loads the finished slab family into the project, then closes the family document
            // without saving. The returned Family belongs to the project.
            Family slabinst = document.LoadFamily(ActiveDocument, new FamilyLoadOptions());
            document.Close(false);
            using (Transaction t = new Transaction(ActiveDocument, "创建叠合板族实例"))
            {
                t.Start();

                // origin
                Level selectedLevel = ActiveDocument.GetElement(new ElementId(viewModel.SelectedLevelId)) as Level;
                // The outline was built at the family origin, so placing the instance at the
                // outline's minimum corner returns the slab to its original XY. Z is 0, and the
                // height comes from the offset set in CreateNewFamilyInstance.
                XYZ position = new XYZ(origin.X.MmToFeet(), origin.Y.MmToFeet(), 0);
                CreateNewFamilyInstance(slabinst, shapeModel.OriginModel, selectedLevel, position);
                // The PCSlab record is attached to the family element in the project, not to the
                // placed instance.
                slabinst.SetData(Properties.Resources.ExternalGuid, "pcFloorData", pcSlab);
                t.Commit();
            }
        }

        #region electrical boxes
        /// <summary>
        /// Copies the box family's first type and sets its slab-thickness parameter. It then places
        /// one face-hosted instance on the top face per box point, snapped to a 20 mm grid, and
        /// records each box with its snapped millimetre position and its location in feet.
        /// </summary>
        private List<FamilyInstance> putBox(Family family, PCSlab pcSlab, FloorShapeModel shapeModel, PlanarFace topFace)
        {
            Document familyDoc = family.Document;

            List<FamilyInstance> result = new List<FamilyInstance>();
            List<FamilySymbol> types = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol symbol = types.First();
            if (symbol == null)
            {
                return result;
            }
            symbol = types.First().Duplicate("楼板86线盒") as FamilySymbol;
            symbol.LookupParameter("楼板厚度").Set(pcSlab.Thickness.MmToFeet());
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
            PlanarFace topFaceLeft = topFace;

            foreach (Point2i boxIns in shapeModel.ElectricalBoxes)
            {
                // Example: X = 1234 gives 1234 / 20 = 61.7. GetInt converts that quotient and the
                // result is multiplied by 20, so the box lands on a multiple of 20 mm.
                int boxInsX = GetModule(boxIns.X, 20);
                int boxInsY = GetModule(boxIns.Y, 20);
                XYZ po = new XYZ(boxInsX.MmToFeet(), boxInsY.MmToFeet(), 0);
                FamilyInstance standardFi = familyDoc.FamilyCreate.NewFamilyInstance(topFaceLeft, po, XYZ.Zero, symbol);
                result.Add(standardFi);
                // The ID is the element id of the box inside the family document.
                ElectricalBox tmpBox = new ElectricalBox
                {
                    ID = standardFi.Id.IntegerValue.ToString(),
                    Name = "86线盒",
                    Left = boxInsX,
                    Bottom = boxInsY,
                    Location = new DbXYZ(po.X, po.Y, po.Z)
                };
                pcSlab.ElectricalBoxs.Add(tmpBox);
            }
            return result;
        }

        /// <summary>
        /// Rounds number to a multiple of module by applying GetInt to the quotient. A module of 0
        /// returns the number unchanged.
        /// </summary>
        private int GetModule(int number, int module)
        {
            if (module == 0)
                return number;
            return ((double)number / module).GetInt() * module;
        }
        #endregion

        /// <summary>
        /// Returns the largest distance between consecutive points, converted with GetInt. At least
        /// two points are needed, because Max throws on an empty list; the only caller passes three
        /// or more.
        /// </summary>
        private int GetDisFromOrderedPoints(List<Point2i> orderedPts)
        {
            var distances = new List<int>();
            for (int i = 0; i < orderedPts.Count - 1; i++)
            {
                Point2i fisrtPt = orderedPts[i];
                Point2i secondPt = orderedPts[i + 1];
                int dist = fisrtPt.GetDisTo(secondPt).GetInt();
                distances.Add(dist);
            }
            return distances.Max();
        }

        /// <summary>
        /// Builds an XYZ from raw millimetre values without unit conversion. It is used only to
        /// compare dot products, where units do not change the order.
        /// </summary>
        private XYZ TransToXYZ(Point2i pt)
        {
            return new XYZ(pt.X, pt.Y, 0);
        }

        #region create rebars

        /// <summary>
        /// 调用族创建钢筋
        /// </summary>
        private void CreateRebars(Family family, FloorShapeModel shapeModel, PCSlab pcSlab, int ProtectiveLayerThickness)
        {
            // Places one bottom-bar instance per straight rebar and splits the bars into X and Y
            // bars by direction. Each bar is raised to its layer height above the slab bottom and
            // recorded as a StraightRebar in pcSlab.Rebars.
            Document familyDoc = family.Document;
            List<FamilySymbol> types = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // The bar material is reused if present; otherwise it is copied from the first
            // material in the family document and coloured. First throws if the document has no
            // materials.
            Material curMat = materials.Where(a => a.Name == "BottomRebarMaterial").FirstOrDefault();
            if (curMat == null)
            {
                curMat = materials.First().Duplicate("BottomRebarMaterial");
                Color matColor = new Color(127, 223, 255);
                curMat.Color = matColor;
                curMat.SurfacePatternColor = matColor;
                curMat.CutPatternColor = matColor;
            }
            var xDir = XYZ.BasisX;
            var yDir = XYZ.BasisY;

            FamilySymbol symbol = types.First();
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
            // xinst and the two offsets encode the layer order. With X as the force direction, X
            // bars lie lowest at cover + dX/2 and Y bars at cover + dX + dY/2; otherwise Y bars
            // lie lowest at cover + dY/2 and X bars at cover + dY + dX/2. Example: cover 15, dX 10
            // and dY 8 with X as force direction put X bars at 20 mm and Y bars at 29 mm, and
            // integer division drops half millimetres for odd diameters.
            int xinst = -1;
            int rebarOffsetInZDir = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX / 2;
            int rebarOffsetInYDir = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY / 2;


            if (!shapeModel.OriginModel.IsXOfForceDirection)
            {
                xinst = 1;
                rebarOffsetInZDir = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX / 2 + shapeModel.OriginModel.RebarDiatemerInY;
                rebarOffsetInYDir = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY / 2;
            }
            // With no straight bars, the method returns after the material and type are prepared.
            if (shapeModel.straightRebars.Count == 0)
                return;
            // A bar reaching more than 150 mm past a slab edge gets a hook at that end, provided
            // the model's hook angle on that side is above zero.
            int outValue = 150;
            foreach (PC.Core.Model.StraightRebar f in shapeModel.straightRebars)
            {
                double pc_start_X = f.Start.X.MmToFeet();
                double pc_start_Y = f.Start.Y.MmToFeet();
                double pc_end_X = f.End.X.MmToFeet();
                double pc_end_Y = f.End.Y.MmToFeet();

                // Min and max are taken in millimetres on the raw coordinates, in the frame where
                // the slab spans 0 to Length by 0 to Width.
                int minX = Math.Min(f.Start.X, f.End.X);
                int maxX = Math.Max(f.Start.X, f.End.X);
                int minY = Math.Min(f.Start.Y, f.End.Y);
                int maxY = Math.Max(f.Start.Y, f.End.Y);
                XYZ p1 = new XYZ(pc_start_X, pc_start_Y, 0);
                XYZ p2 = new XYZ(pc_end_X, pc_end_Y, 0);
                // Only lines running along X, either way, count as X bars (drawn from left to
                // right); every other direction is handled in the Y branch.
                if (Math.Abs((p2 - p1).Normalize().X) > 0.99)
                {
                    // X bars are always drawn left to right, so the left-hook flag belongs to the
                    // end with the smaller X.
                    if (p2.X < p1.X)
                    {
                        XYZ swapPoint = p1;
                        p1 = p2;
                        p2 = swapPoint;
                    }
                    // A bar whose diameter differs from the nominal dX is shifted by half the
                    // difference, with the sign set by xinst. For the nominal diameter the shift
                    // is zero.
                    int rebarOffsetZ = rebarOffsetInZDir + xinst * (f.Diameter - shapeModel.OriginModel.RebarDiatemerInX) / 2;
                    p1 = p1.Add(XYZ.BasisZ * rebarOffsetZ.MmToFeet());
                    p2 = p2.Add(XYZ.BasisZ * rebarOffsetZ.MmToFeet());

                    Line shapeLine = Line.CreateBound(p1, p2);
                    // The bar family is placed at the bar's midpoint and extends half the bar
                    // length to each side.
                    double left_length = shapeLine.Length / 2;
                    double right_length = shapeLine.Length / 2;
                    XYZ mid = LineUtils.GetCurveCenter(shapeLine);
                    int instance_left_right = 0;
                    int instance_down_up = 0;
                    int instance_angle_left = 0;
                    int instance_angle_right = 0;
                    // Example: with Length 3000 and a bar from -200 to 3100, only the left end
                    // gets a hook, because -200 < -150 but 3100 is not above 3150.
                    if (shapeModel.OriginModel.LeftHook.Angle > 0 && minX < -outValue)
                    {
                        instance_left_right = 1;
                        instance_angle_left = shapeModel.OriginModel.LeftHook.Angle;
                    }
                    if (shapeModel.OriginModel.RightHook.Angle > 0 && maxX > pcSlab.Length + outValue)
                    {
                        instance_angle_right = shapeModel.OriginModel.RightHook.Angle;
                        instance_down_up = 1;
                    }


                    // instances
                    FamilyInstance fi = familyDoc.FamilyCreate.NewFamilyInstance(mid, symbol, shapeLine.Direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    // The radius uses integer halving, so a 9 mm bar gets a 4 mm radius.
                    fi.LookupParameter("钢筋半径").Set((f.Diameter / 2).MmToFeet());
                    fi.LookupParameter("左侧长度").Set(left_length);
                    fi.LookupParameter("右侧长度").Set(right_length);
                    // The hook flags are 0 or 1 integers on the family; the angles are kept only
                    // in the saved Hook records.
                    fi.LookupParameter("左侧弯钩").Set(instance_left_right);
                    fi.LookupParameter("右侧弯钩").Set(instance_down_up);
                    fi.LookupParameter("材质").Set(curMat.Id);
                    // Tags the instance with its own element id under the rebar schema.
                    fi.SetData(Properties.Resources.RebarGuid, "RebarData", fi.Id.IntegerValue.ToString());
                    // Saved hooks use a fixed length of 40 and radius of 16, with the angle taken
                    // from the model, or 0 when no hook was applied.
                    solraLor.XB.DB.Hook leftHook = new solraLor.XB.DB.Hook
                    {
                        Angle = instance_angle_left,
                        Length = 40,
                        Radius = 16
                    };

                    solraLor.XB.DB.Hook rightHook = new solraLor.XB.DB.Hook
                    {
                        Angle = instance_angle_right,
                        Length = 40,
                        Radius = 16
                    };

                    solraLor.XB.DB.StraightRebar straightRebar = new solraLor.XB.DB.StraightRebar
                    {
                        Diameter = f.Diameter,
                        ID = fi.Id.IntegerValue.ToString(),
                        Length = ((Curve)shapeLine).Length.FeetToMm(2),
                        Name = "X方向钢筋",
                        RebarType = solraLor.XB.DB.RebarType.Straight,
                        Center = mid,
                        Normal = xDir,
                        StartHook = leftHook,
                        EndHook = rightHook
                    };

                    pcSlab.Rebars.Add(straightRebar);
                }
                else
                {
                    // Y bars keep the endpoint order from the data and use the Y-layer height. The
                    // diameter shift subtracts in the opposite order to the X branch.
                    int rebarOffsetZ = rebarOffsetInYDir + xinst * (shapeModel.OriginModel.RebarDiatemerInY - f.Diameter) / 2;
                    p1 = p1.Add(XYZ.BasisZ * rebarOffsetZ.MmToFeet());
                    p2 = p2.Add(XYZ.BasisZ * rebarOffsetZ.MmToFeet());
                    Line shapeLine = Line.CreateBound(p1, p2);
                    double left_length = shapeLine.Length / 2;
                    double right_length = shapeLine.Length / 2;
                    XYZ mid = LineUtils.GetCurveCenter(shapeLine);
                    int instance_left_right = 0;
                    int instance_down_up = 0;
                    int instance_angle_left = 0;
                    int instance_angle_right = 0;
                    // instance info
                    if (shapeModel.OriginModel.DownHook.Angle > 0 && minY < -outValue)
                    {
                        // DownHook governs the low-Y end and UpHook the high-Y end, with the same
                        // 150 mm reach test against 0 and Width.
                        instance_left_right = 1;
                        instance_angle_left = shapeModel.OriginModel.DownHook.Angle;
                    }
                    if (shapeModel.OriginModel.UpHook.Angle > 0 && maxY > pcSlab.Width + outValue)
                    {
                        instance_angle_right = shapeModel.OriginModel.UpHook.Angle;
                        instance_down_up = 1;
                    }
                    // instance
                    FamilyInstance fi = familyDoc.FamilyCreate.NewFamilyInstance(mid, symbol, shapeLine.Direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);

                    fi.LookupParameter("钢筋半径").Set((f.Diameter / 2).MmToFeet());
                    fi.LookupParameter("左侧长度").Set(left_length);
                    fi.LookupParameter("右侧长度").Set(right_length);
                    fi.LookupParameter("左侧弯钩").Set(instance_left_right);
                    fi.LookupParameter("右侧弯钩").Set(instance_down_up);
                    fi.LookupParameter("材质").Set(curMat.Id);
                    fi.SetData(Properties.Resources.RebarGuid, "RebarData", fi.Id.IntegerValue.ToString());
                    solraLor.XB.DB.Hook leftHook = new solraLor.XB.DB.Hook
                    {
                        Angle = instance_angle_left,
                        Length = 40,
                        Radius = 16
                    };

                    solraLor.XB.DB.Hook rightHook = new solraLor.XB.DB.Hook
                    {
                        Angle = instance_angle_right,
                        Length = 40,
                        Radius = 16
                    };

                    solraLor.XB.DB.StraightRebar straightRebar = new solraLor.XB.DB.StraightRebar
                    {
                        Diameter = f.Diameter,
                        ID = fi.Id.IntegerValue.ToString(),
                        Length = ((Curve)shapeLine).Length.FeetToMm(2),
                        Name = "Y方向钢筋",
                        RebarType = solraLor.XB.DB.RebarType.Straight,
                        Center = mid,
                        Normal = yDir,
                        StartHook = leftHook,
                        EndHook = rightHook
                    };

                    pcSlab.Rebars.Add(straightRebar);
                }

            }
        }

        /// <summary>
        /// Places one line-based truss instance per truss on the slab's bottom face, all at one
        /// height offset and sized from the first truss, and records each in pcSlab.TrussRebars.
        /// </summary>
        private void CreateTrussRebars(Family family, FloorShapeModel shapeModel, PCSlab pcSlab, int ProtectiveLayerThickness, PlanarFace bottomFace)
        {
            Document familyDoc = family.Document;
            List<FamilySymbol> types = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol symbol = types.First();
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }

            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // Same find-or-copy pattern as the bottom-bar material; the material is prepared even
            // when there are no trusses.
            Material curMat = materials.Where(a => a.Name == "TrussRebarMaterial").FirstOrDefault();
            if (curMat == null)
            {
                curMat = materials.First().Duplicate("TrussRebarMaterial");
                Color matColor = new Color(128, 64, 64);
                curMat.Color = matColor;
                curMat.SurfacePatternColor = matColor;
                curMat.CutPatternColor = matColor;
            }

            List<Line> lines = new List<Line>();
            if (shapeModel.Trusses.Count == 0)
                return;
            var tmpTruss = shapeModel.Trusses.First();
            bool isXDir = shapeModel.OriginModel.IsXOfForceDirection;
            // Any nonzero X difference counts as running along X, so only a truss whose ends have
            // equal X is treated as running along Y.
            bool isInXDirection = Math.Abs(tmpTruss.End.X - tmpTruss.Start.X) > 0;
            bool isConvinentDirection = tmpTruss.IsConvinentToBuild;
            int offsetZ = 0;
            // offsetZ is the truss bottom above the slab bottom. It is cover + dX + dY when the
            // truss runs along the force direction and IsConvinentToBuild holds, and cover plus
            // the force-direction bar diameter when the truss runs across. When the truss runs
            // along but IsConvinentToBuild is false, it is that diameter sum less 6 mm. Example:
            // cover 15, dX 10, dY 8, X force and a convenient truss along X give 33 mm.
            int offset = 6;
            if (isXDir)
            {
                if (isInXDirection)
                {
                    if (isConvinentDirection)
                    {
                        offsetZ = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY);
                    }
                    else
                    {
                        offsetZ = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX - offset);
                    }
                }
                else
                {
                    offsetZ = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX);
                }
            }
            else
            {
                if (isInXDirection)
                {
                    offsetZ = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY;
                }
                else
                {
                    if (isConvinentDirection)
                    {
                        offsetZ = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY);
                    }
                    else
                    {
                        offsetZ = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY - offset;
                    }
                }
            }

            foreach (PC.Core.Model.TrussRebar tr in shapeModel.Trusses)
            {
                XYZ xyz_start = new XYZ(tr.Start.X.MmToFeet(), tr.Start.Y.MmToFeet(), 0);
                XYZ xyz_end = new XYZ(tr.End.X.MmToFeet(), tr.End.Y.MmToFeet(), 0);
                lines.Add(Line.CreateBound(xyz_start, xyz_end));
            }

            // Bottom and side bar diameters are fixed at 6 mm for every truss.
            int BottomDiameter = 6;
            int ObliqueDiameter = 6;
            foreach (Line f in lines)
            {
                // Hosted on the bottom face by reference, with the truss line as its path; the
                // offset parameter then lifts it by offsetZ.
                FamilyInstance fi = familyDoc.FamilyCreate.NewFamilyInstance(bottomFace.Reference, f, symbol);
                // The offset parameter is looked up under two names, falling back to the second
                // when the first is absent.
                Parameter bottomOffset = fi.LookupParameter("偏移量");
                if (bottomOffset == null)
                {
                    bottomOffset = fi.LookupParameter("偏移");
                }
                bottomOffset.Set(((double)offsetZ).MmToFeet());
                // Top diameter, width and height always come from the first truss, whatever each
                // truss's own values are.
                fi.LookupParameter("面筋半径").Set((shapeModel.Trusses.First().TopDiameter / 2d).MmToFeet());
                fi.LookupParameter("底筋半径").Set((BottomDiameter / 2d).MmToFeet());
                fi.LookupParameter("侧筋半径").Set((ObliqueDiameter / 2d).MmToFeet());
                fi.LookupParameter("桁架筋总宽").Set((shapeModel.Trusses.First().Width).MmToFeet());
                fi.LookupParameter("桁架筋总高").Set((shapeModel.Trusses.First().Heigh).MmToFeet());
                fi.LookupParameter("材质").Set(curMat.Id);
                fi.SetData(Properties.Resources.RebarGuid, "RebarData", fi.Id.IntegerValue.ToString());
                // save data
                XYZ normal = Math.Abs(f.Direction.X) > 0.99 ? XYZ.BasisX : XYZ.BasisY;
                var truss = new solraLor.XB.DB.TrussRebar
                {
                    ID = fi.Id.ToString(),
                    Name = "桁架筋",
                    Length = f.Length.FeetToMm(2),
                    Normal = normal,
                    Center = f.CenterPoint(),
                    BottomDiameter = BottomDiameter,
                    TopDiameter = shapeModel.Trusses.First().TopDiameter,
                    Height = shapeModel.Trusses.First().Heigh,
                    Width = shapeModel.Trusses.First().Width,
                    ObliqueDiameter = ObliqueDiameter,
                    WaveLength = 200,
                    Offset = offsetZ
                };
                pcSlab.TrussRebars.Add(truss);
            }
        }

        #endregion

        #region create floor instance
        // create a single instance (slab)
        private void CreateNewFamilyInstance(Family family, FloorModel FloorModel, Level selectedLevel, XYZ position)
        {
            // Renames the loaded family and its first type to the floor model's Id, or to a
            // timestamp when Id is empty, then places one instance on the selected level. If
            // renaming throws, a dialog reports the name clash and the instance is still placed
            // under the existing names.
            List<FamilySymbol> types = family.GetFamilySymbolIds().Select(a => ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol symbol = types.First();
            string defaultFloorName = DateTime.Now.ToString("yyyyMMddhhmmss");
            string floorName = FloorModel.Id;
            try
            {
                if (!string.IsNullOrEmpty(floorName))
                {
                    family.Name = floorName;
                    symbol.Name = floorName;
                }
                else
                {
                    family.Name = defaultFloorName ?? "";
                    symbol.Name = defaultFloorName ?? "";
                }
            }
            catch
            {
                TaskDialog.Show("ExampleTech", "输入的楼板名称已存在，无法命名");
            }

            if (!symbol.IsActive)
            {
                symbol.Activate();
            }

            FamilyInstance standardFi = ActiveDocument.Create.NewFamilyInstance(position, symbol, selectedLevel, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            Parameter topOffset = standardFi.LookupParameter("偏移量");
            if (topOffset == null)
            {
                topOffset = standardFi.LookupParameter("偏移");
            }
            // The slab bottom sits at TopLevel minus FloorThick. Example: TopLevel 3000 and
            // FloorThick 130 give an offset of 2870 mm above the level. FloorThick is used here,
            // while PcThick sized the extrusion.
            topOffset.Set(((double)(FloorModel.TopLevel - FloorModel.FloorThick)).MmToFeet());
        }

        /// <summary>
        /// Creates one structural native floor per cast-in-place model on the chosen level, using
        /// the type whose generated name matches. The floor is lifted by TopLevel when the
        /// height-offset parameter exists.
        /// </summary>
        private void CreateFloor(Document doc, ExportFloorModel floorInfo, Level level, List<FloorType> floortypes)
        {
            var normal = XYZ.BasisZ;
            foreach (var floor in floorInfo.ShapeModels)
            {
                CurveArray profile = GetProfile(floor.FloorShape);
                // GetFloorType throws if no type has a matching name. CreateFloorTypes adds a type
                // for every thickness and kind in the same list, so the names line up.
                var currentType = GetFloorType(floortypes, floor.OriginModel);
                Floor returnFloor = doc.Create.NewFloor(profile, currentType, level, true, normal);
                Parameter fParameter = returnFloor.LookupParameter("自标高的高度偏移");
                if (fParameter != null)
                {
                    fParameter.Set(floor.OriginModel.TopLevel.MmToFeet());
                }
            }
        }

        /// <summary>
        /// Finds the floor material, or creates it by copying the first material in the document
        /// and colouring it. Shading then uses the plain colour rather than the render appearance.
        /// </summary>
        private Material GetMaterial(Document doc)
        {
            string materialName = "FloorMaterial";
            List<Material> materials = new FilteredElementCollector(doc).OfClass(typeof(Material)).Cast<Material>().ToList();
            Material curMat = materials.Where(a => a.Name == materialName).FirstOrDefault();
            if (curMat == null)
            {
                curMat = materials.First().Duplicate(materialName);
                Color matColor = new Color(255, 127, 36);
                curMat.Color = matColor;
                curMat.SurfacePatternColor = matColor;
                curMat.CutPatternColor = matColor;
                curMat.UseRenderAppearanceForShading = false;
            }
            return curMat;
        }

        /// <summary>
        /// Returns every floor type in the document plus one new type per distinct pair of
        /// FloorThick and IsPC, copied from the first existing type. Example: cast-in-place models
        /// of 120, 120 and 130 mm give FloorThick-120-Structural and FloorThick-130-Structural. A
        /// name that already exists is reused, not duplicated.
        /// </summary>
        private List<FloorType> CreateFloorTypes(Document doc, ExportFloorModel floorInfo)
        {
            Material material = GetMaterial(doc);
            List<FloorType> floorTypes = new List<FloorType>();

            // select floortype
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            floorTypes = collector.OfClass(typeof(FloorType)).Cast<FloorType>().ToList();

            FloorType select = floorTypes.First();
            if (select == null)
            {
                System.Windows.Forms.MessageBox.Show("not found floor types", "error");
                return null;
            }

            var filterFloor = floorInfo.ShapeModels.GroupBy(x => new { x.OriginModel.FloorThick, x.OriginModel.IsPC });
            for (int i = 0; i < filterFloor.Count(); i++)
            {

                var floor = filterFloor.ElementAt(i);
                FloorShapeModel m = floor.First();
                var name = GetTypeName(m.OriginModel);
                if (floorTypes.Any(x => x.Name.Equals(name)))
                    continue;

                ElementType newFloorType = select.Duplicate(name);
                if (newFloorType == null)
                    continue;

                FloorType floorType = newFloorType as FloorType;
                CompoundStructure cs = floorType.GetCompoundStructure();
                IList<CompoundStructureLayer> layers = cs.GetLayers();
                // Only the first layer gets the floor material and the model thickness; any other
                // layers of the copied type keep their material and width.
                layers[0].MaterialId = material.Id;
                cs.SetLayers(layers);
                cs.SetLayerWidth(0, m.OriginModel.FloorThick.MmToFeet());

                floorType.SetCompoundStructure(cs);
                floorTypes.Add(floorType);
            }
            return floorTypes;
        }

        /// <summary>
        /// Type names encode thickness and kind, so the same model values always map to the same
        /// type.
        /// </summary>
        private string GetTypeName(FloorModel floor)
        {
            var tag = floor.IsPC ? "PC" : "Structural";
            return string.Format("FloorThick-{0}-{1}", floor.FloorThick, tag);
        }

        #endregion

        #region cut chip
        /// <summary>
        /// 创建板主体拉伸
        /// </summary>
        private Extrusion CreateExtrusion(Document familyDoc, CurveArray profile, FloorShapeModel shapeModel)
        {
            // Extrudes the profile by PcThick converted to feet.
            Extrusion elemExtrusion = CreateExtrusions(familyDoc, profile, shapeModel.OriginModel.PcThick.MmToFeet());
            return elemExtrusion;
        }

        /// <summary>
        /// 直接创建实体
        /// </summary>
        private Extrusion CreateExtrusions(Document familyDoc, CurveArray curveArray, double thickness)
        {
            // Solid extrusion from a sketch plane at z = 0 with a Z normal, so the body runs from
            // 0 up to the thickness.
            XYZ normal = XYZ.BasisZ;
            SketchPlane plane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero);
            CurveArrArray curveArrArray = new CurveArrArray();
            curveArrArray.Append(curveArray);
            Extrusion extrusion = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, plane, thickness);
            return extrusion;
        }

        /// <summary>
        /// Closes the polygon: each point connects to the next and the last point connects back to
        /// the first, so n points give n lines. Line.CreateBound throws for points closer than
        /// Revit's short-curve tolerance, so consecutive duplicate points fail.
        /// </summary>
        private CurveArray GetProfile(List<Point2i> shape)
        {
            var rectangleCurve = new CurveArray();
            for (int i = 0; i < shape.Count; i++)
            {
                XYZ endPoint = new XYZ(shape[i].X.MmToFeet(), shape[i].Y.MmToFeet(), 0);
                if (i == shape.Count - 1)
                {
                    XYZ origPoint = new XYZ(shape[0].X.MmToFeet(), shape[0].Y.MmToFeet(), 0);
                    rectangleCurve.Append(Line.CreateBound(endPoint, origPoint));
                    break;
                }
                XYZ startPoint = new XYZ(shape[i + 1].X.MmToFeet(), shape[i + 1].Y.MmToFeet(), 0);
                rectangleCurve.Append(Line.CreateBound(endPoint, startPoint));
            }

            return rectangleCurve;
        }

        /// <summary>
        /// Replaces the outline with its bounding rectangle moved to the origin; origin gets the
        /// minimum X and Y, and xlen and ylen get the millimetre extents. Example: points
        /// (1000,2000), (4000,2000), (4000,3200) and (1000,3200) give origin (1000,2000), xlen
        /// 3000, ylen 1200 and a rectangle from (0,0) to (3000,1200) mm. An empty shape makes First
        /// throw.
        /// </summary>
        private CurveArray GetSlabProfile(List<Point2i> shape, out Point2i origin, out int xlen, out int ylen)
        {
            var rectangleCurve = new CurveArray();
            // Calc width and length
            List<int> xList = shape.Select(t => t.X).OrderBy(t => t).ToList();
            List<int> yList = shape.Select(t => t.Y).OrderBy(t => t).ToList();
            xlen = xList.Last() - xList.First();
            double length = xlen.MmToFeet();
            ylen = yList.Last() - yList.First();
            double width = ylen.MmToFeet();

            // Calc origin point
            origin = new Point2i(xList.First(), yList.First());

            // Create outline
            List<Line> outlines = new List<Line>();
            XYZ pt1 = XYZ.Zero;
            XYZ pt2 = new XYZ(0, width, 0);
            XYZ pt3 = new XYZ(length, width, 0);
            XYZ pt4 = new XYZ(length, 0, 0);
            Line p1 = Line.CreateBound(pt1, pt2);
            Line p2 = Line.CreateBound(pt2, pt3);
            Line p3 = Line.CreateBound(pt3, pt4);
            Line p4 = Line.CreateBound(pt4, pt1);
            outlines.Add(p1);
            outlines.Add(p2);
            outlines.Add(p3);
            outlines.Add(p4);

            foreach (var item in outlines)
            {
                rectangleCurve.Append(item);
            }
            return rectangleCurve;
        }

        /// <summary>
        /// Builds one rectangular void per notched corner reported by GetFloorCorners and positions
        /// it by its distance from the slab's left and bottom edges. Each void is recorded as a
        /// RectangleOpening and joined with the main extrusion.
        /// </summary>
        private void CutChip(Document familyDoc, PCSlab pcSlab, List<Line> elemLines, Extrusion mainExtrusion, List<Point2i> shape)
        {
            FloorCornelModel corner = BatchFloorExtensions.GetFloorCorners(shape);
            List<CutChipData> cutChipDatas = new List<CutChipData>();

            if (corner.LeftUpCorner.IsHaveCorner)
            {
                CornerModel leftUpCorner = corner.LeftUpCorner;
                // Left corners start at 0 from the left edge, and top corners start Ylength below
                // the top edge.
                CutChipData data = new CutChipData
                {
                    MarkPosition = "LeftTop",
                    DistanceToLeft = 0,
                    DistanceToBottom = pcSlab.Width - leftUpCorner.Ylength,
                    Length = leftUpCorner.Xlength,
                    Width = leftUpCorner.Ylength,
                    Position = OpeningPosition.LeftTop,
                };
                cutChipDatas.Add(data);
            }
            if (corner.LeftDownCorner.IsHaveCorner)
            {
                CornerModel leftDownCorner = corner.LeftDownCorner;
                CutChipData data = new CutChipData
                {
                    MarkPosition = "LeftBottom",
                    DistanceToLeft = 0,
                    DistanceToBottom = 0,
                    Length = leftDownCorner.Xlength,
                    Width = leftDownCorner.Ylength,
                    Position = OpeningPosition.LeftBottom,
                };
                cutChipDatas.Add(data);
            }
            if (corner.RightUpCorner.IsHaveCorner)
            {
                CornerModel rightUpCorner = corner.RightUpCorner;
                // Example: on a 3000 by 1200 slab, a 400 by 300 top-right notch gives
                // DistanceToLeft 2600 and DistanceToBottom 900.
                CutChipData data = new CutChipData
                {
                    MarkPosition = "RightTop",
                    DistanceToLeft = pcSlab.Length - rightUpCorner.Xlength,
                    DistanceToBottom = pcSlab.Width - rightUpCorner.Ylength,
                    Length = rightUpCorner.Xlength,
                    Width = rightUpCorner.Ylength,
                    Position = OpeningPosition.RightTop
                };
                cutChipDatas.Add(data);
            }
            if (corner.RightDownCorner.IsHaveCorner)
            {
                CornerModel rightDownCorner = corner.RightDownCorner;
                CutChipData data = new CutChipData
                {
                    MarkPosition = "RightBottom",
                    DistanceToLeft = pcSlab.Length - rightDownCorner.Xlength,
                    DistanceToBottom = 0,
                    Length = rightDownCorner.Xlength,
                    Width = rightDownCorner.Ylength,
                    Position = OpeningPosition.RightBottom
                };
                cutChipDatas.Add(data);
            }

            // combineExtrusion
            CombinableElementArray elements = new CombinableElementArray();
            foreach (var cutChipData in cutChipDatas)
            {
                // Corners with zero length or zero width produce no void.
                if (cutChipData.Width == 0 || cutChipData.Length == 0)
                    continue;

                Extrusion voidExtrusion = CreateExtrusion(familyDoc, cutChipData, elemLines, pcSlab.Thickness);
                List<Curve> profileCurves = voidExtrusion.GetExtrusionProfiles();
                cutChipData.NeedCurves = profileCurves;
                List<Line> lines = profileCurves.Where(a => a is Line).Cast<Line>().ToList();
                List<XYZ> points = lines.GetLinePoints();
                // The location is the average of the profile's line points, which for a rectangle
                // is its centre in plan.
                XYZ average = points.Aggregate((a, b) => a + b) / points.Count;

                // insert cutchip info
                RectangleOpening window = new RectangleOpening
                {
                    ID = voidExtrusion.Id.ToString(),
                    Left = cutChipData.DistanceToLeft,
                    Bottom = cutChipData.DistanceToBottom,
                    Length = cutChipData.Length,
                    Width = cutChipData.Width,
                    Location = new DbXYZ(average.X, average.Y, average.Z),
                    Position = cutChipData.Position
                };
                pcSlab.RectangleOpenings.Add(window);
                // Tags the void with its corner name under the cut-chip schema.
                voidExtrusion.SetData(Properties.Resources.CutChipGuid, "CutChipData", cutChipData.MarkPosition);
                elements.Append(voidExtrusion);
            }

            // combine
            if (elements.Size > 0)
            {
                // The main extrusion is added last, and combining happens only when at least one
                // void exists.
                elements.Append(mainExtrusion);
                familyDoc.CombineElements(elements);
            }
        }

        /// <summary>
        /// Draws a rectangle of the void's size on the bottom face, offset from the corner that
        /// XYZComparer sorts first along the two longest edges meeting there. The rectangle is
        /// extruded as a void through the slab thickness given in millimetres.
        /// </summary>
        private Extrusion CreateExtrusion(Document familyDoc, CutChipData cutChipData, List<Line> elemLines, int thickness)
        {
            Extrusion cutChipExtrusion = null;
            // calc direction for xy echa line
            List<XYZ> orderedPoints = elemLines.GetRectangleVertexPoints();
            List<Line> lines = orderedPoints.GetPoints2Lines();
            orderedPoints.Sort(new XYZComparer());
            XYZ position = orderedPoints.First();

            // The longest line touching the corner becomes xLine and the second longest becomes
            // yLines. At least two lines must touch the corner, or ElementAt(1) throws.
            Line xLine = lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(position) < 0.01).ElementAt(0);
            Line yLines = lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(position) < 0.01).ElementAt(1);
            XYZ xdir = xLine.Direction;
            // Each direction is flipped where needed so that both point away from the corner.
            if (xLine.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                xdir = -xdir;
            }
            XYZ ydir = yLines.Direction;
            if (yLines.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                ydir = -ydir;
            }
            // close rect
            int offLeft = Convert.ToInt32(cutChipData.DistanceToLeft);
            int offDown = Convert.ToInt32(cutChipData.DistanceToBottom);
            int length = Convert.ToInt32(cutChipData.Length);
            int width = Convert.ToInt32(cutChipData.Width);

            CurveArrArray profile = new CurveArrArray();
            CurveArray rectangle = new CurveArray();
            XYZ normal = XYZ.BasisZ;
            SketchPlane plane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero);
            double length1 = xLine.ApproximateLength;
            double length2 = yLines.ApproximateLength;
            XYZ xxx = xdir;
            XYZ yyy = ydir;
            // When the longest edge runs along +Y, the two directions swap so that offsets along
            // xxx follow the slab's X axis, matching DistanceToLeft.
            if (xdir.IsAlmostEqualTo(XYZ.BasisY))
            {
                xxx = ydir;
                yyy = xdir;
                length1 = yLines.ApproximateLength;
                length2 = xLine.ApproximateLength;
            }
            // Example: with the corner at the origin, xxx = X, yyy = Y, offLeft 2600, offDown 900,
            // length 400 and width 300, the rectangle runs from (2600,900) to (3000,1200) mm.
            XYZ po = position + xxx * offLeft.MmToFeet();
            po = po + yyy * offDown.MmToFeet();
            XYZ offx = po + xxx * length.MmToFeet();
            XYZ offy = po + yyy * width.MmToFeet();
            XYZ offXY = offy + xxx * length.MmToFeet();
            Line s1 = Line.CreateBound(po, offx);
            Line s2 = Line.CreateBound(offx, offXY);
            Line s3 = Line.CreateBound(offXY, offy);
            Line s4 = Line.CreateBound(offy, po);
            rectangle.Append(s1);
            rectangle.Append(s2);
            rectangle.Append(s3);
            rectangle.Append(s4);
            profile.Append(rectangle);
            // Passing false creates a void form rather than a solid.
            cutChipExtrusion = familyDoc.FamilyCreate.NewExtrusion(false, profile, plane, thickness.MmToFeet());

            return cutChipExtrusion;
        }

        /// <summary>
        /// Returns the first type whose name matches GetTypeName; First throws when none matches.
        /// </summary>
        private FloorType GetFloorType(List<FloorType> floortypes, FloorModel floor)
        {
            var typeName = GetTypeName(floor);
            return floortypes.First(x => x.Name.Equals(typeName));
        }
        #endregion
    }
}

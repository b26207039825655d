/*
 * Imports a user-chosen text file of floor shape models and builds them in the active Revit
 * project. The file is split into cast-in-place shapes and precast (IsPC) shapes, and the user
 * picks a target level. Floor types and floors for the cast-in-place shapes are created first.
 * Then, while a progress window is showing, each precast shape gets its own new family document,
 * which receives a bounding-box extrusion, bottom rebars, truss rebars, void corner cuts and
 * optional electrical boxes; that family is loaded into the project and placed as an instance.
 * Invoke sets the fields slabInfo, viewModel and CommandData, and the progress window's
 * ContentRendered handler reads them afterwards, so they must be filled before that window opens.
 * Every project-side transaction runs inside one TransactionGroup that is assimilated at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCLevel;
using solraLor.XB.App.PCLevel.View;
using solraLor.XB.App.PCBatchFloor.Views;
using solraLor.XB.App.PCB.FloorModeling;
using PC.Core.Base;
using solraLor.XB.Utilities.Json;
using PC.Core.Model;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using System.Windows.Forms;
using solraLor.XB.Utilities;
using solraLor.XB.App.Properties;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCB.FloorCutChip;
using solraLor.XB.Utilities.CommonUtils;

namespace solraLor.XB.App.PCBatchFloor
{
    /// <summary>
    /// Manual transaction mode is what lets Invoke open its own TransactionGroup and the separate
    /// project and family-document transactions used below.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class StairModeling : BaseCommand
    {
        

        /// <summary>
        /// 记录叠合板的信息，包括钢筋、桁架筋等
        /// </summary>
        public ExportFloorModel slabInfo = new ExportFloorModel();
        /// <summary>
        /// Holds the project's levels and the level the user selected. It is created in Invoke and
        /// read by CreateCastInPlaceFloors and by CreateSingleSlab through the progress handler. It
        /// is cleared after the progress window closes, so all level lookups must happen before
        /// then.
        /// </summary>
        public LevelViewModel viewModel;
        /// <summary>
        /// Kept because CreateSingleSlab runs from the progress window's event handler, where the
        /// Invoke parameters are not available. It needs this field to reach the application and
        /// create new family documents.
        /// </summary>
        private ExternalCommandData CommandData;
        /// <summary>
        /// The command is enabled only when the base check passes and functionControl contains the
        /// model-import marker. A null or empty control string disables it. If the ribbon tag is a
        /// UIApplication, an active UI document is also required.
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            if (!base.CanExecute(parameter)) return false;

            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("模型导入")) return false;

            var uiApplication = parameter.Tag as UIApplication;
            // A tag that is not a UIApplication falls through to the final true, so the command
            // stays enabled in that case.
            if (uiApplication != null) return uiApplication.ActiveUIDocument != null;


            return true;
        }
        /// <summary>
        /// Order of work: document checks, file selection and deserialisation, splitting into
        /// cast-in-place and precast shapes, level selection, cast-in-place floors, then precast
        /// slabs driven by the progress window. A cancel at any prompt returns Cancelled before
        /// anything is built.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var returnStatus = Result.Succeeded;
            var transactionStatus = TransactionStatus.Uninitialized;
            // The group gathers the type, floor and family-instance transactions so that
            // Assimilate turns them into one undo step, and RollBack discards all of them
            // together.
            using (TransactionGroup tx = new TransactionGroup(ActiveDocument, "楼板批量创建"))
            {
                try
                {
                    var groupStatus = tx.Start();
                    if (groupStatus == TransactionStatus.Started)
                    {

                        #region 检查项目文档
                        // Returns Failed with a message, and Revit shows that message to the user.
                        if (ActiveDocument == null)
                        {

                            message = "无法获取项目文档";
                            return Result.Failed;
                        }

                        // Loading families and placing floors need a project, so family documents
                        // are refused here.
                        if (ActiveDocument.IsFamilyDocument)
                        {

                            TaskDialog.Show("tip", "请在项目文档操作该命令！");
                            return Result.Failed;
                        }
                        #endregion
                        // Stored before the progress window opens, because CreateSingleSlab reads
                        // it from inside the ContentRendered handler.
                        CommandData = commandData;

                        #region 记录用户选择的文件，并反序列化为模型数据
                        // Only one .txt file can be picked. Closing the dialog with anything other
                        // than OK ends the command as Cancelled.
                        OpenFileDialog fileDialog = new OpenFileDialog();
                        fileDialog.Multiselect = false;
                        fileDialog.Title = "请选择楼梯模型文件";
                        fileDialog.Filter = "txt文件|*.txt";
                        if (fileDialog.ShowDialog() != DialogResult.OK) return Result.Cancelled;

                        // A read failure or a JSON failure in the next steps is caught by the
                        // outer catch, which rolls back the group and returns Failed with the
                        // exception message.
                        var jsonStr = File.ReadAllText(fileDialog.FileName);


                        ExportFloorModel modelsInfo = new ExportFloorModel();
                        modelsInfo = JsonUtils.JsonToObject<ExportFloorModel>(jsonStr);



                        #endregion
                        #region 记录PC板构件info

                        // This model keeps only the non-PC shapes and the base point; it feeds the
                        // cast-in-place floor creation and nothing else.
                        ExportFloorModel columnInfo = new ExportFloorModel();
                        columnInfo.BasePoint = modelsInfo.BasePoint;
                        columnInfo.ShapeModels = modelsInfo.ShapeModels.Where(t => !t.OriginModel.IsPC).Select(x => x).ToList();

                        // The protect layer thickness is copied only into the precast model,
                        // because the rebar and truss depth calculations in CreateSingleSlab
                        // depend on it.
                        slabInfo.BasePoint = modelsInfo.BasePoint;
                        slabInfo.ProtectLayerThick = modelsInfo.ProtectLayerThick;
                        slabInfo.ShapeModels = modelsInfo.ShapeModels.Where(t => t.OriginModel.IsPC).Select(x => x).ToList();




                        #region 获取标高信息

                        FilteredElementCollector collector = new FilteredElementCollector(ActiveDocument);
                        // The element collector scans the whole document, so every level in the
                        // project is offered in the picker.
                        var levelVar = collector.OfCategory(BuiltInCategory.OST_Levels).OfClass(typeof(Level)).ToElementIds();

                        // Levels are sorted by element id value, not by elevation, so the default
                        // selection below is the level with the smallest id. First throws when the
                        // project has no level, and that exception ends up in the outer catch as a
                        // Failed result.
                        var levelLsit = levelVar.OrderBy(a => a.IntegerValue).ToList();

                        viewModel = new LevelViewModel();
                        foreach (ElementId levelId in levelLsit)
                        {
                            viewModel.LevelList.Add(levelId.IntegerValue, ActiveDocument.GetElement(levelId).Name);
                        }
                        viewModel.SelectedLevelId = levelLsit.First().IntegerValue;

                        // The dialog is modal and writes the user's choice back into viewModel.
                        // Unless IsConfirm is set, the command returns Cancelled before any
                        // element is created.
                        LevelView levelView = new LevelView(viewModel);
                        levelView.ShowDialog();
                        if (!(viewModel.IsConfirm))
                        {

                            return Result.Cancelled;
                        }

                        #endregion
                        #endregion
                        // Cast-in-place floors are created, each step in its own committed
                        // transaction inside the group, before any precast slab is built.
                        CreateCastInPlaceFloors(columnInfo);
                        try
                        {
                            // All precast slab work runs in the ContentRendered handler, so it
                            // starts only after the modal window has drawn and can show progress.
                            // An exception that surfaces from ShowDialog rolls back the whole
                            // group, including the cast-in-place floors already made.
                            var progressUI=new ProgressStatusUI();
                            progressUI.ContentRendered += ProgressBarUI_ContentRendered;
                            
                            progressUI.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            message = ex.Message + "\n" + ex.StackTrace;
                            tx.RollBack();
                            return Result.Failed;
                        }

                        // Released once the precast slabs are done, because no later step reads
                        // the level selection.
                        viewModel = null;
                    }
                    // Merges the committed sub-transactions into a single entry in the undo
                    // history.
                    transactionStatus = tx.Assimilate();
                }
                catch (Exception ex)
                {
                    // Any exception thrown outside the progress window undoes everything in the
                    // group and reports only the exception message.
                    tx.RollBack();
                    message = ex.Message;
                    returnStatus = Result.Failed;
                }
            }
            return returnStatus;
        }

        /// <summary>
        /// 现浇楼板：在所选标高上建其楼板类型和楼板，各在其事务中（选标高窗口之后、逐块预制板之前）
        /// </summary>
        private void CreateCastInPlaceFloors(ExportFloorModel columnInfo)
        {
            // Types are committed in their own transaction before the floors are created, so the
            // duplicated types already exist when CreateFloor looks them up by name.
            List<FloorType> floortypes = new List<FloorType>();
            using (Transaction floorTypeTransaction = new Transaction(ActiveDocument, "创建楼板类型"))
            {
                floorTypeTransaction.Start();

                floortypes = CreateFloorTypes(ActiveDocument, columnInfo);
                floorTypeTransaction.Commit();
            }
            using (Transaction floorTransaction = new Transaction(ActiveDocument, "创建楼板"))
            {
                floorTransaction.Start();

                // The level is resolved again from the integer id stored in viewModel, and every
                // cast-in-place floor is placed on it.
                Level selectedLevel = ActiveDocument.GetElement(new ElementId(viewModel.SelectedLevelId)) as Level;
                

                CreateFloor(ActiveDocument, columnInfo, selectedLevel, floortypes);

                floorTransaction.Commit();
            }
        }

        /// <summary>
        /// 将叠合板模型数据 转换为叠合板族，载入到项目中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressBarUI_ContentRendered(object sender, EventArgs e)
        {
            // Runs once the progress window has rendered. It builds the precast slabs one at a
            // time and reports progress after each. Any sender that is not a ProgressStatusUI is
            // treated as an error.
            var progressBar = sender as ProgressStatusUI;
            if (progressBar == null) throw new Exception("Error trying to create progress bar window");



            // Example: with 3 precast shapes, after the second one the percentage is 2 / 3 * 100 =
            // 66.7 before GetInt converts it. With zero shapes the loop is skipped and
            // JobCompleted is still called.
            var totalProcess = slabInfo.ShapeModels.Count();
            for (var i = 0; i < totalProcess; i++)
            {
                #region MyRegion
                var shapeModel = slabInfo.ShapeModels[i];
                CreateSingleSlab(shapeModel, viewModel);
                var currentCount = (double)(i + 1);
                var progressPercentage = (currentCount / totalProcess * 100).GetInt();

                progressBar.UpdateStatus(string.Format("总数: {0}, 当前完成数量: {1}", totalProcess, currentCount), progressPercentage);

                #endregion
                // Cancellation is checked only after a slab is complete, so the slab in progress
                // always finishes, and slabs already placed stay in the group.
                if (progressBar.ProcessCancelled)
                {

                    break;
                }

            }
            progressBar.JobCompleted();
        }

        /// <summary>
        /// Builds one precast slab as a new generic-model family and places it in the project.
        /// Steps: derive modelling parameters from the shape, draw the extrusion and its children
        /// inside the family document, set the electrical-box levels, then load the family and
        /// place an instance on the selected level.
        /// </summary>
        private void CreateSingleSlab(FloorShapeModel shapeModel, LevelViewModel viewModel)
        {
            // The template is looked up under FamilyPath joined directly with RevitVersion. If no
            // document comes back, the shape is skipped without any error.
            var pcSlabDoc = CommandData.Application.Application.NewFamilyDocument(Path.Combine(FamilyPath + RevitVersion, "公制常规模型.rft"));
            if (pcSlabDoc is null) return;

            #region 参数信息转换
            // Filled by GetSlabProfile with the lower-left corner of the shape's bounding box in
            // millimetres. It later becomes the insertion point of the placed instance.
            Point2i floorOrign;
            var floor = shapeModel.OriginModel;
            RebarDirection forceDirection = shapeModel.OriginModel.IsXOfForceDirection ? RebarDirection.X : RebarDirection.Y;
            // These defaults apply when the shape has no trusses: width W80, height 80, spacing
            // 600, top bar D12, direction X. Each value is overwritten only when the first truss
            // gives one.
            var trussWidthType = TrussWidthOption.W80;
            var trussHeight = 80;
            var trussSpacing = 600;
            TrussTopRebarDiameterType trussTolDiameterType = TrussTopRebarDiameterType.D12;
            var thrussDir = RebarDirection.X;
            if (shapeModel.Trusses.Any())
            {
                var firstTruss = shapeModel.Trusses.First();
                // Only a width of exactly 100 selects W100; every other width keeps W80.
                if (firstTruss.Width == 100)
                {
                    trussWidthType = TrussWidthOption.W100;
                }
                trussHeight = firstTruss.Heigh;
                // Spacing is measured only when there are more than two trusses; with one or two
                // it stays 600. Sorting by the centre dotted with the truss's vertical normal
                // lines the trusses up across the slab. GetDisFromOrderedPoints then returns the
                // largest gap between neighbours, for example 600 for centres projected at 300,
                // 900 and 1500.
                if (shapeModel.Trusses.Count > 2)
                {
                    var orderedList = shapeModel.Trusses.OrderBy(t =>
                    TransToXYZ(t.GetCenter()).DotProduct(TransToXYZ(t.GetVerticalNormal())))
                    .Select(x => x.GetCenter()).ToList();
                    trussSpacing = GetDisFromOrderedPoints(orderedList);
                }

                // A top diameter of 8 selects D8 and 10 selects D10; any other value keeps D12.
                if (firstTruss.TopDiameter == 8)
                {
                    trussTolDiameterType = TrussTopRebarDiameterType.D8;
                }
                if (firstTruss.TopDiameter == 10)
                {
                    trussTolDiameterType = TrussTopRebarDiameterType.D10;
                }
                // A first truss whose Y extent exceeds 100 mm is treated as running along Y. For
                // example, a truss from (0,0) to (0,2400) has an extent of 2400, which gives
                // direction Y.
                var bGridX = Math.Abs(firstTruss.End.Y - firstTruss.Start.Y) > 100;
                if (bGridX)
                {
                    thrussDir = RebarDirection.Y;
                }
            }

            // This parameter set is attached to the main extrusion by SetData below. Concrete
            // grade and the extend modes are fixed values, and each bend-hook flag is true when
            // the matching hook angle is not zero.
            var modelingInfo = new FloorModelingModel
            {
                ForceDirection = forceDirection,
                FloorThickness = shapeModel.OriginModel.PcThick,
                FloorProtectThickness = slabInfo.ProtectLayerThick,
                SlabConcreteGrade = PCB.FloorModeling.ConcreteGrade.C30,
                TrussWidthType = trussWidthType,
                TrussHeight = trussHeight,
                TrussSpacing = trussSpacing,
                TopRebarDiameterType = trussTolDiameterType,
                ThrussDiretion = thrussDir,

                #region X贯通筋
                Diameter_X = floor.RebarDiatemerInX,
                Spacing_X = floor.RebarSpacingInX,
                FirstSideSpacing_X = floor.xToEdge,
                SteelBarExtendMode_X = SteelBarExtendModeOptions_X.Both,
                LeftExtendLength = floor.LeftHook.Length,
                LeftBendHook = floor.LeftHook.Angle != 0,
                RightExtendLengt = floor.RightHook.Length,
                RightBendHook = floor.RightHook.Angle != 0,
                #endregion

                #region Y贯通筋
                Diameter_Y = floor.RebarDiatemerInY,
                Spacing_Y = floor.RebarSpacingInY,
                FirstSideSpacing_Y = floor.yToEdge,
                SteelBarExtendMode_Y = SteelBarExtendModeOptions_Y.Both,
                BottomExtendLength = floor.UpHook.Length,
                BottomBendHook = floor.UpHook.Angle != 0,
                TopExtendLength = floor.DownHook.Length,
                TopBendHook = floor.DownHook.Angle != 0
                #endregion


            };

            // This record collects everything built for the slab: profile lines, rebars, trusses,
            // openings and boxes. It is finally attached to the loaded family at the end of this
            // method.
            var outModel = new PCSlab
            {
                ConcreteGrade = solraLor.XB.DB.ConcreteGrade.C25,
                Thickness = shapeModel.OriginModel.PcThick,
                SeismicRating = SeismicRating.SeismicGrade2,
                ProtectiveLayerThickness = slabInfo.ProtectLayerThick,
                Profiles = new List<Line>(),
                LeftRebarExtendLength = modelingInfo.LeftExtendLength,
                RightRebarExtendLength = modelingInfo.RightExtendLengt,
                TopRebarExtendLength = modelingInfo.TopExtendLength,
                BottomRebarExtendLength = modelingInfo.BottomExtendLength
            };
            // Stays empty unless the shape has electrical boxes, which also decides whether the
            // level-setting transaction below runs.
            var createElems = new List<FamilyInstance>();
            #endregion
            #region 写外模型轮廓线
            using (var pcSlabTransaction = new Transaction(pcSlabDoc, "创建叠合板族实例"))
            {
                pcSlabTransaction.Start();



                // The extrusion is the shape's bounding rectangle drawn from the family origin.
                // xlen and ylen are in millimetres, and any corner notches are cut later by
                // CutChip.
                var shape = GetSlabProfile(shapeModel.FloorShape, out floorOrign, out int xlen, out int ylen);
                var extrusion = CreateExtrusion(pcSlabDoc, shape, shapeModel);
                // A null extrusion stops the method here, so nothing is loaded or placed for this
                // shape.
                if (extrusion == null) return;
                // Length and Width must be set before CreateRebars and CutChip run, because the
                // hook tests and the corner offsets read them.
                outModel.Length = xlen;
                outModel.Width = ylen;
                modelingInfo.FloorLength = xlen;
                modelingInfo.FloorWidth = ylen;
                // Attaches the modelling parameters to the main extrusion under the main-extrusion
                // resource key.
                extrusion.SetData(Resources.PCBMainExtrusion, "MianExtrusion", modelingInfo);

                var geometryFaceList = PcbFloorUitils.GetFaces(extrusion).ToList();

                // The line edges of the face whose normal is -Z describe the slab's rectangle in
                // family coordinates, and CutChip uses them to place the corner voids.
                var bottomFace = GeometryUtils.GetFace(geometryFaceList, -XYZ.BasisZ);
                var cutChipLines = GeometryUtils.GetFaceEdges(bottomFace).Where(a => a is Line).Cast<Line>().ToList();

                #region 测试开洞记录
                // Collects every straight edge of every face into Profiles. An edge is skipped
                // when an already collected line passes within 0.01 ft of its midpoint, so shared
                // or collinear edges are stored once.
                foreach (var item in geometryFaceList)
                {
                    var itemCurs = GeometryUtils.GetFaceEdges(item);
                    var itemLines = itemCurs.Where(a => a is Line).Cast<Line>().ToList();
                    foreach (var lineitem in itemLines)
                    {
                        var medPoint = lineitem.CenterPoint();
                        var isHaveSameLine = outModel.Profiles.Where(a => a != null && a.Distance(medPoint) < 0.01).Any();
                        if (!isHaveSameLine)
                        {
                            outModel.Profiles.Add(lineitem);
                        }
                    }
                }
                #endregion

                // upFace uses the -Z normal and hosts the truss rebars; downFace uses +Z and hosts
                // the electrical boxes.
                var upFace = GeometryUtils.GetFace(geometryFaceList, -XYZ.BasisZ);
                var downFace = GeometryUtils.GetFace(geometryFaceList, XYZ.BasisZ);
                // Each child family is fetched by name from the same FamilyPath plus RevitVersion
                // folder that supplied the template.
                var bottomRebarFamily = FamilyTools.GetFamily(pcSlabDoc, "叠合板底筋钢筋族", $"{FamilyPath + RevitVersion}");
                var trussRebarFamily = FamilyTools.GetFamily(pcSlabDoc, "参数化桁架筋", $"{FamilyPath + RevitVersion}");
                var electricalBoxFamily = FamilyTools.GetFamily(pcSlabDoc, "86Box", $"{FamilyPath + RevitVersion}");

                #region 构件追加
                #region 钢筋构件布置
                // Bottom rebars are placed before the corner cuts, and the cuts then combine with
                // the main extrusion. All of these additions share the one family transaction.
                CreateRebars(bottomRebarFamily, shapeModel, outModel, slabInfo.ProtectLayerThick);

                #endregion
                #region 桁架筋布置
                CreateTrussRebars(trussRebarFamily, shapeModel, outModel, slabInfo.ProtectLayerThick, upFace);

                #endregion

                #region 开洞
                // Corner offsets are measured from outModel's Length and Width, which were set a
                // few lines earlier.
                CutChip(pcSlabDoc, outModel, cutChipLines, extrusion, shapeModel.FloorShape);
                #endregion

                #region 电气布置 86盒

                if (shapeModel.ElectricalBoxes.Any()){

                    // putBox returns the placed instances so that their schedule level can be set
                    // once the family transaction has committed.
                    createElems = putBox(electricalBoxFamily, outModel, shapeModel, downFace);
                }
                
                #endregion
                #endregion

                pcSlabTransaction.Commit();
            }
            #endregion

            #region 设置创建的电气构件的 标高
            // Searches the family document for its reference level by name. Box levels are set
            // only when that level exists and at least one box was placed.
            var collectorLevel = new FilteredElementCollector(pcSlabDoc);
            var levelVarInFamily = collectorLevel.OfClass(typeof(Level)).Cast<Level>().ToList();
            var firstLevel = levelVarInFamily.Where(a => a.Name == "参照标高").FirstOrDefault();
            if (firstLevel != null && createElems.Any())
            {
                using (var transaction = new Transaction(pcSlabDoc, "设置86线盒标高"))
                {
                    transaction.Start();

                    foreach (var elem in createElems)
                    {

                        // Each box's schedule-level parameter is pointed at the family's reference
                        // level. Regenerate then updates the document before the commit.
                        elem.LookupParameter("明细表标高").Set(firstLevel.Id);

                    }
                    pcSlabDoc.Regenerate();
                    transaction.Commit();
                }

            }
            #endregion

            #region 导入项目、创建板实例
            // Loads the built family into the project. The family document is then closed without
            // saving, so it exists only long enough to be loaded.
            var newFamily = pcSlabDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
            pcSlabDoc.Close(false);
            using (var instanceTransaction = new Transaction(ActiveDocument, "创建叠合板族实例"))
            {
                instanceTransaction.Start();
                var selectedLevel = ActiveDocument.GetElement(new ElementId(viewModel.SelectedLevelId)) as Level;
                // The bounding-box origin from GetSlabProfile is converted from millimetres to
                // feet. Z stays 0 here, and the vertical offset is applied by
                // CreateNewFamilyInstance.
                var instanceLocation = new XYZ(floorOrign.X.MmToFeet(), floorOrign.Y.MmToFeet(), 0);
                CreateNewFamilyInstance(newFamily, shapeModel.OriginModel, selectedLevel, instanceLocation);
                // The full slab record, including rebars, trusses, openings and boxes, is stored
                // on the loaded family under the external resource key.
                newFamily.SetData(Resources.ExternalGuid, "pcFloorData", outModel);
                instanceTransaction.Commit();
            }
            #endregion
        }
        /// <summary>
        /// Places one box instance per electrical box on topFace, using a duplicate of the box
        /// family's first type with its slab-thickness parameter set. Each box is also recorded in
        /// pcSlab.
        /// </summary>
        List<FamilyInstance> putBox(Family family, PCSlab pcSlab, FloorShapeModel shapeModel, PlanarFace topFace)
        {
            var familyDoc = family.Document;
            var shapeModels = new List<FamilyInstance>();

            var familySymbles = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var btnFamilyType = familySymbles.First();
            if (btnFamilyType is null) return shapeModels;


            // Every box in this slab shares the duplicated type; it is activated before any
            // instance uses it.
            btnFamilyType = btnFamilyType.Duplicate(@"楼板86线盒") as FamilySymbol;
            btnFamilyType.LookupParameter("楼板厚度").Set(pcSlab.Thickness.MmToFeet());
            if (!btnFamilyType.IsActive)
            {
                btnFamilyType.Activate();
            }
            foreach (var item in shapeModel.ElectricalBoxes)
            {
                // Box coordinates are snapped to a 20 mm grid. For example, X = 1234 gives 61.7,
                // which GetInt turns into an integer that is multiplied back by 20 to a nearby
                // multiple of 20.
                int xNumber = GetModule(item.X, 20);
                int yNumber = GetModule(item.Y, 20);
                var pts = new XYZ(xNumber.MmToFeet(), yNumber.MmToFeet(), 0);
                var newFamilyInstance = familyDoc.FamilyCreate.NewFamilyInstance(topFace, pts,
                   XYZ.Zero, btnFamilyType);
                shapeModels.Add(newFamilyInstance);
                // Left and Bottom keep the snapped millimetre values, while Location holds the
                // same point in feet.
                var btnInstance = new solraLor.XB.DB.ElectricalBox
                {
                    ID = $"{newFamilyInstance.Id}",
                    Name = "86线盒",
                    Left = xNumber,
                    Bottom = yNumber,
                    Location = new DbXYZ(pts.X, pts.Y, pts.Z)
                };
                pcSlab.ElectricalBoxs.Add(btnInstance);
            }
            return shapeModels;
        }

        /// <summary>
        /// Rounds number to a multiple of module by dividing, converting with GetInt and
        /// multiplying back. A zero module returns the number unchanged instead of dividing by
        /// zero.
        /// </summary>
        private int GetModule(int number, int module)
        {
            if (module == 0) return number;
            return (number / (double)module).GetInt() * module;
        }
        /// <summary>
        /// Returns the largest distance between consecutive points. Max throws on an empty list, so
        /// at least two points are needed; the only caller passes more than two.
        /// </summary>
        private int GetDisFromOrderedPoints(List<Point2i> orderedPts)
        {
            var dises = new List<int>();
            for (var i = 0; i < orderedPts.Count - 1; i++)
            {
                var currentPt = orderedPts[i];
                var nextPt = orderedPts[i + 1];
                var dis = currentPt.GetDisTo(nextPt).GetInt();
                dises.Add(dis);
            }
            return dises.Max();
        }
        /// <summary>
        /// Keeps millimetre values without converting to feet; it is used only to sort trusses,
        /// where the units do not change the order.
        /// </summary>
        private XYZ TransToXYZ(Point2i pt) => new XYZ(pt.X, pt.Y, 0);
        /// <summary>
        /// Places one bottom-rebar family instance per straight rebar and records each one in
        /// pcSlab.Rebars. The rebar's height inside the slab depends on the force direction and on
        /// its diameter.
        /// </summary>
        private void CreateRebars(Family family, FloorShapeModel shapeModel, PCSlab pcSlab, int ProtectiveLayerThickness)
        {
            var familyDoc = family.Document;
            var floorFamilySymbles = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // Reuses the named material if the family already has it. Otherwise the first material
            // is duplicated and given a fixed colour, which assumes the family contains at least
            // one material.
            var bottomRebarMaterial = materials.Where(a => a.Name == "BottomRebarMaterial").FirstOrDefault();

            if (bottomRebarMaterial == null)
            {
                bottomRebarMaterial = materials.First().Duplicate("BottomRebarMaterial");
                var color = new Color(127, 223, 255);
                bottomRebarMaterial.Color = color;
                bottomRebarMaterial.SurfacePatternColor = color;
                bottomRebarMaterial.CutPatternColor = color;
            }

            var xdir = XYZ.BasisX;
            var ydir = XYZ.BasisY;
            // Every bar uses the first symbol of the rebar family, which must be active before
            // instances are created.
            var floorFamilyType = floorFamilySymbles.First();
            {
                if (!floorFamilyType.IsActive)
                {
                    floorFamilyType.Activate();
                }
            }

            // With force direction X, the X bars sit lowest and the Y bars above them, and
            // rebarDir is -1. Example: protect 15, X diameter 10, Y diameter 8 gives X depth 15 +
            // 5 = 20 and Y depth 15 + 10 + 4 = 29. With force direction Y the layers swap: Y depth
            // 19, X depth 15 + 5 + 8 = 28, and rebarDir is 1.
            var rebarDir = -1;
            var xRoadbedDeepth = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX / 2;//x向钢筋放置于最下层
            var yRoadbedDeepth = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY / 2;//y向钢筋放置于中间层
            if (!(shapeModel.OriginModel.IsXOfForceDirection))
            {
                rebarDir = 1;
                xRoadbedDeepth = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX / 2 + shapeModel.OriginModel.RebarDiatemerInY;
                yRoadbedDeepth = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY / 2;
            }
            // With no straight rebars the method ends after the material and the type are
            // prepared.
            if (shapeModel.straightRebars.Count == 0) return;
            // A bar gets an end hook only when that end reaches more than 150 mm past the slab
            // edge.
            var hookLength = 150;

            #region 钢筋创建

            foreach (var rebarModel in shapeModel.straightRebars)
            {
                
                double rebarStartX = rebarModel.Start.X.MmToFeet();
                double rebarStartY = rebarModel.Start.Y.MmToFeet();
                double rebarEndX = rebarModel.End.X.MmToFeet();
                double rebarEndY = rebarModel.End.Y.MmToFeet();
                // These minimum and maximum values stay in millimetres for the hook tests below,
                // which compare them with the slab size.
                var minRebarX = Math.Min(rebarModel.Start.X, rebarModel.End.X);
                var maxRebarX = Math.Max(rebarModel.Start.X, rebarModel.End.X);
                var minRebarY = Math.Min(rebarModel.Start.Y, rebarModel.End.Y);
                var maxRebarY = Math.Max(rebarModel.Start.Y, rebarModel.End.Y);
                var rebarStartPonit = new XYZ(rebarStartX, rebarStartY, 0);
                var rebarEndPoint = new XYZ(rebarEndX, rebarEndY, 0);

                #region X向钢筋
                // A bar counts as an X bar only if its unit direction has |X| > 0.99. Every other
                // bar, including diagonals, takes the Y branch.
                if (Math.Abs((rebarEndPoint - rebarStartPonit).Normalize().X) > 0.99)
                {
                    // X bars are turned to run toward +X, so the left parameters always describe
                    // the low-X end.
                    if (rebarEndPoint.X < rebarStartPonit.X)
                    {
                        var swapPoint = rebarStartPonit;
                        rebarStartPonit = rebarEndPoint;
                        rebarEndPoint = swapPoint;
                    }
                    // Shifts the bar by half the difference between its diameter and the nominal X
                    // diameter. Example with force direction X: depth 20, bar 12, nominal 10 gives
                    // 20 + (-1) * 2 / 2 = 19 mm.
                    var rebarzOffset = xRoadbedDeepth + rebarDir * (rebarModel.Diameter - shapeModel.OriginModel.RebarDiatemerInX) / 2;
                    rebarStartPonit = rebarStartPonit.Add(XYZ.BasisZ * rebarzOffset.MmToFeet());
                    rebarEndPoint = rebarEndPoint.Add(XYZ.BasisZ * rebarzOffset.MmToFeet());
                    var newLine = Line.CreateBound(rebarStartPonit, rebarEndPoint);
                    // The instance is placed at the bar's midpoint, and half the length goes to
                    // each side.
                    var leftLength = newLine.Length / 2;
                    var rightLength = newLine.Length / 2;
                    var midx = LineUtils.GetCurveCenter(newLine);
                    var leftAngle = 0;
                    var rightAngle = 0;
                    var leftHook = 0;
                    var rightHook = 0;

                    // A left hook needs a configured left angle and a bar start more than 150 mm
                    // left of the slab. For example, minimum X of -200 hooks, while -100 does not.
                    if (shapeModel.OriginModel.LeftHook.Angle > 0 && minRebarX < -hookLength)
                    {
                        leftHook = 1;
                        leftAngle = shapeModel.OriginModel.LeftHook.Angle;

                    }

                    // A right hook needs a configured right angle and a bar end beyond Length +
                    // 150. For a slab 3000 long, that means a maximum X above 3150.
                    if (shapeModel.OriginModel.RightHook.Angle > 0 && maxRebarX > pcSlab.Length + hookLength)
                    {
                        rightAngle = shapeModel.OriginModel.RightHook.Angle;
                        rightHook = 1;
                    }

                    var rebar = familyDoc.FamilyCreate.NewFamilyInstance(midx, floorFamilyType, newLine.Direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    rebar.LookupParameter("钢筋半径").Set(rebarModel.Diameter.MmToFeet() / 2);
                    rebar.LookupParameter("左侧长度").Set(leftLength);
                    rebar.LookupParameter("右侧长度").Set(rightLength);
                    rebar.LookupParameter("左侧弯钩").Set(leftHook);
                    rebar.LookupParameter("右侧弯钩").Set(rightHook);
                    rebar.LookupParameter("材质").Set(bottomRebarMaterial.Id);
                    // The instance's own element id is stored on it as its rebar data string,
                    // which matches the ID in the record below.
                    rebar.SetData(Resources.RebarGuid, "RebarData", rebar.Id.IntegerValue.ToString());

                    // Stored hooks use a fixed length of 40 and radius of 16; the angle stays 0
                    // when the bar gets no hook.
                    var leftDer = new solraLor.XB.DB.Hook
                    {
                        Angle = leftAngle,
                        Length = 40,
                        Radius = 16
                    };
                    var rightDer = new solraLor.XB.DB.Hook
                    {
                        Angle = rightAngle,
                        Length = 40,
                        Radius = 16
                    };
                    var rebarModel1 = new solraLor.XB.DB.StraightRebar
                    {
                        Diameter = rebarModel.Diameter,
                        ID = rebar.Id.IntegerValue.ToString(),
                        Length = newLine.Length.FeetToMm(2),
                        Name = "X方向钢筋",
                        RebarType = solraLor.XB.DB.RebarType.BottomRebar,
                        Center = midx,
                        Normal = xdir,
                        StartHook = leftDer,
                        EndHook = rightDer

                    };
                    pcSlab.Rebars.Add(rebarModel1);
                    // Skips the Y-bar branch below, so each bar is placed exactly once.
                    continue;
                }
                #endregion
                #region Y向钢筋
                // The diameter difference has the opposite sign to the X case, so for the same
                // rebarDir an oversized Y bar shifts the other way.
                var yrebarZOffset = yRoadbedDeepth + rebarDir * (shapeModel.OriginModel.RebarDiatemerInY - rebarModel.Diameter) / 2;

                rebarStartPonit = rebarStartPonit.Add(XYZ.BasisZ * yrebarZOffset.MmToFeet());
                rebarEndPoint = rebarEndPoint.Add(XYZ.BasisZ * yrebarZOffset.MmToFeet());
                var newLine1 = Line.CreateBound(rebarStartPonit, rebarEndPoint);
                var leftLength1 = newLine1.Length / 2;
                var rightLength1 = newLine1.Length / 2;
                var midx1 = LineUtils.GetCurveCenter(newLine1);
                var leftAngle1 = 0;
                var rightAngle1 = 0;
                var leftHook1 = 0;
                var rightHook1 = 0;

                // For Y bars, DownHook is tested against the low-Y end beyond -150 and UpHook
                // against the high-Y end beyond Width + 150.
                if (shapeModel.OriginModel.DownHook.Angle > 0 && minRebarY < -hookLength)
                {


                    leftHook1 = 1;
                    leftAngle1 = shapeModel.OriginModel.DownHook.Angle;
                }
                if (shapeModel.OriginModel.UpHook.Angle > 0 && maxRebarY > pcSlab.Width + hookLength)
                {

                    rightAngle1 = shapeModel.OriginModel.UpHook.Angle;
                    rightHook1 = 1;

                }

                var rebar1 = familyDoc.FamilyCreate.NewFamilyInstance(midx1, floorFamilyType, newLine1.Direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                rebar1.LookupParameter("钢筋半径").Set(rebarModel.Diameter.MmToFeet() / 2);
                rebar1.LookupParameter("左侧长度").Set(leftLength1);
                rebar1.LookupParameter("右侧长度").Set(rightLength1);
                rebar1.LookupParameter("左侧弯钩").Set(leftHook1);
                rebar1.LookupParameter("右侧弯钩").Set(rightHook1);
                rebar1.LookupParameter("材质").Set(bottomRebarMaterial.Id);
                rebar1.SetData(Resources.RebarGuid, "RebarData", rebar1.Id.IntegerValue.ToString());

                var leftDer1 = new solraLor.XB.DB.Hook
                {
                    Angle = leftAngle1,
                    Length = 40,
                    Radius = 16
                };
                var rightDer1 = new solraLor.XB.DB.Hook
                {
                    Angle = rightAngle1,
                    Length = 40,
                    Radius = 16
                };
                var rebarModel2 = new solraLor.XB.DB.StraightRebar
                {
                    Diameter = rebarModel.Diameter,
                    ID = rebar1.Id.IntegerValue.ToString(),
                    Length = newLine1.Length.FeetToMm(2),
                    Name = "Y方向钢筋",
                    RebarType = solraLor.XB.DB.RebarType.BottomRebar,
                    Center = midx1,
                    Normal = ydir,
                    StartHook = leftDer1,
                    EndHook = rightDer1
                };
                pcSlab.Rebars.Add(rebarModel2);
                #endregion
            }

            #endregion
        }

        /// <summary>
        /// Places one truss rebar per truss line, hosted on the given face with a shared vertical
        /// offset. Every truss takes its sizes from the first truss, and each one is recorded in
        /// pcSlab.TrussRebars.
        /// </summary>
        private void CreateTrussRebars(Family family, FloorShapeModel shapeModel, PCSlab pcSlab, int ProtectiveLayerThickness, PlanarFace bottomFace)
        {
            var familyDoc = family.Document;
            List<FamilySymbol> familySymbles = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var trussFamilyType = familySymbles.First();
            if (!trussFamilyType.IsActive)
            {
                trussFamilyType.Activate();
            }


            var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var trussRebarMaterial = materials.Where(a => a.Name == "TrussRebarMaterial").FirstOrDefault();

            if (trussRebarMaterial == null)
            {
                trussRebarMaterial = materials.First().Duplicate("TrussRebarMaterial");
                var color = new Color(128, 64, 64);
                trussRebarMaterial.Color = color;
                trussRebarMaterial.SurfacePatternColor = color;
                trussRebarMaterial.CutPatternColor = color;
            }

            var lines = new List<Line>();
            // With no trusses the method returns after the type and material setup, so nothing is
            // added to pcSlab.
            if (shapeModel.Trusses.Count == 0) return;
            var oneTrussRebar = shapeModel.Trusses.First();
            var isXOfForceDirection = shapeModel.OriginModel.IsXOfForceDirection;
            // Any X difference in the first truss counts as running along X. The offset cases
            // below branch on this result, on the force direction and on IsConvinentToBuild.
            var isGridXOFTrussRebars = Math.Abs(oneTrussRebar.End.X - oneTrussRebar.Start.X) > 0;
            var isConvinentToBuild = oneTrussRebar.IsConvinentToBuild;
            // Example with protect 15, X diameter 10 and Y diameter 8, force direction X and
            // trusses along X: 15 + 18 = 33 when convenient, otherwise 15 + 10 - 6 = 19. Trusses
            // along Y give 15 + 10 = 25.
            var trussZOffset = 0;
            var protectzDisScale = 6;
            if (isXOfForceDirection)
            {
                if (isGridXOFTrussRebars)
                {
                    if (isConvinentToBuild)
                    {
                        trussZOffset = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY);
                    }
                    else
                    {
                        trussZOffset = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX - protectzDisScale);
                    }
                }
                else
                {
                    trussZOffset = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX;
                }

            }
            else
            {
                if (isGridXOFTrussRebars)
                {
                    trussZOffset = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY;
                }
                else
                {
                    if (isConvinentToBuild)
                    {
                        trussZOffset = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInY + shapeModel.OriginModel.RebarDiatemerInX);
                    }
                    else
                    {
                        trussZOffset = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY - protectzDisScale;
                    }

                }
            }



            // Truss end points are converted from millimetres to feet in family coordinates, with
            // Z set to 0.
            foreach (var rebar in shapeModel.Trusses)
            {
                var startPoint = new XYZ(rebar.Start.X.MmToFeet(), rebar.Start.Y.MmToFeet(), 0);
                var endPoint = new XYZ(rebar.End.X.MmToFeet(), rebar.End.Y.MmToFeet(), 0);
                lines.Add(Line.CreateBound(startPoint, endPoint));
            }


            #region 计算钢筋层结
            // These values of 6 are halved when set as radius parameters, giving 3 mm. The record
            // below stores the unhalved 6 as its bottom and oblique diameters.
            var bottomRebarRadius = 6; //mm
            var topRebarRadius = 6; //mm
            var ObliqueRebarRadius = 6; //mm
            #endregion

            foreach (var line in lines)
            {

                // Creates a face-hosted instance along the line on bottomFace's reference.
                var rebars = familyDoc.FamilyCreate.NewFamilyInstance(bottomFace.Reference, line, trussFamilyType);
                // Families may name the offset parameter either way, so the second name is tried
                // when the first is missing.
                var oFSetPara = rebars.LookupParameter("偏移量");
                if (oFSetPara == null)
                {
                    oFSetPara = rebars.LookupParameter("偏移");
                }
                oFSetPara.Set(trussZOffset.MmToFeet());
                rebars.LookupParameter("面筋半径").Set((oneTrussRebar.TopDiameter / 2d).MmToFeet());
                rebars.LookupParameter("底筋半径").Set((bottomRebarRadius / 2d).MmToFeet());
                rebars.LookupParameter("侧筋半径").Set((ObliqueRebarRadius / 2d).MmToFeet());
                rebars.LookupParameter("桁架筋总宽").Set((oneTrussRebar.Width).MmToFeet());
                rebars.LookupParameter("桁架筋总高").Set((oneTrussRebar.Heigh).MmToFeet());

                rebars.LookupParameter("材质").Set(trussRebarMaterial.Id);


                rebars.SetData(Resources.RebarGuid,"RebarData", rebars.Id.IntegerValue.ToString());
                // A line whose direction has |X| above 0.99 is recorded with an X normal; every
                // other line gets Y.
                var rebarNormal = Math.Abs(line.Direction.X) > 0.99 ? XYZ.BasisX : XYZ.BasisY;
                // Wave length is fixed at 200, and Offset keeps the millimetre value used for the
                // instance parameter.
                var rebarModel = new solraLor.XB.DB.TrussRebar()
                {
                    ID = $"{rebars.Id}",
                    Name = "桁架筋",
                    Length = line.Length.FeetToMm(2),
                    Normal = rebarNormal,
                    Center = line.CenterPoint(),

                    BottomDiameter = bottomRebarRadius,
                    TopDiameter = oneTrussRebar.TopDiameter,
                    Height = oneTrussRebar.Heigh,
                    Width = oneTrussRebar.Width,
                    ObliqueDiameter = ObliqueRebarRadius,
                    WaveLength = 200,
                    Offset = trussZOffset
                };
                pcSlab.TrussRebars.Add(rebarModel);
            }

        }

        



        /// <summary>
        /// Renames the loaded family and its first type, then places that type on the level and
        /// sets its offset. The name is the floor model's Id, or a timestamp when the Id is null or
        /// empty.
        /// </summary>
        private void CreateNewFamilyInstance(Family family, FloorModel FloorModel, Level selectedLevel, XYZ position)
        {
            var familySymbles = family.GetFamilySymbolIds().Select(a => ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
            var floorFamilyType = familySymbles.First();
            string timepara = DateTime.Now.ToString("yyyyMMddhhmmss");
            string para = FloorModel.Id;
            try
            {
                if (!string.IsNullOrEmpty(para))
                {
                    family.Name = para;
                    floorFamilyType.Name = para;
                }
                else
                {
                    family.Name = timepara ?? "";
                    floorFamilyType.Name = timepara ?? "";
                }
            }
            catch
            {
                TaskDialog.Show("示例公司", "输入的楼板名称已存在，无法命名");
            }
            

            if (!floorFamilyType.IsActive)
            {
                floorFamilyType.Activate();
            }

            // Placed as a non-structural instance at the given point on the selected level.
            var floorInstance = ActiveDocument.Create.NewFamilyInstance(position,
                floorFamilyType, selectedLevel, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            var OffsetPara = floorInstance.LookupParameter("偏移量");
            if (OffsetPara == null)
            {
                OffsetPara = floorInstance.LookupParameter("偏移");
            }
            // Lowers the instance by the floor thickness so the slab top lands at TopLevel. For
            // example, TopLevel 3000 and thickness 130 give an offset of 2870 mm.
            OffsetPara.Set((FloorModel.TopLevel - FloorModel.FloorThick).MmToFeet());


        }
        /// <summary>
        /// Creates one floor per cast-in-place shape on the given level, using the type that
        /// matches its thickness and PC flag. The height offset parameter is set from TopLevel
        /// whenever the floor has that parameter.
        /// </summary>
        private void CreateFloor(Document doc, ExportFloorModel floorInfo,
            Level level, List<FloorType> floortypes)
        {
            var downDir = XYZ.BasisZ;
            foreach (var unitInfo in floorInfo.ShapeModels)
            {
                var profile = GetProfile(unitInfo.FloorShape);
                var floortype = GetFloorType(floortypes, unitInfo.OriginModel);

                // The profile is the shape's closed polygon. The structural flag is true, and the
                // normal passed is +Z.
                var floor = doc.Create.NewFloor(profile, floortype, level, true, downDir);
                var offset = floor.LookupParameter("自标高的高度偏移");
                if (offset != null)
                {
                    offset.Set((unitInfo.OriginModel.TopLevel).MmToFeet());

                }
            }
        }

        //材质
        private Material GetMaterial(Document doc)
        {
            string materialName = "FloorMaterial";
            var materials = new FilteredElementCollector(doc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var floormateral = materials.Where(a => a.Name == materialName).FirstOrDefault();
            if (floormateral == null)
            {
                floormateral = materials.First().Duplicate(materialName);
                Color colorFloor = new Color(255, 127, 36);
                floormateral.Color = colorFloor;
                floormateral.SurfacePatternColor = colorFloor;
                floormateral.CutPatternColor = colorFloor;
                floormateral.UseRenderAppearanceForShading = false;
            }
            return floormateral;
        }

        /// <summary>
        /// 按照楼板厚度+建筑类型创建FloorType
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="columnInfo"></param>
        /// <returns></returns>
        private List<FloorType> CreateFloorTypes(Document doc, ExportFloorModel columnInfo)
        {
            #region 创建或者获取材质
            Material material = GetMaterial(doc);
            #endregion
            List<FloorType> floortypes = new List<FloorType>();
            //获取所有的楼板类型
            FilteredElementCollector collector = new FilteredElementCollector(doc);            
            floortypes = collector.OfClass(typeof(FloorType)).Cast<FloorType>().ToList();
            //获取第一个类型
            var firstFloorType = floortypes.First();

            if (firstFloorType == null)
            {
                MessageBox.Show("not found floor types", "error");
                return null;
            }

            #region 按照板厚、建筑类型分组，并创建对应的导入类型


            // Shapes are grouped by thickness and PC flag. Example: two 120 mm non-PC shapes form
            // one group, named FloorThick-120-Structural.
            var floorGroup = columnInfo.ShapeModels.GroupBy(x => new
            {
                厚度 = x.OriginModel.FloorThick,
                类型 = x.OriginModel.IsPC
            });

            //求取还未创建的楼板类型
            for (var i = 0; i < floorGroup.Count(); i++)
            {
                var item = floorGroup.ElementAt(i);
                var floorInfo = item.First();
                var typeName = GetTypeName(floorInfo.OriginModel);
                // An existing type with the same name is reused, so running the command again does
                // not create duplicates.
                if (floortypes.Any(x => x.Name.Equals(typeName)))
                {
                    continue;
                }
                var createType = firstFloorType.Duplicate(typeName);
                if (createType is null)
                {
                    continue;
                }
                var floor_type = createType as FloorType;
                var compoundStructure = floor_type.GetCompoundStructure();
                var listLayers = compoundStructure.GetLayers();
                // Only the first compound layer is changed: it gets the floor material, and its
                // width is set to the full floor thickness.
                listLayers[0].MaterialId = material.Id;
                compoundStructure.SetLayers(listLayers);
                compoundStructure.SetLayerWidth(0, floorInfo.OriginModel.FloorThick.MmToFeet());
                floor_type.SetCompoundStructure(compoundStructure);
                // Added to the returned list so that GetFloorType can find it by name.
                floortypes.Add(floor_type);
            }

            return floortypes;
            #endregion
        }

        /// <summary>
        /// The type name is built from thickness and PC flag, and the same name is used when
        /// creating types and when looking them up.
        /// </summary>
        private string GetTypeName(FloorModel floor)
        {
            var typeTag = floor.IsPC ? "PC" : "Structural";
            return string.Format("FloorThick-{0}-{1}", floor.FloorThick, typeTag);
        }

        /// <summary>
        /// Converts the precast thickness from millimetres to feet and creates a solid extrusion
        /// from the profile.
        /// </summary>
        private Extrusion CreateExtrusion(
    Autodesk.Revit.DB.Document familyDoc, CurveArray profile, FloorShapeModel shapeModel)
        {
            var extrusion = CreateExtrusions(familyDoc, profile, shapeModel.OriginModel.PcThick.MmToFeet());
            return extrusion;
        }
        /// <summary>
        /// Extrudes the profile upward from a sketch plane through the origin with a +Z normal. The
        /// true argument makes it a solid.
        /// </summary>
        private Extrusion CreateExtrusions(
            Autodesk.Revit.DB.Document familyDoc, CurveArray curveArray, double thickness)
        {
            XYZ ApexDir = XYZ.BasisZ;
            SketchPlane sketch = FamilyTools.CreateSketchPlane(familyDoc, ApexDir, XYZ.Zero);
            var profile = new CurveArrArray();
            profile.Append(curveArray);
            Extrusion extrusion = familyDoc.FamilyCreate.NewExtrusion(true, profile, sketch, thickness);
            return extrusion;
        }
        /// <summary>
        /// Joins consecutive points into lines and closes the loop from the last point back to the
        /// first. Points are in millimetres and converted to feet.
        /// </summary>
        private CurveArray GetProfile(List<Point2i> shape)
        {
            CurveArray profile = new CurveArray();
            for (int i = 0; i < shape.Count; i++)
            {
                var startPt = new XYZ(shape[i].X.MmToFeet(), shape[i].Y.MmToFeet(), 0);
                if (i == shape.Count - 1)
                {
                    var firstPt = new XYZ(shape[0].X.MmToFeet(), shape[0].Y.MmToFeet(), 0);
                    profile.Append(Line.CreateBound(startPt, firstPt));
                    break;
                }
                var endPt = new XYZ(shape[i + 1].X.MmToFeet(), shape[i + 1].Y.MmToFeet(), 0);
                profile.Append(Line.CreateBound(startPt, endPt));
            }
            return profile;
        }

        /// <summary>
        /// Replaces the shape with its axis-aligned bounding rectangle at the origin. Example:
        /// corners (1000,2000) and (4000,3500) give xlen 3000, ylen 1500 and origin (1000,2000),
        /// drawn from (0,0) to (3000,1500) converted to feet.
        /// </summary>
        private CurveArray GetSlabProfile(List<Point2i> shape, out Point2i origin, out int xlen, out int ylen)
        {
            CurveArray profile = new CurveArray();
            var arrayList_x = shape.Select(t => t.X).OrderBy(t => t).ToList();
            var arrayList_y = shape.Select(t => t.Y).OrderBy(t => t).ToList();
            xlen = arrayList_x.Last() - arrayList_x.First();
            var lenx = xlen.MmToFeet();
            ylen = arrayList_y.Last() - arrayList_y.First();
            var leny = ylen.MmToFeet();
            origin = new Point2i(arrayList_x.First(), arrayList_y.First());
            List<Line> lines = new List<Line>();
            var ptBottomLeft = XYZ.Zero;
            var ptTopLeft = new XYZ(0, leny, 0);
            var ptTopRight = new XYZ(lenx, leny, 0);
            var ptBottomRight = new XYZ(lenx, 0, 0);
            var line1 = Line.CreateBound(ptBottomLeft, ptTopLeft);
            var line2 = Line.CreateBound(ptTopLeft, ptTopRight);
            var line3 = Line.CreateBound(ptTopRight, ptBottomRight);
            var line4 = Line.CreateBound(ptBottomRight, ptBottomLeft);
            lines.Add(line1);
            lines.Add(line2);
            lines.Add(line3);
            lines.Add(line4);
            foreach (var item in lines)
            {
                profile.Append(item);
            }
            return profile;
        }

        /// <summary>
        /// Turns each notch that GetFloorCorners reports into a void rectangle placed relative to
        /// the slab's lower-left corner. Each void is recorded as an opening in pcSlab, and all
        /// voids are combined with the main extrusion.
        /// </summary>
        private void CutChip(Document familyDoc,
            PCSlab pcSlab, List<Line> elemLines, Extrusion mainExtrusion, List<Point2i> shape)
        {

            //获取边角
            var cornerModel = shape.GetFloorCorners();
            List<CutChipData> slabCutRects = new List<CutChipData>();

            if (cornerModel.LeftUpCorner.IsHaveCorner)
            {
                var leftTopCorner = cornerModel.LeftUpCorner;
                // A top corner starts Width minus its Y length up from the bottom. For example, a
                // slab width of 1500 and a notch depth of 300 give DistanceToBottom 1200.
                var leftTop = new CutChipData()
                {
                    MarkPosition = "LeftTop",
                    DistanceToLeft = 0,
                    DistanceToBottom = pcSlab.Width - leftTopCorner.Ylength,
                    Length = leftTopCorner.Xlength,
                    Width = leftTopCorner.Ylength,
                    Position = OpeningPosition.LeftTop,
                };
                slabCutRects.Add(leftTop);
            }

            if (cornerModel.LeftDownCorner.IsHaveCorner)
            {
                CornerModel leftDownCorner = cornerModel.LeftDownCorner;
                var leftBottom = new CutChipData()
                {
                    MarkPosition = "LeftBottom",
                    DistanceToLeft = 0,
                    DistanceToBottom = 0,
                    Length = leftDownCorner.Xlength,
                    Width = leftDownCorner.Ylength,
                    Position = OpeningPosition.LeftBottom,
                };
                slabCutRects.Add(leftBottom);
            }

            if (cornerModel.RightUpCorner.IsHaveCorner)
            {
                CornerModel rightTopCorner = cornerModel.RightUpCorner;
                // Right corners start Length minus their X length in from the left edge, so each
                // notch ends exactly at the slab's right side.
                var rightTop = new CutChipData()
                {
                    MarkPosition = "RightTop",
                    DistanceToLeft = pcSlab.Length - rightTopCorner.Xlength,
                    DistanceToBottom = pcSlab.Width - rightTopCorner.Ylength,
                    Length = rightTopCorner.Xlength,
                    Width = rightTopCorner.Ylength,
                    Position = OpeningPosition.RightTop,
                };
                slabCutRects.Add(rightTop);
            }

            if (cornerModel.RightDownCorner.IsHaveCorner)
            {
                CornerModel rightDownCorner = cornerModel.RightDownCorner;
                var rightBottom = new CutChipData()
                {
                    MarkPosition = "RightBottom",
                    DistanceToLeft = pcSlab.Length - rightDownCorner.Xlength,
                    DistanceToBottom = 0,
                    Length = rightDownCorner.Xlength,
                    Width = rightDownCorner.Ylength,
                    Position = OpeningPosition.RightBottom,
                };
                slabCutRects.Add(rightBottom);
            }


            //合并剪枝构件



            CombinableElementArray combinableElementArray = new CombinableElementArray();
            foreach (var rect in slabCutRects)
            {
                // A corner with zero length or width yields no void and no opening record.
                if (rect.Width == 0 || rect.Length == 0)
                {
                    continue;
                }

                var extrusions = CreateExtrusion(familyDoc, rect, elemLines, pcSlab.Thickness);

                var extrusionProfiles = PcbFloorUitils.GetExtrusionProfiles(extrusions);
                rect.NeedCurves = extrusionProfiles;
                var extrusionProfileLines = extrusionProfiles.Where(a => a is Line).Cast<Line>().ToList();
                var openPositionPts = LineUtils.GetLinePoints(extrusionProfileLines);
                // The opening location is the average of the profile's line end points, in feet.
                var opptPoint = openPositionPts.Aggregate((a, b) => a + b) / openPositionPts.Count;
                var rectangleOpenging = new RectangleOpening()
                {
                    ID = extrusions.Id.ToString(),
                    Left = rect.DistanceToLeft,
                    Bottom = rect.DistanceToBottom,
                    Length = rect.Length,
                    Width = rect.Width,
                    Location = new DbXYZ(opptPoint.X, opptPoint.Y, opptPoint.Z),
                    Position = rect.Position
                };
                pcSlab.RectangleOpenings.Add(rectangleOpenging);
                // Tags each void with its corner position name under the cut-chip resource key.
                extrusions.SetData(Resources.CutChipGuid, "CutChipData", rect.MarkPosition);
                //剪枝构件写入




                combinableElementArray.Append(extrusions);
            }
            // Voids are combined with the main extrusion only when at least one void exists. The
            // main extrusion is appended after the voids.
            if (combinableElementArray.Size > 0)
            {
                combinableElementArray.Append(mainExtrusion);
                familyDoc.CombineElements(combinableElementArray);
            }

        }
        /// <summary>
        /// Builds a void box of the given thickness for one corner. It finds the rectangle's corner
        /// point that sorts first under XYZComparer, takes the two edges that meet there, and steps
        /// along them by the corner's millimetre offsets and sizes.
        /// </summary>
        private Extrusion CreateExtrusion(Document familyDoc, CutChipData cutChipData, List<Line> elemLines, int thickness)
        {
            Extrusion extrusion = null;
            var linePts = LineUtils.GetRectangleVertexPoints(elemLines);
            List<Line> proupLines = LineUtils.GetPoints2Lines(linePts);
            linePts.Sort(new PCB.XYZComparer());
            var offsetPosPt = linePts.First();
            // Of the edges that pass within 0.01 ft of the start corner, the longer one comes
            // first and the other second. Each direction is flipped when the edge ends at that
            // corner, so both point away from it.
            var dirAse = proupLines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(offsetPosPt) < 0.01).ElementAt(0);
            var dirDesc = proupLines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(offsetPosPt) < 0.01).ElementAt(1);
            var dirAse1 = dirAse.Direction;
            if (dirAse.GetEndPoint(1).DistanceTo(offsetPosPt) < 0.01)
            {
                dirAse1 = -dirAse1;
            }
            var dirDesc1 = dirDesc.Direction;
            if (dirDesc.GetEndPoint(1).DistanceTo(offsetPosPt) < 0.01)
            {
                dirDesc1 = -dirDesc1;
            }
            int xdis = Convert.ToInt32(cutChipData.DistanceToLeft);
            int ydis = Convert.ToInt32(cutChipData.DistanceToBottom);
            int xlength = Convert.ToInt32(cutChipData.Length);
            int ylength = Convert.ToInt32(cutChipData.Width);

            var curveArrArray = new CurveArrArray();
            var curveArray = new CurveArray();
            XYZ apexDirection = XYZ.BasisZ;
            SketchPlane sketch = FamilyTools.CreateSketchPlane(familyDoc, apexDirection, XYZ.Zero);

            var nextDirAse = dirAse1;
            var nextDirDesc = dirDesc1;
            // When the first direction is +Y the two are swapped, so the left distance and length
            // always follow the other edge and the bottom distance and width follow the +Y edge.
            if (dirAse1.IsAlmostEqualTo(XYZ.BasisY))
            {
                nextDirAse = dirDesc1;
                nextDirDesc = dirAse1;
            }
            var ptStrat = offsetPosPt.Add(nextDirAse * xdis.MmToFeet());
            ptStrat = ptStrat.Add(nextDirDesc * ydis.MmToFeet());
            var pt1 = ptStrat.Add(nextDirAse * xlength.MmToFeet());
            var pt3 = ptStrat.Add(nextDirDesc * ylength.MmToFeet());
            var pt2 = pt3.Add(nextDirAse * xlength.MmToFeet());
            var line1 = Line.CreateBound(ptStrat, pt1);
            var line2 = Line.CreateBound(pt1, pt2);
            var line3 = Line.CreateBound(pt2, pt3);
            var line4 = Line.CreateBound(pt3, ptStrat);
            curveArray.Append(line1);
            curveArray.Append(line2);
            curveArray.Append(line3);
            curveArray.Append(line4);
            curveArrArray.Append(curveArray);
            // The false argument makes this extrusion a void, which lets CombineElements cut it
            // out of the main slab.
            extrusion = familyDoc.FamilyCreate.NewExtrusion(false, curveArrArray, sketch, thickness.MmToFeet());
            return extrusion;
        }
        /// <summary>
        /// First throws when no type carries the generated name. This relies on CreateFloorTypes
        /// having created or found a type for every thickness and PC-flag pair.
        /// </summary>
        private FloorType GetFloorType(
            List<FloorType> floortypes, FloorModel floor)
        {
            var typename = GetTypeName(floor);

            return floortypes.First(x => x.Name.Equals(typename));
        }

    }
}

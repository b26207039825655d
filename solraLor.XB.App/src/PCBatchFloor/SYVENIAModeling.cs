/*
 * Imports a JSON slab export chosen by the user into the active project: cast-in-place slabs
 * become native floors, and each precast slab becomes its own family with extrusion, rebars,
 * trusses, corner voids and boxes, which is then loaded and placed on the chosen level. Invoke
 * runs everything in one transaction group. It splits the models by IsPC, asks for a level, builds
 * floor types and floors, then shows a progress window whose ContentRendered handler calls
 * CreateSingleSlab for each precast model. The fields slabInfo, viewModel and CommandData carry
 * state into that handler and must be set before the window opens.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.CommonUtils;
using Line = Autodesk.Revit.DB.Line;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using Autodesk.Windows;
using Point = Autodesk.Revit.DB.Point;
using solraLor.XB.DB;
using System.IO;
using PC.Core.Model;
using System.Diagnostics;
using solraLor.XB.Utilities.Json;
using PC.Core.Base;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCB.FloorModeling;
using solraLor.XB.Utilities.FamilyUtils;
using System.Windows.Forms;
using System.Data;
using solraLor.XB.App.PCLevel.View;
using solraLor.XB.App.PCLevel;
using g = System.Tuple<int, bool>;
using CutChip = PC.Core.Model.CutChip;
using Form = System.Windows.Forms.Form;
using solraLor.XB.App.PCBatchFloor.Views;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.Properties;
using Forms = System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;
using Point2i = PC.Core.Base.Point2i;
using PC.Core.Model;
using PC.Core.Base;
using solraLor.XB.App.PCB.FloorCutChip;


namespace solraLor.XB.App.PCBatchFloor
{
    /// <summary>
    /// Manual mode lets Invoke open its own transaction group and the step-by-step transactions in
    /// both the project and each family document.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SYVENIAModeling : BaseCommand
    {
        /// <summary>
        /// Holds the level list shown in LevelView and, after confirmation, SelectedLevelId, which
        /// both CreateCastInPlaceFloors and CreateSingleSlab read; Invoke clears it once the
        /// progress window has closed.
        /// </summary>
        public LevelViewModel viewModel;
        /// <summary>
        /// Precast (IsPC) shape models plus the export's base point and protective layer thickness;
        /// the progress handler iterates its ShapeModels, and CreateSingleSlab reads
        /// ProtectLayerThick from it for every slab.
        /// </summary>
        public ExportFloorModel slabInfo = new ExportFloorModel();
        /// <summary>
        /// Saved in Invoke so CreateSingleSlab, which runs later from an event handler, can reach
        /// the application object and call NewFamilyDocument.
        /// </summary>
        ExternalCommandData CommandData;

        /// <summary>
        /// Enables the command only when the base check passes and functionControl contains the
        /// 模型导入 entry. If the ribbon item's Tag is a UIApplication, a document must also be open;
        /// with any other Tag that last check is skipped and the command stays enabled.
        /// </summary>
        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("模型导入"))
            {
                return false;
            }
            var uiApp = parameter.Tag as UIApplication;
            if (uiApp != null)
            {
                return uiApp.ActiveUIDocument != null;
            }
            return true;
        }

        /// <summary>
        /// Runs the whole import inside one transaction group, so every floor type, floor and slab
        /// family transaction below is merged into one undo step by Assimilate, or undone together
        /// when an exception is caught.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            using (TransactionGroup tractionGroup = new TransactionGroup(ActiveDocument, "楼板批量创建"))
            {
                try
                {
                    if (tractionGroup.Start() == TransactionStatus.Started)
                    {
                        if (ActiveDocument == null)
                        {
                            message = "无法获取项目文档";
                            return Result.Failed;
                        }
                        // 检查当前文档是否是项目文档
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            Autodesk.Revit.UI.TaskDialog.Show("tip", "请在项目文档操作该命令！");
                            return Result.Failed;
                        }
                        // Kept for CreateSingleSlab, which runs from the progress window's event
                        // handler and has no other access to the command data.
                        CommandData = commandData;
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        openFileDialog.Multiselect = false;
                        openFileDialog.Title = "请选择剪力墙模型文件";
                        openFileDialog.Filter = "txt文件|*.txt";
                        if (openFileDialog.ShowDialog() != DialogResult.OK)
                        {
                            return Result.Cancelled;
                        }
                        // File.ReadAllText throws on an unreadable file; the outer catch turns
                        // that into Failed, with the message and stack trace.
                        string jsonStr = File.ReadAllText(openFileDialog.FileName);
                        string levelName = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                        ExportFloorModel exportFloorModel = new ExportFloorModel();
                        exportFloorModel = JsonUtils.JsonToObject<ExportFloorModel>(jsonStr);
                        ExportFloorModel slabInfo = new ExportFloorModel();
                        slabInfo.BasePoint = exportFloorModel.BasePoint;
                        // Cast-in-place models (IsPC false) go into this local object and are
                        // built as native floors; inside Invoke it hides the field of the same
                        // name.
                        slabInfo.ShapeModels = exportFloorModel.ShapeModels.Where(t => !t.OriginModel.IsPC).Select(x => x).ToList();

                        this.slabInfo.BasePoint = exportFloorModel.BasePoint;
                        this.slabInfo.ProtectLayerThick = exportFloorModel.ProtectLayerThick;
                        // Precast models go into the field rather than a local, because
                        // ProgressBarUI_ContentRendered reads them after this method hands control
                        // to the progress window.
                        this.slabInfo.ShapeModels = exportFloorModel.ShapeModels.Where(t => t.OriginModel.IsPC).Select(x => x).ToList();

                        FilteredElementCollector collector = new FilteredElementCollector(ActiveDocument);
                        // Ordering by the id integer value fixes the order in which levels appear
                        // in the dialog.
                        List<ElementId> levelIds = collector.OfCategory(BuiltInCategory.OST_Levels).OfClass(typeof(Level)).ToElementIds().OrderBy(a => a.IntegerValue).ToList();

                        viewModel = new LevelViewModel();
                        foreach (ElementId id in levelIds)
                        {
                            // LevelList maps each level's id integer value to its name;
                            // SelectedLevelId stores the same integer, which later code turns back
                            // into an ElementId.
                            viewModel.LevelList.Add(id.IntegerValue, ActiveDocument.GetElement(id).Name);
                        }
                        // The lowest-id level is preselected; First throws when the collector
                        // finds no level, and the outer catch then fails the command.
                        viewModel.SelectedLevelId = levelIds.First().IntegerValue;

                        LevelView levelView = new LevelView(viewModel);
                        levelView.ShowDialog();
                        // IsConfirm is read after the modal dialog closes; nothing has been
                        // created at this point, so returning Cancelled loses no work.
                        if (!viewModel.IsConfirm)
                        {
                            return Result.Cancelled;
                        }
                        // Native floors are built before the precast loop, in their own committed
                        // transactions, so they remain even if the user cancels the progress
                        // window partway through.
                        CreateCastInPlaceFloors(slabInfo);
                        try
                        {
                            ProgressStatusUI progressWindow = new ProgressStatusUI();
                            // The handler must be attached before ShowDialog: all precast slab
                            // work happens in it once the window has rendered, and ShowDialog
                            // blocks until the window closes.
                            progressWindow.ContentRendered += ProgressBarUI_ContentRendered;
                            progressWindow.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            message = ex.Message + "\n" + ex.StackTrace;
                            // Rolling back the group here also undoes the floor types and floors
                            // already committed by CreateCastInPlaceFloors.
                            tractionGroup.RollBack();
                            return Result.Failed;
                        }
                        viewModel = null;

                    }
                    // Assimilate merges all committed inner transactions into the single group
                    // named for batch floor creation.
                    TransactionStatus status = tractionGroup.Assimilate();
                }
                catch (Exception ex)
                {
                    // Any exception from file reading, the dialogs or floor creation ends here;
                    // the group is rolled back and the message carries the stack trace back to the
                    // caller.
                    tractionGroup.RollBack();
                    message = ex.Message + "\n" + ex.StackTrace;
                    return Result.Failed;
                }

                return Result.Succeeded;
            }
        }

        /// <summary>
        /// 现浇楼板：在所选标高上建其楼板类型和楼板，各在其事务中（选标高窗口之后、逐块预制板之前）
        /// </summary>
        private void CreateCastInPlaceFloors(ExportFloorModel slabInfo)
        {
            List<FloorType> floorTypes = new List<FloorType>();

            // Floor types are committed in their own transaction first, so the floor transaction
            // below can find them by name through GetFloorType.
            using (Transaction transaction = new Transaction(ActiveDocument, "创建楼板类型"))
            {
                transaction.Start();
                floorTypes = CreateFloorTypes(ActiveDocument, slabInfo);
                transaction.Commit();
            }
            using (Transaction transaction = new Transaction(ActiveDocument, "创建楼板"))
            {
                transaction.Start();

                // The integer chosen in the dialog is turned back into an element; the cast to
                // Level yields null if that id does not belong to a level.
                Level level = ActiveDocument.GetElement(new ElementId(viewModel.SelectedLevelId)) as Level;
                CreateFloor(ActiveDocument, slabInfo, level, floorTypes);
                transaction.Commit();
            }
        }
        #region Progress ContentRendered EventArgs
        /// <summary>
        /// Builds every precast slab in slabInfo.ShapeModels in order and reports progress after
        /// each one; the cast of sender checks that the handler is attached to a ProgressStatusUI.
        /// </summary>
        private void ProgressBarUI_ContentRendered(object sender, System.EventArgs e)
        {
            ProgressStatusUI progress = sender as ProgressStatusUI;
            if (progress == null)
                throw new Exception("Error trying to create progress bar window");
            int total = slabInfo.ShapeModels.Count();
            for (int i = 0; i < total; i++)
            {
                CreateSingleSlab(slabInfo.ShapeModels[i], viewModel);

                // finishValue is a double so that the division below is not integer division; with
                // integers, 3 / 8 would give 0.
                double finishValue = i + 1;
                // With 8 slabs, after the third one finishValue is 3 and 3 / 8 * 100 = 37.5, which
                // GetInt turns into the percentage shown.
                int progressToWork = (finishValue / total * 100).GetInt();

                progress.UpdateStatus(string.Format("总数: {0}, 当前完成数量: {1}", total, finishValue), progressToWork);


                // Cancellation is checked only after a slab finishes, so the slab in progress is
                // completed, loaded and placed before the loop stops; slabs already placed stay in
                // the model.
                if (progress.ProcessCancelled)
                {
                    break;
                }
            }
            // JobCompleted is reached both when the loop runs to the end and when it stops on
            // cancellation.
            progress.JobCompleted();
        }
        #endregion
        /// <summary>
        /// 创建RevitFamilyDocument
        /// </summary>
        /// <param name="shapeModel"></param>
        private void CreateSingleSlab(FloorShapeModel shapeModel, LevelViewModel viewModel)
        {
            // Builds one precast slab in a new family document made from the generic model
            // template under FamilyPath + RevitVersion, loads it into the project and places one
            // instance. Order matters: the slab profile sets pcSlab.Length and Width, which
            // CreateRebars and CutChip read, and the family transaction must commit before the
            // boxes get their level and the family is loaded.
            Document familyDoc = CommandData.Application.Application.NewFamilyDocument(Path.Combine(FamilyPath + RevitVersion, "公制常规模型.rft"));
            if (familyDoc == null)
            {
                return;
            }
            // 叠合板的钢筋属性
            RebarDirection ForceDirection = shapeModel.OriginModel.IsXOfForceDirection ? RebarDirection.X : RebarDirection.Y;//横向受力钢筋的方向
            // These defaults (W80, height 80, spacing 600, D12 top bar, X direction) are kept when
            // the model has no trusses; otherwise values from the first truss override some of
            // them.
            TrussWidthOption TrussWidthType = TrussWidthOption.W80;
            int TrussHeight = 80;
            int TrussSpacing = 600;
            TrussTopRebarDiameterType TopRebarDiameterType = TrussTopRebarDiameterType.D12;
            RebarDirection ThrussDiretion = RebarDirection.X;
            var trussRebars = shapeModel.Trusses;// 桁架筋
            if (trussRebars.Any())
            {
                var first = trussRebars.First();
                // Only a width of exactly 100 switches to W100; any other width keeps W80.
                if (first.Width == 100)
                {
                    TrussWidthType = TrussWidthOption.W100;
                }
                TrussHeight = first.Heigh;
                // Spacing is measured only with at least three trusses; with one or two, the
                // default 600 stays.
                if (shapeModel.Trusses.Count > 2)
                {
                    // Trusses are sorted by projecting each center onto its vertical normal, which
                    // lines them up across their running direction; the centers are then measured
                    // pairwise in that order.
                    var pts = shapeModel.Trusses.OrderBy(t => TransToXYZ(t.GetCenter()).DotProduct(TransToXYZ(t.GetVerticalNormal()))).Select(x => x.GetCenter()).ToList();
                    TrussSpacing = GetDisFromOrderedPoints(pts);
                }

                // A top diameter of 8 or 10 picks D8 or D10; any other value keeps D12.
                if (first.TopDiameter == 8)
                {
                    TopRebarDiameterType = TrussTopRebarDiameterType.D8;
                }
                if (first.TopDiameter == 10)
                {
                    TopRebarDiameterType = TrussTopRebarDiameterType.D10;
                }

                // A first truss whose start and end differ by more than 100 in Y is treated as
                // running along Y, which switches ThrussDiretion to Y.
                bool isBuildConvient = Math.Abs(first.End.Y - first.Start.Y) > 100;
                if (isBuildConvient)
                {
                    ThrussDiretion = RebarDirection.Y;
                }

            }

            // floorModel gathers the parameters stored on the main extrusion; each bend-hook flag
            // is true only when the matching source hook angle is nonzero, and concrete grade and
            // extend modes are fixed values.
            FloorModelingModel floorModel = new FloorModelingModel()
            {
                ForceDirection = ForceDirection,
                FloorThickness = shapeModel.OriginModel.PcThick,
                FloorProtectThickness = slabInfo.ProtectLayerThick,
                SlabConcreteGrade = PCB.FloorModeling.ConcreteGrade.C30,
                TrussWidthType = TrussWidthType,
                TrussHeight = TrussHeight,
                TrussSpacing = TrussSpacing,
                TopRebarDiameterType = TopRebarDiameterType,
                ThrussDiretion = ThrussDiretion,
                Diameter_X = shapeModel.OriginModel.RebarDiatemerInX,
                Spacing_X = shapeModel.OriginModel.RebarSpacingInX,
                FirstSideSpacing_X = shapeModel.OriginModel.xToEdge,
                SteelBarExtendMode_X = SteelBarExtendModeOptions_X.Both,
                LeftExtendLength = shapeModel.OriginModel.LeftHook.Length,
                LeftBendHook = shapeModel.OriginModel.LeftHook.Angle != 0,
                RightExtendLengt = shapeModel.OriginModel.RightHook.Length,
                RightBendHook = shapeModel.OriginModel.RightHook.Angle != 0,
                Diameter_Y = shapeModel.OriginModel.RebarDiatemerInY,
                Spacing_Y = shapeModel.OriginModel.RebarSpacingInY,
                FirstSideSpacing_Y = shapeModel.OriginModel.yToEdge,
                SteelBarExtendMode_Y = SteelBarExtendModeOptions_Y.Both,
                BottomExtendLength = shapeModel.OriginModel.UpHook.Length,
                BottomBendHook = shapeModel.OriginModel.UpHook.Angle != 0,
                TopExtendLength = shapeModel.OriginModel.DownHook.Length,
                TopBendHook = shapeModel.OriginModel.DownHook.Angle != 0
            };
            // pcSlab is the data record attached to the loaded family at the end; its Profiles,
            // Rebars, TrussRebars, RectangleOpenings and ElectricalBoxs lists are filled by the
            // steps inside the family transaction.
            PCSlab pcSlab = new PCSlab()
            {
                ConcreteGrade = DB.ConcreteGrade.C30,
                Thickness = shapeModel.OriginModel.PcThick,
                SeismicRating = SeismicRating.SeismicGrade2,
                ProtectiveLayerThickness = slabInfo.ProtectLayerThick,
                Profiles = new List<Line>(),
                LeftRebarExtendLength = floorModel.LeftExtendLength,
                RightRebarExtendLength = floorModel.RightExtendLengt,
                TopRebarExtendLength = floorModel.TopExtendLength,
                BottomRebarExtendLength = floorModel.BottomExtendLength,

            };
            // originPt receives the lower-left corner of the slab's bounding box in project
            // coordinates; it is assigned inside the transaction but used after it to place the
            // instance.
            Point2i originPt;
            var putModels = new List<FamilyInstance>();
            using (Transaction transaction = new Transaction(familyDoc, "创建叠合板族实例"))
            {
                transaction.Start();
                int toXlength;
                int toYlength;
                // The family outline is the slab's bounding rectangle moved to start at the
                // origin; corner notches are added later by CutChip, and toXlength and toYlength
                // are the rectangle's sides.
                var slabProfile = GetSlabProfile(shapeModel.FloorShape, out originPt, out toXlength, out toYlength);
                #region 创建主实体
                // When the extrusion is null the method leaves with the transaction disposed
                // uncommitted, which rolls it back, and the slab is skipped.
                Extrusion mainExtrusion = CreateExtrusion(familyDoc, slabProfile, shapeModel);
                if (mainExtrusion == null)
                    return;
                // Length and Width must be set here, before CreateRebars compares rebar ends with
                // them and CutChip places the top and right cuts from them.
                pcSlab.Length = toXlength;
                pcSlab.Width = toYlength;
                floorModel.FloorLength = toXlength;
                floorModel.FloorWidth = toYlength;
                // The slab parameters are stored on the extrusion through SetData under the
                // PCBMainExtrusion resource key.
                mainExtrusion.SetData(Resources.PCBMainExtrusion, "MianExtrusion", floorModel);
                #endregion

                #region 创建外轮廓线
                // bottomLines, taken from the face picked with -Z, are passed to CutChip, which
                // finds the slab rectangle's corners from them.
                var faces = PcbFloorUitils.GetFaces(mainExtrusion).ToList();
                var bottomFace = faces.GetFace(-XYZ.BasisZ);
                var bottomLines = bottomFace.GetFaceEdges().Where(a => a is Line).Cast<Line>().ToList();
                foreach (var face in faces)
                {
                    var edgeLines = face.GetFaceEdges();
                    var faceLines = edgeLines.Where(a => a is Line).Cast<Line>().ToList();
                    foreach (var line in faceLines)
                    {
                        var midPoint = line.CenterPoint();
                        // Neighbouring faces share edges, so a line is added only when no stored
                        // line lies within 0.01 of its midpoint; this keeps one entry per edge.
                        bool isStored = pcSlab.Profiles.Where(a => a != null).Any(a => a.Distance(midPoint) < 0.01);
                        if (!isStored)
                        {
                            pcSlab.Profiles.Add(line);
                        }
                    }
                }
                #endregion
                //  创建钢筋
                var topFace = faces.GetFace(-XYZ.BasisZ);
                // Electrical boxes are hosted on the face picked with +Z, while truss rebars
                // receive the face picked with -Z.
                var arcFace = faces.GetFace(XYZ.BasisZ);
                // The three families are loaded by name from FamilyPath + RevitVersion into the
                // family document; box is used only when the model has electrical boxes.
                Family rebarFamily = FamilyTools.GetFamily(familyDoc, "叠合板底筋钢筋族", FamilyPath + RevitVersion);
                Family trussFamily = FamilyTools.GetFamily(familyDoc, "参数化桁架筋", FamilyPath + RevitVersion);
                var box = FamilyTools.GetFamily(familyDoc, "86Box", FamilyPath + RevitVersion);

                // Both rebar steps receive the same protective layer thickness, which sets how
                // high the bars sit above the slab bottom.
                CreateRebars(rebarFamily, shapeModel, pcSlab, slabInfo.ProtectLayerThick);
                CreateTrussRebars(trussFamily, shapeModel, pcSlab, slabInfo.ProtectLayerThick, topFace);

                // CutChip adds void extrusions for the notched corners of the original polygon and
                // combines them with the main extrusion.
                CutChip(familyDoc, pcSlab, bottomLines, mainExtrusion, shapeModel.FloorShape);
                if (shapeModel.ElectricalBoxes.Any())
                {
                    var fs = new List<FamilyInstance>();//生成的族实例
                    // The created box instances are kept so their level parameter can be set after
                    // this transaction commits.
                    fs = putBox(box, pcSlab, shapeModel, arcFace);
                    putModels = fs;
                }
                transaction.Commit();
            }
            var collector = new FilteredElementCollector(familyDoc);
            var levels = collector.OfClass(typeof(Level)).Cast<Level>().ToList();

            // The family's reference level is found by name; when it is absent, the box level step
            // is skipped.
            var level = levels.Where(a => a.Name == "参照标高").FirstOrDefault();
            #region 设置86线盒标高
            if (level != null && putModels.Any())
            {
                using (Transaction transaction = new Transaction(familyDoc, "设置86线盒标高"))
                {
                    transaction.Start();

                    foreach (var f in putModels)
                    {
                        // Each box's 明细表标高 parameter is set to the reference level id.
                        f.LookupParameter("明细表标高").Set(level.Id);
                    }
                    // Regenerate applies the parameter changes before the transaction commits and
                    // the family is loaded.
                    familyDoc.Regenerate();
                    transaction.Commit();
                }
            }
            #endregion
            //族文档载入项目文档
            Family family = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
            // The family document is closed without saving once its family is loaded; everything
            // later steps need is reached through the returned Family in the project.
            familyDoc.Close(false);
            using (Transaction transaction = new Transaction(ActiveDocument, "创建叠合板族实例"))
            {
                transaction.Start();
                // 项目文档放实例     
                Level level1 = ActiveDocument.GetElement(new ElementId(viewModel.SelectedLevelId)) as Level;
                // The family was built with its lower-left corner at the origin, so placing it at
                // originPt (z 0) puts the slab back at its plan position; height comes from the
                // offset set in CreateNewFamilyInstance.
                XYZ position = new XYZ(originPt.X.MmToFeet(), originPt.Y.MmToFeet(), 0);

                CreateNewFamilyInstance(family, shapeModel.OriginModel, level1, position);
                #region 替换成pcb必须设置的几个参数
                // The filled PCSlab record, with profiles, rebars, trusses, openings and boxes, is
                // attached to the family in the project under the ExternalGuid resource.
                family.SetData<PCSlab>(Resources.ExternalGuid, "pcFloorData", pcSlab);
                #endregion
                transaction.Commit();
            }
        }
        #region 放置电气预留盒
        /// <summary>
        /// 放置模型并返回插入实例
        /// </summary>
        /// <param name="family"></param>
        /// <param name="pcSlab"></param>
        /// <param name="shapeModel"></param>
        /// <param name="topFace"></param>
        /// <returns></returns>
        List<FamilyInstance> putBox(Family family, PCSlab pcSlab, FloorShapeModel shapeModel, PlanarFace topFace)
        {
            // Duplicates the box family's first type, sets the slab thickness on the copy, then
            // hosts one instance per electrical box on the given face and records each one as an
            // ElectricalBox in pcSlab.
            Document familyDoc = family.Document;
            List<FamilyInstance> families = new List<FamilyInstance>(); //生成的族实例
            List<FamilySymbol> FamilySymbols = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol FamilySymbol = FamilySymbols.First();
            if (FamilySymbol == null)
                return families;
            // The boxes get their own duplicated type, so the thickness change is made on the copy
            // rather than on the family's first type.
            FamilySymbol = FamilySymbols.First().Duplicate("楼板86线盒") as FamilySymbol;
            FamilySymbol.LookupParameter("楼板厚度").Set(pcSlab.Thickness.MmToFeet());
            if (!FamilySymbol.IsActive)
            {
                FamilySymbol.Activate();
            }
            foreach (var item in shapeModel.ElectricalBoxes)
            {

                // Box coordinates are snapped to multiples of 20 by GetModule before placement,
                // and the snapped values, not the raw ones, are stored in Left and Bottom.
                int x = GetModule(item.X, 20);
                int y = GetModule(item.Y, 20);
                XYZ location = new XYZ(x.MmToFeet(), y.MmToFeet(), 0);
                // XYZ.Zero is passed as the reference direction; placement uses only the face and
                // the snapped plan point at z 0.
                FamilyInstance newFamilyInstance = familyDoc.FamilyCreate.NewFamilyInstance(
                     topFace,
                     location,
                    XYZ.Zero,
                    FamilySymbol
                );
                families.Add(newFamilyInstance);//收集创建的实例
                #region save the data to pcb
                ElectricalBox electricalBox = new ElectricalBox()
                {
                    ID = newFamilyInstance.Id.IntegerValue.ToString(),
                    Name = "86线盒",
                    Left = x,//定位位置距离左边边缘的距离
                    Bottom = y,    //定位位置距离下边边缘的距离
                    Location = new DbXYZ(location.X, location.Y, location.Z),
                };
                pcSlab.ElectricalBoxs.Add(electricalBox);
                #endregion
            }
            return families;
        }

        /// <summary>
        /// Snaps number to a multiple of module through GetInt: 47 and 20 give 47 / 20 = 2.35,
        /// GetInt turns that into an integer k, and the result is k * 20. A module of zero skips
        /// the division and returns the number unchanged.
        /// </summary>
        private int GetModule(int number, int module)
        {
            if (module == 0)
                return number;
            return ((double)number / module).GetInt() * module;
        }
        #endregion
        #region 获取桁架筋的位置间距
        /// <summary>
        /// 计算位置排序后的桁架筋的间距
        /// </summary>
        /// <param name="orderedPts"></param>
        private int GetDisFromOrderedPoints(List<Point2i> orderedPts)
        {
            // Returns the largest gap between neighbouring points: centers at 0, 600 and 1250
            // along the sort axis give gaps 600 and 650, so 650 becomes the spacing. With fewer
            // than two points the list stays empty and Max throws, which CreateSingleSlab avoids
            // by calling this only for three or more trusses.
            List<int> dis = new List<int>();
            for (int i = 0; i < orderedPts.Count - 1; i++)
            {
                var start = orderedPts[i];
                var end = orderedPts[i + 1];
                var d = start.GetDisTo(end).GetInt();
                dis.Add(d);
            }
            return dis.Max();
        }
        #endregion
        /// <summary>
        /// Lifts a model point to an XYZ at z 0 without unit conversion, which is enough for the
        /// ordering dot product in CreateSingleSlab.
        /// </summary>
        private XYZ TransToXYZ(Point2i pt) => new XYZ(pt.X, pt.Y, 0);
        /// <summary>
        /// 创建钢筋，添加到目标实例，将实例赋值到pcData用于模型创建
        /// </summary>
        /// <param name="shapeModel"></param>
        /// <param name="pcSlab"></param>
        /// <param name="ProtectiveLayerThickness"></param>
        private void CreateRebars(Family family, FloorShapeModel shapeModel, PCSlab pcSlab, int ProtectiveLayerThickness)
        {
            // Places one bottom-rebar family instance per straight rebar of the model and adds a
            // matching StraightRebar record to pcSlab. Bars along X and along Y sit at different
            // heights chosen by the force direction, and a bar gets a hook only at an end that
            // reaches beyond the slab edge by more than judgeLength.
            Document familyDoc = family.Document;
            List<FamilySymbol> FamilySymbols = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            List<Material> materials = new List<Material>(new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>());
            // A material named BottomRebarMaterial is reused when present; otherwise the first
            // material is duplicated and recoloured, and materials.First throws if the family has
            // no material at all.
            Material material = materials.Where(a => a.Name == "BottomRebarMaterial").FirstOrDefault();
            if (material == null)
            {
                material = materials.First().Duplicate("BottomRebarMaterial");
                if (material != null)
                {
                    Color color = new Autodesk.Revit.DB.Color(127, 223, 255);
                    material.Color = color;
                    material.SurfacePatternColor = color;
                    material.CutPatternColor = color;
                }
            }

            var origin = XYZ.BasisX;
            var normal = XYZ.BasisY;
            var fam = FamilySymbols.First();
            if (!fam.IsActive)
            {
                fam.Activate();
            }
            // For the X force direction with protective layer 15, X diameter 8 and Y diameter 10:
            // high = 15 + 8 / 2 = 19 for X bars and low = 15 + 8 + 10 / 2 = 28 for Y bars, so the
            // X layer lies below the Y layer.
            var direction = -1;
            int high = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX / 2;
            int low = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY / 2;

            // With Y as the force direction the layers swap: with the same numbers high = 15 + 4 +
            // 10 = 29 and low = 15 + 5 = 20, and direction becomes 1.
            if (!shapeModel.OriginModel.IsXOfForceDirection)
            {
                direction = 1;
                high = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX / 2 + shapeModel.OriginModel.RebarDiatemerInY;
                low = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY / 2;
            }
            // With no straight rebars nothing is placed and pcSlab.Rebars is left unchanged.
            if (shapeModel.straightRebars.Count == 0) return;
            // An end counts as hooked only when it lies more than 150 outside the slab rectangle,
            // that is below -150 or above Length or Width plus 150, in slab-local coordinates.
            int judgeLength = 150;

            foreach (var rebar in shapeModel.straightRebars)
            {
                double sX = rebar.Start.X.MmToFeet();
                double sY = rebar.Start.Y.MmToFeet();
                double eX = rebar.End.X.MmToFeet();
                double eY = rebar.End.Y.MmToFeet();
                // Min and max are taken on the raw integer coordinates, so the hook tests do not
                // depend on which way the bar was drawn.
                int minX = Math.Min(rebar.Start.X, rebar.End.X);
                int maxX = Math.Max(rebar.Start.X, rebar.End.X);
                int minY = Math.Min(rebar.Start.Y, rebar.End.Y);
                int maxY = Math.Max(rebar.Start.Y, rebar.End.Y);
                XYZ sPoint = new XYZ(sX, sY, 0);
                XYZ ePoint = new XYZ(eX, eY, 0);
                var dir = (ePoint - sPoint).Normalize();
                #region X方向
                // A unit direction whose X part exceeds 0.99 in size marks an X bar; every other
                // bar, including slanted ones, goes to the Y branch.
                if (Math.Abs(dir.X) > 0.99) //X方向
                {
                    // X bars are always drawn from smaller to larger X, so the family's left side
                    // faces smaller X.
                    if (dir.X < 0)
                    {
                        var swapPoint = sPoint;
                        sPoint = ePoint;
                        ePoint = swapPoint;
                    }
                    // Integer arithmetic: a 10 bar in a layer of nominal diameter 8 with direction
                    // -1 gives z = 19 - (10 - 8) / 2 = 18, so its top meets the nominal bar's top
                    // (18 + 5 = 19 + 4).
                    int zValue = high + direction * (rebar.Diameter - shapeModel.OriginModel.RebarDiatemerInX) / 2;
                    sPoint = sPoint.Add(XYZ.BasisZ * zValue.MmToFeet());
                    ePoint = ePoint.Add(XYZ.BasisZ * zValue.MmToFeet());

                    Line line = Line.CreateBound(sPoint, ePoint);
                    // The bar is placed at its midpoint and both length parameters take half the
                    // line length, so the family spans the whole line.
                    var left = line.Length / 2;
                    var right = line.Length / 2;
                    XYZ playPoint = line.GetCurveCenter();
                    int startHook = 0;//钩子朝左0，朝右1
                    int endHook = 0;//钩子朝左0，朝右1
                    int leftAngle = 0;//钩子角度0-180
                    int rightAngle = 0;//钩子角度0-180
                    if (shapeModel.OriginModel.LeftHook.Angle > 0 && minX < -judgeLength)
                    {
                        startHook = 1;
                        leftAngle = shapeModel.OriginModel.LeftHook.Angle;
                    }
                    if (shapeModel.OriginModel.RightHook.Angle > 0 && maxX > pcSlab.Length + judgeLength)
                    {
                        rightAngle = shapeModel.OriginModel.RightHook.Angle;
                        endHook = 1;
                    }
                    // Each bar is placed at its midpoint with its own direction as the reference
                    // direction and no host.
                    var model = familyDoc.FamilyCreate.NewFamilyInstance(playPoint, fam, line.Direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    model.LookupParameter("钢筋半径").Set(rebar.Diameter.MmToFeet() / 2);
                    model.LookupParameter("左侧长度").Set(left);
                    model.LookupParameter("右侧长度").Set(right);
                    model.LookupParameter("左侧弯钩").Set(startHook);
                    model.LookupParameter("右侧弯钩").Set(endHook);
                    model.LookupParameter("材质").Set(material.Id);
                    // The element's own id text is stored on it under the RebarGuid resource, the
                    // same text used as the StraightRebar record's ID.
                    model.SetData(Resources.RebarGuid, "RebarData", model.Id.IntegerValue.ToString());
                    #region 添加到族
                    // Stored hooks always use length 40 and radius 16; only the angle comes from
                    // the model, and it stays 0 unless that end's hook flag was set.
                    var hookStart = new DB.Hook { Angle = leftAngle, Length = 40, Radius = 16 };
                    var hookEnd = new DB.Hook { Angle = rightAngle, Length = 40, Radius = 16 };
                    var straightRebar = new DB.StraightRebar()
                    {
                        Diameter = rebar.Diameter,
                        ID = model.Id.IntegerValue.ToString(),
                        Length = line.Length.FeetToMm(2),
                        Name = "X方向钢筋",
                        RebarType = RebarType.HRB400,
                        Center = playPoint,
                        Normal = origin,
                        StartHook = hookStart,
                        EndHook = hookEnd
                    };
                    pcSlab.Rebars.Add(straightRebar);
                    #endregion
                }
                #endregion
                #region Y方向
                else
                {
                    // Y bars use the opposite difference: with direction -1 and nominal 10, a bar
                    // of 8 gives z = 28 - (10 - 8) / 2 = 27, so its bottom meets the nominal bar's
                    // bottom (27 - 4 = 28 - 5).
                    int zValue = low + direction * (shapeModel.OriginModel.RebarDiatemerInY - rebar.Diameter) / 2;
                    sPoint = sPoint.Add(XYZ.BasisZ * zValue.MmToFeet());
                    ePoint = ePoint.Add(XYZ.BasisZ * zValue.MmToFeet());

                    // Y bars are not reordered, so their start stays the model start point; the
                    // hook tests still use min and max Y.
                    Line line = Line.CreateBound(sPoint, ePoint);
                    var left = line.Length / 2;
                    var right = line.Length / 2;
                    XYZ playPoint = line.GetCurveCenter();
                    int startHook = 0;//钩子朝下0，朝上1
                    int endHook = 0;//钩子朝下0，朝上1
                    int downAngle = 0;//下侧钩子角度0-180
                    int upAngle = 0;//上侧钩子角度0-180
                    // DownHook sets the start flag when min Y is below -150, and UpHook sets the
                    // end flag when max Y exceeds Width + 150.
                    if (shapeModel.OriginModel.DownHook.Angle > 0 && minY < -judgeLength)
                    {
                        startHook = 1;
                        downAngle = shapeModel.OriginModel.DownHook.Angle;
                    }
                    if (shapeModel.OriginModel.UpHook.Angle > 0 && maxY > pcSlab.Width + judgeLength)
                    {
                        upAngle = shapeModel.OriginModel.UpHook.Angle;
                        endHook = 1;
                    }
                    var model = familyDoc.FamilyCreate.NewFamilyInstance(playPoint, fam, line.Direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    model.LookupParameter("钢筋半径").Set(rebar.Diameter.MmToFeet() / 2);
                    model.LookupParameter("左侧长度").Set(left);
                    model.LookupParameter("右侧长度").Set(right);
                    model.LookupParameter("左侧弯钩").Set(startHook);
                    model.LookupParameter("右侧弯钩").Set(endHook);
                    model.LookupParameter("材质").Set(material.Id);
                    model.SetData(Resources.RebarGuid, "RebarData", model.Id.IntegerValue.ToString());
                    #region 添加到族
                    var hookStart = new DB.Hook { Angle = downAngle, Length = 40, Radius = 16 };
                    var hookEnd = new DB.Hook { Angle = upAngle, Length = 40, Radius = 16 };
                    var straightRebar = new DB.StraightRebar()
                    {
                        Diameter = rebar.Diameter,
                        ID = model.Id.IntegerValue.ToString(),
                        Length = line.Length.FeetToMm(2),
                        Name = "Y方向钢筋",
                        RebarType = RebarType.HRB400,
                        Center = playPoint,
                        Normal = normal,
                        StartHook = hookStart,
                        EndHook = hookEnd
                    };
                    pcSlab.Rebars.Add(straightRebar);
                    #endregion
                }
                #endregion
            }
        }

        private void CreateTrussRebars(Family family, FloorShapeModel shapeModel, PCSlab pcSlab, int ProtectiveLayerThickness, PlanarFace bottomFace)
        {
            // Hosts one truss family instance per model truss on the given face and records each
            // one as a TrussRebar in pcSlab. Every truss takes its width, height, top diameter and
            // build flag from the first truss, and all share one offset computed from the force
            // direction and truss direction.
            Document familyDoc = family.Document;
            List<FamilySymbol> FamilySymbols = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();

            var fam = FamilySymbols.First();
            if (!fam.IsActive)
            {
                fam.Activate();
            }
            List<Material> materials = new List<Material>(new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>());
            // Same reuse-or-duplicate rule as for the bottom rebar material, with its own name and
            // colour.
            Material material = materials.Where(a => a.Name == "TrussRebarMaterial").FirstOrDefault();

            if (material == null)
            {
                material = materials.First().Duplicate("TrussRebarMaterial");
                if (material != null)
                {
                    Color color = new Color(128, 64, 64);
                    material.Color = color;
                    material.SurfacePatternColor = color;
                    material.CutPatternColor = color;
                }
            }


            //begin--生成线
            List<Line> lines = new List<Line>();
            // With no trusses the method returns after preparing the material, and no truss is
            // placed.
            if (shapeModel.Trusses.Count == 0) return;
            var sample = shapeModel.Trusses.First();
            bool xOfForce = shapeModel.OriginModel.IsXOfForceDirection;
            // Any nonzero X difference marks the trusses as horizontal, so a slightly slanted
            // truss counts as running along X.
            bool isXofTruss = Math.Abs(sample.End.X - sample.Start.X) > 0;
            bool isBuildConvient = sample.IsConvinentToBuild;//施工顺手方向
            int offset = 0;
            int cha = 6;
            // Example with protective layer 15, X diameter 8 and Y diameter 10 and X force:
            // horizontal trusses give 15 + 18 = 33 with the build flag and 15 + 8 - 6 = 17 without
            // it, and vertical trusses give 15 + 8 = 23.
            if (xOfForce)
            {//桁架筋X方向
                if (isXofTruss)//水平
                {
                    if (isBuildConvient)
                    {//Y方向施工顺手，板勾主筋在Y方向
                        offset = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY);
                    }
                    else
                    {
                        offset = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX - cha);
                    }
                }
                else
                {
                    offset = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX;
                }
            }
            else
            {
                // With Y as the force direction the cases mirror the X ones: horizontal trusses
                // use the Y diameter alone, and vertical ones depend on the build flag.
                if (isXofTruss)
                {
                    offset = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInY);
                }
                else
                {
                    if (isBuildConvient)
                    {//X方向施工顺手，板勾主筋在X方向
                        offset = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY);
                    }
                    else
                    {
                        offset = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInY - cha);
                    }
                }
            }

            foreach (var truss in shapeModel.Trusses)
            {
                // Truss endpoints become lines at z 0 in feet; a truss with equal start and end
                // would make CreateBound throw.
                XYZ start = new XYZ(truss.Start.X.MmToFeet(), truss.Start.Y.MmToFeet(), 0);
                XYZ end = new XYZ(truss.End.X.MmToFeet(), truss.End.Y.MmToFeet(), 0);
                lines.Add(Line.CreateBound(start, end));
            }
            //end--生成线
            int bottomDiameter = 6;//底筋排布直径，施工软件显示
            int waveLength = 6;//勾腿直径，施工软件显示
            foreach (var line in lines)
            {
                // Each truss is a line-based instance on the face reference; its height comes from
                // the offset parameter, not from the line's z.
                var trussModes = familyDoc.FamilyCreate.NewFamilyInstance(bottomFace.Reference, line, fam);
                // The offset parameter is looked up under two names, and the second is tried only
                // when the first is missing.
                var offsetParam = trussModes.LookupParameter("偏移量");
                if (offsetParam == null)
                {
                    offsetParam = trussModes.LookupParameter("偏移");
                }
                offsetParam.Set(offset.MmToFeet());
                // Radii are half the diameters; bottom and side bars use the fixed 6 set above,
                // and the top bar uses the first truss's diameter.
                trussModes.LookupParameter("面筋半径").Set(sample.TopDiameter.MmToFeet() / 2.0);
                trussModes.LookupParameter("底筋半径").Set(bottomDiameter.MmToFeet() / 2.0);
                trussModes.LookupParameter("侧筋半径").Set(waveLength.MmToFeet() / 2.0);
                trussModes.LookupParameter("桁架筋总宽").Set(sample.Width.MmToFeet());
                trussModes.LookupParameter("桁架筋总高").Set(sample.Heigh.MmToFeet());
                trussModes.LookupParameter("材质").Set(material.Id);
                trussModes.SetData(Resources.RebarGuid, "RebarData", trussModes.Id.IntegerValue.ToString());
                #region 添加到族
                // The recorded normal is BasisX when the X part of the truss direction exceeds
                // 0.99 in size, otherwise BasisY.
                XYZ normalVector = Math.Abs(line.Direction.X) > 0.99 ? XYZ.BasisX : XYZ.BasisY;
                var tuss = new DB.TrussRebar()
                {
                    ID = trussModes.Id.ToString(),
                    Name = "桁架筋",
                    Length = line.Length.FeetToMm(2),
                    Normal = normalVector,
                    Center = line.CenterPoint(),
                    BottomDiameter = bottomDiameter,
                    TopDiameter = sample.TopDiameter,
                    Height = sample.Heigh,
                    Width = sample.Width,
                    ObliqueDiameter = waveLength,
                    WaveLength = 200,
                    Offset = offset
                };
                pcSlab.TrussRebars.Add(tuss);
                #endregion
            }
        }
        /// <summary>
        /// 创建族实例，根据传入的实例更改实例标高和名称
        /// </summary>
        /// <param name="family"></param>
        /// <param name="FloorModel"></param>
        /// <param name="selectedLevel"></param>
        /// <param name="position"></param>
        private void CreateNewFamilyInstance(Family family, FloorModel FloorModel, Level selectedLevel, XYZ position)
        {
            // Renames the loaded family and its first type after the model id, or after the
            // current time when the id is empty, then places one instance on the selected level. A
            // rename that throws shows a dialog, and the method goes on with the existing name.
            List<FamilySymbol> FamilySymbols = family.GetFamilySymbolIds().Select(a => ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol FamilySymbol = FamilySymbols.First();
            string date = DateTime.Now.ToString("yyyyMMddhhmmss");
            string name = FloorModel.Id;
            try
            {
                if (!string.IsNullOrEmpty(name))
                {
                    family.Name = name;
                    FamilySymbol.Name = name;
                }
                else
                {
                    family.Name = date ?? "";
                    FamilySymbol.Name = date ?? "";
                }
            }
            catch
            {
                Autodesk.Revit.UI.TaskDialog.Show("示例科技", "输入的楼板名称已存在，无法命名");
            }

            if (!FamilySymbol.IsActive)
            {
                FamilySymbol.Activate();
            }
            var doc = ActiveDocument;
            // The instance is placed at position on selectedLevel as a non-structural element.
            FamilyInstance newInstance = doc.Create.NewFamilyInstance(position, FamilySymbol, selectedLevel, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            var fParam = newInstance.LookupParameter("偏移量");
            if (fParam == null)
            {
                fParam = newInstance.LookupParameter("偏移");
            }
            // The offset puts the family's base at the slab top minus its thickness: TopLevel 2900
            // and FloorThick 130 give 2770, converted to feet; the parameter is looked up under
            // two names, like the truss offset.
            fParam.Set((FloorModel.TopLevel - FloorModel.FloorThick).MmToFeet());
        }
        #region Create Floors
        private void CreateFloor(Document doc, ExportFloorModel floorInfo, Level level, List<FloorType> floortypes)
        {
            // Creates one structural floor per shape model on the level, using the type whose name
            // matches the model's thickness and PC flag.
            XYZ normalVector = XYZ.BasisZ;
            foreach (var floor in floorInfo.ShapeModels)
            {
                // The polygon is closed by GetProfile; its points are used as given, with no shift
                // to a local origin.
                CurveArray curveArray = GetProfile(floor.FloorShape);
                FloorType floorType = GetFloorType(floortypes, floor.OriginModel);

                // true makes the floor structural, and its normal is +Z.
                Floor newFloor = doc.Create.NewFloor(curveArray, floorType, level, true, normalVector);
                var pfloorCrv = newFloor.LookupParameter("自标高的高度偏移");
                // The height offset is set to TopLevel only when the floor has that parameter;
                // otherwise the floor stays at the level.
                if (pfloorCrv != null)
                {
                    pfloorCrv.Set(floor.OriginModel.TopLevel.MmToFeet());
                }


            }
        }
        #endregion
        /// <summary>
        /// Returns the FloorMaterial material; when it does not exist yet, the first material in
        /// the document is duplicated and coloured, so later calls reuse the same one.
        /// </summary>
        private Material GetMaterial(Document doc)
        {
            string materialName = "FloorMaterial";
            List<Material> materials = new List<Material>(new FilteredElementCollector(doc).OfClass(typeof(Material)).Cast<Material>());
            Material material = materials.Where(a => a.Name == materialName).FirstOrDefault();
            if (material == null)
            {
                material = materials.First().Duplicate(materialName);
                Color color = new Color(255, 127, 36);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
                // Shading uses the colour set above instead of the render appearance.
                material.UseRenderAppearanceForShading = false;
            }
            return material;

        }
        #region 创建floorType
        /// <summary>
        /// Returns all floor types in the document plus one new type for each distinct (FloorThick,
        /// IsPC) pair among the models, named by GetTypeName. Each new type is a duplicate of the
        /// first floor type found, with layer 0 given FloorMaterial and set to the slab thickness.
        /// </summary>
        List<FloorType> CreateFloorTypes(Document doc, ExportFloorModel columnInfo)
        {
            var material = GetMaterial(doc);
            List<FloorType> floorTypes = new List<FloorType>();
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            floorTypes = collector.OfClass(typeof(FloorType)).Cast<FloorType>().ToList();
            // get default floor type
            FloorType floorType = floorTypes.First();
            if (floorType == null)
            {
                System.Windows.Forms.MessageBox.Show("not found floor types", "error");
                return null;
            }
            // Two models 130 thick that are both cast in place fall into one group and share the
            // type FloorThick-130-Structural.
            var groups = columnInfo.ShapeModels.GroupBy(x => new Tuple<int, bool>(x.OriginModel.FloorThick, x.OriginModel.IsPC));//对楼板进行分组，每组属性不一样，规格相互区分
            for (int i = 0; i < groups.Count(); i++)
            {
                var group = groups.ElementAt(i);
                var floor = group.First();
                string typeName = GetTypeName(floor.OriginModel);
                // A name already in the list, from the document or an earlier group, is skipped,
                // so running the import again reuses existing types instead of duplicating them.
                if (floorTypes.Any(x => x.Name.Equals(typeName)))
                    continue;

                ElementType newFloorType = floorType.Duplicate(typeName);
                if (newFloorType != null)
                {
                    FloorType newType = newFloorType as FloorType;
                    var vv = newType.GetCompoundStructure();
                    IList<CompoundStructureLayer> compoundStructureLayers = vv.GetLayers();

                    // Only layer 0 is changed; if the duplicated type has more layers, the others
                    // keep their material and width.
                    compoundStructureLayers[0].MaterialId = material.Id;
                    vv.SetLayers(compoundStructureLayers);
                    // SetLayerWidth takes feet, so the thickness is converted first.
                    vv.SetLayerWidth(0, floor.OriginModel.FloorThick.MmToFeet());

                    newType.SetCompoundStructure(vv);
                    floorTypes.Add(newType);
                }

            }
            return floorTypes;
        }

        private string GetTypeName(FloorModel floor)
        {
            // The name joins thickness and PC flag; 120 and true give FloorThick-120-PC, and
            // GetFloorType depends on this same format to find the type again.
            string isPC = floor.IsPC ? "PC" : "Structural";
            string name = string.Format("FloorThick-{0}-{1}", floor.FloorThick, isPC);
            return name;
        }
        #endregion
        /// <summary>
        /// 创建实体
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="profile"></param>
        /// <param name="shapeModel"></param>
        /// <returns></returns>
        private Extrusion CreateExtrusion(Document familyDoc, CurveArray profile, FloorShapeModel shapeModel)
        {
            // Extrudes the profile upward from z 0 by the model's PcThick converted to feet.
            Extrusion extrusion = CreateExtrusions(familyDoc, profile, shapeModel.OriginModel.PcThick.MmToFeet());
            return extrusion;
        }

        /// <summary>
        /// 创建实体
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="curveArray"></param>
        /// <param name="thickness"></param>
        /// <returns></returns>
        private Extrusion CreateExtrusions(Document familyDoc, CurveArray curveArray, double thickness)
        {
            // A sketch plane through the origin with normal +Z is created on each call; the
            // profile becomes a single loop, and the extrusion is solid.
            XYZ normal = XYZ.BasisZ;
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero);
            CurveArrArray array = new CurveArrArray();
            array.Append(curveArray);
            Extrusion extrusion = familyDoc.FamilyCreate.NewExtrusion(true, array, sketchPlane, thickness);
            return extrusion;
        }
        /// <summary>
        /// 获取楼板轮廓线
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private CurveArray GetProfile(List<Point2i> shape)
        {
            // Joins each point to the next and the last back to the first, so four points give
            // four lines; the first point must not be repeated at the end, because a closing line
            // between equal points cannot be created.
            CurveArray profile = new CurveArray();
            for (int i = 0; i < shape.Count; i++)
            {
                XYZ pspt = new XYZ(shape[i].X.MmToFeet(), shape[i].Y.MmToFeet(), 0);
                XYZ pCrv;
                if (i == shape.Count - 1)
                {
                    XYZ pspet = new XYZ(shape[0].X.MmToFeet(), shape[0].Y.MmToFeet(), 0);
                    profile.Append(Line.CreateBound(pspt, pspet));
                    break;
                }
                else
                {
                    pCrv = new XYZ(shape[i + 1].X.MmToFeet(), shape[i + 1].Y.MmToFeet(), 0);
                }
                profile.Append(Line.CreateBound(pspt, pCrv));
            }
            return profile;
        }


        /// <summary>
        /// 获得楼板的轮廓，原点偏移，xy长度   (transform xy to 0 start)
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="origin"></param>
        /// <param name="xlen"></param>
        /// <param name="ylen"></param>
        /// <returns></returns>
        private CurveArray GetSlabProfile(List<Point2i> shape, out Point2i origin, out int xlen, out int ylen)
        {
            // Sorting the X and Y values gives the bounding box: points with X from 1000 to 4000
            // and Y from 500 to 2500 yield xlen 3000, ylen 2000 and origin (1000, 500).
            CurveArray profile = new CurveArray();
            var xs = shape.Select(t => t.X).OrderBy(t => t).ToList();//获取左右两个数
            var ys = shape.Select(t => t.Y).OrderBy(t => t).ToList();
            xlen = xs.Last() - xs.First();
            double xlength = xlen.MmToFeet();
            ylen = ys.Last() - ys.First();
            double ylength = ylen.MmToFeet();
            origin = new Point2i(xs.First(), ys.First());

            // The rectangle goes from the origin up, across and back down, so the family outline
            // always starts at (0, 0) wherever the polygon lay; notches are left to CutChip.
            List<Line> lines = new List<Line>();
            var start = XYZ.Zero;
            var left = new XYZ(0, ylength, 0);
            var leftUp = new XYZ(xlength, ylength, 0);
            var rightDown = new XYZ(xlength, 0, 0);
            var line01 = Line.CreateBound(start, left);
            var line12 = Line.CreateBound(left, leftUp);
            var line23 = Line.CreateBound(leftUp, rightDown);
            var line40 = Line.CreateBound(rightDown, start);
            lines.Add(line01);
            lines.Add(line12);
            lines.Add(line23);
            lines.Add(line40);
            foreach (var line in lines)
            {
                profile.Append(line);
            }
            return profile;
        }
        /// <summary>
        /// 切角
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcSlab"></param>
        /// <param name="elemLines"></param>
        /// <param name="mainExtrusion"></param>
        /// <param name="shape"></param>
        private void CutChip(Document familyDoc, PCSlab pcSlab, List<Line> elemLines, Extrusion mainExtrusion, List<Point2i> shape)
        {
            //楼板四个角的信息
            FloorCornelModel floorCornelModel = shape.GetFloorCorners();
            // 这是楼板的切角信息
            List<CutChipData> cutChipDataList = new List<CutChipData>();//切角信息
            // Each corner reported by GetFloorCorners becomes a rectangle placed by its distance
            // from the slab's left and bottom edges. Top corners start at Width - Ylength and
            // right corners at Length - Xlength, so for Width 2000 and a top-left corner 300 high,
            // DistanceToBottom is 1700.
            if (floorCornelModel.LeftUpCorner.IsHaveCorner)
            {
                CornerModel corner = floorCornelModel.LeftUpCorner;
                CutChipData cutChipData = new CutChipData()
                {
                    MarkPosition = "LeftTop",// 名称
                    DistanceToLeft = 0,
                    DistanceToBottom = pcSlab.Width - corner.Ylength,
                    Length = corner.Xlength,
                    Width = corner.Ylength,
                    Position = OpeningPosition.LeftTop
                };
                cutChipDataList.Add(cutChipData);
            }
            if (floorCornelModel.LeftDownCorner.IsHaveCorner)
            {
                CornerModel corner = floorCornelModel.LeftDownCorner;
                CutChipData cutChipData = new CutChipData()
                {
                    MarkPosition = "LeftBottom",// 名称
                    DistanceToLeft = 0,
                    DistanceToBottom = 0,
                    Length = corner.Xlength,
                    Width = corner.Ylength,
                    Position = OpeningPosition.LeftBottom
                };
                cutChipDataList.Add(cutChipData);
            }
            if (floorCornelModel.RightUpCorner.IsHaveCorner)
            {
                CornerModel corner = floorCornelModel.RightUpCorner;
                CutChipData cutChipData = new CutChipData()
                {
                    MarkPosition = "RightTop",// 名称
                    DistanceToLeft = pcSlab.Length - corner.Xlength,
                    DistanceToBottom = pcSlab.Width - corner.Ylength,
                    Length = corner.Xlength,
                    Width = corner.Ylength,
                    Position = OpeningPosition.RightTop
                };
                cutChipDataList.Add(cutChipData);
            }
            if (floorCornelModel.RightDownCorner.IsHaveCorner)
            {
                CornerModel corner = floorCornelModel.RightDownCorner;
                CutChipData cutChipData = new CutChipData()
                {
                    MarkPosition = "RightBottom",// 名称
                    DistanceToLeft = pcSlab.Length - corner.Xlength,
                    DistanceToBottom = 0,
                    Length = corner.Xlength,
                    Width = corner.Ylength,
                    Position = OpeningPosition.RightBottom
                };
                cutChipDataList.Add(cutChipData);
            }

            var combinableElements = new CombinableElementArray();

            foreach (var cutChipData in cutChipDataList)
            {
                // A corner with zero length or width is ignored, so no void is made for it.
                if (cutChipData.Width != 0 && cutChipData.Length != 0)
                {
                    // The void is built against the rectangle found from the bottom-face lines and
                    // runs through the full slab thickness.
                    Extrusion cutChip = CreateExtrusion(familyDoc, cutChipData, elemLines, pcSlab.Thickness);
                    List<Curve> curves = cutChip.GetExtrusionProfiles();
                    cutChipData.NeedCurves = curves;

                    //将切角矩形的位置到结果datamodle
                    var cutChipLines = curves.Where(a => a is Line).Cast<Line>().ToList();
                    var vertexPts = cutChipLines.GetLinePoints();
                    // Location is the mean of the points GetLinePoints returns for the void's
                    // outline.
                    var midPoint = vertexPts.Aggregate((a, b) => a + b) / vertexPts.Count;
                    RectangleOpening opening = new RectangleOpening()
                    {
                        ID = cutChip.Id.ToString(),
                        Left = cutChipData.DistanceToLeft,//距离y方向
                        Bottom = cutChipData.DistanceToBottom,//距离x方向
                        Length = cutChipData.Length,
                        Width = cutChipData.Width,
                        Location = new DbXYZ(midPoint.X, midPoint.Y, midPoint.Z),
                        Position = cutChipData.Position
                    };
                    pcSlab.RectangleOpenings.Add(opening);

                    // The corner's name is stored on the void under the CutChipGuid resource.
                    cutChip.SetData(Resources.CutChipGuid, "CutChipData", cutChipData.MarkPosition);

                    combinableElements.Append(cutChip);
                }
            }
            // The main extrusion is added only when at least one void exists, so CombineElements
            // is never called with the main extrusion alone.
            if (combinableElements.Size > 0)
            {
                combinableElements.Append(mainExtrusion);
                familyDoc.CombineElements(combinableElements);//合并实体 
            }

        }
        /// <summary>
        /// 创建切角实体
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="cutChipData"></param>
        /// <param name="elemLines"></param>
        /// <param name="thickness"></param>
        /// <returns></returns>
        Extrusion CreateExtrusion(Document familyDoc, CutChipData cutChipData, List<Line> elemLines, int thickness)
        {
            // Builds one void rectangle for a corner cut: it finds the rectangle corner that sorts
            // first under XYZComparer, takes the two edges meeting there, and steps along them by
            // the cut's distances and sizes.
            Extrusion extrusion = null;
            var pts = elemLines.GetRectangleVertexPoints();//顶点
            var lines = pts.GetPoints2Lines();
            pts.Sort(new XYZComparer());
            var position = pts.First();
            // Of the lines within 0.01 of the corner, the longest becomes line1 and the next
            // longest line2; ElementAt throws if fewer than two lines touch it.
            var line1 = lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(position) < 0.01).ElementAt(0);
            var line2 = lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(position) < 0.01).ElementAt(1);
            var bottomVector = line1.Direction;
            // A direction is flipped when its line ends at the corner, so both vectors point away
            // from the corner along the slab's edges.
            if (line1.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                bottomVector = -bottomVector;
            }
            var leftVector = line2.Direction;
            if (line2.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                leftVector = -leftVector;
            }

            int distanceToLeft = Convert.ToInt32(cutChipData.DistanceToLeft);
            int distanceToBottom = Convert.ToInt32(cutChipData.DistanceToBottom);
            int length = Convert.ToInt32(cutChipData.Length);
            int width = Convert.ToInt32(cutChipData.Width);

            var array = new CurveArrArray();
            var curveArray = new CurveArray();
            XYZ normal = XYZ.BasisZ;
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero);

            //w, h
            double bLength = line1.ApproximateLength;
            double lLength = line2.ApproximateLength;
            var lengthDirection = bottomVector;
            var widthDirection = leftVector;

            // The axes are swapped when the first one points along Y, so lengthDirection always follows the
            // slab length (X) and widthDirection the width (Y), matching DistanceToLeft and DistanceToBottom.
            if (bottomVector.IsAlmostEqualTo(XYZ.BasisY))
            {
                lengthDirection = leftVector;
                widthDirection = bottomVector;
                bLength = line2.ApproximateLength;
                lLength = line1.ApproximateLength;
            }
            // Example: with the corner at the origin, length along X, DistanceToLeft 2700 and
            // DistanceToBottom 0, the start point is 2700 along X, and adding Length and Width
            // along the two directions gives the other three corners.
            var left = position.Add(lengthDirection * distanceToLeft.MmToFeet());
            left = left.Add(widthDirection * distanceToBottom.MmToFeet());
            var leftUp = left.Add(lengthDirection * length.MmToFeet());
            var rightDown = left.Add(widthDirection * width.MmToFeet());
            var rightUp = rightDown.Add(lengthDirection * length.MmToFeet());

            var l1 = Line.CreateBound(left, leftUp);
            var l2 = Line.CreateBound(leftUp, rightUp);
            var l3 = Line.CreateBound(rightUp, rightDown);
            var l4 = Line.CreateBound(rightDown, left);

            curveArray.Append(l1);
            curveArray.Append(l2);
            curveArray.Append(l3);
            curveArray.Append(l4);
            array.Append(curveArray);
            // false makes the extrusion a void, extruded from z 0 by the slab thickness.
            extrusion = familyDoc.FamilyCreate.NewExtrusion(false, array, sketchPlane, thickness.MmToFeet());

            return extrusion;
        }


        private FloorType GetFloorType(List<FloorType> floortypes, FloorModel floor)
        {
            // Finds the type that CreateFloorTypes created or reused under the same name; First
            // throws when no type in the list has that name.
            string typeName = GetTypeName(floor);
            FloorType floorType = floortypes.First(x => x.Name.Equals(typeName));
            return floorType;
        }
    }
}

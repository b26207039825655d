/*
 * Imports a slab model from a JSON text file the user picks and builds it on one level of the
 * active Revit project. Invoke splits the shapes by IsPC. Cast-in-place shapes become ordinary
 * floors with generated floor types. Each precast shape gets its own family document holding an
 * extruded slab, bottom rebars, truss rebars, corner voids and switch boxes; that family is then
 * loaded into the project and placed. The slabInfo, viewModel and CommandData fields carry the
 * parsed precast data, the chosen level and the command context from Invoke into the progress
 * window's ContentRendered handler, which calls CreateSingleSlab once per shape. Every transaction
 * runs inside one transaction group that is assimilated at the end or rolled back on an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using DevExpress.Xpf.PropertyGrid;
using Newtonsoft.Json;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB.FloorCutChip;
using solraLor.XB.App.PCB.FloorModeling;
using solraLor.XB.App.PCBatchFloor.Views;
using solraLor.XB.App.PCB;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.License;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.Utilities.Json;
using pc = PC.Core.Model;
using pcbase = PC.Core.Base;
using PC.Core.Model;
using solraLor.XB.App.PCLevel;
using solraLor.XB.App.PCLevel.View;
using System.Windows.Forms;

namespace solraLor.XB.App.PCBatchFloor
{
    /// <summary>
    /// Manual mode means Revit opens no transaction for the command, so every model change below
    /// must sit inside the group and transactions the code opens itself.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    public class FloorShapeModeling : BaseCommand
    {
        #region Constructors

        /// <summary>
        /// Set in Invoke before the level dialog and read by CreateCastInPlaceFloors, the progress
        /// handler and CreateSingleSlab for SelectedLevelId; it is set back to null only after the
        /// progress window has closed normally.
        /// </summary>
        public LevelViewModel viewModel;

        #endregion

        #region Methods

        /// <summary>
        /// Stored in Invoke because CreateSingleSlab runs from a window event that has no access to
        /// the command arguments, yet needs the application to create family documents.
        /// </summary>
        private ExternalCommandData CommandData;

        /// <summary>
        /// The ribbon item is enabled only when the base check passes, functionControl contains the
        /// import key, and, if the tag is a UIApplication, a document is active. A tag that is not
        /// a UIApplication leaves the item enabled.
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {

            if (!base.CanExecute(parameter))
            {
                return false;
            }

            // A null string, an empty string and a string without the key all disable the command.
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("模型导入"))
            {
                return false;
            }

            UIApplication uiApp = parameter.Tag as UIApplication;
            if (uiApp != null)
            {
                return uiApp.ActiveUIDocument != null;
            }
            return true;
        }
        /// <summary>
        /// Holds only the IsPC true shapes plus the base point and the protect layer thickness.
        /// Invoke fills it; the progress handler iterates its ShapeModels, and CreateSingleSlab
        /// reads ProtectLayerThick from here for every slab.
        /// </summary>
        public pc.ExportFloorModel slabInfo = new pc.ExportFloorModel();
        /// <summary>
        /// Steps in order: check the document, pick and parse the file, split the shapes, choose
        /// the level, build cast-in-place floors, then build precast slabs under a progress window.
        /// An early return inside the using block leaves the group unassimilated, so disposing it
        /// rolls back anything already committed within it.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            TransactionStatus TransactionStatus_Floor = TransactionStatus.Uninitialized;
            // Once Assimilate runs, the inner transactions become a single undo entry under this
            // name.
            using (TransactionGroup groupTransaction = new TransactionGroup(ActiveDocument, "楼板批量创建"))
            {
                try
                {
                    if (groupTransaction.Start() == TransactionStatus.Started)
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
                        //获取板块信息
                        CommandData = commandData;
                        // Only one .txt file can be chosen; closing the dialog without OK ends the
                        // command as Cancelled before anything is created.
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        openFileDialog.Multiselect = false;
                        openFileDialog.Title = "请选择楼板模型文件";
                        openFileDialog.Filter = "txt文件|*.txt";
                        if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return Result.Cancelled;
                        }
                        // The text is read whole and parsed as JSON into ExportFloorModel by
                        // JsonToObject, so a malformed file throws and reaches the outer catch.
                        string floorJsonString = File.ReadAllText(openFileDialog.FileName);
                        string filename = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                        pc.ExportFloorModel floorInfo = floorJsonString.JsonToObject<pc.ExportFloorModel>();
                        pc.ExportFloorModel columnInfo = new pc.ExportFloorModel();
                        columnInfo.BasePoint = floorInfo.BasePoint;
                        // Shapes with IsPC false go only to columnInfo and become project floors;
                        // those with IsPC true go only to slabInfo and become precast families. No
                        // shape lands in both lists.
                        columnInfo.ShapeModels = floorInfo.ShapeModels.Where(t => t.OriginModel.IsPC == false).Select(x => x).ToList();
                        slabInfo.BasePoint = floorInfo.BasePoint;
                        slabInfo.ProtectLayerThick = floorInfo.ProtectLayerThick;
                        slabInfo.ShapeModels = floorInfo.ShapeModels.Where(t => t.OriginModel.IsPC == true).Select(x => x).ToList();

                        FilteredElementCollector levelCollector = new FilteredElementCollector(ActiveDocument);
                        // Level ids are sorted by their integer value, so the list order and the
                        // default choice follow element id, not elevation. The project needs at
                        // least one level because First is taken from this list.
                        var levels = levelCollector.OfCategory(BuiltInCategory.OST_Levels).OfClass(typeof(Level)).ToElementIds().OrderBy(a => a.IntegerValue).ToList();
                        viewModel = new LevelViewModel();

                        foreach (ElementId id in levels)
                        {
                            // Each level is offered by its integer id, which is what
                            // SelectedLevelId later turns back into an ElementId.
                            viewModel.LevelList.Add(id.IntegerValue, ActiveDocument.GetElement(id).Name);
                        }
                        //默认选择第一个标高为创建标高
                        viewModel.SelectedLevelId = levels.First().IntegerValue;

                        LevelView view = new LevelView(viewModel);
                        // Modal dialog; after it closes, IsConfirm tells whether the user accepted
                        // a level.
                        view.ShowDialog();

                        if (viewModel.IsConfirm == false)
                        {
                            return Result.Cancelled;
                        }

                        // Cast-in-place floors are built first and committed in their own
                        // transactions, so they stay even if the precast loop is stopped part way.
                        CreateCastInPlaceFloors(columnInfo);
                        try
                        {
                            // ShowDialog blocks until the ContentRendered handler has built the
                            // slabs and called JobCompleted; an exception thrown from the handler
                            // is caught below.
                            ProgressStatusUI OprogressStatus = new ProgressStatusUI();
                            OprogressStatus.ContentRendered += new EventHandler(ProgressBarUI_ContentRendered);
                            // Slab creation runs from ContentRendered, so the progress window is
                            // visible before the work starts. Errors inside undo the whole run.
                            OprogressStatus.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            message = ex.Message + "\n" + ex.StackTrace;
                            groupTransaction.RollBack();
                            return Result.Failed;
                        }
                        // Reached only on the success path; the cancel and failure returns leave
                        // the field set.
                        viewModel = null;
                    }
                    // Merges every committed inner transaction into one undo step.
                    TransactionStatus_Floor = groupTransaction.Assimilate();
                }
                catch (Exception ex)
                {
                    // Any exception, whether from reading the file, parsing the JSON or a Revit
                    // API call, discards the whole group and returns the message with its stack
                    // trace.
                    groupTransaction.RollBack();
                    message = ex.Message + "\n" + ex.StackTrace;
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// 现浇楼板：在所选标高上建其楼板类型和楼板，各在其事务中（选标高窗口之后、逐块预制板之前）
        /// </summary>
        private void CreateCastInPlaceFloors(pc.ExportFloorModel columnInfo)
        {
            List<FloorType> floortypes = new List<FloorType>();

            // CreateFloorTypes returns the full list of project floor types plus the new ones, and
            // CreateFloor picks from that list by name, so the types must be made first.
            using (Transaction transCreateFloorType = new Transaction(ActiveDocument, "创建楼板类型"))
            {
                transCreateFloorType.Start();
                floortypes = CreateFloorTypes(ActiveDocument, columnInfo);
                transCreateFloorType.Commit();
            }
            using (Transaction trans = new Transaction(ActiveDocument, "创建楼板"))
            {
                trans.Start();
                // All cast-in-place floors go on the chosen level; their height comes from each
                // shape's TopLevel, applied in CreateFloor.
                Level selectedLevel = ActiveDocument.GetElement(new ElementId(viewModel.SelectedLevelId)) as Level;
                CreateFloor(ActiveDocument, columnInfo, selectedLevel, floortypes);
                trans.Commit();
            }
        }

        /// <summary>
        /// Runs on the UI thread after the window first draws and builds each slab synchronously,
        /// updating the status after each one. With 4 shapes, after the third (i = 2) progress is 3
        /// and the percent is 3 / 4 * 100 = 75.
        /// </summary>
        private void ProgressBarUI_ContentRendered(object sender, EventArgs e)
        {
            ProgressStatusUI progressWindow = sender as ProgressStatusUI;
            if (progressWindow == null)
            {
                throw new Exception("Error trying to create progress bar window");
            }
            // Taken once; the list does not change during the loop.
            var totalShapeModels = slabInfo.ShapeModels.Count();
            for (int i = 0; i < totalShapeModels; i++)
            {
                CreateSingleSlab(slabInfo.ShapeModels[i], viewModel);
                double progress = i + 1;
                int percent = (progress / totalShapeModels * 100.0).GetInt();
                progressWindow.UpdateStatus($"总数: {totalShapeModels}, 当前完成数量: {progress}", percent);
                // The cancel flag is read only after a slab finishes, so the current slab always
                // completes and earlier ones stay; breaking out still reaches JobCompleted.
                if (progressWindow.ProcessCancelled)
                {
                    break;
                }
            }

            progressWindow.JobCompleted();
        }
        /// <summary>
        /// Builds one precast slab as a family. It creates a family document from the generic model
        /// template in the versioned family folder, extrudes a rectangle at the local origin, adds
        /// bottom rebars, trusses, corner voids and boxes, loads the family into the project and
        /// places it at the shape's minimum corner. Truss settings come from the first truss, and
        /// the defaults below apply when the shape has none.
        /// </summary>
        private void CreateSingleSlab(pc.FloorShapeModel shapeModel, LevelViewModel viewModel)
        {
            // 通过族模板族文档
            Document familyDoc = CommandData.Application.Application.NewFamilyDocument(Path.Combine(FamilyPath + RevitVersion, "公制常规模型.rft"));
            // If no family document is created this shape is skipped silently and the loop moves
            // on.
            if (familyDoc == null)
            {
                return;
            }

            pcbase.Point2i origin;
            FloorModel floorData = shapeModel.OriginModel;
            // Force direction is X when IsXOfForceDirection is true, otherwise Y.
            RebarDirection direction = shapeModel.OriginModel.IsXOfForceDirection ? RebarDirection.X : RebarDirection.Y;

            //桁架筋宽度类型默认为80
            TrussWidthOption trussWidthType = TrussWidthOption.W80;
            //桁架筋高默认为80
            int trussHeight = 80;
            //桁架筋间距默认为600
            int TrussSpacing = 600;
            //上弦筋直径类型默认为D12
            TrussTopRebarDiameterType TopRebarDiameterType = TrussTopRebarDiameterType.D12;
            //桁架筋布置方向类型默认为X
            RebarDirection direction_Truss = RebarDirection.X;
            // Only the first truss is read. A width other than 100 stays W80, and a top diameter
            // other than 8 or 10 stays D12.
            if (shapeModel.Trusses.Any())
            {
                var truss = shapeModel.Trusses.First();
                if (truss.Width == 100)
                {
                    trussWidthType = TrussWidthOption.W100;
                }
                trussHeight = truss.Heigh;
                // Spacing is measured only with three or more trusses; with one or two the default
                // of 600 is kept.
                if (shapeModel.Trusses.Count > 2)
                {
                    // Truss centers are ordered by their projection onto the first-listed normal,
                    // that is, across the run. GetDisFromOrderedPoints then returns the largest
                    // gap: centers at 0, 600, 1200 and 1750 along the normal give gaps 600, 600
                    // and 550, so the spacing is 600.
                    var orderedPts = shapeModel.Trusses.OrderBy(t => TransToXYZ(t.GetCenter()).DotProduct(TransToXYZ(t.GetVerticalNormal()))).Select(x => x.GetCenter()).ToList();
                    TrussSpacing = GetDisFromOrderedPoints(orderedPts);
                }
                if (truss.TopDiameter == 8)
                {
                    TopRebarDiameterType = TrussTopRebarDiameterType.D8;
                }
                if (truss.TopDiameter == 10)
                {
                    TopRebarDiameterType = TrussTopRebarDiameterType.D10;
                }
                // A truss counts as running along Y only if its Y span exceeds 100 mm; otherwise
                // the X default holds.
                bool istrussDirectionY = Math.Abs(truss.End.Y - truss.Start.Y) > 100;
                if (istrussDirectionY)
                {
                    direction_Truss = RebarDirection.Y;
                }
            }
            //设置楼板实体参数
            FloorModelingModel floorModeling = new FloorModelingModel
            {
                ForceDirection = direction,
                FloorThickness = shapeModel.OriginModel.PcThick,
                FloorProtectThickness = slabInfo.ProtectLayerThick,
                //默认取C30
                SlabConcreteGrade = solraLor.XB.App.PCB.FloorModeling.ConcreteGrade.C30,
                //画的时候默认的配置，不会进行改变
                TrussWidthType = trussWidthType,
                TrussHeight = trussHeight,
                TrussSpacing = TrussSpacing,
                TopRebarDiameterType = TopRebarDiameterType,
                ThrussDiretion = direction_Truss,
                //X方向底筋
                Diameter_X = floorData.RebarDiatemerInX,
                Spacing_X = floorData.RebarSpacingInX,
                //第一排横向板筋中心线距板左边线距离
                FirstSideSpacing_X = floorData.xToEdge,
                //默认是取两边的距离，和图纸同步
                SteelBarExtendMode_X = SteelBarExtendModeOptions_X.Both,
                LeftExtendLength = floorData.LeftHook.Length,
                LeftBendHook = !(floorData.LeftHook.Angle == 0),
                RightExtendLengt = floorData.RightHook.Length,
                RightBendHook = !(floorData.RightHook.Angle == 0),

                //Y方向底筋
                Diameter_Y = floorData.RebarDiatemerInY,
                Spacing_Y = floorData.RebarSpacingInY,
                //第一排横向板筋中心线距板左边线距离
                FirstSideSpacing_Y = floorData.yToEdge,
                //默认是取两边的距离，和图纸同步
                SteelBarExtendMode_Y = SteelBarExtendModeOptions_Y.Both,
                BottomExtendLength = floorData.UpHook.Length,
                BottomBendHook = !(floorData.UpHook.Angle == 0),
                TopExtendLength = floorData.DownHook.Length,
                TopBendHook = !(floorData.DownHook.Angle == 0),

            };

            // Record later attached to the loaded family. Grade and seismic rating are fixed here.
            // Length, Width, Profiles, Rebars, TrussRebars, RectangleOpenings and ElectricalBoxs
            // are filled in by the steps that follow.
            solraLor.XB.DB.PCSlab pcSlab = new solraLor.XB.DB.PCSlab
            {
                ConcreteGrade = solraLor.XB.DB.ConcreteGrade.C30,
                Thickness = shapeModel.OriginModel.PcThick,
                SeismicRating = solraLor.XB.DB.SeismicRating.SeismicGrade2,
                ProtectiveLayerThickness = slabInfo.ProtectLayerThick,
                Profiles = new List<Line>(),
                LeftRebarExtendLength = floorModeling.LeftExtendLength,
                RightRebarExtendLength = floorModeling.RightExtendLengt,
                TopRebarExtendLength = floorModeling.TopExtendLength,
                BottomRebarExtendLength = floorModeling.BottomExtendLength
            };

            // Keeps the boxes placed in the family so the next transaction can set their schedule
            // level.
            List<FamilyInstance> allboxs = new List<FamilyInstance>();


            // All slab geometry, rebars, voids and boxes are made in this single transaction in
            // the family document.
            using (Transaction trans = new Transaction(familyDoc, "创建叠合板族实例"))
            {
                trans.Start();
                // 创建叠合板主体 主体相对于点（0,0）
                //shape进去之前要进行相对转换
                int xlen;
                int ylen;
                // Returns the axis-aligned bounding rectangle of the shape, moved so its minimum
                // corner is at (0,0), and reports that corner as origin. The main body is
                // therefore always a rectangle, and CutChip later removes any corner notches.
                var profile = GetSlabProfile(shapeModel.FloorShape, out origin, out xlen, out ylen);

                // Extruded upward from z = 0 by PcThick.
                Extrusion mainExtrusion = CreateExtrusion(familyDoc, profile, shapeModel);
                if (mainExtrusion == null)
                {
                    return;
                }
                // Length and Width are bounding-box sizes in mm. CreateRebars uses them in its
                // hook tests and CutChip uses them to place corner voids, so they are set before
                // those calls.
                pcSlab.Length = xlen;
                pcSlab.Width = ylen;
                floorModeling.FloorLength = xlen;
                floorModeling.FloorWidth = ylen;
                // floorModeling is attached only after its FloorLength and FloorWidth are known.
                mainExtrusion.SetData(Resources.PCBMainExtrusion, "MianExtrusion", floorModeling);
                // The face whose normal is -Z is the slab underside; its straight edges are passed
                // to CutChip as the outline for locating the slab corner.
                var faces = PcbFloorUitils.GetFaces(mainExtrusion).ToList();
                var topFace = GeometryUtils.GetFace(faces, -XYZ.BasisZ);
                var edges = GeometryUtils.GetFaceEdges(topFace).Where(a => a is Line).Cast<Line>().ToList();
                // Every straight edge of every face is added once. An edge counts as already
                // present when an existing profile line passes within 0.01 ft of its midpoint,
                // since neighbouring faces share edges.
                foreach (var face in faces)
                {
                    var faceedges = GeometryUtils.GetFaceEdges(face);
                    var lines = faceedges.Where(a => a is Line).Cast<Line>().ToList();
                    foreach (var element in lines)
                    {
                        var midPoint = element.CenterPoint();
                        var check = pcSlab.Profiles.Where(a => a != null && a.Distance(midPoint) < 0.01).Any();
                        if (!check)
                        {
                            pcSlab.Profiles.Add(element);
                        }
                    }
                }
                //底面和顶面
                PlanarFace downFace = GeometryUtils.GetFace(faces, -XYZ.BasisZ);
                PlanarFace upFace = GeometryUtils.GetFace(faces, XYZ.BasisZ);

                // 查找底筋钢筋族
                Family bottomRebarsFamily = FamilyTools.GetFamily(familyDoc, "叠合板底筋钢筋族", FamilyPath + RevitVersion);
                Family trussRebarFamily = FamilyTools.GetFamily(familyDoc, "参数化桁架筋", FamilyPath + RevitVersion);
                Family boxFamily = FamilyTools.GetFamily(familyDoc, "86Box", FamilyPath + RevitVersion);

                // 创建底筋钢筋族

                CreateRebars(bottomRebarsFamily, shapeModel, pcSlab, slabInfo.ProtectLayerThick);
                // Both rebar kinds are placed before the corner voids are combined with the slab;
                // they read cover from slabInfo and the slab size set above.
                CreateTrussRebars(trussRebarFamily, shapeModel, pcSlab, slabInfo.ProtectLayerThick, downFace);


                // Voids are built in slab coordinates from the underside edges and pcSlab's Length
                // and Width.
                CutChip(familyDoc, pcSlab, edges, mainExtrusion, shapeModel.FloorShape);
                // Boxes are placed only when the shape lists electrical box points.
                if (shapeModel.ElectricalBoxes.Any())
                {
                    allboxs = putBox(boxFamily, pcSlab, shapeModel, upFace);
                }
                trans.Commit();
            }

            // The schedule level of each box is set to the template level with that name, but only
            // if the level exists and at least one box was placed.
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
            var systemLevels = collector.OfClass(typeof(Autodesk.Revit.DB.Level)).Cast<Level>().ToList();
            Level info = systemLevels.Where(a => a.Name == "参照标高").FirstOrDefault();
            if (info != null && allboxs.Any())
            {
                using (Transaction transaction = new Transaction(familyDoc, "设置86线盒标高"))
                {
                    transaction.Start();
                    foreach (var box in allboxs)
                    {
                        //设置明细表标高
                        box.LookupParameter("明细表标高").Set(info.Id);
                    }
                    familyDoc.Regenerate();
                    transaction.Commit();
                }
            }
                      
            // 加载族到文档
            Family floorFamily = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
            // The family document is closed without saving; floorFamily, the copy loaded into the
            // project, is what the rest of the method uses.
            familyDoc.Close(false);

            //族加载到项目内以后写入扩展存储
            using (Transaction trans = new Transaction(ActiveDocument, "创建叠合板族实例"))
            {
                trans.Start();
                // Every precast slab goes on the same chosen level.
                Level selectedLevel = ActiveDocument.GetElement(new ElementId(viewModel.SelectedLevelId)) as Level;

                // 放置点
                XYZ pos = new XYZ(((int)origin.X).MmToFeet(), ((int)origin.Y).MmToFeet(), 0);

                // Placement point is the shape's minimum corner converted from mm to feet with z =
                // 0, so a shape whose minimum corner is (1000, 2000) has its local origin land at
                // (1000, 2000) mm. The height is set by the offset inside CreateNewFamilyInstance.
                CreateNewFamilyInstance(floorFamily, shapeModel.OriginModel,
                    selectedLevel, pos);
                // pcSlab, now holding geometry, rebars, openings and boxes, is attached to the
                // project family inside this project transaction.
                floorFamily.SetData(Resources.ExternalGuid, "pcFloorData", pcSlab);
                trans.Commit();
            }

        }
        
        #region 创建开关盒

        /// <summary>
        /// 创建开关盒,放置在叠合板上层表面
        /// </summary>
        /// <param name="topFace"></param>
        /// <returns></returns>
        private List<FamilyInstance> putBox(Family boxFamily, solraLor.XB.DB.PCSlab pcSlab, pc.FloorShapeModel shapeModel, PlanarFace topFace)
        {
            // Places one box per ElectricalBoxes point on the given face, snapped to a 20 mm grid.
            // Each box is recorded in pcSlab.ElectricalBoxs with the snapped mm values as Left and
            // Bottom and the foot location as Location.
            var familyDoc = boxFamily.Document;
            List<FamilyInstance> allbox = new List<FamilyInstance>();
            var symbols = boxFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol box = symbols.First();
            if (box == null)
            {
                return allbox;
            }
            //直接复制之前的类型进行放置，
            box = symbols.First().Duplicate("楼板86线盒") as FamilySymbol;
            box.LookupParameter("楼板厚度").Set(pcSlab.Thickness.MmToFeet());
            if (!box.IsActive)
            {
                box.Activate();
            }
            foreach (var eboPoint in shapeModel.ElectricalBoxes)
            {
                //插入点要模20取整
                var modelX = GetModule(eboPoint.X, 20);
                // Both coordinates are snapped to multiples of 20 by GetModule before conversion
                // to feet.
                var modelY = GetModule(eboPoint.Y, 20);
                XYZ pos = new XYZ(modelX.MmToFeet(), modelY.MmToFeet(), 0);
                var boxInstance = familyDoc.FamilyCreate.NewFamilyInstance(topFace, pos, XYZ.Zero, box);
                allbox.Add(boxInstance);
                // ID is the box's element id inside the family document.
                solraLor.XB.DB.ElectricalBox boxData = new solraLor.XB.DB.ElectricalBox
                {
                    ID = boxInstance.Id.IntegerValue.ToString(),
                    Name = "86线盒",
                    Left = modelX,
                    Bottom = modelY,
                    Location = new solraLor.XB.DB.DbXYZ(pos.X, pos.Y, pos.Z),
                };
                //添加其他属性值
                pcSlab.ElectricalBoxs.Add(boxData);
            }
            return allbox;
        }
        /// <summary>
        /// 计算数取模
        /// </summary>
        /// <param name="number"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        private int GetModule(int number, int module)
        {
            // A zero module returns the number unchanged instead of dividing by zero.
            if (module == 0)
            {
                return number;
            }
            // The result is always a whole multiple of module. Which multiple depends on how
            // GetInt turns the quotient into an int; 57 with module 20 gives 2.85 before GetInt.
            return ((double)number / (double)module).GetInt() * module;
        }
        #endregion
        #region 计算桁架筋间距
        /// <summary>
        /// 根据排序点集计算相邻点的最大间距
        /// </summary>
        /// <param name="orderedPts"></param>
        /// <returns></returns>
        private int GetDisFromOrderedPoints(List<pcbase.Point2i> orderedPts)
        {
            // Collects the distance between each pair of consecutive points, converted by GetInt,
            // and returns the largest. It is called only with more than two points, so the list is
            // never empty there.
            List<int> pconnect = new List<int>();
            for (int i = 0; i < orderedPts.Count - 1; i++)
            {
                var p1 = orderedPts[i];
                var p2 = orderedPts[i + 1];
                var distance = p1.GetDisTo(p2).GetInt();
                pconnect.Add(distance);
            }

            return pconnect.Max();
        }

        /// <summary>
        /// Keeps raw millimetre values; it is used only to order points by dot product, where scale
        /// does not change the order.
        /// </summary>
        private XYZ TransToXYZ(pcbase.Point2i pt) => new XYZ(pt.X, pt.Y, 0);
        #endregion
        #region 板块钢筋创建
        /// <summary>
        /// 创建钢筋（只画底筋）
        /// </summary>
        /// <param name="family"></param>
        /// <param name="shapeModel"></param>
        /// <param name="pcSlab"></param>
        private void CreateRebars(Family family, pc.FloorShapeModel shapeModel, solraLor.XB.DB.PCSlab pcSlab, int ProtectiveLayerThickness)
        {
            // Places one bottom rebar instance per straight rebar and adds a StraightRebar record
            // to pcSlab.Rebars. X bars and Y bars sit in two stacked layers, with the layer along
            // the force direction placed lower.
            var familyDoc = family.Document;
            var symbols = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
            var materials = collector.OfClass(typeof(Material)).Cast<Material>().ToList();
            // Reuses a material named BottomRebarMaterial or creates it by duplicating the first
            // material and colouring it, so the family document needs at least one material.
            var rebarMaterial = materials.Where(a => a.Name == "BottomRebarMaterial").FirstOrDefault();
            if (rebarMaterial == null)
            {
                rebarMaterial = (materials.First()).Duplicate("BottomRebarMaterial");
                var color = new Color(127, 223, 255);
                rebarMaterial.Color = color;
                rebarMaterial.SurfacePatternColor = color;
                rebarMaterial.CutPatternColor = color;
            }
            XYZ normalx = XYZ.BasisX;
            XYZ normaly = XYZ.BasisY;
            var rebar = symbols.First();
            if (!rebar.IsActive)
            {
                rebar.Activate();
            }
            // Layer heights in mm above the slab bottom, with cover 15, dX 10 and dY 8 and X as
            // the force direction: X bars center at 15 + 5 = 20 and Y bars at 15 + (10 + 4) = 29.
            // Integer division halves odd diameters downward.
            int offsetMultiplierX = -1;
            int offsetToBottomX = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX / 2;
            int offsetToBottomY = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY / 2);
            // With Y as the force direction the order flips: using the same inputs, X bars sit at
            // 15 + 5 + 8 = 28 and Y bars at 15 + 4 = 19. The multiplier also flips, which changes
            // the sign of the per-bar diameter correction.
            if (!shapeModel.OriginModel.IsXOfForceDirection)
            {
                offsetMultiplierX = 1;
                offsetToBottomX = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX / 2 + shapeModel.OriginModel.RebarDiatemerInY;
                offsetToBottomY = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY / 2;
            }
            //此时就认为板块形状的本身没有钢筋类型，也要放置对应的钢筋，不然会报错.
            if (shapeModel.straightRebars.Count == 0) return;
            // Nothing is placed when there are no straight bars, but the material and symbol
            // activation above have already run. A hook is flagged only when a bar end reaches
            // more than 150 mm outside the slab's 0 to Length or 0 to Width range.
            int rebarOffsetFromBoard = 150;
            foreach (var ele in shapeModel.straightRebars)
            {
                double startX = ele.Start.X.MmToFeet();
                double startY = ele.Start.Y.MmToFeet();
                double endX = ele.End.X.MmToFeet();
                double endY = ele.End.Y.MmToFeet();
                var minx = Math.Min(ele.Start.X, ele.End.X);
                var maxx = Math.Max(ele.Start.X, ele.End.X);
                var miny = Math.Min(ele.Start.Y, ele.End.Y);
                var maxy = Math.Max(ele.Start.Y, ele.End.Y);
                // A bar whose normalized direction has an X component above 0.99 in absolute value
                // is an X bar. Every other bar, diagonal ones included, goes through the Y branch.
                XYZ startPoint = new XYZ(startX, startY, 0);
                XYZ endPoint = new XYZ(endX, endY, 0);
                //如果起点终点同Y(大于0.99为同X）
                if (Math.Abs((endPoint - startPoint).Normalize().X) > 0.99)
                {
                    // X bars are turned to run toward +X, so the family's left side is the
                    // smaller-X end, matching the left hook test below.
                    if (endPoint.X < startPoint.X)
                    {
                        var swapPoint = startPoint;
                        startPoint = endPoint;
                        endPoint = swapPoint;
                    }
                    //Z起点为底面高度+板厚 ,用mmtofeet进行转化时，转化出来的小数点后面会有好几位
                    //保护层为30，c30板块为140，那么下面筋的偏移为30+（140-10*2)/2=90,保护层为30，钢筋放置的中心点为30+70/2=65.
                    //根据直径计算偏移值
                    var ztop = offsetToBottomX + offsetMultiplierX * (ele.Diameter - shapeModel.OriginModel.RebarDiatemerInX) / 2;
                    // Corrects for bars thicker or thinner than the nominal dX. With X force
                    // (multiplier -1), dX 10 and a 12 mm bar: 20 + (-1) * 2 / 2 = 19. A 1 mm
                    // difference adds nothing because of integer division.
                    startPoint = startPoint.Add(XYZ.BasisZ * ztop.MmToFeet());
                    endPoint = endPoint.Add(XYZ.BasisZ * ztop.MmToFeet());

                    // The family is inserted at the bar center and spans half the bar length to
                    // each side, so both side lengths are line.Length / 2 in feet.
                    Line line = Line.CreateBound(startPoint, endPoint);
                    // 计算钢筋的挂钩长度

                    double leftHookLength = line.Length / 2;
                    // 计算钢筋的挂钩长度
                    double rightHookLength = line.Length / 2;
                    //Z轴面钢筋族的插入点为直径中心点；
                    XYZ centerPoint = LineUtils.GetCurveCenter(line);
                    //板外边引出的钢筋要弯钩，但是板内侧的要弯钩

                    int BoladangoL = 0;
                    int BoladangoR = 0;
                    int LeftHookAngle = 0;
                    int RightHookAngle = 0;

                    // Example: Length 3000, a bar from -200 to 3100 and both hook angles above 0.
                    // The left end is flagged because -200 < -150; the right end is not because
                    // 3100 < 3150.
                    if ((shapeModel.OriginModel.LeftHook.Angle > 0) && (minx < -rebarOffsetFromBoard))
                    {
                        BoladangoL = 1;
                        LeftHookAngle = shapeModel.OriginModel.LeftHook.Angle;
                    }
                    if ((shapeModel.OriginModel.RightHook.Angle > 0) && (maxx > (pcSlab.Length + rebarOffsetFromBoard)))
                    {
                        BoladangoR = 1;
                        RightHookAngle = shapeModel.OriginModel.RightHook.Angle;
                    }
                    // 在底面下面插入钢筋族

                    FamilyInstance pcRebar = familyDoc.FamilyCreate.NewFamilyInstance(centerPoint, rebar, line.Direction, null, StructuralType.NonStructural);
                    // 必须设置材料  ，直接用的板的材料名称，否则明细表里面板块的钢筋信息和板本身用的材料不在同一个阶段，展现不出来.
                    // 半径
                    pcRebar.LookupParameter("钢筋半径").Set(ele.Diameter.MmToFeet() / 2);
                    // Lengths are in feet; the hook flags are 0 or 1, and the material is set from
                    // the shared rebar material.
                    pcRebar.LookupParameter("左侧长度").Set(leftHookLength);
                    pcRebar.LookupParameter("右侧长度").Set(rightHookLength);
                    pcRebar.LookupParameter("左侧弯钩").Set(BoladangoL);
                    pcRebar.LookupParameter("右侧弯钩").Set(BoladangoR);
                    pcRebar.LookupParameter("材质").Set(rebarMaterial.Id);
                    //写入扩展存储
                    pcRebar.SetData(Resources.RebarGuid, "RebarData", pcRebar.Id.IntegerValue.ToString());

                    // Hook records use the angle from the tests above (0 when not flagged) with a
                    // fixed length of 40 and radius of 16.
                    solraLor.XB.DB.Hook Hook_Start = new solraLor.XB.DB.Hook()
                    {
                        Angle = LeftHookAngle,
                        Length = 40,
                        Radius = 16,
                    };
                    solraLor.XB.DB.Hook Hook_End = new solraLor.XB.DB.Hook()
                    {
                        Angle = RightHookAngle,
                        Length = 40,
                        Radius = 16,
                    };
                    // Length is taken in mm from the placed line, Center in feet, and Normal
                    // BasisX marks the bar as lying along X.
                    solraLor.XB.DB.StraightRebar Rebar = new solraLor.XB.DB.StraightRebar
                    {
                        Diameter = ele.Diameter,
                        ID = pcRebar.Id.IntegerValue.ToString(),
                        Length = line.Length.FeetToMm(2),
                        Name = "X方向钢筋",
                        RebarType = solraLor.XB.DB.RebarType.HRB400,
                        Center = centerPoint,
                        Normal = normalx,
                        StartHook = Hook_Start,
                        EndHook = Hook_End
                    };
                    // Every placed bar gets exactly one record.
                    pcSlab.Rebars.Add(Rebar);
                }
                else
                {
                    //Z起点为底面高度+板厚

                    //根据直径计算偏移值
                    var ztop = offsetToBottomY + offsetMultiplierX * (shapeModel.OriginModel.RebarDiatemerInY - ele.Diameter) / 2;
                    // The Y branch subtracts in the other order, nominal dY minus the bar
                    // diameter. With X force, dY 8 and a 10 mm bar: 29 + (-1) * (8 - 10) / 2 = 30.
                    // Y bars are not reoriented, so their start may be either end.
                    startPoint = startPoint.Add(XYZ.BasisZ * ztop.MmToFeet());
                    endPoint = endPoint.Add(XYZ.BasisZ * ztop.MmToFeet());

                    Line line = Line.CreateBound(startPoint, endPoint);
                    // 计算钢筋的挂钩长度

                    double leftHookLength = line.Length / 2;
                    // 计算钢筋的挂钩长度
                    double rightHookLength = line.Length / 2;
                    //Z轴面钢筋族的插入点为直径中心点；
                    XYZ centerPoint = LineUtils.GetCurveCenter(line);
                    //板外边引出的钢筋要弯钩，但是板内侧的要弯钩

                    int BoladangoL = 0;
                    int BoladangoR = 0;
                    int LeftHookAngle = 0;
                    int RightHookAngle = 0;

                    // DownHook is tested against the low-Y end and UpHook against the high-Y end.
                    // With Width 1500 and a bar from -160 to 1600, the low end is flagged when
                    // DownHook's angle is above 0, and the high end is not, because 1600 < 1650.
                    if ((shapeModel.OriginModel.DownHook.Angle > 0) && (miny < -rebarOffsetFromBoard))
                    {
                        BoladangoL = 1;
                        LeftHookAngle = shapeModel.OriginModel.DownHook.Angle;
                    }
                    if ((shapeModel.OriginModel.UpHook.Angle > 0) && (maxy > (pcSlab.Width + rebarOffsetFromBoard)))
                    {
                        BoladangoR = 1;
                        RightHookAngle = shapeModel.OriginModel.UpHook.Angle;
                    }
                    // 在底面下面插入钢筋族

                    FamilyInstance pcRebar = familyDoc.FamilyCreate.NewFamilyInstance(centerPoint, rebar, line.Direction, null, StructuralType.NonStructural);
                    // 必须设置材料  ，直接用的板的材料名称，否则明细表里面板块的钢筋信息和板本身用的材料不在同一个阶段，展现不出来.
                    // 半径
                    pcRebar.LookupParameter("钢筋半径").Set(ele.Diameter.MmToFeet() / 2);
                    pcRebar.LookupParameter("左侧长度").Set(leftHookLength);
                    pcRebar.LookupParameter("右侧长度").Set(rightHookLength);
                    pcRebar.LookupParameter("左侧弯钩").Set(BoladangoL);
                    pcRebar.LookupParameter("右侧弯钩").Set(BoladangoR);
                    pcRebar.LookupParameter("材质").Set(rebarMaterial.Id);
                    //写入扩展存储
                    pcRebar.SetData(Resources.RebarGuid, "RebarData", pcRebar.Id.IntegerValue.ToString());

                    solraLor.XB.DB.Hook Hook_Start = new solraLor.XB.DB.Hook()
                    {
                        Angle = LeftHookAngle,
                        Length = 40,
                        Radius = 16,
                    };
                    solraLor.XB.DB.Hook Hook_End = new solraLor.XB.DB.Hook()
                    {
                        Angle = RightHookAngle,
                        Length = 40,
                        Radius = 16,
                    };
                    // Same record layout as for X bars, with Normal BasisY.
                    solraLor.XB.DB.StraightRebar Rebar = new solraLor.XB.DB.StraightRebar
                    {
                        Diameter = ele.Diameter,
                        ID = pcRebar.Id.IntegerValue.ToString(),
                        Length = line.Length.FeetToMm(2),
                        Name = "Y方向钢筋",
                        RebarType = solraLor.XB.DB.RebarType.HRB400,
                        Center = centerPoint,
                        Normal = normaly,
                        StartHook = Hook_Start,
                        EndHook = Hook_End
                    };
                    pcSlab.Rebars.Add(Rebar);
                }

            }
        }

        private void CreateTrussRebars(Family family, pc.FloorShapeModel shapeModel, solraLor.XB.DB.PCSlab pcSlab, int ProtectiveLayerThickness, PlanarFace bottomFace)
        {
            // Places one face-based truss instance per truss line on the slab underside, and adds
            // a TrussRebar record for each. Every instance uses the same offset, the same
            // diameters and the same width and height, all taken from the first truss.
            var familyDoc = family.Document;
            var symbols = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol rebar = symbols.First();
            if (!rebar.IsActive)
            {
                rebar.Activate();
            }
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
            var materials = collector.OfClass(typeof(Material)).Cast<Material>().ToList();
            // Reuses a material named TrussRebarMaterial or makes it from the first material, the
            // same way as for bottom rebars.
            var rebarMaterial = materials.Where(a => a.Name == "TrussRebarMaterial").FirstOrDefault();
            if (rebarMaterial == null)
            {
                rebarMaterial = (materials.First()).Duplicate("TrussRebarMaterial");
                var color = new Color(128, 64, 64);
                rebarMaterial.Color = color;
                rebarMaterial.SurfacePatternColor = color;
                rebarMaterial.CutPatternColor = color;
            }

            List<Line> lines = new List<Line>();
            // With no trusses the method returns after the symbol and material setup.
            if (shapeModel.Trusses.Count == 0)
            {
                return;
            }
            var embedTruss = shapeModel.Trusses.First();
            bool isxforce = shapeModel.OriginModel.IsXOfForceDirection;
            // Here any change in X counts as an X truss, which differs from the 100 mm Y-span test
            // in CreateSingleSlab.
            bool istrussDirectionX = Math.Abs(embedTruss.End.X - embedTruss.Start.X) > 0;
            bool isconvinent = embedTruss.IsConvinentToBuild;
            //默认X桁架筋+受力筋+Y向筋方向放置  XY+Y,为buildeconvince
            int offsetFromControlLine = 0;
            // Offset from the slab bottom by case, with cover 15, dX 10 and dY 8. X force: an X
            // truss gives 33 when convenient and 15 + 10 - 6 = 19 otherwise, and a Y truss gives
            // 25. Y force: an X truss gives 23, and a Y truss gives 33 when convenient and 15 + 8
            // - 6 = 17 otherwise.
            int verticalOffset = 6;
            //默认是X方向受力XY方向放置，桁架筋方向为Y的添加一个判断
            if (isxforce)
            {
                if (istrussDirectionX)
                {
                    if (isconvinent)
                    {
                        offsetFromControlLine = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY);
                    }
                    else
                    {
                        offsetFromControlLine = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX - verticalOffset);
                    }
                }
                else
                {
                    offsetFromControlLine = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX);
                }
            }
            else
            {
                if (istrussDirectionX)
                {
                    offsetFromControlLine = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInY);
                }
                else
                {
                    if (isconvinent)
                    {
                        offsetFromControlLine = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY);
                    }
                    else
                    {
                        offsetFromControlLine = ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInY - verticalOffset);
                    }
                }
            }

            foreach (var truss in shapeModel.Trusses)
            {
                // Endpoints are converted to feet at z = 0; height above the face comes only from
                // the offset parameter.
                XYZ startPts = new XYZ(truss.Start.X.MmToFeet(), truss.Start.Y.MmToFeet(), 0);
                XYZ endPts = new XYZ(truss.End.X.MmToFeet(), truss.End.Y.MmToFeet(), 0);
                lines.Add(Line.CreateBound(startPts, endPts));
            }

            //60厚的保护层，进入的侧筋直径都为6，所以偏移的时候偏移值的计算要加上侧筋直径，否则会有一个重叠的位置
            int obliqueDiameter = 6;
            //60进和70厚的保护层，下弦筋直径都为6，所以要加上下弦筋的直径，否则90度转角的时候会有一个重叠问题.
            int bottomDiameter = 6;
            foreach (var line in lines)
            {
                // Hosted on the underside face reference along the truss line.
                FamilyInstance pcRebar = familyDoc.FamilyCreate.NewFamilyInstance(bottomFace.Reference, line, rebar);
                // The offset parameter is looked up under the first name, then under the second if
                // the first is absent.
                Parameter param = pcRebar.LookupParameter("偏移量");
                if (param == null)
                {
                    param = pcRebar.LookupParameter("偏移");
                }
                //底筋中心线距离板底表面的距离
                param.Set(offsetFromControlLine.MmToFeet());
                //设置上弦筋直径
                pcRebar.LookupParameter("面筋半径").Set((embedTruss.TopDiameter / 2d).MmToFeet());
                //设置下弦筋半径
                pcRebar.LookupParameter("底筋半径").Set((bottomDiameter / 2d).MmToFeet());
                //设置侧筋筋半径
                pcRebar.LookupParameter("侧筋半径").Set((obliqueDiameter / 2d).MmToFeet());
                //设置桁架筋总宽和总高
                pcRebar.LookupParameter("桁架筋总宽").Set(embedTruss.Width.MmToFeet());
                pcRebar.LookupParameter("桁架筋总高").Set(embedTruss.Heigh.MmToFeet());

                pcRebar.LookupParameter("材质").Set(rebarMaterial.Id);
                //写入扩展存储
                pcRebar.SetData(Resources.RebarGuid, "RebarData", pcRebar.Id.IntegerValue.ToString());
                // Classed as X when the line's X component exceeds 0.99 in absolute value,
                // otherwise as Y.
                var normal = Math.Abs(line.Direction.X) > 0.99 ? XYZ.BasisX : XYZ.BasisY;
                solraLor.XB.DB.TrussRebar Rebar = new solraLor.XB.DB.TrussRebar
                {
                    ID = pcRebar.Id.ToString(),
                    Name = "桁架筋",
                    Length = line.Length.FeetToMm(2),
                    Normal = normal,
                    Center = line.CenterPoint(),
                    BottomDiameter = bottomDiameter,
                    TopDiameter = embedTruss.TopDiameter,
                    
                    Height = embedTruss.Heigh,
                    Width = embedTruss.Width,
                    ObliqueDiameter = obliqueDiameter,
                    WaveLength = 200,
                    Offset = offsetFromControlLine,
                };
                pcSlab.TrussRebars.Add(Rebar);
            }


        }
        #endregion
        /// <summary>
        /// 放置族实例
        /// </summary>
        /// <param name="family"></param>
        /// <param name="FloorModel"></param>
        /// <param name="selectedLevel"></param>
        /// <param name="position"></param>
        private void CreateNewFamilyInstance(Family family, FloorModel FloorModel, Level selectedLevel, XYZ position)
        {
            // Renames the loaded family and its first type to FloorModel.Id, or, when Id is empty,
            // to a name built from the current local time in yyyyMMddhhmmss form. Then it places
            // the type on the level and sets its offset.
            ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
            IList<Element> symbols = familySymbolIds.Select(a => ActiveDocument.GetElement(a)).ToList();
            FamilySymbol symbol = symbols.First() as FamilySymbol;
            string newFamilyName = DateTime.Now.ToString("yyyyMMddhhmmss");
            string myName = FloorModel.Id;
            // Any rename failure shows a message and carries on with the existing names, so the
            // slab is still placed.
            try
            {
                if (!String.IsNullOrEmpty(myName))
                {
                    family.Name = myName;
                    symbol.Name = myName;
                }
                else
                {
                    family.Name = newFamilyName ?? "";
                    symbol.Name = newFamilyName ?? "";
                }
            }
            catch
            {
                TaskDialog.Show("Fabrikam", "输入的楼板名称已存在，无法命名");
            }

            // A type must be active before an instance of it can be created.
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }

            // Placed at the given point on the level as a non-structural instance.
            FamilyInstance pcFloor = ActiveDocument.Create.NewFamilyInstance(position, symbol, selectedLevel,
                StructuralType.NonStructural);
            // 族实例上表面由标高和偏移量确定为-板厚
            Parameter param = pcFloor.LookupParameter("偏移量");
            if (param == null)
            {
                param = pcFloor.LookupParameter("偏移");
            }
            // Offset in mm is TopLevel minus FloorThick; for example 3000 and 130 give 2870,
            // converted to feet.
            param.Set((FloorModel.TopLevel - FloorModel.FloorThick).MmToFeet());
        }

        /// <summary>
        /// 创建楼板
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="floorInfo"></param>
        /// <param name="level"></param>
        /// <param name="floortypes"></param>
        private void CreateFloor(Document doc, pc.ExportFloorModel floorInfo, Level level, List<FloorType> floortypes)
        {
            // Creates one structural floor per shape from its outline on the given level. The type
            // is picked by the name built from thickness and IsPC, and the height offset is set to
            // TopLevel when the parameter exists.
            XYZ normal = XYZ.BasisZ;

            //只创建常规-叠合的楼板类型
            foreach (var shapeModel in floorInfo.ShapeModels)
            {

                CurveArray profile = GetProfile(shapeModel.FloorShape);
                FloorType floorType = GetFloorType(floortypes, shapeModel.OriginModel);
                // Structural flag true with a BasisZ normal; the profile is the closed polygon
                // from GetProfile.
                Floor floor = doc.Create.NewFloor(profile, floorType, level, true, normal);
                //设置偏移
                Parameter param = floor.LookupParameter("自标高的高度偏移");
                // If the offset parameter is missing, the floor stays at the level's height.
                if (param != null)
                {
                    param.Set(shapeModel.OriginModel.TopLevel.MmToFeet());
                }
            }

        }
        private Material GetMaterial(Document doc)
        {
            // Finds FloorMaterial or creates it from the first material with an orange colour.
            // Render appearance is turned off so shaded views show this colour.
            string materialName = "FloorMaterial";
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            var materials = collector.OfClass(typeof(Material)).Cast<Material>().ToList();
            var floorMaterial = materials.Where(a => a.Name == materialName).FirstOrDefault();
            if (floorMaterial == null)
            {
                floorMaterial = (materials.First()).Duplicate(materialName);
                var color = new Color(255, 127, 36);
                floorMaterial.Color = color;
                floorMaterial.SurfacePatternColor = color;
                floorMaterial.CutPatternColor = color;
                floorMaterial.UseRenderAppearanceForShading = false;
            }
            return floorMaterial;
        }
        private List<FloorType> CreateFloorTypes(Document doc, pc.ExportFloorModel columnInfo)
        {
            // Builds one floor type per distinct FloorThick and IsPC pair among the cast-in-place
            // shapes. It returns every floor type in the project together with the new ones, so
            // GetFloorType can find both.
            Material floorMaterial = GetMaterial(doc);
            List<FloorType> floortypes = new List<FloorType>();
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            floortypes = collector.OfClass(typeof(FloorType)).Cast<FloorType>().ToList();
            // The first floor type in the project is the template; every new type is a copy of it.
            var floorType = floortypes.First();
            if (floorType == null)
            {
                System.Windows.Forms.MessageBox.Show("not found floor types", "error");
                return null;
            }
            // Grouped by thickness and IsPC; thickness 120 with IsPC false yields the type name
            // FloorThick-120-Structural.
            var floorGroups = columnInfo.ShapeModels.GroupBy(x => new
            {
                thickness = x.OriginModel.FloorThick,
                PC = x.OriginModel.IsPC
            });
            for (int i = 0; i < floorGroups.Count(); i++)
            {
                var group = floorGroups.ElementAt(i);
                var columnModel = group.First();
                var typeName = GetTypeName(columnModel.OriginModel);
                // A type that already has the name is reused as is, and its thickness and material
                // are not changed.
                if (floortypes.Any(x => x.Name.Equals(typeName)))
                {
                    continue;
                }
                var floorTypeDuplicated = floorType.Duplicate(typeName);
                if (floorTypeDuplicated != null)
                {
                    FloorType ft = floorTypeDuplicated as FloorType;
                    CompoundStructure cs = ft.GetCompoundStructure();
                    var layers = cs.GetLayers();
                    // The first layer gets FloorMaterial and the shape thickness; the template's
                    // other layers keep their widths.
                    layers[0].MaterialId = floorMaterial.Id;
                    cs.SetLayers(layers);
                    cs.SetLayerWidth(0, columnModel.OriginModel.FloorThick.MmToFeet());
                    ft.SetCompoundStructure(cs);
                    floortypes.Add(ft);
                }

            }
            return floortypes;
        }
        private string GetTypeName(pc.FloorModel floor)
        {
            // The name encodes FloorThick and IsPC, and both CreateFloorTypes and GetFloorType
            // build it the same way.
            string PCorStructual = floor.IsPC ? "PC" : "Structural";
            var typeName = $"FloorThick-{floor.FloorThick}-{PCorStructual}";
            return typeName;
        }
        #region 创建叠合板
        private Extrusion CreateExtrusion(Document familyDoc, CurveArray profile, pc.FloorShapeModel shapeModel)
        {
            // The main slab body is extruded by PcThick converted to feet.
            Extrusion topExtrusion = CreateExtrusions(familyDoc, profile, shapeModel.OriginModel.PcThick.MmToFeet());

            return topExtrusion;
        }
        private Extrusion CreateExtrusions(Document familyDoc, CurveArray curveArray, double thickness)
        {
            // Solid extrusion on a horizontal sketch plane through the origin, from z = 0 upward
            // by the given thickness in feet.
            XYZ normal = XYZ.BasisZ;
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero);

            CurveArrArray curveArrArray = new CurveArrArray();
            curveArrArray.Append(curveArray);

            // Create Extrusion
            Extrusion topExtrusion = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, sketchPlane, thickness);

            return topExtrusion;
        }

        private CurveArray GetProfile(List<pcbase.Point2i> shape)
        {
            // Joins consecutive points and closes back to the first, so 4 points make 4 lines, the
            // last from the 4th point to the 1st. An empty list gives an empty array.
            CurveArray curves = new CurveArray();
            for (int i = 0; i < shape.Count; i++)
            {
                XYZ p = new XYZ(shape[i].X.MmToFeet(), shape[i].Y.MmToFeet(), 0);
                if (i == shape.Count - 1)
                {
                    XYZ p1 = new XYZ(shape[0].X.MmToFeet(), shape[0].Y.MmToFeet(), 0);
                    curves.Append(Line.CreateBound(p, p1));
                    break;
                }

                XYZ nextP = new XYZ(shape[i + 1].X.MmToFeet(), shape[i + 1].Y.MmToFeet(), 0);
                curves.Append(Line.CreateBound(p, nextP));
            }

            return curves;
        }

        private CurveArray GetSlabProfile(List<pcbase.Point2i> shape, out pcbase.Point2i origin, out int xlen, out int ylen)
        {
            // Uses only the extremes of the points, so any shape becomes its bounding rectangle
            // placed at (0,0).
            CurveArray curves = new CurveArray();
            var orderX = shape.Select(t => t.X).OrderBy(t => t).ToList();
            var orderY = shape.Select(t => t.Y).OrderBy(t => t).ToList();
            // Points (1000,2000), (4000,2000), (4000,3500) and (2500,3500) give xlen 3000, ylen
            // 1500 and origin (1000,2000), and the rectangle spans (0,0) to (3000,1500) mm in
            // feet.
            xlen = orderX.Last() - orderX.First();
            double fslen = (xlen).MmToFeet();
            ylen = orderY.Last() - orderY.First();
            double fwid = (ylen).MmToFeet();
            origin = new pcbase.Point2i(orderX.First(), orderY.First());
            //以原点重新布置到板底原点位置处
            List<Line> linesList = new List<Line>();
            // xwidth holds (0, W) and yheight holds (L, 0); the loop runs (0,0) to (0,W) to (L,W)
            // to (L,0) and back.
            XYZ startpoint = XYZ.Zero;
            XYZ xwidth = new XYZ(0, fwid, 0);
            XYZ fdiag = new XYZ(fslen, fwid, 0);
            XYZ yheight = new XYZ(fslen, 0, 0);

            Line line1 = Line.CreateBound(startpoint, xwidth);
            Line line2 = Line.CreateBound(xwidth, fdiag);
            Line line3 = Line.CreateBound(fdiag, yheight);
            Line line4 = Line.CreateBound(yheight, startpoint);
            linesList.Add(line1);
            linesList.Add(line2);
            linesList.Add(line3);
            linesList.Add(line4);

            foreach (var line in linesList)
            {
                curves.Append(line);
            }
            return curves;
        }
        private void CutChip(Document familyDoc, solraLor.XB.DB.PCSlab pcSlab, List<Line> elemLines, Extrusion mainExtrusion, List<pcbase.Point2i> shape)
        {
            // GetFloorCorners reports which corners of the shape are notched and by how much. Each
            // notch becomes a CutChipData placed in slab coordinates: with Length 3000, Width 1500
            // and a right-top notch 400 by 300, DistanceToLeft is 2600 and DistanceToBottom is
            // 1200.
            var corners = shape.GetFloorCorners();
            List<CutChipData> cutChipDatas = new List<CutChipData>();
            #region 切板数据以及顶点集
            //左上角切板
            if (corners.LeftUpCorner.IsHaveCorner)
            {
                var p = corners.LeftUpCorner;
                CutChipData cutChip = new CutChipData
                {
                    MarkPosition = "LeftTop",
                    DistanceToLeft = 0,
                    DistanceToBottom = pcSlab.Width - p.Ylength,
                    Length = p.Xlength,
                    Width = p.Ylength,
                    Position = solraLor.XB.DB.OpeningPosition.LeftTop
                };
                cutChipDatas.Add(cutChip);
            }
            //左下角切板
            if (corners.LeftDownCorner.IsHaveCorner)
            {
                var p = corners.LeftDownCorner;
                CutChipData cutChip = new CutChipData
                {
                    MarkPosition = "LeftBottom",
                    DistanceToLeft = 0,
                    DistanceToBottom = 0,
                    Length = p.Xlength,
                    Width = p.Ylength,
                    Position = solraLor.XB.DB.OpeningPosition.LeftBottom
                };
                cutChipDatas.Add(cutChip);
            }
            //右上角切板
            if (corners.RightUpCorner.IsHaveCorner)
            {
                var p = corners.RightUpCorner;
                CutChipData cutChip = new CutChipData
                {
                    MarkPosition = "RightTop",
                    DistanceToLeft = pcSlab.Length - p.Xlength,
                    DistanceToBottom = pcSlab.Width - p.Ylength,
                    Length = p.Xlength,
                    Width = p.Ylength,
                    Position = solraLor.XB.DB.OpeningPosition.RightTop
                };
                cutChipDatas.Add(cutChip);
            }
            //右下角切板
            if (corners.RightDownCorner.IsHaveCorner)
            {
                var p = corners.RightDownCorner;
                CutChipData cutChip = new CutChipData
                {
                    MarkPosition = "RightBottom",
                    DistanceToLeft = pcSlab.Length - p.Xlength,
                    DistanceToBottom = 0,
                    Length = p.Xlength,
                    Width = p.Ylength,
                    Position = solraLor.XB.DB.OpeningPosition.RightBottom
                };
                cutChipDatas.Add(cutChip);
            }
            #endregion

            #region 切板
            CombinableElementArray ctElemArray = new CombinableElementArray();
            foreach (var cutChipData in cutChipDatas)
            {
                // Notches with zero length or width are skipped and get no void or opening record.
                if (cutChipData.Width == 0 || cutChipData.Length == 0) continue;
                // Creates a void of full slab thickness; see the CutChipData overload below.
                Extrusion ctExtrsuion = CreateExtrusion(familyDoc, cutChipData, elemLines, pcSlab.Thickness);
                var projectedCurves = ctExtrsuion.GetExtrusionProfiles();
                cutChipData.NeedCurves = projectedCurves;
                var testDownLines = projectedCurves.Where(a => a is Line).Cast<Line>().ToList();
                var getLineCurveCenterPoints = testDownLines.GetLinePoints();
                // The opening Location is the average of the points GetLinePoints returns for the
                // void's straight profile lines.
                XYZ getCenterPoint = getLineCurveCenterPoints.Aggregate((a, b) => a + b) / getLineCurveCenterPoints.Count;
                // 设置切板，使其直接为独立族实例
                solraLor.XB.DB.RectangleOpening opening = new solraLor.XB.DB.RectangleOpening
                {
                    ID = ctExtrsuion.Id.ToString(),
                    Left = cutChipData.DistanceToLeft,
                    Bottom = cutChipData.DistanceToBottom,
                    Length = cutChipData.Length,
                    Width = cutChipData.Width,
                    Location = new solraLor.XB.DB.DbXYZ(getCenterPoint.X, getCenterPoint.Y, getCenterPoint.Z),
                    Position = cutChipData.Position
                };
                pcSlab.RectangleOpenings.Add(opening);


                // Each void is tagged with its corner name so it can be identified later.
                ctExtrsuion.SetData(Resources.CutChipGuid, "CutChipData", cutChipData.MarkPosition);
                ctElemArray.Append(ctExtrsuion);
            }
            //这里分两种情况，可能不存在切板面，存在切板面
            if (ctElemArray.Size > 0)
            {
                // The main extrusion joins the array only when at least one void exists;
                // CombineElements then merges the voids and the slab into one geometry
                // combination.
                ctElemArray.Append(mainExtrusion);
                familyDoc.CombineElements(ctElemArray);
            }
            #endregion

        }

        /// <summary>
        /// 创建拉伸
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="cutChipData"></param>
        /// <param name="elemLines"></param>
        /// <param name="thickness"></param>
        /// <returns></returns>
        private Extrusion CreateExtrusion(Document familyDoc, CutChipData cutChipData, List<Line> elemLines, int thickness)
        {
            // Builds a rectangular void from the slab underside outline. It takes the first vertex
            // under XYZComparer as the corner and the two longest edges through it, points both
            // away from the corner, then offsets and sizes the rectangle along those directions
            // from the CutChipData distances.
            Extrusion extrusion = null;
            //针对L形取角落点是由顺时针或逆时针的同一端点关系
            //将所有板块顶面的外边框线进行排序，获取起始点(0, 0)和相邻且不同方向的两条边
            var fpoints = elemLines.GetRectangleVertexPoints();
            List<Line> flines = fpoints.GetPoints2Lines();
            fpoints.Sort(new XYZComparer());

            XYZ position = fpoints.First();
            #region 角落点，获取其相邻两条直线的数据
            // The two longest lines touching the corner; on a rectangular underside these are its
            // two sides at that corner.
            Line proLine = flines
                    .OrderByDescending(a => a.ApproximateLength)
                    .Where(b => b.Distance(position) < 0.01)
                    .ElementAt(0);
            Line touLine = flines
                    .OrderByDescending(a => a.ApproximateLength)
                    .Where(b => b.Distance(position) < 0.01)
                    .ElementAt(1);
            XYZ direct1 = proLine.Direction;
            // If the corner is the line's end point, the direction is reversed so it points away
            // from the corner.
            if (proLine.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                direct1 = -direct1;
            }
            XYZ direct2 = touLine.Direction;
            if (touLine.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                direct2 = -direct2;
            }
            #endregion
            // 设置切板的边长以及偏移
            int offs1 = Convert.ToInt32(cutChipData.DistanceToLeft);
            int offs2 = Convert.ToInt32(cutChipData.DistanceToBottom);
            int len = Convert.ToInt32(cutChipData.Length);
            int wid = Convert.ToInt32(cutChipData.Width);

            // 创建矩形
            CurveArrArray arrays = new CurveArrArray();
            CurveArray curves = new CurveArray();

            XYZ normalz = XYZ.BasisZ;
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normalz, XYZ.Zero);
            //主要是对板块是正放还是侧放的情况进行区分，考虑平面坐标进行的变换，本质上是建立起坐标系之间的关系.
            //对角落点进行变换
            double firstLength = proLine.ApproximateLength;
            double secondLength = touLine.ApproximateLength;
            XYZ firstDirection = direct1;
            XYZ secondDirection = direct2;
            //判断原板块是否正放
            if (direct1.IsAlmostEqualTo(XYZ.BasisY))
            {
                //对直接进行交换，照顾到板放起始方向,t
                //可变量有:直接的方向reDirection=1,2；reLength相应的长=1,2
                firstDirection = direct2;
                // When the first edge runs along +Y, the directions are swapped so that Length and
                // DistanceToLeft follow the other edge, while Width and DistanceToBottom follow Y.
                secondDirection = direct1;
                //长度也要进行交换.
                firstLength = touLine.ApproximateLength;
                secondLength = proLine.ApproximateLength;
            }
            // With the corner at (0,0), firstDirection +X, secondDirection +Y, DistanceToLeft
            // 2600, DistanceToBottom 1200, Length 400 and Width 300, the rectangle spans
            // (2600,1200) to (3000,1500) mm.
            position = position.Add(firstDirection * ((int)offs1).MmToFeet());
            position = position.Add(secondDirection * ((int)offs2).MmToFeet());
            XYZ pt1 = position.Add(firstDirection * ((int)len).MmToFeet());
            XYZ pt2 = position.Add(secondDirection * ((int)wid).MmToFeet());
            XYZ pt3 = pt2.Add(firstDirection * ((int)len).MmToFeet());
            Line line1 = Line.CreateBound(position, pt1);
            Line line2 = Line.CreateBound(pt1, pt3);
            Line line3 = Line.CreateBound(pt3, pt2);
            Line line4 = Line.CreateBound(pt2, position);

            curves.Append(line1);
            curves.Append(line2);
            curves.Append(line3);
            curves.Append(line4);
            arrays.Append(curves);
            // isSolid false makes this a void, with a height equal to the slab Thickness in mm
            // converted to feet.
            extrusion = familyDoc.FamilyCreate.NewExtrusion(false, arrays, sketchPlane, ((int)thickness).MmToFeet());

            return extrusion;
        }

        #endregion

        private FloorType GetFloorType(List<FloorType> floortypes, pc.FloorModel floor)
        {
            // First with a predicate needs a type of exactly this name in the list;
            // CreateFloorTypes supplies one for every thickness and IsPC group.
            var typeName = GetTypeName(floor);
            return floortypes.First(x => x.Name.Equals(typeName));

        }

        #endregion
    }
}

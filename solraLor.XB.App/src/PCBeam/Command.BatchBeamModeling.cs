/*
 * Reads a JSON text file describing beams with their rebar, asks the user for a target level, and
 * for each beam builds a new family from a generic-model template. Each family gets a rectangular
 * extrusion, swept bottom and middle bars, stirrups, anchor plates, sleeves, round holes, end
 * grooves and hang-point instances, and is then loaded into the project, placed on the level and
 * rotated. Invoke wraps all of this in one TransactionGroup, and the per-beam work runs from the
 * progress window's ContentRendered handler while that modal window is open. The fields beamInfo,
 * viewModel and CommandData carry the parsed data, the chosen level and the application from
 * Invoke to the handler and CreateSingleBeam. Inside each family document the order matters:
 * geometry and face references come first, level parameters are set after the first commit, and
 * the family is loaded before its document is closed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using PC.Core.Base;
using PC.Core.Enumeration;
using PC.Core.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCBatchFloor.Views;
using solraLor.XB.App.PCLevel;
using solraLor.XB.App.PCLevel.View;
using solraLor.XB.App.PCQTCommon;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.ApiChange;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.Utilities.Json;
using ApplicationUtils = solraLor.XB.Utilities.ApiChange.Application;

namespace solraLor.XB.App.PCBeam
{
    /// <summary>
    /// 按钢筋数据创建梁
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class BatchBeamModeling : BaseCommand
    {
        /// <summary>
        /// beam数据信息
        /// </summary>
        public ExportBeamWithRebarModel beamInfo = new ExportBeamWithRebarModel();
        /// <summary>
        /// 选择楼层视图
        /// </summary>
        public LevelViewModel viewModel;
        /// <summary>
        /// Null until Invoke assigns it; CreateSingleBeam reads it to reach
        /// Application.NewFamilyDocument, so the handler must not run before that assignment.
        /// </summary>
        private ExternalCommandData CommandData;
        /// <summary>
        /// The button is enabled only when the base check passes, functionControl lists the "模型导入"
        /// entry and, when the tag is a UIApplication, a document is open.
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            // 如果禁用则不执行命令
            if (!base.CanExecute(parameter))
                return false;
            // 检测模型导入功能是否开放
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("模型导入"))
                return false;
            // 如果不是项目文档，则不执行命令
            if (parameter.Tag is UIApplication uiApp)
            {
                return uiApp.ActiveUIDocument != null;
            }
            // Any tag that is not a UIApplication leaves the command enabled.
            return true;

        }
        /// <summary>
        /// Runs dialogs first (file, then level) and only then starts modelling; any exception on
        /// the way rolls back the group and turns into Result.Failed with the message filled in.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            TransactionStatus transStatus = TransactionStatus.Uninitialized;
            // Every project transaction opened later in CreateSingleBeam runs inside this group,
            // so Assimilate merges them into one undo entry and RollBack discards them together.
            using (TransactionGroup transGroup = new TransactionGroup(ActiveDocument, "梁批量创建"))
            {
                try
                {
                    // If the group does not start, the dialogs and the modelling are skipped and
                    // execution goes straight to Assimilate.
                    if (transGroup.Start() == TransactionStatus.Started)
                    {
                        // 如果不是项目文档，则不执行
                        if (ActiveDocument == null)
                        {
                            message = "无法获取项目文档";
                            return Result.Failed;
                        }
                        // 如果不是项目文档，则不执行
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            // Family documents are refused because the command loads the new
                            // families into the active document and places instances there.
                            TaskDialog.Show("tip", "请在项目文档操作该命令！");
                            return Result.Failed;
                        }
                        // Stored on the command so CreateSingleBeam, which is reached only through
                        // the event handler, can open template family documents.
                        CommandData = commandData;
                        //打开文件文件夹dlg
                        var openDialog = new OpenFileDialog();
                        openDialog.Multiselect = false;
                        openDialog.Title = "请选择梁模型文件";
                        openDialog.Filter = "txt文件|*.txt";
                        // Cancelling here returns before anything has been created in the project.
                        if (openDialog.ShowDialog() != DialogResult.OK)
                            return Result.Cancelled;
                        // The whole file is read and parsed by JsonToObject; malformed content
                        // surfaces as an exception caught by the outer catch.
                        var data = File.ReadAllText(openDialog.FileName);
                        beamInfo = data.JsonToObject<ExportBeamWithRebarModel>();
                        //弹出选择楼层的窗口
                        var collector = new FilteredElementCollector(ActiveDocument);
                        // Level ids are sorted by integer value, so the dialog lists levels in id
                        // order and the lowest id becomes the default selection.
                        var levelList = collector.OfCategory(BuiltInCategory.OST_Levels).OfClass(typeof(Level))
                            .ToElementIds().OrderBy(a => a.IntegerValue).ToList();
                        //信息放到弹窗中
                        viewModel = new LevelViewModel();
                        foreach (var item in levelList)
                        {
                            // The dialog keys each level by its integer id; CreateSingleBeam later
                            // turns SelectedLevelId back into an ElementId.
                            viewModel.LevelList.Add(item.IntegerValue, ActiveDocument.GetElement(item).Name);
                        }
                        // First() throws when the project has no levels; the outer catch then
                        // rolls back and reports the message.
                        viewModel.SelectedLevelId = levelList.First().IntegerValue;
                        LevelView levelView = new LevelView(viewModel);
                        levelView.ShowDialog();
                        // IsConfirm tells a confirmed choice apart from closing the dialog;
                        // anything but confirm cancels the command.
                        if (!viewModel.IsConfirm)
                            return Result.Cancelled;
                        try
                        {
                            //弹出进度条窗口
                            var progressBarUI = new ProgressStatusUI();
                            // The handler must be attached before ShowDialog: all beams are built
                            // inside ContentRendered, which fires once the window has drawn its
                            // content, so the progress window is visible while the work runs.
                            progressBarUI.ContentRendered += ProgressBarUI_ContentRendered;
                            progressBarUI.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            // An exception raised during the modal progress window is reported
                            // with its stack trace, and the group is rolled back so the project
                            // transactions committed for earlier beams are undone.
                            message = ex.Message + "\n" + ex.StackTrace;
                            viewModel = null;
                            transGroup.RollBack();
                            return Result.Failed;
                        }
                        // Cleared on both the success and the failure path once the handler has
                        // finished with it.
                        viewModel = null;
                    }
                    // Merges the committed project transactions into the single undo entry named
                    // by the group.
                    transStatus = transGroup.Assimilate();
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    transGroup.RollBack();
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Builds the beams one at a time in list order and updates the bar after each; the cancel
        /// flag is checked only after a beam is finished, so cancellation never stops a beam
        /// halfway, and JobCompleted runs whether the loop ends or breaks.
        /// </summary>
        private void ProgressBarUI_ContentRendered(object sender, EventArgs e)
        {
            //弹止进度条
            //step1获得进度条窗口的实例
            if (!(sender is ProgressStatusUI progressStatus))
                throw new Exception("Error trying to create progress bar window");
            //step2 实际执行
            var totalCount = beamInfo.ShapeModels.Count();
            // With no shape models the loop body never runs and JobCompleted is called straight
            // away.
            for (var i = 0; i < totalCount; i++)
            {
                CreateSingleBeam(beamInfo.ShapeModels[i], viewModel);
                // Kept as double so the division is not integer division: after 3 of 8 beams, 3 /
                // 8 * 100 gives 37.5 before GetInt, where int arithmetic would give 0.
                double currentCount = i + 1;
                //计算百分比
                int percent = (currentCount / totalCount * 100).GetInt();
                //更新进度条
                progressStatus.UpdateStatus($"总数: {totalCount}, 当前完成数量: {currentCount}", percent);

                //判断是否取消
                if (progressStatus.ProcessCancelled)
                {
                    // Beams already built stay; the group in Invoke is still assimilated
                    // afterwards.
                    break;
                }
            }

            // Reached both after the last beam and after a cancel.
            progressStatus.JobCompleted();
        }

        /// <summary>
        /// 创建单个梁
        /// </summary>
        /// <param name="shapeModel"></param>
        /// <returns></returns>
        private void CreateSingleBeam(BeamWithRebarModel shapeModel, LevelViewModel viewModel)
        {
            //使用族文件来创建
            var familyDoc = CommandData.Application.Application.NewFamilyDocument(Path.Combine(FamilyPath + RevitVersion, "公制常规模型.rft"));
            // A beam whose template cannot be opened is skipped silently, yet the progress loop
            // still counts it as done.
            if (familyDoc == null)
            {
                return;
            }
            #region 构造族中梁模型及钢筋

            // The origin is read now but used only at the end, to position the instance in the
            // project.
            var origin = shapeModel.Origin;
            var beamModel = shapeModel.OriginModel;
            // These lists are filled inside the first family transaction and given their schedule
            // level in a later one, so they must outlive that transaction.
            var u66Families = new List<FamilyInstance>();
            var dynamicParaFamily = new List<FamilyInstance>();
            // Declared outside the transaction so the second transaction can read faces from the
            // same extrusion and combine it with the groove.
            Extrusion solid;
            using (var transFamily = new Transaction(familyDoc, "创建梁族实例"))
            {
                transFamily.Start();

                // The profile is a rectangle from the origin, length along X and width along Y,
                // extruded upward by CreateExtrusion.
                var beamProfile = GetBeamProfile(shapeModel);
                solid = CreateExtrusion(familyDoc, beamProfile, shapeModel);
                //获取Face:
                var allPlanarFaces = PcbFloorUitils.GetFaces(solid).ToList();
                // Faces are looked up by axis direction; these references host the face-based
                // instances created below, so they must come from the extrusion before anything is
                // combined with it.
                var sideFaceX = GeometryUtils.GetFace(allPlanarFaces, XYZ.BasisX);
                var sideFaceY = GeometryUtils.GetFace(allPlanarFaces, XYZ.BasisY);
                var sideFaceReverseX = GeometryUtils.GetFace(allPlanarFaces, -XYZ.BasisX);
                var sideFaceReverseY = GeometryUtils.GetFace(allPlanarFaces, -XYZ.BasisY);
                var sideFaceZ = GeometryUtils.GetFace(allPlanarFaces, XYZ.BasisZ);
                //创建底部钢筋
                var bottomRebarFamily = FamilyTools.GetFamily(familyDoc, "钢筋轮廓族", FamilyPath + RevitVersion);
                var rebarAnchorsFamily = FamilyTools.GetFamily(familyDoc, "锚固板", FamilyPath + RevitVersion);
                // Bottom bars get anchor plates on the two X-facing end faces, which is why both
                // faces are passed.
                CreateBottomRebars(familyDoc, bottomRebarFamily, rebarAnchorsFamily, shapeModel, sideFaceX, sideFaceReverseX);
                //创建箍筋
                var stirrupRebarFamily = FamilyTools.GetFamily(familyDoc, "楼梯箍筋", FamilyPath + RevitVersion);
                var uFamily = FamilyTools.GetFamily(familyDoc, "U型钢筋族-基于面", FamilyPath + RevitVersion);
                CreateBeamStirrupBars(familyDoc, shapeModel, sideFaceReverseX, sideFaceZ, uFamily, stirrupRebarFamily);

                //创建s19
                var cdHoleFamily = FamilyTools.GetFamily(familyDoc, "圆洞", FamilyPath + RevitVersion);
                // Round holes are hosted on the -Y side face; the returned instances are kept for
                // the schedule level pass.
                u66Families = CreateS19s(familyDoc, shapeModel, sideFaceReverseY, cdHoleFamily);
                //创建洞口
                var cdqlcFamily = FamilyTools.GetFamily(familyDoc, "剪力墙侧边凹槽", FamilyPath + RevitVersion);
                // Grooves go on both end faces; the returned instances also get the schedule
                // level.
                dynamicParaFamily = CreateBeamGroove(familyDoc, shapeModel, sideFaceX, sideFaceReverseX, cdqlcFamily);

                // Committing here makes the new instances real elements before their level
                // parameter is set in the next transaction.
                transFamily.Commit();
            }
            #endregion
            #region 创建钢筋
            //明细表出现了标高为空，因此在钢筋创建完成后设置属性
            var collector = new FilteredElementCollector(familyDoc);
            // The template's own levels are searched; only the one named "参照标高" is used.
            var levelList = collector.OfClass(typeof(Level)).Cast<Level>().ToList();
            var selectedRefLevel = levelList.Where(a => a.Name == "参照标高").FirstOrDefault();
            // Without that level the schedule level pass is skipped entirely and the instances
            // keep whatever the family gives them.
            if (selectedRefLevel != null)
            {
                using (Transaction transLevelRef = new Transaction(familyDoc, "设置埋件标高"))
                {
                    transLevelRef.Start();
                    #region 创建吊点
                    //设置u66  s19的参照标高
                    //判断该楼梯是否有吊点、埋件
                    if (u66Families.Any())
                    {
                        // Every hole instance points its "明细表标高" parameter at the reference level
                        // id.
                        foreach (var item in u66Families)
                        {
                            //拉筋设置标高属性，便于统计标高
                            item.LookupParameter("明细表标高").Set(selectedRefLevel.Id);
                        }
                    }

                    if (dynamicParaFamily.Any())
                    {
                        // The groove instances receive the same reference level.
                        foreach (var item in dynamicParaFamily)
                        {
                            //拉筋设置标高属性，便于统计标高
                            item.LookupParameter("明细表标高").Set(selectedRefLevel.Id);
                        }

                    }
                    #endregion


                    // Regenerated before commit so the parameter changes take effect in the family
                    // geometry.
                    familyDoc.Regenerate();
                    transLevelRef.Commit();
                }
            }

            // A second transaction on the same family document, reusing the same name.
            using (Transaction transLevelRef = new Transaction(familyDoc, "设置埋件标高"))
            {
                transLevelRef.Start();
                #region 创建中间钢筋
                //创建align需要用的面  和Extrusion配合使用才有意义
                var allPlanarFacessss = PcbFloorUitils.GetFaces(solid).ToList();
                var sideFaceXss = GeometryUtils.GetFace(allPlanarFacessss, XYZ.BasisX);
                var sideFaceReverseXss = GeometryUtils.GetFace(allPlanarFacessss, -XYZ.BasisX);
                var sideFaceZss = GeometryUtils.GetFace(allPlanarFacessss, XYZ.BasisZ);
                //中间钢筋需要align，align需要用到xyz，扩展出1个新的方法，用于获得面上方向正确的xyz
                var direction = sideFaceZss.YVector;
                //中间筋创建
                var middleRebarFaimily = FamilyTools.GetFamily(familyDoc, "钢筋轮廓族", FamilyPath + RevitVersion);
                var rebarSleeveFamily = FamilyTools.GetFamily(familyDoc, "直螺纹", FamilyPath + RevitVersion);
                CreateMidRebars(familyDoc, middleRebarFaimily, rebarSleeveFamily, shapeModel, sideFaceXss, sideFaceReverseXss, solid);
                #endregion

                #region 创建凹槽
                //凹槽创建
                var coincidDepth = GetCoincidDepth(beamModel);
                // The top groove is cut only when the absolute CoincidedBtoLevel is below that
                // depth: for a Normal beam, -100 gives 100 < 150 and a groove, while -200 gives
                // none.
                if (Math.Abs(beamModel.CoincidedBtoLevel) < coincidDepth)
                {
                    var grooveCurveArray = GetBeamGroveProfile(shapeModel);
                    // A void extrusion along X for the full beam length, shaped by
                    // GetBeamGroveProfile.
                    var grooveSolid = CreateGrooveExtrusion(familyDoc, grooveCurveArray, shapeModel);
                    var allplaneGroveFaces = PcbFloorUitils.GetFaces(grooveSolid).ToList();
                    // When the groove exists, hang points are hosted on the void's upward face
                    // instead, with that face's X vector as direction.
                    sideFaceZss = GeometryUtils.GetFace(allplaneGroveFaces, XYZ.BasisZ);
                    direction = sideFaceZss.XVector;

                    var combiElemArray = new CombinableElementArray();
                    combiElemArray.Append(solid);
                    combiElemArray.Append(grooveSolid);
                    // The beam solid and the void are combined into one geometry combination in
                    // the family.
                    familyDoc.CombineElements(combiElemArray);
                }
                #endregion

                //创建吊点
                CreateHangPoints(familyDoc, shapeModel, sideFaceZss, direction, FamilyTools.GetFamily(familyDoc, "u19f", FamilyPath + RevitVersion));

                transLevelRef.Commit();
            }

            // Loads the finished family into the project; FamilyLoadOptions governs what happens
            // when a family of the same name is already there.
            var familyInTarget = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
            // Closed without saving, and only after LoadFamily, since the loaded family is the
            // only copy that is kept.
            familyDoc.Close(false);
            #endregion
            // This project transaction runs inside the group opened in Invoke.
            using (var transFamily = new Transaction(ActiveDocument, "创建梁族实例"))
            {
                transFamily.Start();
                // The level chosen in the dialog is looked up again from its stored integer id.
                var selectedLevel = ActiveDocument.GetElement(new ElementId(viewModel.SelectedLevelId)) as Level;
                // Z is 0 because the height is applied through the offset parameter in
                // CreateNewFamilyInstance.
                var position = new XYZ(origin.X.MmToFeet(), origin.Y.MmToFeet(), 0);
                CreateNewFamilyInstance(familyInTarget, shapeModel, selectedLevel, position);
                transFamily.Commit();
            }
        }

        /// <summary>
        /// 创建海绵条
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="shapeModel"></param>
        /// <param name="sideFaceX"></param>
        /// <param name="sideFaceReverseX"></param>
        /// <param name="wallGrooveFamily"></param>
        private List<FamilyInstance> CreateBeamGroove(Document familyDoc, BeamWithRebarModel shapeModel, PlanarFace sideFaceX, PlanarFace sideFaceReverseX, Family wallGrooveFamily)
        {
            // Places two groove instances, one on each end face, both from the groove family's
            // first type, and returns them for the schedule level pass.
            var createEles = new List<FamilyInstance>();
            //首先判断该梁的开孔部分是否跟梁底相同，才创建海绵条
            //海绵条的创建
            var symbols = wallGrooveFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // Only the first type of the family is used; it is activated before any instance is
            // placed.
            var symbol = symbols.First();
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
            //截面参数
            int grooveHeight = (shapeModel.OriginModel.BeamHeigh / 3).GetFloorModule(20);
            // The groove leaves 50 on each side of the width: a 300 wide beam gives 200.
            int grooveWidth = shapeModel.OriginModel.BeamWidth - 100;
            int Depth = 30;
            int ObliqueWidth = 10;
            //位置点--- 位置计算的时候面临一个问题，梁穿墙的时候的斜面，但是x方向的梁打断时，就没有这个问题，主要是斜面的梁，如何选中面，z方向无关。
            //位置点高度计算
            var levelDistance = shapeModel.OriginModel.TopLevel - shapeModel.OriginModel.CoincidedBtoLevel;
            if (levelDistance < GetCoincidDepth(shapeModel.OriginModel))
            {
                levelDistance += 50;
            }
            // Only the part of the beam height below that distance is used for the vertical
            // position.
            var beamHeight = shapeModel.OriginModel.BeamHeigh - levelDistance;
            //计算最大的前后距离 隔震层的话 这个距离还要加上墙体定制里面的保护层厚度，
            var rebarFaceDistance = shapeModel.BottomRebars.Max(x => x.Rebar.ToBottom) +
                                    Math.Max(shapeModel.OriginModel.RebarModel.StartHook.Zoff,
                                        shapeModel.OriginModel.RebarModel.EndHook.Zoff);

            var maxRebarFaceDistance = rebarFaceDistance.GetCeilingModule(10);
            // The groove centre sits midway between the reduced height and the rounded rebar
            // distance: 500 and 60 give (500 + 60) / 2 = 280.
            var grooveTop = (beamHeight + maxRebarFaceDistance) / 2;
            // Y is half the beam width, the middle of each end face.
            var y = shapeModel.OriginModel.BeamWidth.MmToFeet() * 0.5;
            var startPosition = new XYZ(shapeModel.Length.MmToFeet(), y, grooveTop.MmToFeet());
            // The +X end face lies at x = length and the -X end face at x = 0, so each instance
            // gets the point on its own host face.
            var u66 = familyDoc.FamilyCreate.NewFamilyInstance(sideFaceX, startPosition, sideFaceX.YVector, symbol);
            var endPosition = new XYZ(0, y, grooveTop.MmToFeet());
            var u67 = familyDoc.FamilyCreate.NewFamilyInstance(sideFaceReverseX, endPosition, sideFaceReverseX.YVector, symbol);
            // The start-end instance is added first; callers only iterate the list, so order has
            // no effect.
            createEles.Add(u67);
            createEles.Add(u66);
            createEles.ForEach(x =>
            {
                // Size parameters are set after both instances are placed; all values are
                // millimetres passed through MmToFeet.
                x.LookupParameter("外宽").Set(grooveWidth.MmToFeet());
                x.LookupParameter("外高").Set(grooveHeight.MmToFeet());
                x.LookupParameter("挖深").Set(Depth.MmToFeet());
                x.LookupParameter("斜宽").Set(ObliqueWidth.MmToFeet());
            });
            //需要更新一下视图，设置碰撞平面
            FilteredElementCollector fec = new FilteredElementCollector(familyDoc);
            View3D view3d = fec.OfClass(typeof(View3D)).Cast<View3D>().First(v3 => !v3.IsTemplate);
            return createEles;
        }

        /// <summary>
        /// 创建下插件
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="shapeModel"></param>
        /// <param name="sideFaceReverseY"></param>
        /// <param name="holeFamily"></param>
        private List<FamilyInstance> CreateS19s(Document familyDoc, BeamWithRebarModel shapeModel, PlanarFace sideFaceReverseY, Family holeFamily)
        {
            // Places one round hole per point from GetS19Points on the -Y side face, using the
            // hole family's first type.
            var createEles = new List<FamilyInstance>();
            //圆洞的创建
            var symbols = holeFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var symbol = symbols.First();
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
            var O19Points = GetS19Points(shapeModel);
            foreach (var item in O19Points)
            {
                var circleHole = familyDoc.FamilyCreate.NewFamilyInstance(sideFaceReverseY, item, sideFaceReverseY.YVector, symbol);
                // The hole depth equals the beam width, so each hole runs across the full width
                // from the -Y face.
                circleHole.LookupParameter("深度").Set(shapeModel.OriginModel.BeamWidth.MmToFeet());
                createEles.Add(circleHole);
            }

            return createEles;
        }

        /// <summary>
        /// Returns hole centres on the -Y face plane (y = 0), 200 in from each end along X.
        /// </summary>
        private List<XYZ> GetS19Points(BeamWithRebarModel shapeModel)
        {
            List<XYZ> points = new List<XYZ>();
            //得到点的x y的信息，就可以用上面的面来创建实例了
            var beamWidth = shapeModel.OriginModel.BeamHeigh - (shapeModel.OriginModel.TopLevel -
                                                                shapeModel.OriginModel.CoincidedBtoLevel);

            var beamLength = shapeModel.Length;
            var outerRadius = 200;

            // Below 350 there is one hole at each end, at half that value.
            if (beamWidth < 350)
            {
                points.Add(new XYZ(outerRadius.MmToFeet(), 0, beamWidth * 0.5.MmToFeet()));
                points.Add(new XYZ((beamLength - outerRadius).MmToFeet(), 0, beamWidth * 0.5.MmToFeet()));
            }
            else if (beamWidth < 500)
            {
                var distance = 100;
                points.Add(new XYZ(outerRadius.MmToFeet(), 0, distance.MmToFeet()));
                points.Add(new XYZ(outerRadius.MmToFeet(), 0, (beamWidth - distance).MmToFeet()));
                points.Add(new XYZ((beamLength - outerRadius).MmToFeet(), 0, distance.MmToFeet()));
                points.Add(new XYZ((beamLength - outerRadius).MmToFeet(), 0, (beamWidth - distance).MmToFeet()));
            }
            else
            {
                // From 500 upward the rows are 150 in from each side, again four holes.
                var distance = 150;
                points.Add(new XYZ(outerRadius.MmToFeet(), 0, distance.MmToFeet()));
                points.Add(new XYZ(outerRadius.MmToFeet(), 0, (beamWidth - distance).MmToFeet()));
                points.Add(new XYZ((beamLength - outerRadius).MmToFeet(), 0, distance.MmToFeet()));
                points.Add(new XYZ((beamLength - outerRadius).MmToFeet(), 0, (beamWidth - distance).MmToFeet()));
            }

            return points;
        }

        /// <summary>
        /// 创建吊点
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="shapeModel"></param>
        /// <param name="sideFaceZ"></param>
        /// <param name="hangDir"></param>
        /// <param name="u19fFamily"></param>
        private void CreateHangPoints(Document familyDoc, BeamWithRebarModel shapeModel, PlanarFace sideFaceZ, XYZ hangDir, Family u19fFamily)
        {
            //U19F的绘制是基于面的，需要上面的面信息，
            var symbols = u19fFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // The first type of the hang-point family is activated and reused for every point.
            var symbol = symbols.First();
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
            // The instances are not collected, so they get no schedule level.
            var hangPoints = GetHangPoints(shapeModel);
            foreach (var item in hangPoints)
            {
                // Each point is hosted on the given top face with hangDir as its reference
                // direction.
                var u19fFamilys = familyDoc.FamilyCreate.NewFamilyInstance(sideFaceZ, item, hangDir, symbol);
            }
        }

        /// <summary>
        /// Hang points lie on the width centreline (y = half width), placed along X according to
        /// the beam length.
        /// </summary>
        private List<XYZ> GetHangPoints(BeamWithRebarModel shapeModel)
        {

            List<XYZ> points = new List<XYZ>();
            //得到点的x y的信息，就可以用上面的面来创建实例了
            var beamLength = shapeModel.Length;
            // Offset that moves each X position to the middle of the width.
            var offsetStrVec = XYZ.BasisY * shapeModel.OriginModel.BeamWidth.MmToFeet() * 0.5;
            //5等分
            if (beamLength <= 7000)
            {
                int unitLengh = (beamLength / 5).GetModule(50);
                var point = XYZ.BasisX * unitLengh.MmToFeet() + offsetStrVec;
                points.Add(point);
                var point1 = XYZ.BasisX * (beamLength - unitLengh).MmToFeet() + offsetStrVec;
                points.Add(point1);
            }
            else
            {
                // Longer beams get four points; the end distance is the fifth of the length,
                // capped at 1500.
                int unitLength = (beamLength / 5).GetModule(50);
                unitLength = Math.Min(unitLength, 1500);
                //4等分长度
                var unit2Length = (beamLength / 4).GetModule(50);
                var point = XYZ.BasisX * unitLength.MmToFeet() + offsetStrVec;
                points.Add(point);
                var point1 = XYZ.BasisX * (unit2Length + unitLength).MmToFeet() + offsetStrVec;
                points.Add(point1);

                var point2 = XYZ.BasisX * (beamLength - unitLength).MmToFeet() + offsetStrVec;
                points.Add(point2);
                var point3 = XYZ.BasisX * (beamLength - unitLength - unit2Length).MmToFeet() + offsetStrVec;
                points.Add(point3);
            }


            return points;
        }

        /// <summary>
        /// Used both to decide whether the top groove is cut and to adjust the groove position in
        /// CreateBeamGroove.
        /// </summary>
        private int GetCoincidDepth(BeamModel originModel) =>
            //平顶梁为150 自保温梁120
            originModel.RebarModel.CurrentBeamType == BeamType.Normal
                ? 150
                : 120;
        //为了简便，就不去查询族中的信息
        private void CreateBeamStirrupBars(Document familyDoc, BeamWithRebarModel beamWithRebar, PlanarFace sideFaceReverseX, PlanarFace sideFaceZ, Family uFamily, Family stirrupRebarFamily)
        {
            //箍筋材质
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // The stirrup material is found by name, or else created once per family document by
            // duplicating the first material and colouring it.
            var stirrupMaterial = materials.Where(a => a.Name == "StirrupMaterial").FirstOrDefault();
            if (stirrupMaterial == null)
            {
                stirrupMaterial = materials.First().Duplicate("StirrupMaterial");
                var color = new Color(223, 127, 255);
                stirrupMaterial.Color = color;
                stirrupMaterial.SurfacePatternColor = color;
                stirrupMaterial.CutPatternColor = color;
            }
            // Normal hoops become closed stirrups and SideSpan hoops become open U bars; any other
            // hoop type is not modelled.
            var closedRebars = beamWithRebar.HoopRebars.Where(x => x.RebarType == HoopRebarType.Normal).ToList();
            var opendRebars = beamWithRebar.HoopRebars.Where(x => x.RebarType == HoopRebarType.SideSpan).ToList();
            // The stirrup height is the beam height minus cover on top and bottom: 600 with 25
            // cover gives 550.
            var stirrapHeight = (beamWithRebar.OriginModel.BeamHeigh - beamWithRebar.OriginModel.RebarModel.ProtectLayerThick * 2).MmToFeet();
            if (closedRebars.Any())
            {
                //闭口箍筋创建
                var symbols = stirrupRebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
                // A type named "梁闭口箍筋" is reused, or duplicated from the first type so later beams
                // share one name.
                var symbol = symbols.FirstOrDefault(a => a.Name == "梁闭口箍筋");
                if (symbol == null)
                {
                    symbol = symbols.First().Duplicate("梁闭口箍筋") as FamilySymbol;
                }
                if (!symbol.IsActive)
                {
                    symbol.Activate();
                }

                // Closed stirrups are centred at half the beam height.
                var z = beamWithRebar.OriginModel.BeamHeigh.MmToFeet() * 0.5;
                foreach (var item in closedRebars)
                {
                    var location = new XYZ(item.Position.X.MmToFeet(), item.Position.Y.MmToFeet(), z);
                    // Each closed stirrup is hosted on the -X end face at its hoop XY position,
                    // facing -Y.
                    var rebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(sideFaceReverseX.Reference, location, -XYZ.BasisY, symbol);
                    rebarInstance.LookupParameter("箍筋直径").Set(item.Diameter.MmToFeet());
                    rebarInstance.LookupParameter("箍筋宽度").Set(item.ExternalWidth.MmToFeet());
                    rebarInstance.LookupParameter("箍筋高度").Set(stirrapHeight);
                    rebarInstance.LookupParameter("材质").Set(stirrupMaterial.Id);
                }
            }
            //开口筛筋创建--使用U型钢筋族替换，好处可以显示ST钢筋，不好的是 ，钢筋会有间隔
            if (opendRebars.Any())
            {
                var uArray = uFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
                var symbolu = uArray.FirstOrDefault(a => a.Name == "梁开口箍筋");
                if (symbolu == null)
                {
                    symbolu = uArray.First().Duplicate("梁开口箍筋") as FamilySymbol;
                }
                if (!symbolu.IsActive)
                {
                    symbolu.Activate();
                }
                // Open bars sit at the cover plus half the hoop bar diameter above the bottom.
                var z = (beamWithRebar.OriginModel.RebarModel.ProtectLayerThick +
                         beamWithRebar.OriginModel.RebarModel.HoopRebarDiameter * 0.5).MmToFeet();
                foreach (var item in opendRebars)
                {
                    // The bend radius is fixed at 16 for both hooks and both bends.
                    var arc = 16;
                    var diameter = beamWithRebar.OriginModel.RebarModel.HoopRebarDiameter;
                    // The hook tail is 5d, doubled for a Normal beam: d = 8 gives 40, or 80 for a
                    // Normal beam.
                    var tanLength = 5 * diameter;
                    if (beamWithRebar.OriginModel.RebarModel.CurrentBeamType == BeamType.Normal) tanLength *= 2;
                    var location = new XYZ(item.Position.X.MmToFeet(), item.Position.Y.MmToFeet(), z);
                    // Open bars are hosted on the top face reference, facing +Y.
                    var rebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(sideFaceZ.Reference, location, XYZ.BasisY,
                        symbolu);
                    rebarInstance.LookupParameter("左侧弯钩").Set(1);
                    rebarInstance.LookupParameter("右侧弯钩").Set(1);
                    rebarInstance.LookupParameter("左侧弯钩弯曲半径").Set(arc.MmToFeet());
                    rebarInstance.LookupParameter("右侧弯钩弯曲半径").Set(arc.MmToFeet());
                    rebarInstance.LookupParameter("左侧弯钩直段长度").Set(tanLength.MmToFeet());
                    rebarInstance.LookupParameter("右侧弯钩直段长度").Set(tanLength.MmToFeet());
                    rebarInstance.LookupParameter("右侧高度").Set(stirrapHeight);
                    rebarInstance.LookupParameter("左侧高度").Set(stirrapHeight);
                    // The external width is split evenly between the two legs of the U.
                    rebarInstance.LookupParameter("右侧长度").Set(item.ExternalWidth.MmToFeet() / 2);
                    rebarInstance.LookupParameter("左侧长度").Set(item.ExternalWidth.MmToFeet() / 2);
                    rebarInstance.LookupParameter("右侧弯曲半径").Set(arc.MmToFeet());
                    rebarInstance.LookupParameter("左侧弯曲半径").Set(arc.MmToFeet());
                    rebarInstance.LookupParameter("钢筋直径").Set(diameter.MmToFeet());
                    rebarInstance.LookupParameter("材质").Set(stirrupMaterial.Id);
                }
            }
        }


        /// <summary>
        /// Millimetre points become Revit XYZ in feet; the 2D overload puts Z at 0.
        /// </summary>
        private XYZ TransToXYZ(Point2i pt) => new XYZ(pt.X.MmToFeet(), pt.Y.MmToFeet(), 0);

        private XYZ TransToXYZ(Point3i pt) => new XYZ(pt.X.MmToFeet(), pt.Y.MmToFeet(), pt.Z.MmToFeet());

        /// <summary>
        /// Builds a continuous chain of curves for a bottom bar's sweep path: straight segments
        /// between consecutive CenterLineShape points, then an upturned end where the connect type
        /// is UpBending; fewer than two points give an empty chain.
        /// </summary>
        private List<Curve> CreateBtoRebarCenterLine(BeamBtoRebar btorebar)
        {
            var rebar = btorebar.Rebar;
            List<Curve> curveList = new List<Curve>();
            //创建曲线的时候首先创建所有的直线，如何bot是弯曲的，则得到需要增加的角度，再进行修改
            for (int i = 0; i < rebar.CenterLineShape.Count - 1; i++)
            {
                var startPoint = TransToXYZ(rebar.CenterLineShape.ElementAt(i));
                var endPoint = TransToXYZ(rebar.CenterLineShape.ElementAt(i + 1));
                var line = Line.CreateBound(startPoint, endPoint);
                curveList.Add(line);
            }
            // At the start the first segment is replaced by a vertical leg, a quarter arc and a
            // shortened straight, in that order, so the chain stays continuous.
            if (btorebar.StartConnectType == RebarConnectType.UpBending)
            {
                //首先将第一个line拿出
                //创建圆弧
                //计算弯曲的中心点
                //Z的高度为弯曲半径
                //得到弯曲的半径
                var R = 16;
                var d = btorebar.Rebar.Diameter;
                //中心线的半径，还需要添加钢筋自身的d
                var rCenterLine = R + d / 2.0;
                //z高度
                var cenZ = rCenterLine;
                var firstLine = curveList.First();
                var endPoint = firstLine.GetEndPoint(0);
                var cenPointY = rCenterLine;
                // The arc centre is moved that radius along +X from the start point and the same
                // distance up.
                endPoint = endPoint.Add(XYZ.BasisX * cenPointY.MmToFeet());
                var plane1 = ApplicationUtils.NewPlane(-XYZ.BasisY, endPoint.Add(XYZ.BasisZ * rCenterLine.MmToFeet()));
                var arc = Autodesk.Revit.DB.Arc.Create(plane1, rCenterLine.MmToFeet(), 3 * Math.PI / 2, 2 * Math.PI);
                // The vertical leg runs down from 15d above the arc's start: 300 for d = 20.
                var pointq = arc.GetEndPoint(0).Add(XYZ.BasisZ * 15 * d.MmToFeet());
                var v = Line.CreateBound(pointq, arc.GetEndPoint(0));
                // Inserted at 0, 1 and 2 before the original first segment is removed, giving leg,
                // arc, straight, then the remaining segments.
                curveList.Insert(0, v);
                curveList.Insert(1, arc);
                var line = Line.CreateBound(arc.GetEndPoint(1), firstLine.GetEndPoint(1));
                curveList.Insert(2, line);
                // Removing the original segment keeps the chain from overlapping the new straight.
                curveList.Remove(firstLine);
            }

            // The end bend mirrors the start: the last segment is shortened, then the arc and an
            // upward 15d leg are appended.
            if (btorebar.EndConnectType == RebarConnectType.UpBending)
            {
                //首先将最后一个line拿出
                //创建圆弧
                //计算中心线圆点的轴点，首先计算z高度，Z的高度为弯曲半径，
                //得到弯曲的半径
                var R = 16;
                var d = btorebar.Rebar.Diameter;
                //z高度
                var cenZ = R + d / 2.0;
                //中心线的半径，还需要添加钢筋自身的d
                var rCenterLine = R + d / 2.0;
                var lastLine = curveList.Last();
                var endPoint = lastLine.GetEndPoint(1);
                //计算弯曲的xy长度
                var cenPointY = rCenterLine;
                //计算钢筋弯曲的中心点
                endPoint = endPoint.Add(-XYZ.BasisX * cenPointY.MmToFeet());
                var plane1 = ApplicationUtils.NewPlane(-XYZ.BasisY, endPoint.Add(XYZ.BasisZ * rCenterLine.MmToFeet()));
                // The arc spans 0 to π/2, and its end is where the upward leg begins.
                var arc = Autodesk.Revit.DB.Arc.Create(plane1, rCenterLine.MmToFeet(), 0, Math.PI / 2.0);
                var pointq = arc.GetEndPoint(1).Add(XYZ.BasisZ * 15 * d.MmToFeet());
                var v = Line.CreateBound(arc.GetEndPoint(1), pointq);
                curveList.Remove(lastLine);
                var line = Line.CreateBound(lastLine.GetEndPoint(0), arc.GetEndPoint(0));
                curveList.Add(line);
                curveList.Add(arc);
                curveList.Add(v);
            }

            return curveList;
        }

        /// <summary>
        /// Middle bars keep their straight segments only; CreateMidRebars adjusts the first and
        /// last ones.
        /// </summary>
        private List<Curve> CreateMidRebarCenterLine(BeamMidRebar midrebar)
        {
            var rebar = midrebar.Rebar;
            List<Curve> curveList = new List<Curve>();
            //创建曲线的时候首先创建所有的直线
            for (int i = 0; i < rebar.CenterLineShape.Count - 1; i++)
            {
                var startPoint = TransToXYZ(rebar.CenterLineShape.ElementAt(i));
                var endPoint = TransToXYZ(rebar.CenterLineShape.ElementAt(i + 1));
                var line = Line.CreateBound(startPoint, endPoint);
                curveList.Add(line);
            }
            return curveList;
        }

        /// <summary>
        /// 根据钢筋直径获取轮廓族的名称
        /// </summary>
        /// <returns></returns>
        private List<FamilySymbol> GetSymbols(Document familyDoc, Family profileFamily, List<int> diameters)
        {
            //根据直径创建轮廓符号, 不同直径的钢筋使用不同的直径轮廓
            var symbols = profileFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            //创建的符号集
            List<FamilySymbol> sblist = new List<FamilySymbol>();
            // One symbol is returned per entry of diameters, in the same order; callers pass
            // distinct diameters because the symbols list is read only once.
            foreach (var diameter in diameters)
            {
                var radius = diameter * 0.5;
                // Matching compares the profile radius in millimetres at two decimals exactly with
                // half the diameter: d = 25 looks for 12.5.
                var symbol = symbols.Where(a => a.LookupParameter("轮廓半径").AsDouble().Feet2Mm(2) == radius)
                    .FirstOrDefault();
                if (symbol == null)
                {
                    // When nothing matches, the first type is duplicated as "钢筋轮廓半径12.5" for d =
                    // 25 and its radius is set.
                    symbol = symbols.First().Duplicate($"钢筋轮廓半径{radius}") as FamilySymbol;
                    symbol.LookupParameter("轮廓半径").Set(radius.MmToFeet());
                }
                sblist.Add(symbol);
            }

            return sblist;
        }

        /// <summary>
        /// 创建底部钢筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="beamWithRebar"></param>
        private void CreateBottomRebars(Document familyDoc, Family profileFamily, Family elemFamily, BeamWithRebarModel beamWithRebar, PlanarFace sideFaceX, PlanarFace sideFaceReverseX)
        {
            //这些底部筋坐标连续，相当于一组独立的线，因此使用从继承实体中的sweep
            var arc = Arc.Create(ApplicationUtils.NewPlane(XYZ.BasisZ, XYZ.Zero), 3.MmToFeet(), 0, 2 * Math.PI);
            var curveArrs = new CurveArrArray();
            var profile = new CurveArray();
            profile.Append(arc);
            curveArrs.Append(profile);
            //有2种钢筋 一种是返回90度弯 另一种是半边钢筋  显得要分开实例化
            //创建材质
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // The material is found or created the same way as the stirrup material, with its own
            // name and colour.
            var buttomRebarMaterial = materials.Where(a => a.Name == "ButtomRebarMaterial").FirstOrDefault();
            if (buttomRebarMaterial == null)
            {
                buttomRebarMaterial = materials.First().Duplicate("ButtomRebarMaterial");
                var color = new Color(127, 223, 255);
                buttomRebarMaterial.Color = color;
                buttomRebarMaterial.SurfacePatternColor = color;
                buttomRebarMaterial.CutPatternColor = color;
            }
            //根据钢筋直径得到轮廓族
            var symbols =
                GetSymbols(familyDoc, profileFamily,
                    beamWithRebar.BottomRebars.Select(x => x.Rebar.Diameter).Distinct().ToList());
            //遍历每一根钢筋，以创建不同直径的钢筋
            foreach (var item in beamWithRebar.BottomRebars)
            {

                var diameter = item.Rebar.Diameter;
                // The symbol is found again by radius; a bar with no matching symbol is skipped.
                var symbol = symbols
                    .Where(a => a.LookupParameter("轮廓半径").AsDouble().Feet2Mm(2) == (diameter / 2.0)).FirstOrDefault();
                //意味着符号都没有创建成功，因此可以跳过该次循环
                if (symbol == null)
                    continue;
                if (!symbol.IsActive)
                {
                    symbol.Activate();
                }
                var curveList = CreateBtoRebarCenterLine(item);
                // NewSweep takes a path of references, so each segment is first drawn as a model
                // curve and its reference collected.
                var curveArray = new ReferenceArray();
                foreach (var curve in curveList)
                {
                    ModelCurve modelCurve = null;
                    if (curve is Line line)
                    {
                        modelCurve = FamilyTools.CreateModelCurve(familyDoc, line);
                    }
                    else
                    {
                        modelCurve = FamilyTools.CreateModelCurve(familyDoc, curve as Arc);
                    }
                    curveArray.Append(modelCurve.GeometryCurve.Reference);
                }
                var profileArr = familyDoc.Application.Create.NewCurveLoopsProfile(curveArrs);
                // A solid sweep using profile index 0 placed at the start of the path.
                var sweep = familyDoc.FamilyCreate.NewSweep(true, curveArray, profileArr, 0,
                    ProfilePlaneLocation.Start);
                // Switches the sweep's profile to the family type sized for this bar's diameter.
                sweep.get_Parameter(BuiltInParameter.SWEEP_PROFILE_PARAM).Set(symbol.Id);
                sweep.LookupParameter("材质").Set(buttomRebarMaterial.Id);
                //判断是否存在钢筋锚固板需要创建
                if (item.StartConnectType == RebarConnectType.None)
                {
                    var v = curveList[0].GetEndPoint(0);
                    AddRebarAnchorSlab(familyDoc, v, diameter, sideFaceReverseX, elemFamily);
                }

                if (item.EndConnectType == RebarConnectType.None)
                {
                    var v = curveList.Last().GetEndPoint(1);
                    AddRebarAnchorSlab(familyDoc, v, diameter, sideFaceX, elemFamily);
                }

                //删除绘制的原始边界
                for (var i = 0; i < curveArray.Size; i++)
                {
                    var modelCurveId = curveArray[i].ElementId;
                    familyDoc.Delete(modelCurveId);
                }
            }
        }

        /// <summary>
        /// Places the anchor family's first type on an end face at a bar end and sizes it from the
        /// bar diameter.
        /// </summary>
        private void AddRebarAnchorSlab(Document familyDoc, XYZ position, int rebarDiameter, PlanarFace planarFace, Family elemFamily)
        {
            var anchorFamilySymbols =
                elemFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var symbol = anchorFamilySymbols.First();
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
            // The direction is the face normal crossed with Z: the -X face gives (0, 1, 0) and the
            // +X face gives (0, -1, 0).
            var direction = planarFace.FaceNormal.CrossProduct(XYZ.BasisZ);
            var anchorFamily = familyDoc.FamilyCreate.NewFamilyInstance(planarFace, position, direction, symbol);
            var v = rebarDiameter;
            anchorFamily.LookupParameter("钢筋直径").Set(v.MmToFeet());
            // The outer plate diameter comes from PCQTWallUtils for the given bar diameter.
            var outDiameter = PCQTWallUtils.GetAnchorSlabOutDiameter(rebarDiameter);
            anchorFamily.LookupParameter("外径").Set(outDiameter.MmToFeet());
        }

        /// <summary>
        /// 创建中间钢筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="beamWithRebar"></param>
        /// <param name="sideFaceX"></param>
        /// <param name="sideFaceReverseX"></param>
        private void CreateMidRebars(Document familyDoc, Family profileFamily, Family rebarSleeveFamily, BeamWithRebarModel beamWithRebar, PlanarFace sideFaceX, PlanarFace sideFaceReverseX, Extrusion extrusion)
        {
            //这些中间筋坐标连续，相当于一组独立的线，因此使用从继承实体中的sweep
            var arc = Arc.Create(ApplicationUtils.NewPlane(XYZ.BasisZ, XYZ.Zero), 3.MmToFeet(), 0, 2 * Math.PI);
            // The same 3 mm sweep profile as for the bottom bars, later switched by the profile
            // parameter.
            var curveArrs = new CurveArrArray();
            var profile = new CurveArray();
            profile.Append(arc);
            curveArrs.Append(profile);

            //创建材质
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // The middle-bar material is found or created by name with its own colour.
            var middleRebarMaterial = materials.Where(a => a.Name == "MiddleRebarMaterial").FirstOrDefault();
            if (middleRebarMaterial == null)
            {
                middleRebarMaterial = materials.First().Duplicate("MiddleRebarMaterial");
                var color = new Color(46, 82, 82);
                middleRebarMaterial.Color = color;
                middleRebarMaterial.SurfacePatternColor = color;
                middleRebarMaterial.CutPatternColor = color;
            }
            //根据钢筋直径得到轮廓族
            var symbols =
                GetSymbols(familyDoc, profileFamily,
                    beamWithRebar.MiddleRebars.Select(x => x.Rebar.Diameter).Distinct().ToList());
            var refLevelCollector = new FilteredElementCollector(familyDoc);
            var levelList = refLevelCollector.OfClass(typeof(Level)).Cast<Level>().ToList();
            // Used only to set the schedule level on sleeves.
            var refLevel = levelList.Where(a => a.Name == "参照标高").FirstOrDefault();
            //---对直螺纹的调整--因为需要影响箍筋，所以只能暂时性修改为u19f的样式
            var rebarDiameter =
                beamWithRebar.OriginModel.RebarModel.MiddleRebarDiameter;
            var rebarSleeves =
                rebarSleeveFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>()
                    .ToList();
            var rebarSleeve = rebarSleeves.First();
            // The sleeve type is looked up by name from the middle-bar diameter, for example "d20"
            // when the diameter is 20.
            rebarSleeve =
                rebarSleeves.Where(a => a.Name == $"d{rebarDiameter}")
                    .FirstOrDefault();
            if (rebarSleeve == null)
            {
                //理论上该构筑物族符号不会出现空
                var vs = PCQTWallUtils.GetRebarSleeveDatas(rebarDiameter);
                var v = vs.Split(',');
                var dA = int.Parse(v[0]);
                var dB = int.Parse(v[1]);
                var dC = int.Parse(v[2]);
                //从这个符号上复制出新的轮廓
                rebarSleeve =
                    rebarSleeves.First().Duplicate($"d{rebarDiameter}") as FamilySymbol;
                rebarSleeve.LookupParameter("d").Set(rebarDiameter.MmToFeet());
                rebarSleeve.LookupParameter("A").Set(dA.MmToFeet());
                rebarSleeve.LookupParameter("B").Set(dB.MmToFeet());
                rebarSleeve.LookupParameter("C").Set(dC.MmToFeet());
            }
            if (!rebarSleeve.IsActive)
            {
                rebarSleeve.Activate();
            }

            //垂直方向向量
            var startVec = sideFaceReverseX.FaceNormal.CrossProduct(XYZ.BasisZ);
            FilteredElementCollector fec = new FilteredElementCollector(familyDoc);
            // ReferenceIntersector needs a 3D view, so the first non-template one is used; First
            // throws when the family has none.
            View3D view3d = fec.OfClass(typeof(View3D)).Cast<View3D>().First(v3 => !v3.IsTemplate);
            //初始化x位置，在梁2侧偏差30mm

            var selectRefFace = sideFaceReverseX.Reference;
            var selectRefFaceEnd = sideFaceX.Reference;
            double checkValue = 30;
            //遍历每一根钢筋，以创建不同直径的钢筋
            foreach (var item in beamWithRebar.MiddleRebars)
            {
                var diameter = item.Rebar.Diameter;
                var symbol = symbols
                    .Where(a => a.LookupParameter("轮廓半径").AsDouble().Feet2Mm(2) == diameter / 2.0).FirstOrDefault();
                //意味着符号都没有创建成功，因此可以跳过该次循环
                if (symbol == null)
                    continue;
                if (!symbol.IsActive)
                {
                    symbol.Activate();
                }
                var curveList = CreateMidRebarCenterLine(item);
                var curveArray = new ReferenceArray();
                // Only the first and last straight segments are adjusted; a single-segment bar
                // gets both adjustments, and the second ray still starts from the unadjusted start
                // point.
                for (int i = 0; i < curveList.Count; i++)
                {
                    var curve = curveList.ElementAt(i);
                    ModelCurve modelCurve = null;
                    if (curve is Line curveLine)
                    {
                        if (i == 0)
                        {
                            //如果是起始的一段，从终点发射一条射线，如果hit不为空，则移动起始点，确保基本和底部筋对齐
                            var endPoint = curve.GetEndPoint(1);
                            Reference refGeo = null;
                            // The ray starts at the first segment's end point and goes toward -X,
                            // finding the nearest face of the beam extrusion.
                            GetInsectRef(familyDoc, extrusion.Id, view3d, endPoint, new XYZ(-1, 0, 0), out refGeo);
                            if (refGeo != null)
                            {
                                var pointX = refGeo.GlobalPoint.X;
                                // When that hit is exactly 30 mm from x = 0 at two decimals, the
                                // hit face becomes the start sleeve host.
                                var gapDis = pointX.FeetToMm(2);
                                if (gapDis == checkValue)
                                {
                                    selectRefFace = refGeo;
                                }

                                // The start is shifted along X by the hit's X coordinate; a start
                                // at x = 0 with a hit at 30 moves to 30.
                                var newLine = Line.CreateBound(curveLine.GetEndPoint(0) + XYZ.BasisX * pointX,
                                    curveLine.GetEndPoint(1));
                                curveLine = newLine;
                            }

                        }

                        if (i == curveList.Count - 1)
                        {
                            //如果是末尾的一段，从起点发射一条射线，如果hit不为空，则调整终点
                            var startPoint = curve.GetEndPoint(0);
                            Reference refGeo = null;
                            // The ray starts at the last segment's start point and goes toward +X.
                            GetInsectRef(familyDoc, extrusion.Id, view3d, startPoint, new XYZ(1, 0, 0), out refGeo);
                            if (refGeo != null)
                            {
                                var pointX = refGeo.GlobalPoint.X;
                                // The offset from the hit to the beam end is negative when the
                                // face lies inside: length 6000 with a hit at 5970 gives -30,
                                // which matches checkValue.
                                var gapDis = pointX - beamWithRebar.Length.MmToFeet();
                                if (-gapDis.FeetToMm(2) == checkValue)
                                {
                                    selectRefFaceEnd = refGeo;
                                }

                                // The end is moved by that signed offset, here 30 back toward the
                                // start.
                                var newLine = Line.CreateBound(curveLine.GetEndPoint(0),
                                    curveLine.GetEndPoint(1) + XYZ.BasisX * gapDis);
                                curveLine = newLine;
                            }

                        }

                        modelCurve = FamilyTools.CreateModelCurve(familyDoc, curveLine);
                    }
                    else
                    {
                        modelCurve = FamilyTools.CreateModelCurve(familyDoc, curve as Arc);
                    }
                    curveArray.Append(modelCurve.GeometryCurve.Reference);
                }
                var profileArr = familyDoc.Application.Create.NewCurveLoopsProfile(curveArrs);
                // Same sweep pattern as the bottom bars; the helper model curves are removed right
                // after.
                var sweep = familyDoc.FamilyCreate.NewSweep(true, curveArray, profileArr, 0,
                    ProfilePlaneLocation.Start);
                sweep.get_Parameter(BuiltInParameter.SWEEP_PROFILE_PARAM).Set(symbol.Id);
                sweep.LookupParameter("材质").Set(middleRebarMaterial.Id);

                //删除绘制的原始边界
                for (var i = 0; i < curveArray.Size; i++)
                {
                    var modelCurveId = curveArray[i].ElementId;
                    familyDoc.Delete(modelCurveId);
                }
                // Sleeves are added at both bar ends only for the StrongCenter middle-bar type.
                if (beamWithRebar.OriginModel.RebarModel.CurrentMiddleRebarType == BeamMiddleRebarType.StrongCenter)
                {
                    //创建直螺纹-直螺纹的的轴线方向采用钢筋的方向
                    var x = familyDoc.FamilyCreate.NewFamilyInstance(selectRefFace, curveList.First().GetEndPoint(0),
                        startVec, rebarSleeve);
                    x.LookupParameter("明细表标高").Set(refLevel.Id);
                    var y = familyDoc.FamilyCreate.NewFamilyInstance(selectRefFaceEnd, curveList.Last().GetEndPoint(1),
                        startVec, rebarSleeve);
                    y.LookupParameter("明细表标高").Set(refLevel.Id);
                }
            }
        }


        /// <summary>
        /// Casts a ray limited to faces of the given element in the given view; hitRenfence
        /// receives the nearest hit reference, or null when nothing is hit.
        /// </summary>
        private void GetInsectRef(Document fadoc, ElementId SolidId, View3D view3D, XYZ center, XYZ direction, out Reference hitRenfence)
        {
            ReferenceIntersector itor = new ReferenceIntersector(SolidId,
                FindReferenceTarget.Face,
                view3D);
            ReferenceWithContext rwc = itor.FindNearest(center,
                direction);
            if (rwc != null)
            {
                hitRenfence = rwc.GetReference();
            }
            else
                hitRenfence = null;
        }


        /// <summary>
        /// 创建新的族实例
        /// </summary>
        /// <param name="family"></param>
        /// <param name="beamWithRebarModel"></param>
        /// <param name="selectedLevel"></param>
        /// <param name="position"></param>
        private void CreateNewFamilyInstance(Family family, BeamWithRebarModel beamWithRebarModel, Level selectedLevel, XYZ position)
        {
            // The loaded family's first type is renamed and placed; the family and the type get
            // the same name.
            var symbols = family.GetFamilySymbolIds().Select(a => ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
            var symbol = symbols.First();
            // The timestamp name is used only when the beam has no Id.
            var dataNow = DateTime.Now.ToString("yyyyMMddhhmmss");
            var beam = beamWithRebarModel.OriginModel;
            var beamId = beam.Id;
            try
            {
                // Any exception while renaming is swallowed, so the family keeps the name it was
                // loaded with.
                if (!string.IsNullOrEmpty(beamId) )
                {
                    family.Name = beamId ;
                    symbol.Name = beamId ;
                }
                else
                {
                    family.Name = dataNow ;
                    symbol.Name = dataNow ;
                }
            }
            catch { }
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
            // Placed as a non-structural instance on the chosen level at the beam origin.
            var familyInstance = ActiveDocument.Create.NewFamilyInstance(position, symbol, selectedLevel,
                StructuralType.NonStructural);
            //设置偏移量etc
            //似乎是代表绝对底标高减去绝对底标高
            var parameterOffset = familyInstance.LookupParameter("偏移量");
            if (parameterOffset == null)
            {
                parameterOffset = familyInstance.LookupParameter("偏移");
            }
            // The offset is top level minus beam height: 3000 and 600 put the family base 2400
            // above the level.
            parameterOffset.Set((beam.TopLevel - beam.BeamHeigh).MmToFeet());

            //创建梁族的旋转角度
            var Location = Line.CreateBound(position, position.Add(XYZ.BasisZ * beam.BeamHeigh.MmToFeet()));
            //旋转中心点-位置原点+梁族原点
            ElementTransformUtils.RotateElement(ActiveDocument, familyInstance.Id, Location,
                GetAngle(beamWithRebarModel.Rotation));
        }

        /// <summary>
        /// 根据旋转角度获得弧度值
        /// </summary>
        /// <param name="rotation"></param>
        /// <returns></returns>
        private double GetAngle(int rotation) => Math.PI * rotation / 180;

        /// <summary>
        /// 使用膨胀形状创建梁实体
        /// </summary>
        /// <param name="shapeModel"></param>
        /// <returns></returns>
        private Extrusion CreateExtrusion(Document familyDoc, CurveArray profile, BeamWithRebarModel shapeModel)
        {
            //从梁顶面往下膨胀
            var height = shapeModel.OriginModel.BeamHeigh + shapeModel.OriginModel.CoincidedBtoLevel;
            var direction = XYZ.BasisZ;
            //创建草图平面
            var sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, direction, XYZ.Zero);
            //创建膨胀
            var extrusion = CreateExtrusions(familyDoc, profile, sketchPlane, height.MmToFeet(), true);
            return extrusion;
        }

        /// <summary>
        /// 使用膨胀形状创建梁的槽口实体
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="profile"></param>
        /// <param name="shapeModel"></param>
        private Extrusion CreateGrooveExtrusion(Document familyDoc, CurveArray profile, BeamWithRebarModel shapeModel)
        {
            //从梁顶面往下膨胀
            var height = shapeModel.OriginModel.BeamHeigh + shapeModel.OriginModel.CoincidedBtoLevel;
            // The groove's sketch plane has an X normal through the origin, so the groove profile
            // in the YZ plane is extruded along the full beam length.
            var direction = XYZ.BasisX;
            //创建草图平面
            var sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, direction, XYZ.Zero);
            //创建膨胀
            var extrusion = CreateExtrusions(familyDoc, profile, sketchPlane, shapeModel.Length.MmToFeet(), false);
            return extrusion;
        }

        /// <summary>
        /// 创建梁族的膨胀形状实体
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="curveArray"></param>
        /// <param name="sketchPlane"></param>
        /// <returns></returns>
        private Extrusion CreateExtrusions(Document familyDoc, CurveArray curveArray, SketchPlane sketchPlane, double thickness, bool isSolid)
        {
            //把3D线给添加进去
            var curveArrArray = new CurveArrArray();
            // The extrusion takes a single closed loop, wrapped in a CurveArrArray.
            curveArrArray.Append(curveArray);
            //创建膨胀
            var extrusion = familyDoc.FamilyCreate.NewExtrusion(isSolid, curveArrArray, sketchPlane, thickness);
            return extrusion;
        }

        /// <summary>
        /// 获得梁的轮廓数组
        /// </summary>
        /// <param name="shapeModel"></param>
        /// <returns></returns>
        private CurveArray GetBeamProfile(BeamWithRebarModel shapeModel)
        {
            // A closed rectangle in the Z = 0 plane, running (0,0) to (0,w) to (L,w) to (L,0) and
            // back, in millimetres converted with MmToFeet.
            var profile = new CurveArray();
            var curves = new List<Line>();
            var width = shapeModel.OriginModel.BeamWidth;
            var length = shapeModel.Length;

            var pt1 = new XYZ(0, 0, 0);
            var pt2 = new XYZ(0, width.MmToFeet(), 0);
            var pt3 = new XYZ(length.MmToFeet(), width.MmToFeet(), 0);
            var pt4 = new XYZ(length.MmToFeet(), 0, 0);
            var line1 = Line.CreateBound(pt1, pt2);
            var line2 = Line.CreateBound(pt2, pt3);
            var line3 = Line.CreateBound(pt3, pt4);
            var line4 = Line.CreateBound(pt4, pt1);
            curves.Add(line1);
            curves.Add(line2);
            curves.Add(line3);
            curves.Add(line4);
            foreach (var item in curves)
            {
                profile.Append(item);
            }

            return profile;
        }


        /// <summary>
        /// 获得凹槽的轮廓数组
        /// </summary>
        /// <param name="shapeModel"></param>
        /// <returns></returns>
        private CurveArray GetBeamGroveProfile(BeamWithRebarModel shapeModel)
        {

            // The groove is 50 deep from the beam top and starts 60 in from each side face.
            int offsetZ = 50;//顶面内返数据
            int offsetsY = 60;//侧面方向内返数据
            int grooveHeight = shapeModel.OriginModel.BeamHeigh + shapeModel.OriginModel.CoincidedBtoLevel;
            int grooveWidth = shapeModel.OriginModel.BeamWidth;
            int grooveLength = shapeModel.Length;
            var profile = new CurveArray();
            var curves = new List<Line>();
            // The loop lies in the x = 0 plane to match the X-normal sketch plane: it starts at
            // the top, 60 in, goes down 50, across, up, and back.
            var pt1 = XYZ.Zero + XYZ.BasisZ * grooveHeight.MmToFeet() + XYZ.BasisY * offsetsY.MmToFeet();
            var pt2 = pt1 + XYZ.BasisZ * -offsetZ.MmToFeet();
            // The horizontal run is the width minus 120: a 300 wide beam gives a groove from y =
            // 60 to y = 240.
            var pt3 = pt2 + XYZ.BasisY * (shapeModel.OriginModel.BeamWidth - offsetsY * 2).MmToFeet();
            var pt4 = pt3 + XYZ.BasisZ * offsetZ.MmToFeet();
            var line1 = Line.CreateBound(pt1, pt2);
            var line2 = Line.CreateBound(pt2, pt3);
            var line3 = Line.CreateBound(pt3, pt4);
            var line4 = Line.CreateBound(pt4, pt1);
            curves.Add(line1);
            curves.Add(line2);
            curves.Add(line3);
            curves.Add(line4);
            foreach (var item in curves)
            {
                profile.Append(item);
            }

            return profile;
        }
    }
}

/*
 * Adds a sandwich insulation layer and an outer leaf slab to a prefabricated shear-wall family in
 * Revit, then stores the result on the wall's own data record. Invoke resolves the wall family and
 * loads the remembered dialog settings. It shows the settings window, then hands off to
 * SetInsulationLayer. That method saves the settings, computes the leaf outline with
 * GetOutSlabPoints, and in one family transaction builds the insulation, the leaf solids, the
 * horizontal and vertical bars and the end grooves. All builders read the shared
 * _viewModel.Settings and write into the same SYVENIAWall object, whose OutSlab must exist before
 * CreateOutSlab fills its Profiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Windows;
using solraLor.XB.DB;
using System.Windows.Forms;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Filters;
using Revit = Autodesk.Revit;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.App.PCB;
using solraLor.XB.DB.PC;

namespace solraLor.XB.App.SYVENIA.SYVENIAInsulationWall
{
    /// <summary>
    /// Revit requires this attribute on external commands; Manual means the command opens its own
    /// transaction group and transactions rather than running inside one Revit provides.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SYVENIAInsulationWallCommand 
        : Base.BaseCommand
    {
        /// <summary>
        /// Created in Invoke and then replaced by the window's DataContext after the dialog closes;
        /// every geometry and rebar builder below reads its Settings, so they can only run after
        /// Invoke has set it.
        /// </summary>
        private ViewModels.InsulationWallViewModel _viewModel;
        /// <summary>
        /// Storage key for the remembered dialog settings; together with this class's type name it
        /// identifies the InsulationWallModel saved on the active document between runs.
        /// </summary>
        private readonly string strGuid = "721180CB-DA99-40DC-9415-E53F280AA727";

        /// <summary>
        /// Enables the ribbon button only when the base check passes and functionControl contains
        /// the shear-wall marker text; a null or empty functionControl disables it.
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("剪力墙"))
            {
                return false;
            }
            // When the ribbon item carries a UIApplication, a document must be open in the UI;
            // without that tag the button stays enabled.
            if ((parameter.Tag as UIApplication) != null)
                return (parameter.Tag as UIApplication).ActiveUIDocument != null;
            else
                return true;
        }

        /// <summary>
        /// Runs the whole command inside one transaction group: find the wall family, load the
        /// remembered settings, let the user edit them, build everything, then assimilate. Returns
        /// Cancelled when the pick or the dialog is abandoned, and Failed with the exception
        /// message when anything throws.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            TransactionStatus transactionStatus = TransactionStatus.Uninitialized;
            // The group gathers the transactions opened on the active document, so Assimilate at
            // the end merges them into one undo step; an exception rolls the whole group back.
            using (TransactionGroup tg = new TransactionGroup(this.ActiveDocument, "设置夹心保温板"))
            {
                try
                {
                    if (tg.Start() == TransactionStatus.Started)
                    {
                        Family family = null;
                        Document document = null;
                        // In a family document the wall family is edited in place; in a project
                        // the user picks an instance and its family is opened in a separate
                        // editing document, which SetInsulationLayer later loads back into the
                        // project.
                        if (this.ActiveDocument.IsFamilyDocument)
                        {
                            document = this.ActiveDocument;
                            family = document.OwnerFamily;
                        }
                        else
                        {
                            Reference r = null;
                            try
                            {
                                // The filter accepts only family instances whose family already
                                // carries SYVENIAWall data under the wall key, so in the project
                                // case the data read below finds a wall record.
                                r = ActiveUIDocument.Selection.PickObject(ObjectType.Element, new SelectionFilterByFunc((Element x) =>
                                {
                                    FamilyInstance instance = x as FamilyInstance;
                                    if (instance == null) return false;
                                    return instance?.Symbol.Family.GetData<SYVENIAWall>(Properties.Resources.PcqWallGuid, "pcWallData") != null;
                                }, true), "选择预制剪力墙实例");
                                if (r == null)
                                {
                                    TaskDialog.Show("预制设计", "请选择预制剪力墙实例");
                                    return Result.Failed;
                                }
                                var familyInstance = this.ActiveDocument.GetElement(r.ElementId) as FamilyInstance;
                                family = familyInstance.Symbol.Family;
                                document = this.ActiveDocument.EditFamily(family);
                            }
                            catch
                            {
                                // PickObject throws when the user presses Escape; that, and any
                                // failure while opening the family for editing, ends the command
                                // as Cancelled rather than Failed.
                                return Result.Cancelled;
                            }
                        }
                        // This wall record is the single object every builder mutates (OutSlab,
                        // StraightRebars, AntiShearGrooves) and that is written back to the family
                        // at the end.
                        SYVENIAWall syveniaWall = family.GetData<SYVENIAWall>(Properties.Resources.PcqWallGuid, "pcWallData");
                        _viewModel = new ViewModels.InsulationWallViewModel();
                        _viewModel.SyveniaWall = syveniaWall;
                        // Reading the stored settings runs in its own transaction inside the
                        // group; if the read throws, the transaction is rolled back and the view
                        // model keeps its default settings.
                        var t = new Transaction(this.ActiveDocument, "读取配置");
                        ViewModels.InsulationWallModel model;
                        try
                        {
                            t.Start();
                            model = this.ActiveDocument.GetData<ViewModels.InsulationWallModel>(strGuid, this.GetType().Name);
                            // Only a stored model replaces the defaults, so the first run on a
                            // document starts from the view model's own settings.
                            if (model != null)
                            {
                                _viewModel.Settings = model;
                            }
                            t.Commit();
                        }
                        catch (Exception)
                        {
                            if (t.HasStarted())
                            {
                                t.RollBack();
                            }
                        }
                        // 外叶板的高度、长度、底部偏移按本墙取，不用上次保存的
                        _viewModel.Settings.OutSlabBottomOffset = syveniaWall.BottomOffset;
                        _viewModel.Settings.OutSlabHeight = syveniaWall.LevelHeight - syveniaWall.BottomOffset; //外叶板的高度为剪力墙主体的高度
                        // The leaf overhangs the wall by 200 mm in total: a 3000 mm wall gets a
                        // 3200 mm leaf. Height follows the wall too: LevelHeight 2900 with
                        // BottomOffset 20 gives 2880.
                        _viewModel.Settings.OutSlabLength = syveniaWall.Length + 200;
                        Views.SYVENIAInsulationWallWindow window = new Views.SYVENIAInsulationWallWindow(_viewModel);
                        window.ShowDialog();
                        // Closing the window without confirming returns Cancelled before any
                        // geometry is built, and the group is never assimilated.
                        if (!(bool)window.DialogResult)
                        {
                            return Result.Cancelled;
                        }
                        // The DataContext is read back so the builders use whatever view model the
                        // window ended with.
                        _viewModel = window.DataContext as ViewModels.InsulationWallViewModel;
                        this.SetInsulationLayer(family, document, syveniaWall);
                        // Assimilate merges the settings transactions and the final data write on
                        // the active document into a single undo entry.
                        transactionStatus = tg.Assimilate();
                    }
                }
                catch (Exception exc)
                {
                    message = exc.Message;
                    tg.RollBack();
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// 按窗口返回的视图模型保存配置，在墙族中建夹心保温层、外叶板及其分布筋和抗剪槽，载回项目并保存墙的数据
        /// </summary>
        private void SetInsulationLayer(Family family, Document document, SYVENIAWall syveniaWall)
        {
            // Settings are saved on the active document before any geometry is built; a failure
            // here is rolled back and swallowed, so the build still proceeds and only the
            // remembered settings are lost.
            var t1 = new Transaction(this.ActiveDocument, "保存配置");
            try
            {
                t1.Start();
                this.ActiveDocument.SetData(strGuid, this.GetType().Name, _viewModel.Settings);
                t1.Commit();
            }
            catch (Exception)
            {
                if (t1.HasStarted())
                {
                    t1.RollBack();
                }
            }

            //获取外叶板边界线
            List<XYZ> myPoints = this.GetOutSlabPoints(syveniaWall);

            // OutSlab is replaced by a fresh record copied from the dialog settings before the
            // builders run, because CreateOutSlab writes its outline lines into OutSlab.Profiles;
            // Profiles starts empty until then.
            syveniaWall.OutSlab = new SYVENIAOutSlab
            {
                OutSalbLength = _viewModel.Settings.OutSlabLength,
                OutSlabHeight = _viewModel.Settings.OutSlabHeight,
                DisToInnerSlabLeft = _viewModel.Settings.DisToInnerSlabLeft,
                OutSlabBottomOffset = _viewModel.Settings.OutSlabBottomOffset,
                LeftEdge = _viewModel.Settings.LeftEdge,
                IsSetLeftEdge = _viewModel.Settings.IsSetLeftEdge,
                IsSetRightEdge = _viewModel.Settings.IsSetRightEdge,
                IsSetBottomEdge = _viewModel.Settings.IsSetBottomEdge,
                IsSetTopEdge = _viewModel.Settings.IsSetTopEdge,
                RightEdge = _viewModel.Settings.RightEdge,
                TopEdge = _viewModel.Settings.TopEdge,
                BottomEdge = _viewModel.Settings.BottomEdge,
                OutSlabThickness = _viewModel.Settings.OutSlabThickness,
                InsulationLayerThickness = _viewModel.Settings.InsulationLayerThickness,
                Profiles = new List<Line>()
            };
            // All geometry goes into the family document in one transaction, so a failure in any
            // builder rolls back every extrusion and bar instance together.
            using (Transaction toInsulationLayer = new Transaction(document, "设置夹心保温"))
            {
                toInsulationLayer.Start();

                // The rebar family is obtained through GetFamily by name, with a path built from
                // FamilyPath and RevitVersion; both rebar builders place instances of its types.
                Family rebarFamily = document.GetFamily("PC筋族", this.FamilyPath + this.RevitVersion);
                //创建保温层
                Extrusion insulationLayer = this.CreateInsulationLayerWall(document, syveniaWall);
                //创建外叶板
                List<Extrusion> outSlabExtrusions = this.CreateOutSlab(document, syveniaWall, myPoints);
                // CreateOutSlab appends the main body last, after any left and right edge strips,
                // so Last() is the body whose faces host the bars and whose ends get the grooves.
                Extrusion outSlabExtrusion = outSlabExtrusions.Last();
                // 获取外叶板平面
                List<PlanarFace> facesOfOutSlab = outSlabExtrusion.GetFaces().ToList();

                // Horizontal bars are hosted on the body face picked for the Z direction and
                // vertical bars on the one picked for Y; each bar instance attaches to the chosen
                // face's Reference.
                PlanarFace slabFace = facesOfOutSlab.GetFace(XYZ.BasisZ);
                PlanarFace wallFace = facesOfOutSlab.GetFace(XYZ.BasisY);

                //创建水平方向的分布筋
                this.CreateHorizontalRebars(rebarFamily, slabFace, syveniaWall);

                //创建竖直方向的分布筋
                this.CreateVerticalRebars(rebarFamily, wallFace, syveniaWall, myPoints);

                //创建外叶板两侧与内部剪力墙结合面的抗剪槽
                List<Extrusion> antiShearGrooves = this.CreateSideGrooves(document, syveniaWall, outSlabExtrusion);

                // The solid leaf pieces and the void groove extrusions are combined into one
                // geometry combination, so the grooves cut the leaf; the insulation layer is not
                // added and stays a separate solid.
                Revit.DB.CombinableElementArray cea = new Revit.DB.CombinableElementArray();
                //将外叶板合并
                foreach (var item in outSlabExtrusions)
                {
                    cea.Append(item);
                }
                //将抗剪槽合并
                foreach (var item in antiShearGrooves)
                {
                    cea.Append(item);
                }
                document.CombineElements(cea);
                toInsulationLayer.Commit();
            }

            // In the project case the edited family is loaded back with FamilyLoadOptions and the
            // editing document is closed without saving; LoadFamily returns the project's Family,
            // so the data below is written to the family as it exists after the reload.
            if (!this.ActiveDocument.IsFamilyDocument)
            {
                family = document.LoadFamily(ActiveDocument, new FamilyLoadOptions());
                document.Close(false);
            }

            // The wall record now holds OutSlab, the added bars and the grooves, and is written
            // back under the same key it was read from; this transaction runs on the active
            // document, inside the command's group.
            using (Transaction t2 = new Transaction(ActiveDocument, "保存数据"))
            {
                t2.Start();
                family.SetData(Properties.Resources.PcqWallGuid, "pcWallData", syveniaWall);
                t2.Commit();
            }
        }

        /// <summary>
        /// 创建夹心保温层
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="syveniaWall"></param>
        /// <returns></returns>
        public Extrusion CreateInsulationLayerWall(Document familyDoc, SYVENIAWall syveniaWall)
        {
            // Edge widths count only when their flag is set and the value is positive, and the
            // layer fills what the edges leave. For example, OutSlabLength 3200 with 50 mm left
            // and right edges gives length 3100, and OutSlabHeight 2880 with a 60 mm bottom edge
            // and no top edge gives height 2820.
            ViewModels.InsulationWallModel settings = _viewModel.Settings;
            int topEdgeH = 0;
            int bottomEdgeH = 0;
            int leftEdgeW = 0;
            int rightEdgeW = 0;
            if (settings.IsSetTopEdge && settings.TopEdge > 0)
            {
                topEdgeH = settings.TopEdge;
            }
            if (settings.IsSetBottomEdge && settings.BottomEdge > 0)
            {
                bottomEdgeH = settings.BottomEdge;
            }
            if (settings.IsSetLeftEdge && settings.LeftEdge > 0)
            {
                leftEdgeW = settings.LeftEdge;
            }
            if (settings.IsSetRightEdge && settings.RightEdge > 0)
            {
                rightEdgeW = settings.RightEdge;
            }
            int length = settings.OutSlabLength - (leftEdgeW + rightEdgeW);
            int height = settings.OutSlabHeight - (topEdgeH + bottomEdgeH);
            CurveArrArray profile = new CurveArrArray();
            CurveArray curveMyPoints = new CurveArray();
            // The profile is drawn in a horizontal plane. p1 sits on the wall face at Y = Width,
            // and the rectangle runs InsulationLayerThickness outward in Y and length along X.
            XYZ normalOfPlane = XYZ.BasisZ;
            SketchPlane sketchPlaneZ = familyDoc.CreateSketchPlane(normalOfPlane, XYZ.Zero);
            XYZ p1 = XYZ.Zero.Add(XYZ.BasisY * syveniaWall.Width.MmToFeet());
            // With DisToInnerSlabLeft 100 and a 50 mm left edge, p1 moves 50 mm left, exactly
            // where the leaf's left edge strip ends, so strip and layer meet without overlap.
            if (settings.DisToInnerSlabLeft > 0) //left edge
            {
                p1 = p1.Add(-XYZ.BasisX * (settings.DisToInnerSlabLeft - leftEdgeW).MmToFeet());
            }
            XYZ p2 = p1.Add(XYZ.BasisY * settings.InsulationLayerThickness.MmToFeet());
            XYZ p3 = p2.Add(XYZ.BasisX * length.MmToFeet());
            XYZ p4 = p3.Add(-XYZ.BasisY * settings.InsulationLayerThickness.MmToFeet());

            Line line12 = Line.CreateBound(p1, p2);
            Line line23 = Line.CreateBound(p2, p3);
            Line line34 = Line.CreateBound(p3, p4);
            Line line41 = Line.CreateBound(p4, p1);

            List<Line> lines = new List<Line>();
            lines.Add(line12);
            lines.Add(line23);
            lines.Add(line34);
            lines.Add(line41);

            Extrusion extrusionP1P6 = null;
            foreach (var item in lines)
            {
                curveMyPoints.Append(item);
            }
            profile.Append(curveMyPoints);
            extrusionP1P6 = familyDoc.FamilyCreate.NewExtrusion(true, profile, sketchPlaneZ, height.MmToFeet());
            // The vertical placement is set through the extrusion's end and start parameters in mm
            // converted to feet. With OutSlabBottomOffset 0, a 60 mm bottom edge and height 2820,
            // the values are 60 and 2880, matching the edge strips built by CreateOutSlab.
            if (extrusionP1P6 != null)
            {
                extrusionP1P6.get_Parameter(BuiltInParameter.EXTRUSION_END_PARAM).Set((settings.OutSlabBottomOffset + bottomEdgeH).MmToFeet());
                extrusionP1P6.get_Parameter(BuiltInParameter.EXTRUSION_START_PARAM).Set((height + settings.OutSlabBottomOffset + bottomEdgeH).MmToFeet());
            }

            // The material is found by name or created once by duplicating the first material in
            // the document, so repeated runs reuse it; the colour is set only on creation, and the
            // document must hold at least one material because First() throws on an empty list.
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();

            Material insulationLayerMat = materials.Where(a => a.Name == "夹心保温层").FirstOrDefault();
            if (insulationLayerMat == null)
            {
                insulationLayerMat = materials.First().Duplicate("夹心保温层");
                Revit.DB.Color color = new Revit.DB.Color(128, 0, 128);
                insulationLayerMat.Color = color;
                insulationLayerMat.SurfacePatternColor = color;
                insulationLayerMat.CutPatternColor = color;
                insulationLayerMat.UseRenderAppearanceForShading = false;
            }

            // The hatch pattern is likewise created only when no pattern of this name exists.
            // Lengths are millimetres divided by 25.4 and 12, giving feet. Three grids at 0, 120
            // and 60 degrees share one offset and shift, and the third uses a segment list that
            // begins with a zero-length entry.
            List<FillPatternElement> fillPatternElements = new FilteredElementCollector(familyDoc).OfClass(typeof(FillPatternElement)).Cast<FillPatternElement>().ToList();
            FillPatternElement fillPatternElement = fillPatternElements.Where(a => a.Name == "InsulationLayer").FirstOrDefault();
            if (fillPatternElement == null)
            {
				FillPattern fillPattern = new FillPattern("InsulationLayer", FillPatternTarget.Model, FillPatternHostOrientation.AsInLegacy);

				double offset = 0.07103226737077088;
				double shift = 37.5 / 25.4 / 12;
				double segment1 = 25 / 25.4 / 12;
				double segment2 = 50 / 25.4 / 12;
				List<FillGrid> fillGrids = new List<FillGrid>();
				double[] data = { segment1, segment2 };
                double[] data2 = { 0.0, segment2, segment1, 0.0 };
                fillGrids.Add(CreateGrid(new Revit.DB.UV(0, 0), offset, 0, shift, data));
                fillGrids.Add(CreateGrid(new Revit.DB.UV(0, 0), offset, 2 * Math.PI / 3, shift, data));
                fillGrids.Add(CreateGrid(new Revit.DB.UV(0, 0), offset, Math.PI / 3, shift, data2));

				fillPattern.SetFillGrids(fillGrids);

				fillPatternElement = FillPatternElement.Create(familyDoc, fillPattern);
            }

			// The pattern is assigned to the material on every run, even when the material already
			// existed, and the material reaches the extrusion through its material parameter.
			insulationLayerMat.SurfacePatternId = fillPatternElement.Id;
            extrusionP1P6.LookupParameter("材质").Set(insulationLayerMat.Id);

            //记录夹心保温层的位置
            extrusionP1P6.SetData(Properties.Resources.SYVENIAInsulationLayerExtrusion, "SYVENIAInsulationLayerExtrusion", extrusionP1P6.Id.ToString());
            return extrusionP1P6;
        }

        /// <summary>
        /// Builds the outer leaf as up to three solids. Optional left and right edge strips have
        /// the insulation's thickness and fill the ends the insulation leaves free. The main body
        /// is swept along X from the outline points. Each piece gets the outer-leaf material and
        /// has its id stored on itself under its own key.
        /// </summary>
        public List<Extrusion> CreateOutSlab(Document familyDoc, SYVENIAWall syveniaWall, List<XYZ> myPoints)
        {
            // The outer-leaf material is found or created once, the same way as the insulation
            // material, and needs at least one existing material to duplicate.
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();

            Material outSlabMat = materials.Where(a => a.Name == "外叶板").FirstOrDefault();
            if (outSlabMat == null)
            {
                outSlabMat = materials.First().Duplicate("外叶板");
                Revit.DB.Color color = new Revit.DB.Color(161, 161, 161);
                outSlabMat.Color = color;
                outSlabMat.SurfacePatternColor = color;
                outSlabMat.CutPatternColor = color;
                outSlabMat.UseRenderAppearanceForShading = false;
            }

            List<Extrusion> extrusions = new List<Extrusion>();
            ViewModels.InsulationWallModel settings = _viewModel.Settings;
            List<Line> lines = new List<Line>();

            //拉伸拉框长度 = 外叶板总高度 - 底部留边 - 顶部留边（仅设置的留边）
            int bottomEdgeH = settings.IsSetBottomEdge ? settings.BottomEdge : 0;
            // Strip height subtracts edges whenever their flags are set, without the
            // positive-value check the insulation layer uses. OutSlabHeight 2880 with a 60 mm
            // bottom edge and no top edge gives 2820.
            var height = settings.OutSlabHeight - bottomEdgeH - (settings.IsSetTopEdge ? settings.TopEdge : 0);

            //创建左侧留边
            if (settings.IsSetLeftEdge && settings.LeftEdge > 0)
            {
                //创建左侧矩形拉伸框
                XYZ p1 = XYZ.Zero.Add(XYZ.BasisY * syveniaWall.Width.MmToFeet());
                // The left strip starts at the leaf's left end, X = -DisToInnerSlabLeft, on the
                // wall face at Y = Width. It is raised by the bottom offset plus bottom edge so it
                // lines up with the insulation layer.
                p1 = p1.Add(-XYZ.BasisX * settings.DisToInnerSlabLeft.MmToFeet());
                p1 = p1.Add(XYZ.BasisZ * (settings.OutSlabBottomOffset + bottomEdgeH).MmToFeet());
                XYZ p2 = p1.Add(XYZ.BasisY * settings.InsulationLayerThickness.MmToFeet());
                XYZ p3 = p2.Add(XYZ.BasisX * settings.LeftEdge.MmToFeet());
                XYZ p4 = p3.Add(-XYZ.BasisY * settings.InsulationLayerThickness.MmToFeet());

                Line line12 = Line.CreateBound(p1, p2);
                Line line23 = Line.CreateBound(p2, p3);
                Line line34 = Line.CreateBound(p3, p4);
                Line line41 = Line.CreateBound(p4, p1);

                List<Line> profileCurves = new List<Line>() { line12, line23, line34, line41 };
                Extrusion extrusionLeft = this.CreateExtrusion(familyDoc, profileCurves, true, height.MmToFeet());

                extrusionLeft.LookupParameter("材质").Set(outSlabMat.Id);
                extrusionLeft.SetData(Properties.Resources.SYVENIALeftExtrusion, "SYVENIALeftExtrusion", extrusionLeft.Id.ToString());
                extrusions.Add(extrusionLeft);
            }

            //创建右侧留边
            if (settings.IsSetRightEdge && settings.RightEdge > 0)
            {
                XYZ p1 = XYZ.Zero.Add(XYZ.BasisY * syveniaWall.Width.MmToFeet());
                p1 = p1.Add(-XYZ.BasisX * settings.DisToInnerSlabLeft.MmToFeet());
                p1 = p1.Add(XYZ.BasisZ * (settings.OutSlabBottomOffset + bottomEdgeH).MmToFeet());
                // The right strip starts RightEdge short of the leaf's right end. With
                // DisToInnerSlabLeft 100, OutSlabLength 3200 and RightEdge 50, it runs from X =
                // 3050 to 3100 mm.
                p1 = p1.Add(XYZ.BasisX * (settings.OutSlabLength - settings.RightEdge).MmToFeet());
                XYZ p2 = p1.Add(XYZ.BasisY * settings.InsulationLayerThickness.MmToFeet());
                XYZ p3 = p2.Add(XYZ.BasisX * settings.RightEdge.MmToFeet());
                XYZ p4 = p3.Add(-XYZ.BasisY * settings.InsulationLayerThickness.MmToFeet());

                Line line12 = Line.CreateBound(p1, p2);
                Line line23 = Line.CreateBound(p2, p3);
                Line line34 = Line.CreateBound(p3, p4);
                Line line41 = Line.CreateBound(p4, p1);

                List<Line> profileCurves = new List<Line>() { line12, line23, line34, line41 };
                Extrusion extrusionRight = this.CreateExtrusion(familyDoc, profileCurves, true, height.MmToFeet());

                extrusionRight.LookupParameter("材质").Set(outSlabMat.Id);

                extrusionRight.SetData(Properties.Resources.SYVENIARightExtrusion, "SYVENIARightExtrusion", extrusionRight.Id.ToString());
                extrusions.Add(extrusionRight);
            }

            //创建外叶板主体
            for (int i = 0; i < myPoints.Count; i++)
            {
                if (i != myPoints.Count - 1)
                {
                    XYZ p1 = myPoints[i].Add(XYZ.BasisZ * settings.OutSlabBottomOffset.MmToFeet());
                    XYZ p2 = myPoints[i + 1].Add(XYZ.BasisZ * settings.OutSlabBottomOffset.MmToFeet());
                    if (p1.DistanceTo(p2) < 1.MmToFeet())
                    {
                        continue;
                    }
                    lines.Add(Line.CreateBound(p1, p2));
                }
                else
                {
                    XYZ p1 = myPoints[i].Add(XYZ.BasisZ * settings.OutSlabBottomOffset.MmToFeet());
                    XYZ p2 = myPoints[0].Add(XYZ.BasisZ * settings.OutSlabBottomOffset.MmToFeet());
                    if (p1.DistanceTo(p2) < 1.MmToFeet())
                    {
                        continue;
                    }
                    lines.Add(Line.CreateBound(p1, p2));
                }
            }

            Revit.DB.CurveArrArray profile = new Revit.DB.CurveArrArray();
            Revit.DB.CurveArray curveMyPoints = new Revit.DB.CurveArray();
            // The body profile lies in a plane facing X and is swept along X for OutSlabLength.
            // The outline's Y and Z values therefore give the leaf's cross-section through its
            // thickness and height.
            XYZ normalOfPlane = XYZ.BasisX;
            SketchPlane sketchPlaneZ = familyDoc.CreateSketchPlane(normalOfPlane, XYZ.Zero);
            foreach (var item in lines)
            {
                curveMyPoints.Append(item);
            }
            profile.Append(curveMyPoints);
            Extrusion extrusionP1P6 = null;
            extrusionP1P6 = familyDoc.FamilyCreate.NewExtrusion(true, profile, sketchPlaneZ, settings.OutSlabLength.MmToFeet());
            extrusionP1P6.LookupParameter("材质").Set(outSlabMat.Id);
            extrusionP1P6.SetData(Properties.Resources.SYVENIAOutSlabExtrusion, "SYVENIAOutSlabExtrusion", extrusionP1P6.Id.ToString());
            extrusions.Add(extrusionP1P6);

            // The lines actually used are stored as the leaf profile on the wall record. They are
            // already raised by the bottom offset and exclude the skipped short segments.
            syveniaWall.OutSlab.Profiles = lines;
            return extrusions;
        }

        /// <summary>
        /// 在外叶板的平面上创建水平方向分布筋
        /// </summary>
        /// <param name="rebarFamily">筋的族文档</param>
        /// <param name="planarFace"></param>
        /// <param name="syveniaWall"></param>
        public void CreateHorizontalRebars(Family rebarFamily, PlanarFace planarFace, SYVENIAWall syveniaWall)
        {
            // 35 mm is the clearance of the top bar below the leaf top, and the same amount is
            // trimmed from the bottom when spacing bars; a top rabbet lowers the top bar by its
            // depth.
            int offset = 35; //钢筋离外保温层边缘的距离
            ViewModels.InsulationWallModel model = _viewModel.Settings;
            Document familyDoc = rebarFamily.Document;
            //顶部企口的深度
            int rebbetDepth = 0;
            if (_viewModel.Settings.IsSetTopRabbet)
            {
                rebbetDepth = _viewModel.Settings.TopRabbetDepth;
            }

            // The bar layer sits at the leaf's outer face (Width + insulation + leaf thickness)
            // minus the cover and one and a half diameters, one diameter inside the vertical
            // layer. With Width 200, insulation 50, thickness 60, cover 15 and diameter 6, that is
            // 286 mm, against 292 for the vertical bars.
            double z = syveniaWall.Width + model.InsulationLayerThickness + model.OutSlabThickness - syveniaWall.ProtectiveLayerThickness - 3 * model.OutSlabRebarDiameter / 2.0;
            //宽-水平分布筋到外保温层的距离
            XYZ loc_p1 = XYZ.Zero.Add(-XYZ.BasisX * (model.DisToInnerSlabLeft - syveniaWall.ProtectiveLayerThickness).MmToFeet());
            loc_p1 = loc_p1.Add(XYZ.BasisY * z.Mm2Feet());
            loc_p1 = loc_p1.Add(XYZ.BasisZ * (model.OutSlabBottomOffset + model.OutSlabHeight - offset - rebbetDepth).MmToFeet());
            // Bars start one cover inside the leaf's left end and span OutSlabLength minus twice
            // the cover; for 3200 and cover 15, that is 3170 mm.
            XYZ loc_p2 = loc_p1.Add(XYZ.BasisX * (model.OutSlabLength - (2 * syveniaWall.ProtectiveLayerThickness)).MmToFeet());

            Line baseLine = Line.CreateBound(loc_p1, loc_p2);

            //创建所有钢筋的轮廓线
            List<Line> rebarProfileCurves = new List<Line>();
            rebarProfileCurves.Add(baseLine);

            //分布钢筋间距拼接不足部分
            int surplus1 = (model.OutSlabHeight - 2 * offset - rebbetDepth) / model.OutSlabRebarSpacing;
            // Bars step down from the top bar by OutSlabRebarSpacing, and a remainder adds one
            // closing bar. For height 2880, no rabbet and spacing 200, the span 2810 gives 14
            // steps with remainder 10. So i runs from 1 to 15, the last bar sits 2810 below the
            // top, and there are 16 bars in all.
            int surplus2 = (model.OutSlabHeight - 2 * offset - rebbetDepth) % model.OutSlabRebarSpacing;
            for (int i = 1; i < surplus1 + (surplus2 != 0 ? 2 : 1); i++)
            {
                XYZ p1 = loc_p1.Add(-XYZ.BasisZ * i * model.OutSlabRebarSpacing.MmToFeet());
                XYZ p2 = loc_p2.Add(-XYZ.BasisZ * i * model.OutSlabRebarSpacing.MmToFeet());
                //拼接不足点
                if (i == (surplus1 + 1) && surplus2 != 0)
                {
                    p1 = loc_p1.Add(-XYZ.BasisZ * ((i - 1) * model.OutSlabRebarSpacing + surplus2).MmToFeet());
                    p2 = loc_p2.Add(-XYZ.BasisZ * ((i - 1) * model.OutSlabRebarSpacing + surplus2).MmToFeet());
                }
                Line line = Line.CreateBound(p1, p2);
                rebarProfileCurves.Add(line);
            }

            //创建钢筋材质
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // Looked up by name in the rebar family's document and created only once there; its
            // colour is set only on creation.
            Material horizontalRebarMaterial = materials.Where(a => a.Name == "HorizontalRebarMaterial").FirstOrDefault();
            if (horizontalRebarMaterial == null)
            {
                horizontalRebarMaterial = materials.First().Duplicate("HorizontalRebarMaterial");
                Revit.DB.Color color = new Revit.DB.Color(127, 223, 255);
                horizontalRebarMaterial.Color = color;
                horizontalRebarMaterial.SurfacePatternColor = color;
                horizontalRebarMaterial.CutPatternColor = color;
            }

            //准备nf文件
            List<FamilySymbol> rebarSymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // The bar type is found by name among the rebar family's types or duplicated from its
            // first type; an inactive type has to be activated before Revit will place instances
            // of it.
            FamilySymbol rebarSymbol = rebarSymbols.Where(a => a.Name == "夹心保温水平分布筋").FirstOrDefault();
            if (rebarSymbol == null)
            {
                rebarSymbol = rebarSymbols.First().Duplicate("夹心保温水平分布筋") as FamilySymbol;
            }
            if (!rebarSymbol.IsActive)
            {
                rebarSymbol.Activate();
            }

            //创建钢筋实例并设置参数
            foreach (Line line in rebarProfileCurves)
            {
                //找到分布筋所在位置  
                XYZ pnt = line.CenterPoint();
                XYZ dir = line.Direction;
                // Each bar is placed at its line's midpoint along the line's direction, with half
                // the line length on each side, so the instance reproduces the line; horizontal
                // bars get no hooks and a tilt of 0.
                FamilyInstance instance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, pnt, dir, rebarSymbol);
                instance.LookupParameter("钢筋半径").Set((model.OutSlabRebarDiameter / 2.0).MmToFeet());
                instance.LookupParameter("左侧长度").Set(line.Length / 2);
                instance.LookupParameter("右侧长度").Set(line.Length / 2);
                instance.LookupParameter("左侧弯钩").Set(0);
                instance.LookupParameter("右侧弯钩").Set(0);
                instance.LookupParameter("材质").Set(horizontalRebarMaterial.Id);
                instance.LookupParameter("倾角").Set(0);


                // Each bar is also recorded on the wall record with its instance id, its length
                // converted back to mm and empty hooks; these records become part of the saved
                // wall data.
                solraLor.XB.DB.StraightRebar rebar = new solraLor.XB.DB.StraightRebar()
                {
                    Diameter = _viewModel.Settings.OutSlabRebarDiameter,
                    ID = instance.Id.IntegerValue.ToString(),
                    Length = line.Length.FeetToMm(2),
                    Name = "夹心保温水平分布筋",
                    RebarType = RebarType.Other,
                    Center = pnt,
                    Normal = dir,
                    StartHook = new Hook(),
                    EndHook = new Hook(),
                };
                syveniaWall.StraightRebars.Add(rebar);
            }
        }

        /// <summary>
        /// 创建竖直方向分布筋
        /// </summary>
        /// <param name="rebarFamily">筋的族文档</param>
        /// <param name="planarFace"></param>
        /// <param name="syveniaWall"></param>
        /// <param name="myPoints"></param>
        public void CreateVerticalRebars(Family rebarFamily, PlanarFace planarFace, SYVENIAWall syveniaWall, List<XYZ> myPoints)
        {
            // 40 mm is the clearance from each leaf end to the outermost vertical bars, trimmed
            // from both ends when spacing bars.
            int offset = 40; //钢筋离外保温层边缘的距离
            ViewModels.InsulationWallModel model = _viewModel.Settings;
            Document familyDoc = rebarFamily.Document;

            //顶部企口的深度
            int rebbetDepth = 0;
            if (model.IsSetTopRabbet)
            {
                rebbetDepth = model.TopRabbetDepth;
            }

            //宽-水平分布筋到外保温层的距离
            double z = syveniaWall.Width + model.InsulationLayerThickness + model.OutSlabThickness - syveniaWall.ProtectiveLayerThickness
                - model.OutSlabRebarDiameter / 2.0;

            // This layer sits half a diameter inside the cover line; with the numbers used for
            // horizontal bars, that is 200 + 50 + 60 - 15 - 3 = 292 mm. The first bar is 40 mm in
            // from the leaf's left end, starts one cover above the leaf bottom and spans the
            // height less twice the cover and any top rabbet.
            XYZ loc_p1 = XYZ.Zero.Add(-XYZ.BasisX * (model.DisToInnerSlabLeft - offset).MmToFeet());
            loc_p1 = loc_p1.Add(XYZ.BasisY * z.Mm2Feet());
            loc_p1 = loc_p1.Add(XYZ.BasisZ * (model.OutSlabBottomOffset + syveniaWall.ProtectiveLayerThickness).MmToFeet());
            XYZ loc_p2 = loc_p1.Add(XYZ.BasisZ * (model.OutSlabHeight - 2 * syveniaWall.ProtectiveLayerThickness - rebbetDepth).MmToFeet());

            Line baseLine = Line.CreateBound(loc_p1, loc_p2);

            //创建所有钢筋的轮廓线
            List<Line> rebarProfileCurves = new List<Line>();
            rebarProfileCurves.Add(baseLine);

            //分布钢筋间距拼接不足部分
            int surplus1 = (model.OutSlabLength - 2 * offset) / model.OutSlabRebarSpacing;
            int surplus2 = (model.OutSlabLength - 2 * offset) % model.OutSlabRebarSpacing;
            // Bars step right by OutSlabRebarSpacing. When a remainder exists, the last full
            // spacing and the remainder are merged and split into two equal gaps. For length 3200,
            // the span is 3120: 15 steps with remainder 120. Bars i = 1 to 14 are regular; at i =
            // 15 the gap is 160, so bars go at 2960 and 3120 and the loop stops, 17 bars in all.
            for (int i = 1; i < surplus1 + (surplus2 != 0 ? 2 : 1); i++)
            {
                //拼接不足点
                if (i >= surplus1 && surplus2 != 0)
                {
                    //去掉拼接不足点前面的一个重叠
                    double temp = (model.OutSlabRebarSpacing + surplus2) / 2.0;
                    XYZ pp1 = loc_p1.Add(XYZ.BasisX * ((i - 1) * model.OutSlabRebarSpacing + temp).MmToFeet());
                    XYZ pp2 = loc_p2.Add(XYZ.BasisX * ((i - 1) * model.OutSlabRebarSpacing + temp).MmToFeet());
                    //去掉拼接不足点后面的一个重叠
                    XYZ pp3 = pp1.Add(XYZ.BasisX * temp.MmToFeet());
                    XYZ pp4 = pp2.Add(XYZ.BasisX * temp.MmToFeet());
                    Line line1 = Line.CreateBound(pp1, pp2);
                    Line line2 = Line.CreateBound(pp3, pp4);
                    rebarProfileCurves.Add(line1);
                    rebarProfileCurves.Add(line2);
                    break;
                }

                XYZ p1 = loc_p1.Add(XYZ.BasisX * i * model.OutSlabRebarSpacing.MmToFeet());
                XYZ p2 = loc_p2.Add(XYZ.BasisX * i * model.OutSlabRebarSpacing.MmToFeet());

                Line line = Line.CreateBound(p1, p2);
                rebarProfileCurves.Add(line);
            }

            //创建钢筋材质
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            Material verticalRebarMaterial = materials.Where(a => a.Name == "VerticalRebarMaterial").FirstOrDefault();
            if (verticalRebarMaterial == null)
            {
                verticalRebarMaterial = materials.First().Duplicate("VerticalRebarMaterial");
                Revit.DB.Color color = new Revit.DB.Color(127, 223, 255);
                verticalRebarMaterial.Color = color;
                verticalRebarMaterial.SurfacePatternColor = color;
                verticalRebarMaterial.CutPatternColor = color;
            }

            //准备nf文件
            List<FamilySymbol> rebarSymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol rebarSymbol = rebarSymbols.Where(a => a.Name == "夹心保温竖直分布筋").FirstOrDefault();
            if (rebarSymbol == null)
            {
                rebarSymbol = rebarSymbols.First().Duplicate("夹心保温竖直分布筋") as FamilySymbol;
            }
            if (!rebarSymbol.IsActive)
            {
                rebarSymbol.Activate();
            }
            //钢筋上的弯勾长度
            int l = 10;
            //弯勾弯曲半径
            int r = 3 + 7;
            //弯钩直段长度
            double lengthDuan = (model.InsulationLayerThickness + model.OutSlabThickness - 2 * syveniaWall.ProtectiveLayerThickness - l
                - model.OutSlabRebarDiameter / 2.0);

            //起点弯勾
            Hook hook1 = new Hook
            {
                Angle = 0,
                Length = System.Convert.ToInt32(lengthDuan),
                Radius = r,
            };

            //弯勾2，终点弯勾
            Hook hook2 = new Hook
            {
                Angle = 0,
                Length = System.Convert.ToInt32(lengthDuan),
                Radius = r,
            };

            // Both hook records use one straight length: insulation plus leaf thickness, less
            // twice the cover, the 10 mm l and half a diameter. For example, 50 + 60 - 30 - 10 - 3
            // = 67 mm, with a 10 mm bend radius. left and right are the family's hook switches, 0
            // for off and 1 for on.
            int left = 0;
            int right = 0;
            bool flag_bottomEdge = false;
            // flag_bottomEdge ends up true exactly when IsSetBottomEdge is set; every vertical bar
            // then gets a 90-degree start hook, and its left-hook switch is turned on.
            if (model.IsSetBottomEdge || model.BottomEdge > 0)
            {
                if (model.IsSetBottomEdge)
                {
                    flag_bottomEdge = true;
                }
            }
            if (flag_bottomEdge)
            {
                hook1.Angle = 90;
                left = 1;
            }
            bool flag_topEdge = false;
            int topEdgeHeight = 0;
            // topEdgeHeight takes TopEdge whenever the flag is set or the value is positive, but
            // only a set flag can turn on the end hook.
            if (model.IsSetTopEdge || model.TopEdge > 0)
            {
                if (model.IsSetTopEdge)
                {
                    flag_topEdge = true;
                }
                topEdgeHeight = model.TopEdge;
            }
            //flag_topEdge为true时右侧弯勾为90度
            if (flag_topEdge && (loc_p2.Z.FeetToMm(2) > model.OutSlabHeight + syveniaWall.ProtectiveLayerThickness
                - topEdgeHeight + model.OutSlabRebarDiameter))
            {
                // The end hook is used only when the bar top, in mm, lies above OutSlabHeight +
                // cover - TopEdge + diameter. With offset 0, height 2800, cover 15, no rabbet and
                // diameter 6, the bar top is 2785. A 50 mm top edge gives 2771, so the hook is
                // added; a 30 mm edge gives 2791, so it is not.
                hook2.Angle = 90;
                right = 1;
            }
            //创建钢筋实例
            foreach (Line line in rebarProfileCurves)
            {
                //找到分布筋所在位置  
                XYZ pnt = line.CenterPoint();
                XYZ dir = line.Direction;
                // Every vertical bar gets the same hook switches, 90-degree hook angles, straight
                // lengths and radius; the tilt is π/2 here against 0 for the horizontal bars.
                FamilyInstance instance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, pnt, dir, rebarSymbol);
                instance.LookupParameter("钢筋半径").Set((model.OutSlabRebarDiameter / 2.0).MmToFeet());
                instance.LookupParameter("左侧长度").Set(line.Length / 2);
                instance.LookupParameter("右侧长度").Set(line.Length / 2);
                instance.LookupParameter("左侧弯钩").Set(left);
                instance.LookupParameter("右侧弯钩").Set(right);
                instance.LookupParameter("左侧弯钩角度").Set(Math.PI / 2);
                instance.LookupParameter("右侧弯钩角度").Set(Math.PI / 2);
                instance.LookupParameter("左侧弯钩直段长度").Set(lengthDuan.MmToFeet());
                instance.LookupParameter("右侧弯钩直段长度").Set(lengthDuan.MmToFeet());
                instance.LookupParameter("左侧弯钩半径").Set(r.MmToFeet());
                instance.LookupParameter("右侧弯钩半径").Set(r.MmToFeet());
                instance.LookupParameter("材质").Set(verticalRebarMaterial.Id);
                instance.LookupParameter("倾角").Set(Math.PI / 2);

                // Recorded like the horizontal bars, with hook1 as the start hook and hook2 as the
                // end hook.
                solraLor.XB.DB.StraightRebar rebar = new solraLor.XB.DB.StraightRebar()
                {
                    Diameter = _viewModel.Settings.OutSlabRebarDiameter,
                    ID = instance.Id.IntegerValue.ToString(),
                    Length = line.Length.FeetToMm(2),
                    Name = "夹心保温竖直分布筋",
                    RebarType = RebarType.Other,
                    Center = pnt,
                    Normal = dir,
                    StartHook = hook1,
                    EndHook = hook2,
                };
                syveniaWall.StraightRebars.Add(rebar);
            }
        }

        #region 生成侧边槽
        /// <summary>
        /// Builds two void extrusions, one at each end face of the outer leaf, as shallow
        /// trapezoidal grooves near the leaf's outer face, and records each on the wall as an
        /// AntiShearGroove. The fixed sizes are in mm: 15 wide at the face, 3 deep, a 2 mm taper on
        /// each side and a 20 mm cover.
        /// </summary>
        private List<Extrusion> CreateSideGrooves(Document familyDoc, SYVENIAWall syveniaWall, Extrusion outSlabExtrusion)
        {
            ViewModels.InsulationWallModel model = _viewModel.Settings;
            int externalWidth = 15;//外槽宽度
            int depth = 3;//外槽深度
            int grooveHeight = 20;//外槽距底面的距离
            // The recorded groove height leaves 20 mm at top and bottom and also drops a top
            // rabbet's depth. For 2800 that gives 2760, and the recorded location is at
            // mid-height, 20 + 1380 = 1400 mm above the leaf bottom.
            int height = model.OutSlabHeight - grooveHeight * 2;//外槽高度
            if (model.IsSetTopRabbet)
            {
                height = height - model.TopRabbetDepth;
            }
            double hostFaceNmalBoxDistance = grooveHeight + height * 0.5;//主体法线方向保护层厚度和方盒之间的距离（距离外叶板内侧面）
            int slopeWidht = 2;//方盒向外倾斜宽度
            int protectiveLayerThickness = 20;//保护层厚度
            // The groove's outer edge sits a fixed 20 mm inside the leaf's outer face. For 200 +
            // 50 + 60 - 20 = 290, the groove spans Y 275 to 290 at the end face and 277 to 288 at
            // its 3 mm depth.
            double z = syveniaWall.Width + model.InsulationLayerThickness + model.OutSlabThickness - protectiveLayerThickness;

            XYZ loc_p1 = XYZ.Zero.Add(-XYZ.BasisX * model.DisToInnerSlabLeft.MmToFeet());
            loc_p1 = loc_p1.Add(XYZ.BasisY * z.Mm2Feet());
            loc_p1 = loc_p1.Add(XYZ.BasisZ * model.OutSlabBottomOffset.MmToFeet());
            XYZ loc_p2 = (loc_p1.Add(XYZ.BasisX * depth.MmToFeet())).Add(-XYZ.BasisY * slopeWidht.MmToFeet());
            XYZ loc_p3 = loc_p2.Add(-XYZ.BasisY * (externalWidth - 2 * slopeWidht).MmToFeet());
            XYZ loc_p4 = (loc_p3.Add(-XYZ.BasisX * depth.MmToFeet())).Add(-XYZ.BasisY * slopeWidht.MmToFeet());
            // The right groove mirrors the left: its points step in -X from the leaf's right end
            // at X = -DisToInnerSlabLeft + OutSlabLength.
            XYZ loc_p5 = loc_p1.Add(XYZ.BasisX * model.OutSlabLength.MmToFeet());
            XYZ loc_p6 = (loc_p5.Add(-XYZ.BasisX * depth.MmToFeet())).Add(-XYZ.BasisY * slopeWidht.MmToFeet());
            XYZ loc_p7 = loc_p6.Add(-XYZ.BasisY * (externalWidth - 2 * slopeWidht).MmToFeet());
            XYZ loc_p8 = (loc_p7.Add(XYZ.BasisX * depth.MmToFeet())).Add(-XYZ.BasisY * slopeWidht.MmToFeet());

            List<Line> profileCurves1 = new List<Line>()
            {
                Line.CreateBound(loc_p1,loc_p2),
                Line.CreateBound(loc_p2,loc_p3),
                Line.CreateBound(loc_p3,loc_p4),
                Line.CreateBound(loc_p4,loc_p1)
            };
            List<Line> profileCurves2 = new List<Line>()
            {
                Line.CreateBound(loc_p5,loc_p6),
                Line.CreateBound(loc_p6,loc_p7),
                Line.CreateBound(loc_p7,loc_p8),
                Line.CreateBound(loc_p8,loc_p5)
            };

            double height2FileUnit = model.OutSlabHeight.MmToFeet();

            // Both grooves are voids (isSolid false) extruded the full OutSlabHeight;
            // SetInsulationLayer combines them with the leaf so they cut it.
            Extrusion extrusion1 = this.CreateExtrusion(familyDoc, profileCurves1, false, height2FileUnit);
            Extrusion extrusion2 = this.CreateExtrusion(familyDoc, profileCurves2, false, height2FileUnit);

            //记录相应的数据
            AntiShearGroove data1 = new AntiShearGroove
            {
                ID = extrusion1.Id.IntegerValue.ToString(),
                Name = "左侧边小口",
                Location = loc_p1.Add(new XYZ(0, 0, hostFaceNmalBoxDistance.MmToFeet())),
                HostfaceNormal = -XYZ.BasisX,
                Normal = XYZ.BasisX,
                ExternalWidth = externalWidth,
                ExternalHeight = height,
                Depth = depth,
                SlopeWidth = slopeWidht,

            };
            AntiShearGroove data2 = new AntiShearGroove
            {
                ID = extrusion2.Id.IntegerValue.ToString(),
                Name = "右侧边小口",
                Location = loc_p5.Add(new XYZ(0, 0, hostFaceNmalBoxDistance.MmToFeet())),
                HostfaceNormal = XYZ.BasisX,
                Normal = -XYZ.BasisX,
                ExternalWidth = externalWidth,
                ExternalHeight = height,
                Depth = depth,
                SlopeWidth = slopeWidht,
            };
            // Normals face into the leaf: the left groove's host face points -X and its normal +X,
            // and the right groove has the reverse.
            syveniaWall.AntiShearGrooves.Add(data1);
            syveniaWall.AntiShearGrooves.Add(data2);
            List<Extrusion> extrusions = new List<Extrusion>();
            extrusions.Add(extrusion1);
            extrusions.Add(extrusion2);
            return extrusions;
        }
        #endregion

        #region  生成拉伸体

        /// <summary>
        /// Makes one extrusion from a single closed loop on a horizontal sketch plane through the
        /// origin. The lines must be given in loop order, each ending where the next starts. end is
        /// the extrusion's end offset in the internal units callers already convert to.
        /// </summary>
        private Extrusion CreateExtrusion(Document familyDoc, List<Line> profileCurves, bool isSolid, double end)
        {
            CurveArrArray profile = new CurveArrArray();
            CurveArray curveMyPoints = new CurveArray();
            XYZ normalOfPlane = XYZ.BasisZ;
            SketchPlane sketchPlaneZ = familyDoc.CreateSketchPlane(normalOfPlane, XYZ.Zero);
            foreach (var item in profileCurves)
            {
                curveMyPoints.Append(item);
            }
            profile.Append(curveMyPoints);
            Extrusion extrusionP1P6 = familyDoc.FamilyCreate.NewExtrusion(isSolid, profile, sketchPlaneZ, end);
            return extrusionP1P6;
        }
        #endregion

        #region 生成外叶板前处理
        /// <summary>
        /// Builds one hatch grid for the fill pattern: origin, angle in radians, offset between
        /// parallel lines, shift along them, and the dash and gap lengths, copied into a list
        /// because SetSegments takes a list.
        /// </summary>
        private FillGrid CreateGrid(Revit.DB.UV origin, double offset, double angle, double shift, params double[] segments)
        {
            FillGrid grid = new FillGrid();
            grid.Origin = origin;
            grid.Offset = offset;
            grid.Angle = angle;
            grid.Shift = shift;
            List<double> temp = new List<double>();
            foreach (var item in segments)
            {
                temp.Add(item);
            }
            grid.SetSegments(temp);
            return grid;
        }

        /// <summary>
        ///  获取外叶板边界线
        /// </summary>
        /// <returns></returns>
        private List<XYZ> GetOutSlabPoints(SYVENIAWall syveniaWall)
        {

            // Returns the leaf's cross-section in the Y-Z plane as an ordered loop, with Z
            // measured from the leaf bottom; CreateOutSlab adds the bottom offset. The loop starts
            // on the insulation's outer face, Y = Width + insulation, at Z = 0, climbs to the top,
            // crosses the leaf thickness and comes back down the outer face.
            ViewModels.InsulationWallModel settings = _viewModel.Settings;
            List<XYZ> myPoints = new List<XYZ>();
            //1.外叶板外轮廓点的边为1，2，3，4，5，6，给出各个点的位置
            //2.p4点为企口的原点，要求点为方便fe进行编辑采取先x，然后为z，最后Y轴，否则要调整编辑方式
            int topEdgeH = 0;
            int bottomEdgeH = 0;
            int myc = 0;
            if (settings.IsSetTopEdge)
            {
                topEdgeH = settings.TopEdge;
            }
            if (settings.IsSetBottomEdge)
            {
                bottomEdgeH = settings.BottomEdge;
            }
            int height = settings.OutSlabHeight - topEdgeH - bottomEdgeH;//拉伸高度
            XYZ loc_p1 = XYZ.Zero.Add(-XYZ.BasisX * settings.DisToInnerSlabLeft.MmToFeet());
            loc_p1 = loc_p1.Add(XYZ.BasisY * (syveniaWall.Width + settings.InsulationLayerThickness).MmToFeet());
            XYZ loc_p2 = loc_p1.Add(XYZ.BasisZ * settings.OutSlabHeight.MmToFeet());
            //判断是否有底部的留边
            if (settings.IsSetBottomEdge && bottomEdgeH > 0)
            {
                myc = settings.InsulationLayerThickness;
            }
            else
            {
                myc = 0;
            }
            loc_p1 = loc_p1.Add(-XYZ.BasisY * myc.MmToFeet());
            XYZ loc_p3 = loc_p1.Add(XYZ.BasisZ * bottomEdgeH.MmToFeet());
            XYZ loc_p4 = loc_p3.Add(XYZ.BasisY * myc.MmToFeet());
            XYZ loc_p5 = loc_p4.Add(XYZ.BasisZ * height.MmToFeet());
            //确定顶部-z的大小
            if (settings.IsSetTopEdge && topEdgeH > 0)
            {
                myc = settings.InsulationLayerThickness;
            }
            else
            {
                myc = 0;
            }
            XYZ loc_p6 = loc_p5.Add(-XYZ.BasisY * myc.MmToFeet());
            XYZ loc_p7 = loc_p6.Add(XYZ.BasisZ * topEdgeH.MmToFeet());
            myPoints.Add(loc_p1);
            myPoints.Add(loc_p3);
            myPoints.Add(loc_p4);
            myPoints.Add(loc_p5);
            myPoints.Add(loc_p6);
            myPoints.Add(loc_p7);
            // p2 returns to the insulation's outer face at the top, and p8 then reaches the leaf's
            // outer face, OutSlabThickness further out.
            loc_p2 = loc_p7.Add(XYZ.BasisY * myc.MmToFeet());

            XYZ loc_p8 = loc_p2.Add(XYZ.BasisY * settings.OutSlabThickness.MmToFeet());
            // A top rabbet notches the outer top corner. For example, with the outer face at 310,
            // width 20, oblique 10, depth 25 and top 2880: p8 is (280, 2880), p9 is (290, 2855)
            // and p10 is (310, 2855). p8 is then moved onto p10 so the outer face continues down
            // from there.
            if (settings.IsSetTopRabbet)
            {
                loc_p8 = loc_p8.Add(-XYZ.BasisY * (settings.TopRabbetWidth + settings.TopRabbetObliqueWidth).MmToFeet());
                XYZ loc_p9 = loc_p8.Add(XYZ.BasisY * settings.TopRabbetObliqueWidth.MmToFeet());
                loc_p9 = loc_p9.Add(-XYZ.BasisZ * settings.TopRabbetDepth.MmToFeet());
                XYZ loc_p10 = loc_p9.Add(XYZ.BasisY * settings.TopRabbetWidth.MmToFeet());
                myPoints.Add(loc_p8);
                myPoints.Add(loc_p9);
                myPoints.Add(loc_p10);
                loc_p8 = new XYZ(loc_p8.X, loc_p10.Y, loc_p10.Z);
            }
            //否则
            else
            {
                myPoints.Add(loc_p8);
            }
            // p11 drops the current corner straight down the outer face to Z = 0. A bottom rabbet
            // instead takes it BottomRabbetDepth below zero, then steps inward and rises back to
            // zero, forming a tongue under the leaf. With face 310, thickness 60, width 20,
            // oblique 10 and depth 25, p11 is (310, -25), p12 is (280, -25) and p13 is (270, 0).
            XYZ loc_p11 = new XYZ(loc_p8.X, loc_p8.Y, 0);
            //给出底部是否有企口，输入的参数有高度，深度
            if (settings.IsSetBottomRabbet)
            {
                loc_p11 = loc_p11.Add(-XYZ.BasisZ * settings.BottomRabbetDepth.MmToFeet());
                XYZ loc_p12 = loc_p11.Add(-XYZ.BasisY * (settings.OutSlabThickness - settings.BottomRabbetWidth - settings.BottomRabbetObliqueWidth).MmToFeet());
                XYZ loc_p13 = (loc_p12.Add(-XYZ.BasisY * settings.BottomRabbetObliqueWidth.MmToFeet()))
                    .Add(XYZ.BasisZ * settings.BottomRabbetDepth.MmToFeet());
                myPoints.Add(loc_p11);
                myPoints.Add(loc_p12);
                myPoints.Add(loc_p13);
            }
            //否则
            else
            {
                myPoints.Add(loc_p11);
            }
            return myPoints;
        }
        #endregion
    }
}

/*
 * Builds a PCF slab as a generic-model Revit family and loads it into the active project. Invoke
 * wraps the run in one transaction group on the project: it reads saved settings, opens a new
 * family document from a template, shows a modal window bound to a view model, and on confirmation
 * calls CreatePcfFamily. That method writes the settings back, then, inside one transaction on the
 * family document, extrudes the insulation core, edge pieces and outer slab, places rebars and
 * U-bars, and joins solids and voids. It then loads the family and closes the family document
 * unsaved, with the view model's Settings as the shared state every geometry step reads.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCF.ViewModels;
using solraLor.XB.App.PCF.Views;
using solraLor.XB.App.PCWall;
using solraLor.XB.App.Properties;
using solraLor.XB.App.Utils;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace solraLor.XB.App.PCF
{
    [Transaction(TransactionMode.Manual)]
    public partial class PCFCommand : BaseCommand
    {
        #region 自定义属性

        /// <summary>
        /// 视图模型
        /// </summary>
        private PCFViewModel _viewModel;

        /// <summary>
        /// PCF数据模型
        /// </summary>
        private PCFModel _pcfDataModel;

        /// <summary>
        /// 唯一标识符
        /// </summary>
        private readonly string strGuid = "1B12BD37-D34C-42BE-91FC-A4A76AF1BD3A";

        #endregion

        /// <summary>
        /// Decides whether the ribbon button is enabled: the base check must pass, the
        /// function-control string must contain the PCF entry, and when the button's Tag holds a
        /// UIApplication that application must have an active document; a Tag of any other type
        /// passes the last check.
        /// </summary>
        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            if (string.IsNullOrEmpty(functionControl) ||
                !functionControl.Contains("PCF板"))
            {
                return false;
            }

            var uiApp = parameter.Tag as UIApplication;
            if (uiApp != null && uiApp.ActiveUIDocument == null)
            {
                return false;
            }

            return true;
        }

        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ExecuteCommandName = "PCF板";
            // All project-side transactions of this run, reading and saving settings, sit in this
            // group; Assimilate at the end merges them into one undo step, and every early return
            // leaves the group without Assimilate.
            using (var transactionGroup = new TransactionGroup(ActiveDocument, "PCF板"))
            {
                try
                {
                    // If the group cannot start, the command ends reporting success without
                    // changing anything.
                    if (transactionGroup.Start() != TransactionStatus.Started)
                    {
                        return Result.Succeeded;
                    }

                    _viewModel = new PCFViewModel();

                    // 读取存储的配置信息
                    var rebarDataTransaction = new Transaction(ActiveDocument, "读取配置");
                    try
                    {
                        rebarDataTransaction.Start();
                        // Settings are read from data stored on the project under the fixed GUID
                        // and this class's name, the same key CreatePcfFamily writes with SetData,
                        // so values from the last confirmed run prefill the window.
                        _viewModel.Settings = ActiveDocument.GetData<PCFModel>(strGuid, GetType().Name);
                        if (_viewModel.Settings == null)
                        {
                            // When nothing is stored yet, defaults come from a fresh PCFModel.
                            _viewModel.Settings = new PCFModel();
                        }

                        rebarDataTransaction.Commit();
                    }
                    catch (Exception)
                    {
                        // A failure while reading is swallowed: the transaction is rolled back if
                        // it started and the command carries on with whatever Settings holds.
                        if (rebarDataTransaction.HasStarted())
                        {
                            rebarDataTransaction.RollBack();
                        }
                    }

                    if (ActiveDocument == null)
                    {
                        message = "无法获取项目文档";
                        return Result.Failed;
                    }

                    if (ActiveDocument.IsFamilyDocument == true)
                    {
                        TaskDialog.Show("solraLor-PC", "请在项目文档使用该命令");
                        return Result.Failed;
                    }

                    // The family is built in a separate document created from the metric
                    // generic-model template in the family folder for the running Revit version;
                    // nothing is drawn into the project itself.
                    var doc = commandData.Application.Application
                        .NewFamilyDocument(System.IO.Path.Combine(FamilyPath + RevitVersion, "公制常规模型.rft"));
                    if (doc == null)
                    {
                        message = "创建族文档失败！";
                        return Result.Failed;
                    }

                    // The PcWall given to the view model is the same object later passed to
                    // CreatePcfFamily, so whatever the window writes into it reaches the geometry
                    // code.
                    var pcWall = new PcWall
                    {
                        OutSlab = new PCFOutSlab()
                    };
                    _viewModel.PcWall = pcWall;

                    var pcbWindow = new PCFWindow(_viewModel);
                    pcbWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    pcbWindow.ShowDialog();
                    // The view model is re-read from the window's DataContext, so the Settings
                    // used below are what the window holds when it closes.
                    _viewModel = pcbWindow.DataContext as PCFViewModel;
                    // Closing the window without confirming returns Cancelled before any geometry
                    // is made.
                    if (!pcbWindow.DialogResult.Value)
                    {
                        return Result.Cancelled;
                    }

                    CreatePcfFamily(doc, pcWall);
                    // Reached only after CreatePcfFamily returns without an exception.
                    transactionGroup.Assimilate();
                    return Result.Succeeded;
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 按窗口返回的参数保存配置、在族文档中创建PCF板并载入项目
        /// </summary>
        private void CreatePcfFamily(Document doc, PcWall pcWall)
        {
            // Settings are written back to the project under the same key Invoke reads, before any
            // family geometry; a failed save is rolled back and ignored, and family creation still
            // proceeds.
            var transaction = new Transaction(ActiveDocument, "保存配置");
            try
            {
                transaction.Start();
                ActiveDocument.SetData<PCFModel>(strGuid, GetType().Name, _viewModel.Settings);
                transaction.Commit();
            }
            catch (Exception)
            {
                if (transaction.HasStarted())
                {
                    transaction.RollBack();
                }
            }

            _pcfDataModel = _viewModel.Settings;
            // The cover thickness from the settings is copied onto pcWall before any rebar method
            // receives it.
            pcWall.ProtectiveLayerThickness = _pcfDataModel.ProtectiveLayerThickness;
            using (var docTrans = new Transaction(doc, "创建PCF"))
            {
                docTrans.Start();
                // The three rebar families are looked up by name, with the version-specific family
                // folder passed as the source path.
                Family reinforceBarFamily = FamilyTools.GetFamily(doc, "PC筋族", FamilyPath + RevitVersion);
                Family rebarFamily = FamilyTools.GetFamily(doc, "U42", FamilyPath + RevitVersion);
                Family tieBarFamily = FamilyTools.GetFamily(doc, "参数化桁架筋", FamilyPath + RevitVersion);
                Extrusion cExtrusion = null;
                Extrusion tEdgeExtrusion = null;
                Extrusion bEdgeExtrusion = null;
                Extrusion lEdgeExtrusion = null;
                Extrusion rEdgeExtrusion = null;
                // With the insulation option off, the core and all four edge extrusions stay null
                // and are skipped in the joins below.
                if (_viewModel.Settings.IsSetInsulationLayer)
                {
                    // 获取保温层区域轮廓坐标
                    List<XYZ> myCPoints = GetInsulationLayerPoints(pcWall);

                    // 拉伸夹心保温层
                    cExtrusion = CreateInsulationLayerWall(doc, pcWall, myCPoints);
                    tEdgeExtrusion = CreateTopEdgeExtrusion(doc, pcWall, myCPoints);
                    bEdgeExtrusion = CreateBottomEdgeExtrusion(doc, pcWall, myCPoints);
                    lEdgeExtrusion = CreateLeftEdgeExtrusion(doc, pcWall, myCPoints);
                    rEdgeExtrusion = CreateRightEdgeExtrusion(doc, pcWall, myCPoints);
                }

                // 获取PCF板坐标
                List<XYZ> myPoints = GetOutSlabPoints(pcWall);

                // 拉伸PCF板
                Extrusion extrusion = CreateOutSlab(doc, pcWall, myPoints);
                // Regenerate makes the new extrusion's geometry available to GetFaces; faceU is
                // picked by the Z direction and faceV by the Y direction, and they host the
                // horizontal and vertical bars respectively.
                doc.Regenerate();
                var planarFaces = PcbFloorUitils.GetFaces(extrusion).ToList();
                var faceU = GeometryUtils.GetFace(planarFaces, XYZ.BasisZ);
                var faceV = GeometryUtils.GetFace(planarFaces, XYZ.BasisY);

                // 布置桁架筋
                PutTrussRebar(doc, pcWall, tieBarFamily, planarFaces);

                // 布置水平筋
                CreateHorizontalRebars(reinforceBarFamily, faceU, pcWall);

                // 布置垂直筋
                CreateVerticalRebars(reinforceBarFamily, faceV, pcWall);
                // Regenerate again so the placed rebars are in the model before the U-bars are
                // placed.
                doc.Regenerate();

                // This list is replaced by PutU42's out value, which holds the extrusions
                // belonging to the U-bars; solid and void ones are joined to different hosts
                // below.
                List<Extrusion> eRebarU42 = new List<Extrusion>();

                // 布置U型防侧移筋
                var u42 = PutU42(doc, rebarFamily, planarFaces, pcWall, myPoints, out eRebarU42);

                // 创建侧面防水槽	拉伸	 15*10*10  
                // 创建防水槽凹槽	拉伸	3*5*4
                List<Extrusion> sideGroove = CreateSideGrooves(doc, pcWall, extrusion);

                // 合并板、 u42、 侧面防水槽  顶部、 底部展开
                CombinableElementArray array = new CombinableElementArray();
                // The slab goes first, then solid U-bar extrusions, side grooves, the top and
                // bottom rabbet sweeps and any edge extrusions, so one CombineElements call joins
                // them all with the slab.
                array.Append(extrusion);

                Sweep topRabbetSweep = CreateTopRabbet(doc, pcWall);
                Sweep bottomRabbetSweep = CreateBottomRabbet(doc, pcWall);
                foreach (var item in eRebarU42)
                {
                    // Void U-bar extrusions are left for the insulation core join.
                    if (!item.IsSolid)
                    {
                        continue;
                    }

                    array.Append(item);
                }

                foreach (var item in sideGroove)
                {
                    array.Append(item);
                }

                // Each rabbet sweep and edge extrusion is appended only when it was created.
                if (topRabbetSweep != null)
                {
                    array.Append(topRabbetSweep);
                }

                if (bottomRabbetSweep != null)
                {
                    array.Append(bottomRabbetSweep);
                }

                if (tEdgeExtrusion != null)
                {
                    array.Append(tEdgeExtrusion);
                }

                if (bEdgeExtrusion != null)
                {
                    array.Append(bEdgeExtrusion);
                }

                if (lEdgeExtrusion != null)
                {
                    array.Append(lEdgeExtrusion);
                }

                if (rEdgeExtrusion != null)
                {
                    array.Append(rEdgeExtrusion);
                }

                doc.CombineElements(array);
                // 保温层
                if (cExtrusion != null)
                {
                    // Void U-bar extrusions are combined with the insulation core; when there are
                    // none the array holds only the core and the combine call is skipped.
                    CombinableElementArray cExtrusionArray = new CombinableElementArray();
                    cExtrusionArray.Append(cExtrusion);
                    foreach (var item in eRebarU42)
                    {
                        if (item.IsSolid)
                        {
                            continue;
                        }

                        cExtrusionArray.Append(item);
                    }

                    if (cExtrusionArray.Size > 1)
                    {
                        doc.CombineElements(cExtrusionArray);
                    }
                }

                // 布置明细表族实例配置标高为参照标高
                FilteredElementCollector levelCollector = new FilteredElementCollector(doc);
                List<Level> levels = levelCollector.OfClass(typeof(Level)).Cast<Level>().ToList();

                // The schedule level of every placed U-bar instance is set to the level named 参照标高
                // found in the family document.
                var levelP = levels.Where(a => a.Name == "参照标高").FirstOrDefault();
                foreach (var item in u42)
                {
                    item.LookupParameter("明细表标高").Set(levelP.Id);
                    doc.Regenerate();
                }

                docTrans.Commit();
            }

            // Loading happens after the family transaction is committed; the family document is
            // then closed without saving, so the template-based file is never written to disk.
            Family fullFamily = doc.LoadFamily(ActiveDocument, new FamilyLoadOptions());

            // 关闭文档 不保存
            doc.Close(false);
        }

        #region 拉伸墙体 保温层

        /// <summary>
        /// Builds the insulation core inside the slab outline. Each edge setback is applied only
        /// when its flag is set, as the edge seals are made.
        /// </summary>
        public Extrusion CreateInsulationLayerWall(Document familyDoc, PcWall pcWall, List<XYZ> myPoints)
        {
            var config = _viewModel.Settings;
            int nTopSetUp = 0;
            int nBottomSetUp = 0;
            int nLeftSetUp = 0;
            int nRightSetUp = 0;
            // Each setback counts only when its flag is on and its value is positive; otherwise it
            // stays 0 and the core is flush with the outline on that side.
            if (config.IsSetTopEdge && config.TopEdge > 0)
            {
                nTopSetUp = config.TopEdge;
            }

            if (config.IsSetBottomEdge && config.BottomEdge > 0)
            {
                nBottomSetUp = config.BottomEdge;
            }

            if (config.IsSetLeftEdge && config.LeftEdge > 0)
            {
                nLeftSetUp = config.LeftEdge;
            }

            if (config.IsSetRightEdge && config.RightEdge > 0)
            {
                nRightSetUp = config.RightEdge;
            }

            var length = config.OutSlabLength - (nLeftSetUp + nRightSetUp);
            // Height shrinks by the top and bottom setbacks; e.g. OutSlabHeight 3000 with TopEdge
            // 50 and BottomEdge 60 both enabled gives 2890 mm.
            var height = config.OutSlabHeight - (nTopSetUp + nBottomSetUp);

            CurveArrArray arrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();
            XYZ normal = XYZ.BasisZ;
            var sketchPlane = CommonUtils.CreateSketchPlane(familyDoc, normal, XYZ.Zero);
            List<Line> profiles = new List<Line>();
            // Consecutive points become line segments and the last point is joined back to the
            // first to close the loop; pairs closer than the fixed tolerance are skipped, as
            // Line.CreateBound rejects too-short lines.
            for (int i = 0; i < myPoints.Count; i++)
            {
                if (i == myPoints.Count - 1)//当i为数组长度的最大值时停止循环   
                {
                    XYZ o = myPoints[i];
                    XYZ p1 = myPoints[0];
                    if (o.DistanceTo(p1) < 0.0032808398950131233)
                    {
                        // On the last index, continue simply ends the loop, leaving the outline
                        // without a closing segment.
                        continue;
                    }

                    profiles.Add(Line.CreateBound(o, p1));      //把终点和起点顺次连接    
                    break;
                }
                else
                {
                    XYZ o = myPoints[i];
                    XYZ p1 = myPoints[i + 1];
                    if (o.DistanceTo(p1) < 0.0032808398950131233)
                    {
                        continue;
                    }

                    profiles.Add(Line.CreateBound(o, p1));          //把当前数组索引和下一个连接起来   
                }
            }

            foreach (Line ln in profiles)
            {
                curveArray.Append(ln);
            }

            arrArray.Append(curveArray);

            /*
             * 创建轮廓
             */

            Extrusion extrusion = familyDoc.FamilyCreate.NewExtrusion(true, arrArray, sketchPlane, height.MmToFeet());
            // 设置拉伸底部偏移
            if (extrusion != null)
            {
                // Start and end are set explicitly, overriding the depth given at creation: with
                // OutSlabBottomOffset 20 and the 60 mm bottom setback from the example above, the
                // core spans 80 to 2970 mm for its 2890 mm height.
                extrusion.get_Parameter(BuiltInParameter.EXTRUSION_START_PARAM).Set((config.OutSlabBottomOffset + nBottomSetUp).MmToFeet());
                extrusion.get_Parameter(BuiltInParameter.EXTRUSION_END_PARAM).Set((height + config.OutSlabBottomOffset + nBottomSetUp).MmToFeet());
            }

            //拉伸体材料
            List<Material> materialList =
                (from Material m in new FilteredElementCollector(familyDoc).OfClass(typeof(Material)) select m).ToList();
            var mat = materialList.Where(a => a.Name == "夹心保温层").FirstOrDefault();
            // If no material with this name exists, the first material in the document is
            // duplicated under the name and given the fixed colour for shading, surface and cut
            // patterns; later runs reuse it by name.
            if (mat == null)
            {
                //新建材料
                mat = (from Material m in materialList select m).First().Duplicate("夹心保温层");
                Color systemColor = new Color(128, 0, 128);
                mat.Color = systemColor;

                mat.SurfacePatternColor = systemColor;
                mat.CutPatternColor = systemColor;
                mat.UseRenderAppearanceForShading = false;
            }

            // 设置表面填充样式
            List<FillPatternElement> fillPatterns =
                (from FillPatternElement f in new FilteredElementCollector(familyDoc).OfClass(typeof(FillPatternElement)) select f).ToList();
            var fillPatternFirst = fillPatterns.Where(a => a.Name == "InsulationLayer").FirstOrDefault();
            // The fill pattern is likewise created only once per family document and found
            // afterwards by name; it has three grids sharing origin, spacing and shift at angles
            // 0, 2π/3 and π/3, the first two with a two-entry segment list and the third with four
            // entries.
            if (fillPatternFirst == null)
            {
                //创建截面填充图样
                double cutAngPatternY = 0.08202099737532806;
                double cutAngPatternX = 0.12303149606299212;
                double cutAngPatternSkew = 0.16404199475065612;
                double cutAngPatternSpacing = 0.07103226737077088;
                double[] cutAngPatternSegments = new double[] { cutAngPatternY, cutAngPatternSkew };
                FillPattern fillPattern =
                    new FillPattern("InsulationLayer", FillPatternTarget.Model, FillPatternHostOrientation.AsText);
                List<FillGrid> fillGrids = new List<FillGrid>();
                fillGrids.Add(CreateGrid(new UV(0, 0), cutAngPatternSpacing, 0, cutAngPatternX, cutAngPatternSegments));
                fillGrids.Add(CreateGrid(new UV(0, 0), cutAngPatternSpacing, System.Math.PI * 2 / 3, cutAngPatternX,
                    cutAngPatternSegments));
                double[] cutAngPatternSegments1 = new double[] { 0, cutAngPatternSkew, cutAngPatternY, 0 };
                fillGrids.Add(CreateGrid(new UV(0, 0), cutAngPatternSpacing, System.Math.PI / 3, cutAngPatternX,
                    cutAngPatternSegments1));
                fillPattern.SetFillGrids(fillGrids);

                //新建填充图样
                fillPatternFirst = FillPatternElement.Create(familyDoc, fillPattern);
            }

            // 给材料设置表面填充样式
            mat.SurfacePatternId = fillPatternFirst.Id;
            // 给拉伸体设置材料
            extrusion.LookupParameter("材质").Set(mat.Id);
            // The extrusion is tagged with stored data under the insulation key, holding its own
            // id as a string.
            extrusion.SetData<string>(Resources.SYVENIAInsulationLayerExtrusion, "SYVENIAInsulationLayerExtrusion", extrusion.Id.ToString());
            return extrusion;
        }

        #endregion

        #region 拉伸墙体 PCF板

        /// <summary>
        /// Extrudes the outer slab from the outline points, each lifted by OutSlabBottomOffset
        /// along Z, with OutSlabHeight as the depth; unlike the insulation core its start and end
        /// parameters are not set afterwards. The outline follows the same closed-loop and
        /// short-segment rules, the material is found or created by name, the extrusion is tagged
        /// under the out-slab key, and the outline lines are stored on pcWall.OutSlab.Profiles.
        /// </summary>
        public Extrusion CreateOutSlab(Document familyDoc, PcWall pcWall, List<XYZ> myPoints)
        {
            var config = _viewModel.Settings;
            List<Line> profiles = new List<Line>();
            for (int i = 0; i < myPoints.Count; i++)
            {
                if (i == myPoints.Count - 1)//当i为数组长度的最大值时停止循环   
                {
                    // Example: with OutSlabBottomOffset 20 every point moves up 20 mm, converted
                    // to feet, before the segment is built.
                    XYZ o = myPoints[i].Add(XYZ.BasisZ * config.OutSlabBottomOffset.MmToFeet());
                    XYZ p1 = myPoints[0].Add(XYZ.BasisZ * config.OutSlabBottomOffset.MmToFeet());
                    if (o.DistanceTo(p1) < 0.0032808398950131233)
                    {
                        continue;
                    }

                    profiles.Add(Line.CreateBound(o, p1));      //把终点和起点顺次连接    
                    break;
                }
                else
                {
                    XYZ o = myPoints[i].Add(XYZ.BasisZ * config.OutSlabBottomOffset.MmToFeet());
                    XYZ p1 = myPoints[i + 1].Add(XYZ.BasisZ * config.OutSlabBottomOffset.MmToFeet());
                    if (o.DistanceTo(p1) < 0.0032808398950131233)
                    {
                        continue;
                    }

                    profiles.Add(Line.CreateBound(o, p1));          //把当前数组索引和下一个连接起来   
                }
            }

            /*
             * 创建轮廓
             */
            CurveArrArray arrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();
            XYZ normal = XYZ.BasisZ;
            var sketchPlane = CommonUtils.CreateSketchPlane(familyDoc, normal, XYZ.Zero);
            foreach (Line ln in profiles)
            {
                curveArray.Append(ln);
            }

            arrArray.Append(curveArray);

            /*
			 * 创建拉伸体
			 */
            Extrusion extrusion = familyDoc.FamilyCreate.NewExtrusion(true, arrArray, sketchPlane, config.OutSlabHeight.MmToFeet());

            //拉伸体材料
            List<Material> materialList =
                (from Material m in new FilteredElementCollector(familyDoc).OfClass(typeof(Material)) select m).ToList();
            // Material handling mirrors the insulation core: reuse by name, else duplicate the
            // first material and give it the fixed colour.
            var mat = materialList.Where(a => a.Name == "外叶板").FirstOrDefault();
            if (mat == null)
            {
                //新建材料
                mat = (from Material m in materialList select m).First().Duplicate("外叶板");
                Color systemColor = new Color(161, 161, 161);
                mat.Color = systemColor;

                mat.SurfacePatternColor = systemColor;
                mat.CutPatternColor = systemColor;
                mat.UseRenderAppearanceForShading = false;
            }

            // 给拉伸体设置材料
            extrusion.LookupParameter("材质").Set(mat.Id);
            extrusion.SetData<string>(Resources.SYVENIAOutSlabExtrusion, "SYVENIAOutSlabExtrusion", extrusion.Id.ToString());
            // The stored lines already include the bottom offset and leave out skipped short
            // segments.
            pcWall.OutSlab.Profiles = profiles;
            return extrusion;
        }

        #endregion
    }
}

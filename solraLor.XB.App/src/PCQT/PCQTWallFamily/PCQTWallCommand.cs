/*
 * Builds a prefabricated infill-wall family from a generic-model template, loads it into the open
 * project and asks the user to place one instance. Invoke reads the last saved dialog settings
 * from the project, shows the settings window and, if the user confirms, calls CreatePCQTWall
 * inside one transaction group, so on success the run is merged into a single undo step.
 * CreatePCQTWall saves the settings, draws the wall extrusions in a new family document, then
 * hosts rebar, tie, U-bar, stirrup, groove and sleeve instances on faces of the main extrusion,
 * recording each one in a PCQTWall calculation model that is finally stored on the loaded family.
 * The helpers share state through fields: CreateHorizontalRebars and CreateVerticalRebars fill the
 * two position lists that the U-bar and pull-rebar helpers read later, so the call order in
 * CreatePCQTWall must be kept. Dialog values are millimetres and are turned into Revit's internal
 * feet with MmToFeet just before they reach the API.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCQT.PCQTWallFamily.ViewModels;
using solraLor.XB.App.PCQT.PCQTWallFamily.Views;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;

namespace solraLor.XB.App.PCQT.PCQTWallFamily
{
    /// <summary>
    /// PCQT框架填充墙
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PCQTWallCommand : BaseCommand
    {
        /// <summary>
        /// Key used together with the class name to store and read the dialog settings on the
        /// project document. GetData in Invoke and SetData in CreatePCQTWall pass this same value,
        /// so the next run finds the settings saved by the previous one. Changing it makes earlier
        /// saved settings unreachable and the dialog starts from defaults.
        /// </summary>
        readonly string strGuid = "720080CB-DA99-40DC-9415-E53F280AA446";

        #region 字段

        /// <summary>
        /// PCQT数据模型
        /// </summary>
        private PCQTWallModel _pcqtDataModel;

        /// <summary>
        /// PCQT视图模型
        /// </summary>
        private PCQTWallViewModel _pcqtViewModel;

        /// <summary>
        /// 条数规则值（在后续布置钢筋时用到）
        /// </summary>
        int _ruleValue = 20;

        /// <summary>
        /// 水平分布钢筋U型钢筋的起点
        /// </summary>
        List<XYZ> _horizontal_U_Rebar_Positions;

        /// <summary>
        /// 垂直分布钢筋U型钢筋的起点
        /// </summary>
        List<XYZ> _vertical_U_Rebar_Positions;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public PCQTWallCommand()
        {
        }

        /// <summary>
        /// 判断指令是否启用
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected override bool CanExecute(RibbonItem parameter)
        {
            // The base class check runs first. If it refuses, the function list and the document
            // are not looked at at all.
            if (!base.CanExecute(parameter)) return false;

            // The command is enabled only when the function list contains "填充墙".
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Split(',').Where(a => a == "填充墙").Any()) return false;

            // The ribbon item's Tag is expected to carry the UIApplication. If the Tag is not one,
            // uiApp is null, the document check below is skipped and the command stays enabled.
            UIApplication uiApp = parameter.Tag as UIApplication;

            // With an application but no open document the button is disabled, because Invoke
            // works on ActiveDocument and ActiveUIDocument.
            if (uiApp != null && uiApp.ActiveUIDocument == null) return false;

            return true;
        }

        /// <summary>
        /// 执行指令
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // 开启事务组
            using (TransactionGroup transactionGroup = new TransactionGroup(ActiveDocument, "PCQT填充墙建模"))
            {
                try
                {
                    // All work sits inside this branch. If the group does not start, nothing is
                    // read or built and control falls through to the final return, which reports
                    // Succeeded.
                    if (transactionGroup.Start() == TransactionStatus.Started)
                    {
                        // A new view model is made for every run. Its Settings are filled from the
                        // document just below and the same object is then handed to the window.
                        _pcqtViewModel = new PCQTWallViewModel();

                        #region 读取初始化配置

                        // The read runs in its own short transaction inside the group. If GetData
                        // throws, the catch rolls this transaction back only when it had started,
                        // and the error is not passed on, so the run continues with whatever
                        // Settings holds.
                        Transaction getDataTransaction = new Transaction(ActiveDocument, "读取配置");
                        try
                        {
                            getDataTransaction.Start();
                            // Settings saved earlier under this GUID and class name are reused. If
                            // none exist, the defaults are used.
                            _pcqtViewModel.Settings = ActiveDocument.GetData<PCQTWallModel>(strGuid, this.GetType().Name);
                            if (_pcqtViewModel.Settings == null)
                            {
                                _pcqtViewModel.Settings = new PCQTWallModel();
                            }

                            getDataTransaction.Commit();
                        }
                        catch (Exception exception)
                        {
                            if (getDataTransaction.HasStarted())
                            {
                                getDataTransaction.RollBack();
                            }
                        }
                        // Only project documents are accepted. The family built below is loaded
                        // into ActiveDocument and placed there with an interactive prompt.
                        if (ActiveDocument == null)
                        {
                            message = "无法获取项目文档";
                            return Result.Failed;
                        }
                        else if (ActiveDocument.IsFamilyDocument)
                        {
                            TaskDialog.Show("提示", "请在项目文档使用该命令");
                            return Result.Failed;
                        }
                        #endregion

                        // 初始化：创建PC剪力墙族文档
                        Document familyDoc = commandData.Application.Application.NewFamilyDocument(System.IO.Path.Combine(FamilyPath + RevitVersion, "公制常规模型.rft"));

                        // The template is looked up in the folder formed by FamilyPath +
                        // RevitVersion; the same folder string is passed to every GetFamily call
                        // in CreatePCQTWall. A null family document stops the run with a message
                        // before any dialog is shown.
                        if (familyDoc == null)
                        {
                            message = "创建族文档失败！";
                            return Result.Failed;
                        }


                        // 提示界面
                        _pcqtViewModel.RightDistance = 300;

                        // The middle span is the wall length minus the left and right tie offsets,
                        // taken from the last saved settings before the dialog runs.
                        _pcqtViewModel.CenterDistance = _pcqtViewModel.Settings.WallLength - _pcqtViewModel.LeftDistance - _pcqtViewModel.RightDistance;
                        // The window edits the view model in place. RightDistance and
                        // CenterDistance set above are only starting values; LeftDistance and
                        // RightDistance as left by the window are read again by
                        // CreateConnectionRebars to place the two tie bars.
                        PCQTWallWindow wallWindow = new PCQTWallWindow(_pcqtViewModel);
                        // ShowDialog blocks until the window closes, so nothing below runs while
                        // the user edits values.
                        wallWindow.ShowDialog();
                        // The view model is read back from the window's DataContext, so any object
                        // the window put there is the one later steps use.
                        _pcqtViewModel = wallWindow.DataContext as PCQTWallViewModel;
                        // Closing the dialog leaves the outer group unassimilated; the saved
                        // settings are not written.
                        if (!wallWindow.DialogResult.Value)
                        {
                            return Result.Cancelled;
                        }

                        // Only the Settings object is passed on; the tie-bar distances are still
                        // read from the view model field inside the builder.
                        CreatePCQTWall(familyDoc, _pcqtViewModel.Settings);

                        // Assimilate merges all inner transactions into one undo step.
                        transactionGroup.Assimilate();
                    }
                }
                catch (Exception e)
                {
                    message = e.Message;
                    // Any failure undoes the whole group; the method returns Failed with the
                    // message set.
                    transactionGroup.RollBack();
                    return Result.Failed;
                }

                // Reached after Assimilate and also when the group did not start; the cancel and
                // failure paths return earlier.
                return Result.Succeeded;
            }
        }

        /// <summary>
        /// 窗口确定后的工作：保存参数设置，建PCQT填充墙族，载入项目并放置实例
        /// </summary>
        /// <param name="familyDoc">由公制常规模型创建的族文档</param>
        /// <param name="settings">窗口返回的参数</param>
        private void CreatePCQTWall(Document familyDoc, PCQTWallModel settings)
        {
            // 保存参数设置信息
            Transaction setDataTransaction = new Transaction(ActiveDocument, "保存配置");
            try
            {
                setDataTransaction.Start();
                // Settings are saved before the model is built, so they persist even
                // if the build fails later.
                ActiveDocument.SetData(strGuid, this.GetType().Name, settings);
                setDataTransaction.Commit();
            }
            catch (Exception exception)
            {
                // A failure while saving is absorbed here and the build goes on with the same
                // settings object.
                if (setDataTransaction.HasStarted())
                {
                    setDataTransaction.RollBack();
                }
            }

            // Both position lists are recreated on every build so points from an earlier run of
            // the same command object are never mixed in. CreateVerticalRebars fills the
            // horizontal list and CreateHorizontalRebars fills the vertical list.
            _horizontal_U_Rebar_Positions = new List<XYZ>();
            _vertical_U_Rebar_Positions = new List<XYZ>();

            // From here on every helper reads the dialog values through _pcqtDataModel rather than
            // through the settings parameter, and a few of them also read copies stored on
            // pcqtWall.
            _pcqtDataModel = settings;

            //创建计算书模型
            PCQTWall pcqtWall = new PCQTWall()
            {
                Name = _pcqtDataModel.WallName,
                Length = _pcqtDataModel.WallLength,
                TotalHeight = _pcqtDataModel.TotalHeight,
                LevelHeight = _pcqtDataModel.LevelHeight,
                Prefix = _pcqtDataModel.Prefix,
                Width = _pcqtDataModel.WallWidth,
                ProtectiveLayerThickness = _pcqtDataModel.ProtectionThickness,
                ConcreteGrade = _pcqtDataModel.ConcreteGrade,
                SeismicRating = _pcqtDataModel.SeismicRating,
                RebarGrade = _pcqtDataModel.RebarGrade,
                BottomOffset = _pcqtDataModel.BottomOffset,

                BeamWidth = _pcqtDataModel.BeamWidth,
                BeamHeight = _pcqtDataModel.BeamHeight,
                BeamOverLevelHeight = _pcqtDataModel.BeamOverLevelHeight,

                LeftSideLength = _pcqtDataModel.LeftSideLength,
                RightSideLength = _pcqtDataModel.RightSideLength,

                Profiles = new List<Line>()
            };

            #region 创建族文件各个顶级构件（族实例）
            // Collects groove instances from CreateWallGroove and CreateBeamGroove so that their
            // schedule level can be set in a second transaction after this one commits.
            List<FamilyInstance> grooveFamilyInstances = new List<FamilyInstance>();
            // Stays empty unless tie rebars are switched on; in that case it is replaced by the
            // instances returned from CreateLuoWenMangKong.
            List<FamilyInstance> rabbetFamilyInstances = new List<FamilyInstance>();
            //3.1.1.放置PC剪力墙族文档各个构件
            using (Transaction tran = new Transaction(familyDoc, "创建PCQT剪力墙族"))
            {
                // All geometry and instance creation in the family document happens in this single
                // transaction. An exception inside it leaves through CreatePCQTWall to the catch
                // in Invoke.
                tran.Start();

                //柔性材料族，凹槽族
                Family grooveFamily = familyDoc.GetFamily("剪力墙侧边凹槽", FamilyPath + RevitVersion);

                //梁板下部分布箍筋族
                Family vRebarFamily = familyDoc.GetFamily("PC筋族", FamilyPath + RevitVersion);

                //闭口箍族
                Family stirrupFamily = familyDoc.GetFamily("楼梯箍筋", FamilyPath + RevitVersion);

                // u形钢筋族
                Family uRebarFamily = familyDoc.GetFamily("U型钢筋族-基于面", FamilyPath + RevitVersion);

                // 侧端小垂直分布筋
                Family sRebarFamily = familyDoc.GetFamily("填充墙竖直钢筋", FamilyPath + RevitVersion);

                //梁螺纹盲孔族
                Family luoWenFamily = familyDoc.GetFamily("螺纹盲孔", FamilyPath + RevitVersion);

                #region 墙板
                // 3.创建focus Extrusion（墙板）
                if (_pcqtDataModel.LeftSideLength > 0)
                {
                    // The side blocks are glass-material boxes next to the main wall.
                    // They are built only for lengths greater than 0.
                    CreateLeftWallExtrusion(familyDoc, pcqtWall);
                }
                // The right block is independent of the left one; either, both or neither may be
                // built, and the main wall always starts at X = LeftSideLength.
                if (_pcqtDataModel.RightSideLength > 0)
                {
                    CreateRightWallExtrusion(familyDoc, pcqtWall);
                }

                //企口
                Extrusion mianExtrusion = CreateMainWallExtrusion(familyDoc, pcqtWall);
                #endregion
                #region 墙板面
                // Each face below is requested by a direction vector. The variable names pair +X
                // with left, -X with right, +Y with inner, -Y with outer, +Z with top and -Z with
                // bottom, and later calls rely on that pairing when choosing a host face.
                List<PlanarFace> planarFaceList = mianExtrusion.GetFaces().ToList();

                // The faces of the main extrusion are used as hosts for the face-based
                // rebar and groove families.
                PlanarFace leftPlanarFace = planarFaceList.GetFace(XYZ.BasisX);
                PlanarFace rightPlanarFace = planarFaceList.GetFace(-XYZ.BasisX);
                PlanarFace innerPlanarFace = planarFaceList.GetFace(XYZ.BasisY);
                PlanarFace topPlanarFace = planarFaceList.GetFace(XYZ.BasisZ);
                PlanarFace bottomPlanarFace = planarFaceList.GetFace(-XYZ.BasisZ);
                PlanarFace outPlanarFace = planarFaceList.GetFace(-XYZ.BasisY);
                #endregion

                //5.创建focus FamilyInstance
                //5.1.放置分布筋
                CreateHorizontalRebars(familyDoc, innerPlanarFace, vRebarFamily, pcqtWall);
                // The vertical rebars must be created before the U-bars and the pull
                // rebars, which read the position lists filled here.
                CreateVerticalRebars(familyDoc, innerPlanarFace, outPlanarFace, sRebarFamily, pcqtWall);

                //5.2.放置拉结筋
                if(_pcqtDataModel.IsSetConnectRebar)
                {
                    // Returns the centre points of the two tie bars. Their X and Y are reused
                    // below to place one threaded blind hole under each bar at the wall bottom.
                    List<XYZ> locationList = CreateConnectionRebars(familyDoc, innerPlanarFace, vRebarFamily, pcqtWall);
                    // The returned instances replace the empty list, so their schedule level is
                    // set together with the grooves after commit.
                    rabbetFamilyInstances = CreateLuoWenMangKong(familyDoc, outPlanarFace, luoWenFamily, locationList, pcqtWall);
                }

                // 放置构件经过的钢筋（8个）
                CreateHorizontal_U_Rebars(familyDoc, topPlanarFace, uRebarFamily, pcqtWall);
                // The left and right vertical U-bar rows both read _vertical_U_Rebar_Positions,
                // which holds the start points of the first layer of horizontal bars.
                CreateVertical_Left_U_Rebars(familyDoc, leftPlanarFace, uRebarFamily, pcqtWall);
                CreateVertical_Right_U_Rebars(familyDoc, rightPlanarFace, uRebarFamily, pcqtWall);

                //5.3.梁构件设置
                CreateBeamStirrupBars(familyDoc, topPlanarFace, rightPlanarFace, uRebarFamily, stirrupFamily, pcqtWall);
                // Uses both position lists to pick tie locations at the crossings of vertical and
                // horizontal bars, so it also depends on the two distribution rebar calls above
                // having run.
                CreateWallPullRebars(familyDoc, topPlanarFace, vRebarFamily, pcqtWall);

                if (_pcqtDataModel.IsSetFlexibleMaterial)
                {
                    CreateWallGroove(familyDoc, leftPlanarFace, rightPlanarFace, grooveFamily, pcqtWall, grooveFamilyInstances);
                }
                // The beam groove is always attempted, whatever the flexible-material setting;
                // CreateBeamGroove itself returns without creating anything when its computed
                // groove height is not positive.
                CreateBeamGroove(familyDoc, leftPlanarFace, rightPlanarFace, grooveFamily, pcqtWall, grooveFamilyInstances);

                // Committing here means every hosted instance already exists with its parameters
                // when the next transaction writes the schedule level on them.
                tran.Commit();
            }
            #endregion
            #region 将主体实例设置到技术楼层
            // 4.将主体实例设置到技术楼层
            FilteredElementCollector levelCollector = new FilteredElementCollector(familyDoc);
            // Levels of the family document are searched by the name 参照标高. If none matches, level
            // is null and either loop below throws on level.Id as soon as its list has an
            // instance.
            List<Level> levelList = levelCollector.OfClass(typeof(Level)).Cast<Level>().ToList();
            Level level = levelList.Where(a => a.Name == "参照标高").FirstOrDefault();
            using (Transaction t = new Transaction(familyDoc, "凹槽剪切oc墙"))
            {
                t.Start();

                // 开洞设置到明细表标高下。
                foreach (var f in grooveFamilyInstances)
                {
                    // The level parameter is set in a second transaction, so the
                    // instances are already created and committed.
                    f.LookupParameter("明细表标高").Set(level.Id);
                }


                foreach (var r in rabbetFamilyInstances)
                {
                    r.LookupParameter("明细表标高").Set(level.Id);
                }

                t.Commit();
            }
            #endregion
            // 6.保存PC墙板族文档
            // 6.1.载入族
            Family family = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());

            // The family document is discarded after loading. All edits were carried
            // into the project by LoadFamily.
            familyDoc.Close(false);

            // 7.创建族实例
            using (Transaction transaction = new Transaction(ActiveDocument, "创建PC剪力墙族实例"))
            {
                // This transaction is on the project document, so it also belongs to the
                // transaction group opened in Invoke.
                transaction.Start();
                // Only the first type of the loaded family is renamed, activated and offered for
                // placement; First throws if the family has no type.
                var symbolList = family.GetFamilySymbolIds().Select(a => ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
                FamilySymbol symbol = symbolList.First();
                // Hour format hh is 12-hour, so two runs twelve hours apart give the
                // same suffix.
                string sufix = DateTime.Now.ToString("yyyyMMddhhmmss");
                //7.1.1.为族及实例命名
                try
                {
                    // A non-empty wall name gives the family and its type the name Prefix + Name;
                    // an empty one gives Prefix + timestamp.
                    if (!string.IsNullOrEmpty(pcqtWall.Name))
                    {
                        family.Name = pcqtWall.Prefix + pcqtWall.Name;
                        symbol.Name = pcqtWall.Prefix + pcqtWall.Name;
                    }
                    else
                    {
                        family.Name = pcqtWall.Prefix + sufix;
                        symbol.Name = pcqtWall.Prefix + sufix;
                    }
                }
                catch
                {
                    // If the name is already taken, the family falls back to prefix +
                    // timestamp.
                    TaskDialog.Show("提示", "输入的名称已存在，无法命名");
                    // The fallback name is set again inside the catch; if that name also exists
                    // the exception leaves this handler and ends in the catch of Invoke.
                    family.Name = pcqtWall.Prefix + sufix;
                    symbol.Name = pcqtWall.Prefix + sufix;
                }
                #region 7.2.设置PC赘述信息
                // A type must be active before instances of it can be placed, and activation is
                // done while this transaction is open.
                if (!symbol.IsActive)
                {
                    symbol.Activate();
                }
                //把填充墙的所有数据模型存放在族上
                family.SetData(Properties.Resources.PCQTWallGuid, "PCQTWallData", pcqtWall);

                // Committed before the placement prompt, which Revit runs as its own interactive
                // operation and cannot be started inside an open transaction.
                transaction.Commit();
                #endregion
                #region 7.3.放置PC剪力墙族实例
                // When the user presses Escape during placement Revit raises an exception; the
                // empty catch turns that into a normal return, so the family stays loaded and
                // stored data stays on it even if no instance is placed.
                try
                {
                    //放置构件
                    ActiveUIDocument.PromptForFamilyInstancePlacement(symbol);
                }
                catch
                {
                }
                #endregion
            }
        }

        /// <summary>
        /// 创建顶部凹槽
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private Extrusion CreateRabbetGrooveExtrusion(Document familyDoc, PCQTWall pcqtWall)
        {
            // point1 sits at the start of the main wall in X, at half the beam width in Y and at
            // the wall top in Z. All later points keep this X, so the profile lies in one YZ
            // plane; point1 itself is not a vertex of the loop.
            XYZ point1 = new XYZ(_pcqtDataModel.LeftSideLength.MmToFeet(), pcqtWall.BeamWidth.MmToFeet() / 2, (pcqtWall.TotalHeight + _pcqtDataModel.BottomOffset).MmToFeet());
            XYZ point2 = point1.Add(XYZ.BasisY * _pcqtDataModel.RabbetWidth.MmToFeet() / 2);
            XYZ point3 = point2.Add(-XYZ.BasisZ * _pcqtDataModel.RabbetDepth.MmToFeet()).Add(-XYZ.BasisY * _pcqtDataModel.RabbetObliqueWidth.MmToFeet());
            // The profile is a trapezoid whose top edge, from point5 to point2, is RabbetWidth
            // wide and whose bottom edge is narrower by two slopes. Example: width 60, slope 10,
            // depth 20 gives a 40 mm bottom edge 20 mm below the top.
            XYZ point4 = point3.Add(-XYZ.BasisY * (_pcqtDataModel.RabbetWidth - 2 * _pcqtDataModel.RabbetObliqueWidth).MmToFeet());
            XYZ point5 = point1.Add(-XYZ.BasisY * _pcqtDataModel.RabbetWidth.MmToFeet() / 2);

            Line line1 = Line.CreateBound(point2, point3);
            Line line2 = Line.CreateBound(point3, point4);
            Line line3 = Line.CreateBound(point4, point5);
            Line line4 = Line.CreateBound(point5, point2);

            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();
            curveArray.Append(line1);
            curveArray.Append(line2);
            curveArray.Append(line3);
            curveArray.Append(line4);

            curveArrArray.Append(curveArray);


            // The sketch plane's normal is +X through point2, so the extrusion runs along the wall
            // length starting at the main wall start.
            Plane plane = ApiChange.MultiVersionApi.NewPlane(XYZ.BasisX, point2);
            SketchPlane sketchPlane = SketchPlane.Create(familyDoc, plane);
            // The first argument false makes this a void extrusion; its depth equals the wall
            // length.
            Extrusion extruction = familyDoc.FamilyCreate.NewExtrusion(false, curveArrArray, sketchPlane, pcqtWall.Length.MmToFeet());
            List<Line> profiles = new List<Line> { line1, line2, line3, line4 };
            //记录信息
            pcqtWall.WallRabbet = new WallRabbet()
            {
                ID = extruction.Id.ToString(),
                Name = "顶部凹槽",
                ProfileLines = profiles,
                RabbetDepth = _pcqtDataModel.RabbetDepth,
                RabbetObliqueWidth = _pcqtDataModel.RabbetObliqueWidth,
                RabbetWidth = _pcqtDataModel.RabbetWidth
            };
            // The element id is stored on the extrusion itself under the PCQTRabbetExtrusion
            // resource key, and pcqtWall.WallRabbet is overwritten with this notch's sizes.
            extruction.SetData(Properties.Resources.PCQTRabbetExtrusion, "PCQTRabbetExtrusion", extruction.Id.ToString());
            return extruction;
        }/// <summary>
         /// 创建墙体(左侧)
         /// </summary>
         /// <param name="familyDoc"></param>
         /// <param name="pcqtWall"></param>
         /// <returns></returns>
        private Extrusion CreateLeftWallExtrusion(Document familyDoc, PCQTWall pcqtWall)
        {
            Extrusion extrusion = null;
            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();

            XYZ normal = XYZ.BasisZ;
            // Horizontal sketch plane through the origin. The rectangle below is drawn at Z = 0
            // and the start and end plane values set after creation decide the real vertical
            // range.
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero);

            List<Line> lineList = new List<Line>();
            XYZ point1 = XYZ.Zero;
            // The rectangle spans X from 0 to LeftSideLength and Y from 0 to Width, which is the
            // block in front of the main wall, since the main wall starts at X = LeftSideLength.
            XYZ point2 = point1.Add(XYZ.BasisY * pcqtWall.Width.MmToFeet());
            XYZ point3 = new XYZ(_pcqtDataModel.LeftSideLength.MmToFeet(), pcqtWall.Width.MmToFeet(), 0);
            XYZ point4 = point1.Add(XYZ.BasisX * _pcqtDataModel.LeftSideLength.MmToFeet());
            Line line1 = Line.CreateBound(point1, point2);
            Line line2 = Line.CreateBound(point2, point3);
            Line line3 = Line.CreateBound(point3, point4);
            Line line4 = Line.CreateBound(point4, point1);
            lineList.Add(line1);
            lineList.Add(line2);
            lineList.Add(line3);
            lineList.Add(line4);

            foreach (var l in lineList)
            {
                curveArray.Append(l);
            }
            curveArrArray.Append(curveArray);
            // true makes a solid extrusion. The depth given here is only a first value; the start
            // and end plane parameters set next fix its range.
            extrusion = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, sketchPlane, pcqtWall.TotalHeight.MmToFeet());

            if (extrusion != null)
            {
                // The extrusion is placed from BottomOffset up to BottomOffset + TotalHeight.
                extrusion.get_Parameter(BuiltInParameter.EXTRUSION_START_PLANE).Set(_pcqtDataModel.BottomOffset.MmToFeet());
                extrusion.get_Parameter(BuiltInParameter.EXTRUSION_END_PLANE).Set((pcqtWall.TotalHeight + _pcqtDataModel.BottomOffset).MmToFeet());
            }


            List<Material> materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();

            // If the family document has no material named 玻璃 the block keeps its default
            // material, and no material is created for it.
            Material material = materialList.Where(a => a.Name == "玻璃").FirstOrDefault();

            if (material != null)
            {
                extrusion.LookupParameter("材质").Set(material.Id);
            }

            return extrusion;
        }

        /// <summary>
        /// 创建墙体(右侧)
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private Extrusion CreateRightWallExtrusion(Document familyDoc, PCQTWall pcqtWall)
        {
            Extrusion extrusion = null;
            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();

            XYZ normal = XYZ.BasisZ;
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero);

            List<Line> lineList = new List<Line>();
            // The right block starts where the main wall ends. Example: left 200, length 3000,
            // right 300 gives a rectangle from X 3200 to 3500 mm, Y 0 to Width.
            XYZ point1 = XYZ.Zero.Add(XYZ.BasisX * (_pcqtDataModel.LeftSideLength + pcqtWall.Length).MmToFeet());
            XYZ point2 = point1.Add(XYZ.BasisY * pcqtWall.Width.MmToFeet());
            XYZ point3 = new XYZ((pcqtWall.Length + _pcqtDataModel.LeftSideLength + _pcqtDataModel.RightSideLength).MmToFeet(), pcqtWall.Width.MmToFeet(), 0);
            XYZ point4 = point1.Add(XYZ.BasisX * _pcqtDataModel.RightSideLength.MmToFeet());
            Line line1 = Line.CreateBound(point1, point2);
            Line line2 = Line.CreateBound(point2, point3);
            Line line3 = Line.CreateBound(point3, point4);
            Line line4 = Line.CreateBound(point4, point1);
            lineList.Add(line1);
            lineList.Add(line2);
            lineList.Add(line3);
            lineList.Add(line4);

            foreach (var l in lineList)
            {
                curveArray.Append(l);
            }
            curveArrArray.Append(curveArray);
            extrusion = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, sketchPlane, pcqtWall.TotalHeight.MmToFeet());

            if (extrusion != null)
            {
                // Same vertical range as the left block: BottomOffset to BottomOffset +
                // TotalHeight.
                extrusion.get_Parameter(BuiltInParameter.EXTRUSION_START_PLANE).Set(_pcqtDataModel.BottomOffset.MmToFeet());
                extrusion.get_Parameter(BuiltInParameter.EXTRUSION_END_PLANE).Set((pcqtWall.TotalHeight + _pcqtDataModel.BottomOffset).MmToFeet());
            }


            List<Material> materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();

            Material material = materialList.Where(a => a.Name == "玻璃").FirstOrDefault();

            if (material != null)
            {
                extrusion.LookupParameter("材质").Set(material.Id);
            }

            return extrusion;
        }

        /// <summary>
        /// 创建顶部部凹槽
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private Extrusion CreateRabbetExtrusion(Document familyDoc, PCQTWall pcqtWall)
        {
            // point1 is at the main wall start, at Y equal to the beam width and RabbetDepth below
            // the wall top. The loop runs along the bottom of the notch toward -Y, slopes back up,
            // runs along the top and drops straight down to point1.
            XYZ point1 = new XYZ(pcqtWall.LeftSideLength.MmToFeet(), pcqtWall.BeamWidth.MmToFeet(), (pcqtWall.TotalHeight + _pcqtDataModel.BottomOffset - _pcqtDataModel.RabbetDepth).MmToFeet());
            XYZ point2 = point1.Add(-XYZ.BasisY * _pcqtDataModel.RabbetWidth.MmToFeet());
            XYZ point3 = point2.Add(-XYZ.BasisY * (_pcqtDataModel.RabbetObliqueWidth).MmToFeet()).Add(XYZ.BasisZ * _pcqtDataModel.RabbetDepth.MmToFeet());
            // The profile has one vertical side at Y = BeamWidth and one sloped side. Example:
            // width 60, slope 15, depth 20 gives a 60 mm bottom and a 75 mm top edge.
            XYZ point4 = point1.Add(XYZ.BasisZ * _pcqtDataModel.RabbetDepth.MmToFeet());

            Line line1 = Line.CreateBound(point1, point2);
            Line line2 = Line.CreateBound(point2, point3);
            Line line3 = Line.CreateBound(point3, point4);
            Line line4 = Line.CreateBound(point4, point1);

            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();
            curveArray.Append(line1);
            curveArray.Append(line2);
            curveArray.Append(line3);
            curveArray.Append(line4);

            curveArrArray.Append(curveArray);

            Plane plane = ApiChange.MultiVersionApi.NewPlane(XYZ.BasisX, point1);
            SketchPlane sketchPlane = SketchPlane.Create(familyDoc, plane);

            // A void extrusion the full wall length. Its id is stored on it under the
            // PCQTRabbetExtrusion key and pcqtWall.WallRabbet is overwritten with name 企口.
            Extrusion extruction = familyDoc.FamilyCreate.NewExtrusion(false, curveArrArray, sketchPlane, pcqtWall.Length.MmToFeet());
            List<Line> profiles = new List<Line> { line1, line2, line3, line4 };
            //记录信息
            pcqtWall.WallRabbet = new WallRabbet()
            {
                ID = extruction.Id.ToString(),
                Name = "企口",
                ProfileLines = profiles,
                RabbetDepth = _pcqtDataModel.RabbetDepth,
                RabbetObliqueWidth = _pcqtDataModel.RabbetObliqueWidth,
                RabbetWidth = _pcqtDataModel.RabbetWidth
            };
            extruction.SetData(Properties.Resources.PCQTRabbetExtrusion, "PCQTRabbetExtrusion", extruction.Id.ToString());
            return extruction;
        }

        /// <summary>
        /// 创建墙体
        /// </summary>
        /// <param name="familyDoc">族文档</param>
        /// <param name="pcqtWall">PCQT填充墙对象</param>
        /// <returns></returns>
        private Extrusion CreateMainWallExtrusion(Document familyDoc, PCQTWall pcqtWall)
        {
            #region 变量
            List<Line> profileCurves = new List<Line>();
            List<XYZ> points = new List<XYZ>();
            // Height between the wall top and the storey level. It is subtracted from the beam
            // height so the top profile ends at the wall top.
            int offsetValue = pcqtWall.LevelHeight - pcqtWall.TotalHeight - pcqtWall.BottomOffset;
            // The profile is drawn in a YZ plane at X = LeftSideLength and extruded along +X by
            // the wall length, so it describes the wall and beam cross-section.
            XYZ point = XYZ.Zero.Add(XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet());

            // The first point is on the outer face (Y = 0) at the beam bottom, LevelHeight -
            // BeamHeight + BeamOverLevelHeight. Example: 3000 - 500 + 0 = 2500 mm.
            point = point.Add(XYZ.BasisZ * (pcqtWall.LevelHeight - pcqtWall.BeamHeight + _pcqtDataModel.BeamOverLevelHeight).MmToFeet());
            var point3 = new XYZ(point.X, point.Y, _pcqtDataModel.BottomOffset.MmToFeet());
            var point4 = point3.Add(XYZ.BasisY * pcqtWall.Width.MmToFeet());
            var point5 = new XYZ(point4.X, point4.Y, point.Z);
            // Point order: inner face at beam bottom, inner bottom, outer bottom, outer face at
            // beam bottom. The beam step and the top outline are appended after these, and the
            // loop is closed back to point5.
            points.Add(point5);
            points.Add(point4);
            points.Add(point3);
            points.Add(point);

            var latestPoint = points.Last();
            // Shifts the beam start in -Y by its overhang. OutSide puts the whole extra width on
            // the outer face, Center splits it in half, and InnerSide keeps it flush with the
            // inner face.
            switch (_pcqtDataModel.BeamLocaltionType)
            {
                case BeamLocaltionTypes.OutSide:
                    latestPoint = points.Last().Add(-XYZ.BasisY * (pcqtWall.BeamWidth - pcqtWall.Width).MmToFeet());
                    break;
                case BeamLocaltionTypes.InnerSide:
                    break;
                case BeamLocaltionTypes.Center:
                    // Example: beam 300, wall 200 moves the beam start 100 mm toward -Y for
                    // OutSide and 50 mm for Center; InnerSide adds no shift.
                    latestPoint = points.Last().Add(-XYZ.BasisY * (pcqtWall.BeamWidth - pcqtWall.Width).MmToFeet() / 2);
                    break;
            }
            points.Add(latestPoint);
            #endregion
            #region 不写凹槽
            if (_pcqtDataModel.RabbetCategory == RabbetCategory.None)
            {
                // The rise from the beam bottom reaches exactly the wall top. Example: LevelHeight
                // 3000, TotalHeight 2900, BottomOffset 20 gives offsetValue 80; beam 500 and
                // overhang 0 give a rise of 420 from 2500 to 2920 = TotalHeight + BottomOffset.
                XYZ point5v5 = latestPoint.Add(XYZ.BasisZ * (pcqtWall.BeamHeight - offsetValue - _pcqtDataModel.BeamOverLevelHeight).MmToFeet());
                // The top always spans the full beam width from latestPoint. For OutSide it ends
                // at Y = Width; for Center and InnerSide it ends past the inner face by half or
                // all of the extra beam width.
                XYZ point5v55 = point5v5.Add(XYZ.BasisY * pcqtWall.BeamWidth.MmToFeet());
                XYZ point5v6 = point5v55.Add(-XYZ.BasisZ * (pcqtWall.BeamHeight - offsetValue - _pcqtDataModel.BeamOverLevelHeight).MmToFeet());
                points.Add(point5v5);
                points.Add(point5v55);
                points.Add(point5v6);
            }
            #endregion
            #region 创建Rabbat
            else
            {
                //只开在内侧凹槽（做好）
                if (_pcqtDataModel.RabbetCategory == RabbetCategory.Rabbat)
                {
                    // Used only for RabbetCategory.Rabbat; any other non-None category takes the
                    // centred two-slope branch.
                    XYZ point5v5 = latestPoint.Add(XYZ.BasisZ * (pcqtWall.BeamHeight - offsetValue - _pcqtDataModel.BeamOverLevelHeight).MmToFeet());
                    // Only the inner face is notched: the flat top runs BeamWidth - RabbetWidth -
                    // RabbetObliqueWidth, then slopes down over RabbetObliqueWidth by RabbetDepth,
                    // then runs flat for RabbetWidth.
                    XYZ point5v55 = point5v5.Add(XYZ.BasisY * (pcqtWall.BeamWidth - _pcqtDataModel.RabbetWidth - _pcqtDataModel.RabbetObliqueWidth).MmToFeet());
                    XYZ point5v6 = point5v55.Add(XYZ.BasisY * _pcqtDataModel.RabbetObliqueWidth.MmToFeet());
                    point5v6 = point5v6.Add(-XYZ.BasisZ * _pcqtDataModel.RabbetDepth.MmToFeet());
                    XYZ point5v65 = point5v6.Add(XYZ.BasisY * _pcqtDataModel.RabbetWidth.MmToFeet());
                    // The drop is shortened by RabbetDepth because point5v65 already sits that far
                    // below the top, so point5v7 lands at the beam bottom height.
                    XYZ point5v7 = point5v65.Add(-XYZ.BasisZ * (pcqtWall.BeamHeight - offsetValue - (_pcqtDataModel.RabbetDepth) - _pcqtDataModel.BeamOverLevelHeight).MmToFeet());


                    points.Add(point5v5);
                    points.Add(point5v55);
                    points.Add(point5v6);
                    points.Add(point5v65);
                    points.Add(point5v7);
                    // The recorded notch has no ID, because the notch is part of this single
                    // profile rather than a separate element.
                    pcqtWall.WallRabbet = new WallRabbet()
                    {
                        Name = "企口",
                        RabbetDepth = _pcqtDataModel.RabbetDepth,
                        RabbetObliqueWidth = _pcqtDataModel.RabbetObliqueWidth,
                        RabbetWidth = _pcqtDataModel.RabbetWidth
                    };
                }
                //总的凹槽宽度
                else
                {
                    // Centred groove with two slopes. The remaining flat top is split equally on
                    // both sides. Example: beam 200, groove 60, slope 20 gives 100, so 50 on each
                    // side.
                    double value = pcqtWall.BeamWidth - _pcqtDataModel.RabbetWidth - 2 * _pcqtDataModel.RabbetObliqueWidth;
                    XYZ point5v5 = latestPoint.Add(XYZ.BasisZ * (pcqtWall.BeamHeight - offsetValue - _pcqtDataModel.BeamOverLevelHeight).MmToFeet());
                    XYZ point5v55 = point5v5.Add(XYZ.BasisY * value.MmToFeet() / 2);
                    XYZ point5v6 = point5v55.Add(XYZ.BasisY * _pcqtDataModel.RabbetObliqueWidth.MmToFeet());
                    point5v6 = point5v6.Add(-XYZ.BasisZ * _pcqtDataModel.RabbetDepth.MmToFeet());
                    XYZ point5v65 = point5v6.Add(XYZ.BasisY * _pcqtDataModel.RabbetWidth.MmToFeet());
                    XYZ point5v7 = point5v65.Add(XYZ.BasisY * _pcqtDataModel.RabbetObliqueWidth.MmToFeet());
                    point5v7 = point5v7.Add(XYZ.BasisZ * _pcqtDataModel.RabbetDepth.MmToFeet());
                    XYZ point5v8 = point5v7.Add(XYZ.BasisY * value.MmToFeet() / 2);
                    // The two slopes go down and back up by RabbetDepth, so point5v8 is back at
                    // the top and this full drop returns to the beam bottom at Y = latestPoint.Y +
                    // BeamWidth.
                    XYZ point5v9 = point5v8.Add(-XYZ.BasisZ * (pcqtWall.BeamHeight - offsetValue - _pcqtDataModel.BeamOverLevelHeight).MmToFeet());


                    points.Add(point5v5);
                    points.Add(point5v55);
                    points.Add(point5v6);
                    points.Add(point5v65);
                    points.Add(point5v7);
                    points.Add(point5v8);
                    points.Add(point5v9);
                    pcqtWall.WallRabbet = new WallRabbet()
                    {
                        Name = "顶部凹槽",
                        RabbetDepth = _pcqtDataModel.RabbetDepth,
                        RabbetObliqueWidth = _pcqtDataModel.RabbetObliqueWidth,
                        RabbetWidth = _pcqtDataModel.RabbetWidth
                    };
                }
            }
            #endregion

            #region 将创建出来的points点列表构造成Line列表
            // The last point is joined back to the first, so the profile is a closed loop for the
            // extrusion.
            for (int i = 0; i < points.Count; i++)
            {
                if (i != (points.Count - 1))
                {
                    // Points closer than 1 mm are dropped. Line.CreateBound rejects zero-length
                    // lines, and this happens for example when InnerSide leaves latestPoint equal
                    // to the point before it.
                    if (points[i].DistanceTo(points[i + 1]) < 1 / 304.8)
                        continue;
                    profileCurves.Add(Line.CreateBound(points[i], points[i + 1]));
                }
                else
                {
                    // The closing segment is skipped the same way. With OutSide the last top point
                    // lands exactly on point5, so the loop is already closed by the previous
                    // segment and no closing line is added.
                    if (points[i].DistanceTo(points[0]) < 1 / 304.8)
                        continue;
                    profileCurves.Add(Line.CreateBound(points[i], points[0]));
                }
            }
            #endregion
            Extrusion extrusion = null;
            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();

            XYZ normal = XYZ.BasisX;
            // The sketch plane lies at X = LeftSideLength with a +X normal, matching the profile
            // points, so the solid spans X from LeftSideLength to LeftSideLength + Length.
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero.Add(XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()));

            foreach (var l in profileCurves)
            {
                curveArray.Append(l);
            }
            curveArrArray.Append(curveArray);

            extrusion = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, sketchPlane, pcqtWall.Length.MmToFeet());
            // The element id is stored on the extrusion under the PCQTMianExtrusion resource key.
            extrusion.SetData(Properties.Resources.PCQTMianExtrusion, "MianExtrusion", extrusion.Id.ToString());
            #region 记录信息
            // The recorded profile is the filtered segment list, so any segment shorter than 1 mm
            // is missing from it as well.
            pcqtWall.Profiles = profileCurves;
            #endregion
            return extrusion;
        }
        /// <summary>
        /// 创建水平分布筋放置7*16@200
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private void CreateHorizontalRebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTWall pcqtWall)
        {
            //水平分布筋直径
            int diameter = _pcqtDataModel.DistributionRebarDiameter;
            //水平分布筋间距
            int spacing = _pcqtDataModel.DistributionRebarSpacing;
            List<Line> lineList = new List<Line>();
            // The first horizontal bar is built as a reference line; every other bar is a copy of
            // it raised in Z.
            XYZ point = XYZ.Zero.Add(XYZ.BasisX * _pcqtDataModel.LeftSideLength.MmToFeet());
            // The first layer sits cover + d/2 in from the outer face. diameter / 2 is integer
            // division, so d 7 gives 3 mm and d 8 gives 4 mm.
            point = point.Add(XYZ.BasisY * (pcqtWall.ProtectiveLayerThickness + diameter / 2).MmToFeet());
            // The bottom bar is raised by cover, the 20 mm rule value, half a diameter and the
            // bottom offset. Example: cover 15, d 8, offset 20 gives Z = 59 mm.
            point = point.Add(XYZ.BasisZ * (pcqtWall.ProtectiveLayerThickness + _ruleValue + diameter / 2 + _pcqtDataModel.BottomOffset).MmToFeet());
            point = point.Add(XYZ.BasisX * pcqtWall.ProtectiveLayerThickness.MmToFeet());
            // Each bar spans the wall length less the cover at both ends, starting cover in from
            // the main wall start. Example: length 3000, cover 15 gives 2970 mm.
            var point2 = point.Add(XYZ.BasisX * (pcqtWall.Length - 2 * pcqtWall.ProtectiveLayerThickness).MmToFeet());
            var line = Line.CreateBound(point, point2);
            lineList.Add(line);                                                                                 //直径7的钢筋材质
            var materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var material = materialList.Where(a => a.Name == "HorizontalRebarMaterial").FirstOrDefault();
            if (material == null)
            {
                // Missing materials are made by duplicating the first material found, so the
                // document must hold at least one.
                material = materialList.First().Duplicate("HorizontalRebarMaterial");
                var color = new Color(127, 127, 0);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            var rebarSymbol = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // A type named 水平分布钢筋 is looked up first; if it is missing, the first type of the
            // family is duplicated under that name, so the family must have at least one type.
            var sloopRebarSymbol = rebarSymbol.Where(a => a.Name == "水平分布钢筋").FirstOrDefault();
            if (sloopRebarSymbol == null)
            {
                sloopRebarSymbol = rebarSymbol.First().Duplicate("水平分布钢筋") as FamilySymbol;
            }
            if (!sloopRebarSymbol.IsActive)
            {
                sloopRebarSymbol.Activate();
            }
            //水平分布筋长度
            int straightRebarValue = pcqtWall.LevelHeight - _pcqtDataModel.BottomOffset -
                                           _pcqtDataModel.BeamHeight - pcqtWall.ProtectiveLayerThickness
                                           - diameter - _ruleValue + _pcqtDataModel.BeamOverLevelHeight;
            //多少根
            int rebarCount = straightRebarValue / spacing;
            //保护层以上分到多少个间隔
            int protectionValue = straightRebarValue % spacing;
            // The bar count comes from the height between the bottom bar and the beam bottom.
            // Example: 2380 mm at spacing 200 gives 11 bars above the bottom one and a remainder
            // of 180.
            for (int i = 1; i < rebarCount + 1; i++)
            {
                XYZ sloopPoint = point.Add(XYZ.BasisZ * i * spacing.MmToFeet());
                XYZ sloopPoint2 = point2.Add(XYZ.BasisZ * i * spacing.MmToFeet());
                Line sloopLine = Line.CreateBound(sloopPoint, sloopPoint2);
                lineList.Add(sloopLine);
            }
            // The extra bar sits the remainder above the last full step, so the top bar ends
            // exactly at the end of the available height. Example: steps reach 2200 and the extra
            // bar goes to 2380, 13 bars in all.
            if (protectionValue != 0)
            {
                Line sloopLine = lineList.Last();
                XYZ sloopPoint = sloopLine.GetEndPoint(0).Add(XYZ.BasisZ * protectionValue.MmToFeet());
                XYZ sloopPoint2 = sloopLine.GetEndPoint(1).Add(XYZ.BasisZ * protectionValue.MmToFeet());
                Line sloopLine2 = Line.CreateBound(sloopPoint, sloopPoint2);
                lineList.Add(sloopLine2);
            }
            #region 横向分布钢筋创建族实例，填充构件记录信息
            foreach (var l in lineList)
            {
                // Each bar is placed at its line's centre on the inner face reference, oriented
                // along the line, with half its length on each side of the insertion point.
                XYZ sloopRebarPoint = l.CenterPoint();

                FamilyInstance sloopRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, sloopRebarPoint, l.Direction, sloopRebarSymbol);

                // The radius is an integer before conversion, so an odd diameter loses half a
                // millimetre. Both hooks are switched off with 0.
                sloopRebarInstance.LookupParameter("钢筋半径").Set((diameter / 2).MmToFeet());
                sloopRebarInstance.LookupParameter("左侧长度").Set(l.Length / 2);
                sloopRebarInstance.LookupParameter("右侧长度").Set(l.Length / 2);
                sloopRebarInstance.LookupParameter("左侧弯钩").Set(0);
                sloopRebarInstance.LookupParameter("右侧弯钩").Set(0);
                sloopRebarInstance.LookupParameter("材质").Set(material.Id);
                // The Hook records with angle 0, length 5 d and radius d are written only to the
                // calculation model; no hook parameter on the instance uses them.
                Hook startHook = new Hook
                {
                    Angle = 0,
                    Length = diameter * 5,
                    Radius = diameter
                };
                Hook endHook = new Hook
                {
                    Angle = 0,
                    Length = diameter * 5,
                    Radius = diameter
                };
                //记录信息
                StraightRebar sloopRebar = new StraightRebar()
                {
                    Diameter = diameter,
                    ID = sloopRebarInstance.Id.IntegerValue.ToString(),
                    Length = l.Length.FeetToMm(2),
                    Name = "水平分布钢筋",
                    RebarType = pcqtWall.RebarGrade,
                    Center = sloopRebarPoint,
                    Normal = l.Direction,
                    StartHook = startHook,
                    EndHook = endHook
                };
                pcqtWall.StraightRebars.Add(sloopRebar);
                // The start points are stored for the left and right vertical U-bars. Only the
                // first layer is stored.
                _vertical_U_Rebar_Positions.Add(l.GetEndPoint(0));
            }
            #endregion
            #region 第二个横向分布钢筋
            foreach (var l in lineList)
            {
                XYZ sloopRebarPoint = l.CenterPoint();
                // Mirrors the bar across the wall thickness to make the second layer. Example:
                // width 200, Y 19 gives 181.
                sloopRebarPoint = sloopRebarPoint.Add(XYZ.BasisY * (pcqtWall.Width.MmToFeet() - 2 * sloopRebarPoint.Y));

                // The second layer is hosted on the same inner face as the first; only the
                // mirrored insertion point differs. Its start points are not stored in any
                // position list.
                FamilyInstance sloopRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, sloopRebarPoint, l.Direction, sloopRebarSymbol);

                sloopRebarInstance.LookupParameter("钢筋半径").Set((diameter / 2).MmToFeet());
                sloopRebarInstance.LookupParameter("左侧长度").Set(l.Length / 2);
                sloopRebarInstance.LookupParameter("右侧长度").Set(l.Length / 2);
                sloopRebarInstance.LookupParameter("左侧弯钩").Set(0);
                sloopRebarInstance.LookupParameter("右侧弯钩").Set(0);
                sloopRebarInstance.LookupParameter("材质").Set(material.Id);
                Hook startHook = new Hook
                {
                    Angle = 0,
                    Length = diameter * 5,
                    Radius = diameter
                };
                Hook endHook = new Hook
                {
                    Angle = 0,
                    Length = diameter * 5,
                    Radius = diameter
                };
                //记录信息
                StraightRebar sloopRebar = new StraightRebar()
                {
                    Diameter = diameter,
                    ID = sloopRebarInstance.Id.IntegerValue.ToString(),
                    Length = l.Length.FeetToMm(2),
                    Name = "水平分布钢筋",
                    RebarType = pcqtWall.RebarGrade,
                    Center = sloopRebarPoint,
                    Normal = l.Direction,
                    StartHook = startHook,
                    EndHook = endHook
                };
                pcqtWall.StraightRebars.Add(sloopRebar);
            }
            #endregion
        }

        /// <summary>
        /// 创建垂直分布筋,转角处按10d处理
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private void CreateVerticalRebars(Document familyDoc, PlanarFace planarFace1, PlanarFace planarFace2, Family rebarFamily, PCQTWall pcqtWall)
        {
            #region 变量
            int diameter = _pcqtDataModel.DistributionRebarDiameter;//垂直分布筋直径
            int spacing = _pcqtDataModel.DistributionRebarSpacing;//垂直分布筋间距
            List<Line> lineList = new List<Line>();
            XYZ point = XYZ.Zero.Add(XYZ.BasisX * _pcqtDataModel.LeftSideLength.MmToFeet());
            // Set 1.5 d in from the face, so the vertical bars sit inside the horizontal bars,
            // which are 0.5 d in.
            point = point.Add(XYZ.BasisY * (pcqtWall.ProtectiveLayerThickness + 3 * diameter / 2).MmToFeet());
            // Bars start cover above the bottom offset and rise TotalHeight less two covers.
            point = point.Add(XYZ.BasisZ * (pcqtWall.ProtectiveLayerThickness + _pcqtDataModel.BottomOffset).MmToFeet());
            // The first bar is cover + 20 + d/2 in from the main wall start. Example: cover 15, d
            // 8 gives 39 mm.
            point = point.Add(XYZ.BasisX * (pcqtWall.ProtectiveLayerThickness + _ruleValue + diameter / 2).MmToFeet());
            // This straight reference line is not drawn; the bent shape below is derived from its
            // start point, direction and length.
            var point2 = point.Add(XYZ.BasisZ * (pcqtWall.TotalHeight - 2 * pcqtWall.ProtectiveLayerThickness).MmToFeet());
            var line = Line.CreateBound(point, point2);
            lineList.Add(line);
            //竖向分布筋的排布长度
            int straightRebarValue2 = pcqtWall.Length - 2 * pcqtWall.ProtectiveLayerThickness - 2 * _ruleValue - diameter;
            // The run along the wall is Length - 2 cover - 40 - d; full spacings give the count
            // and a remainder adds one more bar. Example: 3000 - 30 - 40 - 8 = 2922 at spacing 200
            // gives 14 steps and a last bar 122 mm past the 14th.
            int rebarCount = straightRebarValue2 / spacing;
            for (int i = 1; i < rebarCount + 1; i++)
            {
                XYZ sloopPoint = point.Add(XYZ.BasisX * i * spacing.MmToFeet());
                XYZ sloopPoint2 = point2.Add(XYZ.BasisX * i * spacing.MmToFeet());
                Line sloopLine = Line.CreateBound(sloopPoint, sloopPoint2);
                lineList.Add(sloopLine);
            }
            int protectionValue2 = straightRebarValue2 % spacing;
            if (protectionValue2 > 0)
            {
                XYZ sloopPoint = lineList.Last().GetEndPoint(0).Add(XYZ.BasisX * protectionValue2.MmToFeet());
                XYZ sloopPoint2 = lineList.Last().GetEndPoint(1).Add(XYZ.BasisX * protectionValue2.MmToFeet());
                Line sloopLine2 = Line.CreateBound(sloopPoint, sloopPoint2);
                lineList.Add(sloopLine2);
            }
            //最外侧的d7的材质
            var materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var material = materialList.Where(a => a.Name == "VRebarMaterial").FirstOrDefault();
            if (material == null)
            {
                material = materialList.First().Duplicate("VRebarMaterial");
                var color = new Color(127, 255, 159);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            var rebarSymbol = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var uRebarFamilySymbol = rebarSymbol.Where(a => a.Name == "竖直分布筋").FirstOrDefault();
            if (uRebarFamilySymbol == null)
            {
                uRebarFamilySymbol = rebarSymbol.First().Duplicate("竖直分布筋") as FamilySymbol;
            }
            if (!uRebarFamilySymbol.IsActive)
            {
                uRebarFamilySymbol.Activate();
            }
            //弯曲直径
            var bendingDiameter = 20;
            //下弯折的个数
            var bendingCount = 40;
            // Height of the straight lower part before the bend. 40 mm is the offset into the beam
            // and 6 × 40 is the rise of the sloped segment.
            var topValue = pcqtWall.LevelHeight - _pcqtDataModel.BeamHeight - bendingDiameter
                                 - _pcqtDataModel.BottomOffset - pcqtWall.ProtectiveLayerThickness - bendingCount * 6 + _pcqtDataModel.BeamOverLevelHeight;
            #endregion
            #region 垂直分布筋完美创建族实例，填充构件记录信息
            // Each bar is three parts: a straight lower part of height topValue, a slope that
            // moves 40 mm in Y while rising 240 mm, and a straight upper part up to endPoint,
            // offset by the same 40 mm.
            foreach (var l in lineList)
            {
                var startPoint = l.GetEndPoint(0);
                XYZ endPoint = l.GetEndPoint(1);
                var distance = l.Length.FeetToMm(2) - topValue - bendingCount * 6;
                // With a groove cut, the top of the bar is lowered by RabbetDepth so it stays
                // inside the concrete.
                if (_pcqtDataModel.RabbetCategory != RabbetCategory.None)
                {
                    distance = distance - _pcqtDataModel.RabbetDepth;
                    endPoint = endPoint.Add(-XYZ.BasisZ * _pcqtDataModel.RabbetDepth.MmToFeet());
                }

                XYZ arcStart = startPoint.Add(XYZ.BasisZ * topValue.MmToFeet());
                XYZ arc2 = arcStart.Add(XYZ.BasisY * bendingCount.MmToFeet());
                arc2 = arc2.Add(XYZ.BasisZ * (bendingCount * 6).MmToFeet());
                XYZ arcEnd = endPoint.Add(XYZ.BasisY * bendingCount.MmToFeet());
                Line line1 = Line.CreateBound(startPoint, arcStart);
                Line line2 = Line.CreateBound(arcStart, arc2);
                Line line3 = Line.CreateBound(arc2, arcEnd);

                // The first layer is hosted on the inner face, at the reference line's start point
                // and oriented along the line.
                FamilyInstance uRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace1.Reference, startPoint, l.Direction, uRebarFamilySymbol);

                // The shape goes to the family as parameters: 水平段长度 gets topValue, 上翻高度 a fixed 40
                // mm, and 右侧长度 the remaining distance.
                uRebarInstance.LookupParameter("钢筋直径").Set(diameter.MmToFeet());
                uRebarInstance.LookupParameter("右侧长度").Set(distance.MmToFeet());
                uRebarInstance.LookupParameter("上翻高度").Set(40 / 304.8);
                uRebarInstance.LookupParameter("水平段长度").Set(topValue.MmToFeet());
                uRebarInstance.LookupParameter("材质").Set(material.Id);

                // Only first-layer start points are stored, in increasing X, for
                // CreateHorizontal_U_Rebars and CreateWallPullRebars.
                _horizontal_U_Rebar_Positions.Add(startPoint);

                // The three lines exist only for this record. Its Length counts the slope at its
                // diagonal, so it is longer than topValue + 240 + distance.
                ComplexShapeRebar sloopRebar = new ComplexShapeRebar()
                {
                    Diameter = diameter,
                    ID = uRebarInstance.Id.IntegerValue.ToString(),
                    Length = line1.Length.FeetToMm(2) + line2.Length.FeetToMm(2) + line3.Length.FeetToMm(2),
                    Name = "竖直分布筋",
                    Location = startPoint,
                    RebarType = pcqtWall.RebarGrade,
                    RebarLines = new List<Line>()
                    {
                        line1,
                        line2,
                        line3
                    }
                };
                pcqtWall.ComplexShapeRebars.Add(sloopRebar);
            }
            #endregion
            #region 第二个垂直分布筋
            foreach (var l in lineList)
            {
                var startPoint = l.GetEndPoint(0);
                XYZ endPoint = l.GetEndPoint(1);
                // The second layer mirrors Y across the wall thickness. Example: width 200, Y 27
                // moves to 173.
                var startPoint2 = startPoint.Add(XYZ.BasisY * (pcqtWall.Width.MmToFeet() - 2 * startPoint.Y));

                var distance = l.Length.FeetToMm(2) - topValue - bendingCount * 6;
                if (_pcqtDataModel.RabbetCategory != RabbetCategory.None)
                {
                    distance = distance - _pcqtDataModel.RabbetDepth;
                    endPoint = endPoint.Add(-XYZ.BasisZ * _pcqtDataModel.RabbetDepth.MmToFeet());
                }

                XYZ arcStart = startPoint2.Add(XYZ.BasisZ * topValue.MmToFeet());
                XYZ arc2 = arcStart.Add(-XYZ.BasisY * bendingCount.MmToFeet());
                arc2 = arc2.Add(XYZ.BasisZ * (bendingCount * 6).MmToFeet());
                // Ends at the mirrored Y minus the 40 mm offset, so the second layer bends toward
                // the first.
                XYZ arcEnd = endPoint.Add(XYZ.BasisY * (pcqtWall.Width.MmToFeet() - 2 * startPoint.Y - bendingCount.MmToFeet()));

                Line line1 = Line.CreateBound(startPoint2, arcStart);
                Line line2 = Line.CreateBound(arcStart, arc2);
                Line line3 = Line.CreateBound(arc2, arcEnd);

                // The second layer is hosted on the outer face passed as planarFace2, while the
                // first used the inner face.
                FamilyInstance uRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace2.Reference, startPoint2, l.Direction, uRebarFamilySymbol);

                uRebarInstance.LookupParameter("钢筋直径").Set(diameter.MmToFeet());
                uRebarInstance.LookupParameter("右侧长度").Set(distance.MmToFeet());
                uRebarInstance.LookupParameter("上翻高度").Set(40 / 304.8);
                uRebarInstance.LookupParameter("水平段长度").Set(topValue.MmToFeet());
                uRebarInstance.LookupParameter("材质").Set(material.Id);

                ComplexShapeRebar sloopRebar = new ComplexShapeRebar()
                {
                    Diameter = diameter,
                    ID = uRebarInstance.Id.IntegerValue.ToString(),
                    Length = line1.Length.FeetToMm(2) + line2.Length.FeetToMm(2) + line3.Length.FeetToMm(2),
                    Name = "竖直分布筋",
                    RebarType = pcqtWall.RebarGrade,
                    Location = startPoint2,
                    RebarLines = new List<Line>()
                    {
                        line1,
                        line2,
                        line3
                    }
                };
                pcqtWall.ComplexShapeRebars.Add(sloopRebar);
            }
            #endregion
        }

        /// <summary>
        /// 拉结筋（内设吊点）
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private List<XYZ> CreateConnectionRebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTWall pcqtWall)
        {
            //墙体直径
            var connectRebarDiameter = 16;
            //儿女墙高度，p20+500+50
            int nuWallHeight = 750;
            //墙外侧保护层距离
            int shortDistance = Convert.ToInt32(_pcqtViewModel.LeftDistance);
            //墙内侧保护层距离
            int longDistance = Convert.ToInt32(_pcqtViewModel.RightDistance);

            int connectionRebarOffsetHeight = 260;

            // Places the tie bars at 260 mm above the bottom of the 750 mm band below the storey
            // level.
            int locationHeight = pcqtWall.LevelHeight - (nuWallHeight - connectionRebarOffsetHeight);


            // Both tie bars sit at mid-thickness in Y, starting from the main wall start in X.
            XYZ templocation = XYZ.Zero.Add(XYZ.BasisX * _pcqtDataModel.LeftSideLength.MmToFeet());
            XYZ templocation2 = templocation.Add(XYZ.BasisY * (pcqtWall.Width.MmToFeet()) / 2);
            // Example: LevelHeight 3000 gives a bar start at Z 3000 - 490 = 2510 mm, and each 750
            // mm bar ends at 3260.
            XYZ templocation3 = templocation2.Add(XYZ.BasisZ * locationHeight.MmToFeet());

            XYZ templocation4 = templocation3.Add(XYZ.BasisX * shortDistance.MmToFeet());
            XYZ templocation5 = templocation4.Add(XYZ.BasisZ * nuWallHeight.MmToFeet());

            // Each bar is a vertical line; the second one is built the same way at the other end.
            Line templine = Line.CreateBound(templocation4, templocation5);

            // The second bar is set RightDistance in from the right end; the first is LeftDistance
            // in from the left.
            XYZ templocation6 = templocation4.Add(XYZ.BasisX * (pcqtWall.Length - longDistance - shortDistance).MmToFeet());
            // Example: length 3000 and both distances 300 put the bars 300 and 2700 mm past the
            // main wall start.
            XYZ templocation7 = templocation6.Add(XYZ.BasisZ * nuWallHeight.MmToFeet());

            Line templine2 = Line.CreateBound(templocation6, templocation7);
            List<Line> templineList = new List<Line>() { templine, templine2 };

            var materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();

            var material = materialList.Where(a => a.Name == "ConnectionRebarMaterial").FirstOrDefault();

            if (material == null)
            {
                material = materialList.First().Duplicate("ConnectionRebarMaterial");
                var color = new Color(102, 127, 204);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }

            var rebarSymbol = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // A type named 填充墙连接钢筋 is used, created by duplicating the first type when missing.
            var sloopRebarSymbol = rebarSymbol.Where(a => a.Name == "填充墙连接钢筋").FirstOrDefault();
            if (sloopRebarSymbol == null)
            {
                sloopRebarSymbol = rebarSymbol.First().Duplicate("填充墙连接钢筋") as FamilySymbol;
            }
            if (!sloopRebarSymbol.IsActive)
            {
                sloopRebarSymbol.Activate();
            }

            List<XYZ> locationList = new List<XYZ>();
            foreach (var l in templineList)
            {
                XYZ sloopRebarPoint = l.CenterPoint();

                // Placed on the face passed in, which CreatePCQTWall gives as the inner face,
                // centred on each line and oriented vertically.
                FamilyInstance instance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, sloopRebarPoint, l.Direction, sloopRebarSymbol);

                // The diameter is fixed at 16, so the radius is 8 mm whatever distribution
                // diameter the dialog holds; the hook records use 80 mm length and 16 mm radius.
                instance.LookupParameter("钢筋半径").Set((connectRebarDiameter / 2).MmToFeet());
                instance.LookupParameter("左侧长度").Set(l.Length / 2);
                instance.LookupParameter("右侧长度").Set(l.Length / 2);
                instance.LookupParameter("左侧弯钩").Set(0);
                instance.LookupParameter("右侧弯钩").Set(0);

                instance.LookupParameter("材质").Set(material.Id);
                Hook startHook = new Hook
                {
                    Angle = 0,
                    Length = connectRebarDiameter * 5,
                    Radius = connectRebarDiameter
                };
                Hook endHook = new Hook
                {
                    Angle = 0,
                    Length = connectRebarDiameter * 5,
                    Radius = connectRebarDiameter
                };

                //记录信息
                StraightRebar sloopRebar = new StraightRebar()
                {
                    Diameter = connectRebarDiameter,
                    ID = instance.Id.IntegerValue.ToString(),
                    Length = l.Length.FeetToMm(2),
                    Name = "填充墙连接钢筋",
                    RebarType = pcqtWall.RebarGrade,
                    Center = sloopRebarPoint,
                    Normal = l.Direction,
                    StartHook = startHook,
                    EndHook = endHook
                };
                pcqtWall.StraightRebars.Add(sloopRebar);
                // The centre of each bar is returned, one per bar in left-then-right order.
                locationList.Add(sloopRebarPoint);
            }
            return locationList;
        }

        /// <summary>
        ///  放置一排水平布置的U型筋1#
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private void CreateHorizontal_U_Rebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTWall pcqtWall)
        {
            //水平分布筋直径
            var sloopDistance = _pcqtDataModel.DistributionRebarDiameter;
            //弯曲直径
            var bendingDiameter = 16;
            // 600 mm is the threshold for thinning the U-bars along the wall top.
            var ruleValue = 600;
            var materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var materialUBarMaterialName = "URebarMaterial";
            var material = materialList.Where(a => a.Name == materialUBarMaterialName).FirstOrDefault();
            if (material == null)
            {
                material = materialList.First().Duplicate(materialUBarMaterialName);
                var color = new Color(0, 127, 95);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            var rebarSymbol = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var uRebarFamilySymbol = rebarSymbol.Where(a => a.Name == "填充墙U型钢筋").FirstOrDefault();
            if (uRebarFamilySymbol == null)
            {
                uRebarFamilySymbol = rebarSymbol.First().Duplicate("填充墙U型钢筋") as FamilySymbol;
            }
            if (!uRebarFamilySymbol.IsActive)
            {
                uRebarFamilySymbol.Activate();
            }

            // The list is filled by CreateVerticalRebars, so that must run first; an empty list
            // makes First() throw.
            double firstLocationX = _horizontal_U_Rebar_Positions.First().X;
            for (int i = 0; i < _horizontal_U_Rebar_Positions.Count; i++)
            {
                FamilyInstance uRebarInstance = null;
                var startLocation = _horizontal_U_Rebar_Positions[i];
                // Stored points are first-layer vertical bar starts, so Width - 2Y is the gap
                // between the two layers. Example: width 200, cover 15, d 8 gives Y 27 and a gap
                // of 146 mm.
                var distance = pcqtWall.Width.MmToFeet() - 2 * startLocation.Y;

                // Half the gap puts the U-bar at mid-thickness; it is then lifted 20 - d/2 above
                // the bar's start point, 16 mm for d 8.
                XYZ uRebarLocation = startLocation.Add(XYZ.BasisY * distance / 2);
                uRebarLocation = uRebarLocation.Add(XYZ.BasisZ * (_ruleValue - sloopDistance / 2).MmToFeet());
                // The last position is shifted back by one bar diameter and always gets a bar. The
                // first position always gets one too.
                if (i == (_horizontal_U_Rebar_Positions.Count - 1))
                {
                    uRebarLocation = uRebarLocation.Add(-XYZ.BasisX * sloopDistance.MmToFeet());
                    uRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, uRebarLocation, XYZ.BasisY, uRebarFamilySymbol);
                }
                else
                {
                    // Every position except the last moves one diameter in +X while the last moves
                    // one in -X, so the end bars move toward the middle of the wall.
                    uRebarLocation = uRebarLocation.Add(XYZ.BasisX * sloopDistance.MmToFeet());
                    if (i == 0)
                    {
                        uRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, uRebarLocation, XYZ.BasisY, uRebarFamilySymbol);
                    }
                    else
                    {
                        // Skips a U-bar unless the next start point lies more than 600 mm past the
                        // last placed one, so bars go roughly every 600 mm instead of at every
                        // distribution bar. firstLocationX moves only when a bar is placed.
                        if (Math.Abs(_horizontal_U_Rebar_Positions[i + 1].X - firstLocationX) - ruleValue.MmToFeet() > 0.0001)
                        {
                            // Example with bars every 200 mm from X 0: at i = 3 the next point,
                            // 800, is 200 past 600, so a bar goes at 600 and the reference moves
                            // there; the next one goes at 1200.
                            uRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, uRebarLocation, XYZ.BasisY, uRebarFamilySymbol);
                            firstLocationX = _horizontal_U_Rebar_Positions[i].X;
                        }

                    }
                }

                // center is half the U-bar base: the layer gap plus three diameters, halved.
                // Example: gap 146, d 8 gives 85 mm, recorded as BottomLength 170.
                double center = (distance + 3 * sloopDistance.MmToFeet()) / 2;
                if (uRebarInstance != null)
                {
                    uRebarInstance.LookupParameter("左侧弯钩").Set(0);
                    uRebarInstance.LookupParameter("右侧弯钩").Set(0);
                    // Both legs are 15 d long, 120 mm for d 8.
                    uRebarInstance.LookupParameter("右侧高度").Set(15 * sloopDistance.MmToFeet());
                    uRebarInstance.LookupParameter("左侧高度").Set(15 * sloopDistance.MmToFeet());
                    uRebarInstance.LookupParameter("右侧长度").Set(center);
                    uRebarInstance.LookupParameter("左侧长度").Set(center);
                    uRebarInstance.LookupParameter("右侧弯曲半径").Set(bendingDiameter.MmToFeet());
                    uRebarInstance.LookupParameter("左侧弯曲半径").Set(bendingDiameter.MmToFeet());
                    uRebarInstance.LookupParameter("钢筋直径").Set(0);
                    uRebarInstance.LookupParameter("钢筋直径").Set(sloopDistance.MmToFeet());
                    uRebarInstance.LookupParameter("材质").Set(material.Id);

                    Hook startHook = new Hook
                    {
                        Angle = 0,
                        Length = sloopDistance * 5,
                        Radius = sloopDistance
                    };
                    Hook endHook = new Hook
                    {
                        Angle = 0,
                        Length = sloopDistance * 5,
                        Radius = sloopDistance
                    };
                    //记录信息
                    URear uRebar = new URear()
                    {
                        ID = uRebarInstance.Id.IntegerValue.ToString(),
                        Diameter = sloopDistance,
                        RebarType = pcqtWall.RebarGrade,
                        Name = "填充墙U型钢筋",
                        StartHook = startHook,
                        EndHook = endHook,
                        BottomLength = Convert.ToInt32((center.FeetToMm(2)) * 2),
                        LeftLength = 15 * sloopDistance,
                        RightLength = 15 * sloopDistance,
                        Location = uRebarLocation,
                        Normal = XYZ.BasisZ
                    };
                    pcqtWall.URears.Add(uRebar);
                }
            }
        }

        /// <summary>
        /// 放置一排垂直布置的U型筋1#
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private void CreateVertical_Left_U_Rebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTWall pcqtWall)
        {
            //水平分布筋直径
            var sloopDistance = _pcqtDataModel.DistributionRebarDiameter;
            //弯曲直径
            var bendingDiameter = 16;
            var ruleValue = 600;
            var materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var materialUBarMaterialName = "URebarMaterial";
            var material = materialList.Where(a => a.Name == materialUBarMaterialName).FirstOrDefault();
            if (material == null)
            {
                material = materialList.First().Duplicate(materialUBarMaterialName);
                var color = new Color(0, 127, 95);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            var rebarSymbol = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var uRebarFamilySymbol = rebarSymbol.Where(a => a.Name == "填充墙U型钢筋").FirstOrDefault();
            if (uRebarFamilySymbol == null)
            {
                uRebarFamilySymbol = rebarSymbol.First().Duplicate("填充墙U型钢筋") as FamilySymbol;
            }
            if (!uRebarFamilySymbol.IsActive)
            {
                uRebarFamilySymbol.Activate();
            }
            // Filled by CreateHorizontalRebars. Index 0 is skipped by the loop, so the bottom
            // horizontal bar never gets a left U-bar.
            double firstLocationValue = _vertical_U_Rebar_Positions.First().Z;
            for (int i = 1; i < _vertical_U_Rebar_Positions.Count; i++)
            {
                var startLocation = _vertical_U_Rebar_Positions[i];
                // Stored points are first-layer horizontal bar starts at Y = cover + d/2. Example:
                // width 200, cover 15, d 8 gives Y 19 and a gap of 162 mm.
                var distance = pcqtWall.Width.MmToFeet() - 2 * startLocation.Y;

                XYZ uRebarLocation = startLocation.Add(XYZ.BasisY * distance / 2);
                // The U-bar is lowered one diameter below the horizontal bar and moved 20 - d/2
                // further into the wall from that bar's start.
                uRebarLocation = uRebarLocation.Add(-XYZ.BasisZ * sloopDistance.MmToFeet());
                uRebarLocation = uRebarLocation.Add(XYZ.BasisX * (_ruleValue - sloopDistance / 2).MmToFeet());
                FamilyInstance uRebarInstance = null;
                // The top horizontal bar always gets a U-bar; all others except index 0 go through
                // the 600 mm test.
                if (i == (_vertical_U_Rebar_Positions.Count - 1))
                {
                    uRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, uRebarLocation, XYZ.BasisY, uRebarFamilySymbol);
                }
                else
                {
                    // Same 600 mm thinning as the horizontal row, measured along Z.
                    if (Math.Abs(_vertical_U_Rebar_Positions[i + 1].Z - firstLocationValue) - ruleValue.MmToFeet() > 0.0001)
                    {
                        uRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, uRebarLocation, XYZ.BasisY, uRebarFamilySymbol);
                        firstLocationValue = _vertical_U_Rebar_Positions[i].Z;
                    }
                }

                // Here the base is the gap plus one diameter, halved, while the horizontal row
                // adds three diameters. Example: gap 162, d 8 gives 85 mm.
                double center = (distance + sloopDistance.MmToFeet()) / 2;
                if (uRebarInstance != null)
                {
                    uRebarInstance.LookupParameter("左侧弯钩").Set(0);
                    uRebarInstance.LookupParameter("右侧弯钩").Set(0);
                    uRebarInstance.LookupParameter("右侧高度").Set(15 * sloopDistance.MmToFeet());
                    uRebarInstance.LookupParameter("左侧高度").Set(15 * sloopDistance.MmToFeet());
                    uRebarInstance.LookupParameter("右侧长度").Set(center);
                    uRebarInstance.LookupParameter("左侧长度").Set(center);
                    uRebarInstance.LookupParameter("右侧弯曲半径").Set(bendingDiameter.MmToFeet());
                    uRebarInstance.LookupParameter("左侧弯曲半径").Set(bendingDiameter.MmToFeet());
                    uRebarInstance.LookupParameter("钢筋直径").Set(0);
                    uRebarInstance.LookupParameter("钢筋直径").Set(sloopDistance.MmToFeet());
                    uRebarInstance.LookupParameter("材质").Set(material.Id);

                    // These hook records use a fixed 16 mm radius, while the horizontal row
                    // records the diameter as radius.
                    Hook startHook = new Hook
                    {
                        Angle = 0,
                        Length = sloopDistance * 5,
                        Radius = 16
                    };
                    Hook endHook = new Hook
                    {
                        Angle = 0,
                        Length = sloopDistance * 5,
                        Radius = 16
                    };

                    //记录信息
                    URear uRebar = new URear()
                    {
                        ID = uRebarInstance.Id.IntegerValue.ToString(),
                        Diameter = sloopDistance,
                        RebarType = pcqtWall.RebarGrade,
                        Name = "填充墙U型钢筋",
                        StartHook = startHook,
                        EndHook = endHook,
                        BottomLength = 2 * center.FeetToMm(2),
                        LeftLength = 15 * sloopDistance,
                        RightLength = 15 * sloopDistance,
                        Location = uRebarLocation,
                        Normal = XYZ.BasisX
                    };
                    pcqtWall.URears.Add(uRebar);
                }
            }
        }

        /// <summary>
        /// 放置一排垂直最外侧布置的U型筋1#
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private void CreateVertical_Right_U_Rebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTWall pcqtWall)
        {
            //水平分布筋直径
            var sloopDistance = _pcqtDataModel.DistributionRebarDiameter;
            //弯曲直径
            var bendingDiameter = 16;
            var ruleValue = 600;
            var materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var materialUBarMaterialName = "URebarMaterial";
            var material = materialList.Where(a => a.Name == materialUBarMaterialName).FirstOrDefault();
            if (material == null)
            {
                material = materialList.First().Duplicate(materialUBarMaterialName);
                var color = new Color(0, 127, 95);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            var rebarSymbol = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var uRebarFamilySymbol = rebarSymbol.Where(a => a.Name == "填充墙U型钢筋").FirstOrDefault();
            if (uRebarFamilySymbol == null)
            {
                uRebarFamilySymbol = rebarSymbol.First().Duplicate("填充墙U型钢筋") as FamilySymbol;
            }
            if (!uRebarFamilySymbol.IsActive)
            {
                uRebarFamilySymbol.Activate();
            }
            double firstLocationZ = _vertical_U_Rebar_Positions.First().Z;
            for (int i = 1; i < _vertical_U_Rebar_Positions.Count; i++)
            {
                var startLocation = _vertical_U_Rebar_Positions[i];
                var distance = pcqtWall.Width.MmToFeet() - 2 * startLocation.Y;
                // Mirrors the point across the wall's length so the right-hand U-bars sit at the
                // right face. Example: Length 3000, start X 45 mm past the left side, rule 20, d 8
                // gives 3000 - 90 - 20 + 4 = 2894 mm.
                var distanceX = pcqtWall.Length.MmToFeet() - 2 * (startLocation.X - _pcqtDataModel.LeftSideLength.MmToFeet()) - _ruleValue.MmToFeet() + (sloopDistance / 2).MmToFeet();

                XYZ uRebarLocation = startLocation.Add(XYZ.BasisY * distance / 2);
                uRebarLocation = uRebarLocation.Add(-XYZ.BasisZ * sloopDistance.MmToFeet());
                uRebarLocation = uRebarLocation.Add(XYZ.BasisX * distanceX);
                FamilyInstance uRebarInstance = null;
                if (i == _vertical_U_Rebar_Positions.Count - 1)
                {
                    // Left and right rows pick the same Z positions because both apply the same
                    // test to the same list.
                    uRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, uRebarLocation, XYZ.BasisY, uRebarFamilySymbol);
                }
                else
                {
                    if (Math.Abs(_vertical_U_Rebar_Positions[i + 1].Z - firstLocationZ) - ruleValue.MmToFeet() > 0.0001)
                    {
                        uRebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, uRebarLocation, XYZ.BasisY, uRebarFamilySymbol);
                        firstLocationZ = _vertical_U_Rebar_Positions[i].Z;
                    }
                }

                double center = (distance + sloopDistance.MmToFeet()) / 2;
                if (uRebarInstance != null)
                {
                    uRebarInstance.LookupParameter("左侧弯钩").Set(0);
                    uRebarInstance.LookupParameter("右侧弯钩").Set(0);
                    uRebarInstance.LookupParameter("右侧高度").Set(15 * sloopDistance.MmToFeet());
                    uRebarInstance.LookupParameter("左侧高度").Set(15 * sloopDistance.MmToFeet());
                    uRebarInstance.LookupParameter("右侧长度").Set(center);
                    uRebarInstance.LookupParameter("左侧长度").Set(center);
                    uRebarInstance.LookupParameter("右侧弯曲半径").Set(bendingDiameter.MmToFeet());
                    uRebarInstance.LookupParameter("左侧弯曲半径").Set(bendingDiameter.MmToFeet());
                    uRebarInstance.LookupParameter("钢筋直径").Set(0);
                    uRebarInstance.LookupParameter("钢筋直径").Set(sloopDistance.MmToFeet());
                    uRebarInstance.LookupParameter("材质").Set(material.Id);
                    // Flipping the work plane reverses the bar. Negating the stored rotation keeps
                    // its angle the same after the flip.
                    if (uRebarInstance.CanFlipWorkPlane)
                    {
                        double rotation = uRebarInstance.get_Parameter(BuiltInParameter.STRUCTURAL_FRAME_ROTATION_PARAM).AsDouble();
                        uRebarInstance.IsWorkPlaneFlipped = !uRebarInstance.IsWorkPlaneFlipped;
                        uRebarInstance.get_Parameter(BuiltInParameter.STRUCTURAL_FRAME_ROTATION_PARAM).Set(-rotation);
                    }
                    Hook startHook = new Hook
                    {
                        Angle = 0,
                        Length = sloopDistance * 5,
                        Radius = 16
                    };
                    Hook endHook = new Hook
                    {
                        Angle = 0,
                        Length = sloopDistance * 5,
                        Radius = 16
                    };
                    //记录信息
                    URear uRebar = new URear()
                    {
                        ID = uRebarInstance.Id.IntegerValue.ToString(),
                        Diameter = sloopDistance,
                        RebarType = pcqtWall.RebarGrade,
                        Name = "填充墙U型钢筋",
                        StartHook = startHook,
                        EndHook = endHook,
                        BottomLength = 2 * center.FeetToMm(2),
                        LeftLength = 15 * sloopDistance,
                        RightLength = 15 * sloopDistance,
                        Location = uRebarLocation,
                        Normal = -XYZ.BasisX
                    };
                    pcqtWall.URears.Add(uRebar);
                }
            }
        }

        /// <summary>
        /// 放置拉筋（勾住垂直23根，勾住水平26根符合要求）
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private void CreateWallPullRebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTWall pcqtWall)
        {
            //钢筋直径
            var diameter = 6;
            //多远距离 布置一个
            var sloopDistance = 600;  //间距不大于600mm
                                      //钢筋直径
            var sloopDiameter = _pcqtDataModel.DistributionRebarDiameter;
                                                                          //最左边
            var firstSloopX = _horizontal_U_Rebar_Positions.OrderBy(a => a.X).First().X;
            //最下边
            var firstSloopZ = _vertical_U_Rebar_Positions.OrderBy(a => a.Z).First().Z;


            // Each tie point takes X and Y from a chosen vertical bar start and Z from a chosen
            // horizontal bar start.
            List<XYZ> locationList = new List<XYZ>();
            var internalValue = 0;
            // Picks columns at least 600 mm apart. For every other column (odd internalValue) the
            // tie pattern starts at the second row, so ties are staggered between columns.
            for (int i = 0; i < _horizontal_U_Rebar_Positions.Count - 1; i++)
            {
                // Columns use the next-point test of the U-bars, so with bars every 200 mm from X
                // 0 the first column is at 600 and the next at 1200. The loop stops one short, so
                // the last vertical bar is never a column.
                var dis = Math.Abs(_horizontal_U_Rebar_Positions[i + 1].X - firstSloopX) - sloopDistance.MmToFeet() > 0.0001;
                if (dis)
                {
                    //最外侧
                    XYZ horizontalLocation = _horizontal_U_Rebar_Positions[i];
                    firstSloopX = horizontalLocation.X;
                    var internalInfo = 0;
                    // Odd columns take the second horizontal row directly, without the distance
                    // test, and scan on from it.
                    if (internalValue % 2 == 1)
                    {
                        internalInfo = 1;
                        locationList.Add(new XYZ(horizontalLocation.X, horizontalLocation.Y, _vertical_U_Rebar_Positions[internalInfo].Z));
                        firstSloopZ = _vertical_U_Rebar_Positions[internalInfo].Z;
                    }
                    for (; internalInfo < _vertical_U_Rebar_Positions.Count - 1; internalInfo++)
                    {
                        var tempCount = _vertical_U_Rebar_Positions[internalInfo];
                        var sloopLocationExceptionValue = Math.Abs(_vertical_U_Rebar_Positions[internalInfo + 1].Z - firstSloopZ) - sloopDistance.MmToFeet();
                        // A row is taken only when it lies between 600 and 1200 mm beyond the last
                        // chosen row. Rows further away are skipped without moving the reference.
                        var verticalSloopLocationIsTure = sloopLocationExceptionValue > 0.0001 && sloopLocationExceptionValue < sloopDistance.MmToFeet();
                        if (verticalSloopLocationIsTure)
                        {
                            firstSloopZ = tempCount.Z;
                            // Example with rows every 200 mm from Z 0: even columns get rows at
                            // 600, 1200 and so on, odd columns at 200, 800, 1400, so ties
                            // alternate between columns. The top row is never taken because the
                            // scan stops one short.
                            locationList.Add(new XYZ(horizontalLocation.X, horizontalLocation.Y, tempCount.Z));
                        }
                    }
                    // Resets the row reference to the bottom row before the next column.
                    firstSloopZ = _vertical_U_Rebar_Positions.OrderBy(a => a.Z).First().Z;
                    internalValue++;
                }
            }
            var materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var material = materialList.Where(a => a.Name == "pullRebarMaterial").FirstOrDefault();
            if (material == null)
            {
                material = materialList.First().Duplicate("pullRebarMaterial");
                var color = new Color(205, 133, 63);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            var rebarSymbol = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // A type named 填充墙拉筋 is used, created by duplicating the first type when missing.
            var rebarSymbol7 = rebarSymbol.Where(a => a.Name == "填充墙拉筋").FirstOrDefault();
            if (rebarSymbol7 == null)
            {
                rebarSymbol7 = rebarSymbol.First().Duplicate("填充墙拉筋") as FamilySymbol;
            }
            if (!rebarSymbol7.IsActive)
            {
                rebarSymbol7.Activate();
            }
            foreach (var p in locationList)
            {

                // Spans the gap between the two bar layers plus 1.5 d on each side, so the tie
                // hooks reach around the distribution bars.
                var dictance = pcqtWall.Width.MmToFeet() - 2 * p.Y + 3 * sloopDiameter.MmToFeet();
                XYZ point1 = p;
                // The tie starts 1.5 d outside the first layer in -Y, and one diameter further
                // along in X and up in Z from the chosen crossing.
                point1 = point1.Add(-XYZ.BasisY * (3 * sloopDiameter.MmToFeet() / 2));
                point1 = point1.Add(XYZ.BasisX * sloopDiameter.MmToFeet());
                point1 = point1.Add(XYZ.BasisZ * sloopDiameter.MmToFeet());

                // Example: width 200, Y 27, d 8 gives a tie 200 - 54 + 24 = 170 mm long across the
                // wall.
                XYZ point2 = point1.Add(XYZ.BasisY * dictance);
                Line line = Line.CreateBound(point1, point2);
                XYZ center = line.CenterPoint();
                // Placed on the face passed in, which CreatePCQTWall gives as the top face,
                // centred on the line and oriented along Y across the wall.
                FamilyInstance instance1 = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, center, line.Direction, rebarSymbol7);
                // The tie diameter is fixed at 6; dividing by 2.0 gives an exact 3 mm radius.
                instance1.LookupParameter("钢筋半径").Set((diameter / 2.0).MmToFeet());
                instance1.LookupParameter("左侧长度").Set(line.Length / 2);
                instance1.LookupParameter("右侧长度").Set(line.Length / 2);
                // Each hook gets a 30 mm straight end and both hooks are switched on with 1; 倾角 is
                // set to π/4 radians, 45 degrees.
                instance1.LookupParameter("左侧弯钩直段长度").Set(30 / 304.8);
                instance1.LookupParameter("右侧弯钩直段长度").Set(30 / 304.8);
                instance1.LookupParameter("左侧弯钩").Set(1);
                instance1.LookupParameter("右侧弯钩").Set(1);
                instance1.LookupParameter("材质").Set(material.Id);
                instance1.LookupParameter("倾角").Set(Math.PI * 0.25);
                // The recorded 135-degree hooks have length 5 × 6 = 30 mm, the same as the
                // straight ends set on the instance.
                Hook startHook = new Hook
                {
                    Angle = 135,
                    Length = diameter * 5,
                    Radius = 16
                };
                Hook endHook = new Hook
                {
                    Angle = 135,
                    Length = diameter * 5,
                    Radius = 16
                };

                //记录信息
                StraightRebar pullRebar = new StraightRebar()
                {
                    Diameter = diameter,
                    ID = instance1.Id.IntegerValue.ToString(),
                    Length = line.Length.FeetToMm(2),
                    Name = "填充墙拉筋",
                    RebarType = pcqtWall.RebarGrade,
                    Center = center,
                    Normal = line.Direction,
                    StartHook = startHook,
                    EndHook = endHook
                };
                pcqtWall.StraightRebars.Add(pullRebar);
            }
        }

        #region 梁构件设置

        /// <summary>
        /// 创建柔性材料（挖槽，墙板两侧）
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="planarFace"></param>
        /// <param name="family"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private void CreateWallGroove(Document familyDoc, PlanarFace planarFace1, PlanarFace planarFace2, Family family, PCQTWall pcqtWall, List<FamilyInstance> grooveFamilyInstances)
        {
            //流槽材质记录族类型(这个两侧与墙板高度一样)
            int grooveOutWidth = 50;
            // The groove runs the height of the wall part below the beam. Example: 3000 - 500 - 20
            // + 0 = 2480 mm.
            int grooveOutHeight = pcqtWall.LevelHeight - _pcqtDataModel.BeamHeight - _pcqtDataModel.BottomOffset + _pcqtDataModel.BeamOverLevelHeight;
            int grooveDepth = 20;

            //放置柔性材料流槽型构件
            var grooveFamilySymbolList = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var grooveFamilySymbol = grooveFamilySymbolList.Where(a => a.Name == "填充墙柔性材料").FirstOrDefault();
            if (grooveFamilySymbol == null)
            {
                grooveFamilySymbol = grooveFamilySymbolList.First().Duplicate("填充墙柔性材料") as FamilySymbol;
            }
            if (!grooveFamilySymbol.IsActive)
            {
                grooveFamilySymbol.Activate();
            }
            //参照值
            XYZ normal = planarFace1.FaceNormal.CrossProduct(XYZ.BasisZ);
            // Both grooves are centred on the wall thickness at half their height above the bottom
            // offset. The left face's normal +X crossed with +Z gives -Y as the instance
            // direction; for the right face -X gives +Y.
            XYZ yzLocation = XYZ.Zero.Add(XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).Add(XYZ.BasisY * pcqtWall.Width.MmToFeet() / 2);
            yzLocation = yzLocation.Add(XYZ.BasisZ * (grooveOutHeight.MmToFeet() / 2 + _pcqtDataModel.BottomOffset.MmToFeet()));

            // This overload takes the face object, whereas CreateBeamGroove passes the face
            // reference.
            FamilyInstance grooveInstanceLeft = familyDoc.FamilyCreate.NewFamilyInstance(planarFace1, yzLocation, normal, grooveFamilySymbol);

            grooveInstanceLeft.LookupParameter("外宽").Set(grooveOutWidth.MmToFeet());
            grooveInstanceLeft.LookupParameter("外高").Set(grooveOutHeight.MmToFeet());
            grooveInstanceLeft.LookupParameter("挖深").Set(grooveDepth.MmToFeet());
            grooveInstanceLeft.LookupParameter("斜宽").Set(0);

            // The right groove is the same point moved by the wall length, hosted on the right
            // face.
            XYZ yzLocation2 = yzLocation.Add(XYZ.BasisX * pcqtWall.Length.MmToFeet());

            XYZ normal2 = planarFace2.FaceNormal.CrossProduct(XYZ.BasisZ);

            FamilyInstance grooveInstanceRight = familyDoc.FamilyCreate.NewFamilyInstance(planarFace2, yzLocation2, normal2, grooveFamilySymbol);
            grooveInstanceRight.LookupParameter("外宽").Set(grooveOutWidth.MmToFeet());
            grooveInstanceRight.LookupParameter("外高").Set(grooveOutHeight.MmToFeet());
            grooveInstanceRight.LookupParameter("挖深").Set(grooveDepth.MmToFeet());
            grooveInstanceRight.LookupParameter("斜宽").Set(0);
            // The work plane is flipped only when the instance allows it; the left groove keeps
            // its default side.
            if (grooveInstanceRight.CanFlipWorkPlane)
            {
                grooveInstanceRight.IsWorkPlaneFlipped = !grooveInstanceRight.IsWorkPlaneFlipped;
            }

            // Both instances also go into the caller's list so CreatePCQTWall can set their 明细表标高
            // level.
            grooveFamilyInstances.Add(grooveInstanceLeft);
            grooveFamilyInstances.Add(grooveInstanceRight);

            //记录流槽信息
            AntiShearGroove grooveLeft = new AntiShearGroove
            {
                ID = grooveInstanceLeft.Id.IntegerValue.ToString(),
                Name = "填充墙柔性材料",

                Location = yzLocation,
                HostfaceNormal = planarFace1.FaceNormal,
                Normal = planarFace1.FaceNormal,
                ExternalWidth = grooveOutWidth,
                ExternalHeight = grooveOutHeight,
                Depth = grooveDepth,
                SlopeWidth = 0
            };
            AntiShearGroove grooveRight = new AntiShearGroove
            {
                ID = grooveInstanceRight.Id.IntegerValue.ToString(),
                Name = "填充墙柔性材料",
                Location = yzLocation2,
                HostfaceNormal = planarFace2.FaceNormal,
                Normal = planarFace2.FaceNormal,
                ExternalWidth = grooveOutWidth,
                ExternalHeight = grooveOutHeight,
                Depth = grooveDepth,
                SlopeWidth = 0
            };
            pcqtWall.AntiShearGrooves.Add(grooveLeft);
            pcqtWall.AntiShearGrooves.Add(grooveRight);
        }

        /// <summary>
        /// 在横梁处的剪力槽
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="planarFace"></param>
        /// <param name="family"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private void CreateBeamGroove(Document familyDoc, PlanarFace planarFace1, PlanarFace planarFace2, Family family, PCQTWall pcqtWall, List<FamilyInstance> grooveFamilyInstances)
        {
            // 剪力槽信息
            int grooveOutWidth = 50;
            //剪力槽距离顶部距离
            var verticalOffset = _pcqtDataModel.BeamGrooveDistanceToBeamBottom;
            //剪力槽斜边宽度
            int grooveNarrowWidth = 10;
            int grooveDepth = 30;
            // The groove face width is the beam width less 50 mm on each side. Example: beam 300
            // gives 200.
            int structuralSectionWidth = pcqtWall.BeamWidth - 2 * grooveOutWidth;
            //可能会导致挖深负值
            double grooveOutHeight = (_pcqtDataModel.BeamHeight - (pcqtWall.LevelHeight - _pcqtDataModel.BottomOffset - pcqtWall.TotalHeight) - verticalOffset) * 0.5;

            // The height is half of what remains of the beam after the part above the wall top and
            // the offset from the beam bottom. Example: beam 500, LevelHeight 3000, BottomOffset
            // 20, TotalHeight 2900, offset 100 gives (500 - 80 - 100) × 0.5 = 160; zero or less
            // creates no grooves.
            if (grooveOutHeight <= 0)
            {
                return;
            }


            //放置流槽型构件
            var grooveFamilySymbolList = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // A type named 填充墙梁剪力槽 is used, created by duplicating the first type of the groove
            // family when missing.
            var grooveFamilySymbol = grooveFamilySymbolList.Where(a => a.Name == "填充墙梁剪力槽").FirstOrDefault();
            if (grooveFamilySymbol == null)
            {
                grooveFamilySymbol = grooveFamilySymbolList.First().Duplicate("填充墙梁剪力槽") as FamilySymbol;
            }
            if (!grooveFamilySymbol.IsActive)
            {
                grooveFamilySymbol.Activate();
            }
            //确定梁的位置
            double distance = 0;
            if (_pcqtDataModel.BeamLocaltionType == BeamLocaltionTypes.OutSide)
            {
                // Y offset from the wall centre to the beam centre, which depends on which side
                // the beam extends.
                distance = (pcqtWall.Width - pcqtWall.BeamWidth) / 2.0;
            }
            else if (_pcqtDataModel.BeamLocaltionType == BeamLocaltionTypes.InnerSide)
            {
                // Example: wall 200, beam 300 gives -50 for OutSide, +50 for InnerSide and 0 for
                // Center.
                distance = (pcqtWall.BeamWidth - pcqtWall.Width) / 2.0;
            }
            //梁的yz平面
            XYZ normal = planarFace1.FaceNormal.CrossProduct(XYZ.BasisZ);

            // Mid-wall plus that offset is the beam centre for each beam position. Example:
            // OutSide, wall 200, beam 300 gives Y 50, the middle of -100 to 200.
            XYZ yzLocation = XYZ.Zero.Add(XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).Add(XYZ.BasisY * (pcqtWall.Width / 2.0 + distance).MmToFeet());
            // Z is the beam bottom raised by the offset and half the groove height, the groove
            // centre. Example: 2500 + 100 + 80 = 2680 mm.
            yzLocation = yzLocation.Add(XYZ.BasisZ * (pcqtWall.LevelHeight - _pcqtDataModel.BeamHeight + verticalOffset + _pcqtDataModel.BeamOverLevelHeight + grooveOutHeight / 2).MmToFeet());

            FamilyInstance grooveInstanceLeft = familyDoc.FamilyCreate.NewFamilyInstance(planarFace1.Reference, yzLocation, normal, grooveFamilySymbol);


            grooveInstanceLeft.LookupParameter("外宽").Set(structuralSectionWidth.MmToFeet());
            grooveInstanceLeft.LookupParameter("外高").Set(grooveOutHeight.MmToFeet());
            grooveInstanceLeft.LookupParameter("挖深").Set(grooveDepth.MmToFeet());
            grooveInstanceLeft.LookupParameter("斜宽").Set(grooveNarrowWidth.MmToFeet());

            XYZ yzLocation2 = yzLocation.Add(XYZ.BasisX * pcqtWall.Length.MmToFeet());

            XYZ normal2 = planarFace2.FaceNormal.CrossProduct(XYZ.BasisZ);

            FamilyInstance grooveInstanceRight = familyDoc.FamilyCreate.NewFamilyInstance(planarFace2.Reference, yzLocation2, normal2, grooveFamilySymbol);
            grooveInstanceRight.LookupParameter("外宽").Set(structuralSectionWidth.MmToFeet());
            grooveInstanceRight.LookupParameter("外高").Set(grooveOutHeight.MmToFeet());
            grooveInstanceRight.LookupParameter("挖深").Set(grooveDepth.MmToFeet());
            grooveInstanceRight.LookupParameter("斜宽").Set(grooveNarrowWidth.MmToFeet());
            if (grooveInstanceRight.CanFlipWorkPlane)
            {
                grooveInstanceRight.IsWorkPlaneFlipped = !grooveInstanceRight.IsWorkPlaneFlipped;
            }

            // Both instances are also handed back for the schedule level, and Math.Ceiling rounds
            // the recorded height up to whole millimetres.
            grooveFamilyInstances.Add(grooveInstanceLeft);
            grooveFamilyInstances.Add(grooveInstanceRight);
            AntiShearGroove grooveLeft = new AntiShearGroove
            {
                ID = grooveInstanceLeft.Id.IntegerValue.ToString(),
                Name = "填充墙梁剪力槽",

                Location = yzLocation,
                HostfaceNormal = planarFace1.FaceNormal,
                Normal = planarFace1.FaceNormal,
                ExternalWidth = structuralSectionWidth,
                ExternalHeight = Convert.ToInt32(Math.Ceiling(grooveOutHeight)),
                Depth = grooveDepth,
                SlopeWidth = grooveNarrowWidth
            };
            AntiShearGroove grooveRight = new AntiShearGroove
            {
                ID = grooveInstanceRight.Id.IntegerValue.ToString(),
                Name = "填充墙梁剪力槽",
                Location = yzLocation2,
                HostfaceNormal = planarFace2.FaceNormal,
                Normal = planarFace2.FaceNormal,
                ExternalWidth = structuralSectionWidth,
                ExternalHeight = Convert.ToInt32(Math.Ceiling(grooveOutHeight)),
                Depth = grooveDepth,
                SlopeWidth = grooveNarrowWidth
            };
            pcqtWall.AntiShearGrooves.Add(grooveLeft);
            pcqtWall.AntiShearGrooves.Add(grooveRight);
        }

        /// <summary>
        /// 在横梁处的闭口箍筋
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="planarFace"></param>
        /// <param name="stirrupFamily"></param>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        private void CreateBeamStirrupBars(Document familyDoc, PlanarFace planarFace1, PlanarFace planarFace2, Family rebarFamily, Family stirrupRebarFamily, PCQTWall pcqtWall)
        {
            #region  材质

            // A material named StirrupMaterial is used, created by duplicating the first material
            // when missing.
            var materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var material = materialList.Where(a => a.Name == "StirrupMaterial").FirstOrDefault();
            if (material == null)
            {
                material = materialList.First().Duplicate("StirrupMaterial");
                var color = new Color(223, 127, 255);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            #endregion
            #region 必要参数
            //左侧偏移值
            var leftDistanceValue = 0.0;
            //梁的位置
            if (_pcqtDataModel.BeamLocaltionType == BeamLocaltionTypes.OutSide)
            {
                // This is twice the beam offset used in CreateBeamGroove; adding it to the width
                // and halving puts the stirrups on the beam centre.
                leftDistanceValue = pcqtWall.Width - pcqtWall.BeamWidth;
            }
            else if (_pcqtDataModel.BeamLocaltionType == BeamLocaltionTypes.InnerSide)
            {
                leftDistanceValue = pcqtWall.BeamWidth - pcqtWall.Width;
            }
            //箍筋弯折半径
            int angleDistance = 16;
            //左侧箍筋弯折距离
            int leftDistance = 50;
            //上部箍筋保护层厚度
            int topDistance = 8;
            //上下部箍筋搭接长度
            int halfIntersection = 2 * _pcqtDataModel.BeamHeight;
            // The lap length is 2 × beam height for grade 1 and 1.5 × otherwise, with at least 500
            // mm.
            if (pcqtWall.SeismicRating != SeismicRating.SeismicGrade1)
            {
                halfIntersection = Convert.ToInt32(1.5 * _pcqtDataModel.BeamHeight);
            }
            // Example: beam 400 at grade 1 gives 800 mm; at another grade it gives 600 mm.
            halfIntersection = Math.Max(halfIntersection, 500);
            //箍筋总长
            int maxIntersection = pcqtWall.Length - 2 * halfIntersection;
            //梁起点标高
            int location = pcqtWall.LevelHeight - _pcqtDataModel.BeamHeight + pcqtWall.ProtectiveLayerThickness + topDistance / 2 + _pcqtDataModel.BeamOverLevelHeight;
            // location is the stirrup Z: beam bottom plus cover plus half of the 8 mm bar.
            // Example: 3000 - 500 + 15 + 4 + 0 = 2519 mm.
            XYZ templocation = XYZ.Zero.Add(XYZ.BasisX * _pcqtDataModel.LeftSideLength.MmToFeet());
            XYZ templocation2 = templocation.Add(XYZ.BasisY * (pcqtWall.Width + leftDistanceValue).MmToFeet() / 2);
            XYZ templocation3 = templocation2.Add(XYZ.BasisZ * location.MmToFeet());
            //箍筋左侧距离标高线的距离，为了碰撞的
            XYZ templocation4 = templocation3.Add(XYZ.BasisX * leftDistance.MmToFeet());
            //保护层内侧宽度
            int distance = pcqtWall.BeamWidth - 2 * pcqtWall.ProtectiveLayerThickness;
            //保护层内测深度
            int distance3 = _pcqtDataModel.BeamHeight - 2 * pcqtWall.ProtectiveLayerThickness;
            // Collects every stirrup X position, starting 50 mm in from the main wall start.
            List<XYZ> locationList = new List<XYZ>();
            // Dense spacing is used at both ends over the lap length and normal spacing in
            // between. If the middle is shorter than one spacing, or both spacings are equal,
            // dense spacing is used throughout.
            if (maxIntersection > _pcqtDataModel.StirrupNotDenseSpacing && _pcqtDataModel.StirrupNotDenseSpacing != _pcqtDataModel.StirrupDenseSpacing)
            {
                //线1
                int templength = Convert.ToInt32((halfIntersection - leftDistance) / _pcqtDataModel.StirrupDenseSpacing);
                // Left dense zone. Example: lap 800, dense 100 gives (800 - 50) / 100 = 7 by
                // integer division, so 8 positions from 50 to 750 mm.
                for (int y = 0; y <= templength; y++)
                {
                    XYZ point = templocation4.Add(XYZ.BasisX * y * _pcqtDataModel.StirrupDenseSpacing.MmToFeet());
                    locationList.Add(point);
                }
                //线尾
                XYZ endPoint = locationList.Last();
                // The right dense zone mirrors it from Length - 50 back toward the middle.
                // Example: length 3000 gives 2950 down to 2250.
                XYZ tempxyz1 = templocation4.Add(XYZ.BasisX * (pcqtWall.Length - 2 * leftDistance).MmToFeet());
                for (int y = 0; y <= templength; y++)
                {
                    XYZ point = tempxyz1.Add(-XYZ.BasisX * y * _pcqtDataModel.StirrupDenseSpacing.MmToFeet());
                    locationList.Add(point);
                }
                //线2
                maxIntersection = endPoint.DistanceTo(locationList.Last()).FeetToMm(2);
                int templength2 = Convert.ToInt32(maxIntersection / _pcqtDataModel.StirrupNotDenseSpacing);
                //第二分冗余
                int value = maxIntersection % _pcqtDataModel.StirrupNotDenseSpacing;
                // With a remainder, the first middle bar goes half the remainder past the last
                // dense bar and normal steps follow. Example: bars at 800, 1000 and up to 2200,
                // leaving 50 mm to 2250.
                if (value != 0)
                {
                    endPoint = endPoint.Add(XYZ.BasisX * (value * 0.5).MmToFeet());
                    locationList.Add(endPoint);
                }
                else
                {
                    // When the gap divides exactly, one step fewer is taken so no bar lands on top
                    // of the right-hand dense bar.
                    templength2 = templength2 - 1;
                }
                for (int j = 1; j < templength2 + 1; j++)
                {
                    XYZ point = endPoint.Add(XYZ.BasisX * j * _pcqtDataModel.StirrupNotDenseSpacing.MmToFeet());
                    locationList.Add(point);
                }
            }
            else
            {
                // Uniform dense spacing over Length - 100, built in steps from the left. Example:
                // length 3000 gives half 1450; spacing 100 gives 14 rem 50, so 30 steps, the first
                // and last 50 and the rest 100, ending at 2950.
                int maxLength = pcqtWall.Length - 2 * leftDistance;
                int tempDis = maxLength / 2;
                int templength = tempDis / _pcqtDataModel.StirrupDenseSpacing;
                // A half length that does not divide leaves a remainder. It is used for the first
                // and last steps, so the bars end exactly at both ends.
                int tempvalue = tempDis % _pcqtDataModel.StirrupDenseSpacing;
                if (tempvalue != 0)
                {
                    templength = templength + 1;
                }

                int templength2 = 2 * templength;
                //线1
                locationList.Add(templocation4);
                for (int j = 0; j < templength2; j++)
                {

                    int tempvalues = _pcqtDataModel.StirrupDenseSpacing;
                    if ((j == 0 || j == templength2 - 1) && tempvalue != 0)
                    {
                        tempvalues = tempvalue;
                    }
                    XYZ point = locationList.Last().Add(XYZ.BasisX * tempvalues.MmToFeet());
                    locationList.Add(point);
                }
            }
            #endregion
            // The dialog's stirrup type picks the family: closed stirrups use the stirrup family,
            // other types use the U-bar family passed in as rebarFamily.
            if (_pcqtDataModel.BeamStirrupType == BeamStirrupTypes.Close)
            {
                var rebarSymbol = stirrupRebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
                var rebarSymbol7 = rebarSymbol.Where(a => a.Name == "梁闭口箍筋").FirstOrDefault();
                if (rebarSymbol7 == null)
                {
                    rebarSymbol7 = rebarSymbol.First().Duplicate("梁闭口箍筋") as FamilySymbol;
                }
                if (!rebarSymbol7.IsActive)
                {
                    rebarSymbol7.Activate();
                }

                // The recorded length is twice the inner width, inner depth and 80 mm together.
                // Example: beam 300×500, cover 15 gives (270 + 470 + 80) × 2 = 1640 mm.
                int hookLength = (distance + distance3 + topDistance * 10) * 2;

                foreach (XYZ p in locationList)
                {
                    // Raises the point to the middle of the section, because the closed stirrup is
                    // placed from its centre.
                    XYZ point = p.Add(XYZ.BasisZ * (distance3.MmToFeet() / 2 - topDistance.MmToFeet() / 2));
                    // Closed stirrups are hosted on the face passed as planarFace2, the right
                    // face, with +Y as direction.
                    FamilyInstance instance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace2.Reference, point, XYZ.BasisY, rebarSymbol7);

                    // topDistance, 8, is used as the bar diameter and also recorded as the corner
                    // diameter.
                    instance.LookupParameter("箍筋直径").Set(topDistance.MmToFeet());
                    instance.LookupParameter("箍筋宽度").Set(distance.MmToFeet());
                    instance.LookupParameter("箍筋高度").Set(distance3.MmToFeet());
                    instance.LookupParameter("材质").Set(material.Id);

                    //记录信息
                    HoopRebar stirrupRebar = new HoopRebar()
                    {
                        Diameter = topDistance,
                        ID = instance.Id.IntegerValue.ToString(),
                        Length = hookLength,
                        Name = "梁闭口箍筋",
                        RebarType = pcqtWall.RebarGrade,
                        Center = point,
                        Normal = XYZ.BasisZ,
                        HoopRebarWidth = distance,
                        HoopRebarHeigh = distance3,
                        HoopCornerDiameter = topDistance
                    };
                    pcqtWall.HoopRebars.Add(stirrupRebar);
                }
            }
            else
            {
                var rebarSymbol = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
                var uRebarFamilySymbol = rebarSymbol.Where(a => a.Name == "梁开口箍筋").FirstOrDefault();
                if (uRebarFamilySymbol == null)
                {
                    uRebarFamilySymbol = rebarSymbol.First().Duplicate("梁开口箍筋") as FamilySymbol;
                }
                if (!uRebarFamilySymbol.IsActive)
                {
                    uRebarFamilySymbol.Activate();
                }
                // Both hooks get a straight part of 10 × 8 = 80 mm.
                int hookDis = 10 * topDistance;
                foreach (XYZ p in locationList)
                {
                    // Open stirrups use the top face and the unraised position; each leg equals
                    // the inner depth and each half of the base half the inner width.
                    FamilyInstance instance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace1.Reference, p, XYZ.BasisY, uRebarFamilySymbol);
                    instance.LookupParameter("左侧弯钩").Set(1);
                    instance.LookupParameter("右侧弯钩").Set(1);
                    instance.LookupParameter("左侧弯钩弯曲半径").Set(angleDistance.MmToFeet());
                    instance.LookupParameter("右侧弯钩弯曲半径").Set(angleDistance.MmToFeet());
                    instance.LookupParameter("左侧弯钩直段长度").Set(hookDis.MmToFeet());
                    instance.LookupParameter("右侧弯钩直段长度").Set(hookDis.MmToFeet());
                    instance.LookupParameter("右侧高度").Set(distance3.MmToFeet());
                    instance.LookupParameter("左侧高度").Set(distance3.MmToFeet());
                    instance.LookupParameter("右侧长度").Set(distance.MmToFeet() / 2);
                    instance.LookupParameter("左侧长度").Set(distance.MmToFeet() / 2);
                    instance.LookupParameter("右侧弯曲半径").Set(angleDistance.MmToFeet());
                    instance.LookupParameter("左侧弯曲半径").Set(angleDistance.MmToFeet());
                    instance.LookupParameter("钢筋直径").Set(topDistance.MmToFeet());
                    instance.LookupParameter("材质").Set(material.Id);


                    Hook startHook = new Hook
                    {
                        Angle = 135,
                        Length = hookDis,
                        Radius = angleDistance
                    };
                    Hook endHook = new Hook
                    {
                        Angle = 135,
                        Length = hookDis,
                        Radius = angleDistance
                    };
                    //记录信息
                    URear uRebar = new URear()
                    {
                        ID = instance.Id.IntegerValue.ToString(),
                        Diameter = topDistance,
                        RebarType = pcqtWall.RebarGrade,
                        Name = "梁开口箍筋",
                        StartHook = startHook,
                        EndHook = endHook,

                        BottomLength = distance,
                        LeftLength = distance3,
                        RightLength = distance3,
                        Location = p,
                        Normal = XYZ.BasisZ
                    };
                    pcqtWall.URears.Add(uRebar);
                }
            }
        }
        #endregion
        #region 轮廓计算

        /// <summary>
        /// 创建螺纹盲孔
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="planarFace"></param>
        /// <param name="family"></param>
        /// <param name="locationList"></param>
        /// <param name="pcqtWall"></param>
        public List<FamilyInstance> CreateLuoWenMangKong(Document familyDoc, PlanarFace planarFace, Family luoWenFamily, List<XYZ> locationList, PCQTWall pcqtWall)
        {
            //孔洞距离地面的距离
            int locationDistance = 260;
            //孔洞外直径
            int kktzj = 50;
            //孔洞内直径
            int kktzj2 = 10;
            //孔洞深度
            int kkshendu = 20;
            //孔洞loc距底的距离
            int kkdidi = 40;
            //预埋件面板距墙顶部的距离
            int kkdistance = 10;
            var grooveFamilySymbolList = luoWenFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // The first type of the family is used as is, without looking it up by name or
            // duplicating it; First throws if the family has no type.
            var grooveFamilySymbol = grooveFamilySymbolList.First();
            if (!grooveFamilySymbol.IsActive)
            {
                grooveFamilySymbol.Activate();
            }
            List<FamilyInstance> familyInstances = new List<FamilyInstance>();
            foreach (XYZ p in locationList)
            {
                // The sleeves are dropped to the wall bottom, under each tie bar.
                XYZ location = new XYZ(p.X, p.Y, pcqtWall.BottomOffset.MmToFeet());
                // Hosted on the face passed in, which CreatePCQTWall gives as the outer face, with
                // that face's -XVector as the instance direction.
                FamilyInstance grooveInstance1 = familyDoc.FamilyCreate.NewFamilyInstance(planarFace, location, -planarFace.XVector, grooveFamilySymbol);
                // The host face is at Y = 0, so Y is the distance from that face.
                grooveInstance1.LookupParameter("距面").Set(location.Y);
                //记录信息
                Sleeve sleeve = new Sleeve()
                {
                    ID = grooveInstance1.Id.IntegerValue.ToString(),
                    Name = grooveInstance1.Name,
                    Location = new XYZ(location.X, location.Y, location.Z),
                    HostfaceNormal = planarFace.FaceNormal,
                    L1 = kkdidi + kkshendu / 2,
                    OuterDiameter = kktzj,
                    InnerDiameter = kktzj,
                    L3 = locationDistance - kkdistance - kktzj2 / 2,
                    Height = locationDistance,
                    D2 = kktzj
                };
                // The record uses fixed sizes: L1 = 40 + 10 = 50, L3 = 260 - 10 - 5 = 245, Height
                // 260, and 50 for the outer, inner and D2 diameters.
                pcqtWall.Sleeves.Add(sleeve);
                familyInstances.Add(grooveInstance1);
            }
            // The instances go back to CreatePCQTWall, which sets their 明细表标高 level after the
            // creation transaction commits.
            return familyInstances;
        }
        #endregion

    }
}

/*
 * Builds a precast infill wall with a window opening as a new family, fills it with reinforcement,
 * loads it into the open project and lets the user place an instance. Invoke reads the last saved
 * settings from the project, shows the dialog and hands the edited view model to CreateWallFamily,
 * all inside one transaction group so the run becomes a single undo step. CreateWallFamily saves
 * the settings back, models the concrete and bars in a fresh family document, loads the family and
 * names it. The two U-bar position lists are fields shared between the bar-creating steps of one
 * run.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Windows;

using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using solraLor.XB.DB.PC;
using solraLor.XB.App.Base;
using solraLor.XB.App.Properties;
using solraLor.XB.App.PCB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.DB;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.Views;
using System.Windows.Media.Media3D;
using System.Runtime.ConstrainedExecution;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily
{
    /// <summary>
    /// PCQT凹槽墙
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public partial class PCQTCWallCommand : BaseCommand
    {
        /// <summary>
        /// Set from the view model's settings at the start of CreateWallFamily; the geometry steps
        /// read their dimensions from it.
        /// </summary>
        private PCQTCWallModel _pcqtcDataModel;
        private PCQTCWallViewModel _pcqtcViewModel;
        /// <summary>  凹槽距左侧立柱 - 距离墙体中线 - 左侧第一根横向筋之间待生成箍筋的Z轴位置列表  </summary>
        private List<XYZ> _horizontal_U_Rebar_Positions;

        /// <summary>  墙体中线 - 距离凹槽底边250 - 竖向待生成箍筋的Z轴位置列表  </summary>
        private List<XYZ> _vertical_U_Rebar_Positions;

        /// <summary>
        /// 打开这个功能的条件
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            // The base checks run first; this command then also needs a function-control string
            // that contains "填充墙".
            if (!base.CanExecute(parameter))
            {
                return false;
            }
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("填充墙"))
            {
                return false;
            }
            // When the ribbon item carries a UIApplication, the command is only enabled while a
            // document is open; any other tag leaves it enabled.
            if (parameter.Tag is UIApplication une)
            {
                return une.ActiveUIDocument != null;
            }
            return true;
        }

        /// <summary>
        /// 执行创建PCQTCWall
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var transactionStatus = TransactionStatus.Committed;
            // Every transaction started below belongs to this group, so Assimilate merges them
            // into one undo entry. Returning early leaves the group unfinished, and the Revit API
            // rolls back an unfinished group when it is disposed.
            using (TransactionGroup group = new TransactionGroup(ActiveDocument, "PCQT填充有窗墙建模"))
            {
                try
                {
                    if (group.Start() == TransactionStatus.Started)
                    {
                        // 新建视图模型
                        _pcqtcViewModel = new PCQTCWallViewModel();

                        using (Transaction transaction = new Transaction(ActiveDocument, "读取配置"))
                        {
                            try
                            {
                                transaction.Start();
                                // Settings are stored per command under strGuid and the class
                                // name; CreateWallFamily writes them under the same key, so each
                                // run opens with the values of the previous run.
                                _pcqtcViewModel.Settings = ActiveDocument.GetData<PCQTCWallModel>(strGuid, this.GetType().Name);
                                if (_pcqtcViewModel.Settings == null)
                                {
                                    _pcqtcViewModel.Settings = new PCQTCWallModel();
                                }
                                transaction.Commit();
                            }
                            catch (Exception)
                            {
                                // A failed read is rolled back and the command carries on rather
                                // than aborting.
                                if (transaction.HasStarted())
                                {
                                    transaction.RollBack();
                                }
                            }
                        }
                        if (ActiveDocument == null)
                        {
                            message = "无法获取项目文档";
                            return Result.Failed;
                        }
                        if (ActiveDocument.IsFamilyDocument)
                        { //判断是否族文档，请确保在项目文档操作Command
                            TaskDialog.Show("示例建筑", "请在项目文档操作该命令！");
                            return Result.Failed;
                        }

                        //新建族文档
                        Document doc = commandData.Application.Application.NewFamilyDocument(Path.Combine(FamilyPath + RevitVersion, "公制常规模型.rft"));
                        if (doc == null)
                        {
                            message = "创建族文档失败！";
                            return Result.Failed;
                        }

                        // The right distance is fixed at 300 mm and the centre distance takes the
                        // rest: with WallLength 3000 and a LeftDistance of 300 the centre distance
                        // is 3000 - 300 - 300 = 2400.
                        _pcqtcViewModel.RightDistance = 300;
                        _pcqtcViewModel.CenterDistance = _pcqtcViewModel.Settings.WallLength - _pcqtcViewModel.LeftDistance - _pcqtcViewModel.RightDistance;

                        //绘制UI并将值传递给视图模型
                        PCQTCWallWindow window = new PCQTCWallWindow(_pcqtcViewModel);
                        // ShowDialog blocks until the window closes, so nothing below runs while
                        // the user is still editing.
                        window.ShowDialog();

                        //读取UI中在视图模型中设置的数据
                        PCQTCWallViewModel viewModel = window.DataContext as PCQTCWallViewModel;

                        //关闭窗口就结束命令
                        if (!window.DialogResult.Value)
                        {
                            return Result.Cancelled;
                        }

                        // All modelling, loading and placement happens here; an exception from it
                        // reaches the catch below and rolls back the whole group.
                        CreateWallFamily(doc, viewModel);

                        // Assimilate folds the committed inner transactions into a single entry
                        // named after the group.
                        transactionStatus = group.Assimilate();
                    }
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    // Rolling back the group undoes the settings transaction as well as anything
                    // changed in the project.
                    group.RollBack();
                    return Result.Failed;
                }
                // Succeeded is returned only when no exception reached the catch above; a failed
                // run rolls the group back, puts the exception text into message and returns Failed.
                return Result.Succeeded;
            }
        }

        /// <summary>
        /// 按窗口返回的视图模型保存配置、在族文档中创建有窗填充墙、载入项目并放置实例
        /// </summary>
        private void CreateWallFamily(Document doc, PCQTCWallViewModel viewModel)
        {
            //保存当前修改到项目文档，记录此次操作数据
            using (Transaction transaction = new Transaction(ActiveDocument, "读取配置"))
            {
                try
                {
                    transaction.Start();
                    // Persisting before modelling means the entered values are kept even if a
                    // later modelling step fails and the group is rolled back.
                    ActiveDocument.SetData<PCQTCWallModel>(strGuid, this.GetType().Name, viewModel.Settings);
                    transaction.Commit();
                }
                catch (Exception)
                {
                    if (transaction.HasStarted())
                    {
                        transaction.RollBack();
                    }
                }
            }
            //获取视图模型的数据
            _pcqtcDataModel = _pcqtcViewModel.Settings;
            // Both lists start empty for each run, so the Any() checks further down only see
            // positions added during this run.
            _horizontal_U_Rebar_Positions = new List<XYZ>();
            _vertical_U_Rebar_Positions = new List<XYZ>();

            #region 创建族文档
            //PCQTCWall存储类为PC族的实体，将要赋值给族类型有窗剪力墙对象，用于记录这个族的父类型，扩展数据可体现墙体参数
            PCQTCWall pcWall = new PCQTCWall
            {
                Name = _pcqtcDataModel.WallName,
                Length = _pcqtcDataModel.WallLength,
                TotalHeight = _pcqtcDataModel.TotalHeight,
                LevelHeight = _pcqtcDataModel.LevelHeight,
                Prefix = _pcqtcDataModel.Prefix,

                Width = _pcqtcDataModel.WallWidth,
                ProtectiveLayerThickness = _pcqtcDataModel.ProtectionThickness, // 保护层厚度
                ConcreteGrade = _pcqtcDataModel.ConcreteGrade, // 混凝土等级
                SeismicRating = _pcqtcDataModel.SeismicRating, // 抗震等级
                BottomOffset = _pcqtcDataModel.BottomOffset, // 底部偏移

                // 设置钢筋规格等级，改成分类控制
                RebarGrade = _pcqtcDataModel.RebarGrade, // 钢筋规格等级

                // 添加梁参数
                BeamWidth = _pcqtcDataModel.BeamWidth, // 梁宽度                           
                BeamHeight = _pcqtcDataModel.BeamHeight, // 梁高度                          
                BeamOverLevelHeight = _pcqtcDataModel.BeamOverLevelHeight, // 梁超出上面楼层高度
                LeftSideLength = _pcqtcDataModel.LeftSideLength, // 左侧剪力墙的长度  
                RightSideLength = _pcqtcDataModel.RightSideLength, // 右侧剪力墙的长度

                Profiles = new List<Line>(),
            };
            #endregion

            #region 墙体创建
            // 绘制墙体族
            var cArray = new CombinableElementArray();
            // Filled only when connection bars are requested; otherwise it stays empty and the
            // schedule-level loop below does nothing for it.
            var listTeMianMainCenter = new List<FamilyInstance>();
            // Passed to CreateBeamGroove, whose instances later get their schedule level set.
            var listWindowMainCenter = new List<FamilyInstance>();
            using (Transaction t = new Transaction(doc, "创建PCQT有窗剪力墙族"))
            {
                t.Start();

                // Each family is looked up by name in the same version folder as the template and
                // brought into the family document before any instance of it is placed.
                var Slot_RebarFamily = doc.GetFamily("剪力墙侧边凹槽", FamilyPath + RevitVersion);
                var PCRebarFamily = doc.GetFamily("PC筋族", FamilyPath + RevitVersion);
                var StirrupFamily = doc.GetFamily("楼梯箍筋", FamilyPath + RevitVersion);
                var UpDownRebarFamily = doc.GetFamily("U型钢筋族-基于面", FamilyPath + RevitVersion);
                var VerticalRebarFamily = doc.GetFamily("填充墙竖直钢筋", FamilyPath + RevitVersion);
                var RebarProfileFamily = doc.GetFamily("钢筋轮廓族", FamilyPath + RevitVersion);
                var TeMianFamily = doc.GetFamily("螺纹盲孔", FamilyPath + RevitVersion);

                // Side wall pieces are only modelled when their length is positive; a length of 0
                // adds no extrusion.
                if (_pcqtcDataModel.LeftSideLength > 0)
                {
                    CreateLeftWallExtrusion(doc, pcWall);
                }
                if (_pcqtcDataModel.RightSideLength > 0)
                {
                    CreateRightWallExtrusion(doc, pcWall);
                }

                //拉伸墙体
                var wallExtrusion = CreateMainWallExtrusion(doc, pcWall);
                var windowExtrusion = CreateWindowExtrusion(doc, pcWall);
                //切割窗体方法
                if (wallExtrusion != null)
                {
                    // Combining needs both the wall and the window extrusion, so this only happens
                    // when the wall extrusion exists.
                    cArray.Append(wallExtrusion);
                    cArray.Append(windowExtrusion);
                    doc.CombineElements(cArray);
                }

                //准备多个Face
                var faceList = PcbFloorUitils.GetFaces(wallExtrusion).ToList();

                // Faces are picked by their outward normal: faceX is the +X face, face_X the -X
                // face, and likewise for Y and Z; bars are hosted on these faces.
                var faceX = GeometryUtils.GetFace(faceList, XYZ.BasisX);
                var face_X = GeometryUtils.GetFace(faceList, -XYZ.BasisX);
                var faceY = GeometryUtils.GetFace(faceList, XYZ.BasisY);
                var face_Z = GeometryUtils.GetFace(faceList, -XYZ.BasisZ);
                var faceZ = GeometryUtils.GetFace(faceList, XYZ.BasisZ);
                var face_Y = GeometryUtils.GetFace(faceList, -XYZ.BasisY);

                //准备底线轮廓
                var windowLines = PcbFloorUitils.GetExtrusionProfiles(windowExtrusion).Cast<Line>().ToList();
                // The window profile points are used both for the height test below and for the
                // corner bars at the end.
                var windowPoints = LineUtils.GetLinePoints(windowLines);

                // 增加墙底筋
                if (windowPoints.First().Z.FeetToMm(2) > pcWall.BottomOffset)
                {
                    CreateHorizontalDistributionRebars(doc, faceZ, PCRebarFamily, pcWall);
                    CreateVerticalDistributionRebars(doc, faceY, PCRebarFamily, pcWall);
                }


                // 创建窗边箍筋
                var nStirrupCount = 8; // 箍筋生成数量，为8个
                var windowDistanceToLeft = _pcqtcDataModel.WindowDistanceToLeft; //窗体距离左侧筋的距离 
                // Wall length less the left gap and the window width: 3000 - 800 - 1200 = 1000 mm
                // to the right.
                var windowDistanceToRight = pcWall.Length - windowDistanceToLeft - _pcqtcDataModel.WindowWidth; //窗体距离右侧筋的距离 

                // The start lies past the cover and the left side wall: cover 25 plus side length
                // 200 puts it 225 mm along X.
                XYZ stirrupStartPoint = XYZ.Zero.Add(XYZ.BasisX * (pcWall.ProtectiveLayerThickness + _pcqtcDataModel.LeftSideLength).MmToFeet()); // 箍筋沿X轴先偏移左侧筋厚度
                stirrupStartPoint = stirrupStartPoint.Add(XYZ.BasisY * pcWall.Width.MmToFeet() / 2); // 箍筋沿Y轴偏移墙体厚度的中线
                // Without recorded vertical U-bar positions the stirrups start at Z = 0; otherwise
                // they start at the height of the last recorded position.
                if (_vertical_U_Rebar_Positions.Any())
                {
                    stirrupStartPoint = stirrupStartPoint.Add(XYZ.BasisZ * _vertical_U_Rebar_Positions.Last().Z);
                }
                // 左侧箍筋
                CreateWindowSideStirrupRebars(doc, StirrupFamily, faceZ, pcWall, stirrupStartPoint, nStirrupCount, windowDistanceToLeft);
                // 右侧箍筋
                var StirrupPoint = stirrupStartPoint.Add(XYZ.BasisX * (_pcqtcDataModel.WindowWidth + _pcqtcDataModel.WindowDistanceToLeft).MmToFeet()); // 箍筋沿X轴偏移窗宽及窗距左侧距离

                CreateWindowSideStirrupRebars(doc, StirrupFamily, faceZ, pcWall, StirrupPoint, nStirrupCount, windowDistanceToRight);

                // 创建窗边钢筋
                CreateWindowSideHRebars(doc, UpDownRebarFamily, PCRebarFamily, faceZ, faceX, face_X, pcWall, stirrupStartPoint, nStirrupCount, windowDistanceToLeft);
                CreateWindowSideHRebars(doc, UpDownRebarFamily, PCRebarFamily, faceZ, faceX, face_X, pcWall, StirrupPoint, nStirrupCount, windowDistanceToRight);
                CreateVerticalRebars(doc, VerticalRebarFamily, faceY, face_Y, pcWall, stirrupStartPoint, nStirrupCount, windowDistanceToLeft);
                CreateVerticalRebars(doc, VerticalRebarFamily, faceY, face_Y, pcWall, StirrupPoint, nStirrupCount, windowDistanceToRight);

                //新增钢筋连接
                if (_pcqtcDataModel.IsSetConnectRebar)
                {
                    // The connection bar positions returned here decide where the threaded blind
                    // holes go on the opposite face.
                    var lstConnectionPos = CreateConnectionRebars(doc, faceY, PCRebarFamily, pcWall);
                    listTeMianMainCenter = CreateLuoWenMangKong(doc, face_Y, TeMianFamily, lstConnectionPos, pcWall);
                }

                // 添加封边构件
                CreateBeamStirrupBars(doc, faceZ, face_X, UpDownRebarFamily, StirrupFamily, pcWall); // 梁箍筋
                // Groove instances are added to listWindowMainCenter so their schedule level can
                // be set after the modelling transaction.
                CreateBeamGroove(doc, faceX, face_X, Slot_RebarFamily, pcWall, listWindowMainCenter); // 剪力墙侧边凹槽

                //创建底部、顶部剪力墙Z轴方向加强筋
                if (_vertical_U_Rebar_Positions.Any())
                {
                    CreateWallPullRebars(doc, faceZ, PCRebarFamily, pcWall);
                    CreateHorizontal_Up_URebars(doc, faceZ, UpDownRebarFamily, pcWall);
                    CreateHorizontal_Down_URebars(doc, face_Z, UpDownRebarFamily, pcWall);
                    CreateVertical_Left_URebars(doc, faceX, UpDownRebarFamily, pcWall);
                    CreateVertical_Right_URebars(doc, face_X, UpDownRebarFamily, pcWall);
                }

                //20250212增加窗体距离到梁底部距离筋
                if (_pcqtcDataModel.WindowDistanceToBeamBottom >= 100)
                {
                    CreateBeamBottomStirrupRebars(doc, faceZ, UpDownRebarFamily, pcWall);
                    CreateBeamBottomMainRebars(doc, faceZ, PCRebarFamily, pcWall);
                }

                //20250703，创建角部钢筋
                CreateCornerReinforcementRebars(doc, RebarProfileFamily, pcWall, windowPoints);

                // Committing here makes the new instances and the template's levels available to
                // the collector and the next transaction.
                t.Commit();
            }

            // 创建完成，获取【标高】
            var collector = new FilteredElementCollector(doc);
            var lstLevel = collector.OfClass(typeof(Level)).Cast<Level>().ToList();
            // The level is found by the template's reference-level name and is assigned as the
            // schedule level of the groove and blind-hole instances.
            var level = lstLevel.Where(a => a.Name == "参照标高").FirstOrDefault();
            using (Transaction t_new = new Transaction(doc, "凹槽剪切oc墙"))
            {
                t_new.Start();

                // 凹槽实例设置明细表标高
                foreach (var itemCutOC in listWindowMainCenter)
                {
                    itemCutOC.LookupParameter("明细表标高").Set(level.Id);
                }
                //连接筋螺纹盲孔实例
                foreach (var itemTeMian in listTeMianMainCenter)
                {
                    itemTeMian.LookupParameter("明细表标高").Set(level.Id);
                }
                t_new.Commit();
            }

            #endregion

            #region 族参数赋值
            // 加载族载当前项目
            Family loadedFamily = doc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
            // 关闭族文档不保存
            doc.Close(false);
            #endregion

            #region 创建墙族实例
            using (Transaction t = new Transaction(ActiveDocument, "创建PC有窗剪力墙族实例"))
            {
                t.Start();

                // 获取族类型（根据获取到的，暂时是1个）
                var lstFamilySymbol = loadedFamily.GetFamilySymbolIds().Select(a => ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
                // Only the first type of the loaded family is named, activated and placed.
                var fs = lstFamilySymbol.First();

                // The timestamp serves as the fallback name when no wall name was entered or the
                // chosen name is rejected.
                var lstTs = DateTime.Now.ToString("yyyyMMddhhmmss");
                // 赋值父类型名称
                try
                {
                    if (!string.IsNullOrEmpty(pcWall.Name))
                    {
                        loadedFamily.Name = pcWall.Prefix + pcWall.Name;
                        fs.Name = pcWall.Prefix + pcWall.Name;
                    }
                    else
                    {
                        loadedFamily.Name = pcWall.Prefix + lstTs;
                        fs.Name = pcWall.Prefix + lstTs;
                    }
                }
                catch
                {
                    // Renaming throws when the name is already in use in the project; the user is
                    // told and the family and type fall back to prefix plus timestamp.
                    TaskDialog.Show("示例建筑", "输入的有窗填充墙族名称已存在，无法命名");
                    loadedFamily.Name = pcWall.Prefix + lstTs;
                    fs.Name = pcWall.Prefix + lstTs;
                }

                // 如果族类型没有激活，就激活
                if (!fs.IsActive)
                {
                    // A type has to be active before instances of it can be placed.
                    fs.Activate();
                }
                //在族类型里存父类型pcWall
                loadedFamily.SetData<PCQTCWall>(Resources.PCQTCWallGuid, "PCQTWallData", pcWall);
                // The transaction is committed first because interactive placement cannot start
                // while a transaction is open.
                t.Commit();

                // 在UI上放置族实例
                try
                {
                    // Pressing Escape to stop placing raises an exception; it is caught so that
                    // ending placement does not fail the command.
                    this.ActiveUIDocument.PromptForFamilyInstancePlacement(fs);
                }
                catch
                {

                }
            }
            #endregion
        }
    }
}

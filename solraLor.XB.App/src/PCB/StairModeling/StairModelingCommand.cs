/*
 * Builds a precast concrete stair in a new generic-model family document from dialog settings,
 * loads the family into the active project and lets the user place an instance. Invoke reads the
 * saved settings, shows the dialog and hands the result to CreateStair, and all project changes
 * run inside one transaction group. CreateStair saves the settings and builds the stair solid with
 * CreateStairSweep and an optional join plate. It then adds bars, grooves, holes and embedded
 * parts, recording each in a PCStair object that is stored on the loaded family. GetProfile fills
 * four of the five private fields with the underside geometry, so it must run before every other
 * builder, and CreateTopRebar2 must run before CreateRebar3. Sizes arrive in millimetres and are
 * converted to feet for the Revit API.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using solraLor.XB.License;
using solraLor.XB.App.Base;
using solraLor.XB.App.StairModeling;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;

using Autodesk.Revit.DB;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.DB;

namespace solraLor.XB.App.PCB.StairModeling
{
    /// <summary>
    /// Manual transaction mode is required because the command opens its own transaction group and
    /// transactions in both the project and the family document. The fields below carry underside
    /// geometry from GetProfile to the later builders, in feet and in profile coordinates: X runs
    /// along the stair and is negative toward the upper end, and Y is height.
    /// </summary>
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class StairModelingCommand : BaseCommand
    {
        /// <summary>
        /// X of the point where the underside line meets the bottom edge of the lower platform
        /// (profile Y = 0). It is negative, and its absolute value is the length of the lower
        /// platform's flat bottom, measured from the right end.
        /// </summary>
        private double _RightIntersectPoint;

        /// <summary>
        /// Point, in profile coordinates, where the underside line meets the bottom of the upper
        /// platform at height minus PlatformFloorThickness.
        /// </summary>
        private XYZ _LeftIntersectPoint;

        /// <summary>
        /// Underside line of the sloped slab. It is parallel to the line through the inner step
        /// corners, offset StairThickness from it, and extended 5000 mm past both ends so that
        /// platform lines can cross it within its bounds. Its Direction points down the stair,
        /// toward +X and −Y.
        /// </summary>
        private Line _StairBottomFaceLine;

        /// <summary>
        /// Unit normal of the step-corner line, Direction × Z, which points away from the slab
        /// toward the underside; offsets along its negative move into the concrete.
        /// </summary>
        private XYZ _MarkLineOffNormal;

        /// <summary>
        /// X of the upper end of the 2# bar's sloped leg, set by CreateTopRebar2. CreateRebar3
        /// reads it to decide which upper-platform distribution bars are raised.
        /// </summary>
        private double _Rebar2LeftUpPlatIntersectXPoint;
        /// <summary>
        /// Enables the ribbon button only when the base check passes and the function-control text
        /// contains the stair marker 楼梯.
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }
            if (string.IsNullOrEmpty(functionControl) || (!functionControl.Contains("楼梯")))
            {
                return false;
            }
            // When the ribbon item's Tag is not a UIApplication the button stays enabled;
            // otherwise it also needs an open UI document.
            UIApplication uiApplication = parameter.Tag as UIApplication;
            return uiApplication == null || uiApplication.ActiveUIDocument != null;
        }

        /// <summary>
        /// Reads the settings, creates the family document from the template, shows the dialog and,
        /// on OK, lets CreateStair build and place the stair. Assimilate merges all inner
        /// transactions into a single undo step. Any exception rolls the group back and reports its
        /// text through message.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            TransactionStatus transactionStatus = TransactionStatus.Uninitialized;
            using (TransactionGroup transactionGroup = new TransactionGroup(ActiveDocument, "楼梯建模"))
            {
                try
                {
                    if (transactionGroup.Start() == TransactionStatus.Started)
                    {
                        StairModelingViewModel stairModelingViewModel = new StairModelingViewModel();
                        // Reading the settings runs in a transaction of its own. A failure is
                        // caught and rolled back, so the command still goes on to the dialog.
                        using (Transaction transaction = new Transaction(ActiveDocument, "读取配置"))
                        {
                            try
                            {
                                transaction.Start();

                                // Settings are keyed by the stair-modeling GUID resource and this
                                // class's name, the same key CreateStair writes to, so the dialog
                                // reopens with the last values used in this project.
                                stairModelingViewModel.Settings = ActiveDocument.GetData<StairModelingModel>(
                                    Properties.Resources.StairModelingGuid, GetType().Name);

                                // With no stored data yet, the model's defaults are used.
                                if (stairModelingViewModel.Settings == null)
                                {
                                    stairModelingViewModel.Settings = new StairModelingModel();
                                }
                                transaction.Commit();
                            }
                            catch (System.Exception)
                            {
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
                        // A family document offers no project for the finished family to load
                        // into, so the command stops here.
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            TaskDialog.Show("Contoso", "请在项目文档操作该命令！");
                            return Result.Failed;
                        }
                        // The family is built from the generic-model template in the folder formed
                        // by FamilyPath followed by the Revit version. It stays open in memory
                        // until CreateStair loads it into the project and closes it.
                        Document familyDoc = commandData.Application.Application.NewFamilyDocument(System.IO.Path.Combine(FamilyPath + RevitVersion, "公制常规模型.rft"));
                        if (familyDoc == null)
                        {
                            message = "创建族文档失败！";
                            return Result.Failed;
                        }
                        StairModelingWindow stairModelingWindow = new StairModelingWindow(stairModelingViewModel);
                        // ShowDialog blocks until the window closes. Any DialogResult other than
                        // true returns Cancelled; the unassimilated group is then disposed by the
                        // using block, and no transaction has yet run in the family document.
                        stairModelingWindow.ShowDialog();
                        StairModelingViewModel stairModelingViewModel2 = stairModelingWindow.DataContext as StairModelingViewModel;
                        if (!stairModelingWindow.DialogResult.Value)
                        {
                            return Result.Cancelled;
                        }

                        // The settings are read back from the window's DataContext, which holds
                        // the edits made in the dialog.
                        CreateStair(stairModelingViewModel2.Settings, familyDoc);
                        // Assimilate folds the settings transactions and the instance-creation
                        // transaction into one undo entry named after the group.
                        transactionStatus = transactionGroup.Assimilate();
                    }
                }
                catch (Exception ex)
                {
                    // An exception from any step, including the family-document work, lands here;
                    // rolling back the group undoes the project changes made so far.
                    message = ex.Message;
                    transactionGroup.RollBack();
                    return Result.Failed;
                }
            }
            // Reached only when no exception was thrown. A failure returns from the catch with
            // the error text in message.
            return Result.Succeeded;
        }


        /// <summary>
        /// 窗口确定后：保存设置，在族文档中创建楼梯、钢筋、凹槽、孔洞与预埋件，载入项目并命名，存储配筋信息后放置实例
        /// </summary>
        private void CreateStair(StairModelingModel stairInfo, Document familyDoc)
        {
            // The settings are written back under the same key Invoke reads. A failure here is
            // swallowed, so modeling continues.
            using (Transaction transaction2 = new Transaction(ActiveDocument, "读取配置"))
            {
                try
                {
                    transaction2.Start();

                    //本项目保存属性
                    ActiveDocument.SetData(
                        Properties.Resources.StairModelingGuid
                        , GetType().Name
                        , stairInfo
                        );

                    transaction2.Commit();
                }
                catch (System.Exception)
                {
                    if (transaction2.HasStarted())
                    {
                        transaction2.RollBack();
                    }
                }
            }

            // PCStair gathers the data of every created element in millimetres, together with its
            // Revit element ID. GetProfile and the Create methods fill its derived values and
            // lists, and the whole object is stored on the loaded family at the end. Concrete
            // grade and seismic grade are fixed here rather than taken from the dialog.
            PCStair StairInfo = new PCStair
            {
                StairHeight = stairInfo.StairHeight,
                StairWidth = stairInfo.StairWidth,
                StairLength = stairInfo.StairLength,
                StairThickness = stairInfo.StairThickness,
                StepFloorWidth = stairInfo.StepFloorWidth,
                StepFloorNumber = stairInfo.StepFloorNumber,
                PlatformFloorThickness = stairInfo.PlatformFloorThickness,
                PlatformJoinMode = stairInfo.PlatformJoinMode,
                PlatformJoinLength = stairInfo.PlatformJoinLength,
                GrooveStyle = stairInfo.GrooveStyle,
                AntislipGroove = stairInfo.AntislipGroove,
                StepChamfer = stairInfo.StepChamfer,
                Prefix = stairInfo.Prefix,
                Name = stairInfo.StairName,
                ConcreteGrade = ConcreteGrade.C20_MPa,//混凝土等级
                SeismicRating = SeismicRating.SeismicGrade3,//抗震等级
                ProtectiveLayerThickness = stairInfo.ProtectiveLayerThickness,
                SteelBar_Num1_AT = stairInfo.SteelBar_Num1_AT,
                SteelBar_Num2_AT = stairInfo.SteelBar_Num2_AT,
                SteelBar_Num3_AT = stairInfo.SteelBar_Num3_AT,
                Profiles = new List<Line>()
            };

            // familyInstances collects the groove, hole and embedded-part instances whose schedule
            // level is set after the main family transaction.
            List<FamilyInstance> familyInstances = new List<FamilyInstance>();
            List<FamilyInstance> AntiSlideGroove = new List<FamilyInstance>();
            List<FamilyInstance> PlatCrossHoles = new List<FamilyInstance>();
            List<FamilyInstance> EmbeddedParts = new List<FamilyInstance>();
            FamilyInstance FlowGroove = null;
            Sweep sweep = null;
            Extrusion extrusion = null;

            // All family geometry is made in one transaction, and the order matters. The sweep
            // runs GetProfile, which fills the underside fields used by every later call.
            // CreateTopRebar2 sets the field read by CreateRebar3. The returned Y positions and
            // tie points feed the hoop, 4# and tie builders.
            using (Transaction transaction2 = new Transaction(familyDoc, "创建PC楼梯族"))
            {
                transaction2.Start();

                // The families are loaded into the family document by name from the
                // version-specific family folder.
                Family SteelBarFamily = FamilyTools.GetFamily(familyDoc, "PC筋族", FamilyPath + RevitVersion);
                Family PolylineSlopeFamily = FamilyTools.GetFamily(familyDoc, "stairS1", FamilyPath + RevitVersion);
                Family HoopFamily = FamilyTools.GetFamily(familyDoc, "楼梯箍筋", FamilyPath + RevitVersion);
                Family GrooveFamily = FamilyTools.GetFamily(familyDoc, "剪力墙侧边凹槽", FamilyPath + RevitVersion);
                sweep = CreateStairSweep(familyDoc, stairInfo, StairInfo);
                // The join plate needs _RightIntersectPoint and _StairBottomFaceLine, so it is
                // built after the sweep; it is null when no join length is set.
                extrusion = CreateJoinPlatExtrusion(familyDoc, stairInfo);
                // Host faces for the face-based bar instances are taken from the sweep's planar
                // faces by their normals. The builders place bars on these references and supply
                // the points in family coordinates.
                List<PlanarFace> faces = PcbFloorUitils.GetFaces(sweep).ToList();
                PlanarFace planarFace = faces.GetFace(-XYZ.BasisY);
                PlanarFace sideMinusXFace = faces.GetFace(XYZ.BasisX);
                //主筋
                List<double> Rebar1YPoints = CreateBottomRebar1(familyDoc, planarFace, PolylineSlopeFamily, stairInfo, StairInfo);
                // Besides creating the 2# bars, this call sets _Rebar2LeftUpPlatIntersectXPoint,
                // which CreateRebar3 reads next.
                List<double> Rebar2YPoints = CreateTopRebar2(familyDoc, planarFace, PolylineSlopeFamily, stairInfo, StairInfo);
                // Returns the tie points on the slope, which CreatePullRebar6 combines with the 1#
                // bar positions.
                List<XYZ> PullRebarPoints = CreateRebar3(familyDoc, sideMinusXFace, SteelBarFamily, stairInfo, StairInfo);
                //平台箍筋
                CreatePlatHoopRebar(familyDoc, planarFace, HoopFamily, stairInfo, Rebar1YPoints, StairInfo);
                //辅强筋
                CreateRebar4(familyDoc, planarFace, PolylineSlopeFamily, stairInfo, Rebar2YPoints, StairInfo);
                //拉筋
                CreatePullRebar6(familyDoc, planarFace, SteelBarFamily, stairInfo, PullRebarPoints, Rebar1YPoints, StairInfo);
                FilteredElementCollector collector4 = new FilteredElementCollector(familyDoc);
                // The ray casts in GetInsectRef need a non-template 3D view, so the template's
                // first such view is used.
                View3D view3D = collector4.OfClass(typeof(View3D)).Cast<View3D>().First(v3 => !v3.IsTemplate);
                //防滑槽
                AntiSlideGroove = CreateAntiSlideGroove(familyDoc, GrooveFamily, stairInfo, sweep, view3D, StairInfo);
                //平台定位孔
                PlatCrossHoles = CreatePlatCrossHole(familyDoc, stairInfo, sweep, view3D, StairInfo);
                //滴水槽
                FlowGroove = CreateFlowGroove(familyDoc, GrooveFamily, stairInfo, sweep, view3D, StairInfo);
                //预埋件
                EmbeddedParts = CreateEmbeddedParts(familyDoc, stairInfo, sweep, planarFace, sideMinusXFace, SteelBarFamily, view3D, StairInfo);
                // Joining the plate extrusion to the sweep merges the two into one solid; this is
                // skipped when there is no plate.
                if (extrusion != null)
                {
                    CombinableElementArray combinableElements = new CombinableElementArray();
                    combinableElements.Append(extrusion);
                    combinableElements.Append(sweep);
                    familyDoc.CombineElements(combinableElements);
                }

                transaction2.Commit();
            }


            #region 获取样板视图，凹槽标高设置
            FilteredElementCollector collector1 = new FilteredElementCollector(familyDoc);
            List<Level> lslevel = collector1.OfClass(typeof(Level)).Cast<Level>().ToList();
            // The level named 参照标高 from the template becomes the schedule level of every cut
            // instance.
            Level levelToSearch = lslevel.Where(a => a.Name == "参照标高").FirstOrDefault();//参照标高作为视图标高
            using (Transaction transaction2 = new Transaction(familyDoc, "凹槽剪切楼梯"))
            {
                transaction2.Start();
                #region 凹槽剪切楼梯
                //移动的组件
                if (AntiSlideGroove != null)
                    familyInstances.AddRange(AntiSlideGroove);
                // Anti-slip grooves are null when the option is None, and the drip groove is null
                // when its ray misses, so both are checked. The hole and embedded-part lists are
                // never null.
                if (FlowGroove != null)
                    familyInstances.Add(FlowGroove);
                familyInstances.AddRange(PlatCrossHoles);
                familyInstances.AddRange(EmbeddedParts);
                //移动的组件视图标高
                foreach (var fi in familyInstances)
                {
                    // Sets each instance's 明细表标高 parameter to the reference level's id.
                    fi.LookupParameter("明细表标高").Set(levelToSearch.Id);
                }
                #endregion
                transaction2.Commit();
            }
            #endregion

            // LoadFamily copies the finished family into the project. FamilyLoadOptions decides
            // how an existing family of the same name is handled.
            Family family = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
            // The family document is closed without saving; only the copy loaded into the project
            // remains.
            familyDoc.Close(false);

            //创建楼梯族实例
            using (Transaction transaction3 = new Transaction(ActiveDocument, "创建PC楼梯族实例"))
            {
                transaction3.Start();

                // The first type of the loaded family is the one that gets named and placed.
                List<FamilySymbol> familySymbols = family.GetFamilySymbolIds().Select(a => ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
                FamilySymbol familySymbol = familySymbols.First();
                // This timestamp is the fallback name when no stair name is given or the chosen
                // name is already taken.
                string date = DateTime.Now.ToString("yyyyMMddhhmmss");
                //命名族和族类型
                try
                {
                    // Both the family and its type get Prefix plus the stair name, or Prefix plus
                    // the timestamp when the name is empty.
                    if (!string.IsNullOrEmpty(stairInfo.StairName))
                    {
                        family.Name = stairInfo.Prefix + stairInfo.StairName;
                        familySymbol.Name = stairInfo.Prefix + stairInfo.StairName;
                    }
                    else
                    {
                        family.Name = stairInfo.Prefix + date;
                        familySymbol.Name = stairInfo.Prefix + date;
                    }
                }
                catch
                {
                    // Setting Name throws when the name is already used. The user is told, and
                    // both names fall back to Prefix plus the timestamp.
                    TaskDialog.Show("Contoso", "输入的楼梯名称已存在，无法命名");
                    family.Name = stairInfo.Prefix + date;
                    familySymbol.Name = stairInfo.Prefix + date;
                }

                // A type must be active before instances of it can be placed.
                if (!familySymbol.IsActive)
                {
                    familySymbol.Activate();
                }

                //存储配筋信息
                family.SetData(Properties.Resources.PcStairGuid, "pcStairData", StairInfo);
                // The PCStair record has been stored on the family under the PC-stair GUID before
                // this commit, so the loaded family carries all bar, groove and hole records.
                transaction3.Commit();
                try
                {
                    // Interactive placement runs after the commit. When the user ends it, the
                    // Revit API raises an exception, which is ignored so that the command still
                    // succeeds.
                    ActiveUIDocument.PromptForFamilyInstancePlacement(familySymbol); //放置族实例
                }
                catch { }
            }
        }

        /// <summary>
        /// 获取剖面轮廓
        /// </summary>
        /// <param name="pcStair"></param>
        private CurveArrArray GetProfile(StairModelingModel pcStair, PCStair StairInfo)
        {
            // Builds the closed side outline of the stair in the XY plane, in feet. The lower
            // right corner sits at the origin, X is negative toward the upper end, and Y is
            // height. Besides the outline, this method fills StairInfo's platform length, step
            // height, underside direction and intersection points, and the four underside fields.
            double length = pcStair.StairLength.MmToFeet();//楼梯长度，DY
            double height = pcStair.StairHeight.MmToFeet();//楼梯高度H
            double width = pcStair.StairWidth.MmToFeet();//楼梯宽度
            double PlatformFloorThickness = pcStair.PlatformFloorThickness.MmToFeet();//平台板厚度
            double StepFloorWidth = pcStair.StepFloorWidth.MmToFeet();//踏步板宽度，DX
            double StairThickness = pcStair.StairThickness.MmToFeet();//楼梯板厚度

            // Size of the bevel or radius cut at each nosing when a chamfer option is chosen.
            double cutSlope = 10.0.MmToFeet();//斜切尺寸
            // Extension added at both ends of the underside line, and the length of the platform
            // probe lines, so that their intersections fall inside the bounded lines.
            double eachLength = 5000.MmToFeet();//单次绘制长度

            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();

            //平台板长度
            double platformFloorLength = (pcStair.StairLength - pcStair.StepFloorWidth * pcStair.StepFloorNumber) * 0.5;
            // Each platform gets half of the length not taken by treads; StairInfo stores it
            // truncated to whole millimetres. Example: length 3000, tread 260 and 8 treads give
            // (3000 − 2080) / 2 = 460 mm.
            StairInfo.PlatformFloorLength = (int)platformFloorLength;
            double PFloorLength = platformFloorLength.MmToFeet();
            //每阶踏步面高度
            double perStepHigh = (double)(pcStair.StairHeight - pcStair.PlatformFloorThickness) / (pcStair.StepFloorNumber + 1);
            // The height above the lower platform is split into one more riser than there are
            // treads, because the upper platform adds a riser. Example: height 1500, platform 200
            // and 8 treads give 1300 / 9 ≈ 144.4 mm.
            StairInfo.StepFloorHeigh = perStepHigh;
            double perStepHeight = perStepHigh.MmToFeet();
            // A platform shorter than 100 mm gives no profile; CreateStairSweep then reports the
            // failure and returns null.
            if (PFloorLength < 100.0.MmToFeet())
            {
                return null;
            }

            //起止点坐标
            XYZ xYZ = XYZ.Zero;
            // Key outline points: zeroPlaPf and zeroPla are the bottom and top of the upper end
            // face. The next three mark the upper platform nosing and its bevel. platformPf is the
            // foot of the last riser on the lower platform, and pfLength is the top of the lower
            // end face.
            XYZ zeroPlaPf = new XYZ(-length, height - PlatformFloorThickness, 0.0);
            XYZ zeroPla = new XYZ(-length, height, 0.0);
            XYZ zeroPLaStairStepFloorThickness = new XYZ(-length + PFloorLength - cutSlope, height, 0.0);
            XYZ zeroPlaStair = new XYZ(-length + PFloorLength, height - cutSlope, 0.0);
            XYZ zeroPlaStairStepFloorHigh = new XYZ(-length + PFloorLength, height - perStepHeight, 0.0);
            XYZ platformPf = new XYZ(-PFloorLength, PlatformFloorThickness, 0.0);
            XYZ pfLength = new XYZ(0.0, PlatformFloorThickness, 0.0);
            // Line from the foot of the first riser to the foot of the last. Every inner step
            // corner lies on it, because each step moves one tread width right and one riser
            // height down.
            Line lineMugIng = Line.CreateBound(zeroPlaStairStepFloorHigh, platformPf);
            //法向量
            XYZ normal = lineMugIng.Direction.CrossProduct(XYZ.BasisZ);
            // Kept for later offsets: moving along the negative normal goes into the slab, as the
            // rebar and embedded-part placement does.
            _MarkLineOffNormal = normal;
            var l1 = -lineMugIng.Direction;
            // StairInfo stores the underside direction pointing up the stair, toward −X and +Y.
            StairInfo.BottomFaceLineDirection = l1;
            // The underside is the step-corner line moved StairThickness along the normal, so the
            // slab thickness is measured perpendicular to the slope. Both ends are extended by
            // eachLength.
            Line stuRebarLine = Line.CreateBound(zeroPlaStairStepFloorHigh + normal * StairThickness + lineMugIng.Direction * -eachLength, platformPf + normal * StairThickness + lineMugIng.Direction * eachLength);
            _StairBottomFaceLine = stuRebarLine;

            XYZ oriXyz = XYZ.Zero;
            var output = new IntersectionResultArray();
            //右边界线与楼梯底面得交点
            stuRebarLine.Intersect(Line.CreateBound(xYZ, xYZ + new XYZ(-PFloorLength - eachLength, 0, 0)), out output);
            // The underside is cut by the lower platform's bottom edge, which runs left from the
            // origin at Y = 0. The hit X becomes _RightIntersectPoint, and the point times 304.8
            // (feet to millimetres) becomes StairInfo's right bottom point.
            if (output != null)
            {
                oriXyz = output[0].XYZPoint;
                _RightIntersectPoint = oriXyz.X;
                var pb = oriXyz.Multiply(304.8);
                StairInfo.RightBottomIntersectPoint = pb;
            }
            XYZ oriXyz1 = XYZ.Zero;
            var output1 = new IntersectionResultArray();
            //左边界线与楼梯底面得交点
            stuRebarLine.Intersect(Line.CreateBound(zeroPlaPf, zeroPlaPf + new XYZ(PFloorLength + eachLength, 0, 0)), out output1);
            // Same for the upper platform's bottom edge at height − PlatformFloorThickness,
            // starting at the upper end face and running right; this gives _LeftIntersectPoint.
            if (output1 != null)
            {
                oriXyz1 = output1[0].XYZPoint;
                _LeftIntersectPoint = oriXyz1;
                var pb = oriXyz1.Multiply(304.8);
                StairInfo.LeftTopIntersectPoint = pb;
            }
            // Outline order: the lower platform underside, the sloped underside and the upper
            // platform underside, then up the upper end face, across the upper platform top and
            // down the steps, and finally back down the lower end face to the origin.
            curveArray.Append(Line.CreateBound(xYZ, oriXyz));
            curveArray.Append(Line.CreateBound(oriXyz, oriXyz1));
            curveArray.Append(Line.CreateBound(oriXyz1, zeroPlaPf));

            curveArray.Append(Line.CreateBound(zeroPlaPf, zeroPla));
            // StraightLine cuts the upper platform nosing with a 10 mm bevel, Arc rounds it with a
            // 10 mm quarter arc, and any other value leaves a square corner.
            if (pcStair.StepChamfer == StepChamferOptions.StraightLine)
            {
                curveArray.Append(Line.CreateBound(zeroPla, zeroPLaStairStepFloorThickness));
                curveArray.Append(Line.CreateBound(zeroPLaStairStepFloorThickness, zeroPlaStair));
                curveArray.Append(Line.CreateBound(zeroPlaStair, zeroPlaStairStepFloorHigh));
            }
            else if (pcStair.StepChamfer == StepChamferOptions.Arc)
            {
                curveArray.Append(Line.CreateBound(zeroPla, zeroPLaStairStepFloorThickness));
                // Quarter arc centred 10 mm below the bevel start. It is reversed so that the
                // outline runs from the tread edge down to the riser point.
                Arc arc = Arc.Create(solraLor.XB.App.ApiChange.MultiVersionApi.NewPlane(XYZ.BasisZ, (zeroPLaStairStepFloorThickness + new XYZ(0, -cutSlope, 0))), cutSlope, 0, Math.PI / 2);
                curveArray.Append(arc.CreateReversed());
                curveArray.Append(Line.CreateBound(zeroPlaStair, zeroPlaStairStepFloorHigh));
            }
            else
            {
                curveArray.Append(Line.CreateBound(zeroPla, new XYZ(-length + PFloorLength, height, 0.0)));
                curveArray.Append(Line.CreateBound(new XYZ(-length + PFloorLength, height, 0.0), zeroPlaStairStepFloorHigh));
            }
            //踏步面
            for (int i = 0; i < pcStair.StepFloorNumber; i++)
            {
                // Step i begins at the foot of its riser, i tread widths right of the upper
                // platform nosing, and its tread lies i + 1 risers below the top.
                double curStepLength = -length + PFloorLength + i * StepFloorWidth;
                double nextStepLength = curStepLength + StepFloorWidth;
                double CurStepHeight = height - (i + 1) * perStepHeight;
                double NextStepHeight = CurStepHeight - perStepHeight;
                // The last riser ends on the lower platform top, which by the riser formula lies
                // exactly one riser below the last tread.
                if (i == pcStair.StepFloorNumber - 1)
                { NextStepHeight = PlatformFloorThickness; }
                XYZ p1 = new XYZ(curStepLength, CurStepHeight, 0.0);
                XYZ p2 = new XYZ(nextStepLength - cutSlope, CurStepHeight, 0.0);
                XYZ p3 = new XYZ(nextStepLength, CurStepHeight - cutSlope, 0.0);
                XYZ p4 = new XYZ(nextStepLength, NextStepHeight, 0.0);

                if (pcStair.StepChamfer == StepChamferOptions.StraightLine)
                {
                    curveArray.Append(Line.CreateBound(p1, p2));
                    curveArray.Append(Line.CreateBound(p2, p3));
                    curveArray.Append(Line.CreateBound(p3, p4));
                }
                else if (pcStair.StepChamfer == StepChamferOptions.Arc)
                {
                    curveArray.Append(Line.CreateBound(p1, p2));
                    Arc arc = Arc.Create(solraLor.XB.App.ApiChange.MultiVersionApi.NewPlane(XYZ.BasisZ, (p2 + new XYZ(0, -cutSlope, 0))), cutSlope, 0, Math.PI / 2);
                    curveArray.Append(arc.CreateReversed());
                    curveArray.Append(Line.CreateBound(p3, p4));
                }
                else
                {
                    curveArray.Append(Line.CreateBound(p1, new XYZ(nextStepLength, CurStepHeight, 0.0)));
                    curveArray.Append(Line.CreateBound(new XYZ(nextStepLength, CurStepHeight, 0.0), p4));
                }
            }
            // Runs along the lower platform top to the right end, then down the end face, closing
            // the loop at the origin.
            curveArray.Append(Line.CreateBound(platformPf, pfLength));
            curveArray.Append(Line.CreateBound(pfLength, xYZ));
            curveArrArray.Append(curveArray);
            return curveArrArray;
        }
        /// <summary>
        /// 创建右侧连接板族
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcStair"></param>
        private Extrusion CreateJoinPlatExtrusion(Document familyDoc, StairModelingModel pcStair)
        {
            // A zero join length means no plate; CreateStair then skips the combine step.
            if (pcStair.PlatformJoinLength == 0)
                return null;

            Extrusion extrusion = null;

            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();
            var platformFloorLength = (pcStair.StairLength - pcStair.StepFloorWidth * pcStair.StepFloorNumber) * 0.5;
            var lengthTemp = platformFloorLength.MmToFeet();
            var heigh = pcStair.PlatformFloorThickness.MmToFeet();
            // The plate's side section is drawn in the XZ plane, with the sketch normal along Y.
            // p0 is the underside crossing on the bottom edge, p1 the origin and p2 the top of the
            // lower end face.
            XYZ p0 = new XYZ(_RightIntersectPoint, 0, 0);

            XYZ p1 = new XYZ(0, 0, 0);
            XYZ p2 = new XYZ(0, 0, pcStair.PlatformFloorThickness.MmToFeet());

            curveArray.Append(Line.CreateBound(p0, p1));
            curveArray.Append(Line.CreateBound(p1, p2));

            // Vertical line at the lower platform's inner edge (X = −platform length) in profile
            // coordinates. If the underside crosses it within the platform thickness, the section
            // follows the underside up to that point.
            Line l1 = Line.CreateBound(new XYZ(-lengthTemp, 0, 0), new XYZ(-lengthTemp, heigh, 0));
            var result = new IntersectionResultArray();
            l1.Intersect(_StairBottomFaceLine, out result);
            // With no crossing, the section closes as a rectangle from p0 straight up to the
            // platform top.
            if (result == null)
            {
                XYZ p3 = p0 + new XYZ(0, 0, heigh);
                curveArray.Append(Line.CreateBound(p2, p3));
                curveArray.Append(Line.CreateBound(p3, p0));
            }
            else
            {
                // The profile-plane hit (x, y) is mapped to (x, 0, y) on the XZ sketch. The
                // section then has corners at the end face, the platform's inner top edge, the
                // underside crossing and p0.
                var p3 = result[0].XYZPoint;
                XYZ p33 = new XYZ(p3.X, 0, p3.Y);
                XYZ p4 = new XYZ(-lengthTemp, 0, heigh) + XYZ.Zero;
                curveArray.Append(Line.CreateBound(p2, p4));
                curveArray.Append(Line.CreateBound(p4, p33));
                curveArray.Append(Line.CreateBound(p33, p0));
            }
            curveArrArray.Append(curveArray);
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, XYZ.BasisY, XYZ.Zero);
            // The extrusion depth passed here is replaced by the start and end values set below.
            extrusion = familyDoc.FamilyCreate.NewExtrusion(true, curveArrArray, sketchPlane, pcStair.PlatformJoinLength.MmToFeet());
            if (extrusion != null)
            {
                double v1 = -pcStair.PlatformJoinLength.MmToFeet();
                double v2 = 0.0;
                // The plate spans Y from −join length to 0 beside the Y = 0 side, or from
                // StairWidth to StairWidth + join length in Right mode.
                if (pcStair.PlatformJoinMode == PlatformJoinOptions.Right)
                {
                    v1 = pcStair.StairWidth.MmToFeet();
                    v2 = v1 + pcStair.PlatformJoinLength.MmToFeet();
                }
                extrusion.get_Parameter(BuiltInParameter.EXTRUSION_START_PARAM).Set(v1);
                extrusion.get_Parameter(BuiltInParameter.EXTRUSION_END_PARAM).Set(v2);
            }
            return extrusion;
        }
        /// <summary>
        /// 创建楼梯板族
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcStair"></param>
        private Sweep CreateStairSweep(Document familyDoc, StairModelingModel pcStair, PCStair StairInfo)
        {
            CurveArray curveArray = new CurveArray();
            // The sweep path runs across the width from Y = StairWidth to the origin, so the
            // XY-plane profile becomes a solid in which profile Y is family Z.
            curveArray.Append(Line.CreateBound(new XYZ(0, pcStair.StairWidth.MmToFeet(), 0), XYZ.Zero));

            CurveArrArray curveArrArray = GetProfile(pcStair, StairInfo);
            // GetProfile returns null when a platform is shorter than 100 mm.
            if (curveArrArray == null)
            {
                TaskDialog.Show("Contoso", "arrarr 创建失败");
                return null;
            }

            SweepProfile sweepProfile = familyDoc.Application.Create.NewCurveLoopsProfile(curveArrArray);
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, XYZ.BasisZ, XYZ.Zero);
            // Solid sweep with the profile at the start of the path and no profile angle.
            var lsd = familyDoc.FamilyCreate.NewSweep(true, curveArray, sketchPlane, sweepProfile, 0, ProfilePlaneLocation.Start);
            return lsd;
        }
        /// <summary>
        /// 创建底部main1钢筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcStair"></param>
        private List<double> CreateBottomRebar1(Document familyDoc, PlanarFace planarFace, Family rebarFamily, StairModelingModel pcStair, PCStair StairInfo)
        {
            // Places the 1# bottom bars. Each has a straight leg along the lower platform bottom
            // and a leg up the slope, parallel to the underside. The method returns their Y
            // positions, in feet, for the hoop and tie builders.
            double stairLength = pcStair.StairLength.MmToFeet();//楼梯长度，DY
            double _ProtectiveLayerThickness = pcStair.ProtectiveLayerThickness.MmToFeet();//保护层厚度
            //配筋参数
            double d = pcStair.SteelBar_Num1.MmToFeet();//钢筋直径
            double _d = d * 0.5;
            List<FamilySymbol> familySymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol = familySymbols.First();
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }

            // Axis of the sloped leg: the underside line offset by cover plus half a bar diameter.
            Line line1 = _StairBottomFaceLine.CreateOffset(_ProtectiveLayerThickness + _d, -XYZ.BasisZ) as Line;
            // Axis of the straight bottom leg, cover plus half a diameter above the lower platform
            // bottom. Its crossing with the sloped axis is the bend point.
            Line line2 = Line.CreateBound(new XYZ(-(2000).MmToFeet(), _ProtectiveLayerThickness + _d, 0), new XYZ(0, _ProtectiveLayerThickness + _d, 0));
            var result1 = new IntersectionResultArray();
            line1.Intersect(line2, out result1);
            var lt = (5.0).MmToFeet();
            double xPointY = 0;
            // lt runs from the right-end cover to the bend point; it stays 5 mm when the two lines
            // do not meet.
            if (result1 != null)
            {
                XYZ xyO = result1[0].XYZPoint;
                xPointY = xyO.X;
                var Xtemp = -_ProtectiveLayerThickness - xyO.X;
                lt = Xtemp;
            }

            // Level in mm where the sloped leg must stop: below the upper platform top by the
            // cover and the 2# and 3# bar diameters.
            var heighTemp = (pcStair.StairHeight - pcStair.ProtectiveLayerThickness - pcStair.SteelBar_Num2 - pcStair.SteelBar_Num3).MmToFeet();
            Line line3 = Line.CreateBound(new XYZ((-4000 - pcStair.StairLength).MmToFeet(), heighTemp, 0), new XYZ(0, heighTemp, 0));
            var result2 = new IntersectionResultArray();
            line1.Intersect(line3, out result2);
            // lh is the leftmost X the bar may reach: the upper end plus the cover, a hoop
            // diameter and a 3# diameter. The crossing with the stop level is used only when it
            // lies to the right of that limit.
            double lh = -stairLength + _ProtectiveLayerThickness + pcStair.SteelBar_Num7.MmToFeet() + pcStair.SteelBar_Num3.MmToFeet();
            if (result2 != null)
            {
                XYZ xyO = result2[0].XYZPoint;
                var ltem = xyO.X;
                if (ltem > lh)
                {
                    lh = ltem;
                }
            }

            // lx is the horizontal run of the sloped leg, and b is its rise, taken from the
            // underside slope −dy/dx. Example: dy/dx = −0.6 and lx = 2000 mm give b = 1200 mm.
            double lx = xPointY - lh;
            var b = -_StairBottomFaceLine.Direction.Y / (_StairBottomFaceLine.Direction.X) * lx;
            List<double> YPoints = new List<double>();
            double k2 = (_ProtectiveLayerThickness + _d);
            // Example: width 1200, cover 20, 12 mm bars at 200 spacing give 26, 226, …, 1026. The
            // next value, 1226, exceeds the edge limit of 1174, so the loop stops and 1174 is
            // added, seven bars in all.
            int currNum = pcStair.StairWidth / pcStair.SteelBar_Num1_AT + 1;
            double maxk = pcStair.StairWidth.MmToFeet() - _ProtectiveLayerThickness - _d;
            double ss = (pcStair.SteelBar_Num1_AT).MmToFeet();
            for (int j = 0; j < currNum; j++)
            {
                var b1 = k2 + (j) * ss;
                if (b1 < maxk - 0.000001) { YPoints.Add(b1); }
                else { break; }
            }
            // The far edge bar is always added; a position that falls on maxk (within rounding)
            // stops the loop, so the edge bar is not doubled.
            YPoints.Add(maxk);

            XYZ normal1 = XYZ.BasisX;
            // Recorded bar length in mm: the straight leg plus the true length of the sloped leg.
            int lIntD1 = (lt + Math.Sqrt(Math.Pow(lx, 2) + Math.Pow(b, 2))).FeetToMm(2);

            foreach (double YPoint in YPoints)
            {
                // Each instance is anchored at the right end, one cover in from the end face and
                // one cover above the bottom, and points along −YVector of the host face.
                XYZ keyRebarPoint = new XYZ(-_ProtectiveLayerThickness, YPoint, _ProtectiveLayerThickness);
                FamilyInstance familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, keyRebarPoint, -planarFace.YVector, familySymbol);
                familyInstance.LookupParameter("平直长").Set(lt);
                familyInstance.LookupParameter("d").Set(d);
                familyInstance.LookupParameter("斜水平长").Set(lx);
                familyInstance.LookupParameter("斜高").Set(b);
                var LT = new StairRebar1()
                {
                    Diameter = pcStair.SteelBar_Num1,
                    ID = familyInstance.Id.IntegerValue.ToString(),
                    Length = lIntD1,
                    Name = "楼梯1#钢筋",
                    RebarType = RebarType.Ordinary,
                    Center = keyRebarPoint,
                    Normal = normal1,
                    StartStraightLength = lt.FeetToMmFloat(),
                    SlopeHorizontalLength = lx.FeetToMmFloat(),
                    SlopeVerticalLength = b.FeetToMmFloat(),
                };
                StairInfo.Rebar1s.Add(LT);

            }
            return YPoints;
        }

        /// <summary>
        /// 创建顶部main2钢筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcStair"></param>
        private List<double> CreateTopRebar2(Document familyDoc, PlanarFace planarFace, Family rebarFamily, StairModelingModel pcStair, PCStair StairInfo)
        {
            double stairLength = pcStair.StairLength.MmToFeet();//楼梯长度，DY
            double stairHeight = pcStair.StairHeight.MmToFeet();//楼梯高度
            double platformFloorLength = 0.5 * (pcStair.StairLength - pcStair.StepFloorWidth * pcStair.StepFloorNumber).MmToFeet();//平台板长度

            double _ProtectiveLayerThickness = pcStair.ProtectiveLayerThickness.MmToFeet();//保护层厚度
            //配筋参数
            double d2 = pcStair.SteelBar_Num2.MmToFeet();//钢筋直径
            double _d2 = d2 * 0.5;
            // Offset of the 2# bar axis from the underside: the slab thickness less the cover and
            // half a bar, which puts it in the top layer under the steps.
            double _StairThickness = (pcStair.StairThickness).MmToFeet() - _ProtectiveLayerThickness - _d2;

            // Same construction as the 1# bars, but the sloped leg lies near the step side of the
            // slab and the straight-leg probe lies at that same offset above the platform bottom.
            Line line1 = _StairBottomFaceLine.CreateOffset(_StairThickness, -XYZ.BasisZ) as Line;
            Line line2 = Line.CreateBound(new XYZ((platformFloorLength - (2000).MmToFeet()), _StairThickness, 0), new XYZ(0, _StairThickness, 0));
            var result1 = new IntersectionResultArray();
            line1.Intersect(line2, out result1);
            var lt = (5.0).MmToFeet();
            double xPointY = 0;
            if (result1 != null)
            {
                XYZ xyO = result1[0].XYZPoint;
                xPointY = xyO.X;
                lt = -_ProtectiveLayerThickness - xyO.X;
            }

            // Stop level for the 2# slope: cover plus half a bar below the upper platform top.
            var heighTemp = (pcStair.StairHeight - pcStair.ProtectiveLayerThickness - pcStair.SteelBar_Num2 * 0.5).MmToFeet();
            Line line3 = Line.CreateBound(new XYZ((-4000 - pcStair.StairLength).MmToFeet(), heighTemp, 0), new XYZ(0, heighTemp, 0));
            var result2 = new IntersectionResultArray();
            line1.Intersect(line3, out result2);
            double lh = -stairLength + _ProtectiveLayerThickness + pcStair.SteelBar_Num7.MmToFeet() + pcStair.SteelBar_Num3.MmToFeet();
            if (result2 != null)
            {
                XYZ xyO = result2[0].XYZPoint;
                var ltem = xyO.X;
                if (ltem > lh)
                {
                    lh = ltem;
                }
            }
            // The upper end X is kept for CreateRebar3.
            _Rebar2LeftUpPlatIntersectXPoint = lh;

            FamilySymbol familySymbol4 = null;
            Family LtRebarEllsFamily = rebarFamily;
            // Gap between the upper-end cover and the slope's top end. When it is over 20 mm the
            // bar needs a straight leg across the upper platform, so the two-leg family stairS2
            // replaces the family passed in.
            var llTest = lh - (-stairLength + _ProtectiveLayerThickness);
            if (llTest > 20.0.MmToFeet())
            {
                LtRebarEllsFamily = FamilyTools.GetFamily(familyDoc, "stairS2", FamilyPath + RevitVersion);
            }
            List<FamilySymbol> familySymbols4 = LtRebarEllsFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            familySymbol4 = familySymbols4.First();

            if (!familySymbol4.IsActive)
            {
                familySymbol4.Activate();
            }

            double lx = xPointY - lh;
            var b = -_StairBottomFaceLine.Direction.Y / (_StairBottomFaceLine.Direction.X) * lx;

            List<double> YPoints = new List<double>();
            double k2 = _ProtectiveLayerThickness + _d2;
            int currNum = pcStair.StairWidth / pcStair.SteelBar_Num2_AT + 1;
            double maxk = pcStair.StairWidth.MmToFeet() - _ProtectiveLayerThickness - _d2;
            double ss = (pcStair.SteelBar_Num2_AT).MmToFeet();
            for (int j = 0; j < currNum; j++)
            {
                var b1 = k2 + (j) * ss;
                if (b1 < maxk) { YPoints.Add(b1); }
                else { break; }
            }
            YPoints.Add(maxk);

            // A negative gap counts as zero in the recorded length.
            double llt = (llTest > 0) ? llTest : 0;
            XYZ normal3 = XYZ.BasisX;
            int lIntD1 = (llt + lt + Math.Sqrt(Math.Pow(lx, 2) + Math.Pow(b, 2))).FeetToMm(2);
            if (llTest > 20.0.MmToFeet())
            {
                lIntD1 += llTest.FeetToMm(2);
            }

            foreach (double YPoint in YPoints)
            {
                // Two-leg bars are anchored at the upper end, one cover inside the top corner, and
                // point along +X. The start leg spans the upper platform gap, and the rise
                // includes half a bar.
                if (llTest > 20.0.MmToFeet())
                {
                    XYZ keyRebarPoint = new XYZ(-stairLength + _ProtectiveLayerThickness, YPoint, stairHeight - _ProtectiveLayerThickness);
                    FamilyInstance familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, keyRebarPoint, new XYZ(1, 0, 0), familySymbol4);

                    familyInstance.LookupParameter("起始平直长").Set(llTest);
                    familyInstance.LookupParameter("末端平直长").Set(lt);
                    familyInstance.LookupParameter("斜水平长").Set(lx);
                    familyInstance.LookupParameter("斜高").Set(b + _d2);
                    familyInstance.LookupParameter("d").Set(d2);
                    var LT = new StairRebar2()
                    {
                        Diameter = pcStair.SteelBar_Num2,
                        ID = familyInstance.Id.IntegerValue.ToString(),
                        Length = lIntD1,
                        Name = "楼梯2#钢筋",
                        RebarType = RebarType.Ordinary,
                        Center = keyRebarPoint,
                        Normal = normal3,
                        StartStraightLength = lt.FeetToMmFloat(),
                        SlopeHorizontalLength = lx.FeetToMmFloat(),
                        SlopeVerticalLength = (b + _d2).FeetToMmFloat(),
                        EndStraightLength = llTest.FeetToMmFloat(),
                    };
                    StairInfo.Rebar2s.Add(LT);
                }
                else
                {
                    // Single-leg bars are anchored at the right end like the 1# bars, but at the
                    // height of the 2# layer.
                    XYZ keyRebarPoint = new XYZ(-_ProtectiveLayerThickness, YPoint, _StairThickness - _d2);
                    FamilyInstance familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, keyRebarPoint, -planarFace.YVector, familySymbol4);
                    familyInstance.LookupParameter("平直长").Set(lt);
                    familyInstance.LookupParameter("d").Set(d2);
                    familyInstance.LookupParameter("斜水平长").Set(lx);
                    familyInstance.LookupParameter("斜高").Set(b);
                    var LT = new StairRebar2()
                    {
                        Diameter = pcStair.SteelBar_Num2,
                        ID = familyInstance.Id.IntegerValue.ToString(),
                        Length = lIntD1,
                        Name = "楼梯2#钢筋",
                        RebarType = RebarType.Ordinary,
                        Center = keyRebarPoint,
                        Normal = normal3,
                        StartStraightLength = lt.FeetToMmFloat(),
                        SlopeHorizontalLength = lx.FeetToMmFloat(),
                        SlopeVerticalLength = (b).FeetToMmFloat(),
                        EndStraightLength = 0
                    };
                    StairInfo.Rebar2s.Add(LT);
                }

            }
            // These Y positions feed CreateRebar4.
            return YPoints;
        }

        /// <summary>
        /// 创建3#分布钢筋，返回拉筋定位点
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcStair"></param>
        private List<XYZ> CreateRebar3(Document familyDoc, PlanarFace planarFace, Family rebarFamily, StairModelingModel pcStair, PCStair StairInfo)
        {
            // Creates the 3# distribution bars that run across the width. It gathers start points
            // for three groups: a grid of corner, top, bottom and end bars in the lower platform,
            // a similar set in the upper platform, and bar pairs along the slope. Each point
            // becomes a line along +Y and then a straight bar instance at the line's midpoint. The
            // method returns the slope tie positions in profile coordinates.
            double stairLength = pcStair.StairLength.MmToFeet();//楼梯长度，DY
            double stairHeight = pcStair.StairHeight.MmToFeet();//楼梯高度
            double PFloorHeight = pcStair.PlatformFloorThickness.MmToFeet();//平台板高度
            double platformFloorLength = 0.5 * (pcStair.StairLength - pcStair.StepFloorWidth * pcStair.StepFloorNumber).MmToFeet();//平台板长度
            double _ProtectiveLayerThickness = pcStair.ProtectiveLayerThickness.MmToFeet();//保护层厚度
            //配筋参数
            double d3 = pcStair.SteelBar_Num3.MmToFeet();
            double d7 = pcStair.SteelBar_Num7.MmToFeet();
            double d2 = pcStair.SteelBar_Num2.MmToFeet();
            double _d3 = d3 * 0.5;
            double _StairThickness = (pcStair.StairThickness).MmToFeet() - _ProtectiveLayerThickness - _d3;
            double rebarSpacing = pcStair.SteelBar_Num3_AT.MmToFeet();
            List<Line> rebarLines = new List<Line>();

            #region 右平台
            // Inside length, in mm, of the lower platform between the covers, from the right end
            // to the underside crossing.
            int rightPlatWidth = Math.Abs(_RightIntersectPoint.FeetToMm(2)) - pcStair.ProtectiveLayerThickness * 2;
            // The bars sit inside the hoops: a hoop diameter is subtracted at each end, plus one
            // 3# diameter for the two half-bar offsets.
            int rightRebarLength = rightPlatWidth - pcStair.SteelBar_Num7 * 2 - pcStair.SteelBar_Num3;
            // Offsets from the top and bottom faces to the 3# bar axis, clearing the 2# bars on
            // top and the 1# bars below.
            double topOffset = _ProtectiveLayerThickness + d2 + _d3;
            double bottomOffset = _ProtectiveLayerThickness + pcStair.SteelBar_Num1.MmToFeet() + _d3;
            List<XYZ> rightPoints = new List<XYZ>();
            // First corner bar, inside the hoop at the right end and just under the 2# layer of
            // the lower platform, in family coordinates.
            XYZ rightStart = new XYZ(-_ProtectiveLayerThickness - d7 - _d3, _ProtectiveLayerThickness, PFloorHeight - topOffset);
            int joinLength = pcStair.PlatformJoinLength;
            // With a Left join plate, the bars start at Y = −join length so that they also run
            // through the plate.
            if (joinLength > 0)
            {
                if (pcStair.PlatformJoinMode == PlatformJoinOptions.Left)
                {
                    rightStart = rightStart.Add(-XYZ.BasisY * joinLength.MmToFeet());
                }
            }
            // Vertical distance between the top and bottom rows. The four corner points are listed
            // first.
            double rightHeight = PFloorHeight - topOffset - bottomOffset;
            XYZ rightEnd = rightStart.Add(-XYZ.BasisX * rightRebarLength.MmToFeet());
            rightPoints.Add(rightStart);
            rightPoints.Add(rightEnd);
            rightPoints.Add(rightEnd.Add(-XYZ.BasisZ * rightHeight));
            rightPoints.Add(rightStart.Add(-XYZ.BasisZ * rightHeight));

            // Intermediate top and bottom bars are added only when the section is longer than one
            // spacing. Their X positions come from GetHorizontalRebarList between the two corner X
            // values, in mm.
            if (rightRebarLength > pcStair.SteelBar_Num3_AT)
            {
                double minX = rightEnd.X.FeetToMm(2);
                double maxX = rightStart.X.FeetToMm(2);
                List<double> xList = GetHorizontalRebarList(pcStair.SteelBar_Num3_AT, minX, maxX);
                foreach (double x in xList)
                {
                    XYZ topPoint = new XYZ(x.Mm2Feet(), rightEnd.Y, rightEnd.Z);
                    rightPoints.Add(topPoint);
                    rightPoints.Add(topPoint.Add(-XYZ.BasisZ * rightHeight));
                }
            }
            // Likewise, intermediate bars go on both end faces of the section when its bar height
            // exceeds one spacing.
            double rightHeightMm = rightHeight.FeetToMm(2);
            if (rightHeightMm > pcStair.SteelBar_Num3_AT)
            {
                double minZ = bottomOffset.FeetToMm(2);
                double maxZ = (PFloorHeight - topOffset).FeetToMm(2);
                List<double> zList = GetVerticalRebarList(pcStair.SteelBar_Num3_AT, minZ, maxZ);
                foreach (double z in zList)
                {
                    XYZ startPoint = new XYZ(rightStart.X, rightStart.Y, z.MmToFeet());
                    XYZ endPoint = new XYZ(rightEnd.X, rightEnd.Y, z.MmToFeet());
                    rightPoints.Add(startPoint);
                    rightPoints.Add(endPoint);
                }
            }
            // Lower platform bars span the width plus any join plate, less the cover at both ends.
            int rightLineLength = pcStair.StairWidth + joinLength - 2 * pcStair.ProtectiveLayerThickness;
            foreach (XYZ point in rightPoints)
            {
                rebarLines.Add(Line.CreateBound(point, point.Add(XYZ.BasisY * rightLineLength.MmToFeet())));
            }
            #endregion

            #region 左平台
            List<XYZ> leftPoints = new List<XYZ>();
            // Inside length of the upper platform: the platform length less the covers, two hoop
            // diameters and one 3# diameter.
            double leftPlatLength = platformFloorLength - _ProtectiveLayerThickness * 2 - d7 * 2 - d3;
            // Right top corner of the upper platform, first taken at the 2# layer height. Only the
            // left corner and the two bottom corners come from it here; the right top corner is
            // added later at another height.
            XYZ leftStart = new XYZ(-stairLength + platformFloorLength - _ProtectiveLayerThickness - d7 - _d3, _ProtectiveLayerThickness, stairHeight - topOffset);
            XYZ leftEnd = leftStart.Add(-XYZ.BasisX * leftPlatLength);
            leftPoints.Add(leftEnd);
            // Bar height in the upper platform section, from the top row down to the bottom row
            // inside the hoop.
            double leftHeight = PFloorHeight - topOffset - _ProtectiveLayerThickness - pcStair.SteelBar_Num7.MmToFeet() - _d3;
            leftPoints.Add(leftStart.Add(-XYZ.BasisZ * leftHeight));
            leftPoints.Add(leftEnd.Add(-XYZ.BasisZ * leftHeight));
            if (leftPlatLength.FeetToMm(2) > pcStair.SteelBar_Num3_AT)
            {
                double minX = leftEnd.X.FeetToMm(2);
                double maxX = leftStart.X.FeetToMm(2);
                List<double> xList = GetHorizontalRebarList(pcStair.SteelBar_Num3_AT, minX, maxX);
                foreach (double x in xList)
                {
                    XYZ topPoint = new XYZ(x.Mm2Feet(), leftEnd.Y, leftEnd.Z);
                    // Positions right of the 2# bar's upper end lie where the 2# bar has already
                    // turned down the slope, so the top bar is raised to sit just inside the hoop
                    // at the platform top.
                    if (x > _Rebar2LeftUpPlatIntersectXPoint.FeetToMm(2))
                    {
                        topPoint = new XYZ(x.Mm2Feet(), leftEnd.Y, stairHeight - _ProtectiveLayerThickness - pcStair.SteelBar_Num7.MmToFeet() - _d3);
                    }
                    leftPoints.Add(topPoint);
                    // Matching bottom bar, just above the hoop inside the upper platform bottom.
                    leftPoints.Add(new XYZ(topPoint.X, topPoint.Y, stairHeight - PFloorHeight + _ProtectiveLayerThickness + pcStair.SteelBar_Num7.MmToFeet() + _d3));
                }
            }
            if (rightHeightMm > pcStair.SteelBar_Num3_AT)
            {
                double minZ = (stairHeight - PFloorHeight + bottomOffset).FeetToMm(2);
                double maxZ = (stairHeight - topOffset).FeetToMm(2);
                List<double> zList = GetVerticalRebarList(pcStair.SteelBar_Num3_AT, minZ, maxZ);
                foreach (double z in zList)
                {
                    XYZ startPoint = new XYZ(leftStart.X, leftStart.Y, z.MmToFeet());
                    XYZ endPoint = new XYZ(leftEnd.X, leftEnd.Y, z.MmToFeet());
                    leftPoints.Add(startPoint);
                    leftPoints.Add(endPoint);
                }
            }
            // The upper right top corner bar is added at the height inside the hoop, not at the 2#
            // layer height used for leftStart above.
            leftStart = new XYZ(-stairLength + platformFloorLength - _ProtectiveLayerThickness - d7 - _d3, _ProtectiveLayerThickness, stairHeight - _ProtectiveLayerThickness - pcStair.SteelBar_Num7.MmToFeet() - _d3);
            leftPoints.Add(leftStart);
            // Upper platform and slope bars span the stair width only, less the cover at both
            // sides.
            int lineLength = pcStair.StairWidth - 2 * pcStair.ProtectiveLayerThickness;
            foreach (XYZ point in leftPoints)
            {
                rebarLines.Add(Line.CreateBound(point, point.Add(XYZ.BasisY * lineLength.MmToFeet())));
            }
            #endregion

            #region 斜板
            List<XYZ> slopePoints = new List<XYZ>();
            // Slope bars start from the lower underside crossing, moved into the slab by
            // bottomOffset. Tie positions start from the same point, moved in by the cover only.
            XYZ slopeBottomStart = new XYZ(_RightIntersectPoint, 0, 0).Add(_MarkLineOffNormal * -bottomOffset);
            XYZ pullRebarStart = new XYZ(_RightIntersectPoint, 0, 0).Add(_MarkLineOffNormal * -_ProtectiveLayerThickness);
            // Points up the slope in profile coordinates, toward −X and +Y.
            XYZ slopeDirection = -_StairBottomFaceLine.Direction;
            double maxSlopeHeight = stairHeight - PFloorHeight;
            // Distance from the bottom row to the top row, perpendicular to the slope.
            // halfThickness is the mid-depth between the two covers, where the ties are centred.
            double slopeThickness = pcStair.StairThickness.MmToFeet() - bottomOffset - topOffset;
            double halfThickness = (pcStair.StairThickness.MmToFeet() - _ProtectiveLayerThickness * 2) * 0.5;
            // Tie rows are taken every pullStep distribution bars, so their spacing is the largest
            // multiple of the bar spacing not over 600 mm, or one spacing when the spacing is
            // larger. Example: 200 mm spacing gives pullStep 3, rows at i = 1, 4, 7 …, 600 mm apart.
            int pullStep = Math.Max(1, 600 / pcStair.SteelBar_Num3_AT);
            int pullSpacing = pullStep * pcStair.SteelBar_Num3_AT;
            StairInfo.SteelBar_Num6_AT = pullSpacing;
            List<XYZ> pullRebarPoints = new List<XYZ>();
            // Bar pairs are placed one spacing apart along the slope from i = 1 until the bottom
            // point reaches the upper platform bottom; the loop also ends after 999 pairs.
            for (int i = 1; i < 1000; i++)
            {
                XYZ bottomPoint = slopeBottomStart.Add(slopeDirection * (i * rebarSpacing));
                if (bottomPoint.Y < maxSlopeHeight)
                {
                    // Profile (x, y) becomes family (x, cover, y), so every slope bar begins one
                    // cover in from the Y = 0 side.
                    slopePoints.Add(new XYZ(bottomPoint.X, _ProtectiveLayerThickness, bottomPoint.Y));
                    XYZ topPoint = bottomPoint.Add(_MarkLineOffNormal * -slopeThickness);
                    slopePoints.Add(new XYZ(topPoint.X, _ProtectiveLayerThickness, topPoint.Y));
                    // Ties go on rows i = 1, 1 + pullStep, 1 + 2·pullStep, and so on.
                    if ((i - 1) % pullStep == 0)
                    {
                        XYZ pullPoint = pullRebarStart.Add(slopeDirection * (i * rebarSpacing));
                        pullPoint = pullPoint.Add(_MarkLineOffNormal * -halfThickness);
                        pullRebarPoints.Add(pullPoint);
                    }
                }
                else
                {
                    break;
                }
            }
            foreach (XYZ point in slopePoints)
            {
                rebarLines.Add(Line.CreateBound(point, point.Add(XYZ.BasisY * lineLength.MmToFeet())));
            }
            #endregion

            List<Material> materials = new FilteredElementCollector(familyDoc)
            .OfClass(typeof(Material)).Cast<Material>().ToList();
            // A shared 3# bar material is looked up by name. Otherwise it is made by duplicating
            // the first material in the document and colouring it, and CreateEmbeddedParts then
            // finds it within the same transaction.
            Material steelRebar3mat = materials.Where(a => a.Name == "StairRebar3Material").FirstOrDefault();
            if (steelRebar3mat == null)
            {
                steelRebar3mat = materials.First().Duplicate("StairRebar3Material") as Material;
                Autodesk.Revit.DB.Color color = new Autodesk.Revit.DB.Color(127, 223, 255);
                steelRebar3mat.Color = color;
                steelRebar3mat.SurfacePatternColor = color;
                steelRebar3mat.CutPatternColor = color;
            }

            List<FamilySymbol> familySymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol = familySymbols.First();
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }
            // Each line becomes a straight bar centred at its midpoint, with equal left and right
            // lengths and no hooks.
            XYZ normal = XYZ.BasisY;
            foreach (Line line in rebarLines)
            {
                XYZ center = line.CenterPoint();
                FamilyInstance rebar = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, center, line.Direction, familySymbol);
                rebar.LookupParameter("钢筋半径").Set(_d3);
                rebar.LookupParameter("左侧长度").Set(line.Length * 0.5);
                rebar.LookupParameter("右侧长度").Set(line.Length * 0.5);
                rebar.LookupParameter("左侧弯钩").Set(0);
                rebar.LookupParameter("右侧弯钩").Set(0);
                rebar.LookupParameter("材质").Set(steelRebar3mat.Id);

                #region 钢筋弯钩数据库数据
                // The stored hook records use fixed values, independent of the bar size, while the
                // instances themselves have their hooks set to 0.
                Hook beginHook = new Hook()
                {
                    Angle = 0,
                    Length = 40,
                    Radius = 16
                };
                Hook endHook = new Hook()
                {
                    Angle = 0,
                    Length = 40,
                    Radius = 16
                };
                StraightRebar rebarData = new StraightRebar()
                {
                    Diameter = pcStair.SteelBar_Num3,
                    ID = rebar.Id.IntegerValue.ToString(),
                    Length = line.Length.FeetToMm(2),
                    Name = "楼梯3#钢筋",
                    RebarType = RebarType.Ordinary,
                    Center = center,
                    Normal = normal,
                    StartHook = beginHook,
                    EndHook = endHook
                };
                StairInfo.Rebar3s.Add(rebarData);
                #endregion
            }
            return pullRebarPoints;
        }

        /// <summary>
        /// 创建平台板箍筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcStair"></param>
        private void CreatePlatHoopRebar(Document familyDoc, PlanarFace planarFace, Family rebarFamily, StairModelingModel pcStair, List<double> Rebar1YPoints, PCStair StairInfo)
        {
            // Places a rectangular hoop in each platform beside every 1# bar, plus one extra
            // lower-platform hoop inside the join plate. The width and height of each hoop are the
            // platform section less the cover on each side, and each hoop is centred in its
            // section.
            double stairLength = pcStair.StairLength.MmToFeet();//楼梯长度，DY
            double _ProtectiveLayerThickness = pcStair.ProtectiveLayerThickness.MmToFeet();//保护层厚度
            //配筋参数
            double d7 = pcStair.SteelBar_Num7.MmToFeet();//箍筋直径
            double _d7 = d7 * 0.5;
            double PFloorHeight = pcStair.PlatformFloorThickness.MmToFeet();//平台板高度
            double PFloorLength = 0.5 * (pcStair.StairLength - pcStair.StepFloorWidth * pcStair.StepFloorNumber).MmToFeet();//平台板长度

            List<FamilySymbol> familySymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol = familySymbols.First();
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }

            // Inside length of the lower platform in mm, the same value CreateRebar3 uses.
            var k = Math.Abs(_RightIntersectPoint.FeetToMm(2)) - pcStair.ProtectiveLayerThickness * 2;

            double bzx = (k).MmToFeet(); //右侧箍筋宽度
            double bzysx = PFloorHeight - _ProtectiveLayerThickness * 2;//右侧箍筋高度
            double bzysxLeft = PFloorLength - _ProtectiveLayerThickness * 2;//左侧箍筋宽度
            double bzy1 = PFloorHeight - _ProtectiveLayerThickness * 2;//左侧箍筋高度

            // Y offset from a 1# bar axis to the hoop axis, half of each diameter, so that each
            // hoop sits alongside its bar.
            double Y1 = pcStair.SteelBar_Num1.MmToFeet() * 0.5 + _d7;
            // Section centres: the lower hoop sits between the right-end cover and the underside
            // crossing, and the upper hoop between the upper-end cover and the platform's inner
            // edge.
            double rightX = -_ProtectiveLayerThickness - k.MmToFeet() * 0.5;
            double z1 = _ProtectiveLayerThickness + bzysx * 0.5;
            double leftX = -stairLength + _ProtectiveLayerThickness + bzysxLeft * 0.5;
            double z2 = pcStair.StairHeight.MmToFeet() - _ProtectiveLayerThickness - bzy1 * 0.5;
            // The corner bar sizes differ: upper hoops use the 3# diameter, and lower ones 4 mm
            // more.
            double leftCornerDiameter = pcStair.SteelBar_Num3.MmToFeet();
            double rightCornerDiameter = (pcStair.SteelBar_Num3 + 4).MmToFeet();

            // Recorded hoop length in mm: twice (width + height + 10 hoop diameters). Example: a
            // 400 × 160 section with 8 mm hoops gives (400 + 160 + 80) × 2 = 1280.
            int failxt = (bzx + bzysx + d7 * 10).FeetToMm(2) * 2;
            int failyt = (bzy1 + bzysxLeft + d7 * 10).FeetToMm(2) * 2;

            XYZ Rebar6creatnor = XYZ.BasisX;
            for (int i = 0; i < Rebar1YPoints.Count; i++)
            {
                double Rebar1YPoint = Rebar1YPoints[i];
                // The last 1# bar lies at the far edge, so its hoops go on the inner side; the
                // sign flip happens only in the final iteration.
                if (i == Rebar1YPoints.Count - 1) { Y1 = -Y1; }
                XYZ keyRebarPoint = new XYZ(rightX, Y1 + Rebar1YPoint, z1);
                FamilyInstance familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, keyRebarPoint, new XYZ(1, 0, 0), familySymbol);
                familyInstance.LookupParameter("箍筋直径").Set(d7);
                familyInstance.LookupParameter("箍筋宽度").Set(bzx);
                familyInstance.LookupParameter("箍筋高度").Set(bzysx);
                familyInstance.LookupParameter("角筋直径").Set(rightCornerDiameter);
                var LT = new solraLor.XB.DB.Rebar.HoopRebar()
                {
                    Diameter = pcStair.SteelBar_Num7,
                    ID = familyInstance.Id.IntegerValue.ToString(),
                    Length = failxt,
                    Name = "楼梯右平台箍筋",
                    RebarType = RebarType.Ordinary,
                    Center = keyRebarPoint,
                    Normal = Rebar6creatnor,
                    HoopRebarWidth = bzx.FeetToMmFloat(),
                    HoopRebarHeigh = bzysx.FeetToMmFloat(),
                    HoopCornerDiameter = rightCornerDiameter.FeetToMm(2)
                };
                StairInfo.HoopRebars.Add(LT);

                XYZ keyRebarPoint1 = new XYZ(leftX, Y1 + Rebar1YPoint, z2);
                FamilyInstance familyInstance1 = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, keyRebarPoint1, new XYZ(1, 0, 0), familySymbol);
                familyInstance1.LookupParameter("箍筋直径").Set(d7);
                familyInstance1.LookupParameter("箍筋宽度").Set(bzysxLeft);
                familyInstance1.LookupParameter("箍筋高度").Set(bzy1);
                familyInstance1.LookupParameter("角筋直径").Set(leftCornerDiameter);
                var LT1 = new solraLor.XB.DB.Rebar.HoopRebar()
                {
                    Diameter = pcStair.SteelBar_Num7,
                    ID = familyInstance1.Id.IntegerValue.ToString(),
                    Length = failyt,
                    Name = "楼梯左平台箍筋",
                    RebarType = RebarType.Ordinary,
                    Center = keyRebarPoint1,
                    Normal = Rebar6creatnor,
                    HoopRebarWidth = bzysxLeft.FeetToMmFloat(),
                    HoopRebarHeigh = bzy1.FeetToMmFloat(),
                    HoopCornerDiameter = leftCornerDiameter.FeetToMm(2)
                };
                StairInfo.HoopRebars.Add(LT1);
            }

            //连接板位置的箍筋
            if (pcStair.PlatformJoinLength > 0)
            {
                // Join-plate hoop: cover plus half a hoop diameter inside the plate's outer face,
                // near Y = −join length for Left or Y = StairWidth + join length for Right.
                double joinPlat = -pcStair.PlatformJoinLength.MmToFeet() + _ProtectiveLayerThickness + _d7;
                if (pcStair.PlatformJoinMode == PlatformJoinOptions.Right)
                {
                    joinPlat = (pcStair.StairWidth + pcStair.PlatformJoinLength).MmToFeet() - _ProtectiveLayerThickness - _d7;
                }
                XYZ keyRebarPoint = new XYZ(rightX, joinPlat, z1);
                FamilyInstance familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, keyRebarPoint, new XYZ(1, 0, 0), familySymbol);
                familyInstance.LookupParameter("箍筋直径").Set(d7);
                familyInstance.LookupParameter("箍筋宽度").Set(bzx);
                familyInstance.LookupParameter("箍筋高度").Set(bzysx);
                familyInstance.LookupParameter("角筋直径").Set(rightCornerDiameter);
                var LT = new solraLor.XB.DB.Rebar.HoopRebar()
                {
                    Diameter = pcStair.SteelBar_Num7,
                    ID = familyInstance.Id.IntegerValue.ToString(),
                    Length = failxt,
                    Name = "楼梯右平台箍筋",
                    RebarType = RebarType.Ordinary,
                    Center = keyRebarPoint,
                    Normal = Rebar6creatnor,
                    HoopRebarWidth = bzx.FeetToMmFloat(),
                    HoopRebarHeigh = bzysx.FeetToMmFloat(),
                    HoopCornerDiameter = rightCornerDiameter.FeetToMm(2)
                };
                StairInfo.HoopRebars.Add(LT);
            }
        }

        /// <summary>
        /// 创建辅强筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcStair"></param>
        private void CreateRebar4(Document familyDoc, PlanarFace planarFace, Family rebarFamily, StairModelingModel pcStair, List<double> Rebar2YPoints, PCStair StairInfo)
        {
            // Places the 4# strengthening bars near the lower platform top, one beside each 2#
            // bar. Each has a straight leg from the right end to the underside-parallel line and a
            // sloped leg fixed at 40 bar diameters.
            double _ProtectiveLayerThickness = pcStair.ProtectiveLayerThickness.MmToFeet();//保护层厚度
            //配筋参数
            double d2 = pcStair.SteelBar_Num2.MmToFeet();//钢筋直径
            double _d2 = d2 * 0.5;
            double PFloorHeight = pcStair.PlatformFloorThickness.MmToFeet();//平台板高度
            double _StairLength = 0.5 * (pcStair.StairLength - pcStair.StepFloorWidth * pcStair.StepFloorNumber).MmToFeet();//平台板长度
            // Axis height of the straight leg: cover plus half a bar below the lower platform top.
            double lineHeight = PFloorHeight - _ProtectiveLayerThickness - _d2;

            List<FamilySymbol> familySymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol = familySymbols.First();
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }

            //参考线
            Line line1 = _StairBottomFaceLine.CreateOffset(_ProtectiveLayerThickness + pcStair.SteelBar_Num1.MmToFeet() * 0.5, -XYZ.BasisZ) as Line;

            // Horizontal line at that height. Its crossing with the 1#-layer underside line gives
            // the bend, and lValue runs from the right-end cover to that point, or stays 5 mm when
            // they miss.
            Line line2 = Line.CreateBound(new XYZ(_StairLength - (5000).MmToFeet(), lineHeight, 0), new XYZ(0, lineHeight, 0));
            var result1 = new IntersectionResultArray();
            line1.Intersect(line2, out result1);
            var lValue = (5.0).MmToFeet();
            if (result1 != null)
            {
                XYZ xyO = result1[0].XYZPoint;
                lValue = -_ProtectiveLayerThickness - xyO.X;
            }

            //斜段长度取40倍钢筋直径
            double x1 = d2 * 40 * _StairBottomFaceLine.Direction.X;
            // Components of the sloped leg, 40·d along the underside direction. Example: 10 mm
            // bars give a 400 mm leg, split into run and rise by the direction's X and −Y.
            double y1 = -_StairBottomFaceLine.Direction.Y * d2 * 40;
            // Y offset from the 2# bar: two half diameters.
            double yOffset = pcStair.SteelBar_Num2.MmToFeet() * 0.5 + _d2;
            double edgeOffset = yOffset + pcStair.SteelBar_Num7.MmToFeet();
            // With equal 1# and 2# spacing the bars would meet the hoops beside the 1# bars, so
            // the offset grows by a hoop diameter. The first and last bars always carry this extra
            // offset, pointing inward.
            if (pcStair.SteelBar_Num1_AT == pcStair.SteelBar_Num2_AT)
            {
                yOffset += pcStair.SteelBar_Num7.MmToFeet();
            }

            XYZ normal4 = XYZ.BasisX;
            int h1 = (lValue + Math.Sqrt(Math.Pow(x1, 2) + Math.Pow(y1, 2))).FeetToMm(2);
            for (int i = 0; i < Rebar2YPoints.Count; i++)
            {
                double YPoint = Rebar2YPoints[i];
                double offset = yOffset;
                if (i == 0)
                {
                    offset = edgeOffset;
                }
                else if (i == Rebar2YPoints.Count - 1)
                {
                    offset = -edgeOffset;
                }
                // Anchored at the right end, one cover and one bar below the lower platform top,
                // pointing +X.
                XYZ keyRebarPoint = new XYZ(-_ProtectiveLayerThickness, YPoint + offset, PFloorHeight - _ProtectiveLayerThickness - d2);
                FamilyInstance familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, keyRebarPoint, new XYZ(1, 0, 0), familySymbol);
                familyInstance.LookupParameter("平直长").Set(lValue);
                familyInstance.LookupParameter("d").Set(d2);
                familyInstance.LookupParameter("斜水平长").Set(x1);
                familyInstance.LookupParameter("斜高").Set(y1);
                var LT = new StairRebar1()
                {
                    Diameter = pcStair.SteelBar_Num1,
                    ID = familyInstance.Id.IntegerValue.ToString(),
                    Length = h1,
                    Name = "楼梯1#钢筋",
                    RebarType = RebarType.Ordinary,
                    Center = keyRebarPoint,
                    Normal = normal4,
                    StartStraightLength = lValue.FeetToMmFloat(),
                    SlopeHorizontalLength = x1.FeetToMmFloat(),
                    SlopeVerticalLength = y1.FeetToMmFloat(),
                };
                StairInfo.Rebar4s.Add(LT);
            }
        }

        /// <summary>
        /// 创建拉筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="planarFace"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcStair"></param>
        private void CreatePullRebar6(Document familyDoc, PlanarFace planarFace, Family rebarFamily, StairModelingModel pcStair, List<XYZ> PullRebarPoints, List<double> Rebar1YPoints, PCStair StairInfo)
        {
            // Places the 6# ties across the slab thickness on the slope. Rows come from
            // CreateRebar3's tie points and columns from every few 1# bars plus the last, and a
            // tie is laid for every row–column pair.
            double _ProtectiveLayerThickness = pcStair.ProtectiveLayerThickness.MmToFeet();//保护层厚度
            //配筋参数
            double d6 = pcStair.SteelBar_Num6.MmToFeet();//拉筋直径
            double _d6 = d6 * 0.5;
            double PFloorHeight = pcStair.PlatformFloorThickness.MmToFeet();//平台板高度
            double PFloorLength = 0.5 * (pcStair.StairLength - pcStair.StepFloorWidth * pcStair.StepFloorNumber).MmToFeet();//平台板长度
            double lineHeight = PFloorHeight - _ProtectiveLayerThickness - _d6;
            // Each tie leg is half the slab thickness inside the covers, measured across the
            // slope.
            double halfLength = (pcStair.StairThickness.MmToFeet() - _ProtectiveLayerThickness * 2) * 0.5;
            // The hook radius is half a 3# bar plus 1 mm, so the hook wraps the distribution bar;
            // the hook's straight length is 5 tie diameters.
            double hookRadius = (pcStair.SteelBar_Num3 * 0.5 + 1.0).MmToFeet();
            double hookStraightLength = 5 * d6;
            // Ties are shifted along the slope by half a tie plus half a 3# bar, so that they sit
            // beside the distribution bar rather than on it.
            double pointOffset = _d6 + pcStair.SteelBar_Num3.MmToFeet() * 0.5;

            List<FamilySymbol> familySymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // Ties use a type named 楼梯拉筋 in the bar family, duplicated from its first type when it
            // does not exist yet.
            FamilySymbol familySymbol = familySymbols.Where(a => a.Name.Equals("楼梯拉筋")).FirstOrDefault();
            if (familySymbol == null)
            {
                familySymbol = familySymbols.First().Duplicate("楼梯拉筋") as FamilySymbol;
            }
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }

            // Y offset from the 1# bar axis, half of each diameter; it is negated for the last bar
            // so that its tie stays inside the edge.
            double _d1 = pcStair.SteelBar_Num1.MmToFeet() * 0.5 + _d6;
            // Every tieStep-th main bar carries ties, giving about 600 mm spacing. Example: 200 mm
            // spacing gives tieStep = 3, i.e. bars 0, 3, 6 ….
            int tieStep = 600 / pcStair.SteelBar_Num1_AT;

            List<double> arrPointsY = new List<double>();
            // The last bar always gets ties, even when its index is not a multiple of tieStep.
            // Example: eight bars with tieStep 3 give columns at bars 0, 3, 6 and 7.
            for (int i = 0; i < Rebar1YPoints.Count; i++)
            {
                if (i < (Rebar1YPoints.Count - 1))
                {
                    if (i % tieStep == 0)
                    {
                        double tieY = Rebar1YPoints[i] + _d1;
                        arrPointsY.Add(tieY);
                    }
                }
                else if (i == (Rebar1YPoints.Count - 1))
                {
                    _d1 = -_d1;
                    double tieY = Rebar1YPoints[i] + _d1;
                    arrPointsY.Add(tieY);
                }
            }

            int lTM = (halfLength * 2).FeetToMm(2);
            // The tie facing is the slope normal, mapped from profile (x, y) to family (x, 0, y).
            XYZ facing = new XYZ(_MarkLineOffNormal.X, 0, _MarkLineOffNormal.Y);
            int hookRadiusMm = hookRadius.FeetToMm(2);
            int hookLengthMm = pcStair.SteelBar_Num6 * 5;
            foreach (double YPoint in arrPointsY)
            {
                for (int indX = 0; indX < PullRebarPoints.Count; indX++)
                {
                    XYZ keyRebarPoint = PullRebarPoints[indX].Add(_StairBottomFaceLine.Direction * -pointOffset);
                    // Profile point (x, y) becomes family point (x, column Y, y).
                    keyRebarPoint = new XYZ(keyRebarPoint.X, YPoint, keyRebarPoint.Y);

                    FamilyInstance familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, keyRebarPoint, facing, familySymbol);
                    familyInstance.LookupParameter("倾角").Set(0);
                    familyInstance.LookupParameter("钢筋半径").Set(_d6);
                    familyInstance.LookupParameter("左侧长度").Set(halfLength);
                    familyInstance.LookupParameter("右侧长度").Set(halfLength);
                    familyInstance.LookupParameter("左侧弯钩半径").Set(hookRadius);
                    familyInstance.LookupParameter("右侧弯钩半径").Set(hookRadius);
                    familyInstance.LookupParameter("左侧弯钩直段长度").Set(hookStraightLength);
                    familyInstance.LookupParameter("右侧弯钩直段长度").Set(hookStraightLength);

                    Hook beginHook = new Hook()
                    {
                        Angle = 135,
                        Length = hookLengthMm,
                        Radius = hookRadiusMm
                    };
                    Hook endHook = new Hook()
                    {
                        Angle = 135,
                        Length = hookLengthMm,
                        Radius = hookRadiusMm
                    };
                    var LT = new StraightRebar()
                    {
                        Diameter = pcStair.SteelBar_Num6,
                        ID = familyInstance.Id.IntegerValue.ToString(),
                        Length = lTM,
                        Name = "楼梯6#钢筋",
                        RebarType = RebarType.Ordinary,
                        Center = keyRebarPoint,
                        Normal = facing,
                        StartHook = beginHook,
                        EndHook = endHook
                    };
                    StairInfo.Rebar6s.Add(LT);
                }
            }
        }

        /// <summary>
        /// 创建防滑槽
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="GrooveFamily"></param>
        /// <param name="pcStair"></param>
        private List<FamilyInstance> CreateAntiSlideGroove(Document familyDoc, Family GrooveFamily, StairModelingModel pcStair, Sweep sweep, View3D view3D, PCStair StairInfo)
        {
            // Returns null for None; CreateStair checks for this.
            if (pcStair.AntislipGroove == AntislipGrooveOptions.None)
            {
                return null;
            }
            Family family = GrooveFamily;
            // Trapezoid grooves use the groove family passed in, and semicircle grooves load
            // CircleAntiSlide.
            if (pcStair.AntislipGroove == AntislipGrooveOptions.Semicircle)
            {
                family = FamilyTools.GetFamily(familyDoc, "CircleAntiSlide", FamilyPath + RevitVersion);
            }
            List<FamilySymbol> familySymbols = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol = familySymbols.First();
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }

            //防滑槽线位置
            double _StairLength = 0.5 * (pcStair.StairLength - pcStair.StepFloorWidth * pcStair.StepFloorNumber).MmToFeet();
            double _StepFloorWidth = pcStair.StepFloorWidth.MmToFeet();
            double StairWidth05 = pcStair.StairWidth.MmToFeet() * 0.5;
            double _StepFloorHigh = pcStair.StairHeight.MmToFeet();//楼梯高度
            double _RebarOffset = (45).MmToFeet();
            double getHepght = _StepFloorHigh + _RebarOffset;
            double Height2 = (10).MmToFeet();
            // Grooves run the stair width less 50 mm at each side. Trapezoid grooves are 10 mm
            // wide, 3 mm deep and have a 2 mm slope width.
            double FloorLength = StairWidth05 * 2 - (100.MmToFeet());
            double Height3 = (3).MmToFeet();
            double InclinedWidth = (2).MmToFeet();
            double grooveDistance = (30).MmToFeet();

            List<FamilyInstance> familyInstances = new List<FamilyInstance>();
            // One pass per walking surface, the treads plus the upper platform. Pass i targets 45
            // mm behind the nosing at X = −(platform length + i·tread): i = 0 is the lowest tread,
            // and i equal to the tread count is the upper platform.
            for (int i = 0; i < (pcStair.StepFloorNumber + 1); i++)
            {
                double statHeightx = -(_StairLength + i * _StepFloorWidth + _RebarOffset);

                Reference PlanarFaces2 = null;  // 防滑槽选择面
                // A ray cast down from 45 mm above the stair top, at mid-width, finds the tread
                // face; its hit point gives the groove's Z.
                GetInsectRef(familyDoc, sweep.Id, view3D, new XYZ(statHeightx, StairWidth05, getHepght), new XYZ(0, 0, -1), ref PlanarFaces2);

                if (PlanarFaces2 != null)
                {
                    XYZ hostNormal = XYZ.BasisZ;
                    XYZ grooveNormal = XYZ.BasisX;
                    if (pcStair.AntislipGroove == AntislipGrooveOptions.Trapezoid)
                    {
                        XYZ point1 = new XYZ(statHeightx, StairWidth05, PlanarFaces2.GlobalPoint.Z);
                        FamilyInstance familyInstance1 = familyDoc.FamilyCreate.NewFamilyInstance(PlanarFaces2, point1, new XYZ(1, 0, 0), familySymbol); //创建族实例
                        familyInstance1.LookupParameter("外宽").Set(Height2);
                        familyInstance1.LookupParameter("外高").Set(FloorLength);
                        familyInstance1.LookupParameter("挖深").Set(Height3);
                        familyInstance1.LookupParameter("斜宽").Set(InclinedWidth);

                        var LT = new AntiShearGroove()
                        {
                            ID = familyInstance1.Id.IntegerValue.ToString(),
                            Name = "梯形防滑槽",
                            Location = point1,
                            HostfaceNormal = hostNormal,
                            Normal = grooveNormal,
                            ExternalWidth = Height2.FeetToMm(2),
                            ExternalHeight = FloorLength.FeetToMm(2),
                            Depth = Height3.FeetToMm(2),
                            SlopeWidth = InclinedWidth.FeetToMm(2)
                        };
                        StairInfo.TrapezoidAntiSlides.Add(LT);

                        // The second groove lies 30 mm further back from the nosing.
                        XYZ point2 = new XYZ(statHeightx - grooveDistance, StairWidth05, PlanarFaces2.GlobalPoint.Z);
                        FamilyInstance familyInstance2 = familyDoc.FamilyCreate.NewFamilyInstance(PlanarFaces2, point2, new XYZ(1, 0, 0), familySymbol); //创建族实例
                        familyInstance2.LookupParameter("外宽").Set(Height2);
                        familyInstance2.LookupParameter("外高").Set(FloorLength);
                        familyInstance2.LookupParameter("挖深").Set(Height3);
                        familyInstance2.LookupParameter("斜宽").Set(InclinedWidth);

                        var LT1 = new AntiShearGroove()
                        {
                            ID = familyInstance2.Id.IntegerValue.ToString(),
                            Name = "梯形防滑槽",
                            Location = point2,
                            HostfaceNormal = hostNormal,
                            Normal = grooveNormal,
                            ExternalWidth = Height2.FeetToMm(2),
                            ExternalHeight = FloorLength.FeetToMm(2),
                            Depth = Height3.FeetToMm(2),
                            SlopeWidth = InclinedWidth.FeetToMm(2)
                        };
                        StairInfo.TrapezoidAntiSlides.Add(LT1);

                        familyInstances.Add(familyInstance1);
                        familyInstances.Add(familyInstance2);
                    }
                    else if (pcStair.AntislipGroove == AntislipGrooveOptions.Semicircle)
                    {
                        XYZ point3 = new XYZ(statHeightx, StairWidth05, PlanarFaces2.GlobalPoint.Z);
                        FamilyInstance familyInstance1011 = familyDoc.FamilyCreate.NewFamilyInstance(PlanarFaces2, point3, new XYZ(1, 0, 0), familySymbol); //创建族实例
                        familyInstance1011.LookupParameter("lenth").Set(FloorLength);
                        var LT = new ArcAntislideGroove()
                        {
                            ID = familyInstance1011.Id.IntegerValue.ToString(),
                            Name = "半圆形防滑槽",
                            Location = point3,
                            HostfaceNormal = hostNormal,
                            Normal = grooveNormal,
                            ExternalWidth = 10,
                            ExternalHeight = FloorLength.FeetToMm(2),
                        };
                        StairInfo.ArcAntiSlides.Add(LT);

                        XYZ point4 = new XYZ(statHeightx - grooveDistance, StairWidth05, PlanarFaces2.GlobalPoint.Z);
                        FamilyInstance familyInstance2 = familyDoc.FamilyCreate.NewFamilyInstance(PlanarFaces2, point4, new XYZ(1, 0, 0), familySymbol); //创建族实例
                        familyInstance2.LookupParameter("lenth").Set(FloorLength);
                        var LT2 = new ArcAntislideGroove()
                        {
                            ID = familyInstance2.Id.IntegerValue.ToString(),
                            Name = "半圆形防滑槽",
                            Location = point4,
                            HostfaceNormal = hostNormal,
                            Normal = grooveNormal,
                            ExternalWidth = 10,
                            ExternalHeight = FloorLength.FeetToMm(2),
                        };
                        StairInfo.ArcAntiSlides.Add(LT2);

                        familyInstances.Add(familyInstance1011);
                        familyInstances.Add(familyInstance2);
                    }
                }
            }

            return familyInstances;
        }

        /// <summary>
        /// 创建平台贯通孔
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcStair"></param>
        private List<FamilyInstance> CreatePlatCrossHole(Document familyDoc, StairModelingModel pcStair, Sweep sweep, View3D view3D, PCStair StairInfo)
        {
            // Places two through-holes in each platform near its outer end, with four auxiliary
            // bars per platform. Returns the hole instances; the bars are only recorded in
            // StairInfo.
            List<FamilyInstance> PlatCrossHoles = new List<FamilyInstance>();

            Family family = FamilyTools.GetFamily(familyDoc, "左圆形贯通孔", FamilyPath + RevitVersion);
            Family family2 = FamilyTools.GetFamily(familyDoc, "右圆形贯通孔", FamilyPath + RevitVersion);
            Family family1 = FamilyTools.GetFamily(familyDoc, "楼梯贯通孔辅强筋", FamilyPath + RevitVersion);
            List<FamilySymbol> familySymbols1 = family1.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol1 = familySymbols1.First();

            //右侧孔洞
            List<FamilySymbol> familySymbols2 = family2.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol2 = familySymbols2.First();
            //左侧孔洞
            List<FamilySymbol> familySymbols = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol = familySymbols.First();

            // The Rectangle style replaces both circular hole types with the square hole type, and
            // only circular holes get records in StairInfo.
            if (pcStair.GrooveStyle == GrooveStyleOptions.Rectangle)
            {
                Family rectangleFamily = FamilyTools.GetFamily(familyDoc, "方贯通孔", FamilyPath + RevitVersion);
                List<FamilySymbol> rectangleSymbols = rectangleFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
                familySymbol = familySymbol2 = rectangleSymbols.First();
            }
            if (!familySymbol1.IsActive)
            {
                familySymbol1.Activate();
            }
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }
            if (!familySymbol2.IsActive)
            {
                familySymbol2.Activate();
            }

            double d90 = (90).MmToFeet();//贯通孔距离左右端的距离
            double pLength = pcStair.StairLength.MmToFeet();
            double pWidth = pcStair.StairWidth.MmToFeet();
            double height = pcStair.StairHeight.MmToFeet();
            double h = pcStair.PlatformFloorThickness.MmToFeet();
            double x = -pLength + d90;
            // The hole offset from each side is a fifth of the width, rounded up to 10 mm.
            // Example: width 1230 gives 246, rounded to 250, while width 1200 gives exactly 240.
            int _a = pcStair.StairWidth / 5;
            int overrecCount = 10;
            int _b = (_a % overrecCount == 0) ? 0 : 1;
            int _c = (_a / overrecCount + _b) * overrecCount;
            double _d = _c.MmToFeet();//孔洞距侧边距离
            //着力点偏移尺寸
            double o1 = 90.0.MmToFeet();//着力点偏移尺寸（x方向）
            double o2 = 60.0.MmToFeet();//着力点偏移尺寸（z方向）
            double o3 = 160.0.MmToFeet();//辅强筋水平长度
            double o4 = 120.0.MmToFeet();//辅强筋竖直长度

            List<XYZ> pointsLeft = new List<XYZ>();//左侧筋着力点坐标
            // Upper platform bar points, 90 mm in from the upper end and 60 mm inside the
            // platform's bottom and top, at both hole offsets.
            pointsLeft.Add(new XYZ(-pLength + o1, _d, height - h + o2));
            pointsLeft.Add(new XYZ(-pLength + o1, _d, height - o2));
            pointsLeft.Add(new XYZ(-pLength + o1, pWidth - _d, height - h + o2));
            pointsLeft.Add(new XYZ(-pLength + o1, pWidth - _d, height - o2));

            XYZ creatNormal = XYZ.BasisZ;
            Reference PlanarFaces2 = null;
            // A downward ray 90 mm in from the upper end and from the Y = 0 side finds the upper
            // platform top.
            GetInsectRef(familyDoc, sweep.Id, view3D, new XYZ(x, d90, height + d90), new XYZ(0, 0, -1), ref PlanarFaces2);

            if (PlanarFaces2 != null)
            {
                // Each hole spans the platform thickness through totalH.
                var point2 = new XYZ(x, _c.MmToFeet(), PlanarFaces2.GlobalPoint.Z);
                FamilyInstance familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(PlanarFaces2, point2, new XYZ(1, 0, 0), familySymbol); //创建族实例
                familyInstance.LookupParameter("totalH").Set(h); //设置族实例总高度
                PlatCrossHoles.Add(familyInstance);

                var point3 = new XYZ(x, (pcStair.StairWidth - _c).MmToFeet(), PlanarFaces2.GlobalPoint.Z);
                FamilyInstance familyInstance3 = familyDoc.FamilyCreate.NewFamilyInstance(PlanarFaces2, point3, new XYZ(1, 0, 0), familySymbol);
                familyInstance3.LookupParameter("totalH").Set(h);
                PlatCrossHoles.Add(familyInstance3);

                if (pcStair.GrooveStyle == GrooveStyleOptions.Circle)
                {
                    var hole1 = new LeftCircleHole()
                    {
                        ID = familyInstance.Id.IntegerValue.ToString(),
                        Name = "左侧圆贯通孔",
                        Location = point2,
                        HostfaceNormal = creatNormal,
                        TopRadius = 45,
                        BelowRadius = 25,
                        TotalHeight = h.FeetToMm(2)
                    };
                    StairInfo.LeftCircleHoles.Add(hole1);
                    var hole2 = new LeftCircleHole()
                    {
                        ID = familyInstance3.Id.IntegerValue.ToString(),
                        Name = "左侧圆贯通孔",
                        Location = point3,
                        HostfaceNormal = creatNormal,
                        TopRadius = 45,
                        BelowRadius = 25,
                        TotalHeight = h.FeetToMm(2)
                    };
                    StairInfo.LeftCircleHoles.Add(hole2);
                }

                // Recorded bar length: twice the 160 + 120 mm legs plus 180 mm, which gives 740
                // mm.
                int rebarLength = (o3 + o4).FeetToMm(2) * 2 + 180;
                #region  左侧筋
                foreach (XYZ point in pointsLeft)
                {
                    FamilyInstance familyInstance1 = familyDoc.FamilyCreate.NewFamilyInstance(PlanarFaces2, point, new XYZ(-1, 0, 0), familySymbol1); //创建族实例
                    familyInstance1.LookupParameter("水平长度").Set(o3);
                    familyInstance1.LookupParameter("竖直长度").Set(o4);

                    //数据库数据
                    var LT = new StairProtectHoleRebar()
                    {
                        Diameter = 10,
                        ID = familyInstance1.Id.IntegerValue.ToString(),
                        Length = rebarLength,
                        Name = "贯通孔辅强筋",
                        RebarType = RebarType.Ordinary,
                        Center = point,
                        Normal = -XYZ.BasisX,
                        HoopRadius = 60,
                        Straightlength = o3.FeetToMm(2),
                        Bendlength = o4.FeetToMm(2),
                        CornerRadius = 15,
                    };
                    StairInfo.ProtectHoleRebars.Add(LT);
                }
                #endregion
            }

            #region   右侧筋
            List<XYZ> pointsRight = new List<XYZ>();//右侧筋着力点坐标
            // Lower platform bar points, 90 mm in from the right end and 60 mm inside its bottom
            // and top.
            pointsRight.Add(new XYZ(-o1, _d, o2));
            pointsRight.Add(new XYZ(-o1, _d, h - o2));
            pointsRight.Add(new XYZ(-o1, pWidth - _d, o2));
            pointsRight.Add(new XYZ(-o1, pWidth - _d, h - o2));

            double rightX = -d90;
            Reference rightReference = null;
            // The same downward ray, 90 mm from the right end, finds the lower platform top.
            GetInsectRef(familyDoc, sweep.Id, view3D, new XYZ(rightX, d90, height + d90), new XYZ(0, 0, -1), ref rightReference);
            if (rightReference != null)
            {
                XYZ point5 = new XYZ(rightX, _c.MmToFeet(), rightReference.GlobalPoint.Z);
                FamilyInstance familyInstance1 = familyDoc.FamilyCreate.NewFamilyInstance(rightReference, point5, new XYZ(1, 0, 0), familySymbol2); //创建族实例
                familyInstance1.LookupParameter("totalH").Set(h); //设置族实例总高度
                PlatCrossHoles.Add(familyInstance1);

                XYZ point6 = new XYZ(rightX, (pcStair.StairWidth - _c).MmToFeet(), rightReference.GlobalPoint.Z);
                FamilyInstance familyInstance2 = familyDoc.FamilyCreate.NewFamilyInstance(rightReference, point6, new XYZ(1, 0, 0), familySymbol2);
                familyInstance2.LookupParameter("totalH").Set(h);
                PlatCrossHoles.Add(familyInstance2);

                if (pcStair.GrooveStyle == GrooveStyleOptions.Circle)
                {
                    var hole1 = new RightCircleHole()
                    {
                        ID = familyInstance1.Id.IntegerValue.ToString(),
                        Name = "右侧圆贯通孔",
                        Location = point5,
                        HostfaceNormal = creatNormal,
                        GroutBelowRadius = 40,
                        GroutHeight = 60,
                        GroutTopRadius = 45,
                        ConnectRadius = 25,
                        TotalHeight = h.FeetToMm(2)
                    };
                    StairInfo.RightCircleHoles.Add(hole1);
                    var hole2 = new RightCircleHole()
                    {
                        ID = familyInstance2.Id.IntegerValue.ToString(),
                        Name = "右侧圆贯通孔",
                        Location = point6,
                        HostfaceNormal = creatNormal,
                        GroutBelowRadius = 40,
                        GroutHeight = 60,
                        GroutTopRadius = 45,
                        ConnectRadius = 25,
                        TotalHeight = h.FeetToMm(2)
                    };
                    StairInfo.RightCircleHoles.Add(hole2);
                }

                int rebarLength = (o3 + o4).FeetToMm(2) * 2 + 180;
                foreach (XYZ point in pointsRight)
                {
                    FamilyInstance rebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(rightReference, point, new XYZ(1, 0, 0), familySymbol1); //创建族实例
                    rebarInstance.LookupParameter("水平长度").Set(o3);
                    rebarInstance.LookupParameter("竖直长度").Set(o4);

                    //数据库数据
                    var LT = new StairProtectHoleRebar()
                    {
                        Diameter = 10,
                        ID = rebarInstance.Id.IntegerValue.ToString(),
                        Length = rebarLength,
                        Name = "贯通孔辅强筋",
                        RebarType = RebarType.Ordinary,
                        Center = point,
                        Normal = XYZ.BasisX,
                        HoopRadius = 60,
                        Straightlength = o3.FeetToMm(2),
                        Bendlength = o4.FeetToMm(2),
                        CornerRadius = 15
                    };
                    StairInfo.ProtectHoleRebars.Add(LT);
                }
            }
            #endregion

            return PlatCrossHoles;
        }

        /// <summary>
        /// 创建滴水槽
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="GrooveFamily"></param>
        /// <param name="pcStair"></param>
        private FamilyInstance CreateFlowGroove(Document familyDoc, Family GrooveFamily, StairModelingModel pcStair, Sweep sweep, View3D view3D, PCStair StairInfo)
        {
            // Places one drip groove along the sloped underside and records it in StairInfo.
            // Returns null when the ray finds no face.
            FamilyInstance familyInstance = null;

            List<FamilySymbol> familySymbols = GrooveFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol familySymbol = familySymbols.First();
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }

            // X halfway between the two underside crossings.
            double fDyMM = (_RightIntersectPoint + _LeftIntersectPoint.X) * 0.5;   //滴水槽x方向位于斜板中点
            double dDyMM = 37.5.MmToFeet();
            // The groove lies 37.5 mm from the Y = 0 side, or from the far side when a plate joins
            // on the right.
            if (pcStair.PlatformJoinLength > 0 && (pcStair.PlatformJoinMode == PlatformJoinOptions.Right))
            {
                dDyMM = (pcStair.StairWidth - 37.5).MmToFeet();
            }

            // Groove length: the underside run less 40 mm, turned into its true sloped length with
            // the underside slope. Example: a 2000 mm run gives 1960; at slope 0.6 the rise is
            // 1176 and the length about 2286 mm.
            double horizontalLength = _RightIntersectPoint - _LeftIntersectPoint.X - 40.MmToFeet();
            double verticalLength = -_StairBottomFaceLine.Direction.Y / (_StairBottomFaceLine.Direction.X) * horizontalLength;
            var _ss = Math.Sqrt(Math.Pow(horizontalLength, 2) + Math.Pow(verticalLength, 2));//滴水槽长度

            Reference PlanarFaces2 = null;
            // A ray cast up from Z = 0 hits the sloped underside.
            GetInsectRef(familyDoc, sweep.Id, view3D, new XYZ(fDyMM, dDyMM, 0), new XYZ(0, 0, 1), ref PlanarFaces2);
            if (PlanarFaces2 != null)
            {
                familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(PlanarFaces2, new XYZ(fDyMM, dDyMM, PlanarFaces2.GlobalPoint.Z), new XYZ(0, 0, 0), familySymbol); //创建族实例
                // The groove is 15 mm wide, 15 mm deep and has a 3 mm slope width.
                familyInstance.LookupParameter("外宽").Set(15.MmToFeet());
                familyInstance.LookupParameter("外高").Set(_ss);
                familyInstance.LookupParameter("挖深").Set(15.MmToFeet());
                familyInstance.LookupParameter("斜宽").Set(3.MmToFeet());

                StairInfo.FlowGrooves.Add(new AntiShearGroove()
                {
                    ID = familyInstance.Id.IntegerValue.ToString(),
                    Name = "滴水槽",
                    Location = new XYZ(fDyMM, dDyMM, PlanarFaces2.GlobalPoint.Z),
                    HostfaceNormal = -XYZ.BasisZ,
                    Normal = XYZ.BasisY,
                    ExternalWidth = 15,
                    ExternalHeight = _ss.FeetToMm(2),
                    Depth = 15,
                    SlopeWidth = 3
                });
            }

            return familyInstance;
        }

        /// <summary>
        /// 创建预埋件及护角钢筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="rebarFamily"></param>
        /// <param name="pcStair"></param>
        private List<FamilyInstance> CreateEmbeddedParts(Document familyDoc, StairModelingModel pcStair, Sweep sweep, PlanarFace FrontFace, PlanarFace sideMinusXFace, Family rebarFamily, View3D view3D, PCStair StairInfo)
        {
            // Places embedded parts on the side face along the slope and on two treads. It also
            // adds corner-protection bars at those treads and two longitudinal bars inside them.
            // Returns the embedded-part instances; the bars are recorded in StairInfo only.
            List<FamilyInstance> familyInstances = new List<FamilyInstance>();
            //获取族
            Family hookUpArcRebarsFamily = FamilyTools.GetFamily(familyDoc, "楼梯护角筋", FamilyPath + RevitVersion);
            List<FamilySymbol> hookUpArcfamilySymbolIds = hookUpArcRebarsFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol hookUpArcfamilySymbol = hookUpArcfamilySymbolIds.First();
            if (!hookUpArcfamilySymbol.IsActive)
            {
                hookUpArcfamilySymbol.Activate();
            }

            Family embeddedPartsFamily = FamilyTools.GetFamily(familyDoc, "S31凹-INS", FamilyPath + RevitVersion);
            List<FamilySymbol> embeddedPartsfamilySymbolIds = embeddedPartsFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol embeddedPartsfamilySymbol = embeddedPartsfamilySymbolIds.First();
            if (!embeddedPartsfamilySymbol.IsActive)
            {
                embeddedPartsfamilySymbol.Activate();
            }

            List<Material> materials = new FilteredElementCollector(familyDoc)
            .OfClass(typeof(Material)).Cast<Material>().ToList();
            Material steelRebar3mat = materials.Where(a => a.Name == "StairRebar3Material").FirstOrDefault();
            if (steelRebar3mat == null)
            {
                steelRebar3mat = materials.First().Duplicate("StairRebar3Material") as Material;
                Autodesk.Revit.DB.Color color = new Autodesk.Revit.DB.Color(127, 223, 255);
                steelRebar3mat.Color = color;
                steelRebar3mat.SurfacePatternColor = color;
                steelRebar3mat.CutPatternColor = color;
            }

            //钢筋族
            List<Element> symbols = (from elementId in rebarFamily.GetFamilySymbolIds() select familyDoc.GetElement(elementId)).ToList();
            List<FamilySymbol> familySymbols = symbols.Cast<FamilySymbol>().ToList();
            // The longitudinal bars inside the corner bars use the first type of the bar family
            // passed in.
            FamilySymbol tempFamilySymbol = familySymbols.First();
            if (!tempFamilySymbol.IsActive)
            {
                tempFamilySymbol.Activate();
            }

            XYZ normal1 = XYZ.BasisY;
            // Side embeds go on the Y = 0 face, or on the Y = StairWidth face when the plate is on
            // the right.
            if (pcStair.PlatformJoinMode == PlatformJoinOptions.Right)
            {
                normal1 = -XYZ.BasisY;
            }

            #region 侧面预埋件
            // Side embeds sit 65 mm into the slab from the underside. In the two-per-position
            // layout they lie 60 mm either side of each position along the slope.
            double signT = 65.MmToFeet();//距楼梯底面距离
            double signA = 60.MmToFeet();//预埋件间距
            int roundBase = 100;
            // Distance in mm from each underside crossing to its side embed: a fifth of the run,
            // rounded up to 100 mm. Example: a 2050 mm run gives 410, rounded to 500.
            int lPointIntX = (_RightIntersectPoint - _LeftIntersectPoint.X).FeetToMm(2) / 5;
            int ceilXLen = (lPointIntX % roundBase == 0) ? 0 : 1;
            int ceilX = (lPointIntX / roundBase + ceilXLen) * roundBase;
            // The lower embed starts at the lower underside crossing, goes 65 mm into the slab,
            // then moves up the slope by ceilX; the upper one comes down from the upper crossing.
            // Both are then mapped to family (x, 0, y).
            XYZ rightPoint = new XYZ(_RightIntersectPoint, 0, 0).Add(-_MarkLineOffNormal * signT).Add(_StairBottomFaceLine.Direction * -ceilX.MmToFeet());
            XYZ rightPointI = new XYZ(rightPoint.X, 0, rightPoint.Y);
            XYZ leftPoint = _LeftIntersectPoint.Add(-_MarkLineOffNormal * signT).Add(_StairBottomFaceLine.Direction * ceilX.MmToFeet());
            XYZ leftPointI = new XYZ(leftPoint.X, 0, leftPoint.Y);
            List<XYZ> sidePoints = new List<XYZ>();
            if (pcStair.EmbedmentNumber == EmbedmentNumberOptions.One)
            {
                sidePoints.Add(rightPointI);
                sidePoints.Add(leftPointI);
            }
            else
            {
                sidePoints.Clear();
                XYZ slopeDirection = new XYZ(_StairBottomFaceLine.Direction.X, 0, _StairBottomFaceLine.Direction.Y);
                sidePoints.Add(rightPointI.Add(-slopeDirection * signA));
                sidePoints.Add(rightPointI.Add(slopeDirection * signA));
                sidePoints.Add(leftPointI.Add(slopeDirection * signA));
                sidePoints.Add(leftPointI.Add(-slopeDirection * signA));
            }
            Reference sideReference = null;
            // The ray starts two stair widths outside the chosen side and travels along normal1 to
            // the side face.
            GetInsectRef(familyDoc, sweep.Id, view3D, rightPointI.Add(normal1 * (pcStair.StairWidth.MmToFeet() * -2)), normal1, ref sideReference);
            if (sideReference != null)
            {
                foreach (XYZ point in sidePoints)
                {
                    FamilyInstance embeddedPart = familyDoc.FamilyCreate.NewFamilyInstance(sideReference, point, new XYZ(0, 0, 1), embeddedPartsfamilySymbol);
                    var LT = new S31Groove()
                    {
                        ID = embeddedPart.Id.IntegerValue.ToString(),
                        Name = "s31凹",
                        Location = point,
                        HostfaceNormal = -normal1
                    };
                    StairInfo.S31s.Add(LT);
                    familyInstances.Add(embeddedPart);
                }
            }
            #endregion

            #region 踏步面预埋件
            // Tread embeds use the same side-offset rule as the platform holes: a fifth of the
            // width, rounded up to 10 mm.
            int _a = pcStair.StairWidth / 5;
            int overrecCount = 10;
            int _b = (_a % overrecCount == 0) ? 0 : 1;
            int _c = (_a / overrecCount + _b) * overrecCount;
            double _d = _c.MmToFeet();//预埋件距侧边距离
            var calculatedLength = pcStair.StairLength.MmToFeet();
            var wt3 = pcStair.StairHeight.MmToFeet();
            var wt = pcStair.StairWidth.MmToFeet();
            double platformFloorLength = 0.5 * (pcStair.StairLength - pcStair.StepFloorWidth * pcStair.StepFloorNumber).MmToFeet();
            double stepWidth = pcStair.StepFloorWidth.MmToFeet();
            double halfStepWidth = stepWidth * 0.5;
            List<double> stepCenters = new List<double>();
            for (int i = 0; i < pcStair.StepFloorNumber; i++)
            {
                // Centre X of step i, counted from the lowest tread.
                double stepCenter = -(platformFloorLength + i * stepWidth + halfStepWidth);
                stepCenters.Add(stepCenter);
            }
            // The chosen treads are those whose centres lie nearest 80% and 20% of the stair
            // length from the right end. Example: length 3000, platform 460 and tread 260 give
            // centres −590 … −2410, so −2400 picks −2410 and −600 picks −590.
            double HangInsLeftPointXTemp = -calculatedLength * 0.8;
            double leftStepX = stepCenters.OrderBy(a => Math.Abs(HangInsLeftPointXTemp - a)).ElementAt(0);
            double HangInsRightPointXTemp = -calculatedLength * 0.2;
            double rightStepX = stepCenters.OrderBy(a => Math.Abs(HangInsRightPointXTemp - a)).ElementAt(0);

            List<double> embeddedYPoints = new List<double>();
            List<double> protectRebarYPoints = new List<double>();
            // One per side: embeds at each side offset, with protection bars 60 mm either side.
            // Two per side: embeds 60 mm either side of the offset, with bars at the offset and
            // 120 mm either side.
            if (pcStair.EmbedmentNumber == EmbedmentNumberOptions.One)
            {
                embeddedYPoints.Add(_d);
                embeddedYPoints.Add(wt - _d);
                protectRebarYPoints.Add(_d + signA);
                protectRebarYPoints.Add(_d - signA);
                protectRebarYPoints.Add(wt - _d + signA);
                protectRebarYPoints.Add(wt - _d - signA);
            }
            else
            {
                embeddedYPoints.Add(_d - signA);
                embeddedYPoints.Add(_d + signA);
                embeddedYPoints.Add(wt - _d - signA);
                embeddedYPoints.Add(wt - _d + signA);
                protectRebarYPoints.Add(_d - signA * 2);
                protectRebarYPoints.Add(_d + signA * 2);
                protectRebarYPoints.Add(_d);
                protectRebarYPoints.Add(wt - _d - signA * 2);
                protectRebarYPoints.Add(wt - _d + signA * 2);
                protectRebarYPoints.Add(wt - _d);
            }

            Reference leftStepReference = null;
            // A downward ray from above the stair top at the tread centre finds the tread face,
            // and its hit Z places the embeds.
            GetInsectRef(familyDoc, sweep.Id, view3D, new XYZ(leftStepX, _d, wt3 + _d), -XYZ.BasisZ, ref leftStepReference);
            if (leftStepReference != null)
            {
                foreach (double YPoint in embeddedYPoints)
                {
                    XYZ location = new XYZ(leftStepX, YPoint, leftStepReference.GlobalPoint.Z);
                    FamilyInstance embeddedPart = familyDoc.FamilyCreate.NewFamilyInstance(leftStepReference, location, new XYZ(1, 0, 0), embeddedPartsfamilySymbol);
                    familyInstances.Add(embeddedPart);
                    var LT = new S31Groove()
                    {
                        ID = embeddedPart.Id.IntegerValue.ToString(),
                        Name = "s31凹",
                        Location = location,
                        HostfaceNormal = XYZ.BasisZ
                    };
                    StairInfo.S31s.Add(LT);
                }
            }
            Reference rightStepReference = null;
            GetInsectRef(familyDoc, sweep.Id, view3D, new XYZ(rightStepX, _d, wt3 + _d), -XYZ.BasisZ, ref rightStepReference);
            if (rightStepReference != null)
            {
                foreach (double YPoint in embeddedYPoints)
                {
                    XYZ location = new XYZ(rightStepX, YPoint, rightStepReference.GlobalPoint.Z);
                    FamilyInstance embeddedPart = familyDoc.FamilyCreate.NewFamilyInstance(rightStepReference, location, new XYZ(1, 0, 0), embeddedPartsfamilySymbol);
                    familyInstances.Add(embeddedPart);
                    var LT = new S31Groove()
                    {
                        ID = embeddedPart.Id.IntegerValue.ToString(),
                        Name = "s31凹",
                        Location = location,
                        HostfaceNormal = XYZ.BasisZ
                    };
                    StairInfo.S31s.Add(LT);
                }
            }
            #endregion

            #region 踏步护角筋参数赋值
            // Corner-protection bars are 8 mm, and their sloped legs are 15 diameters, or 120 mm.
            double _80 = 8.MmToFeet(); //护角筋直径
            double m = _80 * 15;
            // Bend radius: half a 3# bar plus half a corner bar.
            var calculatedOffset = pcStair.SteelBar_Num3.MmToFeet() * 0.5 + _80 * 0.5;
            double _ProtectiveLayerThickness = pcStair.ProtectiveLayerThickness.MmToFeet();
            // Corner bars sit at the tread nosing, one cover behind the step's right edge and one
            // cover below the tread face.
            double leftRebarX = leftStepX + halfStepWidth - _ProtectiveLayerThickness;
            double rightRebarX = rightStepX + halfStepWidth - _ProtectiveLayerThickness;
            double leftRebarZ = leftStepReference.GlobalPoint.Z - _ProtectiveLayerThickness;
            double rightRebarZ = rightStepReference.GlobalPoint.Z - _ProtectiveLayerThickness;
            // Run and rise of the 120 mm leg along the underside direction.
            double slopeX = m * _StairBottomFaceLine.Direction.X;
            double slopeY = -m * _StairBottomFaceLine.Direction.Y;

            Line bottomLine = _StairBottomFaceLine.CreateOffset(_ProtectiveLayerThickness + pcStair.SteelBar_Num1.MmToFeet() * 0.5, -XYZ.BasisZ) as Line;
            // Near-vertical line from the bar corner down to Y = 0 in profile coordinates. Its
            // crossing with the 1#-layer line sets the vertical leg, which stays 5 mm when there
            // is none.
            Line verticalLine = Line.CreateBound(new XYZ(leftRebarX - _80 * 0.5, leftRebarZ, 0), new XYZ(leftRebarX, 0, 0));
            var result1 = new IntersectionResultArray();
            bottomLine.Intersect(verticalLine, out result1);
            double verticalLength = 5.MmToFeet();
            if (result1 != null)
            {
                double intersectY = result1[0].XYZPoint.Y;
                verticalLength = leftRebarZ - intersectY;
            }
            // Horizontal line running left from the bar corner, half a bar below it; its crossing
            // sets the horizontal leg. Both legs are measured at the upper tread and reused at the
            // lower one, which holds because every step stands the same way to the parallel
            // underside.
            Line horizontalLine = Line.CreateBound(new XYZ(leftRebarX, leftRebarZ - _80 * 0.5, 0), new XYZ(leftRebarX - calculatedLength, leftRebarZ - _80 * 0.5, 0));
            var result2 = new IntersectionResultArray();
            bottomLine.Intersect(horizontalLine, out result2);
            double horizontalLength = 5.MmToFeet();
            if (result2 != null)
            {
                double intersectX = result2[0].XYZPoint.X;
                horizontalLength = leftRebarX - intersectX;
            }
            #endregion

            Reference frontReference = null;
            // Host face for the corner bars, found by a ray along +Y from one stair width outside
            // the Y = 0 side, one cover in from the upper end and one cover below the top.
            GetInsectRef(familyDoc, sweep.Id, view3D, new XYZ(-calculatedLength + _ProtectiveLayerThickness, -wt, wt3 - pcStair.ProtectiveLayerThickness.MmToFeet()), XYZ.BasisY, ref frontReference);
            double slopeLength = Math.Sqrt(Math.Pow(slopeX, 2) + Math.Pow(slopeY, 2));
            // Recorded length in mm: two sloped legs plus the horizontal and vertical legs.
            int lenNum = (slopeLength + horizontalLength + verticalLength + slopeLength).FeetToMm(2);
            if (frontReference != null)
            {
                XYZ normal2 = XYZ.BasisX;
                foreach (double YPoint in protectRebarYPoints)
                {
                    XYZ center = new XYZ(leftRebarX, YPoint, leftRebarZ);
                    FamilyInstance familyInstanceP1 = familyDoc.FamilyCreate.NewFamilyInstance(frontReference, center, new XYZ(1, 0, 0), hookUpArcfamilySymbol);
                    familyInstanceP1.LookupParameter("d").Set(_80);
                    familyInstanceP1.LookupParameter("转角半径").Set(calculatedOffset);
                    familyInstanceP1.LookupParameter("垂直平直长").Set(verticalLength);
                    familyInstanceP1.LookupParameter("垂直斜水平长").Set(slopeY);
                    familyInstanceP1.LookupParameter("垂直斜高").Set(slopeX);
                    familyInstanceP1.LookupParameter("水平平直长").Set(horizontalLength);
                    familyInstanceP1.LookupParameter("斜高").Set(slopeY);
                    familyInstanceP1.LookupParameter("斜水平长").Set(slopeX);
                    var LT2 = new StairProtectStepRebar()
                    {
                        Diameter = _80.FeetToMm(2),
                        ID = familyInstanceP1.Id.IntegerValue.ToString(),
                        Length = lenNum,
                        Name = "楼梯踏步护角钢筋",
                        RebarType = RebarType.Ordinary,
                        Center = center,
                        Normal = normal2,
                        LeftStraightLength = horizontalLength.FeetToMmFloat(),
                        LeftSlopeXLength = slopeX.FeetToMmFloat(),
                        LeftSlopeYLength = slopeY.FeetToMmFloat(),
                        BelowStraightLength = verticalLength.FeetToMmFloat(),
                        BelowSlopeYLength = slopeY.FeetToMmFloat(),
                        BelowSlopeXLength = slopeX.FeetToMmFloat(),
                        CornerRadius = calculatedOffset.FeetToMmFloat()
                    };
                    StairInfo.ProtectStepRebars.Add(LT2);
                }
                foreach (double YPoint in protectRebarYPoints)
                {
                    XYZ center = new XYZ(rightRebarX, YPoint, rightRebarZ);
                    FamilyInstance familyInstanceP2 = familyDoc.FamilyCreate.NewFamilyInstance(frontReference, center, new XYZ(1, 0, 0), hookUpArcfamilySymbol);
                    familyInstanceP2.LookupParameter("d").Set(_80);
                    familyInstanceP2.LookupParameter("转角半径").Set(calculatedOffset);
                    familyInstanceP2.LookupParameter("垂直平直长").Set(verticalLength);
                    familyInstanceP2.LookupParameter("垂直斜水平长").Set(slopeY);
                    familyInstanceP2.LookupParameter("垂直斜高").Set(slopeX);
                    familyInstanceP2.LookupParameter("水平平直长").Set(horizontalLength);
                    familyInstanceP2.LookupParameter("斜高").Set(slopeY);
                    familyInstanceP2.LookupParameter("斜水平长").Set(slopeX);
                    var LT22 = new StairProtectStepRebar()
                    {
                        Diameter = _80.FeetToMm(2),
                        ID = familyInstanceP2.Id.IntegerValue.ToString(),
                        Length = lenNum,
                        Name = "楼梯踏步护角钢筋",
                        RebarType = RebarType.Ordinary,
                        Center = center,
                        Normal = normal2,
                        LeftStraightLength = horizontalLength.FeetToMmFloat(),
                        LeftSlopeXLength = slopeX.FeetToMmFloat(),
                        LeftSlopeYLength = slopeY.FeetToMmFloat(),
                        BelowStraightLength = verticalLength.FeetToMmFloat(),
                        BelowSlopeYLength = slopeY.FeetToMmFloat(),
                        BelowSlopeXLength = slopeX.FeetToMmFloat(),
                        CornerRadius = calculatedOffset.FeetToMmFloat()
                    };
                    StairInfo.ProtectStepRebars.Add(LT22);
                }

                #region 护角筋内的纵筋
                List<Line> familyBLines = new List<Line>();
                double lineLength = wt - 2 * _ProtectiveLayerThickness;
                // The longitudinal bars sit inside each corner bar's bend, offset diagonally from
                // the corner by a bar diameter plus half the bend radius.
                double cornerOffset = _80 + calculatedOffset * 0.5;
                XYZ rightStart = new XYZ(rightRebarX - cornerOffset, _ProtectiveLayerThickness, rightRebarZ - cornerOffset);
                XYZ leftStart = new XYZ(leftRebarX - cornerOffset, _ProtectiveLayerThickness, leftRebarZ - cornerOffset);
                familyBLines.Add(Line.CreateBound(rightStart, rightStart.Add(XYZ.BasisY * lineLength)));
                familyBLines.Add(Line.CreateBound(leftStart, leftStart.Add(XYZ.BasisY * lineLength)));

                Reference sideXReference = null;
                // Host for these bars: a ray along +X from beyond the upper end, at mid-width and
                // at mid-depth of the upper platform, finds the upper end face.
                GetInsectRef(familyDoc, sweep.Id, view3D, new XYZ(-calculatedLength - _ProtectiveLayerThickness, wt * 0.5, wt3 - pcStair.PlatformFloorThickness.MmToFeet() * 0.5), XYZ.BasisX, ref sideXReference);
                if (sideXReference != null)
                {
                    XYZ rebarNormal = XYZ.BasisY;
                    foreach (Line line in familyBLines)
                    {
                        XYZ hookUpArcCenter = line.CenterPoint();
                        FamilyInstance hookUpArcRebar = familyDoc.FamilyCreate.NewFamilyInstance(sideXReference, hookUpArcCenter, line.Direction, tempFamilySymbol);
                        // The radius parameter is half the bend radius, and the records reuse the
                        // 3# bar name and diameter.
                        hookUpArcRebar.LookupParameter("钢筋半径").Set(calculatedOffset * 0.5);
                        hookUpArcRebar.LookupParameter("左侧长度").Set(line.Length * 0.5);
                        hookUpArcRebar.LookupParameter("右侧长度").Set(line.Length * 0.5);
                        hookUpArcRebar.LookupParameter("左侧弯钩").Set(0);
                        hookUpArcRebar.LookupParameter("右侧弯钩").Set(0);
                        hookUpArcRebar.LookupParameter("材质").Set(steelRebar3mat.Id);

                        #region 钢筋弯钩数据库数据
                        Hook beginHook = new Hook()
                        {
                            Angle = 0,
                            Length = 40,
                            Radius = 16
                        };
                        Hook endHook = new Hook()
                        {
                            Angle = 0,
                            Length = 40,
                            Radius = 16
                        };
                        StraightRebar rebarData = new StraightRebar()
                        {
                            Diameter = pcStair.SteelBar_Num3,
                            ID = hookUpArcRebar.Id.IntegerValue.ToString(),
                            Length = line.Length.FeetToMm(2),
                            Name = "楼梯3#钢筋",
                            RebarType = RebarType.Ordinary,
                            Center = hookUpArcCenter,
                            Normal = rebarNormal,
                            StartHook = beginHook,
                            EndHook = endHook
                        };
                        StairInfo.Rebar3s.Add(rebarData);
                        #endregion
                    }
                }
                #endregion
            }

            return familyInstances;
        }

        /// <summary>
        /// Casts a ray from center along direction and returns the nearest face of the given
        /// element, or null when nothing is hit. Only that element's faces are tested, so grooves
        /// and holes placed earlier do not block later rays. The view must be a non-template 3D
        /// view.
        /// </summary>
        private void GetInsectRef(Autodesk.Revit.DB.Document fadoc, Autodesk.Revit.DB.ElementId SolidId, View3D view3D, XYZ center, XYZ direction, ref Autodesk.Revit.DB.Reference hitRenfence)
        {
            ReferenceIntersector referenceIntersector = new ReferenceIntersector(SolidId, FindReferenceTarget.Face, view3D);
            ReferenceWithContext hitRef = referenceIntersector.FindNearest(center, direction);
            if (hitRef != null)
            {
                hitRenfence = hitRef.GetReference();
            }
            else { hitRenfence = null; }
        }

        /// <summary>
        /// Returns bar positions in mm strictly between Minx and Maxx, one spacing apart from Minx
        /// + Dis, leaving out the end bars themselves. When a position falls within half a spacing
        /// of Maxx, it is pulled back by half of (Dis − gap), truncated to a multiple of 10, and
        /// the next step then passes Maxx. Example: Minx 0, Maxx 650 and Dis 200 give 200, 400, and
        /// 600 moved back 70 to 530.
        /// </summary>
        private List<double> GetHorizontalRebarList(int Dis, double Minx, double Maxx)
        {
            List<double> aa = new List<double>();
            for (double djj = Minx + Dis; djj < Maxx; djj += Dis)
            {
                double wtt1 = Maxx - djj;
                if (wtt1 < Dis * 0.5)
                {
                    djj -= (int)((Dis - wtt1) * 0.5) / 10 * 10;
                }
                aa.Add(djj);
            }
            return aa;
        }

        /// <summary>
        /// Same spacing rule as GetHorizontalRebarList, used for vertical positions.
        /// </summary>
        private List<double> GetVerticalRebarList(int Dis, double Minx, double Maxx)
        {
            List<double> aa = new List<double>();
            for (double djj = Minx + Dis; djj < Maxx; djj += Dis)
            {
                double wtt1 = Maxx - djj;
                if (wtt1 < Dis * 0.5)
                {
                    djj -= (int)((Dis - wtt1) * 0.5) / 10 * 10;
                }
                aa.Add(djj);
            }
            return aa;
        }
    }
}

/*
 * Adds secondary-beam main rebar families, and optionally threaded sleeve families, to a wall
 * family that carries PCQTWall or PCQTCWall data. Invoke gets the family either from the open
 * family document or from a picked instance, opened with EditFamily. It loads saved settings from
 * the project and shows a WPF dialog. PlaceMainRebars then validates the input and places the
 * instances in the family document through CreateRebars. CreateRebars appends a StraightRebar, and
 * a RebarSleeve when sleeves are enabled, to the wall data for each bar. The family is then
 * reloaded into the project and the updated wall data is written back onto it. The shared
 * _viewModel carries the dialog input from ShowWindow into both placement methods.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.ViewModels;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.Views;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.Utilities.Filters;

#endregion

namespace solraLor.XB.App.PCQTCommon.SecondaryBeamRebar
{
    [Transaction(TransactionMode.Manual)]
    public class SecondaryBeamRebarCommand : BaseCommand
    {
        /// <summary>
        /// Built in Invoke from the wall data. ShowWindow may replace it with the window's
        /// DataContext, and PlaceMainRebars and CreateRebars read the distances and Settings from
        /// it.
        /// </summary>
        private SecondaryBeamRebarViewModel _viewModel;

        /// <summary>
        /// Together with GetType().Name, this forms the key under which the settings are read from
        /// and saved to the active document.
        /// </summary>
        private readonly string strGuid = "720080CB-DA19-41DC-9415-E53F281AB727";

        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            if (!base.CanExecute(parameter)) return false;

            // The command is offered only when functionControl mentions one of the infill-wall
            // function names; a null or empty value disables it.
            if (string.IsNullOrEmpty(functionControl) || (!functionControl.Contains("有窗填充墙") && !functionControl.Contains("填充墙")))
                return false;

            // The check for an active UI document applies only when the ribbon item's Tag holds a
            // UIApplication; any other Tag passes.
            var uiApplication = parameter.Tag as UIApplication;
            if (null != uiApplication) return uiApplication.ActiveUIDocument != null;

            return true;
        }

        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The group only spans transactions on ActiveDocument. On the project path, the rebar
            // transaction runs in the separate family document and is not part of it. An early
            // return leaves the group unassimilated when it is disposed.
            using (var group = new TransactionGroup(ActiveDocument, "添加次梁主筋"))
            {
                try
                {
                    if (group.Start() == TransactionStatus.Started)
                    {
                        //“用于当前项目”时，选择族进行编辑；“编辑族”时，选择当前族
                        Family curFamily = null;
                        Document curDocument = null;
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            curDocument = ActiveDocument;
                            curFamily = curDocument.OwnerFamily;
                        }
                        else
                        {
                            try
                            {
                                // The filter accepts only family instances whose family has wall
                                // data under either the PCQTWall or the PCQTCWall key, so the
                                // later GetData calls can find it.
                                var reference = ActiveUIDocument.Selection.PickObject(ObjectType.Element,
                                    new SelectionFilterByFunc(
                                        x => x is FamilyInstance fi
                                             && (fi?.Symbol.Family.GetData<PCQTWall>(Properties.Resources.PCQTWallGuid,
                                                     "PCQTWallData") != null ||
                                                 fi?.Symbol.Family.GetData<PCQTCWall>(Properties.Resources.PCQTCWallGuid,
                                                     "PCQTWallData") != null), true), "请选择填充墙实例");
                                if (reference == null)
                                {
                                    TaskDialog.Show("兴邦", "请选择填充墙实例");
                                    return Result.Failed;
                                }

                                var fInstance = ActiveDocument.GetElement(reference.ElementId) as FamilyInstance;
                                curFamily = fInstance.Symbol.Family;

                                // EditFamily opens a separate family document. All rebar instances
                                // are created there, and PlaceMainRebars later loads it back and
                                // closes it.
                                curDocument = ActiveDocument.EditFamily(curFamily);
                            }
                            catch
                            {
                                // A cancelled pick also ends up here, so the user pressing Escape
                                // yields Cancelled rather than Failed.
                                return Result.Cancelled;
                            }
                        }

                        //是否是C型墙
                        var pcqtWall = curFamily.GetData<PCQTWall>(Properties.Resources.PCQTWallGuid, "PCQTWallData");
                        // The C-type wall data is only looked up when the plain wall key has
                        // nothing. Both kinds are handled through the PCQTWall type from here on.
                        if (pcqtWall == null)
                            pcqtWall = curFamily.GetData<PCQTCWall>(Properties.Resources.PCQTCWallGuid, "PCQTWallData");

                        #region 数据初始化

                        //次梁数据
                        if (pcqtWall.BeamOpenings.Count == 0)
                        {
                            // Without at least one beam opening, there is no location to place
                            // rebars, so the command stops before any dialog is shown.
                            TaskDialog.Show("兴邦", "所选择的构件没有次梁信息");
                            return Result.Failed;
                        }

                        _viewModel = new SecondaryBeamRebarViewModel(pcqtWall);
                        // The right and top distances are derived from the first opening's size.
                        // For example, an opening 400 wide with LeftDistance 50 gives a
                        // RightDistance of 350.
                        _viewModel.RightDistance = pcqtWall.BeamOpenings.First().Width - _viewModel.LeftDistance;
                        _viewModel.TopDistance = pcqtWall.BeamOpenings.First().Length - _viewModel.BottomDistance;
                        #endregion

                        var tra = new Transaction(ActiveDocument, "读取配置");
                        try
                        {
                            //读取数据
                            tra.Start();
                            // Settings saved by an earlier run are restored from the active
                            // document using the GUID and this class's name.
                            _viewModel.Settings = ActiveDocument.GetData<SecondaryBeamRebarModel>(strGuid, GetType().Name);

                            if (_viewModel.Settings == null)
                            {
                                _viewModel.Settings = new SecondaryBeamRebarModel();
                                // With no saved settings, the first beam is preselected as "次梁1"
                                // when any beam opening exists, matching the name format parsed in
                                // PlaceMainRebars.
                                if (SecondaryBeamRebarModel.PcqtWall.BeamOpenings.Any())
                                    _viewModel.Settings.SecondaryBeamName = "次梁1";
                            }

                            tra.Commit();
                        }
                        catch (Exception)
                        {
                            // A read failure is swallowed after rollback, so the dialog still
                            // opens with whatever Settings holds at that point.
                            if (tra.HasStarted()) tra.RollBack();
                        }

                        // Closing the dialog without confirming returns Cancelled before anything
                        // is written to the family.
                        if (!ShowWindow(pcqtWall)) return Result.Cancelled;

                        var result = PlaceMainRebars(curFamily, curDocument, pcqtWall);
                        if (result != Result.Succeeded) return result;

                        // Assimilate merges the project-side transactions (reading settings,
                        // saving settings, saving wall data) into one undo step named by the
                        // group.
                        group.Assimilate();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the steps above rolls back the whole group and reports
                    // the message to Revit.
                    message = ex.Message;
                    group.RollBack();
                    return Result.Failed;
                }
            }

            return Result.Succeeded;
        }


        /// <summary>
        /// 窗口（WPF，单独成方法以便命令在没有WPF处也能运行到窗口）：确定后取回其视图模型
        /// </summary>
        private bool ShowWindow(PCQTWall pcqtWall)
        {
            var view = new SecondaryBeamRebarWindow(_viewModel, pcqtWall);
            view.ShowDialog();
            // Only a true DialogResult counts as confirmation.
            if (!view.DialogResult.Value) return false;

            //保存数据
            _viewModel = view.DataContext as SecondaryBeamRebarViewModel;
            return true;
        }

        /// <summary>
        /// 按窗口返回的视图模型保存配置，在所选次梁处放置次梁主筋（及套筒），载回项目并保存墙的数据
        /// </summary>
        private Result PlaceMainRebars(Family curFamily, Document curDocument, PCQTWall pcqtWall)
        {
            // The settings are saved before the distances are validated, so rejected input is
            // still remembered for the next run.
            var saveTra = new Transaction(ActiveDocument, "保存配置");
            try
            {
                saveTra.Start();
                ActiveDocument.SetData(strGuid, GetType().Name, _viewModel.Settings);
                saveTra.Commit();
            }
            catch (Exception)
            {
                if (saveTra.HasStarted()) saveTra.RollBack();
            }

            // The beam number is parsed from the selected name. For example, "次梁2" gives 2 and
            // selects BeamOpenings[1]. A name without "次梁" selects the first opening.
            var type = _viewModel.Settings.SecondaryBeamName;
            var beamNumber = 0;
            if (type.Contains("次梁"))
                int.TryParse(type.Replace("次梁", "").Trim(), out beamNumber);
            else
                beamNumber = 1;

            var sBeam = pcqtWall.BeamOpenings[beamNumber - 1];
            // LeftDistance must lie within the chosen opening's width, and BottomDistance within
            // its length, both inclusive at 0 and at the full size.
            if (_viewModel.LeftDistance < 0 || _viewModel.LeftDistance > sBeam.Width)
            {
                TaskDialog.Show("兴邦", "输入的参数从超出了的尺寸范围");
                return Result.Failed;
            }

            if (_viewModel.BottomDistance < 0 || _viewModel.BottomDistance > sBeam.Length)
            {
                TaskDialog.Show("兴邦", "输入的参数从超出了的尺寸范围");
                return Result.Failed;
            }

            // This transaction runs on curDocument. That is the open family document itself, or
            // the copy opened by EditFamily.
            using (var trans = new Transaction(curDocument, "次梁主筋"))
            {
                trans.Start();

                var tesExtrusions = new FilteredElementCollector(curDocument)
                    .OfClass(typeof(Extrusion))
                    .Cast<Extrusion>()
                    .ToList();

                // The main body is the solid extrusion tagged with main-extrusion data under the
                // wall key. If there is none, the C-wall key is tried instead.
                var mainExtrusion = tesExtrusions.Where(a => a.IsSolid && a.GetData<string>(Resources.PCQTMianExtrusion, "MianExtrusion") != null)
                    .FirstOrDefault();
                if (mainExtrusion == null)
                    mainExtrusion = tesExtrusions
                        .Where(a => a.IsSolid && a.GetData<string>(Resources.PCQTCMainExtrusionGuid, "MianExtrusion") != null)
                        .FirstOrDefault();

                var faces = PcbFloorUitils.GetFaces(mainExtrusion).ToList();
                // The face found for BasisZ is the host face that every rebar instance is placed
                // on in CreateRebars.
                var sideFace = GeometryUtils.GetFace(faces, XYZ.BasisZ);
                // Both families are fetched by name, with the family path and Revit version
                // supplying their location.
                var rebarFamily = curDocument.GetFamily("PC筋族", FamilyPath + RevitVersion);
                var rebarSleeveFamily = curDocument.GetFamily("直螺纹", FamilyPath + RevitVersion);

                PlanarFace facY = null;
                // Faces are sorted by origin Z from highest to lowest, so the uppermost face with
                // the wanted normal is chosen. That is −Y for the front position, or +Y when the
                // beam is at the back.
                var ys = faces.OrderByDescending(a => a.Origin.Z).ToList();
                foreach (var y in ys)
                {
                    if (y.FaceNormal.IsAlmostEqualTo(-XYZ.BasisY))
                    {
                        facY = y;
                        break;
                    }
                }

                if (_viewModel.Settings.SBeamLocaltion == SBeamLocaltionOption.Back)
                {
                    if (_viewModel.Settings.SBeamLocaltion == SBeamLocaltionOption.Back)
                        foreach (var y in ys)
                        {
                            if (y.FaceNormal.IsAlmostEqualTo(XYZ.BasisY))
                            {
                                facY = y;
                                break;
                            }
                        }
                }

                //创建次梁主筋
                CreateRebars(pcqtWall, rebarFamily, rebarSleeveFamily, facY, sideFace, sBeam);
                trans.Commit();
            }

            // Only on the project path is the edited family loaded back. curFamily then refers to
            // the project's reloaded family, so the wall data below is stored on it, and the
            // family document is closed without saving.
            if (!ActiveDocument.IsFamilyDocument)
            {
                curFamily = curDocument.LoadFamily(ActiveDocument, new FamilyLoadOptions());
                curDocument.Close(false);
            }

            using (var t = new Transaction(ActiveDocument, "保存数据"))
            {
                t.Start();
                // The wall data is written under the key that matches its runtime type. This keeps
                // a C-type wall readable by the fallback lookup in Invoke. It now includes the
                // rebars and sleeves appended by CreateRebars.
                if (pcqtWall is PCQTCWall)
                {
                    var cwall = pcqtWall as PCQTCWall;
                    curFamily.SetData(Resources.PCQTCWallGuid, "PCQTWallData", cwall);
                }
                else
                {
                    curFamily.SetData(Resources.PCQTWallGuid, "PCQTWallData", pcqtWall);
                }

                t.Commit();
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Places one rebar instance per bar on sideFaceZ, plus a sleeve on planarFaceY when
        /// enabled. All elements are created in the rebar family's document, which must already
        /// have an open transaction.
        /// </summary>
        private void CreateRebars(PCQTWall pcqtWall, Family rebarFamily, Family rebarSleeveFamily,
            PlanarFace planarFaceY, PlanarFace sideFaceZ, RectangleOpening sBeam)
        {
            var familyDoc = rebarFamily.Document;
            var symbols = rebarFamily.GetFamilySymbolIds()
                .Select(a => familyDoc.GetElement(a))
                .Cast<FamilySymbol>().ToList();

            #region 筋族

            //主筋
            var mainSymbol = symbols.Where(a => a.Name == "次梁主筋").FirstOrDefault();
            // When no type named "次梁主筋" exists, the first type of the rebar family is duplicated
            // under that name. The material below gets the same name and is given a red colour
            // when created.
            if (mainSymbol == null) mainSymbol = symbols.First().Duplicate("次梁主筋") as FamilySymbol;
            if (!mainSymbol.IsActive) mainSymbol.Activate();
            var materials = new FilteredElementCollector(familyDoc)
                    .OfClass(typeof(Material)).Cast<Material>().ToList();

            var material = materials.Where(a => a.Name == "次梁主筋").FirstOrDefault();
            if (material == null)
            {
                material = materials.First().Duplicate("次梁主筋");
                Color color = new Color(225, 0, 0);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }


            #endregion

            #region 设置点位

            //gets settings
            var setting = _viewModel.Settings;
            //钢筋开始位置
            var l = Convert.ToInt32(_viewModel.LeftDistance);
            var b = Convert.ToInt32(_viewModel.BottomDistance);
            // The first bar starts at the opening's location, moved LeftDistance along X and
            // BottomDistance along Z. Both distances are converted to integer millimetres first.
            var pt = new XYZ(sBeam.Location.X, sBeam.Location.Y, sBeam.Location.Z);
            pt = pt.Add(XYZ.BasisX * l.MmToFeet());
            pt = pt.Add(XYZ.BasisZ * b.MmToFeet());

            //gets datas
            var rebarDiameter = setting.SecondaryBeamMainRebarDiameter; //mm
            double straightLength = setting.StraightLength; //mm
            var rebarSleeveDatas = PCQTWallUtils.GetRebarSleeveDatas(rebarDiameter);
            // The sleeve data for the diameter is a comma-separated string. Its first three
            // entries are read as A, C and D, and C is not used afterwards.
            var rebarSleeveParams = rebarSleeveDatas.Split(',');

            var paramA = int.Parse(rebarSleeveParams[0]);
            var paramC = int.Parse(rebarSleeveParams[1]);
            var paramD = int.Parse(rebarSleeveParams[2]);

            // Bars run along +Y from the front face. For the back position, the start is moved
            // across the wall width and the direction is reversed, so bars still run inward from
            // the chosen face.
            var direction = XYZ.BasisY;
            if (setting.SBeamLocaltion == SBeamLocaltionOption.Back)
            {
                pt = pt.Add(direction * pcqtWall.Width.MmToFeet());
                direction = -XYZ.BasisY;
            }

            //有无套筒，同一边筋长度不一样
            if (setting.IsSetRebarSleeve)
            {
                // With a sleeve, the bar is shortened by A − D and its start moves inward by the
                // same amount. For example, a straight length of 300 with A 50 and D 20 gives 270,
                // starting 30 mm inside.
                straightLength -= paramA - paramD;
                pt = pt.Add(direction * (paramA - paramD).MmToFeet());
            }
            else
            {
                // Without a sleeve, the bar is lengthened by ExtendLength and its start moves
                // outward by it. For example, 300 with an extension of 20 gives 320, starting 20
                // mm beyond the face.
                straightLength += setting.ExtendLength;
                pt = pt.Add(-direction * setting.ExtendLength.MmToFeet());
            }

            var lines = new List<Line>();
            // The count comes from the settings enum cast to int. Only index 1 is shifted; every
            // other index starts at pt.
            var count = (int)setting.SBeamMainRebarCount;
            for (var i = 0; i < count; i++)
            {
                var startPoint = pt;
                // The second bar is mirrored across the opening. With a width of 400 and l of 50,
                // it sits 350 from the left edge, which is 50 from the right.
                if (i == 1)
                    startPoint = pt.Add(
                        XYZ.BasisX * (sBeam.Width - 2 * l).MmToFeet());

                var line = Line.CreateBound(startPoint, startPoint + direction * straightLength.MmToFeet());
                lines.Add(line);
            }

            #endregion

            // The tilt is −90° for Up and +90° for Down, and 0 for any other bend option, which
            // gives a straight bar.
            double beta = 0;
            if (setting.SBeamMainRebarBend == SBeamMainRebarBendType.Up)
                beta = -Math.PI / 2;
            else if (setting.SBeamMainRebarBend == SBeamMainRebarBendType.Down) beta = Math.PI / 2;

            int bendLength = setting.BendLength;

            foreach (var line in lines)
            {
                var centerPoint = line.CenterPoint();
                // The instance is centred on the line with the line's direction as its reference
                // direction. This is why the left and right lengths are each set to half the line
                // length.
                var fInstance = familyDoc.FamilyCreate.NewFamilyInstance(
                    sideFaceZ.Reference, centerPoint, line.Direction, mainSymbol);
                fInstance.LookupParameter("钢筋半径")
                    .Set((rebarDiameter / 2.0d).MmToFeet());
                fInstance.LookupParameter("左侧长度").Set(line.Length / 2);
                fInstance.LookupParameter("右侧长度").Set(line.Length / 2);
                fInstance.LookupParameter("左侧弯钩直段长度")
                    .Set(bendLength.MmToFeet());
                fInstance.LookupParameter("右侧弯钩直段长度")
                    .Set(bendLength.MmToFeet());
                fInstance.LookupParameter("左侧弯钩角度").Set(Math.PI / 2);
                fInstance.LookupParameter("右侧弯钩角度").Set(Math.PI / 2);

                // Only the right-side hook is switched on by default. When the tilt is 0, it is
                // switched off again, leaving a straight bar.
                fInstance.LookupParameter("左侧弯钩").Set(0);
                fInstance.LookupParameter("右侧弯钩").Set(1);
                fInstance.LookupParameter("材质").Set(material.Id);
                fInstance.LookupParameter("倾角").Set(beta);

                if (beta == 0)
                {
                    fInstance.LookupParameter("左侧弯钩").Set(0);
                    fInstance.LookupParameter("右侧弯钩").Set(0);
                }

                var startHook = new Hook
                {
                    Angle = 0,
                    Length = bendLength,
                    Radius = 16
                };

                var endHook = new Hook
                {
                    Angle = 0,
                    Length = bendLength,
                    Radius = 16
                };

                // The recorded end-hook angle is +90 for Up and −90 for Down, the opposite sign to
                // the tilt set on the instance.
                if (setting.SBeamMainRebarBend == SBeamMainRebarBendType.Up)
                    endHook.Angle = 90;
                else if (setting.SBeamMainRebarBend == SBeamMainRebarBendType.Down)
                    endHook.Angle = -90;

                // Diameter and Length are in millimetres, while Center and Normal stay in Revit's
                // internal feet coordinates. ID is the new instance's element id.
                var straightRebar = new StraightRebar
                {
                    Diameter = rebarDiameter,
                    ID = fInstance.Id.IntegerValue.ToString(),
                    Length = line.Length.FeetToMm(2),
                    Name = "次梁主筋",
                    RebarType = pcqtWall.RebarGrade,
                    Center = centerPoint,
                    Normal = line.Direction,
                    StartHook = startHook,
                    EndHook = endHook
                };

                // Appending to the wall object is how the rebars reach the family data saved at
                // the end of PlaceMainRebars.
                pcqtWall.StraightRebars.Add(straightRebar);

                //判断是否要套筒
                if (setting.IsSetRebarSleeve)
                {
                    //套筒
                    var fCollector = new FilteredElementCollector(familyDoc);
                    var levels = fCollector.OfClass(typeof(Level)).Cast<Level>().ToList();
                    var referenceLevel = levels.Where(a => a.Name == "参照标高").FirstOrDefault();

                    var rebarSleeveSymbols = rebarSleeveFamily.GetFamilySymbolIds()
                        .Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>()
                        .ToList();
                    var rebarSleeveSymbol = rebarSleeveSymbols.First();

                    // A sleeve type named "d" plus the diameter is reused when present, for
                    // example "d16". Otherwise the first type is duplicated under that name and
                    // its d parameter is set to the diameter.
                    rebarSleeveSymbol = rebarSleeveSymbols.Where(a => a.Name == "d" + rebarDiameter).FirstOrDefault();
                    if (rebarSleeveSymbol == null)
                    {
                        rebarSleeveSymbol = rebarSleeveSymbols.First()
                            .Duplicate("d" + rebarDiameter) as FamilySymbol;
                        rebarSleeveSymbol.LookupParameter("d").Set(rebarDiameter.MmToFeet());
                    }

                    if (!rebarSleeveSymbol.IsActive) rebarSleeveSymbol.Activate();

                    // The sleeve's reference direction is the face normal crossed with Z. That
                    // gives −X on the −Y face and +X on the +Y face.
                    var paramFacNormal = planarFaceY.FaceNormal
                        .CrossProduct(XYZ.BasisZ);

                    var paramFacInstance = familyDoc.FamilyCreate.NewFamilyInstance(
                        planarFaceY.Reference, line.GetEndPoint(0), paramFacNormal, rebarSleeveSymbol);

                    //添加套筒
                    var rebarSleeve = new RebarSleeve
                    {
                        ID = paramFacInstance.Id + "",
                        Name = "次梁直螺纹套筒",
                        Location = line.GetEndPoint(0),
                        Direction = -line.Direction,
                        ParamA = rebarSleeveSymbol.LookupParameter("A").AsDouble().FeetToMm(2),
                        ParamB = rebarSleeveSymbol.LookupParameter("B").AsDouble().FeetToMm(2),
                        ParamC = rebarSleeveSymbol.LookupParameter("C").AsDouble().FeetToMm(2),
                        ParamD = rebarSleeveSymbol.LookupParameter("d").AsDouble().FeetToMm(2)
                    };

                    pcqtWall.RebarSleeves.Add(rebarSleeve);
                    // The family document is regenerated after the sleeve is recorded, and the
                    // schedule level is then set to the level named "参照标高".
                    familyDoc.Regenerate();

                    paramFacInstance.LookupParameter("明细表标高").Set(referenceLevel.Id);
                }
            }
        }
    }
}

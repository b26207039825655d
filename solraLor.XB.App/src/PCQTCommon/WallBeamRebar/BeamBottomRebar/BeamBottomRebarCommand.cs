/*
 * A Revit command that adds bottom bars to the beam of an infill wall family and stores them in
 * the wall's data. It works on the open family, or on the family of a picked wall instance opened
 * for editing. The path is: read PCQTWall or PCQTCWall data, load saved settings, show the
 * settings dialog, build the bar paths, then create either bar-family instances or sweeps with
 * anchor plates. It then records each bar and plate on the wall data, reloads the family into the
 * project and writes the data back. Invoke fills _bottomViewModel and PlaceBeamBottomRebars copies
 * its Settings into _bottomRearModel, which both geometry methods read, so they must run in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.ViewModels;
using solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.Views;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Filters;
using solraLor.XB.Utilities.FamilyUtils;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar
{
    [Transaction(TransactionMode.Manual)]
    public class BeamBottomRebarCommand : BaseCommand
    {
        /// <summary>
        /// Settings snapshot taken from the view model in PlaceBeamBottomRebars. It is null until
        /// then, and CreateBeamBottomRebars and CreateUpAndDownBottomRebars dereference it.
        /// </summary>
        BeamBottomRebarModel _bottomRearModel;

        /// <summary>
        /// Built fresh in Invoke for each run and replaced by the dialog's DataContext once the
        /// dialog closes. Besides Settings, it carries LeftDistance, which the centre placement
        /// reads.
        /// </summary>
        BeamBottomRebarViewModel _bottomViewModel;

        /// <summary>
        /// Settings are read and written on the active document under this key, with the class name
        /// as field name, so each run starts from the settings the last confirmed run saved.
        /// </summary>
        private readonly string strGuid = "720080CB-DA99-40DC-9415-E53F280AA146";


        /// <summary>
        /// The ribbon button is enabled only when the base check passes and the function-control
        /// string mentions 填充墙. When the tag is a UIApplication, a document must also be active; a
        /// tag of another type skips that last test.
        /// </summary>
        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("填充墙"))
                return false;

            if (parameter.Tag is UIApplication rui && rui.ActiveUIDocument == null)
                return false;

            return true;
        }

        /// <summary>
        /// Every step runs inside one transaction group. If the group does not start, the body is
        /// skipped and Succeeded is still returned. Cancelling returns before Assimilate, so the
        /// group is never merged.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            TransactionStatus transactionStatus = TransactionStatus.Uninitialized;

            using (TransactionGroup transactionGroup = new TransactionGroup(ActiveDocument, "PCQT填充墙梁底筋"))
            {
                try
                {
                    if (transactionGroup.Start() == TransactionStatus.Started)
                    {
                        Family family = null;
                        Document document = null;
                        // In the family editor the open family is changed directly. In a project,
                        // the picked instance's family is opened as a separate document, which
                        // PlaceBeamBottomRebars later loads back and closes.
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            document = ActiveDocument;
                            family = document.OwnerFamily;
                        }
                        else
                        {
                            // 先选择墙体
                            try
                            {
                                // The filter admits only family instances whose family holds wall
                                // data, looked up first as PCQTWall and then as PCQTCWall, each
                                // under its own GUID and the shared field name "PCQTWallData".
                                var reference = ActiveUIDocument.Selection.PickObject(ObjectType.Element, new SelectionFilterByFunc(s =>
                                {
                                    FamilyInstance familyInstance = s as FamilyInstance;
                                    if (familyInstance == null)
                                    {
                                        return false;
                                    }

                                    var data = familyInstance?.Symbol.Family.GetData<PCQTWall>(Resources.PCQTWallGuid, "PCQTWallData") ?? familyInstance?.Symbol.Family.GetData<PCQTCWall>(Resources.PCQTCWallGuid, "PCQTWallData");
                                    if (data == null)
                                    {
                                        return false;
                                    }
                                    return true;
                                }, true), "请选择填充墙实例");

                                if (reference == null)
                                {
                                    TaskDialog.Show("鼎衡", "请选择填充墙实例");
                                    return Result.Failed;
                                }

                                FamilyInstance instance = ActiveDocument.GetElement(reference.ElementId) as FamilyInstance;
                                family = instance.Symbol.Family;
                                // From here on, geometry is built in this family document while
                                // ActiveDocument stays the project, which receives the settings
                                // and the wall data.
                                document = ActiveDocument.EditFamily(family);
                            }
                            catch
                            {
                                // Any exception from picking, including the user pressing Esc,
                                // ends the command as Cancelled, not Failed.
                                return Result.Cancelled;
                            }
                        }

                        // PCQTCWall data is held through a PCQTWall variable. Its runtime type
                        // later decides which GUID the data is saved under.
                        PCQTWall pcqtWall = family.GetData<PCQTWall>(Resources.PCQTWallGuid, "PCQTWallData");
                        if (pcqtWall == null)
                        {
                            pcqtWall = family.GetData<PCQTCWall>(Resources.PCQTCWallGuid, "PCQTWallData");
                        }

                        _bottomViewModel = new BeamBottomRebarViewModel();
                        _bottomViewModel.PcqtWall = pcqtWall;

                        // Reading runs in its own short transaction. A failure rolls it back and
                        // is swallowed, so the dialog can open with whatever Settings the view
                        // model held at that point.
                        Transaction transaction = new Transaction(ActiveDocument, "读取配置");
                        try
                        {
                            transaction.Start();

                            _bottomViewModel.Settings = ActiveDocument.GetData<BeamBottomRebarModel>(strGuid, GetType().Name);
                            if (_bottomViewModel.Settings == null)
                            {
                                _bottomViewModel.Settings = new BeamBottomRebarModel();
                            }
                            transaction.Commit();
                        }
                        catch (Exception)
                        {
                            if (transaction.HasStarted())
                            {
                                transaction.RollBack();
                            }
                        }

                        if (ActiveDocument == null)
                        {
                            message = "无法获取项目文档";
                            return Result.Failed;
                        }

                        // BeamWidth is halved with integer division and the right side takes the
                        // remainder, so the two always add up to the width. For example, 205 gives
                        // 102 left and 103 right.
                        _bottomViewModel.LeftDistance = pcqtWall.BeamWidth / 2;
                        _bottomViewModel.RightDistance = pcqtWall.BeamWidth - _bottomViewModel.LeftDistance;

                        BeamBottomRebarWindow window = new BeamBottomRebarWindow(_bottomViewModel);
                        window.ShowDialog();

                        // The view model is taken back from the window so that edits made in the
                        // dialog reach PlaceBeamBottomRebars.
                        _bottomViewModel = window.DataContext as BeamBottomRebarViewModel;

                        // Closing without confirming returns Cancelled before any settings are
                        // saved or geometry is created.
                        if (!window.DialogResult.Value)
                        {
                            return Result.Cancelled;
                        }

                        PlaceBeamBottomRebars(family, document, pcqtWall);

                        // Assimilate merges the settings, creation and data transactions into a
                        // single undo step named after the group.
                        transactionStatus = transactionGroup.Assimilate();
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the dialog onward, including geometry failures, rolls
                    // back the whole group, so saved settings and loaded families are discarded as
                    // well.
                    message = e.Message;
                    transactionGroup.RollBack();
                    return Result.Failed;
                }
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// 按窗口返回的视图模型保存配置，在墙族中放置梁底筋（及锚固板），载回项目并保存墙的数据
        /// </summary>
        private void PlaceBeamBottomRebars(Family family, Document document, PCQTWall pcqtWall)
        {
            // 保存设置
            Transaction transactionSetModel = new Transaction(ActiveDocument, "读取配置");
            // Settings are saved before any geometry is built. A failure here is swallowed and
            // does not stop bar creation.
            try
            {
                transactionSetModel.Start();
                ActiveDocument.SetData(strGuid, GetType().Name, _bottomViewModel.Settings);
                transactionSetModel.Commit();
            }
            catch (Exception)
            {
                if (transactionSetModel.HasStarted())
                {
                    transactionSetModel.RollBack();
                }
            }

            _bottomRearModel = _bottomViewModel.Settings;

            // 选择PC墙体外拉伸
            FilteredElementCollector collector = new FilteredElementCollector(document);
            List<Extrusion> extrusions = collector.OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();
            // The wall's main solid extrusion is found by a string marker, looked up under the
            // PCQT GUID first and then the PCQTC GUID. If neither exists, extrusion is null and
            // the next line throws, which Invoke reports as Failed.
            Extrusion extrusion = extrusions.Where(a => a.IsSolid && a.GetData<string>(Resources.PCQTMianExtrusion, "MianExtrusion") != null).FirstOrDefault();
            if (extrusion == null)
            {
                extrusion = extrusions.Where(a => a.IsSolid && a.GetData<string>(Resources.PCQTCMainExtrusionGuid, "MianExtrusion") != null).FirstOrDefault();
            }
            List<PlanarFace> planarFaces = extrusion.GetFaces().ToList();

            // The face found by +X hosts the anchor plate at each bar's end point. The face found
            // by -X hosts the plate at the start point. The +Y face hosts the bar-family
            // instances.
            PlanarFace leftFace = planarFaces.GetFace(XYZ.BasisX);
            PlanarFace rightFace = planarFaces.GetFace(-XYZ.BasisX);
            PlanarFace sideFaceY = planarFaces.GetFace(XYZ.BasisY);

            // 开启事务，创建
            using (Transaction ts = new Transaction(document, "创建梁底筋"))
            {
                ts.Start();

                // 载入锚固板族
                Family cylinder = document.GetFamily("锚固板", FamilyPath + RevitVersion);
                Family profile = document.GetFamily("钢筋轮廓族", FamilyPath + RevitVersion);
                Family rebar = document.GetFamily("PC筋族", FamilyPath + RevitVersion);

                CreateBeamBottomRebars(document, leftFace, rightFace, sideFaceY, pcqtWall, profile, cylinder, rebar);

                ts.Commit();
            }

            // In project mode, the edited family is loaded back with the given load options and
            // its document is closed unsaved. The returned project family replaces the variable,
            // so the data below is written to the family the project now uses.
            if (!ActiveDocument.IsFamilyDocument)
            {
                family = document.LoadFamily(ActiveDocument, new FamilyLoadOptions());
                document.Close(false);
            }

            // 保存数据
            using (Transaction trans = new Transaction(ActiveDocument, "保存数据"))
            {
                // The data is written last because CreateBeamBottomRebars appended the new bars
                // and plates to pcqtWall. Saving earlier would leave them out.
                trans.Start();
                if (pcqtWall is PCQTCWall)
                {
                    PCQTCWall pcqtcWall = pcqtWall as PCQTCWall;
                    family.SetData(Resources.PCQTCWallGuid, "PCQTWallData", pcqtcWall);
                }
                else
                {
                    family.SetData(Resources.PCQTWallGuid, "PCQTWallData", pcqtWall);
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Sets the bar start and end points from the beam stirrup and the settings, finds or
        /// creates the bar material, and gets one or two paths per bar. When neither end is bent
        /// outward and the middle is not bent, it places a straight bar-family instance; otherwise
        /// it sweeps a profile along the path. In both cases it records the bar, and plates where
        /// an end is unbent, on pcqtWall.
        /// </summary>
        private void CreateBeamBottomRebars(Document familyDoc, PlanarFace leftFace, PlanarFace rightFace, PlanarFace sideFaceY, PCQTWall pcqtWall, Family profileFamily, Family elemFamily, Family rebarFamily)
        {
            int moldDiameter = _bottomRearModel.BeamBottomRebarDiameter;
            // 8 is only a fallback for the stirrup diameter when the wall has neither kind of beam
            // stirrup.
            int diameter = 8;
            List<URear> uRears = pcqtWall.URears.Where(a => a.Name == "梁开口箍筋").ToList();
            List<HoopRebar> hoopRebars = pcqtWall.HoopRebars.Where(a => a.Name == "梁闭口箍筋").ToList();

            double totalLength = 0;
            XYZ originLocation = XYZ.Zero;
            // An open stirrup gives the reference point and width first. A closed stirrup, checked
            // second, overrides both when the wall has both kinds. With neither, the origin stays
            // at zero and the width at 0.
            if (uRears.Any())
            {
                URear uRear = uRears.First();
                diameter = uRear.Diameter;
                originLocation = uRear.Location.Add(XYZ.BasisZ * (diameter.MmToFeet()) / 2);
                totalLength = uRear.BottomLength;
            }
            if (hoopRebars.Any())
            {
                HoopRebar hoopRebar = hoopRebars.First();
                diameter = hoopRebar.Diameter;
                // The closed stirrup's centre is lowered by half its height less one stirrup
                // diameter. For a 400 mm high, 8 mm stirrup that is 192 mm down.
                originLocation = hoopRebar.Center.Add(-XYZ.BasisZ * ((hoopRebar.HoopRebarHeigh.MmToFeet()) / 2 - hoopRebar.Diameter.MmToFeet()));
                totalLength = hoopRebar.HoopRebarWidth;
            }

            int protectiveLayerThickness = pcqtWall.ProtectiveLayerThickness;

            double anchorLengthLeft = _bottomRearModel.BeamBottomRebarLeft;
            double anchorLengthRight = _bottomRearModel.BeamBottomRebarRight;
            int sumLength = 0;

            // X starts at the wall's left side length. Y and Z come from the stirrup reference
            // point just computed.
            XYZ leftBottomPoint = XYZ.Zero.Add(XYZ.BasisX * (pcqtWall.LeftSideLength.MmToFeet()));

            if (_bottomRearModel.RebarPosition == BottomRebarPosition.Center)
            {
                leftBottomPoint = new XYZ(leftBottomPoint.X, originLocation.Y, originLocation.Z);
                // For centre placement, Y is moved to the stirrup's -Y edge less the cover, then
                // forward by LeftDistance. With a width of 150, cover of 25 and LeftDistance of
                // 100, that is -(75+25)+100, so the bar stays at the stirrup centre.
                leftBottomPoint = leftBottomPoint.Add(-XYZ.BasisY * ((totalLength.MmToFeet() / 2) + pcqtWall.ProtectiveLayerThickness.MmToFeet()));
                leftBottomPoint = leftBottomPoint.Add(XYZ.BasisY * (_bottomViewModel.LeftDistance.MmToFeet()));
            }
            else
            {
                leftBottomPoint = new XYZ(leftBottomPoint.X, originLocation.Y, originLocation.Z);
                // Otherwise the bar sits just inside the stirrup's -Y leg. For a width of 150, an
                // 8 mm stirrup and a 16 mm bar, Y moves by -(75-8-8) = -59 mm.
                leftBottomPoint = leftBottomPoint.Add(-XYZ.BasisY * ((totalLength.MmToFeet() / 2) - diameter.MmToFeet() - (moldDiameter.MmToFeet()) / 2));
            }
            // Both placements are raised by BeamBottomRebarL plus half the bar diameter. The right
            // point then lies exactly one wall length along +X.
            leftBottomPoint = leftBottomPoint.Add(XYZ.BasisZ * ((_bottomRearModel.BeamBottomRebarL).MmToFeet() + moldDiameter.MmToFeet() / 2));
            XYZ rightBottomPoint = leftBottomPoint.Add(XYZ.BasisX * pcqtWall.Length.MmToFeet());

            //材质的创建
            List<Material> materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            Material material = materials.Where(a => a.Name == "ButtomRebarMaterial").FirstOrDefault();
            // The coloured material is created once by duplicating the first material in the
            // family, and found by name on later runs. This relies on the family already
            // containing at least one material.
            if (material == null)
            {
                material = materials.First().Duplicate("ButtomRebarMaterial");
                Color buttonRebarColor = new Color(127, 223, 255);
                material.Color = buttonRebarColor;
                material.SurfacePatternColor = buttonRebarColor;
                material.CutPatternColor = buttonRebarColor;
            }

            BeamBottomRebarOutBend bottomRebarOutBendTop = _bottomRearModel.BeamBottomRebarOutBend_Left;
            BeamBottomRebarOutBend bottomRebarOutBendDown = _bottomRearModel.BeamBottomRebarOutBend_Right;
            // 获取路径
            List<List<Curve>> lineses = CreateUpAndDownBottomRebars(pcqtWall, leftBottomPoint, rightBottomPoint, anchorLengthLeft, anchorLengthRight, bottomRebarOutBendTop, bottomRebarOutBendDown, moldDiameter);
            // A straight bar-family instance is used only when neither end has an outward bend and
            // the middle has no inner bend. Any bend switches to the swept-profile branch.
            if (_bottomRearModel.BeamBottomRebarInnerBend == BeamBottomRebarInnerBend.None && bottomRebarOutBendTop == BeamBottomRebarOutBend.None && bottomRebarOutBendDown == BeamBottomRebarOutBend.None)
            {
                //  获取钢筋大样
                List<FamilySymbol> symbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();

                FamilySymbol symbol = symbols.First();

                if (!symbol.IsActive)
                {
                    symbol.Activate();
                }

                // Each path here has three segments: left anchor, span and right anchor. With the
                // span longest, index is 1, so its neighbours are the two anchor segments.
                foreach (List<Curve> curves in lineses)
                {
                    // 找到最长的直线
                    Line longestLine = curves.OrderByDescending(a => a.ApproximateLength).First() as Line;
                    int index = curves.IndexOf(longestLine);

                    // 获取上下两端左右两个线段的端点
                    XYZ start = curves[index - 1].GetEndPoint(0);
                    XYZ end = curves[index + 1].GetEndPoint(1);

                    // The line joins the outer ends of both anchors, so it covers the whole bar.
                    // Its centre and direction place the instance, and each side is given half the
                    // length.
                    Line tempLine = Line.CreateBound(start, end);

                    // 在这里创建哦
                    XYZ vec = tempLine.CenterPoint();
                    FamilyInstance ins = familyDoc.FamilyCreate.NewFamilyInstance(sideFaceY.Reference, vec, tempLine.Direction, symbol);

                    ins.LookupParameter("钢筋半径").Set((moldDiameter / 2).MmToFeet());

                    ins.LookupParameter("左侧长度").Set(tempLine.Length / 2);
                    ins.LookupParameter("右侧长度").Set(tempLine.Length / 2);

                    ins.LookupParameter("材质").Set(material.Id);

                    // The hook angles and 15-diameter straight lengths are filled in, but both
                    // hook switches are then set to 0, so the placed bar stays straight.
                    ins.LookupParameter("左侧弯钩角度").Set(0.5 * Math.PI);
                    ins.LookupParameter("右侧弯钩角度").Set(0.5 * Math.PI);

                    ins.LookupParameter("左侧弯钩直段长度").Set(15 * moldDiameter.MmToFeet());
                    ins.LookupParameter("右侧弯钩直段长度").Set(15 * moldDiameter.MmToFeet());

                    ins.LookupParameter("右侧弯钩").Set(0);
                    ins.LookupParameter("左侧弯钩").Set(0);

                    // Plates go at both outer ends, each hosted on the wall face across from it.
                    AddRebarAnchorSlab(familyDoc, start, moldDiameter, rightFace, elemFamily, pcqtWall);
                    AddRebarAnchorSlab(familyDoc, end, moldDiameter, leftFace, elemFamily, pcqtWall);

                    // The hook records keep angle 0 to match the straight bar. The 15-diameter
                    // length and radius 16 are the same values used for the bends in
                    // CreateUpAndDownBottomRebars.
                    Hook hookStart = new Hook
                    {
                        Angle = 0,
                        Length = 15 * moldDiameter,
                        Radius = 16
                    };

                    Hook hookEnd = new Hook
                    {
                        Angle = 0,
                        Length = 15 * moldDiameter,
                        Radius = 16
                    };

                    ComplexShapeRebar complexShapeRebar = new ComplexShapeRebar
                    {
                        Diameter = moldDiameter,
                        ID = ins.Id.IntegerValue.ToString(),
                        Length = tempLine.Length.FeetToMm(2),
                        Name = "填充墙梁底筋",
                        RebarType = pcqtWall.RebarGrade,
                        RebarLines = new List<Line>(),
                        Location = vec,
                        StartHook = hookStart,
                        EndHook = hookEnd
                    };

                    // The recorded line is the whole-bar line rather than the three path segments,
                    // and Location is its centre.
                    complexShapeRebar.RebarLines.Add(tempLine);

                    pcqtWall.ComplexShapeRebars.Add(complexShapeRebar);
                }
            }
            else
            {
                //  获取钢筋大样
                List<FamilySymbol> symbols = profileFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();

                // A profile type is reused when its radius, rounded to 2 decimals in mm, equals
                // the exact half diameter, the radius a new type is given (12.5 mm for a 25 mm
                // bar, whose new type is still named after the truncated 12).
                FamilySymbol symbol = symbols.Where(a => a.LookupParameter("轮廓半径").AsDouble().Feet2Mm(2) == moldDiameter / 2.0).FirstOrDefault();

                // A missing profile type is made by duplicating the first one and setting its
                // radius to the exact half diameter, which the lookup above will match on the next
                // run.
                if (symbol == null)
                {
                    symbol = symbols.First().Duplicate(string.Format("钢筋轮廓半径{0}", moldDiameter / 2)) as FamilySymbol;
                    symbol.LookupParameter("轮廓半径").Set((moldDiameter / 2.0).MmToFeet());
                }
                if (!symbol.IsActive)
                {
                    symbol.Activate();
                }

                // 创建扫描放样
                foreach (List<Curve> curves in lineses)
                {
                    // Path ends decide where plates go. A plate is added only on a side without an
                    // outward bend, since a bent end gets a hook instead.
                    XYZ start = curves.First().GetEndPoint(0);
                    XYZ end = curves.Last().GetEndPoint(1);

                    // 在这里创建哦
                    if (bottomRebarOutBendTop == BeamBottomRebarOutBend.None)
                    {
                        XYZ position = start;
                        AddRebarAnchorSlab(familyDoc, position, moldDiameter, rightFace, elemFamily, pcqtWall);
                    }

                    if (bottomRebarOutBendDown == BeamBottomRebarOutBend.None)
                    {
                        XYZ position = end;
                        AddRebarAnchorSlab(familyDoc, position, moldDiameter, leftFace, elemFamily, pcqtWall);
                    }

                    //如果有弯曲的话,（弯曲默认为90度）

                    int rebarLength = 0;
                    ReferenceArray referenceArray = new ReferenceArray();
                    // Each path segment becomes a temporary model curve so the sweep can reference
                    // it. rebarLength sums every segment in mm, arcs included, giving the full
                    // developed length.
                    foreach (Curve curve in curves)
                    {
                        ModelCurve modelCurve = null;
                        if (curve is Line)
                        {
                            modelCurve = Utils.FamilyModelCurveUtils.CreateModelCurve(familyDoc, curve as Line);
                        }
                        else
                        {
                            modelCurve = Utils.FamilyModelCurveUtils.CreateModelCurve(familyDoc, curve as Arc);
                        }
                        referenceArray.Append(modelCurve.GeometryCurve.Reference);
                        rebarLength += curve.Length.FeetToMm(2);
                    }

                    // This small circle is only the starting profile for NewSweep. The profile
                    // family parameter set next switches the sweep to the chosen profile type.
                    Arc arc = Arc.Create(ApiChange.MultiVersionApi.NewPlane(XYZ.BasisZ, XYZ.Zero), 0.01968503937007874 / 2.0, 0, 2 * Math.PI);
                    CurveArrArray crossSectionAry = new CurveArrArray();
                    CurveArray crossSection = new CurveArray();
                    crossSection.Append(arc);
                    crossSectionAry.Append(crossSection);

                    // 创建扫掠实体
                    SweepProfile profile = familyDoc.Application.Create.NewCurveLoopsProfile(crossSectionAry);
                    Sweep swept = familyDoc.FamilyCreate.NewSweep(true, referenceArray, profile, 0, ProfilePlaneLocation.Start);
                    swept.get_Parameter(BuiltInParameter.PROFILE_FAMILY_NAME_PARAM).Set(symbol.Id);
                    swept.LookupParameter("材质").Set(material.Id);
                    // The temporary model curves are deleted once the sweep exists.
                    for (int i = 0; i < referenceArray.Size; i++)
                    {
                        ElementId elementId = referenceArray[i].ElementId;
                        familyDoc.Delete(elementId);
                    }

                    // 创建钢筋属性
                    Hook hookStart = new Hook
                    {
                        Angle = 0,
                        Length = 15 * moldDiameter,
                        Radius = 16
                    };

                    Hook hookEnd = new Hook
                    {
                        Angle = 0,
                        Length = 15 * moldDiameter,
                        Radius = 16
                    };
                    // The hook angle records the outward bend direction: +90 for Up, -90 for Down,
                    // and 0 when that end is not bent.
                    if (_bottomRearModel.BeamBottomRebarOutBend_Left == BeamBottomRebarOutBend.Up)
                    {
                        hookStart.Angle = 90;
                    }
                    else if (_bottomRearModel.BeamBottomRebarOutBend_Left == BeamBottomRebarOutBend.Down)
                    {
                        hookStart.Angle = -90;
                    }

                    if (_bottomRearModel.BeamBottomRebarOutBend_Right == BeamBottomRebarOutBend.Up)
                    {
                        hookEnd.Angle = 90;
                    }
                    else if (_bottomRearModel.BeamBottomRebarOutBend_Right == BeamBottomRebarOutBend.Down)
                    {
                        hookEnd.Angle = -90;
                    }

                    // 创建钢筋线编辑器
                    ComplexShapeRebar complexShapeRebar = new ComplexShapeRebar
                    {
                        Diameter = moldDiameter,
                        ID = swept.Id.IntegerValue.ToString(),
                        Length = rebarLength,
                        Name = "填充墙梁底筋",
                        RebarType = pcqtWall.RebarGrade,
                        RebarLines = new List<Line>(),
                        StartHook = hookStart,
                        EndHook = hookEnd
                    };

                    // A bent left end puts its leg and arc at indices 0 and 1. A bent right end
                    // puts its arc and leg at the last two indices. Removing them leaves only the
                    // straight run. This changes the list in place, which is fine because each
                    // path is used once.
                    if (curves[1] is Arc)
                    {
                        curves.RemoveRange(0, 2);
                    }
                    if (curves[curves.Count - 2] is Arc)
                    {
                        curves.RemoveRange(curves.Count - 2, 2);
                    }

                    foreach (Curve linesCurve in curves)
                    {
                        if (linesCurve is Line)
                        {
                            complexShapeRebar.RebarLines.Add(linesCurve as Line);
                        }
                    }

                    // Location is the centre of the longest remaining straight line, normally the
                    // main span.
                    complexShapeRebar.Location = complexShapeRebar.RebarLines.OrderByDescending(a => a.ApproximateLength).First().CenterPoint();

                    pcqtWall.ComplexShapeRebars.Add(complexShapeRebar);
                }
            }
        }

        /// <summary>
        /// 创建一根梁底筋
        /// </summary>
        /// <returns></returns>
        private List<List<Curve>> CreateUpAndDownBottomRebars(PCQTWall pcqtWall, XYZ leftOrigin, XYZ rightOrigin, double leftAnchorLenghth, double rightAnchorLenghth, BeamBottomRebarOutBend outBend_Left, BeamBottomRebarOutBend outbend_Right, int diameter)
        {
            // minY is the smallest start Y among the profile curves whose centre lies above the
            // beam-bottom height (LevelHeight - BeamHeight + BeamOverLevelHeight, in mm). It is
            // the base for mirroring the second bar.
            var minY = 0d;
            if (pcqtWall.Profiles != null && pcqtWall.Profiles.Any())
            {
                minY = pcqtWall.Profiles.Where(a => a.CenterPoint().Z.FeetToMm(2) > pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight).Min(a => a.GetEndPoint(0).Y);
            }
            var difference = 0d;
            // Later, maxValue less difference always works out to BeamWidth: when Width exceeds
            // BeamWidth, the Width cancels out; otherwise difference is 0 and maxValue is
            // BeamWidth.
            if (pcqtWall.Width > pcqtWall.BeamWidth)
            {
                difference = pcqtWall.Width - pcqtWall.BeamWidth;
            }
            //锚固长度
            List<Curve> lines = new List<Curve>();
            // In both bent cases the bar is shifted by 20 mm, in +Y for Inner and +Z for Up, over
            // the 120 mm between 20 mm and 140 mm from each end of the wall length. The outer
            // anchors run on the shifted level and the middle span stays on the origin level.
            int coefficientFactor = 20;
            double tan9Angle = Math.Tan(1.0 / 6);

            switch (_bottomRearModel.BeamBottomRebarInnerBend)
            {
                case BeamBottomRebarInnerBend.Inner:

                    var m = leftOrigin.Add(XYZ.BasisX * (coefficientFactor * 7).MmToFeet());

                    var n = m.Add(-XYZ.BasisX * (coefficientFactor * 6).MmToFeet());
                    n = n.Add(XYZ.BasisY * coefficientFactor.MmToFeet());

                    // For a 3000 mm wall, the span runs from 140 to 2860 mm and the joggles from
                    // 20 to 140 and 2860 to 2980 mm. The anchors reach from -leftAnchor to
                    // 3000+rightAnchor, the same outer ends as the straight case.
                    var line1 = Line.CreateBound(m, n);
                    var line2 = Line.CreateBound(m, m.Add(XYZ.BasisX * (pcqtWall.Length - 14 * coefficientFactor).MmToFeet()));
                    var line3 = Line.CreateBound(n, n.Add(-XYZ.BasisX * (coefficientFactor + leftAnchorLenghth).MmToFeet()));
                    var line4 = Line.CreateBound(line2.GetEndPoint(1), n.Add(XYZ.BasisX * (pcqtWall.Length - 2 * coefficientFactor).MmToFeet()));
                    var line5 = Line.CreateBound(line4.GetEndPoint(1), line4.GetEndPoint(1).Add(XYZ.BasisX * (coefficientFactor + rightAnchorLenghth).MmToFeet()));

                    // Each segment is turned to run toward +X so that, once sorted by start X
                    // below, the segments form one continuous path from left to right.
                    if (line1.GetEndPoint(0).X.CompareTo(line1.GetEndPoint(1).X) > 0)
                        line1 = line1.CreateReversed() as Line;
                    if (line2.GetEndPoint(0).X.CompareTo(line2.GetEndPoint(1).X) > 0)
                        line2 = line2.CreateReversed() as Line;
                    if (line3.GetEndPoint(0).X.CompareTo(line3.GetEndPoint(1).X) > 0)
                        line3 = line3.CreateReversed() as Line;
                    if (line4.GetEndPoint(0).X.CompareTo(line4.GetEndPoint(1).X) > 0)
                        line4 = line4.CreateReversed() as Line;
                    if (line5.GetEndPoint(0).X.CompareTo(line5.GetEndPoint(1).X) > 0)
                        line5 = line5.CreateReversed() as Line;

                    lines.Add(line1);
                    lines.Add(line2);
                    lines.Add(line3);
                    lines.Add(line4);
                    lines.Add(line5);

                    break;
                case BeamBottomRebarInnerBend.Up:

                    var arcPointM = leftOrigin.Add(XYZ.BasisX * (coefficientFactor * 7).MmToFeet());
                    var arcPointN = arcPointM.Add(-XYZ.BasisX * (coefficientFactor * 6).MmToFeet());
                    arcPointN = arcPointN.Add(XYZ.BasisZ * coefficientFactor.MmToFeet());

                    var arcLine1 = Line.CreateBound(arcPointM, arcPointN);
                    var arcLine2 = Line.CreateBound(arcPointM, arcPointM.Add(XYZ.BasisX * (pcqtWall.Length - 14 * coefficientFactor).MmToFeet()));
                    var arcLine3 = Line.CreateBound(arcPointN, arcPointN.Add(-XYZ.BasisX * (coefficientFactor + leftAnchorLenghth).MmToFeet()));
                    var arcLine4 = Line.CreateBound(arcLine2.GetEndPoint(1), arcPointN.Add(XYZ.BasisX * (pcqtWall.Length - 2 * coefficientFactor).MmToFeet()));
                    var arcLine5 = Line.CreateBound(arcLine4.GetEndPoint(1), arcLine4.GetEndPoint(1).Add(XYZ.BasisX * (coefficientFactor + rightAnchorLenghth).MmToFeet()));

                    if (arcLine1.GetEndPoint(0).X.CompareTo(arcLine1.GetEndPoint(1).X) > 0)
                        arcLine1 = arcLine1.CreateReversed() as Line;
                    if (arcLine2.GetEndPoint(0).X.CompareTo(arcLine2.GetEndPoint(1).X) > 0)
                        arcLine2 = arcLine2.CreateReversed() as Line;
                    if (arcLine3.GetEndPoint(0).X.CompareTo(arcLine3.GetEndPoint(1).X) > 0)
                        arcLine3 = arcLine3.CreateReversed() as Line;
                    if (arcLine4.GetEndPoint(0).X.CompareTo(arcLine4.GetEndPoint(1).X) > 0)
                        arcLine4 = arcLine4.CreateReversed() as Line;
                    if (arcLine5.GetEndPoint(0).X.CompareTo(arcLine5.GetEndPoint(1).X) > 0)
                        arcLine5 = arcLine5.CreateReversed() as Line;

                    lines.Add(arcLine1);
                    lines.Add(arcLine2);
                    lines.Add(arcLine3);
                    lines.Add(arcLine4);
                    lines.Add(arcLine5);

                    break;
                case BeamBottomRebarInnerBend.None:
                    // Straight case: the left anchor, the span from the left to the right point,
                    // and the right anchor, meeting end to end.
                    var start = leftOrigin.Add(-XYZ.BasisX * leftAnchorLenghth.MmToFeet());
                    var end = rightOrigin.Add(XYZ.BasisX * rightAnchorLenghth.MmToFeet());

                    var line6 = Line.CreateBound(start, leftOrigin);
                    var line7 = Line.CreateBound(leftOrigin, rightOrigin);
                    var line8 = Line.CreateBound(rightOrigin, end);

                    lines.Add(line6);
                    lines.Add(line7);
                    lines.Add(line8);

                    break;
            }

            //此时Lines中的线是直角线
            lines = lines.OrderBy(a => a.GetEndPoint(0).X).ToList();
            // The outermost segments are captured before bends are inserted. Both switches build
            // their replacements from these captured curves.
            Curve firstCurve = lines.First();
            Curve lastCurve = lines.Last();

            XYZ firstP = firstCurve.GetEndPoint(0);
            XYZ endP = lastCurve.GetEndPoint(1);

            double offset = 16;
            // childOffset is the bend radius to the bar centreline and insideOffset the inward
            // shift of the bend. For a 16 mm bar they are 24 and 32 mm, and the hook leg is 240
            // mm.
            double childOffset = offset + diameter / 2.0;
            double insideOffset = offset + diameter;

            //外弯
            switch (outBend_Left)
            {
                case BeamBottomRebarOutBend.Up:
                    // A left bend replaces the first segment with three pieces in path order: a
                    // leg 15 diameters long, a quarter arc centred childOffset above or below the
                    // shifted end, and a line from the arc to the original segment's far end.
                    firstP = firstP.Add(XYZ.BasisX * insideOffset.MmToFeet());
                    Plane up = ApiChange.MultiVersionApi.NewPlane(XYZ.BasisY.Negate(), firstP.Add(XYZ.BasisZ * childOffset.MmToFeet()));
                    Arc upArc = Arc.Create(up, childOffset.MmToFeet(), Math.PI * 1.5, 2 * Math.PI);

                    XYZ upEndP = upArc.GetEndPoint(0).Add(XYZ.BasisZ * 15 * diameter.MmToFeet());
                    Line upLine = Line.CreateBound(upEndP, upArc.GetEndPoint(0));

                    lines.Insert(0, upLine);
                    lines.Insert(1, upArc);

                    Line upToLine = Line.CreateBound(upArc.GetEndPoint(1), firstCurve.GetEndPoint(1));
                    lines.Insert(2, upToLine);

                    lines.Remove(firstCurve);
                    break;

                case BeamBottomRebarOutBend.Down:
                    firstP = firstP.Add(XYZ.BasisX * insideOffset.MmToFeet());
                    Plane down = ApiChange.MultiVersionApi.NewPlane(XYZ.BasisY, firstP.Add(-XYZ.BasisZ * childOffset.MmToFeet()));

                    Arc downArc = Arc.Create(down, childOffset.MmToFeet(), Math.PI * 1.5, 2 * Math.PI);
                    XYZ downEndP = downArc.GetEndPoint(0).Add(-XYZ.BasisZ * 15 * diameter.MmToFeet());
                    Line downLine = Line.CreateBound(downEndP, downArc.GetEndPoint(0));

                    lines.Insert(0, downLine);
                    lines.Insert(1, downArc);

                    Line downToLine = Line.CreateBound(downArc.GetEndPoint(1), firstCurve.GetEndPoint(1));
                    lines.Insert(2, downToLine);

                    lines.Remove(firstCurve);

                    break;

                case BeamBottomRebarOutBend.None:
                    break;
            }

            switch (outbend_Right)
            {
                case BeamBottomRebarOutBend.Up:
                    // A right bend mirrors the left one. The last segment is replaced by a line
                    // from its start to the arc, the quarter arc from 0 to π/2, and the leg
                    // leaving the arc's end. All three are appended so the path order is kept.
                    endP = endP.Add(-XYZ.BasisX * insideOffset.MmToFeet());
                    Plane upEnd = ApiChange.MultiVersionApi.NewPlane(XYZ.BasisY.Negate(), endP.Add(XYZ.BasisZ * childOffset.MmToFeet()));
                    Arc upEndArc = Arc.Create(upEnd, childOffset.MmToFeet(), 0, Math.PI / 2);

                    XYZ downEndP = upEndArc.GetEndPoint(1).Add(XYZ.BasisZ * 15 * diameter.MmToFeet());
                    Line downEndLine = Line.CreateBound(upEndArc.GetEndPoint(1), downEndP);

                    lines.Remove(lastCurve);

                    Line lastToLine = Line.CreateBound(lastCurve.GetEndPoint(0), upEndArc.GetEndPoint(0));

                    lines.Add(lastToLine);
                    lines.Add(upEndArc);
                    lines.Add(downEndLine);

                    break;

                case BeamBottomRebarOutBend.Down:
                    endP = endP.Add(-XYZ.BasisX * insideOffset.MmToFeet());
                    Plane downEnd = ApiChange.MultiVersionApi.NewPlane(XYZ.BasisY, endP.Add(-XYZ.BasisZ * childOffset.MmToFeet()));
                    Arc downEndArc = Arc.Create(downEnd, childOffset.MmToFeet(), 0, Math.PI / 2);

                    XYZ uPEndP = downEndArc.GetEndPoint(1).Add(-XYZ.BasisZ * 15 * diameter.MmToFeet());
                    Line uEndLine = Line.CreateBound(downEndArc.GetEndPoint(1), uPEndP);

                    lines.Remove(lastCurve);

                    Line downLastToLine = Line.CreateBound(lastCurve.GetEndPoint(0), downEndArc.GetEndPoint(0));

                    lines.Add(downLastToLine);
                    lines.Add(downEndArc);
                    lines.Add(uEndLine);

                    break;

                case BeamBottomRebarOutBend.None:
                    break;
            }

            #region 对钢筋进行偏移

            List<Curve> lines1 = new List<Curve>();
            // Each point moves in Y by BeamWidth - 2·(its distance from minY). This mirrors the
            // bar across Y = minY + BeamWidth/2, so with a 200 mm beam a point 50 mm above minY
            // moves to 150 mm above.
            int maxValue = Math.Max(pcqtWall.BeamWidth, pcqtWall.Width);

            for (int i = 0; i < lines.Count; i++)
            {
                List<Curve> arcLines = new List<Curve>();
                Curve in_Line = lines[i];
                var cPoint = in_Line.GetEndPoint(0);
                var sPoint = in_Line.GetEndPoint(1);
                if (in_Line is Line)
                {
                    Line line_Line = Line.CreateBound(
                        cPoint.Add(XYZ.BasisY * (maxValue.MmToFeet() - 2 * Math.Abs(cPoint.Y - minY) - difference.MmToFeet())),
                        sPoint.Add(XYZ.BasisY * (maxValue.MmToFeet() - 2 * Math.Abs(sPoint.Y - minY) - difference.MmToFeet())));
                    lines1.Add(line_Line);
                }
                else
                {
                    Arc arc = in_Line as Arc;
                    // An arc is rebuilt through its mirrored ends and its mirrored midpoint,
                    // because three points fix the arc and keep its bend direction.
                    var centerPoint = GetArcMidPoint(arc);
                    Arc line_arc = Arc.Create(
                        cPoint.Add(XYZ.BasisY * (maxValue.MmToFeet() - 2 * Math.Abs(cPoint.Y - minY) - difference.MmToFeet())),
                        sPoint.Add(XYZ.BasisY * (maxValue.MmToFeet() - 2 * Math.Abs(sPoint.Y - minY) - difference.MmToFeet())),
                        centerPoint.Add(XYZ.BasisY * (maxValue.MmToFeet() - 2 * Math.Abs(centerPoint.Y - minY) - difference.MmToFeet())));
                    lines1.Add(line_arc);
                }
            }

            List<List<Curve>> returnValues = new List<List<Curve>>();

            // InnerSide and Center return the unmirrored path, OutSide returns only the mirrored
            // one, and any other position returns both, which produces two bars.
            if (_bottomRearModel.RebarPosition == BottomRebarPosition.InnerSide || _bottomRearModel.RebarPosition == BottomRebarPosition.Center)
            {
                returnValues.Add(lines);
            }
            else if (_bottomRearModel.RebarPosition == BottomRebarPosition.OutSide)
            {
                returnValues.Add(lines1);
            }
            else
            {
                returnValues.Add(lines);
                returnValues.Add(lines1);
            }

            #endregion

            return returnValues;
        }

        /// <summary>
        /// 获取弧线中点
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        private XYZ GetArcMidPoint(Arc arc)
        {
            var xyz = arc.Center;
            // The ray from the centre through the chord midpoint, extended by one radius, ends
            // outside the circle. For arcs shorter than a half circle, like the quarter bends
            // here, it crosses the arc once, at its midpoint.
            var chordMidPoint = (arc.GetEndPoint(0).Add(arc.GetEndPoint(1))) * 0.5;
            var tempLine = Line.CreateBound(xyz, chordMidPoint);
            tempLine = Line.CreateBound(xyz, chordMidPoint.Add(tempLine.Direction * arc.Radius));

            //获取交点坐标
            var result_xyz = LineUtils.GetIntersectPoint(tempLine, arc);
            return result_xyz;
        }

        private void AddRebarAnchorSlab(Document familyDoc, XYZ position, int rebarDiameter, PlanarFace planarFace, Family elemFamily, PCQTWall pcqtWall)
        {
            // The first type of the plate family is used for every plate, and it is activated
            // before placement.
            List<FamilySymbol> elemSymbols = elemFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            FamilySymbol elemsymbol = elemSymbols.First();

            if (!elemsymbol.IsActive)
            {
                elemsymbol.Activate();
            }

            // The normal crossed with Z gives a horizontal direction lying in a vertical host
            // face, which is used as the instance's reference direction.
            XYZ normal = planarFace.FaceNormal.CrossProduct(XYZ.BasisZ);
            FamilyInstance instance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace, position, normal, elemsymbol);

            // 创建锚固板，设参数
            instance.LookupParameter("钢筋直径").Set(rebarDiameter.MmToFeet());

            // 获取锚固板外径查表
            int anchorSlabDiameter = PCQTWallUtils.GetAnchorSlabOutDiameter(rebarDiameter);
            // The plate's outer diameter comes from a lookup keyed on the bar diameter. The same
            // value is stored on the record below.
            instance.LookupParameter("外径").Set(anchorSlabDiameter.MmToFeet());

            // 获取锚固板数据
            AnchorSlab anchorSlab = new AnchorSlab
            {
                ID = instance.Id.ToString(),
                Location = new DbXYZ(position.X, position.Y, position.Z),
                Name = "锚固板",
                OutDiameter = anchorSlabDiameter
            };
            // Location stores the placement point's raw coordinates, in feet, as passed in.
            pcqtWall.AnchorSlabs.Add(anchorSlab);
        }
    }
}

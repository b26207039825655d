/*
 * Adds a secondary beam to a precast infill wall family: it cuts an opening into the wall's main
 * extrusion, places added stirrups on both sides of the opening and hanging bars beneath it, and
 * records all of these in the wall data stored on the family. Invoke runs inside one transaction
 * group. It takes the family either from the open family document or from a picked wall instance
 * opened with EditFamily, reads the wall data and the saved settings, and shows
 * SecondaryBeamWindow for input. AddSecondaryBeam then saves the settings, checks the position,
 * and calls SetOpening, AddedStirrupRebar and AddedHangRebar in that order inside one family
 * transaction; all three append records to the same PCQTWall object. Afterwards the family is
 * loaded back into the project when needed, and the changed wall data is written onto it. Lengths
 * in the wall data and settings are millimetres and are converted to feet before they reach the
 * Revit API.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCQTCommon.SecondaryBeam.ViewModels;
using solraLor.XB.App.PCQTCommon.SecondaryBeam.Views;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Filters;
using solraLor.XB.Utilities.FamilyUtils;
using NewApplication = solraLor.XB.App.ApiChange.MultiVersionApi;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeam
{
    [Transaction(TransactionMode.Manual)]
    public class SecondaryBeamCommand : BaseCommand
    {
        /// <summary>
        /// Enables the ribbon button only when the base check passes, functionControl is non-empty
        /// and contains "填充墙", and, when the ribbon item's Tag holds a UIApplication, a document is
        /// open in it.
        /// </summary>
        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            if (string.IsNullOrEmpty(functionControl)
                || !functionControl.Contains("有窗填充墙") && !functionControl.Contains("填充墙"))
            {
                return false;
            }

            if (parameter.Tag is UIApplication uiApplication)
            {
                return uiApplication.ActiveUIDocument != null;
            }

            // A Tag that is not a UIApplication leaves the button enabled.
            return true;
        }

        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var status = TransactionStatus.Uninitialized;
            // The group covers transactions on ActiveDocument only. When a project is active, the
            // family edits happen in the separate document returned by EditFamily and come back
            // through LoadFamily.
            using (var transGroup = new TransactionGroup(ActiveDocument, "添加次梁"))
            {
                try
                {
                    if (transGroup.Start() == TransactionStatus.Started)
                    {
                        Autodesk.Revit.DB.Family family = null;
                        Autodesk.Revit.DB.Document familyDoc = null;
                        // In the family editor the open document is itself the wall family;
                        // otherwise the user picks a placed wall and its family is opened for
                        // editing.
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            familyDoc = ActiveDocument;
                            family = familyDoc.OwnerFamily;
                        }
                        else
                        {
                            try
                            {
                                // The filter accepts only family instances whose family carries
                                // wall data under either the PCQTWall key or the PCQTCWall key,
                                // both stored under the field name "PCQTWallData".
                                var reference = ActiveUIDocument.Selection.PickObject(ObjectType.Element, new SelectionFilterByFunc(x =>
                                {
                                    if (x is FamilyInstance familyInstance)
                                    {
                                        return familyInstance?.Symbol.Family.GetData<PCQTWall>(Resources.PCQTWallGuid, "PCQTWallData") != null
                                        || familyInstance?.Symbol.Family.GetData<PCQTCWall>(Resources.PCQTCWallGuid, "PCQTWallData") != null;
                                    }
                                    return false;
                                }, true), "请选择填充墙实例");
                                if (reference == null)
                                {
                                    TaskDialog.Show("示例科技", "请选择填充墙实例");
                                    return Result.Cancelled;
                                }

                                var wallInstance = ActiveDocument.GetElement(reference.ElementId) as FamilyInstance;

                                family = wallInstance.Symbol.Family;
                                familyDoc = ActiveDocument.EditFamily(family);
                            }
                            catch
                            {
                                // Cancelling the pick makes PickObject throw, so a cancelled pick
                                // ends here as Failed rather than Cancelled, as does any failure
                                // of EditFamily.
                                return Result.Failed;
                            }
                        }

                        // PCQTCWall data is read into a PCQTWall variable, so it is a subtype; the
                        // runtime type decides later which key the data is written back under.
                        var pcqtWall = family.GetData<PCQTWall>(Resources.PCQTWallGuid, "PCQTWallData");
                        if (pcqtWall == null)
                        {
                            pcqtWall = family.GetData<PCQTCWall>(Resources.PCQTCWallGuid, "PCQTWallData");
                        }

                        var secondaryBeamViewModel = new SecondaryBeamViewModel
                        {
                            PcqtWall = pcqtWall
                        };
                        // Stored settings are keyed by strGuid and this class's name, and defaults
                        // are used when none exist. The beam height is then recomputed from the
                        // wall on every run as BeamHeight − (LevelHeight − TotalHeight −
                        // BottomOffset); for example 600 − (3000 − 2900 − 0) = 500.
                        var trans = new Transaction(ActiveDocument, "读取配置");
                        try
                        {
                            trans.Start();
                            secondaryBeamViewModel.Settings = ActiveDocument.GetData<SecondaryBeamModel>(strGuid, GetType().Name);
                            if(secondaryBeamViewModel.Settings == null)
                            {
                                secondaryBeamViewModel.Settings = new SecondaryBeamModel();
                            }
                            secondaryBeamViewModel.Settings.BeamHeight = pcqtWall.BeamHeight - (pcqtWall.LevelHeight - pcqtWall.TotalHeight - pcqtWall.BottomOffset);
                            trans.Commit();
                        }
                        catch (Exception)
                        {
                            // A failure while reading is rolled back and swallowed, and the
                            // command carries on with whatever Settings holds.
                            if (trans.HasStarted())
                            {
                                trans.RollBack();
                            }
                        }

                        // The two remaining clearances are derived so the dialog can show all four
                        // sides. For example, wall Length 3000, LeftDistance 1000 and beam width
                        // 200 give RightDistance 1800. TopDistance is the wall beam height less
                        // the bottom distance and the secondary beam height.
                        secondaryBeamViewModel.TopDistance = pcqtWall.BeamHeight - secondaryBeamViewModel.BottomDistance - secondaryBeamViewModel.Settings.BeamHeight;
                        secondaryBeamViewModel.RightDistance = pcqtWall.Length - secondaryBeamViewModel.LeftDistance - secondaryBeamViewModel.Settings.BeamWidth;
                        var secondaryBeamWindow = new SecondaryBeamWindow(secondaryBeamViewModel);
                        secondaryBeamWindow.ShowDialog();
                        // Closing the window without confirming returns Failed, and the
                        // transaction group is never assimilated.
                        if (!secondaryBeamWindow.DialogResult.Value)
                        {
                            return Result.Failed;
                        }

                        var newSecondaryBeamViewModel = secondaryBeamWindow.DataContext as SecondaryBeamViewModel;

                        // A Cancelled result from the range checks is passed straight back, also
                        // without assimilating the group.
                        var result = AddSecondaryBeam(family, familyDoc, pcqtWall, newSecondaryBeamViewModel);
                        if (result != Result.Succeeded)
                        {
                            return result;
                        }

                        // The whole command becomes one undo step. Any exception rolls back every
                        // inner transaction and Failed is returned.
                        status = transGroup.Assimilate();
                    }
                }
                catch (Exception ex)
                {
                    // The message goes back to Revit with the Failed result, and RollBack undoes
                    // every transaction already committed in the group.
                    message = ex.Message;
                    transGroup.RollBack();
                    return Result.Failed;
                }
            }

            // Also reached when transGroup.Start does not return Started, in which case nothing
            // has been done.
            return Result.Succeeded;
        }

        /// <summary>
        /// 按窗口返回的视图模型保存配置，在墙族中开次梁洞口、放附加箍筋和吊筋，载回项目并保存墙的数据
        /// </summary>
        private Result AddSecondaryBeam(Family family, Document familyDoc, PCQTWall pcqtWall, SecondaryBeamViewModel newSecondaryBeamViewModel)
        {
            // Settings are saved to ActiveDocument before the range checks, so the values entered
            // in the dialog are kept for the next run even when a check then cancels. A failed
            // save is rolled back and ignored.
            var modelTrans = new Transaction(ActiveDocument, "保存配置");
            try
            {
                modelTrans.Start();
                ActiveDocument.SetData<SecondaryBeamModel>(strGuid, GetType().Name, newSecondaryBeamViewModel.Settings);
                modelTrans.Commit();
            }
            catch (Exception)
            {
                if (modelTrans.HasStarted())
                {
                    modelTrans.RollBack();
                }
            }

            // LeftDistance must lie in [0, wall Length] and BottomDistance in [0, wall
            // BeamHeight]. The secondary beam's own width and height are not part of these checks.
            if (newSecondaryBeamViewModel.LeftDistance < 0 || newSecondaryBeamViewModel.LeftDistance > pcqtWall.Length)
            {
                TaskDialog.Show("示例科技", "输入的参数从超出了的尺寸范围");
                return Result.Cancelled;
            }

            if (newSecondaryBeamViewModel.BottomDistance < 0 || newSecondaryBeamViewModel.BottomDistance > pcqtWall.BeamHeight)
            {
                TaskDialog.Show("示例科技", "输入的参数从超出了的尺寸范围");
                return Result.Cancelled;
            }
            // The opening, the geometry combination and all rebar instances are created in this
            // one transaction on familyDoc. familyDoc is ActiveDocument in the family editor and
            // the document from EditFamily otherwise.
            using (var familyTrans = new Transaction(familyDoc, "放置预埋件实例"))
            {
                familyTrans.Start();

                // The main body is the first solid extrusion tagged with "MianExtrusion" data,
                // looked up first under the PCQTMianExtrusion key and then under the
                // PCQTCMainExtrusionGuid key. The non-solid extrusions in this list are combined
                // with it later.
                var extrusions = new FilteredElementCollector(familyDoc).OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();
                var mainExtrusion = extrusions.Where(a => a.IsSolid && a.GetData<string>(Resources.PCQTMianExtrusion, "MianExtrusion") != null).FirstOrDefault();
                if (mainExtrusion == null)
                {
                    mainExtrusion = extrusions.Where(a => a.IsSolid && a.GetData<string>(Resources.PCQTCMainExtrusionGuid, "MianExtrusion") != null).FirstOrDefault();
                }
                // addedStirrupFace is what GeometryUtils.GetFace returns for −X, and planarFace is
                // what it returns for +Z. Which of the two hosts the added stirrups depends on the
                // stirrup kind found below.
                var faces = PcbFloorUitils.GetFaces(mainExtrusion).ToList();
                var addedStirrupFace = GeometryUtils.GetFace(faces, -XYZ.BasisX);
                var planarFace = GeometryUtils.GetFace(faces, XYZ.BasisZ);
                // Each of the three families is fetched by name, with a path built from FamilyPath
                // and RevitVersion.
                var profileFamily = FamilyTools.GetFamily(familyDoc, "钢筋轮廓族", FamilyPath + RevitVersion);
                var addedStirrupFamily = FamilyTools.GetFamily(familyDoc, "楼梯箍筋", FamilyPath + RevitVersion);
                var uAddedStirrupFamily = FamilyTools.GetFamily(familyDoc, "U型钢筋族-基于面", FamilyPath + RevitVersion);
                Family hoopRebarFamily = null;
                // The entered offsets are converted to whole millimetres before they are used for
                // positions.
                var left = Convert.ToInt32(newSecondaryBeamViewModel.LeftDistance);
                var bottom = Convert.ToInt32(newSecondaryBeamViewModel.BottomDistance);
                // 8 mm is the stirrup diameter AddedHangRebar uses for its cover offsets when the
                // wall has neither kind of beam stirrup.
                var stirrupDiameter = 8;
                // Open stirrups named "梁开口箍筋" take precedence. The first one sets the diameter and
                // serves as the template, and added open stirrups go on the +Z face with the
                // face-based U family. Only when there are none are closed stirrups named "梁闭口箍筋"
                // used, hosted on the −X face with the "楼梯箍筋" family.
                var uRears = pcqtWall.URears.Where(a => a.Name == "梁开口箍筋").ToList();
                var hoopRebars = pcqtWall.HoopRebars.Where(a => a.Name == "梁闭口箍筋").ToList();
                PlanarFace addedStirrupplanarFace = null;
                PCRebar pcRebarStirrup = null;
                if (uRears.Any())
                {
                    stirrupDiameter = uRears.First().Diameter;
                    hoopRebarFamily = uAddedStirrupFamily;
                    addedStirrupplanarFace = planarFace;
                    pcRebarStirrup = uRears.First();

                }
                else if (hoopRebars.Any())
                {
                    stirrupDiameter = hoopRebars.First().Diameter;
                    hoopRebarFamily = addedStirrupFamily;
                    addedStirrupplanarFace = addedStirrupFace;
                    pcRebarStirrup = hoopRebars.First();
                }

                // profileStartY is the smallest start-point Y among the wall profile curves whose
                // centre lies above the beam bottom (LevelHeight − BeamHeight +
                // BeamOverLevelHeight, in mm). It is in feet, and it stays 0 when the wall has no
                // profiles. If profiles exist but none lie above that height, Min throws and the
                // outer catch fails the command.
                double profileStartY = 0;
                if (pcqtWall.Profiles != null && pcqtWall.Profiles.Any())
                {
                    profileStartY = pcqtWall.Profiles.Where(a => a.CenterPoint().Z.FeetToMm(2) > pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight).Min(a => a.GetEndPoint(0).Y);
                }
                // origin is the lower corner of the opening, at X = LeftSideLength + left and Z =
                // LevelHeight − BeamHeight + BeamOverLevelHeight + bottom. For example,
                // LeftSideLength 0, left 1000, LevelHeight 3000, BeamHeight 600,
                // BeamOverLevelHeight 0 and bottom 100 put it at X 1000 mm and Z 2500 mm,
                // expressed in feet.
                var origin = new XYZ(pcqtWall.LeftSideLength.MmToFeet(),
                    profileStartY, (pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight).MmToFeet());
                origin = origin.Add(XYZ.BasisX * left.MmToFeet());
                origin = origin.Add(XYZ.BasisZ * bottom.MmToFeet());
                // SetOpening records the opening on pcqtWall in every case, but it returns an
                // extrusion only when Settings.IsSetOpening is true. With null, the wall geometry
                // is left uncut.
                var openingExtrusion = SetOpening(familyDoc, pcqtWall, newSecondaryBeamViewModel, origin);
                if (openingExtrusion != null)
                {
                    // The main solid, the new void and the wall's existing non-solid extrusions
                    // are passed to CombineElements together in one array.
                    var otherExtrusions = extrusions.Where(a => !a.IsSolid).ToList();
                    var combinableElementArray = new CombinableElementArray();
                    combinableElementArray.Append(mainExtrusion);
                    combinableElementArray.Append(openingExtrusion);
                    foreach (var extrusion in otherExtrusions)
                    {
                        combinableElementArray.Append(extrusion);
                    }
                    familyDoc.CombineElements(combinableElementArray);
                }

                // A wall beam without stirrups gets no added stirrups.
                if (pcRebarStirrup != null)
                {
                    AddedStirrupRebar(familyDoc, hoopRebarFamily, addedStirrupplanarFace, pcqtWall, newSecondaryBeamViewModel, pcRebarStirrup, origin);
                }
                // Hanging bars are added whether or not stirrups were, using the stirrup diameter
                // chosen above for their cover offsets.
                AddedHangRebar(familyDoc, profileFamily, pcqtWall, newSecondaryBeamViewModel, origin, stirrupDiameter);

                familyTrans.Commit();
            }

            // In a project, LoadFamily brings the edited family back and returns the family as it
            // exists in ActiveDocument, and the family document is closed without saving. family
            // has to be reassigned here because the data below is written to the family in
            // ActiveDocument.
            if (!ActiveDocument.IsFamilyDocument)
            {
                family = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
                familyDoc.Close(false);
            }

            // By now pcqtWall also holds the opening and rebar records added by the three helpers.
            // It is stored under the key that matches its runtime type, the same key it was read
            // with.
            using (var newTrans = new Transaction(ActiveDocument, "保存数据"))
            {
                newTrans.Start();
                if (pcqtWall is PCQTCWall)
                {
                    var wall = pcqtWall as PCQTCWall;
                    family.SetData<PCQTCWall>(Resources.PCQTCWallGuid, "PCQTWallData", wall);
                }
                else
                {
                    family.SetData<PCQTWall>(Resources.PCQTWallGuid, "PCQTWallData", pcqtWall);
                }

                newTrans.Commit();
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Schema key for the saved SecondaryBeamModel; the field name is this command's class
        /// name.
        /// </summary>
        private readonly string strGuid = "720080CB-DA99-40DC-9415-E53F281AB727";

        /// <summary>
        /// Builds a rectangle in the XY plane starting at origin. It spans the wall's BeamWidth
        /// along +Y and the secondary beam's BeamWidth along +X; for example, wall beam width 200
        /// and secondary beam width 250 give a 250 × 200 mm rectangle.
        /// </summary>
        private Extrusion SetOpening(Document familyDoc, PCQTWall pcqtWall, SecondaryBeamViewModel secondaryBeamViewModel, XYZ origin)
        {
            CurveArrArray sketch = new CurveArrArray();
            CurveArray profile = new CurveArray();

            List<Line> lines = new List<Line>();

            var startPoint = origin;
            var topPoint = startPoint.Add(XYZ.BasisY * pcqtWall.BeamWidth.MmToFeet());
            var endPoint = topPoint.Add(XYZ.BasisX * secondaryBeamViewModel.Settings.BeamWidth.MmToFeet());
            var downPoint = endPoint.Add(-XYZ.BasisY * pcqtWall.BeamWidth.MmToFeet());
            var line1 = Line.CreateBound(startPoint, topPoint);
            var line2 = Line.CreateBound(topPoint, endPoint);
            var line3 = Line.CreateBound(endPoint, downPoint);
            var line4 = Line.CreateBound(downPoint, startPoint);
            lines.Add(line1);
            lines.Add(line2);
            lines.Add(line3);
            lines.Add(line4);

            foreach (var line in lines)
            {
                profile.Append(line);
            }

            sketch.Append(profile);
            var normal = XYZ.BasisZ;
            // The sketch plane has a +Z normal through (LeftSideLength, 0, 0). NewExtrusion with
            // false makes a void of depth Settings.BeamHeight.
            var workPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero.Add(XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()));

            Extrusion extrusion = null;
            // Both branches add a RectangleOpening with Left and Bottom in millimetres, Location
            // in feet, Length holding the beam height and Width the beam width. Only a cut opening
            // carries the extrusion's Id, so ID stays unset when no void is made.
            if (secondaryBeamViewModel.Settings.IsSetOpening)
            {
                extrusion = familyDoc.FamilyCreate.NewExtrusion(false, sketch, workPlane, secondaryBeamViewModel.Settings.BeamHeight.MmToFeet());

                var rectangleOpening = new RectangleOpening
                {
                    ID = extrusion.Id.ToString(),
                    Bottom = startPoint.Z.FeetToMm(2),
                    Left = startPoint.X.FeetToMm(2),
                    Length = secondaryBeamViewModel.Settings.BeamHeight,
                    Width = secondaryBeamViewModel.Settings.BeamWidth,
                    Location = new DbXYZ(startPoint.X, startPoint.Y, startPoint.Z)
                };
                pcqtWall.BeamOpenings.Add(rectangleOpening);
            }
            else
            {
                var rectangleOpening = new RectangleOpening
                {
                    Bottom = startPoint.Z.FeetToMm(2),
                    Left = startPoint.X.FeetToMm(2),
                    Length = secondaryBeamViewModel.Settings.BeamHeight,
                    Width = secondaryBeamViewModel.Settings.BeamWidth,
                    Location = new DbXYZ(startPoint.X, startPoint.Y, startPoint.Z)
                };
                pcqtWall.BeamOpenings.Add(rectangleOpening);
            }

            return extrusion;
        }

        /// <summary>
        /// Places added stirrups in two rows flanking the opening and records each instance on
        /// pcqtWall. The type, size and the Y and Z position of every instance are copied from the
        /// wall's existing beam stirrup passed in as pcRebar.
        /// </summary>
        private void AddedStirrupRebar(Document familyDoc, Family addedStirrupFamily, PlanarFace planarFace, PCQTWall pcqtWall, SecondaryBeamViewModel secondaryBeamViewModel, PCRebar pcRebar, XYZ origin)
        {
            // If the family has no type named for the added stirrup, one is made by duplicating
            // its first type, and that type is activated before placement.
            var symbols = addedStirrupFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // The red "addedStirrupMaterial" is reused when present; otherwise it is duplicated
            // from the first material in the family document.
            var material = materials.Where(a => a.Name == "addedStirrupMaterial").FirstOrDefault();


            if (material == null)
            {
                material = materials.First().Duplicate("addedStirrupMaterial");
                var color = new Color(255, 0, 0);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }

            // spacing is the 50 mm gap between each side of the opening and the first stirrup next
            // to it.
            var spacing = 50;
            var beamWidth = secondaryBeamViewModel.Settings.BeamWidth;
            var beamHeight = secondaryBeamViewModel.Settings.BeamHeight;
            var stirrupSpacing = secondaryBeamViewModel.Settings.AddedStirrupSpacing;
            var distance = secondaryBeamViewModel.BottomDistance;
            //向上取整
            var totalDistance = (2 * beamWidth + distance) / 2.0;
            // Stirrups per side = ceil((2 × BeamWidth + BottomDistance) / 2 /
            // AddedStirrupSpacing). For example, width 200 and bottom distance 100 give 250, so a
            // spacing of 50 gives 5 per side, and a spacing of 60 gives 4.17, which rounds up to
            // 5.
            var count = Convert.ToInt32(Math.Ceiling(totalDistance / stirrupSpacing));

            XYZ loc = XYZ.Zero;
            // The stirrup kind follows the stirrup chosen by the caller.
            if (pcRebar is URear)
            {
                var familySymbol = symbols.Where(a => a.Name == "梁附加开口箍筋").FirstOrDefault();
                if (familySymbol == null)
                {
                    familySymbol = symbols.First().Duplicate("梁附加开口箍筋") as FamilySymbol;
                }
                if (!familySymbol.IsActive)
                {
                    familySymbol.Activate();
                }

                var uRear = pcRebar as URear;
                loc = uRear.Location;

                // Row 0 starts 50 mm left of origin and steps toward −X. Row 1 starts at origin.X
                // + BeamWidth + 50 and steps toward +X, so both rows move away from the opening.
                // For example, origin X 1000 mm, width 200 and stirrup spacing 100 give 950, 850,
                // … on the left and 1250, 1350, … on the right.
                for (var i = 0; i < 2; i++)
                {
                    var direction = -XYZ.BasisX;
                    var startpt = origin.Add(direction * spacing.MmToFeet());
                    if (i == 1)
                    {
                        direction = XYZ.BasisX;
                        startpt = startpt.Add(direction * (beamWidth + 2 * spacing).MmToFeet());
                    }
                    // Only X comes from this layout; Y and Z come from the template stirrup so
                    // that the added stirrups line up with it.
                    startpt = new XYZ(startpt.X, loc.Y, loc.Z);

                    for (var j = 0; j < count; j++)
                    {
                        var point = startpt.Add(direction * stirrupSpacing.MmToFeet() * j);
                        // This overload hosts the instance on the face's Reference, with +Y as the
                        // reference direction.
                        var familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference,
                            point, XYZ.BasisY, familySymbol);
                        familyInstance.LookupParameter("左侧弯钩").Set(1);
                        familyInstance.LookupParameter("右侧弯钩").Set(1);
                        familyInstance.LookupParameter("左侧弯钩弯曲半径").Set(uRear.StartHook.Radius.MmToFeet());
                        familyInstance.LookupParameter("右侧弯钩弯曲半径").Set(uRear.EndHook.Radius.MmToFeet());
                        familyInstance.LookupParameter("左侧弯钩直段长度").Set(uRear.StartHook.Length.MmToFeet());
                        familyInstance.LookupParameter("右侧弯钩直段长度").Set(uRear.EndHook.Length.MmToFeet());
                        familyInstance.LookupParameter("右侧高度").Set(uRear.LeftLength.MmToFeet());
                        familyInstance.LookupParameter("左侧高度").Set(uRear.RightLength.MmToFeet());
                        // The bottom length is split equally between the two half-length
                        // parameters.
                        familyInstance.LookupParameter("右侧长度").Set(uRear.BottomLength.MmToFeet() / 2);
                        familyInstance.LookupParameter("左侧长度").Set(uRear.BottomLength.MmToFeet() / 2);
                        familyInstance.LookupParameter("右侧弯曲半径").Set(uRear.StartHook.Radius.MmToFeet());
                        familyInstance.LookupParameter("左侧弯曲半径").Set(uRear.EndHook.Radius.MmToFeet());
                        familyInstance.LookupParameter("钢筋直径").Set(uRear.Diameter.MmToFeet());
                        familyInstance.LookupParameter("材质").Set(material.Id);

                        // Hooks are recorded at 135 degrees whatever the template's hooks hold;
                        // only their length and radius are copied.
                        var startHook = new Hook
                        {
                            Angle = 135,
                            Length = uRear.StartHook.Length,
                            Radius = uRear.StartHook.Radius,
                        };

                        var endHook = new Hook
                        {
                            Angle = 135,
                            Length = uRear.EndHook.Length,
                            Radius = uRear.EndHook.Radius,
                        };

                        // ID is the new instance's element id, which links the record to the
                        // placed instance, and Location is the placed point in feet.
                        var rebar = new URear
                        {
                            ID = familyInstance.Id.IntegerValue.ToString(),
                            Diameter = uRear.Diameter,
                            RebarType = pcqtWall.RebarGrade,
                            Name = "梁附加开口箍筋",
                            StartHook = startHook,
                            EndHook = endHook,
                            BottomLength = uRear.BottomLength,
                            LeftLength = uRear.LeftLength,
                            RightLength = uRear.RightLength,
                            Location = point,
                            Normal = XYZ.BasisZ
                        };

                        pcqtWall.URears.Add(rebar);
                    }

                }
            }
            else
            {
                var familySymbol = symbols.Where(a => a.Name == "梁附加闭口箍筋").FirstOrDefault();
                if (familySymbol == null)
                {
                    familySymbol = symbols.First().Duplicate("梁附加闭口箍筋") as FamilySymbol;
                }
                if (!familySymbol.IsActive)
                {
                    familySymbol.Activate();
                }

                // This branch handles every pcRebar that is not a URear and casts it to HoopRebar,
                // whose Center supplies Y and Z.
                var hoopRebar = pcRebar as HoopRebar;
                loc = hoopRebar.Center;

                for (var i = 0; i < 2; i++)
                {
                    var direction = -XYZ.BasisX;
                    var startpt = origin.Add(direction * spacing.MmToFeet());
                    if (i == 1)
                    {
                        direction = XYZ.BasisX;
                        startpt = startpt.Add(direction * (beamWidth + 2 * spacing).MmToFeet());
                    }
                    startpt = new XYZ(startpt.X, loc.Y, loc.Z);
                    for (var j = 0; j < count; j++)
                    {
                        var location = startpt.Add(direction * stirrupSpacing.MmToFeet() * j);

                        // Unlike the open-stirrup branch, this uses the Face overload, with the −X
                        // face passed in from the caller.
                        var familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace, location, XYZ.BasisY, familySymbol);
                        familyInstance.LookupParameter("箍筋直径").Set(hoopRebar.Diameter.MmToFeet());
                        familyInstance.LookupParameter("箍筋宽度").Set(hoopRebar.HoopRebarWidth.MmToFeet());
                        familyInstance.LookupParameter("箍筋高度").Set(hoopRebar.HoopRebarHeigh.MmToFeet());
                        familyInstance.LookupParameter("材质").Set(material.Id);

                        // HoopCornerDiameter is filled with the bar diameter.
                        var rebar = new HoopRebar
                        {
                            Diameter = hoopRebar.Diameter,
                            ID = familyInstance.Id.IntegerValue.ToString(),
                            Length = hoopRebar.Length,
                            Name = "梁附加闭口箍筋",
                            RebarType = pcqtWall.RebarGrade,
                            Center = location,
                            Normal = XYZ.BasisZ,
                            HoopRebarWidth = hoopRebar.HoopRebarWidth,
                            HoopRebarHeigh = hoopRebar.HoopRebarHeigh,
                            HoopCornerDiameter = hoopRebar.Diameter,
                        };

                        pcqtWall.HoopRebars.Add(rebar);
                    }

                }
            }
        }
        /// <summary>
        /// Builds hanging bars as solid sweeps along a six-point path: two horizontal top legs, two
        /// sloped legs and a horizontal bottom span. Each bar is recorded as a ComplexShapeRebar on
        /// pcqtWall. Bar count and diameter come from Settings, while the heights come from the
        /// wall's BeamHeight, not from the opening's bottom distance.
        /// </summary>
        private void AddedHangRebar(Document familyDoc, Family profileFamily, PCQTWall pcqtWall, SecondaryBeamViewModel secondaryBeamViewModel, XYZ origin, int stirrupDiameter = 8)
        {
            var spacing = 50;
            var hangRebarDiameter = secondaryBeamViewModel.Settings.HangRebarDiameter;
            // Each top leg is 20 × bar diameter long, for example 320 mm for a 16 mm bar.
            var symbleSpacing = 20 * hangRebarDiameter;
            var count = secondaryBeamViewModel.Settings.HangRebarCount;
            var beamHeight = pcqtWall.BeamHeight;
            var beamWidth = secondaryBeamViewModel.Settings.BeamWidth;
            var beamSetHeight = secondaryBeamViewModel.Settings.BeamHeight;

            double profileStartY = 0;
            if (pcqtWall.Profiles != null && pcqtWall.Profiles.Any())
            {
                profileStartY = pcqtWall.Profiles.Where(a => a.CenterPoint().Z.FeetToMm(2) > pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight).Min(a => a.GetEndPoint(0).Y);
            }
            // The bottom span's axis sits cover + stirrup diameter + half the bar diameter above
            // the beam bottom, LevelHeight − BeamHeight + BeamOverLevelHeight. Its Y starts at
            // half the wall Width.
            var startPointY = new XYZ(origin.X, pcqtWall.Width.MmToFeet() / 2,
                (pcqtWall.LevelHeight - beamHeight
                + pcqtWall.ProtectiveLayerThickness
                + stirrupDiameter
                + hangRebarDiameter / 2.0 + pcqtWall.BeamOverLevelHeight).MmToFeet());
            // The bottom span reaches 50 mm beyond the opening on each side, from origin.X − 50 to
            // origin.X + BeamWidth + 50.
            var lineX = Line.CreateBound(startPointY.Add(-XYZ.BasisX * spacing.MmToFeet()),
                startPointY.Add(XYZ.BasisX * (spacing + beamWidth).MmToFeet()));

            var angle = Math.PI / 4;
            //高度超过800时按60度计算
            if (beamHeight > 800)
            {
                angle = Math.PI / 3;
            }

            // The rise of the sloped legs is the beam height less cover and stirrup at both faces
            // and one bar diameter. For example, 600 − 2 × (20 + 8) − 16 = 528 mm, so at 45
            // degrees each leg also runs 528 mm outward.
            var newHeight = beamHeight - 2 * (pcqtWall.ProtectiveLayerThickness + stirrupDiameter) - hangRebarDiameter;
            // Each sloped leg runs outward by the rise divided by tan(angle). At 45 degrees that
            // equals the rise, and at 60 degrees it is about 0.58 times the rise.
            var endpt1 = lineX.GetEndPoint(0).Add(-XYZ.BasisX * newHeight.MmToFeet() / Math.Tan(angle));
            endpt1 = endpt1.Add(XYZ.BasisZ * newHeight.MmToFeet());
            var endpt0 = endpt1.Add(-XYZ.BasisX * symbleSpacing.MmToFeet());
            var line1 = Line.CreateBound(endpt1, lineX.GetEndPoint(0));
            var line2 = Line.CreateBound(endpt0, endpt1);
            var endpt3 = lineX.GetEndPoint(1).Add(XYZ.BasisX * newHeight.MmToFeet() / Math.Tan(angle));
            endpt3 = endpt3.Add(XYZ.BasisZ * newHeight.MmToFeet());
            var endpt4 = endpt3.Add(XYZ.BasisX * symbleSpacing.MmToFeet());
            var line3 = Line.CreateBound(lineX.GetEndPoint(1), endpt3);
            var line4 = Line.CreateBound(endpt3, endpt4);


            // The points run from the left top-leg end to the right top-leg end, so consecutive
            // pairs give five segments, with the bottom span as the third.
            var pts = new List<XYZ>();
            pts.Add(endpt0);
            pts.Add(endpt1);
            pts.Add(lineX.GetEndPoint(0));
            pts.Add(lineX.GetEndPoint(1));
            pts.Add(endpt3);
            pts.Add(endpt4);

            //钢筋数组
            var lineArray = new List<List<Line>>();
            // A single bar keeps startPointY's Y, half the wall width, and ignores profileStartY.
            if (count == 1)
            {
                var lines = new List<Line>();
                for (var i = 0; i < pts.Count - 1; i++)
                {
                    lines.Add(Line.CreateBound(pts[i], pts[i + 1]));
                }
                lineArray.Add(lines);
            }
            else if (count == 2)
            {
                // For two or more bars, the first sits cover + stirrup + d/2 past profileStartY,
                // and the rest spread evenly over space = wall BeamWidth − 2 × (cover + stirrup) −
                // d. For example, BeamWidth 200, cover 20, stirrup 8 and d 16 give space 128, so
                // two bars sit at 36 and 164 mm, and three bars are 64 mm apart.
                var space = pcqtWall.BeamWidth - 2*(pcqtWall.ProtectiveLayerThickness + stirrupDiameter) - hangRebarDiameter;
                for (var j = 0; j < count; j++)
                {
                    var lines = new List<Line>();
                    var y = (pcqtWall.ProtectiveLayerThickness + stirrupDiameter + hangRebarDiameter / 2.0);
                    for (var i = 0; i < pts.Count - 1; i++)
                    {
                        var pt = new XYZ(pts[i].X, y.MmToFeet(), pts[i].Z);
                        pt = pt.Add(XYZ.BasisY * (space.MmToFeet() * j + profileStartY));
                        var pt1 = new XYZ(pts[i + 1].X, y.MmToFeet(), pts[i + 1].Z);
                        pt1 = pt1.Add(XYZ.BasisY * (space.MmToFeet() * j + profileStartY));
                        lines.Add(Line.CreateBound(pt, pt1));
                    }
                    lineArray.Add(lines);
                }
            }
            else
            {
                // A HangRebarCount of 0 or less also reaches this branch, and its loop then makes
                // no bars.
                var space = pcqtWall.BeamWidth - 2 * (pcqtWall.ProtectiveLayerThickness + stirrupDiameter) - hangRebarDiameter;
                var offset = space / (count - 1);
                for (var j = 0; j < count; j++)
                {
                    var lines = new List<Line>();
                    var y = (pcqtWall.ProtectiveLayerThickness + stirrupDiameter + hangRebarDiameter / 2.0);
                    for (var i = 0; i < pts.Count - 1; i++)
                    {
                        var pt = new XYZ(pts[i].X, y.MmToFeet(), pts[i].Z);
                        pt = pt.Add(XYZ.BasisY * (offset.MmToFeet() * j + profileStartY));
                        var pt1 = new XYZ(pts[i + 1].X, y.MmToFeet(), pts[i + 1].Z);
                        pt1 = pt1.Add(XYZ.BasisY * (offset.MmToFeet() * j + profileStartY));
                        lines.Add(Line.CreateBound(pt, pt1));
                    }
                    lineArray.Add(lines);
                }
            }

            // The light-blue "hangRebarMaterial" is reused or created the same way as the stirrup
            // material.
            var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var material = materials.Where(a => a.Name == "hangRebarMaterial").FirstOrDefault();
            if (material == null)
            {
                material = materials.First().Duplicate("hangRebarMaterial");
                var color = new Color(127, 223, 255);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }

            var symbols = profileFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // This matches an existing profile type by radius after rounding to 2 decimals in mm.
            // A new type is otherwise made, and its name uses the truncated value while its radius
            // gets the exact half.
            var symbol = symbols.Where(a => a.LookupParameter("轮廓半径").AsDouble().Feet2Mm(2) == hangRebarDiameter / 2.0).FirstOrDefault();
            if (symbol == null)
            {
                symbol = symbols.First().Duplicate($"钢筋轮廓半径{hangRebarDiameter/2}") as FamilySymbol;
                symbol.LookupParameter("轮廓半径").Set((hangRebarDiameter / 2.0).MmToFeet());
            }
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }

            foreach (var lines in lineArray)
            {
                //初始化物体
                var length = 0;
                ReferenceArray array = new ReferenceArray();
                foreach (var line in lines)
                {
                    // The model curves only supply path references for NewSweep and are deleted
                    // once the sweep exists.
                    var modelCurve = Utils.FamilyModelCurveUtils.CreateModelCurve(familyDoc, line);
                    array.Append(modelCurve.GeometryCurve.Reference);
                    length = length + line.Length.FeetToMm(2);
                }

                // 钢筋轮廓
                var curveArrArr = new CurveArrArray();
                var curveArr = new CurveArray();
                // The sweep is created around a circle of radius 0.3 / 30.48 ft (3 mm) on a plane
                // normal to Z. SWEEP_PROFILE_SYMBOL_PARAM then switches it to the matched profile
                // type, whose radius is half the bar diameter.
                var arc = Arc.Create(NewApplication.NewPlane(XYZ.BasisZ, XYZ.Zero), 0.3 / 30.48, 0, 2 * Math.PI);
                curveArr.Append(arc);
                curveArrArr.Append(curveArr);
                var sketchAlongProfile = familyDoc.Application.Create.NewCurveLoopsProfile(curveArrArr);

                // 初始化钢筋形状
                Sweep sweep = familyDoc.FamilyCreate.NewSweep(true, array, sketchAlongProfile, 0, ProfilePlaneLocation.Start);
                sweep.get_Parameter(BuiltInParameter.SWEEP_PROFILE_SYMBOL_PARAM).Set(symbol.Id);
                sweep.LookupParameter("材质").Set(material.Id);

                //删除族模型线
                for (var i = 0; i < array.Size; i++)
                {
                    var elementId = array[i].ElementId;
                    familyDoc.Delete(elementId);
                }

                //创建吊筋钢筋信息
                var startHook = new Hook
                {
                    Angle = 0,
                    Length = 15 * hangRebarDiameter,
                    Radius = 16,
                };

                // These hooks exist only in the rebar data: straight (angle 0), 15 × d long with
                // radius 16. The sweep gets no hook geometry.
                var endHook = new Hook
                {
                    Angle = 0,
                    Length = 15 * hangRebarDiameter,
                    Radius = 16,
                };

                var rebar = new ComplexShapeRebar
                {
                    Diameter = hangRebarDiameter,
                    ID = sweep.Id.IntegerValue.ToString(),
                    Length = length,
                    Name = "附加吊筋",
                    RebarType = pcqtWall.RebarGrade,
                    RebarLines = new List<Line>(),
                    StartHook = startHook,
                    EndHook = endHook,
                };
                rebar.RebarLines.AddRange(lines);
                // The location is the centre of lines[5 / 2] = lines[2], which is the bottom span.
                rebar.Location = lines[lines.Count / 2].CenterPoint();
                pcqtWall.ComplexShapeRebars.Add(rebar);
            }
        }
    }
}

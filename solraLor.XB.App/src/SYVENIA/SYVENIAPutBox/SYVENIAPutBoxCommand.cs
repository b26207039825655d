/*
 * Places embedded parts such as boxes, hand holes, round holes, lifting nails and U42 parts into a
 * precast shear wall family, and records each placed instance in the SYVENIAWall data stored on
 * that family. Invoke works on the open family document, or lets the user pick a wall instance and
 * opens its family for editing. It then reads saved settings, derives default distances from the
 * wall and outer leaf dimensions, and shows a modal dialog. PutEmbeddedParts saves the settings,
 * checks the entered distances, picks a family type, and calls PutBox or PutHangNail; both append
 * ElectricalBox records to the same SYVENIAWall object, which is written back to the family at the
 * end. Every transaction runs inside one transaction group, and the group is assimilated only
 * after PutEmbeddedParts succeeds.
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
using solraLor.XB.App.SYVENIA.SYVENIAPutBox.ViewModels;
using solraLor.XB.App.SYVENIA.SYVENIAPutBox.Views;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.Utilities.Filters;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox
{
    /// <summary>
    /// Manual mode means the command opens its own transactions; every model change below sits
    /// inside an explicit Transaction nested in the group.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SYVENIAPutBoxCommand : BaseCommand
    {
        /// <summary>
        /// This key is paired with the class name to read the PutBoxModel settings from the active
        /// document in Invoke and to write them in PutEmbeddedParts, so the last dialog settings
        /// are offered again on the next run.
        /// </summary>
        readonly string strGuid = "720080CB-DA99-40DC-9415-E53F280AA727";

        /// <summary>
        /// The button is enabled only when the base check passes and functionControl contains the
        /// shear wall keyword. When the ribbon tag is a UIApplication, a document must also be
        /// active.
        /// </summary>
        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
                return false;

            // A null or empty functionControl disables the command outright, before the tag is
            // inspected.
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("剪力墙"))
                return false;

            if (parameter.Tag is UIApplication uiApp)
            {
                return uiApp.ActiveUIDocument != null;
            }

            // A tag that is not a UIApplication leaves the command enabled, because the keyword
            // check has already passed.
            return true;
        }

        /// <summary>
        /// Invoke resolves the family to edit, prepares the view model with default distances,
        /// shows the dialog, and then hands the confirmed values to PutEmbeddedParts.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            TransactionStatus tranStatus = TransactionStatus.Uninitialized;

            // The group collects the config, placement, level and data transactions into a single
            // undo step. Any exception thrown inside rolls the whole group back in the catch
            // below.
            using (TransactionGroup transGroup = new TransactionGroup(ActiveDocument, "放置预埋件"))
            {
                try
                {
                    // If the group does not start, the body is skipped and the method still
                    // returns Succeeded.
                    if (transGroup.Start() == TransactionStatus.Started)
                    {
                        Family family = null;

                        Document familyDoc = null;

                        //判断是否为族文档，如果不是，则编辑选中的族
                        if (this.ActiveDocument.IsFamilyDocument)
                        {
                            // familyDoc is the document that receives the new instances. The
                            // active document is still used for the config and data transactions.
                            familyDoc = this.ActiveDocument;
                            family = familyDoc.OwnerFamily;
                        }
                        else
                        {
                            try
                            {
                                // The filter accepts only family instances whose family carries
                                // SYVENIAWall data under PcqWallGuid and "pcWallData". A cancelled
                                // pick throws, and the catch below turns that into Cancelled.
                                Reference reference = this.ActiveUIDocument.Selection.PickObject(
                                    ObjectType.Element,
                                    new SelectionFilterByFunc(
                                        x => x is FamilyInstance member
                                             && member
                                                 .Symbol
                                                 .Family
                                                 .GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData") != null,
                                        true),
                                    "选择预制剪力墙实例");

                                // If no reference is returned, the user is prompted to select a
                                // model and the command fails.
                                if (reference == null)
                                {
                                    TaskDialog.Show("Contoso", "请选择模型");

                                    return Result.Failed;
                                }

                                var element =
                                    this.ActiveDocument.GetElement(reference.ElementId) as FamilyInstance;

                                // The family comes from the picked instance's type. Its stored
                                // wall data is read again after this block.
                                family = element.Symbol.Family;

                                //编辑族
                                familyDoc = this.ActiveDocument.EditFamily(family);
                            }
                            catch
                            {
                                // Any failure while picking or opening the family, including the
                                // user cancelling the pick, ends the command as Cancelled rather
                                // than Failed.
                                return Result.Cancelled;
                            }
                        }

                        // This one SYVENIAWall object is shared by everything that follows: the
                        // default distances are derived from it, the placement methods append
                        // ElectricalBox entries to it, and it is saved back onto the family at the
                        // end.
                        var syveniaWall = family.GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData");

                        PutBoxViewModel putBoxViewModel = new PutBoxViewModel
                        {
                            SyveniaWall = syveniaWall
                        };

                        // Reading the settings is wrapped in its own transaction. Any exception is
                        // swallowed and rolled back, so the dialog still opens.
                        Transaction transLoadConfig = new Transaction(ActiveDocument, "读取配置");

                        try
                        {
                            transLoadConfig.Start();

                            //获取预制剪力墙配置
                            putBoxViewModel.Settings = this.ActiveDocument.GetData<PutBoxModel>(strGuid, this.GetType().Name);

                            // With no saved settings, a default PutBoxModel is used. With saved
                            // settings, the bottom distance is preset by category: the wall height
                            // for HangNail (the top edge) and 0 for either hand hole. Other
                            // categories keep the view model's own value.
                            if (putBoxViewModel.Settings == null)
                            {
                                putBoxViewModel.Settings = new PutBoxModel();
                            }
                            else
                            {
                                if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.HangNail)
                                {
                                    putBoxViewModel.BottomDistance = syveniaWall.Height;
                                }
                                else if (
                                    putBoxViewModel.Settings.FamilyCategory == FamilyCategory.SingleHandHole
                                    || putBoxViewModel.Settings.FamilyCategory == FamilyCategory.DoubleHandHole)
                                {
                                    putBoxViewModel.BottomDistance = 0;
                                }
                            }

                            transLoadConfig.Commit();
                        }
                        catch (Exception)
                        {
                            if (transLoadConfig.HasStarted())
                            {
                                transLoadConfig.RollBack();
                            }
                        }

                        // For a U42 on a wall with an outer leaf, the usable height grows to cover
                        // the outer leaf. For example, Height 2800, BottomOffset 50,
                        // OutSlabBottomOffset 20 and OutSlabHeight 2900 give leftOffsetted 30 and
                        // upOffsetted 70, so totalHeigth is 2900. With OutSlabHeight 2810,
                        // upOffsetted is -20 and only the 30 is added, giving 2830.
                        int totalHeigth = syveniaWall.Height;

                        int leftOffsetted, upOffsetted;

                        if (syveniaWall.OutSlab != null
                            && putBoxViewModel.Settings.FamilyCategory == FamilyCategory.U42)
                        {
                            leftOffsetted = 0;

                            // leftOffsetted is the amount by which the outer leaf starts below the
                            // wall bottom. It stays 0 when the outer leaf bottom is at or above
                            // the wall bottom.
                            if (syveniaWall.OutSlab.OutSlabBottomOffset < syveniaWall.BottomOffset)
                            {
                                leftOffsetted = syveniaWall.BottomOffset - syveniaWall.OutSlab.OutSlabBottomOffset;
                            }

                            upOffsetted = syveniaWall.OutSlab.OutSlabHeight - leftOffsetted - syveniaWall.Height;

                            if (upOffsetted < 0)
                            {
                                totalHeigth += leftOffsetted;
                            }
                            else
                            {
                                totalHeigth += upOffsetted + leftOffsetted;
                            }
                        }

                        // For U42 with an outer leaf, the length is widened by the outer leaf's
                        // left overhang and by any overhang on the right. For example, Length
                        // 3000, DisToInnerSlabLeft 100 and OutSalbLength 3200 give diff 100 and
                        // totalLength 3200. With OutSalbLength 3050, diff is -50 and totalLength
                        // is 3100.
                        int totalLength = syveniaWall.Length;

                        if (syveniaWall.OutSlab != null
                            && putBoxViewModel.Settings.FamilyCategory == FamilyCategory.U42)
                        {
                            int diff = syveniaWall.OutSlab.OutSalbLength - syveniaWall.OutSlab.DisToInnerSlabLeft -
                                       syveniaWall.Length;

                            if (diff < 0)
                            {
                                totalLength += syveniaWall.OutSlab.DisToInnerSlabLeft;
                            }
                            else
                            {
                                totalLength += syveniaWall.OutSlab.DisToInnerSlabLeft + diff;
                            }

                            // A U42 on an outer leaf starts 80 mm from the left by default. Other
                            // cases keep the view model's own left distance.
                            putBoxViewModel.LeftDistance = 80;
                        }

                        // The right and top distances shown in the dialog are the complements of
                        // left and bottom within the computed length and height. For example, 3200
                        // minus 80 gives 3120.
                        putBoxViewModel.RightDistance = totalLength - putBoxViewModel.LeftDistance;

                        putBoxViewModel.TopDistance = totalHeigth - putBoxViewModel.BottomDistance;

                        PutBoxWindow window = new PutBoxWindow(putBoxViewModel);

                        // The dialog edits the view model in place. Only a true DialogResult
                        // continues; false cancels the command.
                        window.ShowDialog();

                        if (!window.DialogResult.Value)
                        {
                            return Result.Cancelled;
                        }

                        // putBoxViewModel and the dialog's DataContext are both passed on.
                        // PutEmbeddedParts takes the family category from the first, and the
                        // distances and saved settings from the second.
                        var viewModel = window.DataContext as PutBoxViewModel;

                        // A Failed result comes from the distance check. Returning here leaves the
                        // group unassimilated, so its transactions do not form an accepted undo
                        // step.
                        if (PutEmbeddedParts(putBoxViewModel, viewModel, syveniaWall, family, familyDoc) == Result.Failed)
                        {
                            return Result.Failed;
                        }

                        // Assimilate merges every committed sub-transaction into a single undo
                        // entry named after the group.
                        tranStatus = transGroup.Assimilate();
                    }
                }
                catch (Exception e)
                {
                    // The exception text is passed back through message, and everything done so
                    // far in the group is undone.
                    message = e.Message;
                    transGroup.RollBack();
                    return Result.Failed;
                }
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// 窗口确定后：保存配置，检查定位，放置预埋件并设置标高，载入族后写回剪力墙数据
        /// </summary>
        private Result PutEmbeddedParts(PutBoxViewModel putBoxViewModel, PutBoxViewModel viewModel, SYVENIAWall syveniaWall, Family family, Document familyDoc)
        {
            // The confirmed settings are saved to the active document in their own transaction
            // before anything is validated. A failure here is rolled back silently.
            Transaction transSaveConfig = new Transaction(ActiveDocument, "保存配置");

            try
            {
                transSaveConfig.Start();

                this.ActiveDocument.SetData<PutBoxModel>(strGuid, this.GetType().Name, viewModel.Settings);

                transSaveConfig.Commit();
            }
            catch (Exception)
            {
                if (transSaveConfig.HasStarted())
                {
                    transSaveConfig.RollBack();
                }
            }

            if (viewModel.Settings.FamilyCategory == FamilyCategory.U42 && syveniaWall.OutSlab != null)
            {
                // U42 inputs are checked against the outer leaf size, and other parts (or a U42
                // on a wall without an outer leaf) against the wall. Only the lower bound and the
                // left and bottom inputs are checked. The check runs after the settings have been
                // saved, so values that fail still persist.
                if (viewModel.LeftDistance < 0 || viewModel.LeftDistance > syveniaWall.OutSlab.OutSalbLength)
                {
                    TaskDialog.Show("Contoso", "输入的参数从超出了外叶板的尺寸范围！");
                    return Result.Failed;
                }

                if (viewModel.BottomDistance < 0
                    || viewModel.BottomDistance > syveniaWall.OutSlab.OutSlabHeight)
                {
                    TaskDialog.Show("Contoso", "输入的参数从超出了外叶板的尺寸范围！");
                    return Result.Failed;
                }
            }
            else
            {
                if (viewModel.LeftDistance < 0 || viewModel.LeftDistance > syveniaWall.Length)
                {
                    TaskDialog.Show("Contoso", "输入的参数从超出了剪力墙的尺寸范围！");
                    return Result.Failed;
                }

                if (viewModel.BottomDistance < 0 || viewModel.BottomDistance > syveniaWall.Height)
                {
                    TaskDialog.Show("Contoso", "输入的参数从超出了剪力墙的尺寸范围！");
                    return Result.Failed;
                }
            }

            // The list stays null when no matching family type is found, and in that case the
            // level step below is skipped.
            List<FamilyInstance> familyInstances = null;

            // Placement, type duplication and U42 cut geometry all happen in this single
            // transaction on the family document.
            using (Transaction transaction = new Transaction(familyDoc, "放置预埋件实例"))
            {
                transaction.Start();

                Family family1 = null;

                // Each category maps to a family name that FamilyTools.GetFamily resolves in
                // familyDoc, given the library folder FamilyPath plus RevitVersion. Both hand hole
                // categories use the same family and differ only by type name. A category with no
                // case leaves family1 null.
                switch (putBoxViewModel.Settings.FamilyCategory)
                {
                    case FamilyCategory.Box86:
                        family1 = FamilyTools.GetFamily(familyDoc, "86Box", FamilyPath + RevitVersion);
                        break;
                    case FamilyCategory.S31:
                        family1 = FamilyTools.GetFamily(familyDoc, "S31凹-INS", FamilyPath + RevitVersion);
                        break;
                    case FamilyCategory.S32:
                        family1 = FamilyTools.GetFamily(familyDoc, "S32凹", FamilyPath + RevitVersion);
                        break;
                    case FamilyCategory.HangNail:
                        family1 = FamilyTools.GetFamily(familyDoc, "pcqj吊钉", FamilyPath + RevitVersion);
                        break;
                    case FamilyCategory.S19:
                        family1 = FamilyTools.GetFamily(familyDoc, "S19凹-INS", FamilyPath + RevitVersion);
                        break;
                    case FamilyCategory.SingleHandHole:
                        family1 = FamilyTools.GetFamily(familyDoc, "手孔", FamilyPath + RevitVersion);
                        break;
                    case FamilyCategory.DoubleHandHole:
                        family1 = FamilyTools.GetFamily(familyDoc, "手孔", FamilyPath + RevitVersion);
                        break;
                    case FamilyCategory.D20Hole:
                        family1 = FamilyTools.GetFamily(familyDoc, "圆洞", FamilyPath + RevitVersion);
                        break;
                    case FamilyCategory.U42:
                        family1 = FamilyTools.GetFamily(familyDoc, "U42", FamilyPath + RevitVersion);
                        break;
                }

                // Every type of the chosen family is collected. The first one is the default, and
                // the branches below override it by name for hand holes and round holes.
                List<FamilySymbol> familySymbols = family1
                    .GetFamilySymbolIds()
                    .Select(a => familyDoc.GetElement(a))
                    .Cast<FamilySymbol>()
                    .ToList();

                FamilySymbol familySymbol = familySymbols.First();

                if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.SingleHandHole)
                {
                    // A hand hole type is chosen when its name contains the single- or double-box
                    // marker. FirstOrDefault yields null when no type matches, and then nothing is
                    // placed.
                    familySymbol = familySymbols.Where(a => a.Name.Contains("单线盒手孔")).FirstOrDefault();
                }
                else if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.DoubleHandHole)
                {
                    familySymbol = familySymbols.Where(a => a.Name.Contains("双线盒手孔")).FirstOrDefault();
                }
                else if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.D20Hole)
                {
                    // Round hole types are named by diameter; for example, a diameter of 20 looks
                    // for a type named 圆洞20. When no type has that name, the first type is
                    // duplicated under it, so each diameter gets its own type.
                    string familySymbolName = $"圆洞{putBoxViewModel.Settings.RoundHoleDiameter}";

                    familySymbol = familySymbols.Where(a => a.Name == familySymbolName).FirstOrDefault();

                    if (familySymbol == null)
                    {
                        familySymbol = familySymbols.First().Duplicate(familySymbolName) as FamilySymbol;
                    }
                }

                if (familySymbol != null)
                {
                    // An inactive family type has to be activated before NewFamilyInstance can
                    // place it.
                    if (!familySymbol.IsActive)
                    {
                        familySymbol.Activate();
                    }

                    // Lifting nails go on the top face through PutHangNail. Every other category
                    // goes on a side face through PutBox.
                    if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.HangNail)
                    {
                        familyInstances = PutHangNail(familyDoc, familySymbol, viewModel, syveniaWall);
                    }
                    else
                    {
                        familyInstances = PutBox(familyDoc, familySymbol, viewModel,
                            syveniaWall);
                    }
                }

                transaction.Commit();
            }

            // After placement, each instance's schedule level parameter is set to the level named
            // 参照标高. If that level is absent, the instances keep their default level.
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(familyDoc);

            List<Level> levels = filteredElementCollector.OfClass(typeof(Level)).Cast<Level>().ToList();

            Level level = levels.Where(a => a.Name == "参照标高").FirstOrDefault();

            if (level != null && familyInstances != null)
            {
                foreach (var familyInstance in familyInstances)
                {
                    // Each instance gets its own short transaction, and the document is
                    // regenerated so the new level takes effect before the commit.
                    using (Transaction transaction = new Transaction(familyDoc, "预埋件剪切实体"))
                    {
                        transaction.Start();

                        //设置预埋件路径标高
                        familyInstance.LookupParameter("明细表标高").Set(level.Id);

                        familyDoc.Regenerate();

                        transaction.Commit();
                    }
                }
            }

            // Only an edited copy needs loading: LoadFamily pushes the changed family into the
            // project and returns the project's Family element, so the data below is written
            // there. The copy is then closed without saving.
            if (!this.ActiveDocument.IsFamilyDocument)
            {
                family = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());

                familyDoc.Close(false);
            }

            // Saving onto the family persists the ElectricalBox entries that PutBox or PutHangNail
            // appended, so later runs read the updated wall data.
            using (Transaction transaction = new Transaction(ActiveDocument, "保存数据"))
            {
                transaction.Start();

                //保存配置到族
                family.SetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData", syveniaWall);

                transaction.Commit();
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// 放置族实例到Face上面
        /// </summary>
        private List<FamilyInstance> PutBox(Document familyDoc, FamilySymbol familySymbol,
            PutBoxViewModel putBoxViewModel, SYVENIAWall syveniaWall)
        {
            ////获取当前族所有拉伸
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(familyDoc);

            // The host face is taken from extrusions identified by string tags. The main wall
            // extrusion is used by default.
            List<Extrusion> extrusions = filteredElementCollector.OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();

            Extrusion extrusionMian =
                extrusions.Where(a => a.GetData<string>(Resources.SYVENIAMianExtrusion, "SYVENIAMianExtrusion") != null)
                    .FirstOrDefault();

            // The entered distances are in millimetres and are adjusted below per category before
            // they are converted to feet.
            int leftDistance = Convert.ToInt32(putBoxViewModel.LeftDistance);

            int bottomDistance = Convert.ToInt32(putBoxViewModel.BottomDistance);

            //若为手孔，则传入孔中心点高度
            if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.SingleHandHole)
            {
                // For either hand hole, the entered bottom distance is raised by 180 mm. For
                // example, 300 becomes 480.
                bottomDistance += 180;
            }
            else if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.DoubleHandHole)
            {
                bottomDistance += 180;
            }
            else if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.U42)
            {
                // For U42, the distances are shifted into the family frame, and the host becomes
                // the insulation layer extrusion. For example, LeftDistance 80 with
                // DisToInnerSlabLeft 100 gives -20. BottomDistance 200 with BottomOffset 50 and
                // OutSlabBottomOffset 20 gives a duyingsun_goujian_td of 30, and so a bottom of
                // 200 - (50 - 30) = 180.
                int duyingsun_horizon_distance = 0;

                int duyingsun_goujian_td = 0;

                if (syveniaWall.OutSlab != null)
                {
                    duyingsun_horizon_distance = syveniaWall.OutSlab.DisToInnerSlabLeft;

                    if (syveniaWall.OutSlab.OutSlabBottomOffset < syveniaWall.BottomOffset)
                    {
                        duyingsun_goujian_td = syveniaWall.BottomOffset - syveniaWall.OutSlab.OutSlabBottomOffset;
                    }
                }

                leftDistance -= duyingsun_horizon_distance;

                bottomDistance -= (syveniaWall.BottomOffset - duyingsun_goujian_td);

                extrusionMian =
                    extrusions
                        .Where(a =>
                            a.GetData<string>(Resources.SYVENIAInsulationLayerExtrusion,
                                "SYVENIAInsulationLayerExtrusion") !=
                            null)
                        .FirstOrDefault();
            }

            // With no tagged host extrusion, nothing is placed and no ElectricalBox is recorded,
            // but the caller still commits its transaction.
            if (extrusionMian == null)
            {
                return new List<FamilyInstance>();
            }

            //获取拉伸面
            List<PlanarFace> planarFaces = extrusionMian.GetFaces().ToList();

            // By default the host is the face of the chosen extrusion that GetFace returns for -Y.
            PlanarFace face = planarFaces.GetFace(-XYZ.BasisY);

            //门中板和墙外板的方向，门中板为B方向，主体墙外板为-B方向
            if (putBoxViewModel.Settings.ViewCategory == ViewCategory.OUT)
            {
                // For the OUT view, a U42 is hosted on the +Y face of the outer slab extrusion,
                // and any other part on the +Y face of the extrusion already chosen.
                if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.U42)
                {
                    extrusionMian =
                        extrusions
                            .Where(a =>
                                a.GetData<string>(Resources.SYVENIAOutSlabExtrusion,
                                    "SYVENIAOutSlabExtrusion") !=
                                null)
                            .FirstOrDefault();

                    planarFaces = extrusionMian.GetFaces().ToList();

                    face = planarFaces.GetFace(XYZ.BasisY);
                }
                else
                {
                    face = planarFaces.GetFace(XYZ.BasisY);
                }
            }

            // The origin used for the offsets is the point nearest to the model origin among the
            // points derived from the face's straight edges.
            List<Line> lines = face.GetFaceEdges().Where(a => a as Line != null).Cast<Line>().ToList();

            List<XYZ> points = LineUtils.GetLineToPoints(lines);

            //获取拉伸用于放置实例的起点
            XYZ placePoint = points.OrderBy(a => a.DistanceTo(XYZ.Zero)).First();

            if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.U42)
            {
                // For U42, X and Z are reset to 0 and only the face's Y is kept, so the shifted
                // distances from above are measured from the family origin.
                placePoint = new XYZ(0, placePoint.Y, 0);
            }

            XYZ horizonDirection = XYZ.BasisX;

            XYZ lengthDirection = XYZ.BasisZ;

            // The location is the origin moved right by the left distance and up by the bottom
            // distance, converted from millimetres to feet. For example, 500 mm is about 1.640 ft.
            XYZ familyLocation = placePoint + horizonDirection * leftDistance.MmToFeet();

            familyLocation =
                familyLocation +
                lengthDirection * bottomDistance.MmToFeet();

            // A count of zero or less still places one part.
            int putCount = putBoxViewModel.Settings.PutCount;

            if (putCount <= 0)
            {
                putCount = 1;
            }

            // The spacing text is split only on ASCII commas. Instance i (where i > 0) moves by
            // entry i-1, and the last entry is reused once the list runs out. For example,
            // "300,200" with a count of 4 gives steps of 300, 200 and 200, so the offsets are 0,
            // 300, 500 and 700. An entry that cannot be parsed becomes 0 and leaves the point
            // where it is.
            string xiangjunjiange = putBoxViewModel.Settings.PutSpacing;

            //根据“，”分隔为多个
            string[] strNums = xiangjunjiange.Split(',');

            //放置相应的实例
            List<FamilyInstance> familyInstances = new List<FamilyInstance>();

            List<XYZ> points1 = new List<XYZ>();

            for (int i = 0; i < putCount; i++)
            {
                //不是顶层进行累加
                if (i > 0)
                {
                    int xjjlNum = 0;

                    if (i - 1 < strNums.Length)
                    {
                        int.TryParse(strNums[i - 1], out xjjlNum);
                    }
                    else
                    {
                        int.TryParse(strNums[strNums.Length - 1], out xjjlNum);
                    }

                    // Up moves along +Z and Right along +X. Any other direction places every copy
                    // at the same point.
                    if (putBoxViewModel.Settings.PutDirection == PutDirection.Up)
                    {
                        familyLocation = familyLocation + XYZ.BasisZ * xjjlNum.MmToFeet();
                    }
                    else if (putBoxViewModel.Settings.PutDirection == PutDirection.Right)
                    {
                        familyLocation = familyLocation + XYZ.BasisX * xjjlNum.MmToFeet();
                    }
                }

                // Each instance is hosted on the chosen face at the accumulated location.
                FamilyInstance familyInstance =
                    familyDoc.FamilyCreate.NewFamilyInstance(face, familyLocation, XYZ.Zero, familySymbol);

                //圆洞
                if (familySymbol.Name.Contains("圆洞"))
                {
                    // Round holes get half the diameter as the radius and the wall width as the
                    // depth, both in feet. For example, a 20 mm diameter sets a radius of 10 mm.
                    familyInstance.LookupParameter("半径").Set(putBoxViewModel.Settings.RoundHoleDiameter.MmToFeet() / 2);

                    familyInstance.LookupParameter("深度").Set(syveniaWall.Width.MmToFeet());
                }

                familyInstances.Add(familyInstance);

                //添加进pcqjWall中
                ElectricalBox electricalBox = new ElectricalBox
                {
                    ID = familyInstance.Id.IntegerValue.ToString(),

                    Name = familySymbol.Name,

                    Left = Convert.ToInt32(putBoxViewModel.LeftDistance),

                    Bottom = Convert.ToInt32(putBoxViewModel.BottomDistance),

                    Location = new DbXYZ(
                        familyLocation.X.FeetToMm(2),
                        familyLocation.Y.FeetToMm(2),
                        familyLocation.Z.FeetToMm(2)),
                    HostfaceNormal = face.FaceNormal,
                };

                syveniaWall.ElectricalBoxs.Add(electricalBox);

                // The points collected here drive the U42 cut step, one cut pass per placed part.
                points1.Add(familyLocation);
            }

            //门口板生成挖切
            if (putBoxViewModel.Settings.FamilyCategory == FamilyCategory.U42)
            {
                // In the inner view, each U42 gets thin void boxes wherever its 65 mm footprint
                // overlaps the left or right tagged extrusion. Each side's extrusion is then
                // combined with its voids.
                if (putBoxViewModel.Settings.ViewCategory == ViewCategory.InnerView)
                {
                    CombinableElementArray duyingsun_zhuti =
                        new CombinableElementArray();

                    CombinableElementArray duyingsun_nei =
                        new CombinableElementArray();

                    var duyingsun_baoenban_zuo3 =
                        extrusions
                            .Where(a =>
                                a.GetData<string>(Resources.SYVENIALeftExtrusion,
                                    "SYVENIALeftExtrusion") !=
                                null)
                            .FirstOrDefault();

                    if (duyingsun_baoenban_zuo3 != null)
                    {
                        // The tagged extrusion is always element 0 of its array, so a Size above 1
                        // later means at least one void was added.
                        duyingsun_zhuti.Append(duyingsun_baoenban_zuo3);
                    }

                    var duyingsun_baoenban_you2 =
                        extrusions
                            .Where(a =>
                                a.GetData<string>(Resources.SYVENIARightExtrusion,
                                    "SYVENIARightExtrusion") !=
                                null)
                            .FirstOrDefault();

                    if (duyingsun_baoenban_you2 != null)
                    {
                        duyingsun_nei.Append(duyingsun_baoenban_you2);
                    }

                    foreach (var point in points1)
                    {
                        if (duyingsun_zhuti.Size > 0)
                        {
                            int duyingsun_wajian_kuan = 65;

                            int duyingsun_wajian_hou = 6;

                            var duyingsun_baoenban_zuo =
                                (duyingsun_zhuti[0] as Extrusion).GetExtrusionProfiles();

                            // The left extrusion's right edge is the largest end-point X among its
                            // profile curves, in feet.
                            var duyinsun_max_finalpoint =
                                duyingsun_baoenban_zuo.Max(a => a.GetEndPoint(1).X);

                            //门的中心偏移
                            var duyinsun_left1 = (duyinsun_max_finalpoint * 304.8) -
                                                 (point.X * 304.8 - duyingsun_wajian_kuan / 2.0);

                            if (duyinsun_left1 >= 0.7)
                            {
                                // The profile starts at the part's lower-left corner (32.5 mm left
                                // of and below the centre). It runs 6 mm along +Y, across the
                                // overlap along +X, and back, giving a flat rectangle at that
                                // height.
                                var duyingsun_start_pt_3_ = point + (-XYZ.BasisX * duyingsun_wajian_kuan.MmToFeet() / 2);

                                duyingsun_start_pt_3_ = duyingsun_start_pt_3_ +
                                                        (-XYZ.BasisZ * duyingsun_wajian_kuan.MmToFeet() / 2);

                                var duyingsun_start_pt_right_ = duyingsun_start_pt_3_ +
                                                                (XYZ.BasisY * duyingsun_wajian_hou.MmToFeet());
                                var duyingsun_final_pt_3_ = duyingsun_start_pt_right_ +
                                                            (XYZ.BasisX * duyinsun_left1.MmToFeet());

                                var duyingsun_start_pt_left_ = duyingsun_final_pt_3_ +
                                                               (-XYZ.BasisY * duyingsun_wajian_hou.MmToFeet());

                                //实体的线
                                List<Line> duyingsun_data_1 = new List<Line>();

                                duyingsun_data_1.Add(Line.CreateBound(duyingsun_start_pt_3_,
                                    duyingsun_start_pt_right_));
                                duyingsun_data_1.Add(Line.CreateBound(duyingsun_start_pt_right_,
                                    duyingsun_final_pt_3_));
                                duyingsun_data_1.Add(Line.CreateBound(duyingsun_final_pt_3_,
                                    duyingsun_start_pt_left_));
                                duyingsun_data_1.Add(Line.CreateBound(duyingsun_start_pt_left_,
                                    duyingsun_start_pt_3_));

                                //进行挖切
                                Extrusion duyingsun_left_extru =
                                    this.CreateExtrusion(familyDoc, duyingsun_data_1, false,
                                        duyingsun_wajian_kuan.MmToFeet(), XYZ.BasisZ);

                                duyingsun_zhuti.Append(duyingsun_left_extru);
                            }
                        }

                        if (duyingsun_nei.Size > 0)
                        {
                            int nei_w = 65;
                            int nei_h = 6;

                            var duyinsun_max_finalpoint =
                                duyingsun_baoenban_you2;

                            // For the right side, the smallest start-point X of the right
                            // extrusion's profile curves marks its left edge.
                            var duyingsun_baoenban_zuo_point =
                                duyinsun_max_finalpoint.GetExtrusionProfiles()
                                    .Min(a => a.GetEndPoint(0).X);

                            // The overlap is the part's right edge (centre plus 32.5 mm) minus
                            // that left edge. Each rectangle is built from the part's right edge
                            // going along -X.
                            var duyinsun_left1 = (point.X * 304.8 + nei_w / 2.0) -
                                                 (duyingsun_baoenban_zuo_point * 304.8);

                            if (duyinsun_left1 >= 0.7)
                            {
                                var duyingsun_start_pt_3_ = point + (XYZ.BasisX * nei_w.MmToFeet() / 2);

                                duyingsun_start_pt_3_ = duyingsun_start_pt_3_ +
                                                        (-XYZ.BasisZ * nei_w.MmToFeet() / 2);

                                var duyingsun_start_pt_right_ = duyingsun_start_pt_3_ +
                                                                (XYZ.BasisY * nei_h.MmToFeet());
                                var duyingsun_final_pt_3_ = duyingsun_start_pt_right_ +
                                                            (-XYZ.BasisX * duyinsun_left1.MmToFeet());

                                var duyingsun_start_pt_left_ = duyingsun_final_pt_3_ +
                                                               (-XYZ.BasisY * nei_h.MmToFeet());

                                //实体的线
                                List<Line> duyingsun_data_1 = new List<Line>();

                                duyingsun_data_1.Add(Line.CreateBound(duyingsun_start_pt_3_,
                                    duyingsun_start_pt_right_));
                                duyingsun_data_1.Add(Line.CreateBound(duyingsun_start_pt_right_,
                                    duyingsun_final_pt_3_));
                                duyingsun_data_1.Add(Line.CreateBound(duyingsun_final_pt_3_,
                                    duyingsun_start_pt_left_));
                                duyingsun_data_1.Add(Line.CreateBound(duyingsun_start_pt_left_,
                                    duyingsun_start_pt_3_));

                                Extrusion duyingsun_left_extru =
                                    this.CreateExtrusion(familyDoc, duyingsun_data_1, false,
                                        nei_w.MmToFeet(), XYZ.BasisZ);

                                duyingsun_nei.Append(duyingsun_left_extru);
                            }
                        }
                    }

                    // Combining only when voids exist avoids calling CombineElements on the lone
                    // tagged extrusion.
                    if (duyingsun_zhuti.Size >
                        1)
                    {
                        familyDoc.CombineElements(duyingsun_zhuti);
                    }

                    if (duyingsun_nei.Size >
                        1)
                    {
                        familyDoc.CombineElements(duyingsun_nei);
                    }
                }
            }

            return familyInstances;
        }

        /// <summary>
        /// 放置预埋吊钉
        /// </summary>
        private List<FamilyInstance> PutHangNail(Document familyDoc, FamilySymbol familySymbol,
            PutBoxViewModel putBoxViewModel, SYVENIAWall syveniaWall)
        {
            // The left distance positions the nail. The bottom distance is only stored in the
            // record, because nails always sit at the top of the wall.
            int leftDistance = Convert.ToInt32(putBoxViewModel.LeftDistance);

            int bottomDistance = Convert.ToInt32(putBoxViewModel.BottomDistance);

            ////获取当前族所有拉伸
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(familyDoc);

            List<Extrusion> extrusions = filteredElementCollector.OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();

            Extrusion extrusionMian =
                extrusions.Where(a => a.GetData<string>(Resources.SYVENIAMianExtrusion, "SYVENIAMianExtrusion") != null)
                    .FirstOrDefault();

            // The rabbet extrusion is optional. When it is tagged, nails are hosted on its +Z face
            // instead of the main extrusion's top face.
            Extrusion extrusionRabbet =
                extrusions.Where(a => a.GetData<string>(Resources.SYVENIARabbetExtrusion, "RabbetExtrusion") != null)
                    .FirstOrDefault();

            // This throws when the family has no main extrusion tagged SYVENIAMianExtrusion. There is
            // no null check here, unlike in PutBox.
            List<PlanarFace> planarFaces = extrusionMian.GetFaces().ToList();

            PlanarFace face = planarFaces.GetFace(XYZ.BasisZ);

            XYZ horizon = XYZ.BasisX;

            XYZ depth = XYZ.BasisY;

            if (extrusionRabbet != null)
            {
                planarFaces = extrusionRabbet.GetFaces().ToList();

                face = planarFaces.GetFace(XYZ.BasisZ);
            }

            // The first nail sits at the top of the wall (Height + BottomOffset), the left
            // distance along X, and mid-thickness along Y. For example, Height 2800, BottomOffset
            // 50, left 500 and Width 200 give (500, 100, 2850) mm.
            XYZ placePoint = XYZ.Zero + XYZ.BasisZ * (syveniaWall.Height + syveniaWall.BottomOffset).MmToFeet();

            placePoint = placePoint + (horizon * leftDistance.MmToFeet());

            placePoint = placePoint + (depth * syveniaWall.Width.MmToFeet() / 2);

            // The count and spacing rules are the same as in PutBox: at least one nail,
            // comma-separated steps, and the last step reused once the list runs out.
            int putCount = putBoxViewModel.Settings.PutCount;

            if (putCount <= 0)
            {
                putCount = 1;
            }

            string xiangjunjiange = putBoxViewModel.Settings.PutSpacing;

            //根据“，”分隔为多个
            string[] strNums = xiangjunjiange.Split(',');

            //放置相应的实例
            List<FamilyInstance> familyInstances = new List<FamilyInstance>();

            for (int i = 0; i < putCount; i++)
            {
                //不是顶层进行累加
                if (i > 0)
                {
                    int xjjlNum = 0;

                    if (i - 1 < strNums.Length)
                    {
                        int.TryParse(strNums[i - 1], out xjjlNum);
                    }
                    else
                    {
                        int.TryParse(strNums[strNums.Length - 1], out xjjlNum);
                    }

                    if (putBoxViewModel.Settings.PutDirection == PutDirection.Up)
                    {
                        placePoint = placePoint + XYZ.BasisZ * xjjlNum.MmToFeet();
                    }
                    else if (putBoxViewModel.Settings.PutDirection == PutDirection.Right)
                    {
                        placePoint = placePoint + XYZ.BasisX * xjjlNum.MmToFeet();
                    }
                }

                FamilyInstance familyInstance =
                    familyDoc.FamilyCreate.NewFamilyInstance(face, placePoint, XYZ.Zero, familySymbol);

                familyInstances.Add(familyInstance);

                //添加进pcqjWall中
                ElectricalBox electricalBox = new ElectricalBox
                {
                    ID = familyInstance.Id.IntegerValue.ToString(),

                    Name = familySymbol.Name,

                    Left = leftDistance,

                    Bottom = bottomDistance,

                    Location = new DbXYZ(
                        placePoint.X.FeetToMm(2),
                        placePoint.Y.FeetToMm(2),
                        placePoint.Z.FeetToMm(2)),
                    HostfaceNormal = face.FaceNormal,
                };

                syveniaWall.ElectricalBoxs.Add(electricalBox);
            }

            return familyInstances;
        }

        /// <summary>
        /// This builds a void extrusion (isSolid false) from a closed loop of lines, extruded along
        /// the normal for the given depth, on a sketch plane through the loop's first point.
        /// </summary>
        private Extrusion CreateExtrusion(Document familyDoc, List<Line> profileCurves, bool isSolid, double end,
            XYZ normal)
        {
            CurveArrArray profile = new CurveArrArray();

            CurveArray curveArray = new CurveArray();

            // The sketch plane passes through the first line's start point with the given normal.
            // In PutBox the normal is +Z and all four lines share one height, so the loop lies in
            // the plane.
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, profileCurves[0].GetEndPoint(0));

            foreach (var line in profileCurves)
            {
                curveArray.Append(line);
            }

            // The lines go in as a single closed loop, so the profile has no inner holes.
            profile.Append(curveArray);

            // end is the extrusion depth in feet measured from the sketch plane. With isSolid
            // false, the result is a void.
            Extrusion extrusion = familyDoc.FamilyCreate.NewExtrusion(isSolid, profile, sketchPlane, end);

            return extrusion;
        }
    }
}

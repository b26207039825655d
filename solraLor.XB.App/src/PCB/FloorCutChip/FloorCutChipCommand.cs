/*
 * Cuts rectangular notches into the corners of a composite floor slab family in Revit, rebuilds
 * the bottom bars and truss girders around each notch, and keeps the slab's stored PCSlab record
 * in step with the model. Invoke finds the slab family, either the open family document or the
 * family of a picked instance opened for editing, loads its PCSlab into the _pcSlab field, and
 * shows a dialog prefilled from the existing openings. CutChips turns the dialog settings into
 * corner entries, creates the new voids and removes previous notches in one transaction, then
 * trims bars notch by notch through DealBottomRebars, DealTrussRebars and, when requested,
 * AddStraightRebars. Every helper reads and edits _pcSlab directly, so it must be assigned before
 * CutChips runs, and the last transaction writes it back to the family.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB.FloorCutChip.View;
using solraLor.XB.App.PCB.FloorCutChip.ViewModel;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.Utilities.Filters;

namespace solraLor.XB.App.PCB.FloorCutChip
{
    /// <summary>
    /// Manual mode lets Invoke open its own transaction group and transactions; the framework
    /// starts none on the command's behalf.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class FloorCutChipCommand : BaseCommand
    {
        /// <summary>
        /// Slab record shared by Invoke and every helper. Invoke assigns it from the family's
        /// storage; CutChips and the rebar helpers add and remove opening, bar and girder records
        /// on it in place; CutChips writes the whole object back at the end. AddStraightRebars also
        /// receives it as a parameter but still reads the field for cover thickness and adds bars
        /// to the field's list.
        /// </summary>
        private PCSlab _pcSlab;

        /// <summary>
        /// 重写按钮的可用性判定
        /// </summary>
        /// <param name="parameter">命令按钮</param>
        /// <returns></returns>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            // The base class check runs first, and its refusal ends the evaluation before the
            // function-control and document checks below.
            var baseCanExecute = base.CanExecute(parameter);
            if (!baseCanExecute) return false;

            // The command is only enabled when the function-control text names the composite slab
            // feature.
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("叠合板"))
            {
                return false;
            }

            // The cast uses as, so a tag of any other type also yields null and falls through to
            // the enabled result at the end.
            var uiApp = parameter.Tag as UIApplication;
            // When the ribbon tag carries the application, a document must be open; with no tag
            // the button stays enabled.
            if (uiApp != null) return uiApp.ActiveUIDocument != null;

            return true;
        }

        /// <summary>
        /// 执行入口
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The group is bound to the active document. When the slab family is opened in its own
            // family document, the transactions started there belong to that document, and only
            // the final data-saving transaction falls inside this group.
            using (TransactionGroup transGroup = new TransactionGroup(ActiveDocument, "板角缺口"))
            {
                try
                {
                    // If the group fails to start, no edits are made and the method still reaches
                    // the Succeeded return at the end.
                    if (transGroup.Start() == TransactionStatus.Started)
                    {
                        //编辑操作

                        //判断族文档
                        Family targetFamily = null;
                        Document familyDoc = null;
                        // Two routes lead to the same pair of values: in a family document the
                        // family being edited is used directly; in a project the user picks an
                        // instance and its family is opened for editing.
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            familyDoc = ActiveDocument;
                            targetFamily = familyDoc.OwnerFamily;
                        }
                        else
                        {
                            FamilyInstance slabInstance;
                            try
                            {
                                // Cancelling the pick raises an exception in the Revit API; the
                                // catch below turns that, and any other failure during picking or
                                // EditFamily, into a Cancelled result.
                                var reference = ActiveUIDocument.Selection.PickObject(ObjectType.Element, new SelectionFilterByFunc(x =>
                                {
                                    // Only family instances whose family already stores slab data
                                    // can be picked.
                                    return x is FamilyInstance fam && fam.Symbol.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData") != null;
                                }, true), "选择叠合板实例");

                                // GetElement returns the picked element, and the as cast leaves
                                // null for anything that is not a family instance, which ends the
                                // command with a message.
                                slabInstance = ActiveDocument.GetElement(reference) as FamilyInstance;
                                if (slabInstance == null)
                                {
                                    TaskDialog.Show("示例公司", "请选择叠合板族实例");
                                    return Result.Cancelled;
                                }

                                targetFamily = slabInstance.Symbol.Family;
                                // Opens the slab family in a separate family document, which is
                                // edited below and loaded back into the project at the end.
                                familyDoc = ActiveDocument.EditFamily(targetFamily);
                            }
                            catch
                            {
                                return Result.Cancelled;
                            }
                        }

                        // This check also covers the family-document route, where no picking
                        // filter has confirmed that the family holds slab data.
                        if (FamilyTools.IsPcFloorFamily(familyDoc) == false)
                        {
                            TaskDialog.Show("示例公司", "请选择叠合板族实例");
                            return Result.Cancelled;
                        }

                        // The same PCSlab object is handed to the dialog and later mutated by
                        // CutChips, so edits made through the dialog and the notch processing act
                        // on one record.
                        _pcSlab = targetFamily.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");

                        // The view model gets the slab record first; the corner settings below are
                        // filled afterwards, so the dialog opens with current values.
                        var pviewModel = new FloorCutChipViewModel();
                        pviewModel.PcSlab = _pcSlab;
                        // Prefills the dialog with each corner that already has an opening, so
                        // reopening the command shows the current notch sizes.
                        if (_pcSlab.RectangleOpenings.Count > 0)
                        {
                            // Each stored opening sets the fields for its corner. If two records
                            // share a corner, the one later in the list decides the values shown.
                            foreach (var item in _pcSlab.RectangleOpenings)
                            {
                                switch (item.Position)
                                {
                                    case OpeningPosition.LeftTop:

                                        pviewModel.Settings.LeftTopLength = item.Length;
                                        pviewModel.Settings.LeftTopWidth = item.Width;
                                        pviewModel.Settings.LeftTopShow = true;
                                        break;

                                    case OpeningPosition.LeftBottom:

                                        pviewModel.Settings.LeftBottomLength = item.Length;
                                        pviewModel.Settings.LeftBottomWidth = item.Width;
                                        pviewModel.Settings.LeftBottomShow = true;
                                        break;

                                    case OpeningPosition.RightTop:
                                        pviewModel.Settings.RightTopLength = item.Length;
                                        pviewModel.Settings.RightTopWidth = item.Width;
                                        pviewModel.Settings.RightTopShow = true;
                                        break;

                                    case OpeningPosition.RightBottom:
                                        pviewModel.Settings.RightBottomLength = item.Length;
                                        pviewModel.Settings.RightBottomWidth = item.Width;
                                        pviewModel.Settings.RightBottomShow = true;
                                        break;
                                }
                            }
                        }


                        var profiles = _pcSlab.Profiles.OrderByDescending(a => a.Length).ToList();

                        //显示配置窗体
                        var wnd = new FloorCutChipWindow(pviewModel);
                        // ShowDialog blocks until the user closes the window, so the settings read
                        // below are final.
                        wnd.ShowDialog();
                        // The settings are read back from the window's DataContext, which is the
                        // same view model instance passed into the constructor.
                        var viewMOdel = wnd.DataContext as FloorCutChipViewModel;
                        // Returning here leaves the transaction group without Assimilate, so
                        // disposing it rolls back anything already started.
                        if (wnd.DialogResult.Value == false)
                        {
                            return Result.Cancelled;
                        }


                        // CutChips runs every model change, including loading the family back into
                        // the project and saving the slab data.
                        CutChips(viewMOdel, familyDoc, targetFamily);
                        // Assimilate merges every transaction into one undo step.
                        transGroup.Assimilate();
                    }

                }
                catch (Exception e)
                {
                    // The exception text is passed back to Revit through message, and the explicit
                    // rollback undoes whatever the group had started in the active document.
                    message = e.Message;
                    transGroup.RollBack();
                    return Result.Failed;
                }
            }
            // Reached after a successful Assimilate and also when the transaction group did not
            // start.
            return Result.Succeeded;
        }
        /// <summary>
        /// 按窗口返回的设置切各角缺口并处理钢筋，载入项目并保存板数据
        /// </summary>
        private void CutChips(FloorCutChipViewModel viewMOdel, Document familyDoc, Family targetFamily)
        {
            #region 收集信息
            //根据洞口数据进行重建
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
            // Extrusions are collected once, before any change. The list holds the slab body,
            // previous notch voids and any other extrusions; old notches are removed from it as
            // they are deleted, and what remains is combined with the new voids.
            List<Extrusion> extrusions = collector.OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();
            // Entries are added in the order LeftTop, LeftBottom, RightTop, RightBottom, and both
            // the creation loop and the rebar loop process them in that order.
            List<CutChipData> cutChips = new List<CutChipData>();
            // Each corner gets at most one entry. A checked corner gets its new size;
            // an unchecked corner that still has a tagged notch extrusion gets a
            // zero-size entry, so the old notch is removed and no new one is cut.
            if (viewMOdel.Settings.LeftTopShow)
            {
                // The LeftTop notch starts at the reference corner itself, so both offsets are
                // zero. A 300 by 200 mm setting gives a rectangle from 0 to 300 along the length
                // axis and 0 to 200 along the width axis.
                CutChipData cutChipData = new CutChipData()
                {
                    MarkPosition = "LeftTop",
                    DistanceToLeft = 0,
                    DistanceToBottom = 0,
                    Length = Convert.ToInt32(viewMOdel.Settings.LeftTopLength),
                    Width = Convert.ToInt32(viewMOdel.Settings.LeftTopWidth),
                    IsNeedEnhance = viewMOdel.Settings.LeftTopNeedEnhance,
                    ExtendLength = Convert.ToInt32(viewMOdel.Settings.LeftTopExtendLength),
                    ChipMode = viewMOdel.Settings.LeftTopCutMode
                };
                cutChips.Add(cutChipData);
            }
            else
            {
                // The extrusion tag holds the corner name, which is how a previous
                // notch at this corner is found.
                foreach (var extrusion in extrusions)
                {
                    // The tag is a string stored under the cut-chip schema; extrusions never
                    // tagged yield a value that matches no corner name.
                    var position = extrusion.GetData<string>(Resources.CutChipGuid, "CutChipData");
                    if (position == "LeftTop")
                    {
                        CutChipData cutChipData = new CutChipData()
                        {
                            MarkPosition = "LeftTop",
                            DistanceToLeft = 0,
                            DistanceToBottom = 0,
                            Length = 0,
                            Width = 0,
                            IsNeedEnhance = viewMOdel.Settings.LeftTopNeedEnhance,
                            ExtendLength = Convert.ToInt32(viewMOdel.Settings.LeftTopExtendLength),
                            ChipMode = viewMOdel.Settings.LeftTopCutMode
                        };
                        cutChips.Add(cutChipData);
                    }
                }
            }
            // For LeftBottom the notch must end at the far edge of the width axis, so its offset
            // is the slab width minus the notch width. A 1200 mm slab width and a 200 mm notch
            // give an offset of 1000 mm.
            if (viewMOdel.Settings.LeftBottomShow)
            {
                CutChipData cutChipData = new CutChipData()
                {
                    MarkPosition = "LeftBottom",
                    DistanceToLeft = 0,
                    DistanceToBottom = _pcSlab.Width - Convert.ToInt32(viewMOdel.Settings.LeftBottomWidth),
                    Length = Convert.ToInt32(viewMOdel.Settings.LeftBottomLength),
                    Width = Convert.ToInt32(viewMOdel.Settings.LeftBottomWidth),
                    IsNeedEnhance = viewMOdel.Settings.LeftBottomNeedEnhance,
                    ExtendLength = Convert.ToInt32(viewMOdel.Settings.LeftBottomExtendLength),
                    ChipMode = viewMOdel.Settings.LeftBottomCutMode
                };
                cutChips.Add(cutChipData);
            }
            else
            {
                foreach (var extrusion in extrusions)
                {
                    var position = extrusion.GetData<string>(Resources.CutChipGuid, "CutChipData");
                    if (position == "LeftBottom")
                    {
                        // For a zero-size entry the creation loop skips the void before offsets
                        // are read, so only MarkPosition matters; it selects the old notch to
                        // remove.
                        CutChipData cutChipData = new CutChipData()
                        {
                            MarkPosition = "LeftBottom",
                            DistanceToLeft = 0,
                            DistanceToBottom = _pcSlab.Width - Convert.ToInt32(viewMOdel.Settings.LeftBottomWidth),
                            Length = 0,
                            Width = 0,
                            IsNeedEnhance = viewMOdel.Settings.LeftBottomNeedEnhance,
                            ExtendLength = Convert.ToInt32(viewMOdel.Settings.LeftBottomExtendLength),
                            ChipMode = viewMOdel.Settings.LeftBottomCutMode
                        };
                        cutChips.Add(cutChipData);
                    }
                }
            }
            if (viewMOdel.Settings.RightTopShow)
            {
                // For RightTop the notch ends at the far end of the length axis. A 3000 mm slab
                // and a 300 mm notch give an offset of 2700 mm along the length and zero along the
                // width.
                CutChipData cutChipData = new CutChipData()
                {
                    MarkPosition = "RightTop",
                    DistanceToLeft = _pcSlab.Length - Convert.ToInt32(viewMOdel.Settings.RightTopLength),
                    DistanceToBottom = 0,
                    Length = Convert.ToInt32(viewMOdel.Settings.RightTopLength),
                    Width = Convert.ToInt32(viewMOdel.Settings.RightTopWidth),
                    IsNeedEnhance = viewMOdel.Settings.RightTopNeedEnhance,
                    ExtendLength = Convert.ToInt32(viewMOdel.Settings.RightTopExtendLength),
                    ChipMode = viewMOdel.Settings.RightTopCutMode
                };
                cutChips.Add(cutChipData);
            }
            else
            {
                foreach (var extrusion in extrusions)
                {
                    var position = extrusion.GetData<string>(Resources.CutChipGuid, "CutChipData");
                    if (position == "RightTop")
                    {
                        CutChipData cutChipData = new CutChipData()
                        {
                            MarkPosition = "RightTop",
                            DistanceToLeft = _pcSlab.Length - Convert.ToInt32(viewMOdel.Settings.RightTopLength),
                            DistanceToBottom = 0,
                            Length = 0,
                            Width = 0,
                            IsNeedEnhance = viewMOdel.Settings.RightTopNeedEnhance,
                            ExtendLength = Convert.ToInt32(viewMOdel.Settings.RightTopExtendLength),
                            ChipMode = viewMOdel.Settings.RightTopCutMode
                        };
                        cutChips.Add(cutChipData);
                    }
                }
            }
            if (viewMOdel.Settings.RightBottomShow)
            {
                // RightBottom combines both rules, so the notch sits at the corner opposite the
                // reference corner, offset by length minus notch length and width minus notch
                // width.
                CutChipData cutChipData = new CutChipData()
                {
                    MarkPosition = "RightBottom",
                    DistanceToLeft = _pcSlab.Length - Convert.ToInt32(viewMOdel.Settings.RightBottomLength),
                    DistanceToBottom = _pcSlab.Width - Convert.ToInt32(viewMOdel.Settings.RightBottomWidth),
                    Length = Convert.ToInt32(viewMOdel.Settings.RightBottomLength),
                    Width = Convert.ToInt32(viewMOdel.Settings.RightBottomWidth),
                    IsNeedEnhance = viewMOdel.Settings.RightBottomNeedEnhance,
                    ExtendLength = Convert.ToInt32(viewMOdel.Settings.RightBottomExtendLength),
                    ChipMode = viewMOdel.Settings.RightBottomCutMode
                };
                cutChips.Add(cutChipData);
            }
            else
            {
                foreach (var extrusion in extrusions)
                {
                    var position = extrusion.GetData<string>(Resources.CutChipGuid, "CutChipData");
                    if (position == "RightBottom")
                    {
                        CutChipData cutChipData = new CutChipData()
                        {
                            MarkPosition = "RightBottom",
                            DistanceToLeft = _pcSlab.Length - Convert.ToInt32(viewMOdel.Settings.RightBottomLength),
                            DistanceToBottom = _pcSlab.Width - Convert.ToInt32(viewMOdel.Settings.RightBottomWidth),
                            Length = 0,
                            Width = 0,
                            IsNeedEnhance = viewMOdel.Settings.RightBottomNeedEnhance,
                            ExtendLength = Convert.ToInt32(viewMOdel.Settings.RightBottomExtendLength),
                            ChipMode = viewMOdel.Settings.RightBottomCutMode
                        };
                        cutChips.Add(cutChipData);
                    }
                }
            }

            // The first solid extrusion is taken as the slab body. Its downward-facing
            // face supplies the edge lines that locate the corners.
            var solidExtrusion = extrusions.Where(a => a.IsSolid).FirstOrDefault();
            // The faces of the slab body are listed so the bottom face can be chosen by its
            // normal.
            var faces = PcbFloorUitils.GetFaces(solidExtrusion).ToList();
            // The face whose normal is -Z is picked; its edges give the slab's rectangular outline
            // that CreateExtrusion measures the notch offsets from.
            var face = GeometryUtils.GetFace(faces, -XYZ.BasisZ);
            // Only straight edges are kept, because CreateExtrusion works out rectangle corners
            // from lines.
            var faceEdges = GeometryUtils.GetFaceEdges(face).Where(a => a is Line).Cast<Line>().ToList();
            #endregion

            #region 创建缺口
            // A single transaction creates all the new voids and removes the old
            // notches, together with the bars those old notches had trimmed.
            using (var t = new Transaction(familyDoc, "楼板缺口"))
            {
                t.Start();
                // New voids are gathered here and joined with the remaining extrusions once every
                // corner has been handled.
                CombinableElementArray combinableElements = new CombinableElementArray();
                // For each entry a new void is created when it has a size, and then any previous
                // notch tagged with the same corner is removed together with its effects on the
                // bars.
                foreach (var cutChip in cutChips)
                {
                    ///如果值不为0则创建
                    if (cutChip.Width != 0 && cutChip.Length != 0)
                    {
                        // The void is built from the bottom face edges, and the slab thickness in
                        // mm gives its height.
                        var cutElement = CreateExtrusion(familyDoc, cutChip, faceEdges, _pcSlab.Thickness);
                        // The void's profile curves are stored on the entry; the rebar stage uses
                        // them as the notch outline for trimming and for the combined cut outline.
                        List<Curve> profilesCurves = PcbFloorUitils.GetExtrusionProfiles(cutElement);
                        cutChip.NeedCurves = profilesCurves;
                        var lines = profilesCurves.Where(a => a is Line).Cast<Line>().ToList();
                        // The profile vertices are gathered to compute the opening's location
                        // below.
                        var points = LineUtils.GetLinePoints(lines);
                        // The opening location is the average of the void's profile
                        // vertices. Later runs test this point against an old notch
                        // outline to find which opening record to drop.
                        var center = points.Aggregate((a, b) => a + b) / points.Count;
                        var newOpening = new RectangleOpening();
                        newOpening.ID = cutElement.Id.ToString();
                        newOpening.Left = cutChip.DistanceToLeft;
                        newOpening.Bottom = cutChip.DistanceToBottom;
                        newOpening.Length = cutChip.Length;
                        newOpening.Width = cutChip.Width;
                        newOpening.Location = new DbXYZ(center.X, center.Y, center.Z);
                        // Enum.Parse needs MarkPosition to be an exact OpeningPosition member
                        // name; the four strings used in the entries above are the names handled
                        // by the switch in Invoke.
                        newOpening.Position = (OpeningPosition)Enum.Parse(typeof(OpeningPosition), cutChip.MarkPosition);
                        _pcSlab.RectangleOpenings.Add(newOpening);
                        // Tags the void with its corner name so a later run can find
                        // it and replace it.
                        cutElement.SetData(Resources.CutChipGuid, "CutChipData", cutChip.MarkPosition);
                        combinableElements.Append(cutElement);
                    }

                    //删除相交的楼板桁架筋等
                    foreach (var oldExtrusion in extrusions)
                    {
                        // The profile is read for every extrusion, but only tagged ones matching
                        // the current corner go on to the removal steps.
                        var oldProfiles = PcbFloorUitils.GetExtrusionProfiles(oldExtrusion);
                        var oldPosition = oldExtrusion.GetData<string>(Resources.CutChipGuid, "CutChipData");
                        // Only the previous notch extrusion at the same corner is
                        // processed. Extrusions without a tag are skipped.
                        if (oldPosition != null && oldPosition == cutChip.MarkPosition)
                        {
                            // The old notch outline is turned into polygon vertices for the
                            // point-in-polygon test on opening records.
                            var newPosition = PcbFloorUitils.LineToPoints(oldProfiles);
                            //碰撞的洞口删除
                            foreach (var opening in _pcSlab.RectangleOpenings)
                            {
                                var location = new XYZ(opening.Location.X, opening.Location.Y, opening.Location.Z);
                                // Removes the single opening record whose stored
                                // centre lies inside the old notch. The loop breaks at
                                // once because the list is being changed while it is
                                // enumerated.
                                if (PcbFloorUitils.IsInPolygon(location, newPosition))
                                {
                                    _pcSlab.RectangleOpenings.Remove(opening);
                                    break;
                                }
                            }

                            // Family instances are collected again for each old notch, so the list
                            // reflects bars deleted or copied for earlier corners in this same
                            // transaction.
                            FilteredElementCollector elementCollector = new FilteredElementCollector(familyDoc);
                            List<FamilyInstance> familyInstances = elementCollector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
                            // Truss girders and bottom bars are told apart only by their family
                            // names.
                            var trussRebars = familyInstances.Where(a => a.Symbol.FamilyName == "参数化桁架筋").ToList();
                            var bottomRebars = familyInstances.Where(a => a.Symbol.FamilyName == "叠合板底筋钢筋族").ToList();
                            // Bottom bars are grouped by direction. The longest bar in
                            // each group serves as the full-length template used to
                            // restore bars that the old notch had shortened.
                            var rebarGroups = bottomRebars.GroupBy(a => a.HandOrientation.ToString());
                            foreach (var rebarGroup in rebarGroups)
                            {
                                // The maximum is in feet, the sum of left and right lengths given
                                // by GetRebarLength.
                                var maxLength = rebarGroup.Max(a => GetRebarLength(a));
                                // When several bars share the maximum length, the first one in the
                                // group becomes the template.
                                var bottomRebar = rebarGroup.Where(a => GetRebarLength(a).CompareTo(maxLength) == 0).FirstOrDefault();
                                var bottomRebarId = bottomRebar.GetData<string>(Resources.RebarGuid, "RebarData");
                                // A bar's record is matched either by the id stored in its
                                // RebarData tag or by its current element id, so both tagged and
                                // untagged bars are found.
                                var bottomOldRebar = _pcSlab.Rebars.Where(a => a.ID == bottomRebarId || a.ID == bottomRebar.Id.IntegerValue.ToString()).FirstOrDefault();

                                var rebarLocation = bottomRebar.Location as LocationPoint;

                                var leftLength = bottomRebar.LookupParameter("左侧长度").AsDouble();
                                var rightLength = bottomRebar.LookupParameter("右侧长度").AsDouble();
                                XYZ defectCenter = rebarLocation.Point;
                                // The template's full line runs from its location point back by
                                // the left length and forward by the right length. A centre at x =
                                // 10 ft with lengths 2 and 3 ft gives a line from x = 8 to x = 13.
                                var defaultLeft = defectCenter.Add(-bottomRebar.HandOrientation * leftLength);
                                var defaultRight = defectCenter.Add(bottomRebar.HandOrientation * rightLength);
                                var defaultBottomRebarLine = Line.CreateBound(defaultLeft, defaultRight);

                                // The template itself is in the group, but its length equals the
                                // maximum, so the length check below leaves it untouched.
                                foreach (var instance in rebarGroup)
                                {
                                    rebarLocation = instance.Location as LocationPoint;
                                    leftLength = instance.LookupParameter("左侧长度").AsDouble();
                                    rightLength = instance.LookupParameter("右侧长度").AsDouble();
                                    defectCenter = rebarLocation.Point;
                                    var defaultLeftSmall = defectCenter.Add(-instance.HandOrientation * leftLength);
                                    var defaultRightSmall = defectCenter.Add(instance.HandOrientation * rightLength);
                                    var defaultBottomRebarLineSmall = Line.CreateBound(defaultLeftSmall, defaultRightSmall);

                                    // The bar line is offset sideways and extended by
                                    // the slab length at both ends, so it reaches the
                                    // old notch outline wherever the bar sits.
                                    Line offsetLine = defaultBottomRebarLineSmall.CreateOffset(defaultBottomRebarLineSmall.GetEndPoint(0).Z, defaultBottomRebarLineSmall.Direction.CrossProduct(XYZ.BasisZ)) as Line;
                                    // Both ends are pushed out by the slab length converted from
                                    // mm, so the test line spans the whole slab from wherever the
                                    // bar starts.
                                    var su1 = offsetLine.GetEndPoint(0).Add(-defaultBottomRebarLineSmall.Direction * _pcSlab.Length.MmToFeet());
                                    var su2 = offsetLine.GetEndPoint(1).Add(defaultBottomRebarLineSmall.Direction * _pcSlab.Length.MmToFeet());
                                    offsetLine = Line.CreateBound(su1, su2);//加长直线与凹槽相交

                                    // Only whether an intersection exists matters; the first point
                                    // found is not used further.
                                    XYZ intersectPoint = PcbFloorUitils.GetIntersectionPoints(offsetLine, oldProfiles).FirstOrDefault();
                                    if (intersectPoint != null)//小钢筋与凹槽相交
                                    {
                                        //删除碰撞的钢筋，用简化线创建新钢筋
                                        if (Math.Abs(defaultBottomRebarLineSmall.Length - maxLength) > 0.01)
                                        {
                                            // Only bars whose length differs from the template by
                                            // more than 0.01 ft are restored, treating them as
                                            // bars the old notch had shortened.
                                            if (bottomRebar != null)
                                            {
                                                // The copied record keeps the template's data; only
                                                // its ID, centre and direction are updated below.
                                                var newbottomOldRebar = PcbFloorUitils.XmlDeepCopy(bottomOldRebar);
                                                var rebarCurve = LineUtils.GetCurveCenter(defaultBottomRebarLineSmall);
                                                // The copy is shifted from the template by the
                                                // perpendicular distance to the short bar, so it
                                                // lands on the short bar's line.
                                                var distance = defaultBottomRebarLine.Distance(rebarCurve);
                                                // The shift vector is the bar direction crossed with
                                                // Z. For a bar along +X this is (0,-1,0); for a bar
                                                // along +Y it is (1,0,0).
                                                var cha = defaultBottomRebarLineSmall.Direction.CrossProduct(XYZ.BasisZ);
                                                // The sign of the shift depends on the bar direction
                                                // and on which side the notch sits: along X it
                                                // depends on whether the notch is at a Bottom
                                                // corner, otherwise on whether it is at a Left
                                                // corner.
                                                if (defaultBottomRebarLineSmall.Direction.IsAlmostEqualTo(XYZ.BasisX))
                                                {
                                                    // With cha = (0,-1,0), a Bottom corner moves the
                                                    // copy by +distance in Y and any other corner moves
                                                    // it by -distance in Y.
                                                    if (cutChip.MarkPosition.Contains("Bottom"))
                                                    {
                                                        // CopyElement returns the ids of the created
                                                        // elements. The record fields are overwritten for
                                                        // each id, so they end up describing the last id in
                                                        // the list.
                                                        var movedElementIds = ElementTransformUtils.CopyElement(familyDoc, bottomRebar.Id, -cha * distance);
                                                        foreach (var movedElementId in movedElementIds)
                                                        {
                                                            var movedElement = familyDoc.GetElement(movedElementId) as FamilyInstance;
                                                            // The copy is tagged with its own id, so later
                                                            // lookups by tag find the copy's record and not the
                                                            // template's.
                                                            movedElement.SetData(Resources.RebarGuid, "RebarData", movedElement.Id.IntegerValue.ToString());
                                                            var movedFace = movedElement.Location as LocationPoint;
                                                            newbottomOldRebar.ID = movedElement.Id.IntegerValue.ToString();
                                                            newbottomOldRebar.Center = movedFace.Point;
                                                            newbottomOldRebar.Normal = defaultBottomRebarLineSmall.Direction;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        var movedElementIds = ElementTransformUtils.CopyElement(familyDoc, bottomRebar.Id, cha * distance);
                                                        foreach (var movedElementId in movedElementIds)
                                                        {
                                                            var movedElement = familyDoc.GetElement(movedElementId) as FamilyInstance;
                                                            movedElement.SetData(Resources.RebarGuid, "RebarData", movedElement.Id.IntegerValue.ToString());
                                                            var movedFace = movedElement.Location as LocationPoint;
                                                            newbottomOldRebar.ID = movedElement.Id.IntegerValue.ToString();
                                                            newbottomOldRebar.Center = movedFace.Point;
                                                            newbottomOldRebar.Normal = defaultBottomRebarLineSmall.Direction;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // With cha = (1,0,0), a Left corner moves the copy
                                                    // by -distance in X and any other corner moves it by
                                                    // +distance in X.
                                                    if (cutChip.MarkPosition.Contains("Left"))
                                                    {
                                                        var movedElementIds = ElementTransformUtils.CopyElement(familyDoc, bottomRebar.Id, -cha * distance);
                                                        foreach (var movedElementId in movedElementIds)
                                                        {
                                                            var movedElement = familyDoc.GetElement(movedElementId) as FamilyInstance;
                                                            movedElement.SetData(Resources.RebarGuid, "RebarData", movedElement.Id.IntegerValue.ToString());
                                                            var movedFace = movedElement.Location as LocationPoint;
                                                            newbottomOldRebar.ID = movedElement.Id.IntegerValue.ToString();
                                                            newbottomOldRebar.Center = movedFace.Point;
                                                            newbottomOldRebar.Normal = defaultBottomRebarLineSmall.Direction;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        var movedElementIds = ElementTransformUtils.CopyElement(familyDoc, bottomRebar.Id, cha * distance);
                                                        foreach (var movedElementId in movedElementIds)
                                                        {
                                                            var movedElement = familyDoc.GetElement(movedElementId) as FamilyInstance;
                                                            movedElement.SetData(Resources.RebarGuid, "RebarData", movedElement.Id.IntegerValue.ToString());
                                                            var movedFace = movedElement.Location as LocationPoint;
                                                            newbottomOldRebar.ID = movedElement.Id.IntegerValue.ToString();
                                                            newbottomOldRebar.Center = movedFace.Point;
                                                            newbottomOldRebar.Normal = defaultBottomRebarLineSmall.Direction;
                                                        }
                                                    }
                                                }

                                                // The short bar's own record is found the same way
                                                // as the template's, by tag or by element id.
                                                var oldRebarId = instance.GetData<string>(Resources.RebarGuid, "RebarData");
                                                var oldRebar = _pcSlab.Rebars.Where(a => a.ID == oldRebarId || a.ID == instance.Id.IntegerValue.ToString()).FirstOrDefault();
                                                // The short bar instance is deleted and its record
                                                // swapped for the copy only when a matching record
                                                // is found.
                                                if (oldRebar != null)
                                                {
                                                    // The copy's record is added before the short bar's
                                                    // record is removed, and the short bar is deleted
                                                    // only in this branch.
                                                    _pcSlab.Rebars.Add(newbottomOldRebar);
                                                    _pcSlab.Rebars.Remove(oldRebar);
                                                    familyDoc.Delete(instance.Id);
                                                }
                                            }
                                        }

                                    }
                                }

                            }

                            Line maxLengthLine = null;
                            double zOffset = 0;
                            FamilyInstance maxLengthTrussRebar = null;
                            // The longest truss girder becomes the template for
                            // restoring truss girders that the old notch had
                            // shortened.
                            foreach (var trussRebar in trussRebars)
                            {
                                LocationCurve locationCurve = trussRebar.Location as LocationCurve;
                                zOffset = locationCurve.Curve.GetEndPoint(0).Z;
                                // A missing longest line counts as length 0, so the first girder
                                // with any positive length becomes the starting template.
                                var length1 = maxLengthLine?.Length ?? 0;
                                if (locationCurve.Curve.ApproximateLength.CompareTo(length1) > 0)
                                {
                                    maxLengthLine = locationCurve.Curve as Line;
                                    maxLengthTrussRebar = trussRebar;
                                }
                            }
                            var maxLengthTrussRebarId = maxLengthTrussRebar.GetData<string>(Resources.RebarGuid, "RebarData");
                            // The template girder's record is matched by tag or by element id, as
                            // for the bottom bars.
                            var trussOldRebar = _pcSlab.TrussRebars.Where(a => a.ID == maxLengthTrussRebarId || a.ID == maxLengthTrussRebar.Id.IntegerValue.ToString()).FirstOrDefault();
                            // Every girder is tested against the old notch outline, including the
                            // template, which the length test below leaves unchanged.
                            foreach (var trussRebar in trussRebars)
                            {
                                LocationCurve locationCurve = trussRebar.Location as LocationCurve;
                                Line line = locationCurve.Curve as Line;
                                // The girder line is extended by the slab length at
                                // both ends so the intersection test reaches the old
                                // notch outline.
                                var su1 = line.GetEndPoint(0).Add(-line.Direction * _pcSlab.Length.MmToFeet());
                                var su2 = line.GetEndPoint(1).Add(line.Direction * _pcSlab.Length.MmToFeet());
                                var offsetLine = Line.CreateBound(su1, su2);
                                // The extended girder line is intersected with the old notch
                                // outline; a hit marks the girder as one the old notch may have
                                // shortened.
                                XYZ intersectPoint = PcbFloorUitils.GetIntersectionPoints(offsetLine, oldProfiles).FirstOrDefault();
                                if (intersectPoint != null)
                                {
                                    //删除碰撞的钢筋，用简化线创建新钢筋
                                    if (maxLengthLine.ApproximateLength.CompareTo(line.ApproximateLength) > 0)
                                    {
                                        // Only girders strictly shorter than the template reach
                                        // this point, so the template and equal-length girders are
                                        // kept as they are.
                                        var rebarCurve = LineUtils.GetCurveCenter(line);
                                        // The perpendicular distance from the template line to the
                                        // short girder's midpoint is how far the copy must move.
                                        var distance = maxLengthLine.Distance(rebarCurve);
                                        var cha = line.Direction.CrossProduct(XYZ.BasisZ);
                                        var newTrussOldRebar = PcbFloorUitils.XmlDeepCopy(trussOldRebar);
                                        if (line.Direction.IsAlmostEqualTo(XYZ.BasisX))
                                        {
                                            // Along +X the rule matches the bottom bars: cha is
                                            // (0,-1,0), so a Bottom corner moves the copy by
                                            // +distance in Y.
                                            if (cutChip.MarkPosition.Contains("Bottom"))
                                            {
                                                // The copied template is tagged with its own id, and
                                                // its record takes the centre and direction of the
                                                // copy's location line.
                                                var movedElementIds = ElementTransformUtils.CopyElement(familyDoc, maxLengthTrussRebar.Id, -cha * distance);
                                                foreach (var movedElementId in movedElementIds)
                                                {
                                                    var movedElement = familyDoc.GetElement(movedElementId) as FamilyInstance;
                                                    movedElement.SetData(Resources.RebarGuid, "RebarData", movedElement.Id.IntegerValue.ToString());
                                                    LocationCurve locationCurveTruss = movedElement.Location as LocationCurve;
                                                    Line lineNewTruss = locationCurveTruss.Curve as Line;
                                                    newTrussOldRebar.ID = movedElement.Id.IntegerValue.ToString();
                                                    newTrussOldRebar.Center = lineNewTruss.CenterPoint();
                                                    newTrussOldRebar.Normal = lineNewTruss.Direction;
                                                }
                                            }
                                            else
                                            {
                                                var movedElementIds = ElementTransformUtils.CopyElement(familyDoc, maxLengthTrussRebar.Id, cha * distance);
                                                foreach (var movedElementId in movedElementIds)
                                                {
                                                    var movedElement = familyDoc.GetElement(movedElementId) as FamilyInstance;
                                                    movedElement.SetData(Resources.RebarGuid, "RebarData", movedElement.Id.IntegerValue.ToString());
                                                    LocationCurve locationCurveTruss = movedElement.Location as LocationCurve;
                                                    Line lineNewTruss = locationCurveTruss.Curve as Line;
                                                    newTrussOldRebar.ID = movedElement.Id.IntegerValue.ToString();
                                                    newTrussOldRebar.Center = lineNewTruss.CenterPoint();
                                                    newTrussOldRebar.Normal = lineNewTruss.Direction;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The Left/Right sign here is the opposite of the
                                            // bottom-bar case above, and it must stay in step
                                            // with the truss family's orientation.
                                            if (cutChip.MarkPosition.Contains("Left"))
                                            {
                                                // Along +Y cha is (1,0,0), so a Left corner moves
                                                // the copy by +distance in X and other corners by
                                                // -distance in X.
                                                var movedElementIds = ElementTransformUtils.CopyElement(familyDoc, maxLengthTrussRebar.Id, cha * distance);
                                                foreach (var movedElementId in movedElementIds)
                                                {
                                                    var movedElement = familyDoc.GetElement(movedElementId) as FamilyInstance;
                                                    movedElement.SetData(Resources.RebarGuid, "RebarData", movedElement.Id.IntegerValue.ToString());
                                                    LocationCurve locationCurveTruss = movedElement.Location as LocationCurve;
                                                    Line lineNewTruss = locationCurveTruss.Curve as Line;
                                                    newTrussOldRebar.ID = movedElement.Id.IntegerValue.ToString();
                                                    newTrussOldRebar.Center = lineNewTruss.CenterPoint();
                                                    newTrussOldRebar.Normal = lineNewTruss.Direction;
                                                }
                                            }
                                            else
                                            {
                                                var movedElementIds = ElementTransformUtils.CopyElement(familyDoc, maxLengthTrussRebar.Id, -cha * distance);
                                                foreach (var movedElementId in movedElementIds)
                                                {
                                                    var movedElement = familyDoc.GetElement(movedElementId) as FamilyInstance;
                                                    movedElement.SetData(Resources.RebarGuid, "RebarData", movedElement.Id.IntegerValue.ToString());
                                                    LocationCurve locationCurveTruss = movedElement.Location as LocationCurve;
                                                    Line lineNewTruss = locationCurveTruss.Curve as Line;
                                                    newTrussOldRebar.ID = movedElement.Id.IntegerValue.ToString();
                                                    newTrussOldRebar.Center = lineNewTruss.CenterPoint();
                                                    newTrussOldRebar.Normal = lineNewTruss.Direction;
                                                }
                                            }
                                        }

                                        // The short girder's record is swapped for the copy's and
                                        // the girder deleted only when that record is found.
                                        var rebarId = trussRebar.GetData<string>(Resources.RebarGuid, "RebarData");
                                        var oldRebar = _pcSlab.TrussRebars.Where(a => a.ID == rebarId || a.ID == trussRebar.Id.IntegerValue.ToString()).FirstOrDefault();
                                        if (oldRebar != null)
                                        {
                                            _pcSlab.TrussRebars.Add(newTrussOldRebar);
                                            _pcSlab.TrussRebars.Remove(oldRebar);
                                            familyDoc.Delete(trussRebar.Id);
                                        }
                                    }
                                }
                            }


                            // The old notch is removed from the list before it is
                            // deleted, so the combine step below never receives a
                            // deleted element. The break ends the search after the
                            // single notch found for this corner.
                            extrusions.Remove(oldExtrusion);
                            familyDoc.Delete(oldExtrusion.Id);
                            break;
                        }
                    }
                }

                // Remaining extrusions are joined with the new voids only when at
                // least one void was created. Otherwise CombineElements would receive
                // only solids.
                if (combinableElements.Size > 0)
                {
                    // All remaining extrusions, including the slab body, are added after the new
                    // voids so the combination covers the whole family geometry.
                    foreach (var remanning in extrusions)
                    {
                        combinableElements.Append(remanning);

                    }

                    // CombineElements joins the listed solids and voids into one geometry
                    // combination in the family document.
                    var union = familyDoc.CombineElements(combinableElements);
                }

                t.Commit();
            }



            #endregion

            #region 处理钢筋
            // Curves from every entry are pooled so the cut outline below reflects all notches
            // together.
            List<Curve> allNeedCurves = new List<Curve>();
            foreach (var cutChip in cutChips)
            {
                allNeedCurves.AddRange(cutChip.NeedCurves);
            }

            // The slab body's own profile lines are read after the combine step; together with the
            // notch lines they give the outline used to decide where trimmed bars end.
            var profilesLines = PcbFloorUitils.GetExtrusionProfiles(solidExtrusion).Where(a => a is Line).Cast<Line>().ToList();
            List<Line> allNeedCurvesLine = allNeedCurves.Where(a => a is Line).Cast<Line>().ToList();
            // The outline of the cut slab is computed once from every notch, before
            // any bars are processed, so each notch trims against the final shape.
            var allCutEdgeLines = PcbFloorUitils.GetCutedExtrusionProfiles(profilesLines, allNeedCurvesLine).ToList();
            foreach (var cutChip in cutChips)
            {
                // Each notch is processed and committed on its own. The collectors
                // inside the helpers therefore see the bars that earlier notches
                // created.
                using (var t = new Transaction(familyDoc, "处理钢筋"))
                {
                    t.Start();
                    // Bottom bars are trimmed against this notch's curves, with end treatment set
                    // by the entry's chip mode, extension length and the slab's cover thickness.
                    DealBottomRebars(familyDoc, cutChip.NeedCurves, allCutEdgeLines, cutChip.ChipMode, cutChip.ExtendLength, _pcSlab.ProtectiveLayerThickness);
                    // Truss girders crossing this notch are split after the bottom bars, in the
                    // same transaction.
                    DealTrussRebars(familyDoc, cutChip.NeedCurves, allCutEdgeLines);

                    if (cutChip.IsNeedEnhance)
                    {
                        // Reinforcing bars beside the notch are added only when the entry asks for
                        // enhancement.
                        AddStraightRebars(familyDoc, cutChip.NeedCurves, _pcSlab);
                    }
                    // Regenerating before commit updates the geometry of newly placed
                    // instances before the next notch reads their locations.
                    familyDoc.Regenerate();
                    t.Commit();
                }
            }

            // Outside a family document the edited family is loaded back into the
            // project, and the family document is closed without saving. The slab data
            // is then written to the reloaded family.
            if (!ActiveDocument.IsFamilyDocument)
            {
                // LoadFamily returns the family as loaded into the project, and targetFamily is
                // reassigned so the data below is written to the project's copy.
                targetFamily = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
                familyDoc.Close(false);
            }
            // In the family-document route this transaction runs inside the group started in
            // Invoke, along with all the edits above.
            using (var t = new Transaction(ActiveDocument, "保存数据"))
            {
                t.Start();
                // The whole PCSlab, including the updated openings, bars and girders, is stored
                // under the same key that the picking filter and Invoke read.
                targetFamily.SetData(Resources.ExternalGuid, "pcFloorData", _pcSlab);
                t.Commit();
            }
            #endregion
        }
        /// <summary>
        /// Builds a void rectangle at a notch position. Offsets and sizes are in mm and are
        /// measured from the first corner of the slab's bottom face after sorting. The height
        /// equals the slab thickness.
        /// </summary>
        private Extrusion CreateExtrusion(Document familyDoc, CutChipData cutChipData, List<Line> elemLines, int thickness)
        {
            Extrusion extrusion = null;
            // The corner points of the bottom face are found from its edge lines, and the edges
            // are then rebuilt between those points.
            var elementLinesCorners = LineUtils.GetRectangleVertexPoints(elemLines);
            var elementEdgeLines = LineUtils.GetPoints2Lines(elementLinesCorners);
            // After sorting, the first vertex is the reference corner that all notch offsets are
            // measured from.
            elementLinesCorners.Sort(new XYZComparer());
            var position = elementLinesCorners.First();
            // Of the two edges through the reference corner, the longer one is taken as the length
            // edge and the shorter as the width edge.
            var lengthLine = elementEdgeLines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(position) < 0.01).ElementAt(0);
            var widthLine = elementEdgeLines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(position) < 0.01).ElementAt(1);
            var lengthDirend = lengthLine.Direction;
            // Directions are flipped where needed so both point away from the reference corner.
            if (lengthLine.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                lengthDirend = -lengthDirend;
            }
            var widthDirend = widthLine.Direction;
            if (widthLine.GetEndPoint(1).DistanceTo(position) < 0.01)
            {
                widthDirend = -widthDirend;
            }
            // The entry values are in mm and are converted to feet only when points are built.
            var vectorX = Convert.ToInt32(cutChipData.DistanceToLeft);
            var vectorY = Convert.ToInt32(cutChipData.DistanceToBottom);
            var vectorL = Convert.ToInt32(cutChipData.Length);
            var vectorW = Convert.ToInt32(cutChipData.Width);
            //创建模型
            CurveArrArray curvesVector = new CurveArrArray();
            CurveArray vectorCurves = new CurveArray();
            var zAxis = XYZ.BasisZ;
            // The sketch plane passes through the origin with a Z normal, so the profile and the
            // extrusion start from Z = 0.
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, zAxis, XYZ.Zero);
            //如果 首选方向朝向开口Y方向
            var lLength = lengthLine.ApproximateLength;
            var wLength = widthLine.ApproximateLength;
            var finalLengthDir = lengthDirend;
            var finalWidthDir = widthDirend;
            // When the length edge runs along Y, the axes are swapped, so length offsets always
            // follow the other edge.
            if (lengthDirend.IsAlmostEqualTo(XYZ.BasisY))
            {
                finalLengthDir = widthDirend;
                finalWidthDir = lengthDirend;
                lLength = widthLine.ApproximateLength;
                wLength = lengthLine.ApproximateLength;
            }
            // Example: offset 2700 mm, length 300 mm, width 200 mm gives a rectangle from 2700 to
            // 3000 along the length axis and 200 mm deep along the width axis.
            XYZ LeftButtom = position.Add(finalLengthDir * vectorX.MmToFeet());
            LeftButtom = LeftButtom.Add(finalWidthDir * vectorY.MmToFeet());
            // The four corners are the start point, the start moved along the length axis, the
            // start moved along the width axis, and the start moved along both.
            XYZ LefTop = LeftButtom.Add(finalLengthDir * vectorL.MmToFeet());
            XYZ RightBottom = LeftButtom.Add(finalWidthDir * vectorW.MmToFeet());
            XYZ RightTop = RightBottom.Add(finalLengthDir * vectorL.MmToFeet());
            // The four lines join the corners in order, closing the loop back at the start, as a
            // single profile loop for the extrusion.
            Line lineImport1 = Line.CreateBound(LeftButtom, LefTop);
            Line lineImport2 = Line.CreateBound(LefTop, RightTop);
            Line lineImport3 = Line.CreateBound(RightTop, RightBottom);
            Line lineImport4 = Line.CreateBound(RightBottom, LeftButtom);
            vectorCurves.Append(lineImport1);
            vectorCurves.Append(lineImport2);
            vectorCurves.Append(lineImport3);
            vectorCurves.Append(lineImport4);
            curvesVector.Append(vectorCurves);
            // false makes a void. It is extruded upward from the Z = 0 sketch plane through the
            // slab thickness.
            extrusion = familyDoc.FamilyCreate.NewExtrusion(false, curvesVector, sketchPlane, thickness.MmToFeet());
            return extrusion;
        }

        /// <summary>
        /// 对底筋进行处理
        /// </summary>
        private void DealBottomRebars(Document familyDoc, List<Curve> needCurves, List<Line> profiles, CutChipMode chipMode, int extendLength, int protectiveThickness)
        {

            // Rebuilds every bottom bar that crosses the given notch. Each such bar is deleted and
            // re-placed as the pieces that lie outside the notch, with ends extended or pulled
            // back according to the chip mode.
            FilteredElementCollector elementCollector = new FilteredElementCollector(familyDoc);
            // Bottom bars are found by family name among every family instance in the family
            // document.
            List<FamilyInstance> familyInstances = elementCollector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            var bottomRebars = familyInstances.Where(a => a.Symbol.FamilyName == "叠合板底筋钢筋族").ToList();
            // The notch outline is turned into polygon vertices for testing whether a segment
            // midpoint falls inside the notch.
            var newPosition = PcbFloorUitils.LineToPoints(needCurves);
            foreach (var bottomRebar in bottomRebars)
            {
                try
                {
                    var rebarFamilyType = bottomRebar.Symbol;
                    // Length, radius, hooks and material are read so each replacement piece can be
                    // created with the same type and settings.
                    var leftLength = bottomRebar.LookupParameter("左侧长度").AsDouble();
                    var rightLength = bottomRebar.LookupParameter("右侧长度").AsDouble();
                    var radius = bottomRebar.LookupParameter("钢筋半径").AsDouble();
                    var positiveHookType = bottomRebar.LookupParameter("左侧弯钩").AsInteger();
                    var denyHookType = bottomRebar.LookupParameter("右侧弯钩").AsInteger();
                    var material = bottomRebar.LookupParameter("材质").AsElementId();

                    var rebarLocation = bottomRebar.Location as LocationPoint;
                    var defectCenter = rebarLocation.Point;

                    // The bar line is rebuilt from the location point and the two half lengths
                    // along the hand orientation.
                    var defaultLeft = defectCenter.Add(-bottomRebar.HandOrientation * leftLength);
                    var defaultRight = defectCenter.Add(bottomRebar.HandOrientation * rightLength);


                    var defaultBottomRebarLine = Line.CreateBound(defaultLeft, defaultRight);
                    var defaultDirX = defaultBottomRebarLine.Direction;
                    // The bar line is flattened to Z = 0 so it can be intersected with the notch
                    // profile curves, which lie at Z = 0.
                    var defaultLeftBottomPoint = new XYZ(defaultBottomRebarLine.GetEndPoint(0).X, defaultBottomRebarLine.GetEndPoint(0).Y, 0);
                    var defaultRightBottomPoint = new XYZ(defaultBottomRebarLine.GetEndPoint(1).X, defaultBottomRebarLine.GetEndPoint(1).Y, 0);
                    var newLine = Line.CreateBound(defaultLeftBottomPoint, defaultRightBottomPoint);

                    var inRebars = false;
                    foreach (var curve in needCurves)
                    {
                        // The midpoint of each notch curve is used as its test point against the
                        // bar line.
                        var pointAvg = (curve.GetEndPoint(0).Add(curve.GetEndPoint(1))) * 0.5;
                        // A bar counts as lying along a notch edge when the midpoint of any notch
                        // curve is within 0.01 ft of the bar line.
                        if (newLine.Distance(pointAvg) < 0.01)//需要删除的底筋的直线
                        {
                            inRebars = true;
                        }
                    }

                    // A bar that lies along an edge is shifted by the cover thickness to the side
                    // where it crosses the notch. If the shifted line misses the notch, the other
                    // side is used.
                    var dirChache = defaultBottomRebarLine.Direction.CrossProduct(XYZ.BasisZ);
                    if (inRebars == true)
                    {
                        var p1 = defaultLeftBottomPoint.Add(dirChache * protectiveThickness.MmToFeet());
                        var p2 = defaultRightBottomPoint.Add(dirChache * protectiveThickness.MmToFeet());
                        newLine = Line.CreateBound(p1, p2);
                        // An offset line that still crosses the notch keeps this side; with no
                        // crossing the offset is taken to the other side.
                        var box = PcbFloorUitils.GetIntersectionPoints(newLine, needCurves);//如果相交则需要反转偏置方向
                        if (!box.Any())
                        {
                            dirChache = -dirChache;
                            p1 = defaultLeftBottomPoint.Add(dirChache * protectiveThickness.MmToFeet());
                            p2 = defaultRightBottomPoint.Add(dirChache * protectiveThickness.MmToFeet());
                            newLine = Line.CreateBound(p1, p2);
                        }
                    }

                    // Bars that do not cross the notch produce no intersection points and are left
                    // untouched.
                    List<XYZ> intersectPoints = PcbFloorUitils.GetIntersectionPoints(newLine, needCurves);
                    // This dictionary holds at most one entry, the deleted bar's record with its
                    // kept pieces, because it is created anew for each bar.
                    Dictionary<StraightRebar, List<Line>> newRebarLocation = new Dictionary<StraightRebar, List<Line>>();
                    if (intersectPoints.Any())
                    {
                        var lineLocals = new List<Line>();
                        // The bar ends are added, and the list is then sorted by distance from the
                        // start, so consecutive points bound consecutive segments whatever the
                        // insertion order.
                        intersectPoints.Insert(0, newLine.GetEndPoint(0));
                        intersectPoints.Insert(intersectPoints.Count - 1, newLine.GetEndPoint(1));
                        intersectPoints = intersectPoints.OrderBy(a => a.DistanceTo(newLine.GetEndPoint(0))).ToList();
                        // Example: a bar from x = 0 to 10 crossing a notch edge at 7 and reaching
                        // another notch edge at 10 gives points 0, 7, 10, 10. The piece 0 to 7 is
                        // kept when an end touches the cut outline, 7 to 10 has both ends on the
                        // notch and is dropped, and 10 to 10 is too short.
                        for (int i = 0; i < intersectPoints.Count; i++)
                        {
                            if (i < intersectPoints.Count - 1)
                            {
                                // Segments shorter than 0.01 ft are skipped.
                                if (intersectPoints[i].DistanceTo(intersectPoints[i + 1]) > 0.01)
                                {
                                    // These tests check whether each end of the segment lies
                                    // within 0.01 ft of a notch curve.
                                    var inRebar0 = needCurves.Where(a => a.Distance(intersectPoints[i]) < 0.01).Any();//凹槽线之外
                                    var inRebar1 = needCurves.Where(a => a.Distance(intersectPoints[i + 1]) < 0.01).Any();
                                    // The cut outline here is the shape after every notch, so a
                                    // segment ending on any notch edge or slab edge passes.
                                    var inRebar2 = profiles.Where(a => a.Distance(intersectPoints[i]) < 0.01 || a.Distance(intersectPoints[i + 1]) < 0.01).Any();
                                    // With arc notch edges the outline test is skipped, so every
                                    // segment passes the outline check.
                                    if (needCurves.Where(a => a is Arc).Any())
                                    {
                                        inRebar2 = true;
                                    }
                                    var inCatpoint = (intersectPoints[i].Add(intersectPoints[i + 1]) * 0.5);
                                    // The midpoint test rejects pieces that run through the notch
                                    // even when their ends both lie on outline lines.
                                    var shushu = PcbFloorUitils.IsInPolygon(inCatpoint, newPosition);//不在图形内部

                                    // A segment is kept only when both ends are not on the notch,
                                    // at least one end touches the cut slab outline, and its
                                    // midpoint is outside the notch polygon.
                                    if (!(inRebar0 && inRebar1) && inRebar2 && (!shushu))//新的底筋不与凹槽线相交
                                    {
                                        var newStart = intersectPoints[i];
                                        var newEnd = intersectPoints[i + 1];
                                        if (inRebars == true)
                                        {
                                            // The cover shift applied for the intersection test is
                                            // undone, so the new bar stays on the original bar's
                                            // line.
                                            newStart = newStart.Add(-dirChache * protectiveThickness.MmToFeet());
                                            newEnd = newEnd.Add(-dirChache * protectiveThickness.MmToFeet());
                                        }
                                        var lineLocal = Line.CreateBound(newStart, newEnd);
                                        lineLocals.Add(lineLocal);
                                    }
                                }
                            }
                        }

                        // The old bar is deleted only when its record is found. Without the record
                        // no replacement pieces are queued.
                        var rebarId = bottomRebar.GetData<string>(Resources.RebarGuid, "RebarData");
                        // The bar's record is matched by its tag or by its element id.
                        var end = _pcSlab.Rebars.Where(a => a.ID == rebarId || a.ID == bottomRebar.Id.IntegerValue.ToString()).FirstOrDefault();
                        if (end != null)
                        {
                            _pcSlab.Rebars.Remove(end);
                            newRebarLocation.Add(end, lineLocals);
                            familyDoc.Delete(bottomRebar.Id);
                        }
                    }
                    if (extendLength == 0)
                    {
                        // Zero means no extension was set, so ten times the bar radius in mm is
                        // used. A 5 mm radius gives 50 mm.
                        extendLength = 10 * radius.FeetToMm(2);
                    }
                    // Each kept piece of the removed bar is placed as a new bar instance with a
                    // new record.
                    foreach (var local in newRebarLocation)
                    {
                        var oldRebar = local.Key;
                        var oldLines = local.Value;
                        foreach (var oldLine in oldLines)
                        {
                            // Pieces come from points sorted from the shifted start, so their
                            // direction can differ from the original bar's and is corrected here.
                            var newLine1 = oldLine;
                            // Each piece keeps the original bar's direction, so its left and right
                            // hook parameters keep their meaning.
                            if (!(newLine1.Direction.IsAlmostEqualTo(defaultDirX)))
                            {
                                newLine1 = newLine1.CreateReversed() as Line;
                            }
                            int hook0 = 0;
                            int hook1 = 0;
                            var lineStartPoint = newLine1.GetEndPoint(0);
                            var lineEndPoint = newLine1.GetEndPoint(1);
                            // The ends are checked against the cut outline to find which ends were
                            // created by the notch.
                            var inStart = profiles.Where(a => a.Distance(lineStartPoint) < 0.01).Any();
                            var inEnd = profiles.Where(a => a.Distance(lineEndPoint) < 0.01).Any();
                            // With arc notch edges the ends are checked against the notch curves
                            // instead of the outline.
                            if (needCurves.Where(a => a is Arc).Any())
                            {
                                inStart = needCurves.Where(a => a.Distance(lineStartPoint) < 0.01).Any();
                                inEnd = needCurves.Where(a => a.Distance(lineEndPoint) < 0.01).Any();
                            }
                            // An end lying on the cut outline gets no hook. In Join mode it
                            // extends past the edge by the extension length; otherwise it is
                            // pulled back inside by the cover thickness. Ends away from the notch
                            // keep the original hooks.
                            if (inStart && inEnd)
                            {
                                // Example: in Join mode with a 50 mm extension, a piece from 0 to
                                // 7 ft on the outline at both ends grows by 50 mm at each end; in
                                // other modes a 15 mm cover pulls each end 15 mm inward.
                                if (chipMode == CutChipMode.Join)
                                {
                                    lineStartPoint = lineStartPoint.Add(-defaultDirX * extendLength.MmToFeet());
                                    lineEndPoint = lineEndPoint.Add(defaultDirX * extendLength.MmToFeet());
                                }
                                else
                                {
                                    lineStartPoint = lineStartPoint.Add(defaultDirX * protectiveThickness.MmToFeet());
                                    lineEndPoint = lineEndPoint.Add(-defaultDirX * protectiveThickness.MmToFeet());
                                }
                                hook0 = 0;
                                hook1 = 0;
                            }
                            else if (inStart)
                            {
                                if (chipMode == CutChipMode.Join)
                                {
                                    lineStartPoint = lineStartPoint.Add(-defaultDirX * extendLength.MmToFeet());
                                }
                                else
                                {
                                    lineStartPoint = lineStartPoint.Add(defaultDirX * protectiveThickness.MmToFeet());
                                }
                                hook0 = 0;
                                hook1 = denyHookType;
                            }
                            else if (inEnd)
                            {
                                if (chipMode == CutChipMode.Join)
                                {
                                    lineEndPoint = lineEndPoint.Add(defaultDirX * extendLength.MmToFeet());
                                }
                                else
                                {
                                    lineEndPoint = lineEndPoint.Add(-defaultDirX * protectiveThickness.MmToFeet());
                                }
                                hook0 = positiveHookType;
                                hook1 = 0;
                            }
                            else
                            {
                                hook0 = positiveHookType;
                                hook1 = denyHookType;
                            }
                            // The ends were flattened to Z = 0 for the intersection test, so the
                            // original bar height is restored here.
                            var newDefectRebarPoint = new XYZ(lineStartPoint.X, lineStartPoint.Y, defaultLeft.Z);
                            var newDefectRebarEndPoint = new XYZ(lineEndPoint.X, lineEndPoint.Y, defaultLeft.Z);
                            var newRebarLine = Line.CreateBound(newDefectRebarPoint, newDefectRebarEndPoint);
                            // The piece centre becomes the placement point of the new instance.
                            var newLineCenter = LineUtils.GetCurveCenter(newRebarLine);
                            // The family is placed at the midpoint, with equal left and right
                            // lengths.
                            leftLength = newRebarLine.Length / 2;
                            rightLength = leftLength;


                            // The instance is placed at the piece centre with the piece direction
                            // as its reference direction and no level.
                            var defectRebar = familyDoc.FamilyCreate.NewFamilyInstance(newLineCenter, rebarFamilyType, newLine1.Direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                            defectRebar.LookupParameter("材质").Set(material);
                            defectRebar.LookupParameter("钢筋半径").Set(radius);
                            defectRebar.LookupParameter("左侧弯钩").Set(hook0);
                            defectRebar.LookupParameter("右侧弯钩").Set(hook1);
                            defectRebar.LookupParameter("左侧长度").Set(leftLength);
                            defectRebar.LookupParameter("右侧长度").Set(rightLength);
                            // The new bar is tagged with its own id so later notches and runs can
                            // find its record.
                            defectRebar.SetData(Resources.RebarGuid, "RebarData", defectRebar.Id.IntegerValue.ToString());

                            // Hook length 40 and radius 16 are fixed values written into the
                            // record; only the angle follows the hook type.
                            var hook = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                            // Hook type 1 is recorded as a 135 degree hook. Any other value is
                            // recorded as 0 degrees.
                            if (hook0 == 1)
                            {
                                hook.Angle = 135;
                            }
                            var hook2 = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                            if (hook1 == 1)
                            {
                                hook2.Angle = 135;
                            }
                            StraightRebar defectPCRebar = new StraightRebar();
                            defectPCRebar.ID = defectRebar.Id.IntegerValue.ToString();
                            // Name and bar type come from the removed bar's record, while length,
                            // centre, diameter and direction come from the new piece, converted to
                            // mm with two decimals.
                            defectPCRebar.Name = oldRebar.Name;
                            defectPCRebar.Length = newRebarLine.Length.FeetToMm(2);
                            defectPCRebar.Center = newLineCenter;
                            defectPCRebar.Diameter = (2 * radius).FeetToMm(2);
                            defectPCRebar.StartHook = hook;
                            defectPCRebar.EndHook = hook2;
                            defectPCRebar.Normal = newLine1.Direction;
                            defectPCRebar.RebarType = oldRebar.RebarType;
                            _pcSlab.Rebars.Add(defectPCRebar);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// 对桁架筋进行处理
        /// </summary>
        private void DealTrussRebars(Document familyDoc, List<Curve> needCurves, List<Line> profiles)
        {
            // Truss girder pieces shorter than 100 mm are not recreated.
            int noNewRebarRadius = 100;

            // Truss girders are found by family name among every family instance in the family
            // document.
            FilteredElementCollector elementCollector = new FilteredElementCollector(familyDoc);
            List<FamilyInstance> familyInstances = elementCollector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            var trussRebars = familyInstances.Where(a => a.Symbol.FamilyName == "参数化桁架筋").ToList();
            // The notch outline becomes polygon vertices for the midpoint test on cut pieces.
            var newPosition = PcbFloorUitils.LineToPoints(needCurves);
            foreach (var trussRebarInstance in trussRebars)
            {
                var paraWidth = trussRebarInstance.LookupParameter("桁架筋总宽");
                // Instances without the total-width parameter are not processed as truss girders.
                if (paraWidth is null) continue;

                var rebarFamilyType = trussRebarInstance.Symbol;
                // The host face is kept because each replacement girder is created on the same
                // face.
                var hostFace = trussRebarInstance.HostFace;
                var offsetPara = trussRebarInstance.LookupParameter("偏移量");
                // Families name the offset parameter in one of two ways, so both names are tried.
                if (offsetPara is null) offsetPara = trussRebarInstance.LookupParameter("偏移");
                // Both parameter names are checked, and the value read here is copied onto every
                // replacement piece.
                var offset = offsetPara.AsDouble();

                var datumRadius = trussRebarInstance.LookupParameter("面筋半径").AsDouble();
                var heightRadius = trussRebarInstance.LookupParameter("底筋半径").AsDouble();
                var flankRadius = trussRebarInstance.LookupParameter("侧筋半径").AsDouble();
                var diameter = paraWidth.AsDouble();
                var paraHeight = trussRebarInstance.LookupParameter("桁架筋总高").AsDouble();
                var pSpaceLength = trussRebarInstance.LookupParameter("波长").AsDouble();
                var material = trussRebarInstance.LookupParameter("材质").AsElementId();

                var circulationModel = trussRebarInstance.Location as LocationCurve;
                Line locationLine = circulationModel.Curve as Line;
                var startPoint = locationLine.GetEndPoint(0);
                var endPoint = locationLine.GetEndPoint(1);
                var direction1 = locationLine.Direction;
                // The first intersection test uses the girder's centreline as it stands.
                var intersectPoints = PcbFloorUitils.GetIntersectionPoints(locationLine, needCurves);

                // When the girder centreline misses the notch, lines offset by half the girder
                // width are tried on each side in turn, so a notch that only clips the girder's
                // edge is still detected.
                if (!intersectPoints.Any())
                {
                    //不相交重新偏移线
                    direction1 = locationLine.Direction.CrossProduct(XYZ.BasisZ);
                    var su1 = startPoint.Add(direction1 * diameter / 2.0);
                    var su2 = endPoint.Add(direction1 * diameter / 2.0);
                    locationLine = Line.CreateBound(su1, su2);
                    intersectPoints = PcbFloorUitils.GetIntersectionPoints(locationLine, needCurves);
                    //不相交重新偏移线
                    if (!intersectPoints.Any())
                    {
                        // The second side uses the opposite cross product, (0,1,0) for a +X
                        // girder, measured again from the original end points.
                        direction1 = locationLine.Direction.CrossProduct(-XYZ.BasisZ);
                        su1 = startPoint.Add(direction1 * diameter / 2.0);
                        su2 = endPoint.Add(direction1 * diameter / 2.0);
                        locationLine = Line.CreateBound(su1, su2);
                        intersectPoints = PcbFloorUitils.GetIntersectionPoints(locationLine, needCurves);
                    }
                }

                Dictionary<TrussRebar, List<Line>> newRebarLocation = new Dictionary<TrussRebar, List<Line>>();
                if (intersectPoints.Any())
                {

                    // As for the bottom bars, the line ends are added and the points sorted by
                    // distance from the start.
                    intersectPoints.Insert(0, locationLine.GetEndPoint(0));
                    intersectPoints.Insert(intersectPoints.Count - 1, locationLine.GetEndPoint(1));
                    intersectPoints = intersectPoints.OrderBy(a => a.DistanceTo(locationLine.GetEndPoint(0))).ToList();
                    var lineLocals = new List<Line>();
                    for (int i = 0; i < intersectPoints.Count; i++)
                    {
                        if (i < intersectPoints.Count - 1)
                        {
                            if (intersectPoints[i].DistanceTo(intersectPoints[i + 1]) > 0.01)
                            {
                                var inRebar0 = needCurves.Where(a => a.Distance(intersectPoints[i]) < 0.01).Any();//凹槽线之外
                                var inRebar1 = needCurves.Where(a => a.Distance(intersectPoints[i + 1]) < 0.01).Any();
                                var inRebar2 = profiles.Where(a => a.Distance(intersectPoints[i]) < 0.01 || a.Distance(intersectPoints[i + 1]) < 0.01).Any();
                                if (needCurves.Where(a => a is Arc).Any())
                                {
                                    inRebar2 = true;
                                }
                                var inCatpoint = (intersectPoints[i].Add(intersectPoints[i + 1])) * 0.5;
                                var shushu = PcbFloorUitils.IsInPolygon(inCatpoint, newPosition);
                                // Uses the same keep rule as the bottom bars: not both ends on the
                                // notch, one end on the cut outline, and the midpoint outside the
                                // notch.
                                if (!(inRebar0 && inRebar1) && inRebar2 && (!shushu))//新的桁架筋不与凹槽线相交
                                {
                                    var newLine = Line.CreateBound(intersectPoints[i], intersectPoints[i + 1]);
                                    // Example: a kept piece of 80 mm is discarded because it is
                                    // shorter than 100 mm, while 150 mm is kept.
                                    if (intersectPoints[i].DistanceTo(intersectPoints[i + 1]) >= noNewRebarRadius.MmToFeet())//删除新建长度小于桁架筋“个数为一”要求的钢筋
                                    {
                                        lineLocals.Add(newLine);
                                    }
                                }
                            }
                        }
                    }

                    if (locationLine.Direction.IsAlmostEqualTo(locationLine.Direction) == false)
                    {
                        locationLine = locationLine.CreateReversed() as Line;
                    }
                    // When a side offset was used, the line (and below, each cut piece) is shifted
                    // back by half the width toward the centreline.
                    if (direction1.IsAlmostEqualTo(locationLine.Direction) == false)
                    {
                        // Example: a +X girder 0.3 ft wide whose first side test moved it 0.15 ft
                        // toward -Y is moved 0.15 ft toward +Y here, back onto the centreline.
                        var su1 = locationLine.GetEndPoint(0).Add(-direction1 * diameter / 2.0);
                        var su2 = locationLine.GetEndPoint(1).Add(-direction1 * diameter / 2.0);
                        locationLine = Line.CreateBound(su1, su2);
                    }
                    var centerLinePoint = locationLine.CenterPoint();


                    var rebarId = trussRebarInstance.GetData<string>(Resources.RebarGuid, "RebarData");
                    // The girder's record is matched by tag or by element id, and the girder is
                    // deleted and its pieces queued only when the record exists.
                    var oldRebar = _pcSlab.TrussRebars.Where(a => a.ID == rebarId || a.ID == trussRebarInstance.Id.IntegerValue.ToString()).FirstOrDefault();
                    if (oldRebar != null)
                    {
                        _pcSlab.TrussRebars.Remove(oldRebar);
                        newRebarLocation.Add(oldRebar, lineLocals);
                        familyDoc.Delete(trussRebarInstance.Id);
                    }
                }
                // Each queued piece becomes a new girder instance with a new record.
                foreach (var local in newRebarLocation)
                {
                    var oldRebar = local.Key;
                    var oldLines = local.Value;
                    foreach (var oldLine in oldLines)
                    {
                        var newenLine = oldLine;
                        // Pieces cut from a side-offset line are moved back by half the width, so
                        // the new girder lies on the original centreline.
                        if (direction1.IsAlmostEqualTo(locationLine.Direction) == false)
                        {
                            newenLine = Line.CreateBound(oldLine.GetEndPoint(0).Add(-direction1 * diameter / 2.0), oldLine.GetEndPoint(1).Add(-direction1 * diameter / 2.0));
                        }
                        // The piece length is converted to mm with two decimals before the 100 mm
                        // rounding below.
                        var Spacing = oldLine.ApproximateLength.FeetToMm(2);
                        // Piece lengths are trimmed to a whole multiple of 100 mm and centred. A
                        // 1250 mm piece starts 25 mm in and ends up 1200 mm long.
                        var spNum = Spacing % 100;
                        if (spNum != 0)
                        {
                            var spp = newenLine.GetEndPoint(0).Add(newenLine.Direction * (spNum / 2).MmToFeet());
                            var spp2 = spp.Add(newenLine.Direction * (Spacing - spNum).MmToFeet());
                            newenLine = Line.CreateBound(spp, spp2);
                        }
                        // New girders are hosted on the old girder's host face, and every
                        // parameter is copied from the instance they replace.
                        FamilyInstance newemRebar = familyDoc.FamilyCreate.NewFamilyInstance(hostFace, newenLine, rebarFamilyType);

                        // The offset is written through whichever of the two parameter names the
                        // new instance has.
                        var defectOffsetPara = newemRebar.LookupParameter("偏移量");
                        if (defectOffsetPara is null) defectOffsetPara = newemRebar.LookupParameter("偏移");
                        defectOffsetPara.Set(offset);
                        newemRebar.LookupParameter("波长").Set(pSpaceLength);
                        newemRebar.LookupParameter("面筋半径").Set(datumRadius);
                        newemRebar.LookupParameter("底筋半径").Set(heightRadius);
                        newemRebar.LookupParameter("侧筋半径").Set(flankRadius);
                        newemRebar.LookupParameter("桁架筋总宽").Set(diameter);
                        newemRebar.LookupParameter("桁架筋总高").Set(paraHeight);
                        newemRebar.LookupParameter("材质").Set(material);
                        // The new girder is tagged with its own id so later lookups find its
                        // record.
                        newemRebar.SetData(Resources.RebarGuid, "RebarData", newemRebar.Id.IntegerValue.ToString());



                        // The record takes every size from the replaced girder's parameters,
                        // converted to mm, and the centre, direction and length from the new
                        // piece.
                        TrussRebar pcTrussRebar = new TrussRebar()
                        {
                            ID = newemRebar.Id.ToString(),
                            Name = "桁架筋",
                            Normal = newenLine.Direction,
                            WaveLength = pSpaceLength.FeetToMm(2),
                            BottomDiameter = (2 * heightRadius).FeetToMm(2),
                            ObliqueDiameter = (2 * flankRadius).FeetToMm(2),
                            TopDiameter = (2 * datumRadius).FeetToMm(2),
                            Center = newenLine.CenterPoint(),
                            Height = paraHeight.FeetToMm(2),
                            Length = newenLine.Length.FeetToMm(2),
                            Width = diameter.FeetToMm(2),
                            Offset = offset.FeetToMm(2)
                        };
                        _pcSlab.TrussRebars.Add(pcTrussRebar);
                    }
                }
            }
        }
        /// <summary>
        /// Adds reinforcing bars beside each notch edge. They are offset 50 mm into the slab,
        /// extended by the anchorage length, doubled 30 mm further out, and kept only when inside
        /// the slab outline.
        /// </summary>
        private void AddStraightRebars(Document familyDoc, List<Curve> needCurves, PCSlab pcSlab)
        {
            // Bottom bars are collected again, so bars created by earlier steps for this notch are
            // included.
            FilteredElementCollector elementCollector = new FilteredElementCollector(familyDoc);
            List<FamilyInstance> familyInstances = elementCollector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            var bottomRebars = familyInstances.Where(a => a.Symbol.FamilyName == "叠合板底筋钢筋族").ToList();
            // The longest X-direction and Y-direction bottom bars provide the family type,
            // material, offsets and lengths. First throws if either direction has no bar.
            var widthRebar = bottomRebars.OrderByDescending(a => a.LookupParameter("左侧长度").AsDouble()).Where(a => a.HandOrientation.IsAlmostEqualTo(XYZ.BasisX)).First();
            var lengthRebar = bottomRebars.OrderByDescending(a => a.LookupParameter("左侧长度").AsDouble()).Where(a => a.HandOrientation.IsAlmostEqualTo(XYZ.BasisY)).First();

            //创建单独钢筋
            var rebarFamilyType = widthRebar.Symbol;
            var material = widthRebar.LookupParameter("材质").AsElementId();

            // Each direction's offset is read through either parameter name; the two offsets
            // decide the layer of each direction below.
            var widthOffsetPara = widthRebar.LookupParameter("偏移量");
            if (widthOffsetPara is null) widthOffsetPara = widthRebar.LookupParameter("偏移");
            var widthoffset = widthOffsetPara.AsDouble();

            var lengthOffsetPara = lengthRebar.LookupParameter("偏移量");
            if (lengthOffsetPara is null) lengthOffsetPara = lengthRebar.LookupParameter("偏移");
            var lengthoffset = lengthOffsetPara.AsDouble();

            // The left length of each template is its half-length, used when a new bar takes over
            // the template's position.
            var widrebarLength = widthRebar.LookupParameter("左侧长度").AsDouble();
            var lengthrebarLength = lengthRebar.LookupParameter("左侧长度").AsDouble();

            // Fixed values in mm: bar diameter 12, edge offset 50, and spacing to the second bar
            // 30.
            var radius = 12;
            var protectiveLayerThickness = 50;
            var heightOfTrussRebar = 30;
            // The bar type of the first stored bar record and the slab's concrete grade are passed
            // as strings to the anchorage lookup.
            var normalDiameter = pcSlab.Rebars.First().RebarType.ToString();
            var concreteGrade = pcSlab.ConcreteGrade.ToString();

            // The anchorage length depends on concrete grade and bar type, and it extends each
            // reinforcing line at both ends.
            var la = AnchorageLengthUtils.GetRebarOfLa(concreteGrade, normalDiameter, radius);

            List<Line> leftAndRightLine = new List<Line>();
            // Each notch curve gives two candidate lines, one offset into the slab and one a
            // further 30 mm along the same side.
            foreach (var needCurve in needCurves)
            {
                //依据两端部偏置生成线然后生成
                var lines = needCurve.CreateOffset(protectiveLayerThickness.MmToFeet(), XYZ.BasisZ) as Line;
                // Example: a 300 mm notch edge with a 400 mm anchorage length becomes a 1100 mm
                // line.
                var su1 = lines.GetEndPoint(0).Add(-lines.Direction * la.MmToFeet());
                var su2 = lines.GetEndPoint(1).Add(lines.Direction * la.MmToFeet());
                var offsetLine = Line.CreateBound(su1, su2);

                var newAddLine = offsetLine.CreateOffset(heightOfTrussRebar.MmToFeet(), XYZ.BasisZ) as Line;
                leftAndRightLine.Add(offsetLine);
                leftAndRightLine.Add(newAddLine);
            }
            var Profiles = pcSlab.Profiles;
            // Only profile edges at Z = 0 form the slab outline used for the containment tests.
            Profiles = Profiles.Where(a => a.CenterPoint().Z == 0).ToList();
            // The outline vertices come from the slab profile lines at Z = 0.
            var newPosition = LineUtils.GetLinePoints(Profiles);

            foreach (var a in leftAndRightLine)//根据中点判断包含在图形内部
            {
                // A candidate line is used only when its midpoint lies inside the slab outline.
                var intri = PcbFloorUitils.IsInPolygon(a.CenterPoint(), newPosition);
                if (intri)
                {
                    //判定相交钢筋区域
                    var lengevel0 = a.GetEndPoint(0);
                    var lengevel1 = a.GetEndPoint(1);
                    var rebarFace = a;

                    // When a line crosses the slab outline, the longer part on one side of the
                    // crossing is kept, and its start is pulled in by the cover thickness.
                    var commonPoint = LineUtils.GetIntersectionPoint(a, Profiles);
                    if (commonPoint != null)
                    {
                        // Example: a 1100 mm line crossing the outline 300 mm from its start
                        // splits into 300 and 800 mm parts; the 800 mm part is kept, starting at
                        // the crossing point.
                        rebarFace = Line.CreateBound(commonPoint, lengevel0);
                        var newLine = Line.CreateBound(commonPoint, lengevel1);
                        if (newLine.Length.CompareTo(rebarFace.Length) > 0)
                        {
                            rebarFace = newLine;
                        }
                        // The start of the kept part is the crossing point, so moving it along the
                        // line direction by the cover thickness moves it into the slab.
                        rebarFace = Line.CreateBound(rebarFace.GetEndPoint(0).Add(rebarFace.Direction * _pcSlab.ProtectiveLayerThickness.MmToFeet()), rebarFace.GetEndPoint(1));
                    }

                    // Lines are turned to point along +X or +Y, so direction tests below see only
                    // two cases.
                    if (rebarFace.Direction.IsAlmostEqualTo(-XYZ.BasisX))
                    {
                        rebarFace = rebarFace.CreateReversed() as Line;
                    }
                    else if (rebarFace.Direction.IsAlmostEqualTo(-XYZ.BasisY))
                    {
                        rebarFace = rebarFace.CreateReversed() as Line;
                    }
                    // The name defaults to the X label and is switched to the Y label in the Y
                    // branch below.
                    var name = "X方向辅强钢筋";
                    // The line is kept as two equal halves around its centre unless a template
                    // takes over below.
                    var rebarLength = rebarFace.Length / 2;
                    var rebarLength2 = rebarLength;
                    var center = rebarFace.CenterPoint();
                    // When the width bars have the smaller offset, an X reinforcing bar takes the
                    // existing X bar's position and its half length. The Y case uses the opposite
                    // comparison.
                    if (rebarFace.Direction.IsAlmostEqualTo(XYZ.BasisX))
                    {
                        if (widthoffset < lengthoffset)
                        {
                            // Only the X coordinate comes from the template bar, so the new bar
                            // keeps its own position across the notch side.
                            var newLocation = (widthRebar.Location as LocationPoint);
                            center = new XYZ(newLocation.Point.X, center.Y, center.Z);
                            rebarLength = widrebarLength;
                            rebarLength2 = widrebarLength;
                        }
                    }
                    else
                    {
                        name = "Y方向辅强钢筋";
                        if (widthoffset > lengthoffset)
                        {
                            // Only the Y coordinate comes from the template bar, matching the X
                            // case.
                            var newLocation = (lengthRebar.Location as LocationPoint);
                            center = new XYZ(center.X, newLocation.Point.Y, center.Z);
                            rebarLength = lengthrebarLength;
                            rebarLength2 = lengthrebarLength;
                        }
                    }
                    // The line is rebuilt from the chosen centre and half lengths, so it may be
                    // longer or shorter than the trimmed line.
                    rebarFace = Line.CreateBound(center.Add(-rebarFace.Direction * rebarLength), center.Add(rebarFace.Direction * rebarLength2));

                    var distance = 0.0;
                    if (rebarFace.Direction.IsAlmostEqualTo(XYZ.BasisX))
                    {
                        var rebarDiameter1 = widthRebar.LookupParameter("钢筋半径").AsDouble();
                        // The height is set from the existing bar offset, moved up or down by the
                        // difference between the new bar's radius and the existing bar's radius.
                        // This places it in the same layer as bars of the same direction.
                        distance = widthoffset + (radius.MmToFeet() / 2 - rebarDiameter1);
                        if (widthoffset.CompareTo(lengthoffset) <= 0)
                        {
                            distance = widthoffset - (radius.MmToFeet() / 2 - rebarDiameter1);
                        }
                        var lengevel3 = rebarFace.GetEndPoint(0);
                        var lengevel4 = rebarFace.GetEndPoint(1);
                        rebarFace = Line.CreateBound(new XYZ(lengevel3.X, lengevel3.Y, distance), new XYZ(lengevel4.X, lengevel4.Y, distance));
                    }
                    else
                    {
                        var rebarDiameter2 = lengthRebar.LookupParameter("钢筋半径").AsDouble();
                        // For Y bars the sign is reversed when the Y offset is at least the X
                        // offset, so again the higher layer moves up; with equal offsets X moves
                        // down and Y moves up.
                        distance = lengthoffset - (radius.MmToFeet() / 2 - rebarDiameter2);
                        if (widthoffset.CompareTo(lengthoffset) <= 0)
                        {
                            distance = lengthoffset + (radius.MmToFeet() / 2 - rebarDiameter2);
                        }
                        var lengevel3 = rebarFace.GetEndPoint(0);
                        var lengevel4 = rebarFace.GetEndPoint(1);
                        rebarFace = Line.CreateBound(new XYZ(lengevel3.X, lengevel3.Y, distance), new XYZ(lengevel4.X, lengevel4.Y, distance));
                    }
                    //创建新钢筋；
                    var defectCenter = rebarFace.CenterPoint();
                    // The bar is placed at the centre of the final line at the computed height,
                    // with the line direction as its reference direction.
                    var defectRebar = familyDoc.FamilyCreate.NewFamilyInstance(defectCenter, rebarFamilyType, rebarFace.Direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    defectRebar.LookupParameter("材质").Set(material);
                    // The 12 mm figure is a diameter, so half of it is written as the radius.
                    defectRebar.LookupParameter("钢筋半径").Set(radius.MmToFeet() / 2);
                    defectRebar.LookupParameter("左侧弯钩").Set(0);
                    defectRebar.LookupParameter("右侧弯钩").Set(0);
                    // The tag holds the bar's own id so later steps can match its record.
                    defectRebar.SetData(Resources.RebarGuid, "RebarData", defectRebar.Id.IntegerValue.ToString());
                    defectRebar.LookupParameter("左侧长度").Set(rebarLength);
                    defectRebar.LookupParameter("右侧长度").Set(rebarLength2);
                    var hook = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                    var hook2 = new Hook() { Angle = 0, Length = 40, Radius = 16 };

                    // The record stores the 12 mm figure as the diameter, the total length in mm
                    // and RebarType.New as the bar type.
                    StraightRebar defectPCRebar = new StraightRebar()
                    {
                        ID = defectRebar.Id.IntegerValue.ToString(),
                        Length = (rebarLength + rebarLength2).FeetToMm(2),
                        Center = rebarFace.CenterPoint(),
                        Diameter = radius,
                        StartHook = hook,
                        EndHook = hook2,
                        Normal = rebarFace.Direction,
                        RebarType = RebarType.New,
                        Name = name
                    };
                    _pcSlab.Rebars.Add(defectPCRebar);
                }
            }
        }
        /// <summary>
        /// Adds a truss girder parallel to each notch edge that runs along the girders. It is
        /// offset 100 mm plus the girder width, aligned with the longest girder and of the same
        /// length. It is skipped when an existing girder lies within 300 mm of the edge.
        /// </summary>
        private void AddTrussRebars(Document familyDoc, List<Curve> needCurves, PCSlab pcSlab)
        {
            // Girders are found by family name among every family instance in the family document.
            FilteredElementCollector elementCollector = new FilteredElementCollector(familyDoc);
            List<FamilyInstance> familyInstances = elementCollector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            var trussRebars = familyInstances.Where(a => a.Symbol.FamilyName == "参数化桁架筋").ToList();
            List<Line> trussRebarsLines = new List<Line>();
            // At least one girder must exist; First throws otherwise. It is the starting template
            // for the search below.
            var trussRebar = trussRebars.First();
            // Selects the girder with the largest length parameter as the template.
            for (int i = 0; i < trussRebars.Count; i++)
            {
                // Each girder is compared with the current template by its length parameter; a
                // girder replaces it only when strictly longer.
                var trussFy = trussRebar.LookupParameter("长度").AsDouble();
                if (trussRebars[i].LookupParameter("长度").AsDouble().CompareTo(trussFy) > 0)
                {
                    trussRebar = trussRebars[i];
                }
                // The location lines of every girder are gathered to test whether any existing
                // girder lies between a notch edge and the new girder's line.
                LocationCurve locationCurve = trussRebars[i].Location as LocationCurve;
                Line line = locationCurve.Curve as Line;
                trussRebarsLines.Add(line);
            }
            // The template gives the type, host face, offset and bar sizes copied onto every new
            // girder.
            var rebarFamilyType = trussRebar.Symbol;
            var hostFace = trussRebar.HostFace;
            var offsetPara = trussRebar.LookupParameter("偏移量");
            if (offsetPara is null) offsetPara = trussRebar.LookupParameter("偏移");
            var offset = offsetPara.AsDouble();

            var datumRadius = trussRebar.LookupParameter("面筋半径").AsDouble();
            var heightRadius = trussRebar.LookupParameter("底筋半径").AsDouble();
            var flankRadius = trussRebar.LookupParameter("侧筋半径").AsDouble();
            var paraWidth = trussRebar.LookupParameter("桁架筋总宽").AsDouble();
            var paraHeight = trussRebar.LookupParameter("桁架筋总高").AsDouble();
            var material = trussRebar.LookupParameter("材质").AsElementId();

            var circulationModel = trussRebar.Location as LocationCurve;
            var rebarLocationCurveLine = circulationModel.Curve as Line;
            var dirOriginal = rebarLocationCurveLine.Direction;
            var dirCha = rebarLocationCurveLine.Direction.CrossProduct(XYZ.BasisZ);

            var Profiles = pcSlab.Profiles;
            // Only profile edges at Z = 0 form the outline used for the inside test.
            Profiles = Profiles.Where(a => a.CenterPoint().Z == 0).ToList();
            var newPosition = LineUtils.GetLinePoints(Profiles);
            var interval = 300;
            var noNewRebarRadius = 100;
            List<Line> newRebarLines = new List<Line>();
            foreach (var needCurve in needCurves)
            {
                var needCurveLine = needCurve as Line;
                // Only notch edges running in the template's direction, either way, can receive a
                // parallel girder.
                if (needCurveLine.Direction.IsAlmostEqualTo(dirOriginal) || needCurveLine.Direction.IsAlmostEqualTo(-dirOriginal))//符合偏移条件
                {
                    var needCurveLineCenter = needCurveLine.CenterPoint();
                    var lines = needCurveLine.CreateOffset(interval.MmToFeet(), XYZ.BasisZ) as Line;
                    // The offset line's midpoint must be inside the slab outline before a girder
                    // is considered.
                    var intri = PcbFloorUitils.IsInPolygon(lines.CenterPoint(), newPosition);
                    if (intri)//偏移直线在板内
                    {
                        // The test segment joins the notch edge midpoint to the offset line
                        // midpoint, spanning the 300 mm band.
                        Line oldRebarLine = Line.CreateBound(needCurveLineCenter, lines.CenterPoint());//需要生成的桁架筋和凹槽间原始桁架筋相交则不创建桁架筋
                        var commonPoint = LineUtils.GetIntersectionPoint(oldRebarLine, trussRebarsLines);
                        // A new girder is added only when no existing girder crosses the 300 mm
                        // band between the notch edge and the offset line.
                        if (commonPoint == null)
                        {
                            // 偏置肋筋
                            Line needLine = needCurveLine.CreateOffset(noNewRebarRadius.MmToFeet() + paraWidth, XYZ.BasisZ) as Line;
                            var needLineCenter = needLine.CenterPoint();
                            // The centre is moved along the girder direction to match the
                            // template's centre, so the new girder spans the same range as the
                            // template.
                            if (dirOriginal.IsAlmostEqualTo(XYZ.BasisX))
                            {
                                needLineCenter = new XYZ(rebarLocationCurveLine.CenterPoint().X, needLineCenter.Y, needLineCenter.Z);
                            }
                            else
                            {
                                needLineCenter = new XYZ(needLineCenter.X, rebarLocationCurveLine.CenterPoint().Y, needLineCenter.Z);
                            }
                            // The line is rebuilt at the template's length, centred on the
                            // adjusted point.
                            needLine = Line.CreateBound(needLineCenter.Add(-dirOriginal * rebarLocationCurveLine.Length / 2), needLineCenter.Add(dirOriginal * rebarLocationCurveLine.Length / 2));
                            newRebarLines.Add(needLine);
                        }
                    }
                }
            }
            foreach (var newRebarLine in newRebarLines)//创建新桁架筋
            {
                // New girders are created on the template's host face, with every size parameter
                // copied from the template.
                var defectRebar = familyDoc.FamilyCreate.NewFamilyInstance(hostFace, newRebarLine, rebarFamilyType);
                var defectOffsetPara = defectRebar.LookupParameter("偏移量");
                if (defectOffsetPara is null) defectOffsetPara = defectRebar.LookupParameter("偏移");
                defectOffsetPara.Set(offset);

                defectRebar.LookupParameter("面筋半径").Set(datumRadius);
                defectRebar.LookupParameter("底筋半径").Set(heightRadius);
                defectRebar.LookupParameter("侧筋半径").Set(flankRadius);
                defectRebar.LookupParameter("桁架筋总宽").Set(paraWidth);
                defectRebar.LookupParameter("桁架筋总高").Set(paraHeight);
                defectRebar.LookupParameter("材质").Set(material);
                defectRebar.SetData(Resources.RebarGuid, "RebarData", defectRebar.Id.IntegerValue.ToString());

                // The wave length is recorded as 200 while the sizes come from the template,
                // converted to mm.
                TrussRebar pcTrussRebar = new TrussRebar()
                {
                    ID = defectRebar.Id.ToString(),
                    Name = "桁架筋",
                    Normal = newRebarLine.Direction,
                    WaveLength = 200,
                    BottomDiameter = 2 * heightRadius.FeetToMm(2),
                    ObliqueDiameter = 2 * flankRadius.FeetToMm(2),
                    TopDiameter = 2 * datumRadius.FeetToMm(2),
                    Center = newRebarLine.CenterPoint(),
                    Height = paraHeight.FeetToMm(2),
                    Length = newRebarLine.Length.FeetToMm(2),
                    Width = paraWidth.FeetToMm(2),
                    Offset = offset.FeetToMm(2)
                };
                _pcSlab.TrussRebars.Add(pcTrussRebar);
            }
        }
        /// <summary>
        /// Total bar length is the sum of the left and right halves, in feet.
        /// </summary>
        private double GetRebarLength(FamilyInstance bottomRebar)
        {
            double length = 0;
            var leftLength = bottomRebar.LookupParameter("左侧长度").AsDouble();
            var rightLength = bottomRebar.LookupParameter("右侧长度").AsDouble();
            // Example: left length 2 ft and right length 3 ft give 5 ft, which CutChips compares
            // with other bars and with line lengths in feet.
            length = leftLength + rightLength;
            return length;
        }
    }
}

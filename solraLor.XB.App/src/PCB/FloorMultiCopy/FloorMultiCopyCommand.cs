/*
 * Lets the user pick family instances whose families carry PCSlab data under "pcFloorData", choose
 * a level and a name prefix in a dialog, and then rebuilds each picked slab as a new family and
 * places one instance of it. Invoke gathers the picks and the levels, fills a MultiCopyViewModel
 * for FloorMultiCopyWindow, and hands the confirmed model to CopySlabs. For each slab, CopySlabs
 * creates a family document from a template and runs the Create helpers in one transaction. The
 * helpers build the solid, the bars, the truss bars, the boxes and the void cuts, and the voids
 * are joined with the solid. The family is then loaded into the project, renamed, tagged with the
 * updated slab data and placed. The shared _pcSlab field carries the current slab's data, and the
 * helpers write new element ids into its parts before it is stored on the family.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB.FloorMultiCopy.ViewModels;
using solraLor.XB.App.PCB.FloorMultiCopy.Views;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Filters;
using solraLor.XB.Utilities.FamilyUtils;
using FontFamily = System.Windows.Media.FontFamily;
using Level = Autodesk.Revit.DB.Level;
using MessageBox = Autodesk.Revit.UI.TaskDialog;
using Path = System.IO.Path;
using RibbonItem = Autodesk.Windows.RibbonItem;

namespace solraLor.XB.App.PCB.FloorMultiCopy
{
    /// <summary>
    /// Manual mode is required because Invoke opens its own TransactionGroup and Transactions in
    /// both the project and the new family documents.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class FloorMultiCopyCommand : BaseCommand
    {
        #region 基本设置

        /// <summary>
        /// Enables the ribbon button only when the base check passes and functionControl names the
        /// "叠合板" feature.
        /// </summary>
        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter)) return false;
            // A null or empty functionControl disables the command, as does any value without the
            // "叠合板" substring.
            if (string.IsNullOrEmpty(functionControl) ||
                !functionControl.Contains("叠合板"))
            {
                return false;
            }

            // When the Tag carries a UIApplication, an open document is also required; with any
            // other Tag the button stays enabled.
            if (parameter.Tag is UIApplication uiapp)
            {
                var doc = uiapp.ActiveUIDocument;
                if (doc != null) return true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Data of the slab being copied. CopySlabs reassigns it for each picked instance, and the
        /// helpers fill in its element ids before it is written back onto the new family.
        /// </summary>
        private PCSlab _pcSlab;

        #endregion


        /// <summary>
        /// Runs the whole copy: refuse family documents, pick slabs, build the dialog model from
        /// the levels, then copy the slabs. Everything runs inside one transaction group.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The per-slab project transactions in CopySlabs join this group, so Assimilate leaves
            // a single undo step and the catch can roll all of them back together.
            using (TransactionGroup transGroup = new TransactionGroup(ActiveDocument, "批量复制PCB"))
            {
                try
                {
                    if (transGroup.Start() == TransactionStatus.Started)
                    {
                        List<FamilyInstance> selectedFamilyInstances = new List<FamilyInstance>();

                        // Checked before picking, so a family document never reaches the selection
                        // prompt.
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            MessageBox.Show("Contoso", "请在项目文档使用该命令");
                            return Result.Cancelled;
                        }

                        try
                        {
                            // The filter admits only family instances whose family has PCSlab data
                            // under ExternalGuid and "pcFloorData" with a non-null Prefix.
                            var references = ActiveUIDocument.Selection.PickObjects(ObjectType.Element, new SelectionFilterByFunc(x =>
                            {
                                if (x is FamilyInstance fi)
                                {
                                    string slabPrefix = fi?.Symbol.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData")?.Prefix;
                                    return slabPrefix != null;
                                }
                                return false;
                            }, true), "选择叠合板实例").ToList();
                            foreach (var reference in references)
                            {
                                FamilyInstance familyInstance = ActiveDocument.GetElement(reference.ElementId) as FamilyInstance;
                                selectedFamilyInstances.Add(familyInstance);
                            }
                        }
                        catch
                        {
                            // PickObjects throws when the user cancels the prompt, and that is
                            // reported as Cancelled rather than Failed.
                            return Result.Cancelled;
                        }

                        // The prefix comes from the first pick only. The filter guarantees the
                        // data is present, but First needs at least one pick; with none it throws
                        // and the outer catch returns Failed.
                        var prefix = selectedFamilyInstances.First().Symbol.Family
                            .GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData")
                            .Prefix;

                        var collector = new FilteredElementCollector(ActiveDocument);
                        // Ids are sorted by integer value, so the default level below is the one
                        // with the lowest id, not the lowest elevation.
                        var levelIds = collector.OfCategory(BuiltInCategory.OST_Levels).OfClass(typeof(Level))
                            .ToElementIds().OrderBy(a => a.IntegerValue).ToList();

                        var model = new MultiCopyViewModel();

                        foreach (var id in levelIds)
                        {
                            model.LevelList.Add(id.IntegerValue, ActiveDocument.GetElement(id).Name);
                        }

                        model.SelectedLevelId = levelIds.First().IntegerValue;
                        // Default name is the first level's name, a dash, and the last
                        // dash-separated part of the slab prefix, trimmed. For example, level "L2"
                        // with prefix "1F-DBS1" gives "L2-DBS1".
                        model.PrefixName = $"{ActiveDocument.GetElement(levelIds.First()).Name}-{prefix.Split('-').Last().Trim()}";
                        var view = new FloorMultiCopyWindow(model);
                        // The window is modal; IsConfirm, set by the window, decides whether
                        // anything is copied.
                        view.ShowDialog();
                        if (!model.IsConfirm) return Result.Cancelled;

                        // CopySlabs reports Failed only when the family template cannot be opened,
                        // and it sets message itself in that case.
                        if (CopySlabs(commandData, model, selectedFamilyInstances, ref message) == Result.Failed)
                        {
                            return Result.Failed;
                        }

                        // Reached only after every slab has been copied, merging their
                        // transactions into one.
                        transGroup.Assimilate();
                    }
                }
                catch (Exception ex)
                {
                    // Appends rather than replaces, so any text already in message is kept ahead
                    // of the exception text.
                    message += ex.Message;
                    transGroup.RollBack();
                    return Result.Failed;
                }
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// 按界面返回的标高与名称前缀，将选中的叠合板各复制为新族的实例
        /// </summary>
        private Result CopySlabs(ExternalCommandData commandData, MultiCopyViewModel model, List<FamilyInstance> selectedFamilyInstances, ref string message)
        {
            // Each picked instance gets its own new family document, family and instance; nothing
            // is shared between iterations except _pcSlab.
            foreach (var selectedInstance in selectedFamilyInstances)
            {
                // Assumes a point-based instance; its point supplies the plan position of the
                // copy.
                LocationPoint locationPoint = selectedInstance.Location as LocationPoint;
                var locId = selectedInstance.get_Parameter(BuiltInParameter.SCHEDULE_LEVEL_PARAM).AsElementId();
                var loc = ActiveDocument.GetElement(locId);
                var hostPoint = locationPoint.Point;
                var family = selectedInstance.Symbol.Family;
                // The fetched data object is changed in place below (Profiles, part ids, Prefix)
                // and then stored on the new family.
                _pcSlab = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");

                // The template is read from the folder FamilyPath followed by RevitVersion, the
                // same folder the helper families are loaded from.
                Document newfamilyDoc = commandData.Application.Application.NewFamilyDocument(
                    Path.Combine($"{FamilyPath}{RevitVersion}", $"公制常规模型.rft"));

                if (newfamilyDoc == null)
                {
                    message = "创建族文档失败！";
                    return Result.Failed;
                }

                // All geometry for the new family is built in one transaction, so the family
                // document is committed once.
                using (Transaction transHost = new Transaction(newfamilyDoc, "复制PCB"))
                {
                    transHost.Start();
                    List<Extrusion> extrusions = new List<Extrusion>();
                    // These families are loaded into the new family document, so the helper
                    // methods reach that document through family.Document.
                    var rebarFamily = newfamilyDoc.GetFamily("叠合板底筋钢筋族", path: $"{FamilyPath}{RevitVersion}");
                    var trussFamily = newfamilyDoc.GetFamily("参数化桁架筋", path: $"{FamilyPath}{RevitVersion}");
                    var boxFamily = newfamilyDoc.GetFamily("86Box", path: $"{FamilyPath}{RevitVersion}");
                    // The main solid must come first, because the faces and profile lines taken
                    // below are read from it.
                    var extru = CreateExtrusion(newfamilyDoc, _pcSlab);
                    var faces = extru.GetFaces().ToList();
                    // The bottom face hosts the truss bars and the top face hosts the electrical
                    // boxes.
                    var bottomFace = faces.GetFace(-XYZ.BasisZ);
                    var topFace = faces.GetFace(XYZ.BasisZ);
                    // Only straight profile edges are kept; CreateRectangleOpenings uses them to
                    // find the slab's corner and axes.
                    var lines = extru.GetExtrusionProfiles().Where(a => a is Line).Cast<Line>().ToList();
                    CreateXRebars(rebarFamily, _pcSlab);
                    CreateYRebars(rebarFamily, _pcSlab);
                    CreateTrussRebars(trussFamily, _pcSlab, bottomFace);
                    CreateElectricalBoxs(boxFamily, _pcSlab, topFace);
                    // Chamfers and both opening kinds add their void extrusions to this list for
                    // the combine step.
                    CreateChamfers(newfamilyDoc, _pcSlab, extrusions);
                    CreateCircleOpenings(newfamilyDoc, _pcSlab, extrusions);
                    CreateRectangleOpenings(newfamilyDoc, _pcSlab, extrusions, lines);
                    // Combining happens only when voids exist; the solid is appended after them so
                    // that all of them form one combination.
                    if (extrusions.Any())
                    {
                        var combinable = new CombinableElementArray();
                        foreach (var extrusion in extrusions)
                        {
                            combinable.Append(extrusion);
                        }

                        combinable.Append(extru);
                        newfamilyDoc.CombineElements(combinable);
                    }

                    transHost.Commit();
                }

                // Invoke has already refused family documents, so this branch replaces family with
                // the family loaded into the project.
                if (!ActiveDocument.IsFamilyDocument)
                {
                    family =
                        newfamilyDoc.LoadFamily(ActiveDocument,
                            new FamilyLoadOptions() as IFamilyLoadOptions);
                    // Closing with false discards the family document without saving it to disk.
                    newfamilyDoc.Close(false);
                }

                // One project transaction per slab, each one joined into Invoke's transaction
                // group.
                using (Transaction trans = new Transaction(ActiveDocument, "创建叠合板族实例"))
                {
                    trans.Start();
                    var id = model.SelectedLevelId;
                    var level = ActiveDocument.GetElement(new ElementId(id)) as Level;
                    // The first type of the loaded family is the one renamed, activated and
                    // placed.
                    var symbols = family.GetFamilySymbolIds().Select(a => ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
                    var symbol = symbols.First();
                    // Timestamp on a 24-hour clock to the millisecond, so slabs copied
                    // in one run get names of their own. It is the fallback name when
                    // the slab data has no name or the preferred name is rejected.
                    var panelName = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    try
                    {
                        // The dialog's prefix replaces the slab's own prefix for every slab in
                        // this run, and it is saved with the data below.
                        _pcSlab.Prefix = model.PrefixName.Trim();
                        // The name is the prefix followed by the slab name, with no separator.
                        // Prefix "L2-DBS1" and Name "A" give "L2-DBS1A"; with no Name, the
                        // timestamp is used instead.
                        if (!string.IsNullOrEmpty(_pcSlab.Name))
                        {
                            family.Name = $"{_pcSlab.Prefix}{_pcSlab.Name}";
                            symbol.Name = $"{_pcSlab.Prefix}{_pcSlab.Name}";
                        }
                        else
                        {
                            family.Name = $"{_pcSlab.Prefix}{panelName}";
                            symbol.Name = $"{_pcSlab.Prefix}{panelName}";
                        }
                    }
                    catch
                    {
                        // Reached when renaming throws, which the message treats as the name being
                        // taken. For example, two picked slabs with the same Name make the second
                        // one fall back to the timestamp name.
                        MessageBox.Show("Contoso", "输入的楼板名称已存在，无法命名");
                        family.Name = $"{_pcSlab.Prefix}{panelName}";
                        symbol.Name = $"{_pcSlab.Prefix}{panelName}";
                    }

                    if (symbols.Any())
                    {
                        // A type must be active before an instance of it can be placed.
                        if (!symbol.IsActive)
                        {
                            symbol.Activate();
                        }
                        // Stores the updated slab data on the new family, including the new prefix
                        // and the element ids written by the Create helpers.
                        family.SetData(Resources.ExternalGuid, "pcFloorData", _pcSlab);
                    }

                    // Keeps the source instance's X and Y, sets Z to 0 and takes the level from
                    // the dialog, so the copy lands at the same plan spot on the chosen level.
                    var position = new XYZ(hostPoint.X, hostPoint.Y, 0);
                    var instance = ActiveDocument.Create.NewFamilyInstance(position, symbol, level, StructuralType.NonStructural);
                    trans.Commit();
                }
            }

            return Result.Succeeded;
        }


        /// <summary>
        /// Builds the solid slab body as a Length by Width rectangle from the origin, with Length
        /// along X and Width along Y, extruded up by Thickness. Sizes are converted with MmToFeet.
        /// </summary>
        private Extrusion CreateExtrusion(Document familyDoc, PCSlab pcSlab)
        {
            Extrusion extrusion1 = null;
            try
            {
                var loops = new CurveArrArray();
                CurveArray curves = new CurveArray();
                var normal = XYZ.BasisZ;
                var sketchPlane = familyDoc.CreateSketchPlane(normal, XYZ.Zero);
                var lines = new List<Line>();
                var p1 = XYZ.Zero;
                var p2 = new XYZ(0, pcSlab.Width.MmToFeet(), 0);
                var p3 = new XYZ(pcSlab.Length.MmToFeet(), pcSlab.Width.MmToFeet(), 0);
                var p4 = new XYZ(pcSlab.Length.MmToFeet(), 0, 0);
                var line1 = Line.CreateBound(p1, p2);
                var line2 = Line.CreateBound(p2, p3);
                var line3 = Line.CreateBound(p3, p4);
                var line4 = Line.CreateBound(p4, p1);
                lines.Add(line1);
                lines.Add(line2);
                lines.Add(line3);
                lines.Add(line4);
                foreach (var line in lines)
                {
                    // The four edges are appended to pcSlab.Profiles, so they end up in the data
                    // stored on the new family.
                    pcSlab.Profiles.Add(line);
                }

                foreach (var line in lines)
                {
                    curves.Append(line);
                }

                loops.Append(curves);
                // The true argument makes this a solid extrusion, unlike the void cuts made by the
                // other helpers.
                extrusion1 = familyDoc.FamilyCreate.NewExtrusion(true,
                    loops, sketchPlane,
                    pcSlab.Thickness.MmToFeet());
            }
            catch
            {
                // ignored
            }

            // Any failure above is swallowed, and null is returned in that case.
            return extrusion1;
        }

        /// <summary>
        /// Places a bar family instance for each bar whose Normal is +X, sets its size, hook and
        /// material parameters, and writes its id back into the slab data.
        /// </summary>
        private void CreateXRebars(Family family, PCSlab pcSlab)
        {
            var familyDoc = family.Document;
            var familyTypeIds = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a))
                .Cast<FamilySymbol>().ToList();
            var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material))
                .Cast<Material>().ToList();
            // Reuses a material with this name if one exists. Otherwise it duplicates the first
            // material in the document, which must hold at least one, and colours it.
            var mat = materials.Where(a => a.Name == "BottomRebarMaterial").FirstOrDefault();
            if (mat == null)
            {
                mat = materials.First().Duplicate("BottomRebarMaterial");
                var color = new Color(127, 223, 255);
                mat.Color = color;
                mat.SurfacePatternColor = color;
                mat.CutPatternColor = color;
            }

            // Every bar uses the family's first type, activated once before any placement.
            var familyType = familyTypeIds.First();
            if (!familyType.IsActive)
            {
                familyType.Activate();
            }

            // Only bars whose Normal is almost exactly +X are placed here; CreateYRebars handles
            // +Y, and bars with any other normal are placed by neither.
            var bottomRebars = pcSlab.Rebars.Where(a => a.Normal.IsAlmostEqualTo(XYZ.BasisX)).ToList();
            foreach (var topDirectionRebar in bottomRebars)
            {
                int leftHook = 0;
                int rightHook = 0;
                // A hook counts only when it is present and its angle is non-zero; a null hook or
                // a 0 angle leaves the flag at 0.
                if (topDirectionRebar.StartHook != null)
                {
                    if (!topDirectionRebar.StartHook.Angle.Equals(0))
                    {
                        leftHook = 1;
                    }
                }

                if (topDirectionRebar.EndHook != null)
                {
                    if (!topDirectionRebar.EndHook.Angle.Equals(0))
                    {
                        rightHook = 1;
                    }
                }

                // Point-based placement at the bar's Center, with the bar's Normal as the
                // reference direction and no host.
                var rebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(topDirectionRebar.Center,
                    familyType, topDirectionRebar.Normal, null,
                    StructuralType.NonStructural);
                rebarInstance.LookupParameter("钢筋半径").Set((topDirectionRebar.Diameter / 2.0).MmToFeet());
                // Length is split evenly around the Center; a bar of Length 2000 gets
                // MmToFeet(2000)/2 on each side.
                rebarInstance.LookupParameter("左侧长度")
                    .Set(topDirectionRebar.Length.MmToFeet() / 2);
                rebarInstance.LookupParameter("右侧长度")
                    .Set(topDirectionRebar.Length.MmToFeet() / 2);

                rebarInstance.LookupParameter("左侧弯钩").Set(leftHook);
                rebarInstance.LookupParameter("右侧弯钩").Set(rightHook);
                if (leftHook == 1)
                {
                    // Angles are converted from degrees to radians; 90 becomes 90·π/180 = π/2.
                    rebarInstance.LookupParameter("左侧弯钩角度")
                        .Set(topDirectionRebar.StartHook.Angle * Math.PI / 180.0);
                    rebarInstance.LookupParameter("左侧弯钩直段长度")
                        .Set(topDirectionRebar.StartHook.Length.MmToFeet());
                }

                if (rightHook == 1)
                {
                    rebarInstance.LookupParameter("右侧弯钩角度")
                        .Set(topDirectionRebar.EndHook.Angle * Math.PI / 180.0);
                    rebarInstance.LookupParameter("右侧弯钩直段长度")
                        .Set(topDirectionRebar.EndHook.Length.MmToFeet());
                }

                rebarInstance.LookupParameter("材质").Set(mat.Id);
                // Each instance is tagged with its own id under RebarGuid, and the same id goes
                // into the data so the stored slab refers to this element.
                rebarInstance.SetData(Resources.RebarGuid, "RebarData", rebarInstance.Id.IntegerValue.ToString());
                topDirectionRebar.ID = rebarInstance.Id.IntegerValue.ToString();
            }
        }

        /// <summary>
        /// Same steps as CreateXRebars, with the same material and first-type rules, but only for
        /// bars whose Normal is +Y.
        /// </summary>
        private void CreateYRebars(Family family, PCSlab pcSlab)
        {
            var familyDoc = family.Document;
            var familyTypeIds = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a))
                .Cast<FamilySymbol>().ToList();
            var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material))
                .Cast<Material>().ToList();
            var mat = materials.Where(a => a.Name == "BottomRebarMaterial").FirstOrDefault();
            if (mat == null)
            {
                mat = materials.First().Duplicate("BottomRebarMaterial");
                var color = new Color(127, 223, 255);
                mat.Color = color;
                mat.SurfacePatternColor = color;
                mat.CutPatternColor = color;
            }

            var familyType = familyTypeIds.First();
            if (!familyType.IsActive)
            {
                familyType.Activate();
            }

            var directionRebars = pcSlab.Rebars.Where(a => a.Normal.IsAlmostEqualTo(XYZ.BasisY)).ToList();
            foreach (var directionRebar in directionRebars)
            {
                int leftHook = 0;
                int rightHook = 0;
                if (directionRebar.StartHook != null)
                {
                    if (!directionRebar.StartHook.Angle.Equals(0))
                    {
                        leftHook = 1;
                    }
                }

                if (directionRebar.EndHook != null)
                {
                    if (!directionRebar.EndHook.Angle.Equals(0))
                    {
                        rightHook = 1;
                    }
                }

                var rebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(directionRebar.Center,
                    familyType, directionRebar.Normal, null,
                    StructuralType.NonStructural);
                rebarInstance.LookupParameter("钢筋半径").Set((directionRebar.Diameter / 2.0).MmToFeet());
                rebarInstance.LookupParameter("左侧长度")
                    .Set(directionRebar.Length.MmToFeet() / 2);
                rebarInstance.LookupParameter("右侧长度")
                    .Set(directionRebar.Length.MmToFeet() / 2);

                rebarInstance.LookupParameter("左侧弯钩").Set(leftHook);
                rebarInstance.LookupParameter("右侧弯钩").Set(rightHook);
                if (leftHook == 1)
                {
                    rebarInstance.LookupParameter("左侧弯钩角度").Set(directionRebar.StartHook.Angle * Math.PI / 180.0);
                    rebarInstance.LookupParameter("左侧弯钩直段长度").Set(directionRebar.StartHook.Length.MmToFeet());
                }

                if (rightHook == 1)
                {
                    rebarInstance.LookupParameter("右侧弯钩角度").Set(directionRebar.EndHook.Angle * Math.PI / 180.0);
                    rebarInstance.LookupParameter("右侧弯钩直段长度").Set(directionRebar.EndHook.Length.MmToFeet());
                }

                rebarInstance.LookupParameter("材质").Set(mat.Id);
                rebarInstance.SetData(Resources.RebarGuid, "RebarData", rebarInstance.Id.IntegerValue.ToString());
                directionRebar.ID = rebarInstance.Id.IntegerValue.ToString();
            }
        }

        /// <summary>
        /// Places a face-based truss bar on the slab's bottom face for each truss entry, then sets
        /// its offset, diameters, size and material.
        /// </summary>
        private void CreateTrussRebars(Family family, PCSlab pcSlab, PlanarFace bottomFace)
        {
            var familyDoc = family.Document;
            var familyTypeIds = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a))
                .Cast<FamilySymbol>().ToList();

            var familyType = familyTypeIds.First();
            if (!familyType.IsActive)
            {
                familyType.Activate();
            }

            var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material))
                .Cast<Material>().ToList();
            var mat = materials.Where(a => a.Name == "TrussRebarMaterial").FirstOrDefault();
            if (mat == null)
            {
                mat = materials.First().Duplicate("TrussRebarMaterial");
                var color = new Color(128, 64, 64);
                mat.Color = color;
                mat.SurfacePatternColor = color;
                mat.CutPatternColor = color;
            }

            foreach (var trussRebar in pcSlab.TrussRebars)
            {
                // The placement line is centred on Center along Normal. For Center c, Normal n and
                // Length L, the ends are c − n·MmToFeet(L)/2 and c + n·MmToFeet(L)/2.
                var startPoint = trussRebar.Center.Add(-trussRebar.Normal * trussRebar.Length.MmToFeet() / 2);
                var endPoint = trussRebar.Center.Add(trussRebar.Normal * trussRebar.Length.MmToFeet() / 2);
                var line = Line.CreateBound(startPoint, endPoint);
                // Uses the bottom face's reference with the line, so the instance is hosted on
                // that face.
                var rebarInstance = familyDoc.FamilyCreate.NewFamilyInstance(bottomFace.Reference,
                    line, familyType);
                // The offset parameter is looked up as "偏移量" first and then as "偏移".
                var offsetParam = rebarInstance.LookupParameter("偏移量");
                if (offsetParam == null)
                {
                    offsetParam  = rebarInstance.LookupParameter("偏移");
                }
                offsetParam.Set(trussRebar.Offset.MmToFeet());
                rebarInstance.LookupParameter("面筋半径").Set((trussRebar.TopDiameter / 2.0).MmToFeet());
                rebarInstance.LookupParameter("底筋半径").Set((trussRebar.BottomDiameter / 2.0).MmToFeet());
                rebarInstance.LookupParameter("侧筋半径").Set((trussRebar.ObliqueDiameter / 2.0).MmToFeet());
                rebarInstance.LookupParameter("桁架筋总宽").Set(trussRebar.Width.MmToFeet());
                rebarInstance.LookupParameter("桁架筋总高").Set(trussRebar.Height.MmToFeet());
                rebarInstance.LookupParameter("材质").Set(mat.Id);
                rebarInstance.SetData(Resources.RebarGuid, "RebarData", rebarInstance.Id.IntegerValue.ToString());
                trussRebar.ID = rebarInstance.Id + "";
            }
        }

        /// <summary>
        /// Cuts each chamfer out as a void extrusion and adds it to the list that CopySlabs later
        /// combines with the solid.
        /// </summary>
        private void CreateChamfers(Document familyDoc, PCSlab pcSlab, List<Extrusion> extrusions)
        {
            foreach (var chamfer in pcSlab.Chamfers)
            {
                // Chamfers with a null or empty profile are skipped and get no ID.
                if (chamfer.Profiles != null && chamfer.Profiles.Any())
                {
                    var loops = new CurveArrArray();
                    CurveArray curves = new CurveArray();
                    foreach (var line in chamfer.Profiles)
                    {
                        curves.Append(line);
                    }

                    loops.Append(curves);

                    // By default the void runs along the chamfer's location line for that line's
                    // length. A Vertical chamfer instead runs up Z for the full slab thickness.
                    var normal = chamfer.LocationLine.Direction;
                    var length = chamfer.LocationLine.ApproximateLength;
                    if (chamfer.ChamferOption == ChamferCategory.Vertical)
                    {
                        length = pcSlab.Thickness.MmToFeet();
                        normal = XYZ.BasisZ;
                    }
                    var sketchPlane = familyDoc.CreateSketchPlane(normal,
                        chamfer.LocationLine.GetEndPoint(0));
                    var extrusion = familyDoc.FamilyCreate.NewExtrusion(false,
                        loops, sketchPlane,
                        length);
                    // Only this helper tolerates a null list; the opening helpers add to it
                    // without a check.
                    if (extrusions != null)
                    {
                        extrusions.Add(extrusion);
                    }

                    chamfer.ID = extrusion.Id + "";
                }
            }
        }


        /// <summary>
        /// Places one box instance per entry on the slab's top face, at the entry's location, and
        /// records its id.
        /// </summary>
        private void CreateElectricalBoxs(Family family, PCSlab pcSlab, PlanarFace topFace)
        {
            var familyDoc = family.Document;
            var familyTypeIds = family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a))
                .Cast<FamilySymbol>().ToList();

            var familyType = familyTypeIds.First();
            if (!familyType.IsActive)
            {
                familyType.Activate();
            }

            foreach (var electricalBox in pcSlab.ElectricalBoxs)
            {
                var point = new XYZ(electricalBox.Location.X, electricalBox.Location.Y, electricalBox.Location.Z);
                // Face-based placement on the top face at the given point.
                var positionInstance = familyDoc.FamilyCreate.NewFamilyInstance(topFace, point, XYZ.Zero, familyType);
                electricalBox.ID = positionInstance.Id + "";
            }
        }

        /// <summary>
        /// Cuts each round opening as a void cylinder through the full slab thickness.
        /// </summary>
        private void CreateCircleOpenings(Document familyDoc, PCSlab pcSlab, List<Extrusion> extrusions)
        {
            foreach (var circleOpening in pcSlab.CircleOpenings)
            {
                var loops = new CurveArrArray();
                CurveArray curves = new CurveArray();
                var normal = XYZ.BasisZ;
                var sketchPlane = familyDoc.CreateSketchPlane(normal, XYZ.Zero);
                var radius = circleOpening.Radius;
                var center = new XYZ(circleOpening.Location.X, circleOpening.Location.Y, circleOpening.Location.Z);
                // A full circle from 0 to 2π, centred on the opening's location in a plane normal
                // to Z, with the radius converted by MmToFeet.
                var circle = Arc.Create(ApiChange.MultiVersionApi.NewPlane(normal, center),
                    radius.MmToFeet(), 0, 2 * Math.PI);
                curves.Append(circle);
                loops.Append(curves);

                var extrusion = familyDoc.FamilyCreate.NewExtrusion(false, loops, sketchPlane,
                    pcSlab.Thickness.MmToFeet());
                extrusions.Add(extrusion);
                circleOpening.ID = extrusion.Id + "";
            }
        }

        /// <summary>
        /// Cuts each rectangular opening as a void box through the slab. Its edges are aligned with
        /// the slab's own edges, which are found from the profile lines.
        /// </summary>
        private void CreateRectangleOpenings(Document familyDoc, PCSlab pcSlab, List<Extrusion> extrusions,List<Line> elemLines)
        {
            var vertexPoints = elemLines.GetRectangleVertexPoints();
            var lines = vertexPoints.GetPoints2Lines();
            // The point that XYZComparer orders first is taken as the reference corner of the slab
            // outline.
            vertexPoints.Sort(new XYZComparer());
            var points = vertexPoints.First();
            // The two longest outline edges that touch the corner within 0.01 are its two sides;
            // at least two such edges must exist for ElementAt(1).
            var line1 = lines.OrderByDescending(a => a.ApproximateLength)
                .Where(b => b.Distance(points) < 0.01).ElementAt(0);
            var line2 = lines.OrderByDescending(a => a.ApproximateLength)
                .Where(b => b.Distance(points) < 0.01).ElementAt(1);
            var direction1 = line1.Direction;
            // Each side direction is flipped when needed so that it points away from the corner.
            if (line1.GetEndPoint(1).DistanceTo(points) < 0.01)
            {
                direction1 = -direction1;
            }

            var direction2 = line2.Direction;
            if (line2.GetEndPoint(1).DistanceTo(points) < 0.01)
            {
                direction2 = -direction2;
            }

            var directionX = direction1;
            var directionY = direction2;
            // If the first side runs along +Y, the two are swapped so that directionX is the other
            // side.
            if (direction1.IsAlmostEqualTo(XYZ.BasisY))
            {
                directionX = direction2;
                directionY = direction1;
            }

            foreach (var rectangleOpening in pcSlab.RectangleOpenings)
            {
                var length = rectangleOpening.Length;
                var width = rectangleOpening.Width;
                var loops = new CurveArrArray();
                CurveArray curves = new CurveArray();
                var normal = XYZ.BasisZ;
                var sketchPlane = familyDoc.CreateSketchPlane(normal, XYZ.Zero);
                // p1 is the location minus half the length on global X and half the width on
                // global Y. Location (x, y, z) with length 400 and width 200 gives (x −
                // MmToFeet(400)/2, y − MmToFeet(200)/2, z).
                var p1 = new XYZ(rectangleOpening.Location.X - length.MmToFeet() / 2,
                    rectangleOpening.Location.Y - width.MmToFeet() / 2,
                    rectangleOpening.Location.Z);
                var p2 = p1.Add(directionX * length.MmToFeet());
                var p3 = p1.Add(directionY * width.MmToFeet());
                var p4 = p3.Add(directionX * length.MmToFeet());
                // The loop runs p1, p2, p4, p3 and back to p1, which keeps the four edges in order
                // around the rectangle.
                var line1New = Line.CreateBound(p1, p2);
                var line2New = Line.CreateBound(p2, p4);
                var line3 = Line.CreateBound(p4, p3);
                var line4 = Line.CreateBound(p3, p1);
                curves.Append(line1New);
                curves.Append(line2New);
                curves.Append(line3);
                curves.Append(line4);
                loops.Append(curves);
                var extrusion = familyDoc.FamilyCreate.NewExtrusion(false,
                    loops, sketchPlane,
                    pcSlab.Thickness.MmToFeet());
                extrusions.Add(extrusion);
                // The void's id is recorded so the stored slab data refers to the cut.
                rectangleOpening.ID = extrusion.Id.IntegerValue.ToString();
            }
        }
    }
}

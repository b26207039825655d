/*
 * Lets the user pick a slab family instance, or uses the open family document, shows a
 * confirmation dialog, then edits the slab family and writes its slab data back. Invoke wraps
 * everything in one transaction group so the command becomes a single undo step. SaveSlabFamily
 * runs the family-side transaction, reloads the edited family into the project and stores the
 * data. It relies on _pcSlab having been read in Invoke first. Only family instances whose family
 * carries PCSlab data under the "pcFloorData" key can be picked.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Filters;
using solraLor.XB.App.PCB.FloorPutBox.View;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.App.PCB.FloorPutBox.ViewModel;

namespace solraLor.XB.App.PCBeam
{
    [Transaction(TransactionMode.Manual)]
    public class ChangeCoincidedHeightCommand : BaseCommand
    {
        /// <summary>
        /// Slab data read from the chosen family in Invoke and stored back onto the family by
        /// SaveSlabFamily.
        /// </summary>
        private PCSlab _pcSlab;

        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter)) return false;
            // The command is enabled when the tag is not a UIApplication, including when it is
            // null, or when it is one with an active document.
            return !(parameter.Tag is UIApplication uiApplication) || uiApplication.ActiveUIDocument != null;
        }

        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Only a successful Assimilate sets this to Committed, so any run that reaches the
            // final return without it reports Failed.
            var trans = TransactionStatus.Uninitialized;
            // ReSharper disable once UsingStatementResourceInitialization
            using (var tranGroup = new TransactionGroup(this.ActiveDocument, "放置86线盒"))
            {
                try
                {
                    if (tranGroup.Start() == TransactionStatus.Started)
                    {
                        Family family = null;
                        Document familyDocument = null;

                        // In a family document there is nothing to pick, and the document is
                        // edited directly as its own family.
                        if (this.ActiveDocument.IsFamilyDocument)
                        {
                            familyDocument = this.ActiveDocument;
                            family = familyDocument.OwnerFamily;
                        }
                        else
                        {
                            Reference reference = null;

                            try
                            {
                                // PickObject throws when the user cancels the selection, and the
                                // catch turns that into Failed.
                                reference = this.ActiveUIDocument.Selection.PickObject(ObjectType.Element,
                                    new SelectionFilterByFunc(x => (x as FamilyInstance)?.Symbol.Family.GetData<PCSlab>(Properties.Resources.ExternalGuid, "pcFloorData") != null, true),
                                    "选择叠合板实例");
                            }
                            catch
                            {
                                return Result.Failed;
                            }

                            if (reference is null)
                            {
                                TaskDialog.Show("Contoso", "选择叠合板实例");
                                return Result.Failed;
                            }

                            if (!(this.ActiveDocument.GetElement(reference) is FamilyInstance fi))
                            {
                                TaskDialog.Show("Contoso", "请选择叠合板族实例");
                                return Result.Cancelled;
                            }

                            family = fi.Symbol.Family;
                            // EditFamily opens a separate family document, which SaveSlabFamily
                            // later loads back into the project and closes.
                            familyDocument = this.ActiveDocument.EditFamily(family);
                        }

                        this._pcSlab = family.GetData<PCSlab>(Properties.Resources.ExternalGuid, "pcFloorData");

                        var viewModel = new PutBoxViewModel();
                        
                        var window = new PutBoxWindow(viewModel);

                        window.ShowDialog();

                        // Leaving the dialog without confirming returns before any model change,
                        // and disposing the still-started group rolls it back.
                        if (window.DialogResult != true) return Result.Cancelled;

                        var _ = window.DataContext as PutBoxViewModel;

                        family = SaveSlabFamily(family, familyDocument);

                        // Assimilate merges the inner transactions into one undo entry that
                        // carries the group's name.
                        trans = tranGroup.Assimilate();
                    }
                }
                catch (System.Exception ex)
                {
                    message = ex.Message;
                    // Any exception from picking, editing, loading or saving undoes every
                    // transaction committed inside the group.
                    tranGroup.RollBack();
                }
            }

            return trans == TransactionStatus.Committed ? Result.Succeeded : Result.Failed;
        }

        /// <summary>
        /// 在族文档中放置线盒，载入项目后写回叠合板数据
        /// </summary>
        private Family SaveSlabFamily(Family family, Document familyDocument)
        {
            // The family document needs its own transaction because its edits are separate from
            // the project's.
            using (var trans1 = new Transaction(familyDocument, "放置86线盒"))
            {
                trans1.Start();
                PutBox(familyDocument);
                trans1.Commit();
            }

            var collector = new FilteredElementCollector(familyDocument);

            var levelCollection = collector.OfClass(typeof(Level)).Cast<Level>().ToList();

            Level baseLevel = levelCollection.Where(a => a.Name == "参照标高").FirstOrDefault();

            if (!this.ActiveDocument.IsFamilyDocument)
            {
                // FamilyLoadOptions decides how an already loaded family is overwritten, and the
                // returned Family is the project's copy, which then receives the slab data.
                family = familyDocument.LoadFamily(this.ActiveDocument, new FamilyLoadOptions());

                // 关闭临时族文档（无须保存）
                familyDocument.Close(false);
            }

            // This runs in the active document, which in family-document mode is the same document
            // edited above.
            using (Transaction t2 = new Transaction(this.ActiveDocument, "保存数据"))
            {
                t2.Start();
                family.SetData(Properties.Resources.ExternalGuid, "pcFloorData", _pcSlab);
                t2.Commit();
            }

            return family;
        }

        /// <summary>
        /// Looks through the family's extrusions and keeps the last solid one found.
        /// </summary>
        private void PutBox(Document familyDoc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);

            List<Extrusion> extrusions = collector.OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();

            Extrusion extrusion = null;

            foreach (var item in extrusions)
            {
                if (item.IsSolid)
                {
                    extrusion = item;
                }
            }
        }
    }
}

/*
 * Implements a Revit command that places an "86Box" family instance on a composite-slab family and
 * records it in the slab's stored PCSlab data. CanExecute enables the command only when the
 * function-control text contains "叠合板". Invoke runs inside a transaction group on the active
 * document. In a project, it first picks a slab instance and opens its family for editing; it then
 * reads the slab data and the last saved settings and shows PutBoxWindow. PlaceBox saves the
 * settings, checks the distances and calls PutBox, which computes the point and creates the
 * instance. It then sets the instance's level, reloads the family and writes the updated data
 * back. The _pcSlab field carries the slab data between these steps, so PlaceBox and PutBox rely
 * on Invoke having set it first.
 */
using System;
using System.Linq;
using System.Windows.Media.Media3D;
using Autodesk.Revit.Attributes;
using solraLor.XB.Utilities.Extension;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB.FloorPutBox.View;
using solraLor.XB.App.PCB.FloorPutBox.ViewModel;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities;
using CommonUtils = solraLor.XB.Utilities.CommonUtils;
using Color = System.Windows.Media.Color;
using XYZ = Autodesk.Revit.DB.XYZ;
using Line = Autodesk.Revit.DB.Line;
using Plane = Autodesk.Revit.DB.Plane;
using solraLor.XB.Utilities.Filters;
using solraLor.XB.Utilities.FamilyUtils;
using static System.Math;
namespace solraLor.XB.App.PCB.FloorPutBox
{
    [Transaction(TransactionMode.Manual)]
    public class PutBoxCommand : BaseCommand
    {
        /// <summary>
        /// Storage key for the saved window settings; each read and write pairs it with the class
        /// name.
        /// </summary>
        private readonly string strGuid = "720080CB-DA99-40DC-9415-E53F280AA777";
        /// <summary>
        /// Set in Invoke from the owner family, appended to by PutBox, and written back to the
        /// family by PlaceBox.
        /// </summary>
        private PCSlab _pcSlab;

        protected override bool CanExecute(RibbonItem parameter)
        {

            // Each check can disable the command: the base check, then the function-control text,
            // then the presence of an active UI document.
            if (!base.CanExecute(parameter))
            {
                return false;
            }
            if (string.IsNullOrEmpty(this.functionControl) || !this.functionControl.Contains("叠合板"))
            {
                return false;
            }
            // If the ribbon item's Tag is not a UIApplication, the command stays enabled.
            UIApplication uiApplication = parameter.Tag as UIApplication;
            if (uiApplication != null)
            {
                return uiApplication.ActiveUIDocument != null;
            }
            return true;
        }

        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Stays Committed unless the catch below rolls the group back; the early returns
            // inside the group bypass it.
            var status=TransactionStatus.Committed;
            // Groups the active-document transactions (settings read and save, data save) so they
            // commit together when assimilated.
            using (TransactionGroup transactionGroup = new TransactionGroup(ActiveDocument, "放置86线盒"))
            {
                try
                {
                    if (transactionGroup.Start() == TransactionStatus.Started)
                    {
                        Family ownnerFamily = null;
                        Document familyDoc = null;
                        // In a family document the command works on that family directly;
                        // otherwise the user must pick a placed slab and its family is opened in
                        // the family editor.
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            familyDoc = ActiveDocument;
                            ownnerFamily = familyDoc.OwnerFamily;
                        }
                        else
                        {
                            Reference reference1 = null;
                            try
                            {
                                // The filter accepts only family instances whose family carries
                                // PCSlab data under "pcFloorData". Cancelling the pick throws, and
                                // the command then returns Failed.
                                reference1 = ActiveUIDocument.Selection.PickObject(ObjectType.Element, new SelectionFilterByFunc(x =>
                                    (x as FamilyInstance)?.Symbol.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData") != null, true), "选择叠合板实例");
                            }
                            catch
                            {
                                //ignore
                                return Result.Failed;
                            }
                            if (reference1 == null)
                            {
                                TaskDialog.Show("Northwind", "选择叠合板实例");
                                return Result.Failed;
                            }
                            FamilyInstance pcFloor = ActiveDocument.GetElement(reference1) as FamilyInstance;
                            if (pcFloor == null)
                            {
                                TaskDialog.Show("Northwind", "请选择叠合板族实例");
                                return Result.Succeeded;
                            }
                            ownnerFamily = pcFloor.Symbol.Family;

                            //开启族编辑器
                            familyDoc = ActiveDocument.EditFamily(ownnerFamily);
                        }
                        //获取族的叠合板信息
                        _pcSlab = ownnerFamily.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");


                        // The view model receives the slab so the window can use the slab data.
                        PutBoxViewModel putBoxViewModel = new PutBoxViewModel();
                        putBoxViewModel.PcSlab = _pcSlab;

                        //1.弹出窗口
                        {
                            //先读取上一次的设置，传进去
                            Transaction t1Transaction = new Transaction(ActiveDocument, "读取配置");
                            try
                            {
                                t1Transaction.Start();
                                // Falls back to default settings when nothing was saved before. If
                                // the read throws, the transaction is rolled back and Settings may
                                // be left unset.
                                putBoxViewModel.Settings = ActiveDocument.GetData<BoxSettingViewModel>(strGuid, GetType().Name);
                                if (putBoxViewModel.Settings == null)
                                {
                                    putBoxViewModel.Settings = new BoxSettingViewModel();
                                }

                                t1Transaction.Commit();
                            }
                            catch (Exception exception)
                            {
                                if (t1Transaction.HasStarted())
                                {
                                    t1Transaction.RollBack();
                                }
                            }

                            //窗口
                            PutBoxWindow putBoxWindow = new PutBoxWindow(putBoxViewModel);
                            putBoxWindow.ShowDialog();
                            // Closing or cancelling the window ends the command without placing
                            // anything.
                            if (!putBoxWindow.DialogResult.Value)
                            {
                                return Result.Succeeded;
                            }

                            PutBoxViewModel putBoxVm = putBoxWindow.DataContext as PutBoxViewModel;
                            // If PlaceBox fails, the group is not assimilated.
                            if (PlaceBox(putBoxVm, ownnerFamily, familyDoc) == Result.Failed)
                            {
                                return Result.Failed;
                            }

                            // Merges the group's transactions into one entry. Transactions run on
                            // a family document opened by EditFamily belong to that document, not
                            // to this group.
                            status= transactionGroup.Assimilate();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception rolls back the whole group and passes its text out through
                    // message.
                    message = e.Message;
                    transactionGroup.RollBack();
                    status = TransactionStatus.RolledBack;
                }
            }
            // Failed is returned when the group was not committed, with any error text in message.
            return status == TransactionStatus.Committed ? Result.Succeeded : Result.Failed;
        }

        /// <summary>
        /// 窗口确定后：保存设置，检查定位，放置线盒并设置标高，载入族后写回叠合板数据
        /// </summary>
        private Result PlaceBox(PutBoxViewModel putBoxVm, Family ownnerFamily, Document familyDoc)
        {
            //保存设置
            Transaction t2Transaction = new Transaction(ActiveDocument, "读取配置");
            try
            {
                t2Transaction.Start();
                // The settings are saved before validation, so even rejected input is remembered
                // for the next run.
                ActiveDocument.SetData(strGuid, GetType().Name, putBoxVm.Settings);
                t2Transaction.Commit();
            }
            catch (Exception exception)
            {
                if (t2Transaction.HasStarted())
                {
                    t2Transaction.RollBack();
                }
            }

            // Both distances must be greater than zero and no larger than the slab. For example,
            // with Length 3000, a LeftDistance of 3000 is accepted but 0 or 3001 is rejected.
            // BottomDistance is checked against Width in the same way.
            if (putBoxVm.LeftDistance <= 0 || putBoxVm.LeftDistance > this._pcSlab.Length)
            {
                TaskDialog.Show("Northwind", "输入的参数从超出了叠合板的尺寸范围");
                return Result.Failed;
            }

            if (putBoxVm.BottomDistance <= 0 || putBoxVm.BottomDistance > this._pcSlab.Width)
            {
                TaskDialog.Show("Northwind", "输入的参数从超出了叠合板的尺寸范围");
                return Result.Failed;
            }

            //套开赌方法-放置
            FamilyInstance box = null;

            // PutBox creates the symbol and instance, so it must run inside a transaction on the
            // family document.
            using (Transaction transaction = new Transaction(familyDoc, "放置86线盒"))
            {
                transaction.Start();
                box = PutBox(familyDoc, putBoxVm);
                transaction.Commit();
            }

            //设置86线盒标高
            var collector = new FilteredElementCollector(familyDoc);
            var levels = collector.OfClass(typeof(Level)).Cast<Level>().ToList();
            // The level parameter is set only when a level named "参照标高" exists and an instance was
            // created.
            var toplevel = levels.Where(a => a.Name == "参照标高").FirstOrDefault();
            if (toplevel != null && box != null)
            {
                using (Transaction transaction = new Transaction(familyDoc, "设置86线盒标高"))
                {
                    transaction.Start();
                    box.LookupParameter("明细表标高").Set(toplevel.Id);
                    familyDoc.Regenerate();
                    transaction.Commit();
                }
            }

            // In a project, the edited family is loaded back into it and the editor copy is closed
            // without saving. ownnerFamily is replaced by the loaded family, so the data below is
            // written to the project's family.
            if (!ActiveDocument.IsFamilyDocument)
            {
                ownnerFamily = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
                familyDoc.Close(false);
            }

            // Writes the slab data, now including the new box, onto the family in the active
            // document.
            using (Transaction transaction = new Transaction(ActiveDocument, "保存数据"))
            {
                transaction.Start();
                ownnerFamily.SetData(Resources.ExternalGuid, "pcFloorData", _pcSlab); transaction.Commit();
            }
            return Result.Succeeded;
        }

        private FamilyInstance PutBox(Document familyDoc, PutBoxViewModel putBoxViewModel)
        {
            // The distances are in millimetres. Convert.ToInt32 rounds them to whole numbers, so
            // 150.6 becomes 151.
            var leftValue = Convert.ToInt32(putBoxViewModel.LeftDistance);
            var bottomValue = Convert.ToInt32(putBoxViewModel.BottomDistance);
            FilteredElementCollector familyTs =
                new FilteredElementCollector(familyDoc);

            var extrusions = familyTs.OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();

            Extrusion board = null;
            // The loop keeps the last solid extrusion it finds, which is treated as the slab body.
            foreach (var extrusion in extrusions)
            {
                if (extrusion.IsSolid)
                {
                    board = extrusion;
                }
            }

            // The corner points and edge lines come from the bottom face, the face whose normal is
            // -Z.
            var faces = PcbFloorUitils.GetFaces(board).ToList();
            PlanarFace bottomFace =
                GeometryUtils.GetFace(faces, -XYZ.BasisZ);
            var edges = GeometryUtils.GetFaceEdges(bottomFace).Where(a => a is Line).Cast<Line>().ToList();
            var points = CommonUtils.LineUtils.GetRectangleVertexPoints(edges);
            var lines = CommonUtils.LineUtils.GetPoints2Lines(points);

            //获得最左边的点
            points.Sort(new XYZComparer());
            // After sorting with XYZComparer, the first point is the reference corner from which
            // both distances are measured.
            XYZ left = points.First();
            // Only lines within 0.01 ft of the corner are kept, ordered longest first. lineMin is
            // therefore the longer of the corner's edges and lineMax the next one, and at least
            // two such lines must exist.
            var lineMin =
                lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(left) < 0.01).ElementAt(0);

            var lineMax =
                lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(left) < 0.01).ElementAt(1);
            var direction1 = lineMin.Direction;
            // Line.Direction points from end 0 to end 1. If end 1 sits at the corner, the
            // direction is negated so that both directions point away from the corner.
            if (lineMin.GetEndPoint(1).DistanceTo(left) < 0.01)
            {
                direction1 = -direction1;
            }

            var direction2 = lineMax.Direction;
            if (lineMax.GetEndPoint(1).DistanceTo(left) < 0.01)
            {
                direction2 = -direction2;
            }

            // The left distance is measured along direction1 and the bottom distance along
            // direction2, both converted from millimetres to feet.
            var point1 = left.Add(direction1 * leftValue.MmToFeet());
            var point2 = point1.Add(direction2 * bottomValue.MmToFeet());

            // When direction1 is +Y, the axes swap. For example, with left 300 and bottom 200, the
            // point moves 300 mm along direction2 and then 200 mm along direction1.
            if (direction1.IsAlmostEqualTo(XYZ.BasisY))
            {
                point1 = left.Add(direction2 * leftValue.MmToFeet());
                point2 = point1.Add(direction1 * bottomValue.MmToFeet());
            }


            // Gets the "86Box" family for this family document, using a path built from FamilyPath
            // and RevitVersion.
            Family family = FamilyTools.GetFamily(familyDoc, "86Box", FamilyPath + RevitVersion);
            var symbolIds = family.GetFamilySymbolIds();

            var types = symbolIds.Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var symbol
                = types.Where(a => a.Name == "楼板86线盒")
                    .FirstOrDefault();
            // If no type named "楼板86线盒" exists, the first type is duplicated under that name and
            // given the slab thickness. An existing type keeps its current thickness.
            if (symbol == null)
            {
                symbol = types.First().Duplicate("楼板86线盒") as FamilySymbol;

                symbol.LookupParameter("楼板厚度").Set(_pcSlab.Thickness.MmToFeet());

            }

            // A symbol must be active before an instance can be created from it.
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }

            //重新查找一次
            var facesNew = PcbFloorUitils.GetFaces(board).ToList();
            PlanarFace topFace =
                GeometryUtils.GetFace(facesNew, XYZ.BasisZ);

            // The instance is hosted on the slab's top face (normal +Z), at the point computed
            // from the bottom-face corner.
            FamilyInstance instance1 = familyDoc.FamilyCreate.NewFamilyInstance(topFace, point2,
                XYZ.Zero, symbol);

            // The record stores the instance id, the rounded millimetre distances, and the point
            // in feet.
            ElectricalBox electricalBox = new ElectricalBox
            {
                ID = instance1.Id.IntegerValue.ToString(),
                Name = "86线盒",
                Left = leftValue,
                Bottom = bottomValue,
                Location = new DbXYZ(point2.X, point2.Y, point2.Z)
            };

            // Adds the record to the shared slab data, which PlaceBox later saves to the family.
            _pcSlab.ElectricalBoxs.Add(electricalBox);
            return instance1;
        }
    }
}

/*
 * Adds reinforcing bars to a precast composite slab family from a layout the user draws. Invoke
 * either uses the open family document or picks a slab instance and opens its family for editing.
 * It then reads the slab's PCSlab record and the saved dialog settings, shows AddedRebarWindow,
 * and passes the line segments of the canvas's AddRebarShape to CreateRebars. CreateRebars creates
 * rebar family instances and appends a StraightRebar entry for each bar to the shared _pcSlab,
 * which is written back to the family afterwards. Changes to the active document run inside one
 * transaction group, so they are assimilated as one step or rolled back when an exception reaches
 * the outer catch.
 */
namespace solraLor.XB.App.PCB.FloorAddedRebar
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using Base;
    using ViewModels;
    using Utilities.CommonUtils;
    using Utilities.Extension;
    using Utilities.Filters;
    using Views;
    using System;
    using System.Linq;
    using Autodesk.Windows;
    using Utilities.FamilyUtils;
    using DB;
    using Properties;
    using Shapes;

    /// <summary>
    /// 添加楼板辅强筋命令
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class FloorAddedRebarCommand : BaseCommand
    {
        #region 字段属性

        /// <summary>
        /// 使用存储数据存储Guid
        /// </summary>
        private readonly string strGuid = "720080CB-DA19-40DC-9415-E53F280AA777";

        /// <summary>
        /// Slab record read from the chosen family; CreateRebars appends the new bars to its Rebars
        /// list before Invoke stores it again.
        /// </summary>
        private PCSlab _pcSlab;

        #endregion 字段属性

        #region 重写方法

        /// <inheritdoc />
        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter)) return false;

            // 页签Name
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("叠合板"))
                return false;

            // When the ribbon tag carries the UI application, the command is enabled only while
            // there is an active document; without such a tag it stays enabled.
            var para = parameter.Tag as UIApplication;
            if (para != null) return para.ActiveUIDocument != null;

            return true;
        }

        /// <inheritdoc />
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Set by Assimilate but never read; the method returns Failed when the group is
            // rolled back, with the exception text left in message.
            var status = TransactionStatus.Pending;

            // A transaction group is per document, so it covers the settings and data transactions
            // in ActiveDocument but not the rebar transaction in a family opened by EditFamily.
            using (var transactionGroup = new TransactionGroup(ActiveDocument, "添加楼板辅强筋"))
            {
                try
                {
                    if (transactionGroup.Start() == TransactionStatus.Started)
                    {
                        #region 创建族文档

                        Family family = null;
                        Document familyDoc = null;
                        // In a family document the family is edited in place, and the load-back
                        // step near the end is skipped.
                        if (ActiveDocument.IsFamilyDocument)
                        {
                            familyDoc = ActiveDocument;
                            family = familyDoc.OwnerFamily;
                        }
                        else
                        {
                            try
                            {
                                FamilyInstance familyInstance = null;

                                // 拾取一个叠合板
                                Reference reference = ActiveUIDocument.Selection.PickObject(
                                    ObjectType.Element,
                                    new SelectionFilterByFunc(x =>
                                    {
                                        var instance = x as FamilyInstance;
                                        // Only instances whose family carries a PCSlab record
                                        // under pcFloorData can be picked.
                                        return instance != null && instance.Symbol.Family.GetData<PCSlab>(Resources.ExternalGuid,
                                            "pcFloorData") != null;
                                    }, true),
                                    "选择叠合板实例");
                                familyInstance = ActiveDocument.GetElement(reference) as FamilyInstance;
                                family = familyInstance.Symbol.Family;
                                familyDoc = ActiveDocument.EditFamily(family);
                            }
                            catch (Exception e)
                            {
                                // Escaping the pick, or any failure while opening the family for
                                // editing, ends the command as cancelled rather than failed.
                                return Result.Cancelled;
                            }
                        }

                        if (!familyDoc.IsPcFloorFamily())
                        {
                            TaskDialog.Show("示例", "请选择叠合板族实例");
                            return Result.Cancelled;
                        }

                        // The record comes from the Family element in the active document, which
                        // is the same element that receives the updated data at the end.
                        _pcSlab = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");

                        #endregion 创建族文档

                        #region 初始化视图模型

                        var vm = new AddedRebarViewModel();

                        vm.PcSlab = _pcSlab;

                        // Settings are remembered per document under strGuid and this class's
                        // name; a missing entry becomes a fresh AddedRebarModel, and an exception
                        // only rolls the transaction back.
                        Transaction settingsTransaction = new Transaction(ActiveDocument, "读取配置");

                        try
                        {
                            settingsTransaction.Start();
                            vm.Settings = ActiveDocument.GetData<AddedRebarModel>(strGuid, GetType().Name);
                            if (vm.Settings == null)
                            {
                                vm.Settings = new AddedRebarModel();
                            }
                            settingsTransaction.Commit();
                        }
                        catch (Exception e)
                        {
                            if (settingsTransaction.HasStarted())
                            {
                                settingsTransaction.RollBack();
                            }
                        }

                        // Canvas coordinates are offset by these maxima, and CreateRebars
                        // subtracts them again; a zero or negative top/bottom maximum becomes 100,
                        // while the left/right one is used as is.
                        var maxleft = Math.Max(_pcSlab.LeftRebarExtendLength, _pcSlab.RightRebarExtendLength); // 左右伸出筋最大值
                        var maxBottom = Math.Max(_pcSlab.BottomRebarExtendLength, _pcSlab.TopRebarExtendLength); // 上下伸出筋最大值
                        if (maxBottom <= 0) maxBottom = 100;
                        vm.MaxLeftLength = maxleft;
                        vm.MaxBottomLength = maxBottom;
                        // 默认尺寸
                        vm.LeftDistance = 300;
                        vm.BottomDistance = 300;
                        // Example: a 3000 × 1200 slab with the 300 defaults gives RightDistance
                        // 2700 and TopDistance 900.
                        vm.RightDistance = _pcSlab.Length - vm.LeftDistance;
                        vm.TopDistance = _pcSlab.Width - vm.BottomDistance;

                        #endregion 初始化视图模型

                        // 实例化控件，创建Shape
                        var window = new AddedRebarWindow(vm);

                        window.ShowDialog();

                        if (!window.DialogResult.Value)
                        {
                            return Result.Cancelled;
                        }

                        var viewModel = window.DataContext as AddedRebarViewModel;
                        // The dialog settings are stored before the distance checks, so they are
                        // kept even when the command then returns Failed.
                        Transaction ts = new Transaction(ActiveDocument, "读取配置");
                        try
                        {
                            ts.Start();
                            ActiveDocument.SetData<AddedRebarModel>(strGuid, GetType().Name, viewModel.Settings);
                            ts.Commit();
                        }
                        catch (Exception e)
                        {
                            if (ts.HasStarted())
                            {
                                ts.RollBack();
                            }
                        }

                        // 这里做为画布全局变量，一定能在从window拿到添加画布添加的的AddRebarShap类实例

                        if (viewModel.LeftDistance <= 0 ||viewModel.LeftDistance>_pcSlab.Length)
                        {
                            // LeftDistance must lie in (0, Length]; with Length 3000, both 0 and
                            // 3001 are rejected.
                            TaskDialog.Show("示例","输入的参数从超出了叠合板的尺寸范围");
                            return Result.Failed;
                        }

                        if (viewModel.BottomDistance <= 0 ||viewModel.BottomDistance>_pcSlab.Width)
                        {
                            // BottomDistance gets the same check against Width.
                            TaskDialog.Show("示例", "输入的参数从超出了叠合板的尺寸范围");
                            return Result.Failed;
                        }

                        AddRebarShape rebarShape = null;

                        // If several AddRebarShape children exist, the last one found is used;
                        // with none, no bars are created but the slab data is still reloaded and
                        // saved.
                        foreach (var item in window.MyCanvas.Children)
                        {
                            if (item is AddRebarShape)
                            {
                                rebarShape = item as AddRebarShape;
                            }
                        }

                        if (rebarShape != null)
                        {
                            // This transaction belongs to familyDoc, so the bars are created
                            // inside the slab family, not in the project.
                            using (var trans = new Transaction(familyDoc, "楼板辅强筋"))
                            {
                                trans.Start();
                                // 载入一个钢筋族
                                var rebarFamily = familyDoc.GetFamily("叠合板底筋钢筋族", FamilyPath + RevitVersion);
                                // 创建钢筋
                                CreateRebars(rebarFamily, vm, _pcSlab, rebarShape.RebarLines);
                                // 注意这里，必须将自繁族文档中的钢筋创建完成后，再载入叠合板族中，否则会打不开族文档
                                trans.Commit();
                            }
                        }



                        #region 载入族文档，并储存数据

                        // LoadFamily returns the family element now in the project, so the data
                        // below goes onto the reloaded family; the edited family document is
                        // closed without saving.
                        if (!ActiveDocument.IsFamilyDocument)
                        {
                            family = familyDoc.LoadFamily(ActiveDocument, new FamilyLoadOptions());
                            familyDoc.Close(false);
                        }

                        using (var doc = new Transaction(ActiveDocument, "保存数据"))
                        {
                            doc.Start();
                            // _pcSlab now also holds the StraightRebar entries that CreateRebars
                            // added.
                            family.SetData<PCSlab>(Resources.ExternalGuid, "pcFloorData", _pcSlab);
                            doc.Commit();
                        }

                        #endregion

                        status = transactionGroup.Assimilate();
                    }
                }
                catch (Exception e)
                {
                    // Exceptions that the inner blocks do not catch roll back every change the
                    // group made in the active document, and their text is returned in message.
                    message = e.Message;
                    transactionGroup.RollBack();
                    return Result.Failed;
                }
            }

            return Result.Succeeded;
        }

        #region 钢筋方法

        /// <summary>
        /// Places one rebar instance per canvas line in the family document. Each bar is sized from
        /// the dialog settings and modelled on the longest existing bar in the chosen direction.
        /// </summary>
        private void CreateRebars(Family family, AddedRebarViewModel viewModel, PCSlab pcSlab,
            System.Collections.Generic.List<MyLine> myLines)
        {
            // Bars are grouped by Normal: ±X normals form one group and ±Y normals the other.
            var xLinesRebars = pcSlab.Rebars.Where(a => a.Normal.IsAlmostEqualTo(XYZ.BasisX)
                                                        || a.Normal.IsAlmostEqualTo(-XYZ.BasisX)).ToList();

            var yLinesRebars = pcSlab.Rebars.Where(a => a.Normal.IsAlmostEqualTo(XYZ.BasisY)
                                                        || a.Normal.IsAlmostEqualTo(-XYZ.BasisY)).ToList();

            var rebars = new System.Collections.Generic.List<StraightRebar>();

            rebars = xLinesRebars;

            if (viewModel.Settings.RebarDirection == EnumRebarDirection.Y)
            {
                rebars = yLinesRebars;
            }

            // Both groups must contain bars, because their heights are compared below; otherwise
            // nothing is created.
            if (!xLinesRebars.Any() || !yLinesRebars.Any())
            {
                return;
            }

            // Longest first, so the reference bar is the longest in the chosen direction and
            // supplies the height, hooks, name, type and normal.
            rebars = rebars.OrderByDescending(a => a.Length).ToList();

            // 配筋区域最外边的一根钢筋
            var rebar = rebars.First();
            // 新建钢筋的直径，从界面输入
            int diameter = viewModel.Settings.Diameter;
            var familyDoc = family.Document;

            var familySymbols =
                family.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>()
                    .ToList();

            // 获得所有材料
            System.Collections.Generic.List<Material> materials =
                new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();

            // 从所有材料中，通过名字获得某个指定的材料
            var mtl = materials.Where(a => a.Name == "BottomRebarMaterial").FirstOrDefault();

            // A missing material is created by duplicating the first material in the family
            // document and giving the colour, surface pattern and cut pattern the same colour.
            if (mtl == null)
            {
                mtl = materials.First().Duplicate("BottomRebarMaterial");
                var color = new Color(127, 223, 255);
                mtl.Color = color;
                mtl.SurfacePatternColor = color;
                mtl.CutPatternColor = color;
            }

            // The height moves by half the diameter difference, keeping the face toward the other
            // layer in place. Example: X bars below Y bars (z1 < z2), direction X, z 30, old
            // diameter 8, new 12: z = 30 − 2 = 28, so the top face stays at 34.
            double z = rebar.Center.Z.FeetToMm(2);

            double z1 = xLinesRebars.First().Center.Z.FeetToMm(2);

            double z2 = yLinesRebars.First().Center.Z.FeetToMm(2);

            if (z1 < z2)
            {
                if (viewModel.Settings.RebarDirection == EnumRebarDirection.X)
                {
                    z = z - (viewModel.Settings.Diameter - rebar.Diameter) / 2.0;
                }
                else
                {
                    z = z + (viewModel.Settings.Diameter - rebar.Diameter) / 2.0;
                }
            }
            else
            {
                if (viewModel.Settings.RebarDirection == EnumRebarDirection.X)
                {
                    z = z + (viewModel.Settings.Diameter - rebar.Diameter) / 2.0;
                }
                else
                {
                    z = z - (viewModel.Settings.Diameter - rebar.Diameter) / 2.0;
                }
            }

            var lines = new System.Collections.Generic.List<Line>();
            foreach (var item in myLines)
            {
                // Canvas points are in millimetres with the origin moved by the maximum extension
                // lengths; with MaxLeftLength 200, canvas X 500 becomes 300 mm, then feet.
                XYZ start = new XYZ((item.Start.X - viewModel.MaxLeftLength).MmToFeet(), (item.Start.Y - viewModel.MaxBottomLength).MmToFeet(), z.MmToFeet());
                XYZ end = new XYZ((item.End.X - viewModel.MaxLeftLength).MmToFeet(), (item.End.Y - viewModel.MaxBottomLength).MmToFeet(), z.MmToFeet());
                // 创建线
                var line = Line.CreateBound(start, end);
                lines.Add(line);
            }

            // 默认族为第一个族类型
            FamilySymbol curFamilySymbol = familySymbols.First();
            // A family symbol must be active before NewFamilyInstance can place it.
            if (!curFamilySymbol.IsActive)
                curFamilySymbol.Activate();

            // 创建"钢筋"
            foreach (var line in lines)
            {
                // 新建钢筋的左右长度为线长度平分为两份
                double leftLength = line.Length / 2;
                // The bar is centred on the line with two equal halves, so its total length
                // matches the line; Line.Length is already in feet, as Revit length parameters
                // expect.
                double rightLength = line.Length / 2;

                // 钢筋中心
                var center = line.GetCurveCenter();

                // 判断原有钢筋是否含有弯钩
                int isLeftHook = 0;
                int isRightHook = 0;

                // Hooks become 0/1 flags, set when the reference bar's hook exists and has a
                // non-zero angle; every new bar gets the same flags.
                if (rebar.StartHook != null && rebar.StartHook.Angle != 0)
                {
                    isLeftHook = 1;
                }

                if (rebar.EndHook != null && rebar.EndHook.Angle != 0)
                {
                    isRightHook = 1;
                }

                // line.Direction orients the instance along the drawn segment.
                FamilyInstance newRebar = familyDoc.FamilyCreate.NewFamilyInstance(center, curFamilySymbol, line.Direction, null,
                 Autodesk.Revit.DB.Structure.StructuralType.NonStructural);

                newRebar.LookupParameter("钢筋半径").Set((diameter / 2).MmToFeet());
                newRebar.LookupParameter("左侧长度").Set(leftLength);
                newRebar.LookupParameter("右侧长度").Set(rightLength);
                newRebar.LookupParameter("左侧弯钩").Set(isLeftHook);
                newRebar.LookupParameter("右侧弯钩").Set(isRightHook);
                newRebar.LookupParameter("材质").Set(mtl.Id);

                // 存储DataStorage
                newRebar.SetData<string>(Resources.RebarGuid, "RebarData",
                newRebar.Id.IntegerValue.ToString());

                // 将钢筋添加到模型中
                StraightRebar rebarInfo = new StraightRebar()
                {
                    Diameter = diameter,
                    ID = newRebar.Id.IntegerValue.ToString(),
                    Length = line.Length.FeetToMm(2),
                    Name = rebar.Name,
                    RebarType = rebar.RebarType,
                    Center = center,
                    Normal = rebar.Normal,
                    StartHook = rebar.StartHook,
                    EndHook = rebar.EndHook,
                };

                // The list belongs to the same PCSlab that Invoke stores on the family. The copied
                // Normal puts this entry in the same direction group on a later run.
                pcSlab.Rebars.Add(rebarInfo);
            }
        }

        #endregion

        #endregion 重写方法
    }
}

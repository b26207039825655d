/*
 * Imports a floor layout from a JSON text file into the open Revit project. Cast-in-place shapes
 * become native floors, using floor types generated per thickness. A precast shape becomes its own
 * generic-model family, built in a separate family document: a slab extrusion, bottom rebars,
 * truss rebars, corner cut-outs and electrical boxes, recorded as it goes in a PCSlab object that
 * is finally attached to the loaded family. Invoke splits the shapes by IsPC, asks for a level,
 * builds the cast-in-place floors, then opens a progress window whose ContentRendered handler
 * builds the precast slabs one after another. The slabInfo and viewModel fields carry the precast
 * shapes and chosen level from Invoke into that handler, all inside one transaction group.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using PC.Core.Base;
using PC.Core.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCB.FloorCutChip;
using solraLor.XB.App.PCB.FloorModeling;
using solraLor.XB.App.PCBatchFloor;
using solraLor.XB.App.PCBatchFloor.Views;
using solraLor.XB.App.PCLevel;
using solraLor.XB.App.PCLevel.View;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using solraLor.XB.Utilities.Json;
using TrussRebar = PC.Core.Model.TrussRebar;
using StraightRebar = PC.Core.Model.StraightRebar;

namespace solraLor.XB.App.PCBatchFloor
{
  /// <summary>
  /// Manual transaction mode lets the command open its own transaction group and the per-step
  /// transactions it needs, both in the project and in the temporary family documents.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  public class PCFModeling : BaseCommand
  {
    /// <summary>
    /// Level choices and the user's pick. Set in Invoke, read by the progress handler and
    /// CreateCastInPlaceFloors, and set to null again once the slabs are done.
    /// </summary>
    public LevelViewModel viewModel;
    /// <summary>
    /// Holds only the precast shapes, plus the base point and protective layer thickness from the
    /// file. Filled in Invoke and consumed by ProgressBarUI_ContentRendered, which has no other way
    /// to receive them.
    /// </summary>
    public ExportFloorModel slabInfo = new ExportFloorModel();
    /// <summary>
    /// Kept so CreateSingleSlab can reach the application object to create new family documents.
    /// </summary>
    private ExternalCommandData CommandData;

    /// <summary>
    /// The ribbon button is enabled only when the base check passes and functionControl contains
    /// the model-import permission text. With no UIApplication in the tag, it stays enabled;
    /// otherwise an active document is required.
    /// </summary>
    protected override bool CanExecute(RibbonItem parameter)
    {
      if (!base.CanExecute(parameter))
        return false;
      if (string.IsNullOrEmpty(this.functionControl) || !this.functionControl.Contains("模型导入"))
        return false;
      UIApplication uiApp = parameter.Tag as UIApplication;
      // A null tag counts as enabled, so the button is not disabled before the application is
      // known.
      return uiApp == null || uiApp.ActiveUIDocument != null;
    }

    protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      // Every project change below (floor types, floors, loaded families, instances) is grouped so
      // it can be assimilated into one undo step or rolled back as a whole.
      using (TransactionGroup transactionGroup = new TransactionGroup(this.ActiveDocument, "楼板批量创建"))
      {
        try
        {
          // An early return inside this block leaves the group neither assimilated nor explicitly
          // rolled back; it is only disposed by the using block.
          if (transactionGroup.Start() == TransactionStatus.Started)
          {
            if (this.ActiveDocument == null)
            {
              message = "无法获取项目文档";
              return Result.Failed;
            }
            if (this.ActiveDocument.IsFamilyDocument)
            {
              TaskDialog.Show("tip", "请在项目文档操作该命令！");
              return Result.Failed;
            }
            this.CommandData = commandData;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Title = "请选择PCF板模型文件";
            openFileDialog.Filter = "txt文件|*.txt";
            if (openFileDialog.ShowDialog() != DialogResult.OK)
              return Result.Cancelled;
            // The file is read whole and deserialised in one step; a missing file or bad JSON
            // throws into the outer catch, which rolls the group back.
            string json = System.IO.File.ReadAllText(openFileDialog.FileName);
            ExportFloorModel floorModel = JsonUtils.JsonToObject<ExportFloorModel>(json);
            ExportFloorModel castInPlaceModel = new ExportFloorModel();
            castInPlaceModel.BasePoint = floorModel.BasePoint;
            // Cast-in-place shapes (IsPC false) go to native Revit floors; the matching PC filter
            // further down sends the rest into slabInfo for per-slab families. Each shape
            // therefore lands in exactly one of the two lists.
            castInPlaceModel.ShapeModels = floorModel.ShapeModels.Where(t => !t.OriginModel.IsPC).Select(x => x).ToList();
            this.slabInfo.BasePoint = floorModel.BasePoint;
            this.slabInfo.ProtectLayerThick = floorModel.ProtectLayerThick;
            this.slabInfo.ShapeModels = floorModel.ShapeModels.Where(t => t.OriginModel.IsPC).Select(x => x).ToList();
            // Levels are ordered by element id, so the default selection is the level with the
            // lowest id, not the lowest elevation. With no levels, First throws and the outer
            // catch rolls back.
            List<ElementId> levelIds = new FilteredElementCollector(this.ActiveDocument).OfCategory(BuiltInCategory.OST_Levels).OfClass(typeof (Level)).ToElementIds().OrderBy(a => a.IntegerValue).ToList();
            this.viewModel = new LevelViewModel();
            foreach (ElementId elementId in levelIds)
              this.viewModel.LevelList.Add(elementId.IntegerValue, this.ActiveDocument.GetElement(elementId).Name);
            this.viewModel.SelectedLevelId = levelIds.First().IntegerValue;
            // The dialog is modal and writes the choice and IsConfirm back into viewModel;
            // cancelling ends the command before anything is built.
            new LevelView(this.viewModel).ShowDialog();
            if (!this.viewModel.IsConfirm)
              return Result.Cancelled;
            // Cast-in-place floors are committed before the precast loop starts, so they exist
            // even if the user later cancels the progress window.
            this.CreateCastInPlaceFloors(castInPlaceModel);
            try
            {
              PCBatchFloor.Views.ProgressStatusUI progressStatusUi = new PCBatchFloor.Views.ProgressStatusUI();
              // The slab loop runs from the window's ContentRendered event, so the window is
              // already visible when the first slab is built. ShowDialog blocks until JobCompleted
              // closes it.
              progressStatusUi.ContentRendered += new EventHandler(this.ProgressBarUI_ContentRendered);
              progressStatusUi.ShowDialog();
            }
            catch (Exception ex)
            {
              // The stack trace goes into the message here, unlike the outer catch.
              message = ex.Message + "\n" + ex.StackTrace;
              transactionGroup.RollBack();
              return Result.Failed;
            }
            this.viewModel = null;
          }
          // Reached both after the slabs are built and when the group failed to start; in both
          // cases whatever was committed is merged into one undo entry.
          transactionGroup.Assimilate();
        }
        catch (Exception ex)
        {
          // Any exception thrown outside the inner progress try block undoes everything this
          // command changed. The method reports Failed with the error message.
          message = ex.Message;
          transactionGroup.RollBack();
          return Result.Failed;
        }
      }
      return Result.Succeeded;
    }

    /// <summary>
    /// 现浇楼板：在所选标高上建其楼板类型和楼板，各在其事务中（选标高窗口之后、逐块预制板之前）
    /// </summary>
    private void CreateCastInPlaceFloors(ExportFloorModel castInPlaceModel)
    {
      // Two separate transactions are needed because the floor types must exist in the document
      // before CreateFloor can look them up by name.
      List<FloorType> floorTypes = new List<FloorType>();
      using (Transaction transaction = new Transaction(this.ActiveDocument, "创建楼板类型"))
      {
        transaction.Start();
        // CreateFloorTypes returns null when the project has no floor type at all; CreateFloor
        // would then fail in GetFloorType, and that exception reaches Invoke's outer catch.
        floorTypes = this.CreateFloorTypes(this.ActiveDocument, castInPlaceModel);
        transaction.Commit();
      }
      using (Transaction transaction = new Transaction(this.ActiveDocument, "创建楼板"))
      {
        transaction.Start();
        Level level = this.ActiveDocument.GetElement(new ElementId(this.viewModel.SelectedLevelId)) as Level;
        this.CreateFloor(this.ActiveDocument, castInPlaceModel, level, floorTypes);
        transaction.Commit();
      }
    }

    /// <summary>
    /// Builds each precast slab in order, reports progress after each one, and stops early only
    /// when the user has cancelled. Cancellation is checked after a slab finishes, so the slab in
    /// progress is always completed.
    /// </summary>
    private void ProgressBarUI_ContentRendered(object sender, EventArgs e)
    {
      if (!(sender is PCBatchFloor.Views.ProgressStatusUI progressStatusUi))
        throw new Exception("Error trying to create progress bar window");
      // An empty list skips the loop and closes the window at once; the count is never zero inside
      // the loop, so the division below is safe from zero.
      int count = this.slabInfo.ShapeModels.Count();
      for (int i = 0; i < count; ++i)
      {
        this.CreateSingleSlab(this.slabInfo.ShapeModels[i], this.viewModel);
        double completed = i + 1;
        // Percent of slabs done, e.g. 3 of 8 gives 3 / 8 * 100 = 37.5, converted to int by GetInt.
        int percent = (completed / count * 100.0).GetInt();
        progressStatusUi.UpdateStatus($"总数: {count}, 当前完成数量: {completed}", percent);
        if (progressStatusUi.ProcessCancelled)
          break;
      }
      progressStatusUi.JobCompleted();
    }

    /// <summary>
    /// Builds one precast slab as a family: creates a family document from the generic-model
    /// template, fills it inside one transaction, then loads it into the project and places an
    /// instance at the shape's minimum corner on the chosen level. Truss settings come from the
    /// first truss, with defaults of width 80, height 80, spacing 600, top diameter 12 and X
    /// direction when there are none.
    /// </summary>
    private void CreateSingleSlab(FloorShapeModel shapeModel, LevelViewModel viewModel)
    {
      Document document = this.CommandData.Application.Application.NewFamilyDocument(Path.Combine(FamilyPath + RevitVersion, "公制常规模型.rft"));
      if (document == null)
        return;
      Point2i origin;
      FloorModel originModel = shapeModel.OriginModel;
      RebarDirection forceDirection = shapeModel.OriginModel.IsXOfForceDirection ? RebarDirection.X : RebarDirection.Y;
      TrussWidthOption trussWidthOption = TrussWidthOption.W80;
      int trussHeight = 80;
      int trussSpacing = 600;
      TrussTopRebarDiameterType topRebarDiameterType = TrussTopRebarDiameterType.D12;
      RebarDirection trussDirection = RebarDirection.X;
      if (shapeModel.Trusses.Any())
      {
        // Only the first truss is read; all trusses in the shape are assumed to share its width,
        // height, top diameter and direction.
        TrussRebar trussRebar = shapeModel.Trusses.First();
        if (trussRebar.Width == 100)
          trussWidthOption = TrussWidthOption.W100;
        trussHeight = trussRebar.Heigh;
        // Spacing is measured only with more than two trusses; otherwise it stays 600.
        if (shapeModel.Trusses.Count > 2)
        {
          // Trusses are sorted by the projection of their centres onto the
          // first-to-vertical-normal direction, and the largest gap between neighbours is used.
          // For centres projected at 0, 600 and 1300 the gaps are 600 and 700, so the spacing is
          // 700.
          trussSpacing = this.GetDisFromOrderedPoints(shapeModel.Trusses.OrderBy(t => this.TransToXYZ(t.GetCenter()).DotProduct(this.TransToXYZ(t.GetVerticalNormal()))).Select(x => x.GetCenter()).ToList());
        }
        if (trussRebar.TopDiameter == 8)
        {
          topRebarDiameterType = TrussTopRebarDiameterType.D8;
        }
        if (trussRebar.TopDiameter == 10)
        {
          topRebarDiameterType = TrussTopRebarDiameterType.D10;
        }
        // A first truss whose ends differ by more than 100 mm in Y is treated as running along Y;
        // any other truss keeps the X direction.
        if (Math.Abs(trussRebar.End.Y - trussRebar.Start.Y) > 100)
          trussDirection = RebarDirection.Y;
      }
      // Parameters for the slab's main extrusion. Hook flags are true for any non-zero hook angle,
      // and the Y-side extension lengths read UpHook for bottom and DownHook for top, as written.
      FloorModelingModel floorModelingModel = new FloorModelingModel()
      {
        ForceDirection = forceDirection,
        FloorThickness = shapeModel.OriginModel.PcThick,
        FloorProtectThickness = this.slabInfo.ProtectLayerThick,
        SlabConcreteGrade = PCB.FloorModeling.ConcreteGrade.C30,
        TrussWidthType = trussWidthOption,
        TrussHeight = trussHeight,
        TrussSpacing = trussSpacing,
        TopRebarDiameterType = topRebarDiameterType,
        ThrussDiretion = trussDirection,
        Diameter_X = originModel.RebarDiatemerInX,
        Spacing_X = originModel.RebarSpacingInX,
        FirstSideSpacing_X = originModel.xToEdge,
        SteelBarExtendMode_X = SteelBarExtendModeOptions_X.Both,
        LeftExtendLength = originModel.LeftHook.Length,
        LeftBendHook = originModel.LeftHook.Angle != 0,
        RightExtendLengt = originModel.RightHook.Length,
        RightBendHook = originModel.RightHook.Angle != 0,
        Diameter_Y = originModel.RebarDiatemerInY,
        Spacing_Y = originModel.RebarSpacingInY,
        FirstSideSpacing_Y = originModel.yToEdge,
        SteelBarExtendMode_Y = SteelBarExtendModeOptions_Y.Both,
        BottomExtendLength = originModel.UpHook.Length,
        BottomBendHook = originModel.UpHook.Angle != 0,
        TopExtendLength = originModel.DownHook.Length,
        TopBendHook = originModel.DownHook.Angle != 0
      };
      // The PCSlab record collects everything placed in the family (profile lines, rebars,
      // trusses, openings, boxes) and is stored on the loaded family at the end.
      PCSlab pcSlab = new PCSlab()
      {
        ConcreteGrade = solraLor.XB.DB.ConcreteGrade.C30,
        Thickness = shapeModel.OriginModel.PcThick,
        SeismicRating = SeismicRating.SeismicGrade2,
        ProtectiveLayerThickness = this.slabInfo.ProtectLayerThick,
        Profiles = new List<Line>(),
        LeftRebarExtendLength = floorModelingModel.LeftExtendLength,
        RightRebarExtendLength = floorModelingModel.RightExtendLengt,
        TopRebarExtendLength = floorModelingModel.TopExtendLength,
        BottomRebarExtendLength = floorModelingModel.BottomExtendLength
      };
      List<FamilyInstance> familyInstanceList = new List<FamilyInstance>();
      using (Transaction transaction = new Transaction(document, "创建叠合板族实例"))
      {
        transaction.Start();
        int xlen;
        int ylen;
        // The extrusion is always the shape's bounding rectangle drawn from the local origin;
        // origin receives the shape's minimum corner in millimetres and is used later to place the
        // instance.
        CurveArray slabProfile = this.GetSlabProfile(shapeModel.FloorShape, out origin, out xlen, out ylen);
        Extrusion extrusion = this.CreateExtrusion(document, slabProfile, shapeModel);
        if (extrusion == null)
          return;
        pcSlab.Length = xlen;
        pcSlab.Width = ylen;
        floorModelingModel.FloorLength = xlen;
        floorModelingModel.FloorWidth = ylen;
        // Length and width must be set on floorModelingModel before this call, because the whole
        // model is stored on the extrusion here.
        extrusion.SetData(Resources.PCBMainExtrusion, "MianExtrusion", floorModelingModel);
        List<PlanarFace> faces = PcbFloorUitils.GetFaces(extrusion).ToList();
        PlanarFace lowerFace = faces.GetFace(-XYZ.BasisZ);
        List<Line> bottomLines = lowerFace.GetFaceEdges().Where(a => a is Line).Cast<Line>().ToList();
        foreach (PlanarFace face in faces)
        {
          List<Curve> faceEdges = face.GetFaceEdges();
          List<Line> faceLines = faceEdges.Where(a => a is Line).Cast<Line>().ToList();
          foreach (Line line in faceLines)
          {
            XYZ midPoint = line.CenterPoint();
            // Edges shared by neighbouring faces would be listed twice. A line is added only if no
            // stored line lies within 0.01 feet of its midpoint, so Profiles holds each distinct
            // edge once.
            bool isStored = pcSlab.Profiles.Where(a => a != null && a.Distance(midPoint) < 0.01).Any();
            if (!isStored)
              pcSlab.Profiles.Add(line);
          }
        }
        PlanarFace bottomFace = faces.GetFace(-XYZ.BasisZ);
        PlanarFace topFace = faces.GetFace(XYZ.BasisZ);
        // The three families are loaded from FamilyPath plus RevitVersion, the same folder as the
        // template, by the GetFamily extension.
        Family rebarFamily = document.GetFamily("叠合板底筋钢筋族", FamilyPath + RevitVersion);
        Family trussFamily = document.GetFamily("参数化桁架筋", FamilyPath + RevitVersion);
        Family boxFamily = document.GetFamily("86Box", FamilyPath + RevitVersion);
        // Rebars and trusses are placed before CutChip combines the voids with the main extrusion.
        // bottomFace and bottomLines were taken from the uncut extrusion.
        this.CreateRebars(rebarFamily, shapeModel, pcSlab, this.slabInfo.ProtectLayerThick);
        this.CreateTrussRebars(trussFamily, shapeModel, pcSlab, this.slabInfo.ProtectLayerThick, bottomFace);
        // bottomLines are the rectangle's bottom edges; CutChip uses them to locate the slab's
        // corner vertex.
        this.CutChip(document, pcSlab, bottomLines, extrusion, shapeModel.FloorShape);
        if (shapeModel.ElectricalBoxes.Any())
          familyInstanceList = this.putBox(boxFamily, pcSlab, shapeModel, topFace);
        transaction.Commit();
      }
      FilteredElementCollector levelCollector = new FilteredElementCollector(document);
      List<Level> levels = levelCollector.OfClass(typeof (Level)).Cast<Level>().ToList();
      Level referenceLevel = levels.Where(a => a.Name == "参照标高").FirstOrDefault();
      // Only the reference level named in the template can be assigned; without it, or without
      // boxes, the boxes keep their default level parameter.
      if (referenceLevel != null && familyInstanceList.Any())
      {
        using (Transaction transaction = new Transaction(document, "设置86线盒标高"))
        {
          transaction.Start();
          foreach (Element element in familyInstanceList)
            element.LookupParameter("明细表标高").Set(referenceLevel.Id);
          document.Regenerate();
          transaction.Commit();
        }
      }
      // The family is loaded into the project before the family document is closed without saving.
      // After this point only the project-side Family is used.
      Family family = document.LoadFamily(this.ActiveDocument, new FamilyLoadOptions());
      document.Close(false);
      using (Transaction transaction = new Transaction(this.ActiveDocument, "创建叠合板族实例"))
      {
        transaction.Start();
        Level level = this.ActiveDocument.GetElement(new ElementId(viewModel.SelectedLevelId)) as Level;
        // Only X and Y come from the shape; the height is set afterwards through the offset
        // parameter in CreateNewFamilyInstance.
        XYZ position = new XYZ(origin.X.MmToFeet(), origin.Y.MmToFeet(), 0.0);
        this.CreateNewFamilyInstance(family, shapeModel.OriginModel, level, position);
        // Stored after the instance is created, so the data includes every record added while the
        // family was being built.
        family.SetData(Resources.ExternalGuid, "pcFloorData", pcSlab);
        transaction.Commit();
      }
    }

    /// <summary>
    /// Places one electrical box per listed point on the slab's top face, using a new type whose
    /// thickness parameter matches the slab. Each box is also recorded in pcSlab.ElectricalBoxs
    /// with its element id and snapped position.
    /// </summary>
    private List<FamilyInstance> putBox(
      Family family,
      PCSlab pcSlab,
      FloorShapeModel shapeModel,
      PlanarFace topFace)
    {
      Document document = family.Document;
      List<FamilyInstance> boxes = new List<FamilyInstance>();
      List<FamilySymbol> symbols = family.GetFamilySymbolIds().Select(a => document.GetElement(a)).Cast<FamilySymbol>().ToList();
      FamilySymbol baseSymbol = symbols.First();
      if (baseSymbol == null)
        return boxes;
      // The duplicated type name is fixed, so each slab family receives its own copy inside its
      // own family document.
      FamilySymbol boxSymbol = baseSymbol.Duplicate("楼板86线盒") as FamilySymbol;
      boxSymbol.LookupParameter("楼板厚度").Set(pcSlab.Thickness.MmToFeet());
      if (!boxSymbol.IsActive)
        boxSymbol.Activate();
      foreach (Point2i electricalBox in shapeModel.ElectricalBoxes)
      {
        // Coordinates are snapped to a 20 mm grid before placement, and the snapped values are
        // what gets recorded.
        int x = this.GetModule(electricalBox.X, 20);
        int y = this.GetModule(electricalBox.Y, 20);
        XYZ location = new XYZ(x.MmToFeet(), y.MmToFeet(), 0.0);
        FamilyInstance familyInstance = document.FamilyCreate.NewFamilyInstance(topFace, location, XYZ.Zero, boxSymbol);
        boxes.Add(familyInstance);
        solraLor.XB.DB.ElectricalBox box = new solraLor.XB.DB.ElectricalBox()
        {
          ID = familyInstance.Id.IntegerValue.ToString(),
          Name = "86线盒",
          Left = x,
          Bottom = y,
          Location = new DbXYZ(location.X, location.Y, location.Z)
        };
        pcSlab.ElectricalBoxs.Add(box);
      }
      return boxes;
    }

    /// <summary>
    /// Snaps a value to a multiple of module by converting the quotient with GetInt and multiplying
    /// back; 1240 with module 20 gives 62 * 20 = 1240. A module of zero returns the number
    /// unchanged.
    /// </summary>
    private int GetModule(int number, int module)
    {
      return module == 0 ? number : ((double) number / module).GetInt() * module;
    }

    /// <summary>
    /// Returns the largest distance between consecutive points in the given order. A list with
    /// fewer than two points leaves gaps empty, and Max throws.
    /// </summary>
    private int GetDisFromOrderedPoints(List<Point2i> orderedPts)
    {
      List<int> gaps = new List<int>();
      for (int index = 0; index < orderedPts.Count - 1; ++index)
      {
        Point2i orderedPt = orderedPts[index];
        Point2i nextPt = orderedPts[index + 1];
        int distance = orderedPt.GetDisTo(nextPt).GetInt();
        gaps.Add(distance);
      }
      return gaps.Max();
    }

    /// <summary>
    /// Copies the integer coordinates as-is, with no unit conversion; it is used only for ordering
    /// by dot product, where scale does not matter.
    /// </summary>
    private XYZ TransToXYZ(Point2i pt) => new XYZ(pt.X, pt.Y, 0.0);

    /// <summary>
    /// Places each straight bottom bar as a family instance centred on the bar, with half its
    /// length on each side, at a height set by cover and the diameters of both layers. The force
    /// direction decides which layer lies lowest. It also records each bar in pcSlab.Rebars.
    /// </summary>
    private void CreateRebars(
      Family family,
      FloorShapeModel shapeModel,
      PCSlab pcSlab,
      int ProtectiveLayerThickness)
    {
      Document document = family.Document;
      List<FamilySymbol> symbols = family.GetFamilySymbolIds().Select(a => document.GetElement(a)).Cast<FamilySymbol>().ToList();
      List<Autodesk.Revit.DB.Material> materials = new FilteredElementCollector(document).OfClass(typeof (Autodesk.Revit.DB.Material)).Cast<Autodesk.Revit.DB.Material>().ToList();
      // The material is found by name or created by duplicating the first material in the family
      // document, so repeated calls reuse one material.
      Autodesk.Revit.DB.Material material = materials.Where(a => a.Name == "BottomRebarMaterial").FirstOrDefault();
      if (material == null)
      {
        material = materials.First().Duplicate("BottomRebarMaterial");
        Color color = new Color(127, 223, byte.MaxValue);
        material.Color = color;
        material.SurfacePatternColor = color;
        material.CutPatternColor = color;
      }
      XYZ basisX = XYZ.BasisX;
      XYZ basisY = XYZ.BasisY;
      FamilySymbol symbol = symbols.First();
      if (!symbol.IsActive)
        symbol.Activate();
      // With X as the force direction, X bars lie directly on the cover and Y bars sit above them.
      // With cover 15, X diameter 10 and Y diameter 8: X offset 15 + 5 = 20, Y offset 15 + 10 + 4
      // = 29. Otherwise the Y layer goes to the bottom (15 + 4 = 19) and X bars sit above it (15 +
      // 5 + 8 = 28).
      int offsetSign = -1;
      int xRebarOffset = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX / 2;
      int yRebarOffset = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY / 2;
      if (!shapeModel.OriginModel.IsXOfForceDirection)
      {
        offsetSign = 1;
        xRebarOffset = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX / 2 + shapeModel.OriginModel.RebarDiatemerInY;
        yRebarOffset = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY / 2;
      }
      // Returns only after the symbol has been activated and the material created, so those exist
      // even when there are no bars.
      if (shapeModel.straightRebars.Count == 0)
        return;
      // A hook is added only when the bar reaches more than 150 mm beyond the slab edge, where the
      // slab runs from 0 to pcSlab.Length in X and from 0 to pcSlab.Width in Y.
      int hookTolerance = 150;
      foreach (StraightRebar straightRebar in shapeModel.straightRebars)
      {
        double startX = straightRebar.Start.X.MmToFeet();
        double startY = straightRebar.Start.Y.MmToFeet();
        double endX = straightRebar.End.X.MmToFeet();
        double endY = straightRebar.End.Y.MmToFeet();
        int minX = Math.Min(straightRebar.Start.X, straightRebar.End.X);
        int maxX = Math.Max(straightRebar.Start.X, straightRebar.End.X);
        int minY = Math.Min(straightRebar.Start.Y, straightRebar.End.Y);
        int maxY = Math.Max(straightRebar.Start.Y, straightRebar.End.Y);
        XYZ startPoint = new XYZ(startX, startY, 0.0);
        XYZ endPoint = new XYZ(endX, endY, 0.0);
        // Bars whose direction is within about 8 degrees of X, either way, are X bars, drawn from
        // left to right. Every other bar is handled as a Y bar.
        if (Math.Abs((endPoint - startPoint).Normalize().X) > 0.99)
        {
          // Endpoints are swapped so the bar always runs in +X; the left hook then belongs to the
          // smaller-X end.
          if (endPoint.X < startPoint.X)
          {
            XYZ swapPoint = startPoint;
            startPoint = endPoint;
            endPoint = swapPoint;
          }
          // Keeps the bar's centre at the layer's centre height when its diameter differs from the
          // layer diameter. With offset 20, sign -1, layer diameter 10 and bar diameter 12,
          // elevation is 20 - 1 = 19 (integer division).
          int elevation = xRebarOffset + offsetSign * (straightRebar.Diameter - shapeModel.OriginModel.RebarDiatemerInX) / 2;
          XYZ start = startPoint.Add(XYZ.BasisZ * elevation.MmToFeet());
          XYZ end = endPoint.Add(XYZ.BasisZ * elevation.MmToFeet());
          Line line = Line.CreateBound(start, end);
          double leftLength = line.Length / 2.0;
          double rightLength = line.Length / 2.0;
          XYZ elemCenter = line.GetCurveCenter();
          int leftHook = 0;
          int rightHook = 0;
          int leftHookAngle = 0;
          int rightHookAngle = 0;
          // minX and maxX come from the raw bar endpoints, so the hook test is unaffected by the
          // swap above.
          if (shapeModel.OriginModel.LeftHook.Angle > 0 && minX < -hookTolerance)
          {
            leftHook = 1;
            leftHookAngle = shapeModel.OriginModel.LeftHook.Angle;
          }
          if (shapeModel.OriginModel.RightHook.Angle > 0 && maxX > pcSlab.Length + hookTolerance)
          {
            rightHookAngle = shapeModel.OriginModel.RightHook.Angle;
            rightHook = 1;
          }
          // The instance is placed at the bar's midpoint and oriented by the line direction; the
          // length parameters below stretch it back to both ends.
          FamilyInstance familyInstance = document.FamilyCreate.NewFamilyInstance(elemCenter, symbol, line.Direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
          familyInstance.LookupParameter("钢筋半径").Set((straightRebar.Diameter / 2).MmToFeet());
          familyInstance.LookupParameter("左侧长度").Set(leftLength);
          familyInstance.LookupParameter("右侧长度").Set(rightLength);
          familyInstance.LookupParameter("左侧弯钩").Set(leftHook);
          familyInstance.LookupParameter("右侧弯钩").Set(rightHook);
          familyInstance.LookupParameter("材质").Set(material.Id);
          familyInstance.SetData(Resources.RebarGuid, "RebarData", familyInstance.Id.IntegerValue.ToString());
          solraLor.XB.DB.Hook startHook = new solraLor.XB.DB.Hook()
          {
            Angle = leftHookAngle,
            Length = 40,
            Radius = 16
          };
          solraLor.XB.DB.Hook endHook = new solraLor.XB.DB.Hook()
          {
            Angle = rightHookAngle,
            Length = 40,
            Radius = 16
          };
          solraLor.XB.DB.StraightRebar rebarData = new solraLor.XB.DB.StraightRebar()
          {
            Diameter = straightRebar.Diameter,
            ID = familyInstance.Id.IntegerValue.ToString(),
            Length = line.Length.FeetToMm(2),
            Name = "X方向钢筋",
            RebarType = RebarType.XDirection,
            Center = elemCenter,
            Normal = basisX,
            StartHook = startHook,
            EndHook = endHook
          };
          pcSlab.Rebars.Add(rebarData);
        }
        else
        {
          // Same centring rule as for X bars, with the difference taken the other way round. Y
          // bars are never swapped, so bottom and top hooks depend on minY and maxY, not on
          // drawing direction.
          int elevation = yRebarOffset + offsetSign * (shapeModel.OriginModel.RebarDiatemerInY - straightRebar.Diameter) / 2;
          XYZ start = startPoint.Add(XYZ.BasisZ * elevation.MmToFeet());
          XYZ end = endPoint.Add(XYZ.BasisZ * elevation.MmToFeet());
          Line line = Line.CreateBound(start, end);
          double leftLength = line.Length / 2.0;
          double rightLength = line.Length / 2.0;
          XYZ elemCenter = line.GetCurveCenter();
          int bottomHook = 0;
          int topHook = 0;
          int bottomHookAngle = 0;
          int topHookAngle = 0;
          if (shapeModel.OriginModel.DownHook.Angle > 0 && minY < -hookTolerance)
          {
            bottomHook = 1;
            bottomHookAngle = shapeModel.OriginModel.DownHook.Angle;
          }
          if (shapeModel.OriginModel.UpHook.Angle > 0 && maxY > pcSlab.Width + hookTolerance)
          {
            topHook = 1;
            topHookAngle = shapeModel.OriginModel.UpHook.Angle;
          }
          FamilyInstance familyInstance = document.FamilyCreate.NewFamilyInstance(elemCenter, symbol, line.Direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
          familyInstance.LookupParameter("钢筋半径").Set((straightRebar.Diameter / 2).MmToFeet());
          familyInstance.LookupParameter("左侧长度").Set(leftLength);
          familyInstance.LookupParameter("右侧长度").Set(rightLength);
          familyInstance.LookupParameter("左侧弯钩").Set(bottomHook);
          familyInstance.LookupParameter("右侧弯钩").Set(topHook);
          familyInstance.LookupParameter("材质").Set(material.Id);
          familyInstance.SetData(Resources.RebarGuid, "RebarData", familyInstance.Id.IntegerValue.ToString());
          solraLor.XB.DB.Hook startHook = new solraLor.XB.DB.Hook()
          {
            Angle = bottomHookAngle,
            Length = 40,
            Radius = 16
          };
          solraLor.XB.DB.Hook endHook = new solraLor.XB.DB.Hook()
          {
            Angle = topHookAngle,
            Length = 40,
            Radius = 16
          };
          solraLor.XB.DB.StraightRebar rebarData = new solraLor.XB.DB.StraightRebar()
          {
            Diameter = straightRebar.Diameter,
            ID = familyInstance.Id.IntegerValue.ToString(),
            Length = line.Length.FeetToMm(2),
            Name = "Y方向钢筋",
            RebarType = RebarType.XDirection,
            Center = elemCenter,
            Normal = basisY,
            StartHook = startHook,
            EndHook = endHook
          };
          pcSlab.Rebars.Add(rebarData);
        }
      }
    }

    /// <summary>
    /// Places every truss as a face-based instance on the slab's bottom face along its line, lifted
    /// by one offset computed from the first truss. Bottom and side bar diameters are fixed at 6
    /// mm, and each truss is recorded in pcSlab.TrussRebars.
    /// </summary>
    private void CreateTrussRebars(
      Family family,
      FloorShapeModel shapeModel,
      PCSlab pcSlab,
      int ProtectiveLayerThickness,
      PlanarFace bottomFace)
    {
      Document document = family.Document;
      List<FamilySymbol> symbols = family.GetFamilySymbolIds().Select(a => document.GetElement(a)).Cast<FamilySymbol>().ToList();
      FamilySymbol symbol = symbols.First();
      if (!symbol.IsActive)
        symbol.Activate();
      List<Autodesk.Revit.DB.Material> materials = new FilteredElementCollector(document).OfClass(typeof (Autodesk.Revit.DB.Material)).Cast<Autodesk.Revit.DB.Material>().ToList();
      Autodesk.Revit.DB.Material material = materials.Where(a => a.Name == "TrussRebarMaterial").FirstOrDefault();
      if (material == null)
      {
        material = materials.First().Duplicate("TrussRebarMaterial");
        Color color = new Color(128, 64, 64);
        material.Color = color;
        material.SurfacePatternColor = color;
        material.CutPatternColor = color;
      }
      List<Line> trussLines = new List<Line>();
      if (shapeModel.Trusses.Count == 0)
        return;
      TrussRebar trussRebar = shapeModel.Trusses.First();
      bool isXForceDirection = shapeModel.OriginModel.IsXOfForceDirection;
      // True when the first truss has any X extent, so only a truss exactly parallel to Y counts
      // as running along Y.
      bool trussRebarDir = Math.Abs(trussRebar.End.X - trussRebar.Start.X) > 0;
      bool buildConvinent = trussRebar.IsConvinentToBuild;
      int offset = 0;
      int reduction = 6;
      // Cover 15, X diameter 10, Y diameter 8, X force direction: an X-running truss sits at 15 +
      // (10 - 6) = 19, or at 15 + 10 + 8 = 33 when marked convenient to build; a Y-running truss
      // sits at 15 + 10 = 25. With Y as the force direction the roles of the two diameters swap.
      if (isXForceDirection)
      {
        if (trussRebarDir)
        {
          offset = !buildConvinent ? ProtectiveLayerThickness + (shapeModel.OriginModel.RebarDiatemerInX - reduction) : ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY;
        }
        else
        {
          offset = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX;
        }
      }
      else if (trussRebarDir)
      {
        offset = ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY;
      }
      else
      {
        offset = !buildConvinent ? ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInY - reduction : ProtectiveLayerThickness + shapeModel.OriginModel.RebarDiatemerInX + shapeModel.OriginModel.RebarDiatemerInY;
      }
      foreach (TrussRebar truss in shapeModel.Trusses)
      {
        XYZ start = new XYZ(truss.Start.X.MmToFeet(), truss.Start.Y.MmToFeet(), 0.0);
        XYZ end = new XYZ(truss.End.X.MmToFeet(), truss.End.Y.MmToFeet(), 0.0);
        trussLines.Add(Line.CreateBound(start, end));
      }
      int bottomDiameter = 6;
      int obliqueDiameter = 6;
      foreach (Line line in trussLines)
      {
        // Hosting on bottomFace.Reference ties the truss to the slab's bottom face, so the offset
        // is measured from that face.
        FamilyInstance familyInstance = document.FamilyCreate.NewFamilyInstance(bottomFace.Reference, line, symbol);
        Parameter offsetParameter = familyInstance.LookupParameter("偏移量");
        // The offset parameter is looked up under two names; if neither exists, Set is called on
        // null and throws.
        if (offsetParameter == null)
          offsetParameter = familyInstance.LookupParameter("偏移");
        offsetParameter.Set(offset.MmToFeet());
        familyInstance.LookupParameter("面筋半径").Set((trussRebar.TopDiameter / 2.0).MmToFeet());
        familyInstance.LookupParameter("底筋半径").Set((bottomDiameter / 2.0).MmToFeet());
        familyInstance.LookupParameter("侧筋半径").Set((obliqueDiameter / 2.0).MmToFeet());
        familyInstance.LookupParameter("桁架筋总宽").Set(trussRebar.Width.MmToFeet());
        familyInstance.LookupParameter("桁架筋总高").Set(trussRebar.Heigh.MmToFeet());
        familyInstance.LookupParameter("材质").Set(material.Id);
        familyInstance.SetData(Resources.RebarGuid, "RebarData", familyInstance.Id.IntegerValue.ToString());
        // The recorded direction is snapped to X or Y; a truss more than about 8 degrees off X is
        // recorded as Y.
        XYZ direction = Math.Abs(line.Direction.X) > 0.99 ? XYZ.BasisX : XYZ.BasisY;
        List<solraLor.XB.DB.TrussRebar> trusses = pcSlab.TrussRebars;
        solraLor.XB.DB.TrussRebar trussData = new solraLor.XB.DB.TrussRebar()
        {
          ID = familyInstance.Id.ToString(),
          Name = "桁架筋",
          Length = line.Length.FeetToMm(2),
          Normal = direction,
          Center = line.CenterPoint(),
          BottomDiameter = bottomDiameter,
          TopDiameter = trussRebar.TopDiameter,
          Height = trussRebar.Heigh,
          Width = trussRebar.Width,
          ObliqueDiameter = obliqueDiameter,
          WaveLength = 200,
          Offset = offset
        };
        trusses.Add(trussData);
      }
    }

    /// <summary>
    /// Names the loaded family and its type after the floor's Id, or after a timestamp when the Id
    /// is empty, then places an instance at the position on the level. The instance is raised by
    /// TopLevel minus FloorThick, so the slab's top meets TopLevel.
    /// </summary>
    private void CreateNewFamilyInstance(
      Family family,
      FloorModel floorModel,
      Level selectedLevel,
      XYZ position)
    {
      List<FamilySymbol> symbols = family.GetFamilySymbolIds().Select(a => this.ActiveDocument.GetElement(a)).Cast<FamilySymbol>().ToList();
      FamilySymbol symbol = symbols.First();
      string timeStamp = DateTime.Now.ToString("yyyyMMddhhmmss");
      string id = floorModel.Id;
      try
      {
        if (!string.IsNullOrEmpty(id))
        {
          family.Name = id;
          symbol.Name = id;
        }
        else
        {
          family.Name = timeStamp ?? "";
          symbol.Name = timeStamp ?? "";
        }
      }
      catch
      {
        TaskDialog.Show("楼板助手", "输入的楼板名称已存在，无法命名");
      }
      if (!symbol.IsActive)
        symbol.Activate();
      FamilyInstance familyInstance = this.ActiveDocument.Create.NewFamilyInstance(position, symbol, selectedLevel, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
      Parameter familyParameter = familyInstance.LookupParameter("偏移量");
      if (familyParameter == null)
        familyParameter = familyInstance.LookupParameter("偏移");
      // E.g. TopLevel 3000 and FloorThick 130 give an offset of 2870 mm, converted to feet.
      familyParameter.Set((floorModel.TopLevel - floorModel.FloorThick).MmToFeet());
    }

    /// <summary>
    /// Creates one structural floor per shape on the given level, with the type chosen by thickness
    /// and PC flag, and raises it by the shape's TopLevel. That height offset is applied only if
    /// the parameter exists.
    /// </summary>
    private void CreateFloor(
      Document doc,
      ExportFloorModel floorInfo,
      Level level,
      List<FloorType> floortypes)
    {
      XYZ basisZ = XYZ.BasisZ;
      foreach (FloorShapeModel shapeModel in floorInfo.ShapeModels)
      {
        CurveArray profile = this.GetProfile(shapeModel.FloorShape);
        FloorType floorType = this.GetFloorType(floortypes, shapeModel.OriginModel);
        Floor floor = doc.Create.NewFloor(profile, floorType, level, true, basisZ);
        Parameter familyParameter = floor.LookupParameter("自标高的高度偏移");
        if (familyParameter != null)
          familyParameter.Set(shapeModel.OriginModel.TopLevel.MmToFeet());
      }
    }

    /// <summary>
    /// Finds or creates the floor material by name; a created copy gets its colour set on shading
    /// and both patterns, and shading stops using the render appearance.
    /// </summary>
    private Autodesk.Revit.DB.Material GetMaterial(Document doc)
    {
      string materialName = "FloorMaterial";
      // First throws when the document has no materials to duplicate.
      List<Autodesk.Revit.DB.Material> materials = new FilteredElementCollector(doc).OfClass(typeof (Autodesk.Revit.DB.Material)).Cast<Autodesk.Revit.DB.Material>().ToList();
      Autodesk.Revit.DB.Material material = materials.Where(a => a.Name == materialName).FirstOrDefault();
      if (material == null)
      {
        material = materials.First().Duplicate(materialName);
        Color color = new Color(255, 127, 36);
        material.Color = color;
        material.SurfacePatternColor = color;
        material.CutPatternColor = color;
        material.UseRenderAppearanceForShading = false;
      }
      return material;
    }

    /// <summary>
    /// Returns every floor type in the document plus one new type per distinct (FloorThick, IsPC)
    /// pair whose name is not yet taken. Each new type copies the first floor type, with layer 0
    /// set to the floor material and the thickness.
    /// </summary>
    private List<FloorType> CreateFloorTypes(Document doc, ExportFloorModel floorInfo)
    {
      Autodesk.Revit.DB.Material material = this.GetMaterial(doc);
      List<FloorType> floorTypes = new List<FloorType>();
      FilteredElementCollector elementCollector = new FilteredElementCollector(doc);
      floorTypes = elementCollector.OfClass(typeof (FloorType)).Cast<FloorType>().ToList();
      FloorType baseType = floorTypes.FirstOrDefault();
      if (baseType == null)
      {
        MessageBox.Show("not found floor types", "error");
        return null;
      }
      // Shapes of equal thickness and PC flag map to one type name, so only one type is built per
      // group.
      foreach (var group in floorInfo.ShapeModels.GroupBy(x => new { x.OriginModel.FloorThick, x.OriginModel.IsPC }))
      {
        FloorShapeModel floorShapeModel = group.First();
        string typeName = this.GetTypeName(floorShapeModel.OriginModel);
        // An existing type with the same name is reused as it is; its layers and thickness are not
        // updated.
        if (!floorTypes.Any(x => x.Name.Equals(typeName)))
        {
          if (baseType.Duplicate(typeName) is FloorType fType)
          {
            CompoundStructure structure = fType.GetCompoundStructure();
            IList<CompoundStructureLayer> layers = structure.GetLayers();
            layers[0].MaterialId = material.Id;
            structure.SetLayers(layers);
            // Only layer 0 is resized, so the type's total thickness matches FloorThick only if
            // the copied type has a single layer.
            structure.SetLayerWidth(0, floorShapeModel.OriginModel.FloorThick.MmToFeet());
            fType.SetCompoundStructure(structure);
            floorTypes.Add(fType);
          }
        }
        else
          continue;
      }
      return floorTypes;
    }

    /// <summary>
    /// E.g. FloorThick 120 with IsPC false gives "FloorThick-120-Structural". CreateFloorTypes and
    /// GetFloorType must both use this to find matching types.
    /// </summary>
    private string GetTypeName(FloorModel floor)
    {
      string kind = floor.IsPC ? "PC" : "Structural";
      return $"FloorThick-{floor.FloorThick}-{kind}";
    }

    private Extrusion CreateExtrusion(
      Document familyDoc,
      CurveArray profile,
      FloorShapeModel shapeModel)
    {
      return this.CreateExtrusions(familyDoc, profile, shapeModel.OriginModel.PcThick.MmToFeet());
    }

    /// <summary>
    /// Extrudes a closed profile upward from a horizontal sketch plane through the origin as a
    /// solid, to the given height in feet.
    /// </summary>
    private Extrusion CreateExtrusions(Document familyDoc, CurveArray curveArray, double thickness)
    {
      XYZ basisZ = XYZ.BasisZ;
      SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, basisZ, XYZ.Zero);
      CurveArrArray profile = new CurveArrArray();
      profile.Append(curveArray);
      Extrusion extrusion = familyDoc.FamilyCreate.NewExtrusion(true, profile, sketchPlane, thickness);
      return extrusion;
    }

    /// <summary>
    /// Builds a closed loop from the points in order, with the last point joined back to the first.
    /// Four corners give four lines; the input must not repeat the first point at the end.
    /// </summary>
    private CurveArray GetProfile(List<Point2i> shape)
    {
      CurveArray curveArray = new CurveArray();
      for (int index = 0; index < shape.Count; ++index)
      {
        XYZ start = new XYZ(shape[index].X.MmToFeet(), shape[index].Y.MmToFeet(), 0.0);
        if (index == shape.Count - 1)
        {
          XYZ first = new XYZ(shape[0].X.MmToFeet(), shape[0].Y.MmToFeet(), 0.0);
          curveArray.Append(Line.CreateBound(start, first));
          break;
        }
        XYZ end = new XYZ(shape[index + 1].X.MmToFeet(), shape[index + 1].Y.MmToFeet(), 0.0);
        curveArray.Append(Line.CreateBound(start, end));
      }
      return curveArray;
    }

    /// <summary>
    /// Returns the shape's bounding rectangle as a profile starting at the local origin,
    /// independent of the shape's position. Points (1000,2000), (4000,2000), (4000,3500) and
    /// (1000,3500) give xlen 3000, ylen 1500 and origin (1000,2000).
    /// </summary>
    private CurveArray GetSlabProfile(
      List<Point2i> shape,
      out Point2i origin,
      out int xlen,
      out int ylen)
    {
      CurveArray curveArray = new CurveArray();
      List<int> xValues = shape.Select(t => t.X).OrderBy(t => t).ToList();
      List<int> yValues = shape.Select(t => t.Y).OrderBy(t => t).ToList();
      xlen = xValues.Last() - xValues.First();
      double lengthInFeet = xlen.MmToFeet();
      ylen = yValues.Last() - yValues.First();
      double widthInFeet = ylen.MmToFeet();
      origin = new Point2i(xValues.First(), yValues.First());
      List<Line> lineList = new List<Line>();
      XYZ zero = XYZ.Zero;
      XYZ topLeft = new XYZ(0.0, widthInFeet, 0.0);
      XYZ topRight = new XYZ(lengthInFeet, widthInFeet, 0.0);
      XYZ bottomRight = new XYZ(lengthInFeet, 0.0, 0.0);
      Line line1 = Line.CreateBound(zero, topLeft);
      Line line2 = Line.CreateBound(topLeft, topRight);
      Line line3 = Line.CreateBound(topRight, bottomRight);
      Line line4 = Line.CreateBound(bottomRight, zero);
      lineList.Add(line1);
      lineList.Add(line2);
      lineList.Add(line3);
      lineList.Add(line4);
      foreach (Line curve in lineList)
        curveArray.Append(curve);
      return curveArray;
    }

    /// <summary>
    /// Turns each notched corner found by GetFloorCorners into a void box positioned from the
    /// slab's left and bottom edges, and records each as a rectangle opening. All voids are then
    /// combined with the main extrusion. A 300 x 200 right-top notch on a 3000 x 1500 slab starts
    /// at 2700 from the left and 1300 from the bottom.
    /// </summary>
    private void CutChip(
      Document familyDoc,
      PCSlab pcSlab,
      List<Line> elemLines,
      Extrusion mainExtrusion,
      List<Point2i> shape)
    {
      FloorCornelModel floorCorners = shape.GetFloorCorners();
      List<CutChipData> cutChips = new List<CutChipData>();
      if (floorCorners.LeftUpCorner.IsHaveCorner)
      {
        CornerModel leftUpCorner = floorCorners.LeftUpCorner;
        CutChipData cutChipData = new CutChipData()
        {
          MarkPosition = "LeftTop",
          DistanceToLeft = 0,
          DistanceToBottom = pcSlab.Width - leftUpCorner.Ylength,
          Length = leftUpCorner.Xlength,
          Width = leftUpCorner.Ylength,
          Position = OpeningPosition.LeftTop
        };
        cutChips.Add(cutChipData);
      }
      if (floorCorners.LeftDownCorner.IsHaveCorner)
      {
        CornerModel leftDownCorner = floorCorners.LeftDownCorner;
        CutChipData cutChipData = new CutChipData()
        {
          MarkPosition = "LeftBottom",
          DistanceToLeft = 0,
          DistanceToBottom = 0,
          Length = leftDownCorner.Xlength,
          Width = leftDownCorner.Ylength,
          Position = OpeningPosition.LeftBottom
        };
        cutChips.Add(cutChipData);
      }
      if (floorCorners.RightUpCorner.IsHaveCorner)
      {
        CornerModel rightUpCorner = floorCorners.RightUpCorner;
        CutChipData cutChipData = new CutChipData()
        {
          MarkPosition = "RightTop",
          DistanceToLeft = pcSlab.Length - rightUpCorner.Xlength,
          DistanceToBottom = pcSlab.Width - rightUpCorner.Ylength,
          Length = rightUpCorner.Xlength,
          Width = rightUpCorner.Ylength,
          Position = OpeningPosition.RightTop
        };
        cutChips.Add(cutChipData);
      }
      if (floorCorners.RightDownCorner.IsHaveCorner)
      {
        CornerModel rightDownCorner = floorCorners.RightDownCorner;
        CutChipData cutChipData = new CutChipData()
        {
          MarkPosition = "RightBottom",
          DistanceToLeft = pcSlab.Length - rightDownCorner.Xlength,
          DistanceToBottom = 0,
          Length = rightDownCorner.Xlength,
          Width = rightDownCorner.Ylength,
          Position = OpeningPosition.RightBottom
        };
        cutChips.Add(cutChipData);
      }
      CombinableElementArray elements = new CombinableElementArray();
      foreach (CutChipData cutChipData in cutChips)
      {
        // Corners with zero length or width are skipped, producing neither a void nor an opening
        // record.
        if (cutChipData.Width != 0 && cutChipData.Length != 0)
        {
          Extrusion solid = this.CreateExtrusion(familyDoc, cutChipData, elemLines, pcSlab.Thickness);
          List<Curve> extrusionProfiles = solid.GetExtrusionProfiles();
          cutChipData.NeedCurves = extrusionProfiles;
          List<Line> profileLines = extrusionProfiles.Where(a => a is Line).Cast<Line>().ToList();
          List<XYZ> linePoints = profileLines.GetLinePoints();
          // The recorded location is the average of all profile line end points, which, for a
          // rectangle, is its centre.
          XYZ center = linePoints.Aggregate((a, b) => a + b) / linePoints.Count;
          RectangleOpening rectangleOpening = new RectangleOpening()
          {
            ID = solid.Id.ToString(),
            Left = cutChipData.DistanceToLeft,
            Bottom = cutChipData.DistanceToBottom,
            Length = cutChipData.Length,
            Width = cutChipData.Width,
            Location = new DbXYZ(center.X, center.Y, center.Z),
            Position = cutChipData.Position
          };
          pcSlab.RectangleOpenings.Add(rectangleOpening);
          solid.SetData(Resources.CutChipGuid, "CutChipData", cutChipData.MarkPosition);
          elements.Append(solid);
        }
      }
      // With no voids there is nothing to combine, so the main extrusion is left alone.
      if (elements.Size <= 0)
        return;
      elements.Append(mainExtrusion);
      familyDoc.CombineElements(elements);
    }

    /// <summary>
    /// Draws a rectangular void in the family from the slab's rectangle edges. The first vertex
    /// after sorting with XYZComparer is the reference corner, and the two longest edges meeting
    /// there give the axes, each pointing away from it. The axis along Y is used for width, and the
    /// other for length.
    /// </summary>
    private Extrusion CreateExtrusion(
      Document familyDoc,
      CutChipData cutChipData,
      List<Line> elemLines,
      int thickness)
    {
      List<XYZ> vertexPoints = elemLines.GetRectangleVertexPoints();
      List<Line> edges = vertexPoints.GetPoints2Lines();
      vertexPoints.Sort(new XYZComparer());
      XYZ position = vertexPoints.First();
      // At least two edges must touch the reference vertex within 0.01 feet; otherwise
      // ElementAt(1) throws.
      Line line1 = edges.Where(b => b.Distance(position) < 0.01).OrderByDescending(a => a.ApproximateLength).ElementAt(0);
      Line line2 = edges.Where(b => b.Distance(position) < 0.01).OrderByDescending(a => a.ApproximateLength).ElementAt(1);
      XYZ direction1 = line1.Direction;
      // Edge directions are reversed when the edge ends at the reference vertex, so both axes
      // point into the slab.
      if (line1.GetEndPoint(1).DistanceTo(position) < 0.01)
        direction1 = -direction1;
      XYZ direction2 = line2.Direction;
      if (line2.GetEndPoint(1).DistanceTo(position) < 0.01)
        direction2 = -direction2;
      int distanceToLeft = Convert.ToInt32(cutChipData.DistanceToLeft);
      int distanceToBottom = Convert.ToInt32(cutChipData.DistanceToBottom);
      int length = Convert.ToInt32(cutChipData.Length);
      int width = Convert.ToInt32(cutChipData.Width);
      CurveArrArray profile = new CurveArrArray();
      CurveArray curveArray = new CurveArray();
      XYZ direction = XYZ.BasisZ;
      SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, direction, XYZ.Zero);
      XYZ lengthDirection = direction1;
      XYZ widthDirection = direction2;
      if (direction1.IsAlmostEqualTo(XYZ.BasisY))
      {
        lengthDirection = direction2;
        widthDirection = direction1;
      }
      // With DistanceToLeft 2700, DistanceToBottom 1300, Length 300 and Width 200, the box runs
      // from (2700,1300) to (3000,1500) mm relative to the reference corner.
      XYZ corner1 = position + lengthDirection * distanceToLeft.MmToFeet();
      corner1 = corner1 + widthDirection * distanceToBottom.MmToFeet();
      XYZ corner2 = corner1 + lengthDirection * length.MmToFeet();
      XYZ corner4 = corner1 + widthDirection * width.MmToFeet();
      XYZ corner3 = corner4 + lengthDirection * length.MmToFeet();
      Line line3 = Line.CreateBound(corner1, corner2);
      Line line4 = Line.CreateBound(corner2, corner3);
      Line line5 = Line.CreateBound(corner3, corner4);
      Line line6 = Line.CreateBound(corner4, corner1);
      curveArray.Append(line3);
      curveArray.Append(line4);
      curveArray.Append(line5);
      curveArray.Append(line6);
      profile.Append(curveArray);
      // The false flag makes a void, and its height equals the slab thickness so it cuts all the
      // way through.
      Extrusion extrusion = familyDoc.FamilyCreate.NewExtrusion(false, profile, sketchPlane, thickness.MmToFeet());
      return extrusion;
    }

    /// <summary>
    /// Matches by the same name GetTypeName builds; First throws if CreateFloorTypes produced no
    /// type of that name.
    /// </summary>
    private FloorType GetFloorType(List<FloorType> floortypes, FloorModel floor)
    {
      string typeName = this.GetTypeName(floor);
      return floortypes.First(x => x.Name.Equals(typeName));
    }
  }
}

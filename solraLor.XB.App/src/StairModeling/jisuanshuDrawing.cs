/*
 * Builds a drawing of a precast stair from a stair instance the user picks in Revit and saves it
 * to a file chosen in a save dialog. CanExecute decides whether the ribbon button is active.
 * Invoke does the rest in one pass. It reads the PCStair data stored on the picked instance's
 * family and calls Init to fill a single ModelBase. It then adds orthographic views, hole and
 * rebar details, a material table and a numbered rebar schedule to that model. Views are
 * positioned from the stair's length, height and width. The schedule rows are placed by moving
 * cursor points down in 300-unit steps, and a running HeaderIndex ties each schedule row to the
 * matching leader tag in the front view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Windows;
using WW;
using WW.Cad.Base;
using WW.Cad.Drawing;
using WW.Cad.Drawing.GDI;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using solraLor;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.Drawing;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// Manual mode means Revit opens no transaction for this command, and the code here only reads
    /// the document without creating or changing any element.
    /// </summary>
    [Transaction(TransactionMode.Manual)]

    public class jisuanshuDrawing : Base.BaseCommand
    {

        /// <summary>
        /// The ribbon button is enabled only when the base check passes and the function-control
        /// string names the stair feature; a missing UIApplication tag is treated as enabled so the
        /// check does not block when no context is given.
        /// </summary>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            // The base class is checked first, so when it refuses, the function-control string and
            // the tag are never looked at.
            if (!base.CanExecute(parameter))
                return false;
            // A null or empty control string disables the button. string.Contains(string) is an
            // ordinal, case-sensitive match, so the literal must appear exactly as written.
            if (string.IsNullOrEmpty(this.functionControl) || !this.functionControl.Contains("楼梯"))
                return false;
            // The as-cast gives null both when Tag is missing and when it holds some other type,
            // so in both cases the next line returns true.
            Autodesk.Revit.UI.UIApplication tag = parameter.Tag as Autodesk.Revit.UI.UIApplication;
            // When a UIApplication is present but has no active UI document, the button is
            // disabled, because Invoke needs ActiveUIDocument to pick an element.
            return tag == null || tag.ActiveUIDocument != null;
        }

        /// <summary>
        /// Every view is placed by offsetting from the stair's own dimensions, so changing
        /// StairLength, StairHeight or StairWidth moves whole views; fixed millimetre gaps keep
        /// them from overlapping on the sheet.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            // Declared outside the try block so the value picked inside it is still in scope after
            // the catch, which returns early.
            Reference reference;
            // PickObject throws when the user cancels with Esc; that is reported as Failed rather
            // than as an error dialog.
            try
            {
                // The filter accepts only family instances whose family carries PCStair data under
                // the stair schema, so the GetData call below is expected to return a value for
                // the picked element.
                reference = base.ActiveUIDocument.Selection.PickObject(ObjectType.Element, new solraLor.XB.Utilities.Filters.SelectionFilterByFunc(x => x is FamilyInstance fi && fi.Symbol.Family.GetData<PCStair>(solraLor.XB.App.Properties.Resources.PcStairGuid, "pcStairData") != null, true), "选择预制楼梯实例");
            }
            catch
            {
                // The bare catch turns any exception from the pick into Failed with no message,
                // not only a user cancel.
                return Result.Failed;
            }
            // This guard covers a null reference that PickObject did not turn into an exception.
            if (reference == null)
            {
                // A prompt dialog is shown before giving up, so the user sees why nothing was
                // drawn.
                TaskDialog.Show("Contoso", "选择模型实例");
                return Result.Failed;
            }
            // The cast succeeds for any element the filter accepted, since the filter only passes
            // family instances. Later in this method the instance itself is used only for its
            // Name, which becomes the default file name.
            FamilyInstance element = base.ActiveDocument.GetElement(reference.ElementId) as FamilyInstance;
            // The data is read from the family, not the instance, so two instances of one family
            // give the same drawing wherever they are placed.
            PCStair pcStair = element.Symbol.Family.GetData<PCStair>(solraLor.XB.App.Properties.Resources.PcStairGuid, "pcStairData");

            // A single model collects every entity, layer and block for this run. Each view, table
            // and frame below adds to it, and the model is saved once at the end.
            var model = new solraLor.XB.App.Drawing.ModelBase();
            // Init must run before any view is drawn: the geometry, rebar lists and blocks
            // requested below all come from the populated model.
            pcStair.Init(model);


            // Top edge of both schedules in sheet units; the frame rectangles at the end are also
            // measured from this value.
            var firstRowY = 5000;
            // Because firstX is 0, the offsets built from it, such as -700 and 2400 + 2500, act as
            // fixed sheet positions.
            var firstX = 0;
            // The front view sits below the origin by one stair height, so its top edge lines up
            // near y = 0.
            var frontViewPosition = new Point2D(firstX - 700, -pcStair.StairHeight);
            // The same vertex call is made again for the front-detail view further down, so both
            // outlines have identical shape and differ only in position and layer.
            var frontViewVertices = pcStair.GetFrontViewVertex();
            // Closed makes the polyline join its last vertex back to the first, so the vertex list
            // does not repeat the start point.
            var frontViewFace = new DxfLwPolyline { Closed = true };
            frontViewFace.Layer = model.GetLayer("PC 躯体剖面");
            frontViewFace.Vertices.AddRange(frontViewVertices);

            // The outline goes in before the rebar inserts, and all of them share
            // frontViewPosition, so bar positions from TransformToFront line up with the outline
            // vertices.
            model.AddEntity(frontViewPosition, frontViewFace);
            // Only one bar of each horizontal set is shown in the front view; First() throws if a
            // set is empty, so every stair is expected to carry at least one Rebar1, Rebar2,
            // Rebar4, Rebar6 and ProtectStep bar.
            model.AddEntity(frontViewPosition,
                pcStair.Rebar1s.Select(x =>
                {
                    // The suffix picks the projection of the bar's block. "-Front" is used for
                    // bars drawn lengthwise, and "-Side" for bars seen end-on, as in the Rebar3
                    // and hoop sets below.
                    var blockName1 = x.GetBlockName() + "-Front";
                    var block1 = model.GetBlock(blockName1);
                    // The insert point is the bar centre converted to a float point and then
                    // projected to front coordinates. The rotation comes from the bar normal, so a
                    // bar along a slope is drawn along it.
                    var rebarInsert1 = new DxfInsert(block1, x.Center.GetPoint3DFloat().TransformToFront()) { Layer = model.GetLayer("PC 水平筋（X）"), Rotation = x.Normal.GetRotation() };
                    return rebarInsert1;
                }).First());
            model.AddEntity(frontViewPosition,
                pcStair.Rebar2s.Select(x =>
                {
                    var blockName1 = x.GetBlockName() + "-Front";
                    var block1 = model.GetBlock(blockName1);
                    // Same steps as the Rebar1 insert. Only the layer differs, which separates the
                    // Y-direction horizontal bars from the X-direction ones.
                    var rebarInsert1 = new DxfInsert(block1, x.Center.GetPoint3DFloat().TransformToFront()) { Layer = model.GetLayer("PC 水平筋（Y）"), Rotation = x.Normal.GetRotation() };
                    return rebarInsert1;
                }).First());
            // Longitudinal bars are cut by the front section, so every bar is inserted using its
            // side-view block instead of one representative.
            model.AddEntity(frontViewPosition,
                pcStair.Rebar3s.Select(x =>
                {
                    // Every Rebar3 bar is inserted with its "-Side" block, so a long set yields
                    // one insert per bar in the front view.
                    var blockName1 = x.GetBlockName() + "-Side";
                    var block1 = model.GetBlock(blockName1);
                    var rebarInsert1 = new DxfInsert(block1, x.Center.GetPoint3DFloat().TransformToFront()) { Layer = model.GetLayer("PC 纵向筋"), Rotation = x.Normal.GetRotation() };
                    return rebarInsert1;
                }).ToList());
            model.AddEntity(frontViewPosition,
                pcStair.Rebar4s.Select(x =>
                {
                    var blockName1 = x.GetBlockName() + "-Front";
                    var block1 = model.GetBlock(blockName1);
                    // Rebar4 takes a spare rebar layer. Like Rebar1 and Rebar2, only its first bar
                    // is drawn here.
                    var rebarInsert1 = new DxfInsert(block1, x.Center.GetPoint3DFloat().TransformToFront()) { Layer = model.GetLayer("PC 配筋备用(1)"), Rotation = x.Normal.GetRotation() };
                    return rebarInsert1;
                }).First());

            model.AddEntity(frontViewPosition,
                pcStair.Rebar6s.Select(x =>
                {
                    var blockName1 = x.GetBlockName() + "-Front";
                    var block1 = model.GetBlock(blockName1);
                    // The rotation is negated for this set only, unlike the other inserts, so the
                    // block points the other way in the front view.
                    var rebarInsert1 = new DxfInsert(block1, x.Center.GetPoint3DFloat().TransformToFront()) { Layer = model.GetLayer("PC 拉筋"), Rotation = -x.Normal.GetRotation() };
                    return rebarInsert1;
                }).ToList());

            model.AddEntity(frontViewPosition,
                pcStair.HoopRebars.Select(x =>
                {
                    // Hoops are drawn with their "-Side" block, and ToList keeps every hoop. Both
                    // platform hoop sets appear here even though the schedule below only lists
                    // hoops whose name matches one of two literals.
                    var blockName1 = x.GetBlockName() + "-Side";
                    var block1 = model.GetBlock(blockName1);
                    var rebarInsert1 = new DxfInsert(block1, x.Center.GetPoint3DFloat().TransformToFront()) { Layer = model.GetLayer("PC 配筋备用(3)"), Rotation = x.Normal.GetRotation() };
                    return rebarInsert1;
                }).ToList());
            model.AddEntity(frontViewPosition, pcStair.ProtectStepRebars.Select(x =>
            {
                // Every ProtectStep bar is inserted here through ToList. Later, the schedule and
                // the shape drawing read only the first bar and the bar with the largest X.
                var blockName1 = x.GetBlockName() + "-Front";
                var block1 = model.GetBlock(blockName1);
                var rebarInsert1 = new DxfInsert(block1, x.Center.GetPoint3DFloat().TransformToFront()) { Layer = model.GetLayer("PC 护角筋"), Rotation = x.Normal.GetRotation() };
                return rebarInsert1;
            }).ToList());
            // The title is placed relative to the front view: half a stair length left and 200
            // below. For a 4000 stair that puts it at (-2000, -200) from frontViewPosition.
            var materialListText = PCStairExtensions.Addtext("配筋图", new Point2D(-pcStair.StairLength * 0.5, -200), ModelBase.TitleText, model.GetLayer(XBConfig.PCText), model.TitleStyle);
            // The underline is built from the text's own extents, so it follows the title's
            // length. Width 10 gives it a visible stroke.
            var underlineOfMaterialList = new DxfLwPolyline(materialListText.GetUnderline()) { Layer = model.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
            model.AddEntity(frontViewPosition, materialListText);
            model.AddEntity(frontViewPosition, underlineOfMaterialList);

            //背面视图
            var backViewMaxX = frontViewPosition.X - pcStair.StairLength < -3700 ? frontViewPosition.X - pcStair.StairLength : -3700;
            // Despite its name this value is an X coordinate; the back, top, front-detail and
            // bottom views all share it so they line up in one column.
            var backViewY = (int)backViewMaxX - pcStair.StairHeight - 2000;
            // The back-view face and its dimensions use two origins one stair height apart, so the
            // dimensions sit below the outline.
            var backViewPosition = new Point2D(backViewY, pcStair.StairWidth + 1500 + pcStair.StairHeight);
            // Worked example: frontViewPosition.X is -700. With StairLength 4000, -700 - 4000 =
            // -4700 is below -3700, so backViewMaxX is -4700. With StairHeight 1500, the column X
            // is -4700 - 1500 - 2000 = -8200. With length 3000 the comparison is false and -3700
            // is used instead.
            var backViewPosition1 = new Point2D(backViewY, pcStair.StairWidth + 1500);
            // The back outline comes from its own vertex method, unlike the two front outlines,
            // which share one method.
            var backViewVertices = pcStair.GetBackViewVertex();
            var backViewFace = new DxfLwPolyline { Closed = true };
            backViewFace.Layer = model.GetLayer("PC 躯体轮廓");
            backViewFace.Vertices.AddRange(backViewVertices);

            model.AddEntity(backViewPosition, backViewFace);
            // The dimensions are added at the lower origin, one stair height below the face, and
            // the title follows at the same origin.
            model.AddEntity(backViewPosition1, pcStair.GetBackViewDims(model));
            // The back-view title sits 500 below its origin, farther down than the 200 of the
            // first front title.
            var backViewMaterialListText = PCStairExtensions.Addtext("后视图", new Point2D(-pcStair.StairLength * 0.5, -500), ModelBase.TitleText, model.GetLayer(XBConfig.PCText), model.TitleStyle);
            var underlineOfBackViewMaterialList = new DxfLwPolyline(backViewMaterialListText.GetUnderline()) { Layer = model.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
            model.AddEntity(backViewPosition1, backViewMaterialListText);
            model.AddEntity(backViewPosition1, underlineOfBackViewMaterialList);

            //侧面视图
            var sidePosition = new Point2D(backViewMaxX - 1000, backViewPosition1.Y);
            // The right view X is backViewMaxX - 1000; in the example above that is -5700, against
            // the -8200 view column. Its Y matches the back-view dimension origin, so the two
            // views start on one row.
            model.AddEntity(sidePosition, pcStair.GetRightViewEntities(model));
            model.AddEntity(sidePosition, pcStair.GetRightViewDims(model));
            // This title is offset by half StairHeight rather than half StairLength, as the
            // left-view title further down is too.
            var rightViewMaterialListText = PCStairExtensions.Addtext("右视图", new Point2D(-pcStair.StairHeight * 0.5, -500), ModelBase.TitleText, model.GetLayer(XBConfig.PCText), model.TitleStyle);
            var underlineOfRightViewMaterialList = new DxfLwPolyline(rightViewMaterialListText.GetUnderline()) { Layer = model.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
            model.AddEntity(sidePosition, rightViewMaterialListText);
            model.AddEntity(sidePosition, underlineOfRightViewMaterialList);

            //顶视图
            var topPosition = new Point2D(backViewY, 0);
            // The top view starts at y = 0 in the shared column, and its dimensions use the same
            // origin as its entities.
            model.AddEntity(topPosition, pcStair.GetTopViewEntities(model));
            model.AddEntity(topPosition, pcStair.GetTopViewDims(model));
            var topViewMaterialListText = PCStairExtensions.Addtext("俯视图", new Point2D(-pcStair.StairLength * 0.5, -1000), ModelBase.TitleText, model.GetLayer(XBConfig.PCText), model.TitleStyle);
            var underlineOfTopViewMaterialList = new DxfLwPolyline(topViewMaterialListText.GetUnderline()) { Layer = model.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
            model.AddEntity(topPosition, topViewMaterialListText);
            model.AddEntity(topPosition, underlineOfTopViewMaterialList);

            //楼梯转角角 侧视图
            var stairAnglePosition = topPosition + new Vector2D(-pcStair.StairLength - 1500, pcStair.StairWidth + 1000);
            // GetStepDetails receives the absolute position and its entities go straight into
            // model.Model.Entities without a base point. This means the entities must already
            // carry sheet coordinates.
            foreach (var x in pcStair.GetStepDetails(model, stairAnglePosition))
            {
                model.Model.Entities.Add(x);
            }
            //防滑槽
            if (pcStair.AntislipGroove != solraLor.XB.App.PCB.StairModeling.AntislipGrooveOptions.None)
            {
                // The circle centre is absolute. With top X -8200, length 4000 and
                // PlatformFloorLength 600, X is -8200 - 4000 + 600 - 60 = -11660. With width 1200,
                // Y is 840.
                var centerOfRound = new Point2D(
                    topPosition.X - pcStair.StairLength + pcStair.PlatformFloorLength - 60,
                    pcStair.StairWidth * 0.7);
                // The circle is added with Point2D.Zero as base, since its centre already holds
                // sheet coordinates.
                model.AddEntity(Point2D.Zero, new DxfCircle(centerOfRound, 150) { Layer = model.GetLayer(XBConfig.PCDim) });
                // The spline leads from the step detail to the circle. The first two control
                // points run right from stairAnglePosition. The last two drop vertically onto the
                // circle, and the final one is its top point, because the radius is 150.
                var aniti = new DxfSpline();
                // The degree has to be set before the knot values are created, since the knot call
                // reads it.
                aniti.Degree = 3;
                aniti.ControlPoints.Add(new WW.Math.Point3D(stairAnglePosition.X + 500, stairAnglePosition.Y, 0));
                aniti.ControlPoints.Add(new WW.Math.Point3D(stairAnglePosition.X + 1200, stairAnglePosition.Y, 0));
                aniti.ControlPoints.Add(new WW.Math.Point3D(centerOfRound.X, centerOfRound.Y + 700, 0));
                aniti.ControlPoints.Add(new WW.Math.Point3D(centerOfRound.X, centerOfRound.Y + 150, 0));
                // A cubic spline with four control points needs default knots matching its degree
                // and point count, otherwise the curve is not valid.
                aniti.Knots.AddRange(BSplineD.CreateDefaultKnotValues(aniti.Degree, aniti.ControlPoints.Count, aniti.Closed));
                // The spline shares the dimension layer with the circle.
                aniti.Layer = model.GetLayer(XBConfig.PCDim);
                // Like the step-detail entities, the spline is added directly because its control
                // points are already absolute.
                model.Model.Entities.Add(aniti);
            }

            // The left view sits 1200 left of the top-view origin past one stair length, level
            // with the top view.
            var stairAngleLetfPosition = topPosition + new Vector2D(-pcStair.StairLength - 1200, 0);
            model.AddEntity(stairAngleLetfPosition, pcStair.GetLeftViewEntities(model));
            model.AddEntity(stairAngleLetfPosition, pcStair.GetLeftViewDims(model));
            // This title sits 800 below the left view and is centred on half the stair height.
            var stairAngleLeftViewMaterialListText = PCStairExtensions.Addtext("左视图", new Point2D(-pcStair.StairHeight * 0.5, -800), ModelBase.TitleText, model.GetLayer(XBConfig.PCText), model.TitleStyle);
            var underlineOfStairAngleLeftViewMaterialList = new DxfLwPolyline(stairAngleLeftViewMaterialListText.GetUnderline()) { Layer = model.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
            model.AddEntity(stairAngleLetfPosition, stairAngleLeftViewMaterialListText);
            model.AddEntity(stairAngleLetfPosition, underlineOfStairAngleLeftViewMaterialList);
            //pc堵头前视图
            var pcDaitouFrontVertex = pcStair.GetFrontViewVertex();
            // The front detail sits in the shared column, 1700 plus one stair height below y = 0.
            // With height 1500 that is y = -3200.
            var pcDaitouFrontPosition = new Point2D(backViewY, -1700 - pcStair.StairHeight);
            var pcDaitouFrontFace = new DxfLwPolyline { Closed = true };
            pcDaitouFrontFace.Layer = model.GetLayer("PC 躯体轮廓");
            pcDaitouFrontFace.Vertices.AddRange(pcDaitouFrontVertex);

            model.AddEntity(pcDaitouFrontPosition, pcDaitouFrontFace);
            // The front-view dimensions are drawn only for this detail, not for the first front
            // view, which carries the rebar instead.
            model.AddEntity(pcDaitouFrontPosition, pcStair.GetFrontViewDims(model));
            var pcDaitouMaterialListText = PCStairExtensions.Addtext("前视图", new Point2D(-pcStair.StairLength * 0.5, -500), ModelBase.TitleText, model.GetLayer(XBConfig.PCText), model.TitleStyle);
            var underlineOfPcDaitouMaterialList = new DxfLwPolyline(pcDaitouMaterialListText.GetUnderline()) { Layer = model.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
            model.AddEntity(pcDaitouFrontPosition, pcDaitouMaterialListText);
            model.AddEntity(pcDaitouFrontPosition, underlineOfPcDaitouMaterialList);

            //pc堵头底视图
            var pcDaitouBottomPosition = new Point2D(backViewY, pcDaitouFrontPosition.Y - 1400 - pcStair.StairWidth);
            // The bottom view is 1400 plus one stair width below the front detail. With -3200 and
            // width 1200 that gives y = -5800.
            model.AddEntity(pcDaitouBottomPosition, pcStair.GetBottomViewEntities(model));
            model.AddEntity(pcDaitouBottomPosition, pcStair.GetBottomViewDims(model));
            var pcDaitouBottomMaterialListText = PCStairExtensions.Addtext("仰视图", new Point2D(-pcStair.StairLength * 0.5, -500), ModelBase.TitleText, model.GetLayer(XBConfig.PCText), model.TitleStyle);
            var underlineOfPcDaitouBottomMaterialList = new DxfLwPolyline(pcDaitouBottomMaterialListText.GetUnderline()) { Layer = model.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
            model.AddEntity(pcDaitouBottomPosition, pcDaitouBottomMaterialListText);
            model.AddEntity(pcDaitouBottomPosition, underlineOfPcDaitouBottomMaterialList);

            //防剪槽

            model.AddEntity(topPosition,
                 pcStair.TrapezoidAntiSlides
                    .Where(groove => groove.HostfaceNormal.Z > 0.99)
                    .Select(x =>
                    {
                        // Only grooves on faces pointing up, with normal Z above 0.99, appear in
                        // the top view. Location is used without a projection because the top view
                        // uses plan X and Y.
                        var blockName1 = x.GetBlockName() + "-Front";
                        var block1 = model.GetBlock(blockName1);
                        // Because no transform is applied, the groove lines up with the top-view
                        // entities only if those also use untransformed plan coordinates.
                        var diHuaCao = new DxfInsert(block1, x.Location.GetPoint3DFloat())
                        {
                            Layer = model.GetLayer("PC 小口"),
                            Rotation = x.Normal.GetRotation()
                        };
                        return diHuaCao;
                    }).ToList());


            // Arc anti-slides follow the same rule as the trapezoid ones: upward faces only, a
            // "-Front" block, and the small-opening layer.
            model.AddEntity(topPosition,
                 pcStair.ArcAntiSlides
                    .Where(groove => groove.HostfaceNormal.Z > 0.99)
                    .Select(x =>
                    {
                        var blockName1 = x.GetBlockName() + "-Front";
                        var block1 = model.GetBlock(blockName1);
                        var diHuaCao = new DxfInsert(block1, x.Location.GetPoint3DFloat())
                        {
                            Layer = model.GetLayer("PC 小口"),
                            Rotation = x.Normal.GetRotation()
                        };
                        return diHuaCao;
                    }).ToList());

            // Right-hand holes on upward faces are drawn in four places: top, bottom, front detail
            // and back view. Each uses its own projection and block suffix.
            model.AddEntity(topPosition,
               pcStair.RightCircleHoles
                  .Where(hole => hole.HostfaceNormal.Z > 0.99)
                  .Select(x =>
                  {
                      var blockName1 = x.GetBlockName() + "-Top";
                      var block1 = model.GetBlock(blockName1);
                      // No rotation is set, so the "-Top" hole block keeps its own orientation.
                      var doubleHole = new DxfInsert(block1, x.Location.GetPoint3DFloat()) { Layer = model.GetLayer("PC 躯体轮廓") };
                      return doubleHole;
                  }).ToList());

            // The same upward-face filter is used for the bottom view, so the holes shown there
            // match the ones in the top view.
            model.AddEntity(pcDaitouBottomPosition,
                pcStair.RightCircleHoles
                   .Where(hole => hole.HostfaceNormal.Z > 0.99)
                   .Select(x =>
                   {
                       var blockName1 = x.GetBlockName() + "-Top";
                       var block1 = model.GetBlock(blockName1);
                       // The bottom view mirrors the stair, so each point is shifted by one stair
                       // width along Y to stay inside the outline.
                       var doubleHole = new DxfInsert(block1, x.Location.GetPoint3DFloat().TransformToBottom() + Vector3D.YAxis * pcStair.StairWidth) { Layer = model.GetLayer("PC 躯体轮廓") };
                       return doubleHole;
                   }).ToList());

            // In the front detail the holes use the "-Front" block on the section layer, projected
            // with TransformToFront like the rebars.
            model.AddEntity(pcDaitouFrontPosition,
             pcStair.RightCircleHoles
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    var blockName1 = x.GetBlockName() + "-Front";
                    var block1 = model.GetBlock(blockName1);
                    // The insert sits on the section layer, while the front-detail outline uses
                    // the outline layer.
                    var doubleHole = new DxfInsert(block1, x.Location.GetPoint3DFloat().TransformToFront()) { Layer = model.GetLayer("PC 躯体剖面") };
                    return doubleHole;
                }).ToList());

            // The back-view holes use the upper origin, the same one as the back-view outline, not
            // the lower one used for the dimensions.
            model.AddEntity(backViewPosition,
              pcStair.RightCircleHoles
                 .Where(hole => hole.HostfaceNormal.Z > 0.99)
                 .Select(x =>
                 {
                     var blockName1 = x.GetBlockName() + "-Front";
                     var block1 = model.GetBlock(blockName1);
                     // In the back view the hole block is turned 180 degrees because the view
                     // looks at the stair from the opposite side.
                     var doubleHole = new DxfInsert(block1, x.Location.GetPoint3DFloat().TransformToBack()) { Layer = model.GetLayer("PC 躯体剖面"), Rotation = Math.PI };
                     return doubleHole;
                 }).ToList());

            // The right-hole detail sits at (4900, 0), to the right of the views.
            var rightCircleDetailPosition = new Point2D(firstX + 2400 + 2500, 0);
            // The detail uses the first right-hand hole only, so RightCircleHoles must not be
            // empty; the matching hole rebars are picked as those whose centre lies right of the
            // stair mid-length.
            model.AddEntity(rightCircleDetailPosition, pcStair.RightCircleHoles.First().DrawDetails(model, pcStair));
            // The stair centre test compares in feet, because Center is a Revit coordinate while
            // StairLength is in millimetres.
            model.AddEntity(rightCircleDetailPosition, pcStair.ProtectHoleRebars.Select(x => x).Where(x => x.Center.X > -pcStair.StairLength.MmToFeet() * 0.5).First().DrawTopDetails(model, pcStair));

            // The same filter is run again into a list, so the bar drawn as the top detail above
            // also receives a front detail in the loop below.
            var ProtectHoleRebars1 = pcStair.ProtectHoleRebars.Select(x => x).Where(x => x.Center.X > -pcStair.StairLength.MmToFeet() * 0.5).ToList();
            foreach (var item in ProtectHoleRebars1)
            {
                // Each bar on the right half gets its own front detail at the same origin, so
                // their positions come from the bars themselves.
                model.AddEntity(rightCircleDetailPosition, item.DrawFrontDetails(model, pcStair));
            }

            // The left holes repeat the right-hole steps for all four views, with the same
            // filters, blocks and layers.
            model.AddEntity(topPosition,
              pcStair.LeftCircleHoles
                 .Where(hole => hole.HostfaceNormal.Z > 0.99)
                 .Select(x =>
                 {
                     var blockName1 = x.GetBlockName() + "-Top";
                     var block1 = model.GetBlock(blockName1);
                     var doubleHole = new DxfInsert(block1, x.Location.GetPoint3DFloat()) { Layer = model.GetLayer("PC 躯体轮廓") };
                     return doubleHole;
                 }).ToList());

            model.AddEntity(pcDaitouBottomPosition,
             pcStair.LeftCircleHoles
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    var blockName1 = x.GetBlockName() + "-Top";
                    var block1 = model.GetBlock(blockName1);
                    var doubleHole = new DxfInsert(block1, x.Location.GetPoint3DFloat().TransformToBottom() + Vector3D.YAxis * pcStair.StairWidth) { Layer = model.GetLayer("PC 躯体轮廓") };
                    return doubleHole;
                }).ToList());


            model.AddEntity(pcDaitouFrontPosition,
           pcStair.LeftCircleHoles
              .Where(hole => hole.HostfaceNormal.Z > 0.99)
              .Select(x =>
              {
                  var blockName1 = x.GetBlockName() + "-Front";
                  var block1 = model.GetBlock(blockName1);
                  var doubleHole = new DxfInsert(block1, x.Location.GetPoint3DFloat().TransformToFront()) { Layer = model.GetLayer("PC 躯体剖面") };
                  return doubleHole;
              }).ToList());

            model.AddEntity(backViewPosition,
              pcStair.LeftCircleHoles
                 .Where(hole => hole.HostfaceNormal.Z > 0.99)
                 .Select(x =>
                 {
                     var blockName1 = x.GetBlockName() + "-Front";
                     var block1 = model.GetBlock(blockName1);
                     var doubleHole = new DxfInsert(block1, x.Location.GetPoint3DFloat().TransformToBack()) { Layer = model.GetLayer("PC 躯体剖面"), Rotation = Math.PI };
                     return doubleHole;
                 }).ToList());

            // The left-hole detail sits 5000 below and 840 left of the right-hole detail.
            var leftCircleDetailPosition = rightCircleDetailPosition + Vector2D.YAxis * -5000 + Vector2D.XAxis * -540 - Vector2D.XAxis * 300;
            // First() throws when LeftCircleHoles is empty, so a stair without left holes stops
            // the command here.
            model.AddEntity(leftCircleDetailPosition, pcStair.LeftCircleHoles.First().DrawDetails(model, pcStair));
            // Bars left of mid-length belong to the left hole; a bar exactly at mid-length falls
            // in neither set.
            model.AddEntity(leftCircleDetailPosition, pcStair.ProtectHoleRebars.Select(x => x).Where(x => x.Center.X < -pcStair.StairLength.MmToFeet() * 0.5).First().DrawTopDetails(model, pcStair));
            // A bar whose centre X equals exactly minus half the length, in feet, is in neither
            // this list nor the right-hand one.
            var ProtectHoleRebars2 = pcStair.ProtectHoleRebars.Select(x => x).Where(x => x.Center.X < -pcStair.StairLength.MmToFeet() * 0.5).ToList();
            foreach (var item in ProtectHoleRebars2)
            {
                // As on the right side, each left bar gets its own front detail at one shared
                // origin.
                model.AddEntity(leftCircleDetailPosition, item.DrawFrontDetails(model, pcStair));
            }


            //s31凹口
            model.AddEntity(topPosition,
              pcStair.S31s
                 .Where(hole => hole.HostfaceNormal.Z > 0.99)
                 .Select(x =>
                 {
                     // S31 items on upward faces use the fixed block "s31凹" in the top view, not a
                     // name built from the item.
                     var doubleHole = new DxfInsert(model.GetBlock("s31凹"), x.Location.GetPoint3DFloat())
                     { Layer = model.GetLayer("PC 预埋螺母-S") };
                     return doubleHole;
                 }).ToList());

            model.AddEntity(frontViewPosition,
                       pcStair.S31s
                          .Where(hole => hole.HostfaceNormal.Z > 0.99)
                          .Select(x =>
                          {
                              // In the first front view the same items use a different fixed
                              // block, "InsFrBlock", placed at the front projection.
                              var doubleHole = new DxfInsert(model.GetBlock("InsFrBlock"), x.Location.GetPoint3DFloat().TransformToFront())
                              { Layer = model.GetLayer("PC 预埋螺母-S") };
                              return doubleHole;
                          }).ToList());


            // Side-face inserts are split by face normal: faces toward -Y go to the front view and
            // faces toward +Y go to the back view.
            model.AddEntity(pcDaitouFrontPosition,
                       pcStair.S31s
                          .Where(hole => hole.HostfaceNormal.Y < -0.99)
                          .Select(x =>
                          {
                              // Items on faces pointing toward -Y appear only in the front detail,
                              // not the first front view.
                              var doubleHole = new DxfInsert(model.GetBlock("s31凹"), x.Location.GetPoint3DFloat().TransformToFront())
                              { Layer = model.GetLayer("PC 预埋螺母-S") };
                              return doubleHole;
                          }).ToList());

            model.AddEntity(backViewPosition,
                       pcStair.S31s
                          .Where(hole => hole.HostfaceNormal.Y > 0.99)
                          .Select(x =>
                          {
                              // Back-view items are put on the outline layer, unlike the other S31
                              // inserts, which use the nut layer.
                              var doubleHole = new DxfInsert(model.GetBlock("s31凹"), x.Location.GetPoint3DFloat().TransformToBack())
                              { Layer = model.GetLayer("PC 躯体轮廓") };
                              return doubleHole;
                          }).ToList());


            // Flow grooves are on the underside, so only faces with normal Z below -0.99 are drawn
            // in the bottom and left views.
            model.AddEntity(pcDaitouBottomPosition,
                 pcStair.FlowGrooves
                 .Where(groove => groove.HostfaceNormal.Z < -0.99)
                 .Select(x =>
                 {
                     // The "-Bottom" block is used here, and as with the holes the point is
                     // shifted by one stair width after TransformToBottom.
                     var blockName1 = x.GetBlockName() + "-Bottom";
                     var block1 = model.GetBlock(blockName1);
                     var diHuaCao = new DxfInsert(block1, x.Location.GetPoint3DFloat().TransformToBottom() + Vector3D.YAxis * pcStair.StairWidth)
                     {
                         Layer = model.GetLayer("PC 小口"),
                         Rotation = x.Normal.GetRotation()
                     };

                     return diHuaCao;
                 }).ToList());

            model.AddEntity(stairAngleLetfPosition,
                 pcStair.FlowGrooves
                 .Where(groove => groove.HostfaceNormal.Z < -0.99)
                 .Select(x =>
                 {
                     // The left view uses a separate "-Left" block and projection, with the same
                     // downward-face filter as the bottom view.
                     var blockName1 = x.GetBlockName() + "-Left";
                     var block1 = model.GetBlock(blockName1);
                     // The left view is shifted back by one stair height so the grooves line up
                     // with the left-view outline.
                     var diHuaCao = new DxfInsert(block1, x.Location.GetPoint3DFloat().TransformToLeft() - Vector3D.XAxis * pcStair.StairHeight)
                     {
                         Layer = model.GetLayer("PC 小口"),
                         Rotation = x.Normal.GetRotation()
                     };
                     return diHuaCao;
                 }).ToList());


            //模板量表  
            var deltaSchedulePoint = new Vector2D(0, -300);
            // The material table header block sits at the top; data rows start 520 below it and
            // each row is 300 high.
            var schedulePoint = new Point2D(0, firstRowY);
            // The material header block goes at (0, 5000). The cursor then moves down 520 to the
            // first data row.
            model.AddEntity(schedulePoint, new DxfInsert(model.GetBlock(XBConfig.PCMaterialList)) { Layer = model.GetLayer(XBConfig.PCText) });
            schedulePoint -= new Vector2D(0, 520);

            //s31凹
            if (pcStair.S31s.Count > 0)
            {
                // Column positions inside a 300-high row: name at -3250, shape block at -2100,
                // count at -1750, specification left-aligned from -1450. All are centred 150 down.
                model.AddEntity(schedulePoint, new DxfText() { Text = "S31凹", Style = model.DimTextStyle, Layer = model.GetLayer(XBConfig.PCText), HorizontalAlignment = TextHorizontalAlignment.Center, VerticalAlignment = TextVerticalAlignment.Middle, Height = 90, WidthFactor = 0.7, AlignmentPoint2 = new Point3D(-3250, -150, 0) });
                // The insert point already includes schedulePoint, so it is added with
                // Point2D.Zero as base.
                model.AddEntity(Point2D.Zero, new DxfInsert(model.GetBlock("s31凹"), (Point3D)(schedulePoint + new Vector2D(-2100, -150))) { Layer = model.GetLayer(XBConfig.PCText) });
                model.AddEntity(schedulePoint, new DxfText() { Text = $"{pcStair.S31s.Count}", Style = model.DimTextStyle, Layer = model.GetLayer(XBConfig.PCText), HorizontalAlignment = TextHorizontalAlignment.Center, VerticalAlignment = TextVerticalAlignment.Middle, Height = 90, WidthFactor = 0.7, AlignmentPoint2 = new Point3D(-1750, -150, 0) });
                // The trailing statement on this line moves the cursor down one row only when the
                // nut row was written. The row count below is based on that movement.
                model.AddEntity(schedulePoint, new DxfText() { Text ="M20(O) L=150", Style = model.DimTextStyle, Layer = model.GetLayer(XBConfig.PCText), HorizontalAlignment = TextHorizontalAlignment.Left, VerticalAlignment = TextVerticalAlignment.Middle, Height = 90, WidthFactor = 0.7, AlignmentPoint2 = new Point3D(-1450, -150, 0) });                schedulePoint += deltaSchedulePoint;
            }

            // A second cursor stays at the first data row, so the distance moved by schedulePoint
            // can be measured.
            var schedulePoint1 = new Point2D(0, firstRowY);
            schedulePoint1 -= new Vector2D(0, 520);
            // Row count comes from how far schedulePoint moved: one row of 300 per nut line, so 0
            // or 1 rows here.
            int rCount = (int)(schedulePoint1.Y - schedulePoint.Y) / 300;
            // One horizontal rule is drawn under each written row, spanning from -3650 to 0.
            for (int i = 0; i < rCount; i++)
            {
                // Row i's rule lies (i+1)*300 below the first data row, so the first rule is at
                // -300.
                double y = -((i + 1) * 300);
                model.AddEntity(schedulePoint1, new DxfLine(new Point2D(-3650, y), new Point2D(0, y)) { Layer = model.GetLayer(XBConfig.PCText) });
            }
            // Vertical column lines run upward from the table's lower edge by the row count times
            // 300.
            model.AddEntity(Point2D.Zero, new DxfLine(schedulePoint + new Vector2D(-1500, 0), schedulePoint + new Vector2D(-1500, rCount * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            // Column lines run from the cursor's current bottom up by rCount*300. With no nut row
            // they have zero length.
            model.AddEntity(Point2D.Zero, new DxfLine(schedulePoint + new Vector2D(-1900, 0), schedulePoint + new Vector2D(-1900, rCount * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            model.AddEntity(Point2D.Zero, new DxfLine(schedulePoint + new Vector2D(-2300, 0), schedulePoint + new Vector2D(-2300, rCount * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            model.AddEntity(Point2D.Zero, new DxfLine(schedulePoint + new Vector2D(-2850, 0), schedulePoint + new Vector2D(-2850, rCount * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            model.AddEntity(Point2D.Zero, new DxfLine(schedulePoint + new Vector2D(-3650, 0), schedulePoint + new Vector2D(-3650, rCount * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            // The line at X 0 closes the table's right edge, and -3650 closes its left edge.
            model.AddEntity(Point2D.Zero, new DxfLine(schedulePoint + new Vector2D(0, 0), schedulePoint + new Vector2D(0, rCount * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            // The rebar schedule header is placed right under the material table, so its position
            // depends on how many material rows were written.
            model.AddEntity(schedulePoint, new DxfInsert(model.GetBlock(XBConfig.PCRebarSchedule)) { Layer = model.GetLayer(XBConfig.PCText) });

            // Rebar shape drawings are stacked below the front view, 700 apart per drawn bar type.
            var rebarPosition = frontViewPosition + Vector2D.YAxis * (-pcStair.StairHeight);
            // sum collects the rounded row weights and is printed in the total row.
            var sum = 0.0;
            // Each rebar row i is drawn at -i*300 + 150 below this point, the centre of the i-th
            // 300-high row.
            var rebarSchedulePoint = schedulePoint - new Vector2D(0, 520);
            // HeaderIndex numbers schedule rows and the matching leader tags; SUMIndex counts bars
            // and sum adds weights for the total row.
            int HeaderIndex = 1;
            int SUMIndex = 0;
            // The number tag for row 1 sits at Y -150, the middle of the first 300 row. Row n is
            // at -n*300 + 150, so row 3 is at -750.
            model.AddEntity(Point2D.Zero, new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), (Point3D)(rebarSchedulePoint + new Vector2D(-3300, -HeaderIndex * 300 + 150))) { Layer = model.GetLayer(XBConfig.PCText) });
            // The grade symbol and diameter come from the first bar, so every bar in the set is
            // assumed to share the first bar's diameter.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar1s.First().Diameter}", new Point2D(-2900, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            // This row shows a red text in the shape column instead of a shape block, as do the
            // Rebar2, Rebar4 and protect-step rows.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext("见下图", new Point2D(-1950, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle, EntityColors.Red));
            // Count uses the whole set, while unit weight and row weight come from the first bar.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.Rebar1s.Count()}", new Point2D(-1000, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            // The unit weight is rounded separately. For example, 1.234 kg with 10 bars prints
            // 1.23 and a row weight of 12.34.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.Rebar1s.First().GetQuality().Round(2)}", new Point2D(-600, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            // Row weight is the weight of one bar times the count, rounded to 2 places; the same
            // rounded value is added to sum, so the total matches the column.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{(pcStair.Rebar1s.First().GetQuality() * pcStair.Rebar1s.Count()).Round(2)}", new Point2D(-200, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            // The shape dimensions receive HeaderIndex, so the drawing and the schedule row get
            // the same number.
            model.AddEntity(rebarPosition, pcStair.Rebar1s.First().GetRebarDims(model, HeaderIndex));
            // The block is inserted at Point3D.Zero, so the shape drawing sits at rebarPosition
            // itself, one stair height below the front view.
            model.AddEntity(rebarPosition,
                    pcStair.Rebar1s.Select(x =>
                    {
                        var blockName1 = x.GetBlockName() + "-Front";
                        var block1 = model.GetBlock(blockName1);
                        var rebarInsert1 = new DxfInsert(block1, Point3D.Zero) { Layer = model.GetLayer("PC 水平筋（X）"), Rotation = x.Normal.GetRotation() };
                        return rebarInsert1;
                    }).First());

            // Each leader uses HeaderStyle from the model and is placed in the first front view,
            // next to the bar it tags.
            var leader1 = new DxfLeader(model.HeaderStyle) { Layer = model.GetLayer(XBConfig.PCText) };
            // The bar centre is projected to the front view so that the leader start shares
            // coordinates with the inserts drawn there.
            var start = pcStair.Rebar1s.First().Center.GetPoint3DFloat().TransformToFront();
            // The leader starts 30 percent along the sloped leg from the straight start leg so it
            // lands on the bar, not on a bend.
            var leaderStart = start + new Vector3D(-pcStair.Rebar1s.First().StartStraightLength - pcStair.Rebar1s.First().SlopeHorizontalLength * 0.3, pcStair.Rebar1s.First().SlopeVerticalLength * 0.3, 0);
            // Every leader ends 275 left and 344 down (or right and up) from its start, with a
            // knee at 200, giving the same slant for all tags.
            var end = (Point3D)new Point2D(leaderStart.X - 275, leaderStart.Y - 344);
            // The leader has three vertices: the start, a knee 200 left and 344 down, and an end
            // 75 farther left. For a start at (1000, 500) these are (800, 156) and (725, 156).
            leader1.Origin = leaderStart;
            leader1.Vertices.Add(leader1.Origin);
            leader1.Vertices.Add((Point3D)new Point2D(leaderStart.X - 200, leaderStart.Y - 344));
            leader1.Vertices.Add(end);
            // ArrowSize is overridden per leader, so all tags use ModelBase.HeaderArrowSize
            // instead of the style's value.
            leader1.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            model.AddEntity(frontViewPosition, leader1);
            // The number tag sits 50 left of the leader end. This matches the -50 used in the
            // label below.
            var text1 = new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), new Point3D(end.X - 50, end.Y, 0)) { Layer = model.GetLayer(XBConfig.PCText) };
            model.AddEntity(frontViewPosition, text1);
            // The label is the grade, diameter and spacing, set 100 below the tag.
            model.AddEntity(frontViewPosition, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar1s.First().Diameter}" + "@" + pcStair.SteelBar_Num1_AT, new Point2D(end.X - 50, end.Y - 100), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

            // The next shape drawing goes 700 lower, so drawings for rebar types do not overlap.
            rebarPosition += Vector2D.YAxis * -700;
            // The same rounded row weight that was printed is added, so the total matches the
            // printed column.
            sum += (pcStair.Rebar1s.First().GetQuality() * pcStair.Rebar1s.Count()).Round(2);

            // HeaderIndex moves on only after the tag and the leader have used it, so row and tag
            // share a number.
            HeaderIndex++;
            SUMIndex += pcStair.Rebar1s.Count();

            //horizontal rebar Y
            model.AddEntity(Point2D.Zero, new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), (Point3D)(rebarSchedulePoint + new Vector2D(-3300, -HeaderIndex * 300 + 150))) { Layer = model.GetLayer(XBConfig.PCText) });
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar2s.First().Diameter}", new Point2D(-2900, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext("见下图", new Point2D(-1950, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle, EntityColors.Red));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.Rebar2s.Count()}", new Point2D(-1000, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.Rebar2s.First().GetQuality().Round(2)}", new Point2D(-600, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{(pcStair.Rebar2s.First().GetQuality() * pcStair.Rebar2s.Count()).Round(2)}", new Point2D(-200, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

            // RebarOff starts at zero and is overwritten by the out argument of the next call.
            var RebarOff = Vector2D.Zero;
            // This call also returns the offset that was used, so the insert and the leader start
            // are moved by the same amount to stay on the bar.
            model.AddEntity(rebarPosition, pcStair.Rebar2s.First().GetRebarDims(model, HeaderIndex, out RebarOff));
            model.AddEntity(rebarPosition,
                    pcStair.Rebar2s.Select(x =>
                    {
                        var blockName1 = x.GetBlockName() + "-Front";
                        var block1 = model.GetBlock(blockName1);
                        // The shape block is shifted by RebarOff, while Rebar1's block sits at
                        // Point3D.Zero.
                        var rebarInsert1 = new DxfInsert(block1, Point3D.Zero + (Vector3D)RebarOff) { Layer = model.GetLayer("PC 水平筋（Y）"), Rotation = x.Normal.GetRotation() };
                        return rebarInsert1;
                    }).First());

            var leader2 = new DxfLeader(model.HeaderStyle) { Layer = model.GetLayer(XBConfig.PCText) };
            // The front-view point is shifted by minus RebarOff before the leader is built.
            var s2 = pcStair.Rebar2s.First().Center.GetPoint3DFloat().TransformToFront() - (Vector3D)RebarOff;
            // This leader starts 40 percent along the sloped leg, while Rebar1 uses 30 percent.
            var e2 = s2 + new Vector3D(-pcStair.Rebar2s.First().StartStraightLength - pcStair.Rebar2s.First().SlopeHorizontalLength * 0.4, pcStair.Rebar2s.First().SlopeVerticalLength * 0.4, 0);
            // This leader runs up and right (+275, +344), the mirror of the Rebar1 leader, so the
            // two tags fall on opposite sides.
            var end2 = (Point3D)new Point2D(e2.X + 275, e2.Y + 344);
            leader2.Origin = e2;
            leader2.Vertices.Add(leader2.Origin);
            leader2.Vertices.Add((Point3D)new Point2D(e2.X + 200, e2.Y + 344));
            leader2.Vertices.Add(end2);
            leader2.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            model.AddEntity(frontViewPosition, leader2);
            var text2 = new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), new Point3D(end2.X + 50, end2.Y, 0)) { Layer = model.GetLayer(XBConfig.PCText) };
            model.AddEntity(frontViewPosition, text2);
            // The label uses SteelBar_Num2_AT for spacing and sits 100 above the tag.
            model.AddEntity(frontViewPosition, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar2s.First().Diameter}" + "@" + pcStair.SteelBar_Num2_AT, new Point2D(end2.X + 50, end2.Y + 100), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

            rebarPosition += Vector2D.YAxis * -700;
            sum += (pcStair.Rebar2s.First().GetQuality() * pcStair.Rebar2s.Count()).Round(2);

            HeaderIndex++;
            SUMIndex += pcStair.Rebar2s.Count();

            //纵筋
            var straightRebarGroups = pcStair.Rebar3s.GroupBy(x => new
            {
                x.Length,
                Hook = x.Group(),
                x.Diameter,
                FirstL = x.StartHook.Length,
                SecondL = x.EndHook.Length
            });
            // Each pass re-enumerates the grouping through ElementAt, so the groups are rebuilt
            // each time; order follows the first appearance in Rebar3s.
            for (var i = 0; i < straightRebarGroups.Count(); i++)
            {
                // Each group gets row HeaderIndex + i. With HeaderIndex 3 and two groups, the rows
                // are 3 and 4, with tags at Y -750 and -1050. The grouping key is an anonymous
                // type compared by value, so bars differing in length, hook group, diameter or
                // either hook length get separate rows.
                model.AddEntity(Point2D.Zero, new DxfInsert(model.GetNumHeader($"{HeaderIndex + i}"), (Point3D)(rebarSchedulePoint + new Vector2D(-3300, -(HeaderIndex + i) * 300 + 150))) { Layer = model.GetLayer(XBConfig.PCText) });
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{XBConfig.III}{straightRebarGroups.ElementAt(i).Key.Diameter}", new Point2D(-2900, -(HeaderIndex + i) * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                // The shape block name includes the hook group, as in ScheduleRebar2, so a block
                // of that name has to exist in the model.
                model.AddEntity(Point2D.Zero, new DxfInsert(model.GetBlock($"ScheduleRebar{straightRebarGroups.ElementAt(i).Key.Hook}"), (Point3D)(rebarSchedulePoint + new Vector2D(-1950, -(HeaderIndex + i) * 300 + 100))) { Layer = model.GetLayer(XBConfig.PCText) });
                // Only hook type 2 prints a length on its shape; other hook types show the shape
                // block alone.
                switch (straightRebarGroups.ElementAt(i).Key.Hook)
                {
                    // Only hook group 2 prints the length over its shape.
                    case 2:
                        model.AddEntity(rebarSchedulePoint,
                        PCStairExtensions.Addtext($"{straightRebarGroups.ElementAt(i).Key.Length}", new Point2D(-1950, -(HeaderIndex + i) * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                        break;
                    default:
                        break;
                };

                // The count is the number of bars in the group, and the weights use the group's
                // first bar.
                model.AddEntity(rebarSchedulePoint,
                    PCStairExtensions.Addtext($"{straightRebarGroups.ElementAt(i).Count()}", new Point2D(-1000, -(HeaderIndex + i) * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(rebarSchedulePoint,
                    PCStairExtensions.Addtext($"{straightRebarGroups.ElementAt(i).First().GetQuality().Round(2)}", new Point2D(-600, -(HeaderIndex + i) * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(rebarSchedulePoint,
                    PCStairExtensions.Addtext($"{(straightRebarGroups.ElementAt(i).First().GetQuality() * straightRebarGroups.ElementAt(i).Count()).Round(2)}", new Point2D(-200, -(HeaderIndex + i) * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

                // Each group gets its own leader and tag in the front view.
                var leader3 = new DxfLeader(model.HeaderStyle) { Layer = model.GetLayer(XBConfig.PCText) };
                // The leader points at the bar with the smallest X, then smallest Z, in each
                // group.
                var start3 = straightRebarGroups.ElementAt(i).OrderBy(x => x.Center.X).ThenBy(x => x.Center.Z).First().Center.GetPoint3DFloat();
                // The leader starts at the bar centre itself, without the leg offset used for
                // Rebar1 and Rebar2.
                var end3 = start3.TransformToFront();
                var end33 = (Point3D)new Point2D(end3.X - 275, end3.Y - 344);
                leader3.Origin = end3;
                leader3.Vertices.Add(leader3.Origin);
                leader3.Vertices.Add((Point3D)new Point2D(end3.X - 200, end3.Y - 344));
                leader3.Vertices.Add(end33);
                leader3.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                model.AddEntity(frontViewPosition, leader3);
                var text3 = new DxfInsert(model.GetNumHeader($"{HeaderIndex + i}"), new Point3D(end33.X - 50, end33.Y, 0)) { Layer = model.GetLayer(XBConfig.PCText) };
                model.AddEntity(frontViewPosition, text3);
                // Every group's label uses SteelBar_Num3_AT for spacing, whatever its diameter.
                model.AddEntity(frontViewPosition, PCStairExtensions.Addtext($"{XBConfig.III}{straightRebarGroups.ElementAt(i).Key.Diameter}" + "@" + pcStair.SteelBar_Num3_AT, new Point2D(end33.X - 50, end33.Y - 100), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

                // The group's rounded weight is added once per group.
                sum += (straightRebarGroups.ElementAt(i).First().GetQuality() * straightRebarGroups.ElementAt(i).Count()).Round(2);

                SUMIndex += straightRebarGroups.ElementAt(i).Count();
            }

            // The loop used HeaderIndex + i, so the index moves forward by the group count only
            // after the loop.
            HeaderIndex += straightRebarGroups.Count();

            // After the loop, HeaderIndex is the first row below the longitudinal groups.
            model.AddEntity(Point2D.Zero, new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), (Point3D)(rebarSchedulePoint + new Vector2D(-3300, -HeaderIndex * 300 + 150))) { Layer = model.GetLayer(XBConfig.PCText) });
            // Rebar4 repeats the Rebar1 row pattern and also gets a shape drawing at
            // rebarPosition.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar4s.First().Diameter}", new Point2D(-2900, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext("见下图", new Point2D(-1950, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle, EntityColors.Red));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.Rebar4s.Count()}", new Point2D(-1000, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.Rebar4s.First().GetQuality().Round(2)}", new Point2D(-600, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{(pcStair.Rebar4s.First().GetQuality() * pcStair.Rebar4s.Count()).Round(2)}", new Point2D(-200, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

            // No offset is returned here, so the Rebar4 shape is not shifted, unlike Rebar2.
            model.AddEntity(rebarPosition, pcStair.Rebar4s.First().GetRebarDims(model, HeaderIndex));
            model.AddEntity(rebarPosition,
                    pcStair.Rebar4s.Select(x =>
                    {
                        var blockName1 = x.GetBlockName() + "-Front";
                        var block1 = model.GetBlock(blockName1);
                        var rebarInsert1 = new DxfInsert(block1, Point3D.Zero) { Layer = model.GetLayer("PC 配筋备用(1)"), Rotation = x.Normal.GetRotation() };
                        return rebarInsert1;
                    }).First());

            var leader4 = new DxfLeader(model.HeaderStyle) { Layer = model.GetLayer(XBConfig.PCText) };
            var start4 = pcStair.Rebar4s.First().Center.GetPoint3DFloat().TransformToFront();
            // The leader start is moved left by the start leg less 50 and up by half a diameter.
            // With a 200 leg and 10 mm bar, that is (-150, +5).
            var end4 = start4 + new Vector3D(-pcStair.Rebar4s.First().StartStraightLength + 50, pcStair.Rebar4s.First().Diameter * 0.5, 0);
            // Like Rebar2, this leader runs up and right.
            var end44 = (Point3D)new Point2D(end4.X + 275, end4.Y + 344);
            leader4.Origin = end4;
            leader4.Vertices.Add(leader4.Origin);
            leader4.Vertices.Add((Point3D)new Point2D(end4.X + 200, end4.Y + 344));
            leader4.Vertices.Add(end44);
            leader4.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            model.AddEntity(frontViewPosition, leader4);
            var text4 = new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), new Point3D(end44.X + 50, end44.Y, 0)) { Layer = model.GetLayer(XBConfig.PCText) };
            model.AddEntity(frontViewPosition, text4);
            // The spacing shown is SteelBar_Num2_AT, the same field as in the Rebar2 label.
            model.AddEntity(frontViewPosition, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar4s.First().Diameter}" + "@" + pcStair.SteelBar_Num2_AT, new Point2D(end44.X + 50, end44.Y + 100), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

            // rebarPosition moves down again because a Rebar4 shape drawing was placed.
            rebarPosition += Vector2D.YAxis * -700;
            sum += (pcStair.Rebar4s.First().GetQuality() * pcStair.Rebar4s.Count()).Round(2);
            HeaderIndex++;
            SUMIndex += pcStair.Rebar4s.Count();

            //横筋制作
            model.AddEntity(Point2D.Zero, new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), (Point3D)(rebarSchedulePoint + new Vector2D(-3300, -HeaderIndex * 300 + 150))) { Layer = model.GetLayer(XBConfig.PCText) });
            // Bars under 7 mm diameter get the grade-I symbol, larger ones grade III.
            var rebar6Grade = pcStair.Rebar6s.First().Diameter < 7 ? XBConfig.I : XBConfig.III;
            // With this rule a 6 mm bar gets XBConfig.I and an 8 mm bar gets XBConfig.III. The
            // same symbol is reused for the leader label.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{rebar6Grade}{pcStair.Rebar6s.First().Diameter}", new Point2D(-2900, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            // The straight-bar shape block is drawn at half scale for this row.
            model.AddEntity(Point2D.Zero, new DxfInsert(model.GetBlock("ScheduleRebar0"), (Point3D)(rebarSchedulePoint + new Vector2D(-1950, -HeaderIndex * 300 + 100))) { Layer = model.GetLayer(XBConfig.PCText), ScaleFactor = new Vector3D(0.5, 0.5, 0) });
            // The length is printed on the half-scale shape, and the start hook length goes
            // slightly left and 20 higher.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.Rebar6s.First().Length}", new Point2D(-1950, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.Rebar6s.First().StartHook.Length}", new Point2D(-2170, -HeaderIndex * 300 + 170), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            // Count and weights follow the same columns as the other rows.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.Rebar6s.Count()}", new Point2D(-1000, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.Rebar6s.First().GetQuality().Round(2)}", new Point2D(-600, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{(pcStair.Rebar6s.First().GetQuality() * pcStair.Rebar6s.Count()).Round(2)}", new Point2D(-200, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

            var leader6 = new DxfLeader(model.HeaderStyle) { Layer = model.GetLayer(XBConfig.PCText) };
            // The leader targets the lowest bar in the upper half of the stair height; First()
            // throws if none lies above mid-height.
            var start6 = pcStair.Rebar6s.Where(x => x.Center.Z > pcStair.StairHeight.MmToFeet() * 0.5).OrderBy(x => x.Center.Z).First().Center.GetPoint3DFloat().TransformToFront();
            // This leader runs up and right from the chosen bar, with the same knee and length as
            // the others.
            var end66 = (Point3D)new Point2D(start6.X + 275, start6.Y + 344);
            leader6.Origin = start6;
            leader6.Vertices.Add(leader6.Origin);
            leader6.Vertices.Add((Point3D)new Point2D(start6.X + 200, start6.Y + 344));
            leader6.Vertices.Add(end66);
            leader6.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            model.AddEntity(frontViewPosition, leader6);
            var text6 = new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), new Point3D(end66.X + 50, end66.Y, 0)) { Layer = model.GetLayer(XBConfig.PCText) };
            model.AddEntity(frontViewPosition, text6);
            // The label pairs the chosen grade symbol with SteelBar_Num6_AT.
            model.AddEntity(frontViewPosition, PCStairExtensions.Addtext($"{rebar6Grade}{pcStair.Rebar6s.First().Diameter}" + "@" + pcStair.SteelBar_Num6_AT, new Point2D(end66.X + 50, end66.Y + 100), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

            // rebarPosition is not advanced here, because this row places no shape drawing at it.
            sum += (pcStair.Rebar6s.First().GetQuality() * pcStair.Rebar6s.Count()).Round(2);
            SUMIndex += pcStair.Rebar6s.Count();
            HeaderIndex++;

            // Hoop rows are matched by exact name, so each platform's hoops get their own row only
            // when present; a name that does not match is left out of the schedule and the total.
            var hoopRebar = pcStair.HoopRebars.Select(x => x).Where(x => x.Name == "楼梯右平台箍筋").ToList();
            // The row, tag and weight are added only when at least one hoop matched the name.
            // Otherwise HeaderIndex does not move and no row is left empty.
            if (hoopRebar.Any())
            {
                // The hoop row uses the hoop shape block instead of a straight-bar block.
                model.AddEntity(Point2D.Zero, new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), (Point3D)(rebarSchedulePoint + new Vector2D(-3300, -HeaderIndex * 300 + 150))) { Layer = model.GetLayer(XBConfig.PCText) });
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{XBConfig.III}{hoopRebar.First().Diameter}", new Point2D(-2900, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(Point2D.Zero, new DxfInsert(model.GetBlock("ScheduleHoopRebar"), (Point3D)(rebarSchedulePoint + new Vector2D(-1950, -HeaderIndex * 300 + 100))) { Layer = model.GetLayer(XBConfig.PCText) });
                // The hoop width is printed on the shape, and the height goes at -2190, 20 higher.
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{hoopRebar.First().HoopRebarWidth}", new Point2D(-1950, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{hoopRebar.First().HoopRebarHeigh}", new Point2D(-2190, -HeaderIndex * 300 + 170), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{hoopRebar.Count()}", new Point2D(-1000, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{hoopRebar.First().GetQuality().Round(2)}", new Point2D(-600, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{(hoopRebar.First().GetQuality() * hoopRebar.Count()).Round(2)}", new Point2D(-200, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

                var leader7 = new DxfLeader(model.HeaderStyle) { Layer = model.GetLayer(XBConfig.PCText) };
                // The leader start is moved to the right edge of the hoop and a quarter of its
                // height up, so the arrow touches the bar.
                var start7 = hoopRebar.First().Center.GetPoint3DFloat().TransformToFront() + Vector3D.XAxis * (hoopRebar.First().HoopRebarWidth * 0.5) + Vector3D.YAxis * (hoopRebar.First().HoopRebarHeigh * 0.25);
                // For a hoop 300 wide and 200 high, the start is 150 right of and 50 above the
                // projected centre.
                var end77 = (Point3D)new Point2D(start7.X + 275, start7.Y + 344);
                leader7.Origin = start7;
                leader7.Vertices.Add(leader7.Origin);
                leader7.Vertices.Add((Point3D)new Point2D(start7.X + 200, start7.Y + 344));
                leader7.Vertices.Add(end77);
                leader7.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                model.AddEntity(frontViewPosition, leader7);
                var text7 = new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), new Point3D(end77.X + 50, end77.Y, 0)) { Layer = model.GetLayer(XBConfig.PCText) };
                model.AddEntity(frontViewPosition, text7);
                // The hoop label uses SteelBar_Num1_AT for spacing.
                model.AddEntity(frontViewPosition, PCStairExtensions.Addtext($"{XBConfig.III}{hoopRebar.First().Diameter}" + "@" + pcStair.SteelBar_Num1_AT, new Point2D(end77.X + 50, end77.Y + 100), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                // The hoop weight counts toward the total only when this branch runs.
                sum += (hoopRebar.First().GetQuality() * hoopRebar.Count()).Round(2);
                SUMIndex += hoopRebar.Count();
                HeaderIndex++;
            }

            // The second platform's hoops get the same steps, numbered after the first platform's
            // row if that row exists.
            var hoopRebar2 = pcStair.HoopRebars.Select(x => x).Where(x => x.Name == "楼梯左平台箍筋").ToList();
            if (hoopRebar2.Any())
            {
                model.AddEntity(Point2D.Zero, new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), (Point3D)(rebarSchedulePoint + new Vector2D(-3300, -HeaderIndex * 300 + 150))) { Layer = model.GetLayer(XBConfig.PCText) });
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{XBConfig.III}{hoopRebar2.First().Diameter}", new Point2D(-2900, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(Point2D.Zero, new DxfInsert(model.GetBlock("ScheduleHoopRebar"), (Point3D)(rebarSchedulePoint + new Vector2D(-1950, -HeaderIndex * 300 + 100))) { Layer = model.GetLayer(XBConfig.PCText) });
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{hoopRebar2.First().HoopRebarWidth}", new Point2D(-1950, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{hoopRebar2.First().HoopRebarHeigh}", new Point2D(-2190, -HeaderIndex * 300 + 170), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{hoopRebar2.Count()}", new Point2D(-1000, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{hoopRebar2.First().GetQuality().Round(2)}", new Point2D(-600, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{(hoopRebar2.First().GetQuality() * hoopRebar2.Count()).Round(2)}", new Point2D(-200, -HeaderIndex * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

                var leader7 = new DxfLeader(model.HeaderStyle) { Layer = model.GetLayer(XBConfig.PCText) };
                // Same start offset as the first hoop leader, computed from this set's first hoop.
                var start7 = hoopRebar2.First().Center.GetPoint3DFloat().TransformToFront() + Vector3D.XAxis * (hoopRebar2.First().HoopRebarWidth * 0.5) + Vector3D.YAxis * (hoopRebar2.First().HoopRebarHeigh * 0.25);
                var end77 = (Point3D)new Point2D(start7.X + 275, start7.Y + 344);
                leader7.Origin = start7;
                leader7.Vertices.Add(leader7.Origin);
                leader7.Vertices.Add((Point3D)new Point2D(start7.X + 200, start7.Y + 344));
                leader7.Vertices.Add(end77);
                leader7.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                model.AddEntity(frontViewPosition, leader7);
                var text7 = new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), new Point3D(end77.X + 50, end77.Y, 0)) { Layer = model.GetLayer(XBConfig.PCText) };
                model.AddEntity(frontViewPosition, text7);
                model.AddEntity(frontViewPosition, PCStairExtensions.Addtext($"{XBConfig.III}{hoopRebar2.First().Diameter}" + "@" + pcStair.SteelBar_Num1_AT, new Point2D(end77.X + 50, end77.Y + 100), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
                // Both hoop branches add to the same sum and SUMIndex, so the total covers
                // whichever hoop rows were written.
                sum += (hoopRebar2.First().GetQuality() * hoopRebar2.Count()).Round(2);
                SUMIndex += hoopRebar2.Count();
                HeaderIndex++;
            }
            //护角筋制作
            model.AddEntity(Point2D.Zero, new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), (Point3D)(rebarSchedulePoint + new Vector2D(-3300, -HeaderIndex * 300 + 150))) { Layer = model.GetLayer(XBConfig.PCText) });
            // The protect-step row follows the last hoop row, or the Rebar6 row when no hoops
            // matched.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.ProtectStepRebars.First().Diameter}", new Point2D(-2900, -(HeaderIndex) * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext("见下图", new Point2D(-1950, -(HeaderIndex) * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle, EntityColors.Red));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.ProtectStepRebars.Count()}", new Point2D(-1000, -(HeaderIndex) * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{pcStair.ProtectStepRebars.First().GetQuality().Round(2)}", new Point2D(-600, -(HeaderIndex) * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{(pcStair.ProtectStepRebars.First().GetQuality() * pcStair.ProtectStepRebars.Count()).Round(2)}", new Point2D(-200, -(HeaderIndex) * 300 + 150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));

            // The shape drawing is placed at rebarPosition, which has moved down after the Rebar1,
            // Rebar2 and Rebar4 drawings.
            model.AddEntity(rebarPosition, pcStair.ProtectStepRebars.First().GetRebarDims(model, HeaderIndex));
            model.AddEntity(rebarPosition,
                    pcStair.ProtectStepRebars.Select(x =>
                    {
                        var blockName1 = x.GetBlockName() + "-Front";
                        var block1 = model.GetBlock(blockName1);
                        var rebarInsert1 = new DxfInsert(block1, Point3D.Zero) { Layer = model.GetLayer("PC 护角筋"), Rotation = x.Normal.GetRotation() };
                        return rebarInsert1;
                    }).First());

            var leader5 = new DxfLeader(model.HeaderStyle) { Layer = model.GetLayer(XBConfig.PCText) };
            // The leader targets the bar with the largest X, 80 percent back along its left
            // straight leg.
            var start5 = pcStair.ProtectStepRebars.OrderBy(x => x.Center.X).Last().Center.GetPoint3DFloat().TransformToFront();
            // The point is the largest-X bar's projected centre, while the leg length comes from
            // the first bar in the list.
            var end5 = start5 + Vector3D.XAxis * (-pcStair.ProtectStepRebars.First().LeftStraightLength * 0.8);
            var end55 = (Point3D)new Point2D(end5.X - 275, end5.Y - 344);
            leader5.Origin = end5;
            leader5.Vertices.Add(leader5.Origin);
            leader5.Vertices.Add((Point3D)new Point2D(end5.X - 200, end5.Y - 344));
            leader5.Vertices.Add(end55);
            leader5.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            model.AddEntity(frontViewPosition, leader5);
            var text5 = new DxfInsert(model.GetNumHeader($"{HeaderIndex}"), new Point3D(end55.X - 50, end55.Y, 0)) { Layer = model.GetLayer(XBConfig.PCText) };
            model.AddEntity(frontViewPosition, text5);
            // This label shows only grade and diameter, without a spacing.
            model.AddEntity(frontViewPosition, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.ProtectStepRebars.First().Diameter}", new Point2D(end55.X - 50, end55.Y - 100), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            // This is the last addition to sum and SUMIndex before the total row.
            sum += (pcStair.ProtectStepRebars.First().GetQuality() * pcStair.ProtectStepRebars.Count()).Round(2);
            SUMIndex += pcStair.ProtectStepRebars.Count();
            HeaderIndex++;

            // Moves to the row after the last rebar row: HeaderIndex is one past the last row, so
            // (HeaderIndex - 1) rows of 300 are skipped.
            rebarSchedulePoint += (HeaderIndex - 1) * deltaSchedulePoint;
            // For example, after seven rows HeaderIndex is 8, so the cursor moves 7 × 300 = 2100
            // down and the total sits in the eighth row, 150 below that.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"合计", new Point2D(-3300, -150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            // SUMIndex is the bar count summed over all scheduled rows. Hoops whose name matched
            // neither literal are not included.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{SUMIndex}", new Point2D(-1000, -150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            // sum is printed as it stands, without another Round call.
            model.AddEntity(rebarSchedulePoint, PCStairExtensions.Addtext($"{sum}", new Point2D(-200, -150), 90, model.GetLayer(XBConfig.PCText), model.DimTextStyle));
            // This moves the cursor to the lower edge of the total row, where the column lines
            // start.
            rebarSchedulePoint += deltaSchedulePoint;

            // The rebar schedule's first data row is 520 below its header, matching the material
            // table.
            var schedulePoint2 = schedulePoint - new Vector2D(0, 520);
            // Grid rows cover every rebar row plus the total row, counted from the drop since the
            // schedule header.
            int r2Count = (int)(schedulePoint2.Y - rebarSchedulePoint.Y) / 300;
            // The difference is HeaderIndex × 300. With HeaderIndex 8 that is 2400, so eight rules
            // are drawn, one under each of the seven rows and under the total.
            for (int i = 0; i < r2Count; i++)
            {
                // Rule i lies (i+1)*300 below the first data row, from X -3500 to 0.
                double y = -((i + 1) * 300);
                model.AddEntity(schedulePoint2, new DxfLine(new Point2D(-3500, y), new Point2D(0, y)) { Layer = model.GetLayer(XBConfig.PCText) });
            }
            // Seven column lines, at 0, -400, -800, -1200, -2700, -3100 and -3500, rise from the
            // total row's bottom by r2Count*300 to the first data row.
            model.AddEntity(Point2D.Zero, new DxfLine(rebarSchedulePoint + new Vector2D(0, 0), rebarSchedulePoint + new Vector2D(0, r2Count * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            model.AddEntity(Point2D.Zero, new DxfLine(rebarSchedulePoint + new Vector2D(-400, 0), rebarSchedulePoint + new Vector2D(-400, r2Count * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            model.AddEntity(Point2D.Zero, new DxfLine(rebarSchedulePoint + new Vector2D(-800, 0), rebarSchedulePoint + new Vector2D(-800, r2Count * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            model.AddEntity(Point2D.Zero, new DxfLine(rebarSchedulePoint + new Vector2D(-1200, 0), rebarSchedulePoint + new Vector2D(-1200, r2Count * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            model.AddEntity(Point2D.Zero, new DxfLine(rebarSchedulePoint + new Vector2D(-2700, 0), rebarSchedulePoint + new Vector2D(-2700, r2Count * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            model.AddEntity(Point2D.Zero, new DxfLine(rebarSchedulePoint + new Vector2D(-3100, 0), rebarSchedulePoint + new Vector2D(-3100, r2Count * 300)) { Layer = model.GetLayer(XBConfig.PCText) });
            model.AddEntity(Point2D.Zero, new DxfLine(rebarSchedulePoint + new Vector2D(-3500, 0), rebarSchedulePoint + new Vector2D(-3500, r2Count * 300)) { Layer = model.GetLayer(XBConfig.PCText) });

            // Outer and inner sheet frames are fixed in size, measured from firstRowY; views
            // placed beyond them fall outside the frame.
            model.AddEntity(new Point2D(0, 0), DrawEx.GetRentangle(new Point2D(-15420, firstRowY - 12300), new Point2D(2400, firstRowY + 300), model.GetLayer("PC 图框")));
            // With firstRowY 5000, the outer frame runs from (-15420, -7300) to (2400, 5300) and
            // the inner frame from (-14820, -7000) to (0, 5000). This puts the schedules' right
            // edge on the inner frame's right edge.
            model.AddEntity(new Point2D(0, 0), DrawEx.GetRentangle(new Point2D(-14820, firstRowY - 12000), new Point2D(0, firstRowY), model.GetLayer("PC 图框")));

            // The WinForms dialog is shown modally from the command.
            var dialog = new System.Windows.Forms.SaveFileDialog();
            // The filter lists only PDF files, and DefaultExt adds the extension when the user
            // types none.
            dialog.Filter = "文档 (*.PDF)|*.PDF";
            dialog.DefaultExt = ".pdf";
            dialog.Title = "计算书";
            // The suggested name is the picked instance's Name.
            dialog.FileName = element.Name;
            // The file is written only when the user confirms; cancelling still returns Succeeded
            // with nothing saved.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The whole model is written to the chosen path in one call.
                model.Save(dialog.FileName);
            }
            // Succeeded is returned whether the file was saved or the dialog was cancelled.
            return Result.Succeeded;
        }
    }

}

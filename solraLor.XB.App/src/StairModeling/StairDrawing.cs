/*
 * Builds a 2D DWG shop drawing of one prefabricated stair instance that the user picks in Revit.
 * The picked instance's family must carry PCStair data. That PCStair first prepares a ModelBase
 * drawing. The command then places a reinforcement view, six orthographic views, step and
 * lifting-hole details, embedded-part and groove blocks, a material list and a rebar schedule into
 * that drawing at fixed offsets. One running counter numbers the schedule rows and also labels the
 * matching leaders, while running sums of bar counts and weights feed the totals row. The finished
 * drawing is written to a DWG path chosen in a save dialog, and the Revit model itself is never
 * changed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCB.StairModeling;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Filters;
using WW.Cad.Base;
using WW.Cad.Model.Entities;
using Autodesk.Revit.DB;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using Options = Autodesk.Revit.DB.Options;
using WW.Cad.Model.Tables;
using WW.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DxfLwPolyline = WW.Cad.Model.Entities.DxfLwPolyline;
using MessageBox = System.Windows.Forms.MessageBox;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// ReadOnly mode: the command only reads the model and writes to a separate DWG, so no Revit
    /// transaction may be opened.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class StairDrawing : BaseCommand
    {
        /// <summary>
        /// The button is enabled only when the base check passes and functionControl mentions "楼梯".
        /// When the ribbon tag carries the application, a document must also be open.
        /// </summary>
        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter))
            {
                // A failed base check ends the test here, before functionControl is looked at.
                return false;
            }

            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("楼梯"))
            {
                // A null or empty functionControl disables the button just as a text without the
                // required word does.
                return false;
            }

            if (parameter.Tag is UIApplication uiApplication)
            {
                // With an application in the tag, availability depends only on whether a UI
                // document is active.
                return uiApplication.ActiveUIDocument != null;
            }

            // Reached when the tag holds anything other than a UIApplication, including null, so
            // the open-document test is skipped.
            return true;
        }

        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Stays null unless PickObject returns normally, and it is checked again before use.
            Reference sel1 = null;
            try
            {
                // The filter accepts only family instances whose family carries pcStairData.
                // Pressing Esc makes PickObject throw, which the catch turns into Cancelled.
                sel1 = ActiveUIDocument.Selection.PickObject(ObjectType.Element, new SelectionFilterByFunc(x =>
                       ActiveDocument.GetElement(x.Id) is FamilyInstance fi &&
                       fi.Symbol.Family.GetData<PCStair>(Properties.Resources.PcStairGuid, "pcStairData") != null, true),
                       "选择预制楼梯实例");
            }
            catch
            {
                // The catch is untyped, so any exception raised during the pick, not only the Esc
                // case, ends the command as Cancelled.
                return Result.Cancelled;
            }

            // Guards against a pick that returns without a reference: a prompt is shown and the
            // command ends as cancelled.
            if (sel1 == null)
            {
                TaskDialog.Show("示例", "选择模型实例");
                return Result.Cancelled;
            }

            // The reference is resolved in the same active document that the pick filter queried.
            var e1 = ActiveDocument.GetElement(sel1.ElementId);

            // The as-cast yields null for elements that are not family instances. The filter
            // admitted only family instances, so the cast is relied on to succeed here.
            var fi1 = e1 as FamilyInstance;
            // The pick filter already required this data, so pcStair is set when the picked
            // element still matches.
            var pcStair = fi1.Symbol.Family.GetData<PCStair>(Properties.Resources.PcStairGuid, "pcStairData");

            // Every entity, layer, block and style written below lives in this one ModelBase, and
            // nothing is written back to the Revit document.
            var drawing = new ModelBase();

            // Init must run before anything below, because blocks, layers and text styles are
            // looked up from the drawing it prepares.
            pcStair.Init(drawing);

            //定义图纸坐标
            int yO = 5000;
            // xO is the X origin for the right lifting-hole detail. yO raises the material list,
            // the schedule and the frames 5000 units above the views.
            int xO = 0;

            //原点
            var op = new Point2D(xO - 700, -pcStair.StairHeight);

            //配筋图
            var frontBodyView = pcStair.GetFrontViewVertex();
            // The outline goes on the section layer, so this reinforcement view reads as a cut.
            // The front view further down reuses the same vertices on the outline layer.
            var frontBodyViewPl = new DxfLwPolyline()
            {
                Closed = true,
                Layer = drawing.GetLayer("PC 躯体剖面"),
            };
            // The vertices are in PCStair's own front-view coordinates, and op is passed as the
            // base point when the polyline is added.
            frontBodyViewPl.Vertices.AddRange(frontBodyView);
            drawing.AddEntity(op, frontBodyViewPl);

            // Only the first bar of this set is drawn in the reinforcement view, and an empty set
            // throws. Rebar2s, Rebar4s and the first-only views below follow the same rule.
            drawing.AddEntity(op, pcStair.Rebar1s.Select(x =>
            {
                // The block name is the bar's own block name plus a view suffix. It is looked up
                // in the drawing that Init prepared.
                var blkName = $"{x.GetBlockName()}-Front";
                var blk = drawing.GetBlock(blkName);
                // The bar centre is turned into a float 3D point and projected onto the front
                // plane. The rotation comes from the bar's normal.
                var ins = new DxfInsert(blk, x.Center.GetPoint3DFloat().TransformToFront())
                {
                    Layer = drawing.GetLayer("PC 水平筋（X）"),
                    Rotation = x.Normal.GetRotation(),
                };
                return ins;
            }).First());

            // Rebar2s follows the Rebar1s pattern on its own layer, and again only the first bar
            // is inserted.
            drawing.AddEntity(op, pcStair.Rebar2s.Select(x =>
            {
                var blkName = $"{x.GetBlockName()}-Front";
                var blk = drawing.GetBlock(blkName);
                var ins = new DxfInsert(blk, x.Center.GetPoint3DFloat().TransformToFront())
                {
                    Layer = drawing.GetLayer("PC 水平筋（Y）"),
                    Rotation = x.Normal.GetRotation(),
                };
                return ins;
            }).First());

            // Unlike Rebar1s and Rebar2s, every Rebar3s bar is inserted, and each one uses the
            // -Side block rather than the -Front block.
            drawing.AddEntity(op, pcStair.Rebar3s.Select(x =>
            {
                var blkName = $"{x.GetBlockName()}-Side";
                var blk = drawing.GetBlock(blkName);
                // The -Side block is still positioned with TransformToFront, the same projection
                // that the other sets in this view use.
                var ins = new DxfInsert(blk, x.Center.GetPoint3DFloat().TransformToFront())
                {
                    Layer = drawing.GetLayer("PC 纵向筋"),
                    Rotation = x.Normal.GetRotation(),
                };
                return ins;
            }).ToList());

            // Rebar4s uses the -Front block on its own layer, and like the first two sets only one
            // bar is drawn.
            drawing.AddEntity(op, pcStair.Rebar4s.Select(x =>
            {
                var blkName = $"{x.GetBlockName()}-Front";
                var blk = drawing.GetBlock(blkName);
                var ins = new DxfInsert(blk, x.Center.GetPoint3DFloat().TransformToFront())
                {
                    Layer = drawing.GetLayer("PC 配筋备用(1)"),
                    Rotation = x.Normal.GetRotation(),
                };
                return ins;
            }).First());

            // Tie bars are inserted with the opposite rotation sign to the other bar types.
            drawing.AddEntity(op, pcStair.Rebar6s.Select(x =>
            {
                var blkName = $"{x.GetBlockName()}-Front";
                var blk = drawing.GetBlock(blkName);
                // The negated angle applies only to this set. Every other set in this view uses
                // the normal's rotation unchanged.
                var ins = new DxfInsert(blk, x.Center.GetPoint3DFloat().TransformToFront())
                {
                    Layer = drawing.GetLayer("PC 拉筋"),
                    Rotation = -x.Normal.GetRotation()
                };
                return ins;
            }).ToList());

            // All hoop bars are inserted using the -Side block, so each hoop appears at its own
            // centre.
            drawing.AddEntity(op, pcStair.HoopRebars.Select(x =>
            {
                var blkName = $"{x.GetBlockName()}-Side";
                var blk = drawing.GetBlock(blkName);
                var ins = new DxfInsert(blk, x.Center.GetPoint3DFloat().TransformToFront())
                {
                    Layer = drawing.GetLayer("PC 配筋备用(3)"),
                    Rotation = x.Normal.GetRotation()
                };
                return ins;
            }).ToList());

            // Every protect-step bar is inserted with the -Front block on its own layer.
            drawing.AddEntity(op, pcStair.ProtectStepRebars.Select(x =>
            {
                var blkName = $"{x.GetBlockName()}-Front";
                var blk = drawing.GetBlock(blkName);
                var ins = new DxfInsert(blk, x.Center.GetPoint3DFloat().TransformToFront())
                {
                    Layer = drawing.GetLayer("PC 护角筋"),
                    Rotation = x.Normal.GetRotation()
                };
                return ins;
            }).ToList());

            //图名
            var frontTitle = PCStairExtensions.Addtext("配筋图", new Point2D(-pcStair.StairLength * 0.5, -200), ModelBase.TitleText, drawing.GetLayer(XBConfig.PCText), drawing.TitleStyle);
            // The underline follows the title's extent as returned by GetUnderline, and a width of
            // 10 gives it a visible weight. The same title-plus-underline pair repeats for every
            // view.
            var frontUL = new DxfLwPolyline(frontTitle.GetUnderline())
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            drawing.AddEntity(op, frontTitle);
            // The title and its underline share the view's base point, so they stay aligned with
            // each other and with the view.
            drawing.AddEntity(op, frontUL);

            //后视图
            double eMostLeft = op.X - pcStair.StairLength < -3700 ? op.X - pcStair.StairLength : -3700;
            // Leaves room for a view as wide as the stair height plus a 2000 gap. For example,
            // eMostLeft -4700 with height 1600 gives -8300. The back, top, front and bottom views
            // all share this X.
            int backViewOffsetX = (int)eMostLeft - pcStair.StairHeight - 2000;

            // The back view outline is placed from its upper-left corner, one stair height above
            // the base point that its dimensions and title use.
            var backViewP = new Point2D(backViewOffsetX, pcStair.StairWidth + 1500 + pcStair.StairHeight);//左上角图纸坐标
            // The two base points differ by exactly one stair height in Y. For example, with width
            // 1200 and height 1600, the corner is at Y 4300 and the lower base at Y 2700.
            var backBodyViewP = new Point2D(backViewOffsetX, pcStair.StairWidth + 1500);//后视图外边线左下角实际坐标
            //后视图轮廓
            var backBodyView = pcStair.GetBackViewVertex();
            // Drawn on the outline layer, unlike the section layer used for the reinforcement
            // view.
            var backBodyViewPl = new DxfLwPolyline()
            {
                Closed = true,
                Layer = drawing.GetLayer("PC 躯体轮廓")
            };
            // GetBackViewVertex supplies the vertices in coordinates measured from the upper-left
            // corner point.
            backBodyViewPl.Vertices.AddRange(backBodyView);

            // The outline uses the upper-left base point, while the dimensions and title below use
            // the lower one.
            drawing.AddEntity(backViewP, backBodyViewPl);
            // GetBackViewDims builds dimension entities from the drawing's styles, so it depends
            // on the drawing that Init prepared.
            drawing.AddEntity(backBodyViewP, pcStair.GetBackViewDims(drawing));


            var backLowerTitle = PCStairExtensions.Addtext("后视图", new Point2D(-pcStair.StairLength * 0.5, -500), ModelBase.TitleText, drawing.GetLayer(XBConfig.PCText), drawing.TitleStyle);
            // This title sits 500 below its base point, lower than the 200 used under the
            // reinforcement view.
            var backLowerUP = new DxfLwPolyline(backLowerTitle.GetUnderline())
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            drawing.AddEntity(backBodyViewP, backLowerTitle);
            drawing.AddEntity(backBodyViewP, backLowerUP);

            //右视图
            var rightViewP = new Point2D(eMostLeft - 1000, backBodyViewP.Y);
            drawing.AddEntity(rightViewP, pcStair.GetRightViewEntities(drawing));
            // The right view's X is 1000 left of eMostLeft, and its Y matches the back view's
            // lower base. The back view's X is eMostLeft - H - 2000, so a view H wide here leaves
            // a 1000 gap.
            drawing.AddEntity(rightViewP, pcStair.GetRightViewDims(drawing));

            //图名
            var backUpperTitle = PCStairExtensions.Addtext("右视图", new Point2D(-pcStair.StairHeight * 0.5, -500), ModelBase.TitleText, drawing.GetLayer(XBConfig.PCText), drawing.TitleStyle);
            // The title above is centred on half the stair height rather than half the length,
            // because this view's width runs over the height.
            var backUpperUP = new DxfLwPolyline(backUpperTitle.GetUnderline())
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            drawing.AddEntity(rightViewP, backUpperTitle);
            // The entities, dimensions, title and underline of the right view all share
            // rightViewP.
            drawing.AddEntity(rightViewP, backUpperUP);

            //俯视图
            var topBodyViewP = new Point2D(backViewOffsetX, 0);
            // The top view lies on Y 0 at the shared X. PCStair builds both its entities and its
            // dimensions, and they are placed from the same base point.
            drawing.AddEntity(topBodyViewP, pcStair.GetTopViewEntities(drawing));
            drawing.AddEntity(topBodyViewP, pcStair.GetTopViewDims(drawing));

            //图名
            var topTitle = PCStairExtensions.Addtext("俯视图", new Point2D(-pcStair.StairLength * 0.5, -1000), ModelBase.TitleText, drawing.GetLayer(XBConfig.PCText), drawing.TitleStyle);
            var topUP = new DxfLwPolyline(topTitle.GetUnderline())
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };

            drawing.AddEntity(topBodyViewP, topTitle);
            // This title is 1000 below the top view's base, leaving more room than the 500 used
            // under the other elevations.
            drawing.AddEntity(topBodyViewP, topUP);

            //大样图
            var stepDetailP = topBodyViewP + new Vector2D(-pcStair.StairLength - 1500, pcStair.StairWidth + 1000);
            // The step details are placed at stepDetailP by GetStepDetails, so they go straight
            // into the model without a further base point.
            foreach (var entity in pcStair.GetStepDetails(drawing, stepDetailP))
            {
                drawing.Model.Entities.Add(entity);
            }

            //左上角防滑槽大样图上角大样
            if (pcStair.AntislipGroove != AntislipGrooveOptions.None)
            {
                // The circle is centred 60 short of PlatformFloorLength, measured from
                // topBodyViewP.X - StairLength, at 70% of the stair width. Its radius is 150.
                var circleCenterP = new Point2D(
                    topBodyViewP.X - pcStair.StairLength + pcStair.PlatformFloorLength - 60,
                    pcStair.StairWidth * 0.7);
                // With Point2D.Zero as the base, circleCenterP is used as an absolute drawing
                // coordinate.
                drawing.AddEntity(Point2D.Zero, new DxfCircle(circleCenterP, 150)
                {
                    Layer = drawing.GetLayer(XBConfig.PCDim)
                });

                // The spline is a callout from the step detail to the circle. P1 and P2 lie on
                // stepDetailP's Y at X offsets +500 and +1200, and P4 ends 150 above the centre,
                // which is the circle's top edge.
                DxfSpline spline = new DxfSpline();
                spline.Degree = 3;
                //P1
                spline.ControlPoints.Add(new Point3D(topBodyViewP.X - pcStair.StairLength - 1500 + 500, topBodyViewP.Y + pcStair.StairWidth + 1000, 0));
                //P2
                spline.ControlPoints.Add(new Point3D(topBodyViewP.X - pcStair.StairLength - 1500 + 1200, topBodyViewP.Y + pcStair.StairWidth + 1000, 0));
                //P3
                spline.ControlPoints.Add(new Point3D(circleCenterP.X, circleCenterP.Y + 700, 0));
                //P4
                spline.ControlPoints.Add(new Point3D(circleCenterP.X, circleCenterP.Y + 150, 0));
                // These are default knots for a cubic through 4 control points, as required for
                // the spline to be valid.
                spline.Knots.AddRange(BSplineD.CreateDefaultKnotValues(spline.Degree, spline.ControlPoints.Count, spline.Closed));
                spline.Layer = drawing.GetLayer(XBConfig.PCDim);

                // The spline is added straight to the model, because its control points are
                // already absolute.
                drawing.Model.Entities.Add(spline);
            }

            //左视图
            var bottomBodyViewP =
            new Point2D(backViewOffsetX - pcStair.StairLength - 1200, 0);

            // The left view lies StairLength + 1200 further left than the top view's base, at the
            // same Y 0.
            drawing.AddEntity(bottomBodyViewP, pcStair.GetLeftViewEntities(drawing));
            drawing.AddEntity(bottomBodyViewP, pcStair.GetLeftViewDims(drawing));

            //图名
            var bottomTitle = PCStairExtensions.Addtext("左视图", new Point2D(-pcStair.StairHeight * 0.5, -800), ModelBase.TitleText, drawing.GetLayer(XBConfig.PCText), drawing.TitleStyle);
            var bottomUP = new DxfLwPolyline(bottomTitle.GetUnderline())
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };

            drawing.AddEntity(bottomBodyViewP, bottomTitle);
            // The left-view title also centres on half the stair height, matching the right view.
            drawing.AddEntity(bottomBodyViewP, bottomUP);

            //前视图
            var frontView = pcStair.GetFrontViewVertex();
            // The front view sits 1700 below the stair's underside line.
            var frontViewP = new Point2D(backViewOffsetX, -1700 - pcStair.StairHeight);
            var frontViewPl = new DxfLwPolyline()
            {
                Closed = true,
                Layer = drawing.GetLayer("PC 躯体轮廓")
            };
            frontViewPl.Vertices.AddRange(frontView);
            // Same vertices as the reinforcement outline, drawn here on the outline layer and
            // given its own dimensions.
            drawing.AddEntity(frontViewP, frontViewPl);
            drawing.AddEntity(frontViewP, pcStair.GetFrontViewDims(drawing));

            //图名
            var frontViewTitle = PCStairExtensions.Addtext("前视图", new Point2D(-pcStair.StairLength * 0.5, -500), ModelBase.TitleText, drawing.GetLayer(XBConfig.PCText), drawing.TitleStyle);
            var frontViewUP = new DxfLwPolyline(frontViewTitle.GetUnderline())
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            drawing.AddEntity(frontViewP, frontViewTitle);
            // The title and underline sit 500 below frontViewP, as under the back view.
            drawing.AddEntity(frontViewP, frontViewUP);

            //仰视图
            var bottomViewP = new Point2D(backViewOffsetX, frontViewP.Y - 1400 - pcStair.StairWidth);
            // The bottom view lies 1400 plus the stair width below the front view's base. For
            // example, with H 1600 and W 1200, the front view is at Y -3300 and the bottom view at
            // Y -5900.
            drawing.AddEntity(bottomViewP, pcStair.GetBottomViewEntities(drawing));
            drawing.AddEntity(bottomViewP, pcStair.GetBottomViewDims(drawing));

            //图名
            var bottomViewTitle = PCStairExtensions.Addtext("仰视图", new Point2D(-pcStair.StairLength * 0.5, -500), ModelBase.TitleText, drawing.GetLayer(XBConfig.PCText), drawing.TitleStyle);
            var bottomViewUP = new DxfLwPolyline(bottomViewTitle.GetUnderline())
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            drawing.AddEntity(bottomViewP, bottomViewTitle);
            // The bottom-view title repeats the -500 offset used for the front view.
            drawing.AddEntity(bottomViewP, bottomViewUP);


            //俯视图 PC小口
            drawing.AddEntity(topBodyViewP, pcStair.TrapezoidAntiSlides
                .Where(groove => groove.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    // Only grooves whose host face points up (Z above 0.99, within about 8 degrees
                    // of vertical) go into the top view. They are inserted at Location with no
                    // view transform.
                    var blkName = $"{x.GetBlockName()}-Front";
                    var blk = drawing.GetBlock(blkName);
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat())
                    {
                        Layer = drawing.GetLayer("PC 小口"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return ins;
                }).ToList());

            //俯视图 PC弧形防滑槽
            drawing.AddEntity(topBodyViewP, pcStair.ArcAntiSlides
                .Where(groove => groove.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    // Arc grooves share the trapezoid grooves' layer, block suffix and up-facing
                    // filter.
                    var blkName = $"{x.GetBlockName()}-Front";
                    var blk = drawing.GetBlock(blkName);
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat())
                    {
                        Layer = drawing.GetLayer("PC 小口"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return ins;
                }).ToList());

            //俯视图 PC竖向吊装孔
            drawing.AddEntity(topBodyViewP, pcStair.RightCircleHoles
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    // Right-hand holes on up-facing faces use the -Top block with no rotation.
                    var blkName = $"{x.GetBlockName()}-Top";
                    var blk = drawing.GetBlock(blkName);
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat())
                    {
                        Layer = drawing.GetLayer("PC 躯体轮廓"),
                    };
                    return ins;
                }).ToList());

            //底视图
            drawing.AddEntity(bottomViewP, pcStair.RightCircleHoles
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Top";
                    var blk = drawing.GetBlock(blkName);
                    // TransformToBottom mirrors the plan. Adding StairWidth along Y puts the
                    // points back inside the bottom-view outline, whose base point is its
                    // lower-left corner.
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat().TransformToBottom() + Vector3D.YAxis * pcStair.StairWidth)
                    {
                        Layer = drawing.GetLayer("PC 躯体轮廓"),
                    };
                    return ins;
                }).ToList());

            drawing.AddEntity(frontViewP, pcStair.RightCircleHoles
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Front";
                    var blk = drawing.GetBlock(blkName);
                    // The same up-facing holes are drawn again in the front view, projected by
                    // TransformToFront on the section layer.
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat().TransformToFront())
                    {
                        Layer = drawing.GetLayer("PC 躯体剖面"),
                    };
                    return ins;
                }).ToList());

            // In the back view the holes use TransformToBack with the upper-left point backViewP,
            // the same base point as the outline.
            drawing.AddEntity(backViewP, pcStair.RightCircleHoles
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Front";
                    var blk = drawing.GetBlock(blkName);
                    // The back view is seen from the opposite side, so the hole blocks are turned
                    // 180 degrees.
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat().TransformToBack())
                    {
                        Layer = drawing.GetLayer("PC 躯体剖面"),
                        Rotation = System.Math.PI
                    };
                    return ins;
                }).ToList());

            //右侧吊装孔大样
            var rightDetailBasePos = new Point2D(xO + 2400 + 2500, 0);
            // RightCircleHoles must hold at least one hole, because First() throws on an empty
            // sequence. Only that first hole is detailed.
            drawing.AddEntity(rightDetailBasePos, pcStair.RightCircleHoles.First().DrawDetails(drawing, pcStair));
            // Model coordinates here are in feet and StairLength is in mm, so the half length is
            // converted before comparing. Bars whose centre lies right of the midpoint belong to
            // the right lifting hole. At least one such bar must exist, because First() throws on
            // an empty sequence.
            drawing.AddEntity(rightDetailBasePos, pcStair.ProtectHoleRebars.Select(x => x).Where(x => x.Center.X > -pcStair.StairLength.MmToFeet() * 0.5).First().DrawTopDetails(drawing, pcStair));
            // The same midpoint filter runs again, and ToList fixes the set before the loop. Every
            // bar right of the midpoint gets a front detail, while only the first got the top
            // detail.
            foreach (var item in pcStair.ProtectHoleRebars.Select(x => x).Where(x => x.Center.X > -pcStair.StairLength.MmToFeet() * 0.5).ToList())
            {
                drawing.AddEntity(rightDetailBasePos, item.DrawFrontDetails(drawing, pcStair));
            }

            //俯视图 PC吊装孔
            drawing.AddEntity(topBodyViewP, pcStair.LeftCircleHoles
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    // The left-hand holes repeat the right-hand pattern, view for view, with the
                    // same filters and layers.
                    var blkName = $"{x.GetBlockName()}-Top";
                    var blk = drawing.GetBlock(blkName);
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat())
                    {
                        Layer = drawing.GetLayer("PC 躯体轮廓"),
                    };
                    return ins;
                }).ToList());

            //底视图
            drawing.AddEntity(bottomViewP, pcStair.LeftCircleHoles
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Top";
                    var blk = drawing.GetBlock(blkName);
                    // As for the right-hand holes, the bottom view mirrors the plan and adds
                    // StairWidth along Y.
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat().TransformToBottom() + Vector3D.YAxis * pcStair.StairWidth)
                    {
                        Layer = drawing.GetLayer("PC 躯体轮廓"),
                    };
                    return ins;
                }).ToList());

            //前视图
            drawing.AddEntity(frontViewP, pcStair.LeftCircleHoles
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Front";
                    var blk = drawing.GetBlock(blkName);
                    // Front-view left holes use the section layer like the right-hand ones.
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat().TransformToFront())
                    {
                        Layer = drawing.GetLayer("PC 躯体剖面"),
                    };
                    return ins;
                }).ToList());

            drawing.AddEntity(backViewP, pcStair.LeftCircleHoles
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Front";
                    var blk = drawing.GetBlock(blkName);
                    // The 180-degree turn matches the right-hand holes in the back view.
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat().TransformToBack())
                    {
                        Layer = drawing.GetLayer("PC 躯体剖面"),
                        Rotation = System.Math.PI
                    };
                    return ins;
                }).ToList());

            //左侧吊装孔大样
            var leftDetailBasePos = rightDetailBasePos + Vector2D.YAxis * -5000 + Vector2D.XAxis * -840;
            // The left detail base lies 5000 below and 840 left of the right one, at (xO + 4060,
            // -5000). LeftCircleHoles must not be empty, or First() throws.
            drawing.AddEntity(leftDetailBasePos, pcStair.LeftCircleHoles.First().DrawDetails(drawing, pcStair));
            // This is the mirror of the right-hand split: bars left of the midpoint go to the left
            // hole detail. A bar exactly on the midpoint is taken by neither side.
            drawing.AddEntity(leftDetailBasePos, pcStair.ProtectHoleRebars.Select(x => x).Where(x => x.Center.X < -pcStair.StairLength.MmToFeet() * 0.5).First().DrawTopDetails(drawing, pcStair));
            foreach (var item in pcStair.ProtectHoleRebars.Select(x => x).Where(x => x.Center.X < -pcStair.StairLength.MmToFeet() * 0.5).ToList())
            {
                drawing.AddEntity(leftDetailBasePos, item.DrawFrontDetails(drawing, pcStair));
            }


            //俯视图 PC预埋螺母S31
            drawing.AddEntity(topBodyViewP, pcStair.S31s
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    // Up-facing S31 nuts appear in the top view with the fixed block "s31凹", not
                    // with a name taken from the item.
                    var ins = new DxfInsert(drawing.GetBlock("s31凹"), x.Location.GetPoint3DFloat())
                    {
                        Layer = drawing.GetLayer("PC 预埋螺母-S"),
                    };
                    return ins;
                }).ToList());

            //配筋图
            drawing.AddEntity(op, pcStair.S31s
                .Where(hole => hole.HostfaceNormal.Z > 0.99)
                .Select(x =>
                {
                    // The same nuts are shown in the reinforcement view through InsFrBlock at
                    // their front projection.
                    var ins = new DxfInsert(drawing.GetBlock("InsFrBlock"), x.Location.GetPoint3DFloat().TransformToFront())
                    {
                        Layer = drawing.GetLayer("PC 预埋螺母-S"),
                    };
                    return ins;
                }).ToList());

            // Nuts on faces whose normal points along -Y appear in the front view. Those facing +Y
            // appear in the back view below.
            drawing.AddEntity(frontViewP, pcStair.S31s
                .Where(hole => hole.HostfaceNormal.Y < -0.99)
                .Select(x =>
                {
                    var ins = new DxfInsert(drawing.GetBlock("s31凹"), x.Location.GetPoint3DFloat().TransformToFront())
                    {
                        Layer = drawing.GetLayer("PC 预埋螺母-S"),
                    };
                    return ins;
                }).ToList());

            drawing.AddEntity(backViewP, pcStair.S31s
                .Where(hole => hole.HostfaceNormal.Y > 0.99)
                .Select(x =>
                {
                    // Back-view nuts use TransformToBack on the outline layer and, unlike the hole
                    // blocks there, are not rotated.
                    var ins = new DxfInsert(drawing.GetBlock("s31凹"), x.Location.GetPoint3DFloat().TransformToBack())
                    {
                        Layer = drawing.GetLayer("PC 躯体轮廓"),
                    };
                    return ins;
                }).ToList());

            //仰视图 PC防浪槽
            drawing.AddEntity(bottomViewP, pcStair.FlowGrooves.Where(groove => groove.HostfaceNormal.Z < -0.99)
                .Select(x =>
                {
                    // Flow grooves are kept only on downward-facing faces (Z below -0.99). They
                    // use the -Bottom block and the same StairWidth shift as the bottom-view
                    // holes.
                    var blkName = $"{x.GetBlockName()}-Bottom";
                    var blk = drawing.GetBlock(blkName);
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat().TransformToBottom() + Vector3D.YAxis * pcStair.StairWidth)
                    {
                        Layer = drawing.GetLayer("PC 小口"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return ins;
                }).ToList());


            //左视图
            drawing.AddEntity(bottomBodyViewP, pcStair.FlowGrooves.Where(groove => groove.HostfaceNormal.Z < -0.99)
                .Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Left";
                    var blk = drawing.GetBlock(blkName);
                    // The left view's X runs over the stair height. Subtracting StairHeight places
                    // the grooves relative to the view's base point.
                    var ins = new DxfInsert(blk, x.Location.GetPoint3DFloat().TransformToLeft() - Vector3D.XAxis * pcStair.StairHeight)
                    {
                        Layer = drawing.GetLayer("PC 小口"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return ins;
                }).ToList());
            
            //**********//
            //* 配筋 *//
            //**********//
            var rowOffset = new Vector2D(0, -300);
            // The material list block's insertion point is 5000 up. The rebar schedule starts 520
            // below it.
            var tablePos = new Point2D(0, yO);
            {
                // The material list block is inserted at its own origin, relative to tablePos.
                drawing.AddEntity(tablePos, new DxfInsert(drawing.GetBlock(XBConfig.PCMaterialList))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText),
                });
            }

            //出筋表(左侧)
            tablePos = tablePos - new Vector2D(0, 520);

            // The S31 row appears only when nuts exist, and it shifts the schedule down one 300
            // row.
            if (pcStair.S31s.Count > 0)
            {
                //S31凹
                drawing.AddEntity(tablePos, new DxfText
                {
                    Text = "S31凹",
                    Style = drawing.DimTextStyle,
                    Layer = drawing.GetLayer(XBConfig.PCText),
                    HorizontalAlignment = TextHorizontalAlignment.Center,
                    VerticalAlignment = TextVerticalAlignment.Middle,
                    Height = 90,
                    WidthFactor = 0.7,
                    AlignmentPoint2 = new Point3D(-3250,-150,0)
                });

                //圆图例
                drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetBlock("s31凹"), (Point3D)(tablePos + new Vector2D(-2100, -150)))
                {
                    // This legend has an absolute point, tablePos - (2100, 150), and a zero base.
                    // That puts it on the same row centre, Y -150, as the texts placed relative to
                    // tablePos.
                    Layer = drawing.GetLayer(XBConfig.PCText),
                });

                //数量
                drawing.AddEntity(tablePos, new DxfText
                {
                    Text = $"{pcStair.S31s.Count}",
                    Style = drawing.DimTextStyle,
                    Layer = drawing.GetLayer(XBConfig.PCText),
                    HorizontalAlignment = TextHorizontalAlignment.Center,
                    VerticalAlignment = TextVerticalAlignment.Middle,
                    Height = 90,
                    WidthFactor = 0.7,
                    AlignmentPoint2 = new Point3D(-1750,-150,0)
                });

                //备注
                drawing.AddEntity(tablePos, new DxfText
                {
                    Text = "M20(O) L=150",
                    Style = drawing.DimTextStyle,
                    Layer = drawing.GetLayer(XBConfig.PCText),
                    HorizontalAlignment = TextHorizontalAlignment.Left,
                    VerticalAlignment = TextVerticalAlignment.Middle,
                    Height = 90,
                    WidthFactor = 0.7,
                    AlignmentPoint2 = new Point3D(-1450,-150,0)
                });

                // Moving tablePos down one row makes it the point where the schedule header block
                // goes.
                tablePos += rowOffset;
            }

            // scheduleLowerRight is where this upper table starts, 520 below the material list.
            var scheduleLowerRight = new Point2D(0, yO); //表格右下角
            scheduleLowerRight = scheduleLowerRight - new Vector2D(0, 520);
            //列数
            var numOfCol = (int)(scheduleLowerRight.Y - tablePos.Y) / 300;

            // numOfCol counts the 300-unit rows between scheduleLowerRight and tablePos. It is 1
            // when the S31 row was added and 0 otherwise, so this loop draws at most one line, 300
            // down.
            for (var col = 0; col < numOfCol; col++)
            {
                var y = -((col + 1) * 300);
                drawing.AddEntity(scheduleLowerRight, new DxfLine(new Point2D(-3650, y), new Point2D(0, y))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText)
                });
            }

            //绘制列竖线
            drawing.AddEntity(Point2D.Zero, new DxfLine(tablePos + new Vector2D(-1500, 0), tablePos + new Vector2D(-1500, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            // Dividers at X -1500, -1900, -2300, -2850, -3650 and 0 bound the S31 cells: the name
            // at -3250, the legend at -2100, the count at -1750 and the left-aligned note from
            // -1450.
            drawing.AddEntity(Point2D.Zero, new DxfLine(tablePos + new Vector2D(-1900, 0), tablePos + new Vector2D(-1900, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            drawing.AddEntity(Point2D.Zero, new DxfLine(tablePos + new Vector2D(-2300, 0), tablePos + new Vector2D(-2300, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            drawing.AddEntity(Point2D.Zero, new DxfLine(tablePos + new Vector2D(-2850, 0), tablePos + new Vector2D(-2850, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            drawing.AddEntity(Point2D.Zero, new DxfLine(tablePos + new Vector2D(-3650, 0), tablePos + new Vector2D(-3650, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            // Each divider rises numOfCol rows from tablePos, so without an S31 row its two end
            // points coincide.
            drawing.AddEntity(Point2D.Zero, new DxfLine(tablePos + new Vector2D(0, 0), tablePos + new Vector2D(0, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            // The header block goes at tablePos, after any S31 row, so its height depends on
            // whether nuts exist.
            drawing.AddEntity(tablePos, new DxfInsert(drawing.GetBlock(XBConfig.PCRebarSchedule))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });


            //R1出筋信息
            var rebar1FrontViewP = op + Vector2D.YAxis * -pcStair.StairHeight;

            // quality sums the rounded row totals and allNum sums the bar counts. handeKey is both
            // the next row number and the number shown in each bubble.
            double quality = 0;
            // Bar rows start 520 below the schedule header block.
            Point2D footerPos = tablePos - new Vector2D(0, 520);

            int handeKey = 1;
            int allNum = 0;
            
            #region NUM PC水平筋（X）
            // Row k sits between -(k-1)·300 and -k·300 below footerPos. The +150 puts text on the
            // row's centre line; for example, row 1 is at -150.
            drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetNumHeader($"{handeKey}"), (Point3D)(footerPos + new Vector2D(-3300, -handeKey * 300 + 150)))
            {
                // Cells are placed by X relative to footerPos: -3300 for the number, -2900
                // diameter, -1950 shape or note, -1000 count, -600 unit weight and -200 total
                // weight.
                Layer = drawing.GetLayer(XBConfig.PCText),
            });

            //钢筋直径
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar1s.First().Diameter}", new Point2D(-2900, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //具体下图
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"见下图", new Point2D(-1950, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle, EntityColors.Red));

            //根数
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.Rebar1s.Count()}", new Point2D(-1000, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //质量
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.Rebar1s.First().GetQuality().Round(2)}", new Point2D(-600, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //总重
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{(pcStair.Rebar1s.First().GetQuality() * pcStair.Rebar1s.Count()).Round(2)}", new Point2D(-200, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            // GetRebarDims draws the bar's dimensioned sketch, tagged with the same handeKey, at
            // rebar1FrontViewP. That point is one stair height below op.
            drawing.AddEntity(rebar1FrontViewP, pcStair.Rebar1s.First().GetRebarDims(drawing, handeKey));

            //PC水平筋（X） 前视图
            drawing.AddEntity(rebar1FrontViewP,
                pcStair.Rebar1s.Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Front";
                    var blk = drawing.GetBlock(blkName);
                    // In the sketch the bar block sits at Point3D.Zero relative to
                    // rebar1FrontViewP, not at its model centre as in the reinforcement view.
                    var ins = new DxfInsert(blk, Point3D.Zero)
                    {
                        Layer = drawing.GetLayer("PC 水平筋（X）"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return ins;
                }).First()
                );

            // This leader goes into the reinforcement view, with op as its base, and points at the
            // first Rebar1s bar there rather than at the sketch.
            var rebar1Leader = new DxfLeader(drawing.HeaderStyle)
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            };

            // The start is the first bar's centre in front projection, the same point used for
            // that bar's insert in the reinforcement view.
            Point3D leader_point = pcStair.Rebar1s.First().Center.GetPoint3DFloat().TransformToFront();

            // The arrow lands on the sloped part of the bar. It moves back past the start straight
            // and 30% of the way up the slope.
            Point3D leader_extend_Point = leader_point + new Vector3D(-pcStair.Rebar1s.First().StartStraightLength - pcStair.Rebar1s.First().SlopeHorizontalLength * 0.3, pcStair.Rebar1s.First().SlopeVerticalLength * 0.3, 0);
            // Leader shape: a diagonal runs down to (-200, -344), then a 75-unit horizontal
            // landing reaches the label point. The number bubble sits 50 further out. The leaders
            // below use the same offsets, mirrored where the sign is positive.
            Point3D leader_dim_point = (Point3D)new Point2D(leader_extend_Point.X - 275, leader_extend_Point.Y - 344);
            // For example, a landing point of (1000, 500) gives a diagonal to (800, 156) and a
            // label point of (725, 156). The bubble is then at (675, 156) and the spec text at
            // (675, 56).
            rebar1Leader.Origin = leader_extend_Point;
            rebar1Leader.Vertices.Add(rebar1Leader.Origin);
            rebar1Leader.Vertices.Add((Point3D)new Point2D(leader_extend_Point.X - 200, leader_extend_Point.Y - 344));
            rebar1Leader.Vertices.Add(leader_dim_point);
            // The arrow size is overridden on each leader instead of being taken from HeaderStyle
            // alone.
            rebar1Leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            drawing.AddEntity(op, rebar1Leader);

            DxfInsert Rebar1FrontLeaderText = new DxfInsert(drawing.GetNumHeader($"{handeKey}"), new Point3D(leader_dim_point.X - 50, leader_dim_point.Y, 0))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            };
            drawing.AddEntity(op, Rebar1FrontLeaderText);

            // The label is the grade prefix, the first bar's diameter, '@' and SteelBar_Num1_AT.
            drawing.AddEntity(op, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar1s.First().Diameter}@{pcStair.SteelBar_Num1_AT}", new Point2D(leader_dim_point.X - 50, leader_dim_point.Y - 100), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));
            
            // Each bar detail sketch sits 700 below the previous one.
            rebar1FrontViewP += Vector2D.YAxis * -700;
            #endregion

            #region 质量累计值
            // Each type's total is rounded to 2 places before it is summed. That makes the grand
            // total equal the sum of the printed row totals, rather than a separately rounded sum.
            // For example, 1.234 kg × 10 adds 12.34.
            quality += (pcStair.Rebar1s.First().GetQuality() * pcStair.Rebar1s.Count()).Round(2);
            #endregion

            #region 编号累计值
            // The counter advances after the row, so the next bar type takes the next row and
            // bubble number.
            handeKey += 1;
            #endregion

            #region 类型根数累计值
            allNum += pcStair.Rebar1s.Count();
            #endregion

            #region NUM PC水平筋（Y）
            drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetNumHeader($"{handeKey}"), (Point3D)(footerPos + new Vector2D(-3300, -handeKey * 300 + 150)))
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
            });

            //钢筋直径
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar2s.First().Diameter}", new Point2D(-2900, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //具体下图
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"见下图", new Point2D(-1950, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle, EntityColors.Red));

            //根数
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.Rebar2s.Count()}", new Point2D(-1000, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //质量
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.Rebar2s.First().GetQuality().Round(2)}", new Point2D(-600, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //总重
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{(pcStair.Rebar2s.First().GetQuality() * pcStair.Rebar2s.Count()).Round(2)}", new Point2D(-200, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            var RebarOff = Vector2D.Zero;
            // Here the dimensioning returns an offset. The bar block is shifted by that offset,
            // and the leader point is taken back by it, so the two stay aligned.
            drawing.AddEntity(rebar1FrontViewP, pcStair.Rebar2s.First().GetRebarDims(drawing, handeKey, out RebarOff));

            //PC水平筋（Y） 前视图
            drawing.AddEntity(rebar1FrontViewP,
                pcStair.Rebar2s.Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Front";
                    var blk = drawing.GetBlock(blkName);
                    var ins = new DxfInsert(blk, Point3D.Zero + (Vector3D)RebarOff)
                    {
                        Layer = drawing.GetLayer("PC 水平筋（Y）"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return ins;
                }).First());

            var rebar2Leader = new DxfLeader(drawing.HeaderStyle)
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            };

            Point3D leader_point_rebar2 = pcStair.Rebar2s.First().Center.GetPoint3DFloat().TransformToFront() - (Vector3D)RebarOff;
            // Rebar2's landing point is 40% up the slope instead of 30%. Its label goes up and to
            // the right (+275, +344), mirroring Rebar1's.
            Point3D leader_extend_Point_rebar2 = leader_point_rebar2 + new Vector3D(-pcStair.Rebar2s.First().StartStraightLength - pcStair.Rebar2s.First().SlopeHorizontalLength * 0.4, pcStair.Rebar2s.First().SlopeVerticalLength * 0.4, 0);
            Point3D leader_dim_point_rebar2 = (Point3D)new Point2D(leader_extend_Point_rebar2.X + 275, leader_extend_Point_rebar2.Y + 344);
            rebar2Leader.Origin = leader_extend_Point_rebar2;
            rebar2Leader.Vertices.Add(rebar2Leader.Origin);
            rebar2Leader.Vertices.Add((Point3D)new Point2D(leader_extend_Point_rebar2.X + 200, leader_extend_Point_rebar2.Y + 344));
            rebar2Leader.Vertices.Add(leader_dim_point_rebar2);
            rebar2Leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            drawing.AddEntity(op, rebar2Leader);

            // The bubble sits 50 to the right of the label point, matching the up-right direction.
            DxfInsert rebar2FrontLeaderText = new DxfInsert(drawing.GetNumHeader($"{handeKey}"), new Point3D(leader_dim_point_rebar2.X + 50, leader_dim_point_rebar2.Y, 0))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            };
            drawing.AddEntity(op, rebar2FrontLeaderText);

            // The spacing shown after '@' here is SteelBar_Num2_AT.
            drawing.AddEntity(op, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar2s.First().Diameter}@{pcStair.SteelBar_Num2_AT}", new Point2D(leader_dim_point_rebar2.X + 50, leader_dim_point_rebar2.Y + 100), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));




            // The sketch slot moves down 700 for the next dimensioned bar.
            rebar1FrontViewP += Vector2D.YAxis * -700;
            #endregion

            #region 质量累计值
            quality += (pcStair.Rebar2s.First().GetQuality() * pcStair.Rebar2s.Count()).Round(2);
            #endregion

            #region 编号累计值
            handeKey += 1;
            #endregion

            #region 类型根数累计值
            allNum += pcStair.Rebar2s.Count();
            #endregion


            // Each schedule row is one distinct bar shape: bars are grouped by length, hook group,
            // diameter and both hook lengths, and each group gets its own number handeKey + i.
            // GroupBy is lazy, so every Count() and ElementAt(i) below runs the grouping again.
            // The groups keep their first-appearance order, so row i always refers to the same
            // group.
            var printRebar3s = pcStair.Rebar3s.GroupBy(x => new { x.Length, Hook = x.Group(), x.Diameter, StartHookLength = x.StartHook.Length, EndHookLength = x.EndHook.Length });

            // Rows run handeKey, handeKey + 1 and so on, one per group. For example, with three
            // groups and handeKey 3, rows 3, 4 and 5 are written.
            for (int i = 0; i < printRebar3s.Count(); i++)
            {
                drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetNumHeader($"{handeKey + i}"), (Point3D)(footerPos + new Vector2D(-3300, -(handeKey + i) * 300 + 150)))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText),
                });

                //钢筋直径
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{XBConfig.III}{printRebar3s.ElementAt(i).Key.Diameter}", new Point2D(-2900, -(handeKey + i) * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                // The shape block is ScheduleRebar followed by the hook group number. It sits at
                // +100, 50 lower than the row's text line at +150.
                drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetBlock($"ScheduleRebar{printRebar3s.ElementAt(i).Key.Hook}"), (Point3D)(footerPos + new Vector2D(-1950.0, -(handeKey + i) * 300 + 100.0)))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText),
                });

                //长度
                if (printRebar3s.ElementAt(i).Key.Hook == 2)
                {
                    // Only groups whose hook group is 2 get a length written over the shape. Other
                    // groups show the shape block alone.
                    drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{printRebar3s.ElementAt(i).Key.Length}", new Point2D(-1950, -(handeKey + i) * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));
                }
                //根数
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{printRebar3s.ElementAt(i).Count()}", new Point2D(-1000, -(handeKey + i) * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                //质量
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{printRebar3s.ElementAt(i).First().GetQuality().Round(2)}", new Point2D(-600, -(handeKey + i) * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                //总重
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{(printRebar3s.ElementAt(i).First().GetQuality() * printRebar3s.ElementAt(i).Count()).Round(2)}", new Point2D(-200, -(handeKey + i) * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                var rebar3Leader = new DxfLeader(drawing.HeaderStyle)
                {
                    Layer = drawing.GetLayer(XBConfig.PCText)
                };

                // Each group's leader points at its leftmost bar, and then its lowest one.
                Point3D leader_point_rebar3 = printRebar3s
                    .ElementAt(i).Select(x => x).ToList()
                    .OrderBy(x => x.Center.X)
                    .ThenBy(x => x.Center.Z)
                    .First().Center.GetPoint3DFloat()
                    .TransformToFront();

                // There is no extension step here: the arrow lands on the bar centre itself, and
                // the label goes down-left like Rebar1's.
                Point3D leader_dim_point_rebar3 = (Point3D)new Point2D(leader_point_rebar3.X - 275, leader_point_rebar3.Y - 344);
                rebar3Leader.Origin = leader_point_rebar3;
                rebar3Leader.Vertices.Add(rebar3Leader.Origin);
                rebar3Leader.Vertices.Add((Point3D)new Point2D(leader_point_rebar3.X - 200, leader_point_rebar3.Y - 344));
                rebar3Leader.Vertices.Add(leader_dim_point_rebar3);
                rebar3Leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                drawing.AddEntity(op, rebar3Leader);

                DxfInsert rebar3FrontLeaderText = new DxfInsert(drawing.GetNumHeader($"{handeKey + i}"), new Point3D(leader_dim_point_rebar3.X - 50, leader_dim_point_rebar3.Y, 0))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText)
                };
                drawing.AddEntity(op, rebar3FrontLeaderText);

                // The label uses the group's own diameter and spacing number 3 for every group.
                drawing.AddEntity(op, PCStairExtensions.Addtext($"{XBConfig.III}{printRebar3s.ElementAt(i).Key.Diameter}@{pcStair.SteelBar_Num3_AT}", new Point2D(leader_dim_point_rebar3.X - 50, leader_dim_point_rebar3.Y - 100), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                // Each group's rounded total goes into quality and its count into allNum inside
                // the loop, so no group is counted twice.
                quality += (printRebar3s.ElementAt(i).First().GetQuality() * printRebar3s.ElementAt(i).Count()).Round(2);

                allNum += printRebar3s.ElementAt(i).Count();

            }

            // The loop used handeKey + i, so the counter is advanced afterwards by the number of
            // groups.
            handeKey += printRebar3s.Count();

            #region NUM PC配筋备用(1）
            drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetNumHeader($"{handeKey}"), (Point3D)(footerPos + new Vector2D(-3300, -handeKey * 300 + 150)))
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
            });

            //钢筋直径
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar4s.First().Diameter}", new Point2D(-2900, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //具体下图
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"见下图", new Point2D(-1950, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle, EntityColors.Red));
            //根数
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.Rebar4s.Count()}", new Point2D(-1000, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //质量
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.Rebar4s.First().GetQuality().Round(2)}", new Point2D(-600, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //总重
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{(pcStair.Rebar4s.First().GetQuality() * pcStair.Rebar4s.Count()).Round(2)}", new Point2D(-200, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            // Rebar4's sketch and bubble use handeKey after the Rebar3 groups, so its number
            // follows the last group.
            drawing.AddEntity(rebar1FrontViewP, pcStair.Rebar4s.First().GetRebarDims(drawing, handeKey));

            //PC配筋备用(1 前视图
            drawing.AddEntity(rebar1FrontViewP,
                pcStair.Rebar4s.Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Front";
                    var blk = drawing.GetBlock(blkName);
                    var ins = new DxfInsert(blk, Point3D.Zero)
                    {
                        Layer = drawing.GetLayer("PC 配筋备用(1)"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return ins;
                }).First()
                );

            var rebar4Leader = new DxfLeader(drawing.HeaderStyle)
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            };

            Point3D leader_point_rebar4 = pcStair.Rebar4s.First().Center.GetPoint3DFloat().TransformToFront();
            // The landing point is StartStraightLength left of the centre, less 50, and half a
            // diameter up. For example, a StartStraightLength of 400 and diameter 12 give an
            // offset of (-350, 6).
            Point3D leader_extend_Point_rebar4 = leader_point_rebar4 + new Vector3D(-pcStair.Rebar4s.First().StartStraightLength + 50, pcStair.Rebar4s.First().Diameter * 0.5, 0);
            Point3D leader_dim_point_rebar4 = (Point3D)new Point2D(leader_extend_Point_rebar4.X + 275, leader_extend_Point_rebar4.Y + 344);
            rebar4Leader.Origin = leader_extend_Point_rebar4;
            rebar4Leader.Vertices.Add(rebar4Leader.Origin);
            rebar4Leader.Vertices.Add((Point3D)new Point2D(leader_extend_Point_rebar4.X + 200, leader_extend_Point_rebar4.Y + 344));
            rebar4Leader.Vertices.Add(leader_dim_point_rebar4);
            rebar4Leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            drawing.AddEntity(op, rebar4Leader);

            // The bubble sits 50 to the right of the up-right label point.
            DxfInsert rebar4FrontLeaderText = new DxfInsert(drawing.GetNumHeader($"{handeKey}"), new Point3D(leader_dim_point_rebar4.X + 50, leader_dim_point_rebar4.Y, 0))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            };
            drawing.AddEntity(op, rebar4FrontLeaderText);

            // Rebar4's label takes its spacing from SteelBar_Num2_AT.
            drawing.AddEntity(op, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.Rebar4s.First().Diameter}@{pcStair.SteelBar_Num2_AT}", new Point2D(leader_dim_point_rebar4.X + 50, leader_dim_point_rebar4.Y + 100), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));



            rebar1FrontViewP += Vector2D.YAxis * -700;
            #endregion

            #region 质量累计值
            quality += (pcStair.Rebar4s.First().GetQuality() * pcStair.Rebar4s.Count()).Round(2);
            #endregion

            #region 编号累计值
            handeKey += 1;
            #endregion

            #region 类型根数累计值
            allNum += pcStair.Rebar4s.Count();
            #endregion

            #region NUM 
            drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetNumHeader($"{handeKey}"), (Point3D)(footerPos + new Vector2D(-3300, -handeKey * 300 + 150)))
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
            });

            // Bars under 7 mm get the XBConfig.I grade prefix in the schedule. All other bars get
            // XBConfig.III.
            var rebar6Leadertext = pcStair.Rebar6s.First().Diameter < 7 ? XBConfig.I : XBConfig.III;
            //钢筋直径
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{rebar6Leadertext}{pcStair.Rebar6s.First().Diameter}", new Point2D(-2900, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));


            // The straight-bar shape block is reused at half scale for tie bars.
            drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetBlock($"ScheduleRebar{0}"), (Point3D)(footerPos + new Vector2D(-1950.0, -handeKey * 300 + 100.0)))
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
                ScaleFactor = new Vector3D(0.5,0.5,0)
            });


            // The length is written on the shape, and the start hook length 220 further left and
            // 20 higher. Hoop rows use the same pattern for their height.
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.Rebar6s.First().Length}", new Point2D(-1950, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));


            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.Rebar6s.First().StartHook.Length}", new Point2D(-2170, -handeKey * 300 + 170), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //根数
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.Rebar6s.Count()}", new Point2D(-1000, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //质量
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.Rebar6s.First().GetQuality().Round(2)}", new Point2D(-600, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //总重
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{(pcStair.Rebar6s.First().GetQuality() * pcStair.Rebar6s.Count()).Round(2)}", new Point2D(-200, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            var rebar6Leader = new DxfLeader(drawing.HeaderStyle)
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            };

            // The leader targets the lowest tie bar in the upper half of the stair height,
            // converted to feet. At least one bar must lie above mid-height, or First() throws.
            var rebar6_modify_point = pcStair.Rebar6s.Where(x => x.Center.Z > pcStair.StairHeight.MmToFeet() * 0.5)
                .Select(x => x)
                .OrderBy(x => x.Center.Z).First().Center.GetPoint3DFloat();

            Point3D leader_point_rebar6 = rebar6_modify_point.TransformToFront();

            // The leader lands on that bar centre, and its label goes up-right.
            Point3D leader_dim_point_rebar6 = (Point3D)new Point2D(leader_point_rebar6.X + 275, leader_point_rebar6.Y + 344);
            rebar6Leader.Origin = leader_point_rebar6;
            rebar6Leader.Vertices.Add(rebar6Leader.Origin);
            rebar6Leader.Vertices.Add((Point3D)new Point2D(leader_point_rebar6.X + 200, leader_point_rebar6.Y + 344));
            rebar6Leader.Vertices.Add(leader_dim_point_rebar6);
            rebar6Leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            drawing.AddEntity(op, rebar6Leader);

            DxfInsert rebar6FrontLeaderText = new DxfInsert(drawing.GetNumHeader($"{handeKey}"), new Point3D(leader_dim_point_rebar6.X + 50, leader_dim_point_rebar6.Y, 0))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            };
            drawing.AddEntity(op, rebar6FrontLeaderText);

            // The label repeats the grade prefix chosen by diameter, with SteelBar_Num6_AT as the
            // spacing.
            drawing.AddEntity(op, PCStairExtensions.Addtext($"{rebar6Leadertext}{pcStair.Rebar6s.First().Diameter}@{pcStair.SteelBar_Num6_AT}", new Point2D(leader_dim_point_rebar6.X + 50, leader_dim_point_rebar6.Y + 100), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));


            // No sketch is drawn for tie bars, so the sketch slot rebar1FrontViewP stays where it
            // is.
            quality += (pcStair.Rebar6s.First().GetQuality() * pcStair.Rebar6s.Count()).Round(2);
            allNum += pcStair.Rebar6s.Count();
            handeKey += 1;

            #endregion

            #region HoopRebar
            // Hoop bars are split by their exact Name strings. A row, and a number, is only used
            // when bars with that name exist.
            var hoopRebars = pcStair.HoopRebars.Select(x => x).Where(x => x.Name == "楼梯右平台箍筋").ToList();

            // When no bar has this name, handeKey is left unchanged, so the later rows move up by
            // one.
            if (hoopRebars.Any())
            {
                #region NUM 
                drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetNumHeader($"{handeKey}"), (Point3D)(footerPos + new Vector2D(-3300, -handeKey * 300 + 150)))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText),
                });

                //钢筋直径
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{XBConfig.III}{hoopRebars.First().Diameter}", new Point2D(-2900, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));


                // The hoop row uses the single ScheduleHoopRebar shape block. Its width is written
                // at -1950 and its height at (-2190, +170).
                drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetBlock($"ScheduleHoopRebar"), (Point3D)(footerPos + new Vector2D(-1950.0, -handeKey * 300 + 100.0)))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText),
                });
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{hoopRebars.First().HoopRebarWidth}", new Point2D(-1950, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{hoopRebars.First().HoopRebarHeigh}", new Point2D(-2190, -handeKey * 300 + 170), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                //根数
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{hoopRebars.Count()}", new Point2D(-1000, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                //质量
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{hoopRebars.First().GetQuality().Round(2)}", new Point2D(-600, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                //总重
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{(hoopRebars.First().GetQuality() * hoopRebars.Count()).Round(2)}", new Point2D(-200, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                var hoopRebarsLeaderP = new DxfLeader(drawing.HeaderStyle)
                {
                    Layer = drawing.GetLayer(XBConfig.PCText)
                };

                // The leader lands on the right edge of the hoop, a quarter of its height up from
                // the centre.
                Point3D leader_point_hoopRebars =
                    hoopRebars.First().Center.GetPoint3DFloat().TransformToFront()
                    + Vector3D.XAxis * (hoopRebars.First().HoopRebarWidth * 0.5)
                    + Vector3D.YAxis * (hoopRebars.First().HoopRebarHeigh * 0.25);

                // The label goes up-right, as for the tie bars.
                Point3D leader_dim_point_hoopRebars = (Point3D)new Point2D(leader_point_hoopRebars.X + 275, leader_point_hoopRebars.Y + 344);
                hoopRebarsLeaderP.Origin = leader_point_hoopRebars;
                hoopRebarsLeaderP.Vertices.Add(hoopRebarsLeaderP.Origin);
                hoopRebarsLeaderP.Vertices.Add((Point3D)new Point2D(leader_point_hoopRebars.X + 200, leader_point_hoopRebars.Y + 344));
                hoopRebarsLeaderP.Vertices.Add(leader_dim_point_hoopRebars);
                hoopRebarsLeaderP.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                drawing.AddEntity(op, hoopRebarsLeaderP);

                DxfInsert hoopRebarsFrontLeaderText = new DxfInsert(drawing.GetNumHeader($"{handeKey}"), new Point3D(leader_dim_point_hoopRebars.X + 50, leader_dim_point_hoopRebars.Y, 0))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText)
                };
                drawing.AddEntity(op, hoopRebarsFrontLeaderText);

                // Hoop labels take their spacing from SteelBar_Num1_AT.
                drawing.AddEntity(op, PCStairExtensions.Addtext($"{XBConfig.III}{hoopRebars.First().Diameter}@{pcStair.SteelBar_Num1_AT}", new Point2D(leader_dim_point_hoopRebars.X + 50, leader_dim_point_hoopRebars.Y + 100), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                quality += (hoopRebars.First().GetQuality() * hoopRebars.Count()).Round(2);
                allNum += hoopRebars.Count();
                handeKey += 1;
                #endregion
            }

            #endregion

            #region HoopRebar
            // Same row layout as the block above, for bars with the other name. When both names
            // exist, this row comes second.
            var hoopRebars1 = pcStair.HoopRebars.Select(x => x).Where(x => x.Name == "楼梯左平台箍筋").ToList();

            if (hoopRebars1.Any())
            {
                #region NUM 
                drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetNumHeader($"{handeKey}"), (Point3D)(footerPos + new Vector2D(-3300, -handeKey * 300 + 150)))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText),
                });

                //钢筋直径
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{XBConfig.III}{hoopRebars1.First().Diameter}", new Point2D(-2900, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));


                // This row reuses the ScheduleHoopRebar shape and its width and height positions.
                drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetBlock($"ScheduleHoopRebar"), (Point3D)(footerPos + new Vector2D(-1950.0, -handeKey * 300 + 100.0)))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText),
                });
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{hoopRebars1.First().HoopRebarWidth}", new Point2D(-1950, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{hoopRebars1.First().HoopRebarHeigh}", new Point2D(-2190, -handeKey * 300 + 170), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                //根数
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{hoopRebars1.Count()}", new Point2D(-1000, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                //质量
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{hoopRebars1.First().GetQuality().Round(2)}", new Point2D(-600, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                //总重
                drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{(hoopRebars1.First().GetQuality() * hoopRebars1.Count()).Round(2)}", new Point2D(-200, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                var hoopRebarsLeaderP = new DxfLeader(drawing.HeaderStyle)
                {
                    Layer = drawing.GetLayer(XBConfig.PCText)
                };

                Point3D leader_point_hoopRebars =
                    hoopRebars1.First().Center.GetPoint3DFloat().TransformToFront()
                    + Vector3D.XAxis * (hoopRebars1.First().HoopRebarWidth * 0.5)
                    + Vector3D.YAxis * (hoopRebars1.First().HoopRebarHeigh * 0.25);

                Point3D leader_dim_point_hoopRebars = (Point3D)new Point2D(leader_point_hoopRebars.X + 275, leader_point_hoopRebars.Y + 344);
                hoopRebarsLeaderP.Origin = leader_point_hoopRebars;
                hoopRebarsLeaderP.Vertices.Add(hoopRebarsLeaderP.Origin);
                hoopRebarsLeaderP.Vertices.Add((Point3D)new Point2D(leader_point_hoopRebars.X + 200, leader_point_hoopRebars.Y + 344));
                hoopRebarsLeaderP.Vertices.Add(leader_dim_point_hoopRebars);
                hoopRebarsLeaderP.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                drawing.AddEntity(op, hoopRebarsLeaderP);

                DxfInsert hoopRebarsFrontLeaderText = new DxfInsert(drawing.GetNumHeader($"{handeKey}"), new Point3D(leader_dim_point_hoopRebars.X + 50, leader_dim_point_hoopRebars.Y, 0))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText)
                };
                drawing.AddEntity(op, hoopRebarsFrontLeaderText);

                // This row's spacing also comes from SteelBar_Num1_AT.
                drawing.AddEntity(op, PCStairExtensions.Addtext($"{XBConfig.III}{hoopRebars1.First().Diameter}@{pcStair.SteelBar_Num1_AT}", new Point2D(leader_dim_point_hoopRebars.X + 50, leader_dim_point_hoopRebars.Y + 100), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

                quality += (hoopRebars1.First().GetQuality() * hoopRebars1.Count()).Round(2);
                allNum += hoopRebars1.Count();
                handeKey += 1;
                #endregion
            }

            #endregion

            #region NUM 
            // ProtectStepRebars must not be empty here, because every First() below throws on an
            // empty set.
            drawing.AddEntity(Point2D.Zero, new DxfInsert(drawing.GetNumHeader($"{handeKey}"), (Point3D)(footerPos + new Vector2D(-3300, -handeKey * 300 + 150)))
            {
                Layer = drawing.GetLayer(XBConfig.PCText),
            });

            //钢筋直径
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.ProtectStepRebars.First().Diameter}", new Point2D(-2900, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //具体下图
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"见下图", new Point2D(-1950, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle, EntityColors.Red));

            //根数
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.ProtectStepRebars.Count()}", new Point2D(-1000, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //质量
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{pcStair.ProtectStepRebars.First().GetQuality().Round(2)}", new Point2D(-600, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            //总重
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{(pcStair.ProtectStepRebars.First().GetQuality() * pcStair.ProtectStepRebars.Count()).Round(2)}", new Point2D(-200, -handeKey * 300 + 150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));

            // This sketch goes into the current slot, 700 below Rebar4's, because the tie and hoop
            // rows draw no sketch.
            drawing.AddEntity(rebar1FrontViewP, pcStair.ProtectStepRebars.First().GetRebarDims(drawing, handeKey));

            //PC角筋 前视图
            drawing.AddEntity(rebar1FrontViewP,
                pcStair.ProtectStepRebars.Select(x =>
                {
                    var blkName = $"{x.GetBlockName()}-Front";
                    var blk = drawing.GetBlock(blkName);
                    var ins = new DxfInsert(blk, Point3D.Zero)
                    {
                        Layer = drawing.GetLayer("PC 护角筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return ins;
                }).First()
                );

            var protectStepRebarsLeader = new DxfLeader(drawing.HeaderStyle)
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            };

            // The leader points at the rightmost step bar, 80% back along its left straight.
            Point3D leader_point_protectStepRebars = pcStair.ProtectStepRebars.OrderBy(x => x.Center.X).Last().Center.GetPoint3DFloat().TransformToFront();

            Point3D leader_extend_Point_protectStepRebars = leader_point_protectStepRebars + Vector3D.XAxis * (-pcStair.ProtectStepRebars.First().LeftStraightLength * 0.8);
            // The label point is 275 left of and 344 below the landing point, so the label goes
            // down-left.
            Point3D leader_dim_point_protectStepRebars = (Point3D)new Point2D(leader_extend_Point_protectStepRebars.X - 275, leader_extend_Point_protectStepRebars.Y - 344);
            protectStepRebarsLeader.Origin = leader_extend_Point_protectStepRebars;
            protectStepRebarsLeader.Vertices.Add(protectStepRebarsLeader.Origin);
            protectStepRebarsLeader.Vertices.Add((Point3D)new Point2D(leader_extend_Point_protectStepRebars.X - 200, leader_extend_Point_protectStepRebars.Y - 344));
            protectStepRebarsLeader.Vertices.Add(leader_dim_point_protectStepRebars);
            protectStepRebarsLeader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            drawing.AddEntity(op, protectStepRebarsLeader);

            DxfInsert protectStepRebars1FrontLeaderText = new DxfInsert(drawing.GetNumHeader($"{handeKey}"), new Point3D(leader_dim_point_protectStepRebars.X - 50, leader_dim_point_protectStepRebars.Y, 0))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            };
            drawing.AddEntity(op, protectStepRebars1FrontLeaderText);

            // This label carries only the grade and diameter, with no spacing after it.
            drawing.AddEntity(op, PCStairExtensions.Addtext($"{XBConfig.III}{pcStair.ProtectStepRebars.First().Diameter}", new Point2D(leader_dim_point_protectStepRebars.X - 50, leader_dim_point_protectStepRebars.Y - 100), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));



            // This type's count is added to allNum in the totals region below, after the counter
            // advances.
            quality += (pcStair.ProtectStepRebars.First().GetQuality() * pcStair.ProtectStepRebars.Count()).Round(2);
            handeKey += 1;


            #endregion


            //合计
            #region 合计

            allNum += pcStair.ProtectStepRebars.Count();
            // After the last row, handeKey is one past the last row number. Moving down (handeKey
            // - 1) rows puts the -150 text offsets in the centre of the next free row. For
            // example, with 8 rows handeKey is 9, footerPos drops 2400, and the totals land in row
            // 9.
            footerPos += (handeKey - 1) * rowOffset;
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"合计", new Point2D(-3300, -150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{allNum}", new Point2D(-1000, -150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));
            // quality is printed with default double formatting and is not rounded again here.
            drawing.AddEntity(footerPos, PCStairExtensions.Addtext($"{quality}", new Point2D(-200, -150), 90, drawing.GetLayer(XBConfig.PCText), drawing.DimTextStyle));
            // footerPos moves to the bottom of the totals row, which is the lower edge of the
            // table.
            footerPos += rowOffset;

            // Recomputed from tablePos, so it equals the original footerPos, the top of the first
            // bar row.
            scheduleLowerRight = tablePos - new Vector2D(0, 520);

            // footerPos is now the bottom of the totals row, and scheduleLowerRight is the
            // original footerPos. This count therefore equals handeKey: every bar row plus the
            // totals row. For example, 8 rows plus the total gives 9 lines, 300 apart.
            numOfCol = (int)(scheduleLowerRight.Y - footerPos.Y) / 300;

            //绘制列表水平线
            for (var col = 0; col < numOfCol; col++)
            {
                var y = -((col + 1) * 300);
                // These lines span X -3500 to 0, narrower than the -3650 span of the upper table.
                drawing.AddEntity(scheduleLowerRight, new DxfLine(new Point2D(-3500, y), new Point2D(0, y))
                {
                    Layer = drawing.GetLayer(XBConfig.PCText)
                });
            }

            //绘制列表列竖线
            drawing.AddEntity(Point2D.Zero, new DxfLine(footerPos + new Vector2D(0, 0), footerPos + new Vector2D(0, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            // Dividers at X 0, -400, -800, -1200, -2700, -3100 and -3500 bound the cells whose
            // text sits at -200, -600, -1000, -1950, -2900 and -3300.
            drawing.AddEntity(Point2D.Zero, new DxfLine(footerPos + new Vector2D(-400, 0), footerPos + new Vector2D(-400, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            drawing.AddEntity(Point2D.Zero, new DxfLine(footerPos + new Vector2D(-800, 0), footerPos + new Vector2D(-800, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            drawing.AddEntity(Point2D.Zero, new DxfLine(footerPos + new Vector2D(-1200, 0), footerPos + new Vector2D(-1200, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            drawing.AddEntity(Point2D.Zero, new DxfLine(footerPos + new Vector2D(-2700, 0), footerPos + new Vector2D(-2700, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            drawing.AddEntity(Point2D.Zero, new DxfLine(footerPos + new Vector2D(-3100, 0), footerPos + new Vector2D(-3100, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            drawing.AddEntity(Point2D.Zero, new DxfLine(footerPos + new Vector2D(-3500, 0), footerPos + new Vector2D(-3500, numOfCol * 300))
            {
                Layer = drawing.GetLayer(XBConfig.PCText)
            });
            #endregion


            // The outer and inner frame rectangles are fixed in drawing units around yO. Views
            // that grow past them are not scaled.
            drawing.AddEntity(Point2D.Zero, DrawEx.GetRentangle(new Point2D(-15420, yO - 12300), new Point2D(2400, yO + 300), drawing.GetLayer("PC 图框")));
            // The inner frame runs from (-14820, yO - 12000) to (0, yO), the material list's
            // point. The outer frame adds margins of 600 left, 300 below, 2400 right and 300
            // above.
            drawing.AddEntity(Point2D.Zero, DrawEx.GetRentangle(new Point2D(-14820.0, yO - 12000.0), new Point2D(0.0, yO), drawing.GetLayer("PC 图框")));

            // The dialog opens only after the whole drawing is built, so cancelling it discards
            // all of that work.
            var save = new SaveFileDialog
            {
                Filter = "CAD图纸 (*.dwg)|*.dwg",
                DefaultExt = ".dwg",
                Title = "出图",
                FileName = fi1.Name
            };
            // Cancelling the dialog skips saving but still reports success. The default file name
            // is the instance name.
            if(save.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Save writes the ModelBase to the chosen path, and the dialog filter offers only
                // the .dwg type.
                drawing.Save(save.FileName);
            }

            return Result.Succeeded;
        }
    }
}

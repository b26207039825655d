/*
 * Builds one cross-section drawing of a PCQTCWall inside a ModelBase: a closed section outline, a
 * dashed beam outline, dimensions, block inserts for rebars and a sleeve, four marker lines beside
 * the sleeve, and an underlined title. The section origin is derived from the shared field
 * _leftViewOrigin. The shared field _offsetX both shifts the beam outline and chooses where beam
 * reinforcement is anchored, so both fields must be set before DrawView_A runs. Each rebar family
 * is filtered by its Name and turned into a DxfInsert of a "-Side" or "-Front" block placed
 * through PCQTCWallExtensions.TransformToLeft. Each insert is added relative to either the section
 * origin or the beam anchor, and at the end the section origin is stored in _acutViewOrigin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using XYZ = Autodesk.Revit.DB.XYZ;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.PCQTC.PCQTCExtension;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    /// <summary>
    /// 创建自保温墙图纸
    /// </summary>
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        /// <summary>
        /// Places the section 600 plus the wall width to the left of _leftViewOrigin, at the same
        /// Y. For example, a 200 wide wall with the left view at (10000, 0) puts the section origin
        /// at (9200, 0).
        /// </summary>
        private void DrawView_A(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            //最下层钢筋附加到横向偏移量
            int additional = 600 + pcqtcWall.Width;

            //区域中点
            var code = new Point2D(_leftViewOrigin.X - additional, _leftViewOrigin.Y);

            //左视图
            var plEnt = pcqtcWall.GetLeftViewVertex();

            // The section outline is closed so its last vertex joins the first; the beam outline
            // below is left open.
            var plEntDxf = new DxfLwPolyline
            {
                Closed = true,
                Layer = modelBase.GetLayer("PC 躯体剖面"),

            };

            plEntDxf.Vertices.AddRange(plEnt);

            //梁底筋虚线
            var beamVertex = pcqtcWall.GetBeamLeftViewVertex();
            var bmDxf = new DxfLwPolyline
            {
                Closed = false,
                Layer = modelBase.GetLayer("PC 梁虚线"),
            };

            bmDxf.Vertices.AddRange(beamVertex);

            // Only the beam outline is shifted horizontally by _offsetX; the section outline and
            // the dimensions from GetAcutViewDims sit at the unshifted origin.
            modelBase.AddEntity(code + new Vector2D(_offsetX, 0), bmDxf);

            modelBase.AddEntity(code, plEntDxf);

            modelBase.AddEntity(code, pcqtcWall.GetAcutViewDims(modelBase));


            // pointBeamView anchors all beam reinforcement. With Width 200 and BeamWidth 250, an
            // _offsetX of 0 shifts the anchor by +50. An _offsetX of 50 or -50 matches the
            // absolute difference of 50, so the anchor moves by _offsetX itself. Any other offset
            // leaves the anchor at the section origin.
            Point2D pointBeamView = new Point2D();

            //左视图的梁向外偏移为0
            if (Math.Abs(_offsetX) == 0)
            {
                pointBeamView = code + new Vector2D(pcqtcWall.BeamWidth - pcqtcWall.Width, 0);
            }
            //左视图的梁向外偏移量等于墙宽与梁宽之差，那么边筋之间的长度为梁的宽度
            else if (Math.Abs(_offsetX) == Math.Abs(pcqtcWall.Width - pcqtcWall.BeamWidth))
            {
                pointBeamView = code + new Vector2D(_offsetX, 0);
            }
            else
            {
                pointBeamView = code + new Vector2D(0, 0);
            }

            //西出填充墙连接钢筋
            var filterRebars = pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");

            // Only the first connection bar is drawn, and as a "-Front" block; the Any check keeps
            // First from throwing when no bar has this name.
            if (filterRebars.Any())
            {
                modelBase.AddEntity(code,
                    filterRebars
                    .Select(x =>
                    {
                        string modelBaseName = x.GetBlockName() + "-Front";
                        //DxfBlock 不需要区分钢筋类型
                        DxfBlock blk = modelBase.GetBlock(modelBaseName);

                        var ent = new DxfInsert(blk, PCQTCWallExtensions.TransformToLeft(x.Center))
                        {
                            Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                            Rotation = x.Normal.GetRotation(),
                        };
                        return ent;
                    }).First());
            }

            //墙身水平筋(用在墙柱主筋前,以防块压住钢筋)
            modelBase.AddEntity(code, pcqtcWall.StraightRebars.Where(x => x.Name == "水平分布钢筋")
                .Select(x =>
                {
                    // Every horizontal distribution bar is drawn, and ToList evaluates the query
                    // before it is handed to AddEntity.
                    string modelBaseName = x.GetBlockName() + "-Side";
                    //DxfBlock 不需要区分钢筋类型
                    DxfBlock blk = modelBase.GetBlock(modelBaseName);

                    var ent = new DxfInsert(blk, PCQTCWallExtensions.TransformToLeft(x.Center))
                    {
                        Layer = modelBase.GetLayer("PC 水平筋（X）"),
                        Rotation = x.Normal.GetRotation(),
                    };
                    return ent;
                }).ToList());


            //直筋
            modelBase.AddEntity(pointBeamView, pcqtcWall.StraightRebars.Where(x => x.Name == "梁配筋主筋")
                   .Select(x =>
                   {
                       // Every beam main bar is drawn relative to pointBeamView, so these bars
                       // move with whichever anchor case was chosen above.
                       string modelBaseName = x.GetBlockName() + "-Side";
                       //DxfBlock 不需要区分钢筋类型
                       DxfBlock blk = modelBase.GetBlock(modelBaseName);

                       var ent = new DxfInsert(blk, PCQTCWallExtensions.TransformToLeft(x.Center))
                       {
                           Layer = modelBase.GetLayer("PC 水平筋（X）"),
                           Rotation = x.Normal.GetRotation(),
                       };
                       return ent;
                   }).ToList());


            //梁主筋
            var uRebars = pcqtcWall.URears.Where(x => x.Name == "梁配筋箍筋");
            // Only the first bar of this name is drawn. The filter is repeated inside the call
            // instead of reusing uRebars, and it yields the same sequence.
            if (uRebars.Any())
            {
                modelBase.AddEntity(pointBeamView, pcqtcWall.URears.Where(x => x.Name == "梁配筋箍筋")
                    .Select(x =>
                    {
                        string modelBaseName = x.GetBlockName() + "-Side";
                        //DxfBlock 不需要区分钢筋类型
                        DxfBlock blk = modelBase.GetBlock(modelBaseName);

                        // The insertion point is the bar location moved down along Z by half its
                        // diameter, converted from millimetres to feet. For example, a 20 mm bar
                        // is lowered by 10 mm.
                        var ent = new DxfInsert(blk, PCQTCWallExtensions.TransformToLeft(x.Location + (-XYZ.BasisZ * x.Diameter.MmToFeet() / 2)))
                        {
                            // Rotation is fixed to the X axis here rather than taken from the bar.
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = XYZ.BasisX.GetRotation(),
                        };
                        return ent;
                    }).First());
            }
            //其它横向的筋
            foreach (var items in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "窗边竖向筋")
               .GroupBy(a => a.Location.Y))
            {
                // Anchored at the section origin, not at pointBeamView. Rotation uses the
                // direction perpendicular to both the first rebar line and the Z axis.
                modelBase.AddEntity(code, items.Select(x =>
                {
                    string modelBaseName = x.GetBlockName() + "-Side";
                    //DxfBlock 不需要区分钢筋类型
                    DxfBlock blk = modelBase.GetBlock(modelBaseName);

                    // Each group is placed at its bar's own location. FirstOrDefault draws one
                    // bar per distinct Y. Groups are never
                    // empty, so it never yields null.
                    var ent = new DxfInsert(blk, PCQTCWallExtensions.TransformToLeft(x.Location))
                    {
                        Layer = modelBase.GetLayer("PC 纵向筋"),
                        Rotation = (x.RebarLines.First().Direction.CrossProduct(XYZ.BasisZ)).GetRotation(),
                    };
                    return ent;
                }).FirstOrDefault());
            }

            //梁箍筋
            var filterHoopRebars = pcqtcWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            if (filterHoopRebars.Any())
            {
                // Only the first closed hoop is drawn, at its Center, without the half-diameter
                // drop used for the U-shaped bars.
                modelBase.AddEntity(pointBeamView, filterHoopRebars
                    .Select(x =>
                    {
                        string modelBaseName = x.GetBlockName() + "-Side";
                        //DxfBlock 不需要区分钢筋类型
                        DxfBlock blk = modelBase.GetBlock(modelBaseName);

                        var ent = new DxfInsert(blk, PCQTCWallExtensions.TransformToLeft(x.Center))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = XYZ.BasisX.GetRotation(),
                        };
                        return ent;
                    }).First());
            }

            //向图块插入左视图的梁底筋（U形筋）
            var filterRebarsB = pcqtcWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (filterRebarsB.Any())
            {
                modelBase.AddEntity(pointBeamView, filterRebarsB
                    .Select(x =>
                    {
                        //获取图块
                        string modelBaseName = x.GetBlockName() + "-Side";
                        //DxfBlock 不需要区分钢筋类型
                        DxfBlock blk = modelBase.GetBlock(modelBaseName);

                        // This uses the same half-diameter drop along Z as the other U-shaped
                        // bars, so both sets of U-shaped bars are placed the same way.
                        var ent = new DxfInsert(blk, PCQTCWallExtensions.TransformToLeft(x.Location + (-XYZ.BasisZ * x.Diameter.MmToFeet() / 2)))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = XYZ.BasisX.GetRotation(),
                        };
                        return ent;
                    }).First());
            }

            //梁底筋
            foreach (var items in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋")
               .GroupBy(a => a.Location.Z))
            {
                // Each Z group is added in full in one call, so grouping only sets the order of
                // the AddEntity calls. The Select is passed without ToList.
                modelBase.AddEntity(pointBeamView, items.Select(x =>
                {
                    string modelBaseName = x.GetBlockName() + "-Side";
                    //DxfBlock 不需要区分钢筋类型
                    DxfBlock blk = modelBase.GetBlock(modelBaseName);

                    var ent = new DxfInsert(blk, PCQTCWallExtensions.TransformToLeft(x.Location))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.RebarLines.First().Direction.GetRotation(),
                    };
                    return ent;
                }));
            }

            //梁底筋腰筋
            foreach (var items in pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋")
               .GroupBy(a => a.Center.Z))
            {
                // The bar centre is moved by LeftSideLength, converted from millimetres to feet,
                // in the negative X direction before the left transform is applied.
                modelBase.AddEntity(pointBeamView, items.Select(x =>
                {
                    string modelBaseName = x.GetBlockName() + "-Side";
                    //DxfBlock 不需要区分钢筋类型
                    DxfBlock blk = modelBase.GetBlock(modelBaseName);

                    //这里别改成TransformToRight
                    var ent = new DxfInsert(blk, PCQTCWallExtensions.TransformToLeft(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.Normal.GetRotation(),
                    };
                    return ent;
                }));
            }

            //梁底筋腰筋
            foreach (var items in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋")
               .GroupBy(a => a.Location.Z))
            {
                // This uses the same name as the straight waist bars above, but reads
                // ComplexShapeRebars. The point is taken from Location, and the rotation from the
                // first rebar line.
                modelBase.AddEntity(pointBeamView, items.Select(x =>
                {
                    string modelBaseName = x.GetBlockName() + "-Side";
                    //DxfBlock 不需要区分钢筋类型
                    DxfBlock blk = modelBase.GetBlock(modelBaseName);

                    var ent = new DxfInsert(blk, PCQTCWallExtensions.TransformToLeft(x.Location))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.RebarLines.First().Direction.GetRotation(),
                    };
                    return ent;
                }));
            }

            //出套筒
            if (pcqtcWall.Sleeves.Any())
            {
                // Only the first sleeve is drawn and measured; the marker lines are all derived
                // from this one sleeve.
                var filterSleeve = pcqtcWall.Sleeves.First();

                //获取图块
                string modelBaseNameSleeve = filterSleeve.GetBlockName() + "-Side";
                DxfBlock blkSleeve = modelBase.GetBlock(modelBaseNameSleeve);

                // The sleeve block is inserted L1 millimetres above the sleeve location, converted
                // to feet.
                modelBase.AddEntity(code, new DxfInsert(blkSleeve, PCQTCWallExtensions.TransformToLeft(filterSleeve.Location.Add(XYZ.BasisZ * filterSleeve.L1.MmToFeet())))
                {
                    // The four marker lines added after this insert share this layer and use
                    // millimetre coordinates relative to the section origin. With sw 300 and
                    // Height 200, sh is 500, so the two horizontal lines sit at y 480 and 464. All
                    // four lines start at x = sl - Width. The two sloped lines rise from sw + 34
                    // and sw + 59 on the sleeve side to BottomOffset + 34 and BottomOffset + 59 at
                    // x 0.
                    Layer = modelBase.GetLayer("PC 套筒"),
                });

                //B.画线
                //套筒的位置
                int sw = filterSleeve.Location.Z.FeetToMm(2);

                //套筒顶部的高度
                int sh = (filterSleeve.Height + sw);

                //套筒的宽度(墙心线,水平位置)
                //pcqtcWall.Width类似1950
                //filterSleeve.Location.Y类似0=>底至（0,0）点的距离
                //filterSleeve.OuterDiameter/2.0类似=30,套筒一半直径
                //1950 - 0)+ 30 = 1980(内圆中点距离东边1980mm)
                int sl = (pcqtcWall.Width - filterSleeve.Location.Y.FeetToMm(2)) + (int)(filterSleeve.OuterDiameter / 2.0);

                //A.标记直线起始左边的距离
                modelBase.AddEntity(code, new DxfLine(new Point2D(-pcqtcWall.Width + sl, sh - 20), new Point2D(0, sh - 20))
                {
                    Layer = modelBase.GetLayer("PC 套筒"),
                });
                //B.中间横线
                modelBase.AddEntity(code, new DxfLine(new Point2D(-pcqtcWall.Width + sl, sh - 36), new Point2D(0, sh - 36))
                {
                    Layer = modelBase.GetLayer("PC 套筒"),
                });
                //C. 向上伸出斜线
                modelBase.AddEntity(code, new DxfLine(new Point2D(-pcqtcWall.Width + sl, sw + 34), new Point2D(0, pcqtcWall.BottomOffset + 34))
                {
                    Layer = modelBase.GetLayer("PC 套筒"),
                });
                //D. 下伸出的斜线
                modelBase.AddEntity(code, new DxfLine(new Point2D(-pcqtcWall.Width + sl, sw + 59), new Point2D(0, pcqtcWall.BottomOffset + 59))
                {
                    Layer = modelBase.GetLayer("PC 套筒"),
                });
            }

            //底标题
            var dbtText = DrawEx.Addtext("A-断面图", new Point2D(-pcqtcWall.Width * 0.5, -600),
                ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            // The underline is built from the title's GetUnderline vertices and drawn as a
            // polyline with constant width 10.
            var dblwt = new DxfLwPolyline(dbtText.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10, //下划线的宽度
            };

            // The title is placed half the wall width to the left of the section origin and 600
            // below it, for example at (-100, -600) for a 200 wide wall.
            modelBase.AddEntity(code, dbtText);
            // After the title and underline are added, the section origin is written to
            // _acutViewOrigin, replacing any earlier value.
            modelBase.AddEntity(code, dblwt);
            //记录原点
            _acutViewOrigin = code;
        }

    }
}

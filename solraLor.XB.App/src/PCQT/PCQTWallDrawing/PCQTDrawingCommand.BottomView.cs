/*
 * Draws parts of a precast wall sheet into a ModelBase: the wall's bottom view, two level lines
 * with level signs and a height dimension, the sheet frame block, and the material table grid. The
 * view methods place their entities relative to origins read from the class fields
 * _backViewOrigin, _innerViewOrigin and _rightViewOrigin, so the values those fields hold at call
 * time decide where everything lands. Most entities are built in local coordinates and passed to
 * AddEntity with an origin point. The hatch boundary and the table's vertical lines are instead
 * computed in sheet coordinates. DrawMaterialTable leaves the table's lower point in
 * _pointMaterial.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Cad.Model;
using WW.Cad.Model.Objects;
using WW.Cad.Base;
using WW.Cad.IO;
using WW.Math;
using WW.Cad.Drawing;
using WW;
using System.Xml.XPath;
#endregion

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand: BaseCommand
    {
        #region 视图

        private void DrawBottmView(PCQTWall pcqtWall, ModelBase modelBase)
        {
            var off = 2000;
            // The bottom view shares the back view's X and sits 2000 units below it.
            var BtoViewOrigin = new Point2D(_backViewOrigin.X, _backViewOrigin.Y - off);
            var topViewVertex = pcqtWall.GetTopViewVertex(pcqtWall.Width, "填充墙柔性材料");
            // Negating X mirrors the top-view outline so it reads as seen from below. This one
            // list feeds both the wipeout polygon and the hatch boundary.
            var points = topViewVertex.Select(x => new Point2D(-x.X, x.Y)).ToList();
            var wipeout = new DxfWipeout()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary),
            };
            wipeout.SetWipeoutPolygon(points);
            modelBase.AddEntity(BtoViewOrigin,wipeout);
            if (pcqtWall.Sleeves.Any())
            {
                // Each sleeve is drawn as the block named after it with a "-Top" suffix. Its
                // location is first shifted along -X by Length + LeftSideLength, converted from mm
                // to feet, and then passed to TransformToBottom. For example, Length 3000 and
                // LeftSideLength 200 give a 3200 mm shift.
                modelBase.AddEntity(BtoViewOrigin,pcqtWall.Sleeves.Select(x =>
                {
                    var dxfName = x.GetBlockName() + "-Top";
                    var block = modelBase.GetBlock(dxfName);
                    var entity = new DxfInsert(block,
                        x.Location.Add(-XYZ.BasisX * (pcqtWall.Length + pcqtWall.LeftSideLength).MmToFeet()).TransformToBottom())
                    {
                        Layer = modelBase.GetLayer("PC 套筒")
                    };
                    return entity;
                }).ToList());
            }

            //添加填充
            var dxfHatch = new DxfHatch()
            {
                HatchPatternType = HatchPatternType.Predefined,
                HatchStyle = HatchStyle.Outer,
                Pattern = new DxfPattern("ANSI31"),
                Scale = 30.0,
                PixelSize = 7.0,
                Layer = modelBase.GetLayer(XBConfig.PCHatch)
            };
            // The hatch takes its settings from the first hatch inside the HatchBlock block.
            // CloneMissing copies any referenced objects the target model lacks into the same
            // model.
            var cloneContext = new CloneContext(modelBase.Model, modelBase.Model, ReferenceResolutionType.CloneMissing);
            dxfHatch.CopyFrom(modelBase.GetBlock(XBConfig.HatchBlock).Entities.FirstOrDefault(x => x is DxfHatch), cloneContext);
            modelBase.AddEntity(BtoViewOrigin, dxfHatch);
            // Boundary paths carried over by the copy are discarded. The new boundary adds
            // BtoViewOrigin to each outline point by hand: point (-500, 100) with origin (1000,
            // -2000) becomes (500, -1900).
            dxfHatch.BoundaryPaths.Clear();
            var _hatchPoints = points.Select(x => new Point2D(x.X + BtoViewOrigin.X, x.Y + BtoViewOrigin.Y)).ToList();
            dxfHatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath()
            {
                PolylineData = new DxfHatch.BoundaryPath.Polyline(_hatchPoints) { Closed = true },
                IsExternal = true,
                Type = BoundaryPathType.External | BoundaryPathType.Derived | BoundaryPathType.Polyline
            });
            // The title sits half the wall length to the left of the view origin and 600 below it.
            // Its underline comes from the text's own extents.
            var text = DrawEx.Addtext("仰视图", new Point2D(-pcqtWall.Length * 0.5, -600),
                ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            var underline = new DxfLwPolyline(text.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(BtoViewOrigin,text);
            modelBase.AddEntity(BtoViewOrigin, underline);
            // The dimensions are placed from an origin shifted left by the full wall Length.
            modelBase.AddEntity(new Point2D(BtoViewOrigin.X - pcqtWall.Length, BtoViewOrigin.Y), pcqtWall.GetBottomViewDims(modelBase));
        }
        #endregion
        #region 标高 轴线
        private void DrawLevelLine(PCQTWall pcqtWall, ModelBase modelBase)
        {
            // Both axis lines run locally from _innerViewOrigin.X to _rightViewOrigin.X+1500 and
            // are inserted at X -1100, so in sheet coordinates they start at
            // _innerViewOrigin.X-1100. The second line is raised by LevelHeight.
            modelBase.AddEntity(new Point2D(-1100, _innerViewOrigin.Y),//
                new DxfLine(new Point2D(_innerViewOrigin.X,0),new Point2D(_rightViewOrigin.X+1500,0)){Layer = modelBase.GetLayer("PC 轴线")});
            modelBase.AddEntity(new Point2D(-1100, _innerViewOrigin.Y+pcqtWall.LevelHeight),//
                new DxfLine(new Point2D(_innerViewOrigin.X,0),new Point2D(_rightViewOrigin.X+1500,0)){Layer = modelBase.GetLayer("PC 轴线")});
            // Each line gets its own half-scale level sign insert with its own attribute, and both
            // carry the text "结构标高". They are placed 170 right of _innerViewOrigin.X at each
            // line's height.
            var insert1 = new DxfInsert(modelBase.GetBlock("LevelSign"), new Point3D(-1000,0,0))
            {
                ScaleFactor = new Vector3D(0.5, 0.5, 0.5)
            };
            var dxfAttributeDefinition = new DxfAttributeDefinition("标高", new Point3D(-1100,125,0), 105)
            {
                Layer = modelBase.GetLayer(XBConfig.PCText)
            };
            insert1.Attributes.Add(new DxfAttribute(dxfAttributeDefinition, "结构标高"));

            var insert2 = new DxfInsert(modelBase.GetBlock("LevelSign"), new Point3D(-1000, 0, 0))
            {
                ScaleFactor = new Vector3D(0.5, 0.5, 0.5)
            };
            var dxfAttributeDefinition2 = new DxfAttributeDefinition("标高", new Point3D(-1100, 125, 0), 105)
            {
                Layer = modelBase.GetLayer(XBConfig.PCText)
            };
            insert2.Attributes.Add(new DxfAttribute(dxfAttributeDefinition2, "结构标高"));
            modelBase.AddEntity(new Point2D(_innerViewOrigin.X+170,_innerViewOrigin.Y),insert1);
            modelBase.AddEntity(new Point2D(_innerViewOrigin.X + 170, _innerViewOrigin.Y+pcqtWall.LevelHeight), insert2);

            // The aligned dimension spans 0 to LevelHeight on a vertical 300 left of
            // -LeftSideLength, with its dimension line offset by -200.
            modelBase.AddEntity(new Point2D(_innerViewOrigin.X,_innerViewOrigin.Y),
                DrawEx.AlignedDimension(new Point2D(-pcqtWall.LeftSideLength - 300,0),
                    new Point2D(-pcqtWall.LeftSideLength - 300, pcqtWall.LevelHeight), -200,
                    modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
        }
        #endregion

        #region 线框 材料表
        internal static void DrawWireframe(ModelBase modelBase, Point2D origin)
        {
            // The frame is scaled 0.2 in X and Y with a Z scale of 0. It is added at Point2D.Zero,
            // so origin is taken as a sheet coordinate.
            var wireframe = new DxfInsert(modelBase.GetBlock(XBConfig.PCA2), (Point3D)origin)
            {
                Layer = modelBase.GetLayer(XBConfig.PCDrawing),
                ScaleFactor = new Vector3D(0.2, 0.2, 0)
            };
            modelBase.AddEntity(Point2D.Zero, wireframe);
        }

        private void DrawMaterialTable(PCQTWall pcqtWall, ModelBase modelBase, Point2D origin)
        {
            int DwgMaterialHeight = 300;
            var scale = 300;
            // The column widths sum to 3650, matching tableWidth. They are laid out leftwards from
            // the right edge, so the first width is the rightmost column.
            List<int> col = new List<int> { 1500, 400, 400, 550, 800 };
            int tableWidth = 3650;
            var off = 520;
            
            // The table top is DwgFrameWidth-2400 to the right of origin and DwgFramHeight-300
            // above it.
            var tableOrigin = new Point2D(origin.X+(DwgFrameWidth-2400), origin.Y+(DwgFramHeight - DwgMaterialHeight));
            //创建表格
            var downOffset = new Vector2D(0, -scale);
            modelBase.AddEntity(tableOrigin, new DxfInsert(modelBase.GetBlock(XBConfig.PCMaterialList)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
            tableOrigin = tableOrigin - new Vector2D(0, off);
            // Rows start 520 below the header block. DrawMaterials gets the one-row step of -300
            // and returns the point below its last row.
            tableOrigin = DrawMaterials(pcqtWall, modelBase, downOffset, tableOrigin);
            //执行到这里 计算线条的数量 来创建水平直线
            //表格右上角点
            var tabletest = new Point2D(tableOrigin.X,origin.Y+(DwgFramHeight - DwgMaterialHeight));
            tabletest = tabletest - new Vector2D(0, off);
            // The cast applies to the height before the integer division by 300, so any remainder
            // is dropped. A drop of 900 gives 3 rows, and 1000 also gives 3.
            var rowCount = (int)(tabletest.Y - tableOrigin.Y) / scale;
            for (int i = 0; i < rowCount; i++)
            {
                var spaceOffset = -(i + 1) * scale;
                // Horizontal lines sit 300, 600 and so on below the top point and span 3650 to the
                // left. This loop draws no line on the top edge itself.
                modelBase.AddEntity(tabletest,new DxfLine(new Point2D(-tableWidth, spaceOffset), new Point2D(0, spaceOffset)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
            }
            //根据List数组的值 来创建竖直直线
            int X = 0;
            // The loop runs six times and draws lines at X offsets 0, 1500, 1900, 2300, 2850 and
            // 3650 left of tableOrigin. The guard avoids reading past the last width. Each line
            // rises rowCount*300 from the bottom point.
            for (int i = 0; i < col.Count + 1; i++)
            {
                modelBase.AddEntity(Point2D.Zero,new DxfLine(tableOrigin + new Vector2D(-X, 0), tableOrigin + new Vector2D(-X, rowCount * scale)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
                if (i != col.Count)
                {
                    X = X + col[i];
                }
            }
            // The table's bottom-right point is kept in _pointMaterial.
            _pointMaterial = tableOrigin;
        }
        #endregion
    }
}

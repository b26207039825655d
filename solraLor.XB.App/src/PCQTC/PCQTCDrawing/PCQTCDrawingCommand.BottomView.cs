/*
 * Draws the bottom view, the level lines with their elevation signs, the scaled drawing frame and
 * the lines of the material table into one shared ModelBase. Each view is placed from origin
 * fields held by the command (_backViewOrigin, _innerViewOrigin, _rightViewOrigin) and from the
 * frame size fields. The bottom view reuses the wall's top-view outline, mirrored in X, for its
 * wipeout and its hatch. The material table writes its header block, lets DrawMaterials fill rows
 * downward, then draws the grid to fit the returned point and stores that point in _pointMaterial.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using XYZ = Autodesk.Revit.DB.XYZ;
using solraLor.XB.App.PCQTC.PCQTCExtension;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        //Add 2022-3-16 绘制仰视图
        private void DrawBottmView(PCQTCWall pcqtcWall,ModelBase modelBase)
        {
            const int dist = 2000; //2m
            // The bottom view sits 2000 mm straight below the back view origin and shares its X.
            var BtoViewOrigin = new Point2D(_backViewOrigin.X, _backViewOrigin.Y - dist);

            var vertices = pcqtcWall.GetTopViewVertex(pcqtcWall.Width, "填充墙柔性材料");
            // Negating X mirrors the top-view outline left to right, giving the outline seen from
            // below; the same mirrored points feed both the wipeout and the hatch boundary.
            var pts = vertices.Select(x => new Point2D(-x.X, x.Y)).ToList();
            var wipeout = new DxfWipeout()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary),
            };
            wipeout.SetWipeoutPolygon(pts);
            modelBase.AddEntity(BtoViewOrigin, wipeout);
            //从上视图复制过来 2022-3-17
            if (pcqtcWall.Sleeves.Any())
            {
                modelBase.AddEntity(BtoViewOrigin, pcqtcWall.Sleeves.Select(x =>
                {
                    var blkName = x.GetBlockName() + "-Top"; //上下视图共用一个块
                    var blk = modelBase.GetBlock(blkName);
                    // Each sleeve location is first moved left by Length + LeftSideLength,
                    // converted from mm to feet for the Revit XYZ, then mapped by
                    // TransformToBottom; for example Length 3000 and LeftSideLength 200 shift it
                    // by 3200 mm.
                    var dxfInsert = new DxfInsert(blk,
                        pcqtcWall.TransformToBottom(x.Location.Add(-XYZ.BasisX * (pcqtcWall.Length +
                            pcqtcWall.LeftSideLength).MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 套筒")
                    };
                    return dxfInsert;
                }).ToList());
            }

            //Hatch
            var hatch = new DxfHatch()
            {
                HatchPatternType = HatchPatternType.Predefined,
                HatchStyle = HatchStyle.Outer,
                Pattern = new DxfPattern("ANSI31"),
                Scale = 30,
                PixelSize = 7,
                Layer = modelBase.GetLayer(XBConfig.PCHatch),
            };
            var cloneContext = new CloneContext(modelBase.Model, modelBase.Model, ReferenceResolutionType.CloneMissing);
            // Pattern and settings come from the first DxfHatch in the hatch block; if the block
            // holds none, FirstOrDefault passes null to CopyFrom.
            hatch.CopyFrom(modelBase.GetBlock(XBConfig.HatchBlock).Entities.FirstOrDefault(x => x is DxfHatch),
                cloneContext);

            modelBase.AddEntity(BtoViewOrigin, hatch);
            // Boundaries copied with the template are cleared so that only the wall outline bounds
            // the hatch.
            hatch.BoundaryPaths.Clear();
            // Unlike the other entities here, the boundary points are shifted by BtoViewOrigin by
            // hand, so the outline is given in absolute coordinates.
            var pts3 = pts.Select(x=>new Point2D(x.X + BtoViewOrigin.X,x.Y+BtoViewOrigin.Y)).ToList();
            hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath()
            {
                PolylineData = new DxfHatch.BoundaryPath.Polyline(pts3)
                {
                Closed=true
                },
                IsExternal=true,
                Type = BoundaryPathType.External | BoundaryPathType.Polyline | BoundaryPathType.Derived
            });
            //绘制图纸名和下划线  Add 2022-3-22
            var dxfText = DrawEx.Addtext("仰视图",
                new Point2D(-pcqtcWall.Length * 0.5,
                    -300 - 300),//加额外偏移
                ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText),
                modelBase.TitleStyle);
            // The underline polyline follows the points from the title text's GetUnderline and is
            // drawn 10 wide.
            var border = new DxfLwPolyline(dxfText.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(BtoViewOrigin, dxfText);
            modelBase.AddEntity(BtoViewOrigin, border);
            // The dimensions are placed one wall length to the left of the bottom view origin.
            modelBase.AddEntity(new Point2D(BtoViewOrigin.X - pcqtcWall.Length, BtoViewOrigin.Y),
                pcqtcWall.GetBottomViewDims(modelBase));
        }


        //Add2022-3-16绘制标高线
        private void DrawLevelLine(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            // Two level lines run from the inner view's X to 1500 past the right view origin; this
            // one marks the inner view base and the next one sits LevelHeight above it.
            modelBase.AddEntity(new Point2D(-1100, _innerViewOrigin.Y),
                new DxfLine(new Point2D(_innerViewOrigin.X, 0), new Point2D(_rightViewOrigin.X + 1500, 0))
                {
                    Layer = modelBase.GetLayer("PC 轴线"),
                });
            modelBase.AddEntity(new Point2D(-1100, _innerViewOrigin.Y + pcqtcWall.LevelHeight),
                new DxfLine(new Point2D(_innerViewOrigin.X, 0), new Point2D(_rightViewOrigin.X + 1500, 0))
                {
                    Layer = modelBase.GetLayer("PC 轴线")
                });
            var dyn2 = new DxfInsert(modelBase.GetBlock(XBConfig.LevelSign),
                new Point3D(-1100, 0, 0))
            {
                ScaleFactor = new Vector3D(0.5, 0.5, 0.5)
            };
            var att1 = new DxfAttributeDefinition(ConfigHelper.ComponetAttbuilt,
                new Point3D(-1100, 105 + 140, 0), 105)
            {
                Layer = modelBase.GetLayer(XBConfig.PCText)
            };
            // The lower sign shows the LevelOffset of the floor whose Number equals LevelId,
            // formatted invariantly; with no matching floor, the ?. leaves the attribute value
            // null.
            dyn2.Attributes.Add(new DxfAttribute(att1, XbInternalDBHelper.DataCenter.Floors
                .FirstOrDefault(x => x.Number == pcqtcWall.LevelId)?.LevelOffset.ToString(CultureInfo.InvariantCulture)));
            var dyn3 = new DxfInsert(modelBase.GetBlock(XBConfig.LevelSign),
                new Point3D(-1100, 0, 0))
            {
                ScaleFactor = new Vector3D(0.5, 0.5, 0.5)
            };
            var att2 = new DxfAttributeDefinition(ConfigHelper.ComponetAttbuilt,
                new Point3D(-1100, 105 + 140, 0), 105)
            {
                Layer = modelBase.GetLayer(XBConfig.PCText)
            };
            // The upper sign shows LevelOffset plus Input_Height; with no matching floor the
            // nullable sum is null and its ToString gives an empty string.
            dyn3.Attributes.Add(new DxfAttribute(att2,
                (XbInternalDBHelper.DataCenter.Floors.FirstOrDefault(x => x.Number == pcqtcWall.LevelId)?.LevelOffset + pcqtcWall.Input_Height.ToDouble()).ToString()));
            // Both signs sit 170 right of the inner view X, at the base and LevelHeight above it.
            modelBase.AddEntity(new Point2D(_innerViewOrigin.X + 170, _innerViewOrigin.Y), dyn2);
            modelBase.AddEntity(new Point2D(_innerViewOrigin.X + 170, _innerViewOrigin.Y + pcqtcWall.LevelHeight), dyn3);
            // A vertical dimension 300 left of the wall's left side measures the storey height
            // LevelHeight.
            modelBase.AddEntity(_innerViewOrigin,
                DrawEx.AlignedDimension(new Point2D(-pcqtcWall.LeftSideLength - 300, 0),
                    new Point2D(-pcqtcWall.LeftSideLength - 300, pcqtcWall.LevelHeight), -200, modelBase.DimSubStyle,
                    modelBase.GetLayer(XBConfig.PCDim)));
        }

        //Add 2022-3-16绘制线框图
        private void DrawWireframe(ModelBase modelBase,Point2D origin)
        {
            // The frame block is inserted at origin at one fifth size in X and Y with zero Z
            // scale, so AddEntity receives Point2D.Zero and adds no extra offset.
            var dyn4 = new DxfInsert(modelBase.GetBlock(XBConfig.PCA2), (Point3D)origin)
            {
                Layer = modelBase.GetLayer(XBConfig.PCDrawing),
                ScaleFactor = new Vector3D(0.2, 0.2, 0)
            };
            modelBase.AddEntity(Point2D.Zero, dyn4);
        }

        //Add2022-3-16材料统计表
        private void DrawMaterialTable(PCQTCWall pcqtcWall, ModelBase modelBase,Point2D origin)
        {
            const int heightHeader = 300;
            const int heightRow = 300;
            var colwidth = new List<int> { 1500, 400, 400, 550, 800 };
            const int tableWidth = 3650;
            const int title = 520; //表
            // The anchor sits 2400 left of the frame's right edge and one header height below its
            // top; the table columns grow leftward from it.
            var ptLayer = new Point2D(origin.X +(DwgFrameWidth- 2400),origin.Y + (DwgFramHeight - heightHeader));
            var offset = new Vector2D(0, -heightRow);
            modelBase.AddEntity(ptLayer, new DxfInsert(modelBase.GetBlock(XBConfig.PCMaterialList))
            {
                Layer = modelBase.GetLayer(XBConfig.PCText)
            });
            // Skip the 520-high title part of the header block before any row is written.
            ptLayer -= new Vector2D(0, title);
            // DrawMaterials steps down by offset for each row and returns the point below the last
            // row.
            ptLayer = DrawMaterials(pcqtcWall, modelBase, offset, ptLayer);
            var ptEndLayer = new Point2D(ptLayer.X,origin.Y+(DwgFramHeight-heightHeader));//表结束水平位置
            ptEndLayer -= new Vector2D(0, title); //表头不填充部分
            // The cast truncates the height before the integer division by 300; for example three
            // written rows give a height of 900 and rowCount 3.
            var rowCount = (int)(ptEndLayer.Y- ptLayer.Y)/heightRow;
            // One separator is drawn under each row, from 3650 left of the anchor to the anchor.
            for (var j = 0; j < rowCount; j++)
            {
                var ptY = -(j + 1) * heightRow;
                modelBase.AddEntity(ptEndLayer,
                    new DxfLine(new Point2D(-tableWidth, ptY), new Point2D(0, ptY))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    });
            }

            var midWidth = 0;
            // colwidth.Count + 1 gives six vertical lines at 0, 1500, 1900, 2300, 2850 and 3650
            // left of the bottom point, each rising rowCount rows; the widths sum to tableWidth,
            // so the last line meets the left ends of the separators.
            for (var i = 0; i < colwidth.Count + 1; i++)
            {
                modelBase.AddEntity(Point2D.Zero,
                    new DxfLine(ptLayer + new Vector2D(-midWidth, 0),
                        ptLayer + new Vector2D(-midWidth, rowCount * heightRow))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    });

                // The guard keeps the sixth, closing line from reading past the last column width.
                if (i != colwidth.Count)
                {
                    midWidth += colwidth[i];
                }
            }
            // The bottom point of the table is kept in _pointMaterial.
            _pointMaterial = ptLayer;
        }
    }
}

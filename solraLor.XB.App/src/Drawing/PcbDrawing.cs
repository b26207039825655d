/*
 * Builds a DWG drawing sheet for one precast slab picked in Revit. The slab data is read from the
 * picked family's extensible storage and initialised against a single ModelBase, which every later
 * step draws into through AddEntity with a placement offset. The sheet holds a template view at
 * the origin and a rebar view shifted right. Horizontal sections run below, vertical sections run
 * to the right, and then come a scaled frame block and three stacked tables. The rebar groups
 * collected while labelling the rebar view feed the rebar table. Each table call returns the point
 * where the next table starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WW.Cad.Drawing;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.Drawing
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using Autodesk.Windows;
    using Base;
    using DB;
    using Properties;
    using Utilities.Extension;
    using Utilities.Filters;
    using ExtensibleStorageEx = Utilities.Extension.ExtensibleStorageEx;

    /// <summary>
    /// Manual mode means Revit opens no transaction for this command; the code below only reads the
    /// model and writes a file.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PcbDrawing : BaseCommand
    {
        /// <summary>
        /// The button is enabled only when the base check passes and functionControl is non-empty
        /// and contains the slab marker text.
        /// </summary>
        protected override bool CanExecute(RibbonItem parameter)
        {
            if (!base.CanExecute(parameter)) return false;
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("叠合板")) return false;
            // When the tag is not a UIApplication, the command stays enabled without checking for
            // an open document; otherwise an active UI document is required.
            if (!(parameter.Tag is UIApplication app)) return true;
            if (app.ActiveUIDocument == null) return false;
            return true;
        }

        /// <summary>
        /// Lets the user pick the slab instance, then draws the template view, the rebar view, the
        /// sections, the frame and the tables in that order, and finally offers to save the sheet
        /// as DWG.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Reference pickObject;
            try
            {
                // The filter admits only family instances whose family has PCSlab data stored
                // under "pcFloorData", so the lookup below works on a picked element. A cancelled
                // pick raises an exception in Revit and ends up in the catch.
                pickObject = ActiveUIDocument.Selection.PickObject(ObjectType.Element,  new SelectionFilterByFunc(x => x is FamilyInstance instance && ExtensibleStorageEx.GetData<PCSlab>(instance.Symbol.Family, Resources.ExternalGuid, "pcFloorData") != null, true), "选择叠合板实例");
            }
            catch
            {
                return Result.Failed;
            }

            // Kept as a guard in case the pick returns no reference; the user is told to select a
            // slab instance.
            if (pickObject == null)
            {
                TaskDialog.Show("预制助手", "请选择叠合板实例");
                return Result.Failed;
            }

            // The slab data is read again from the picked instance's family, the same lookup the
            // selection filter used.
            var fi = ActiveDocument.GetElement(pickObject.ElementId) as FamilyInstance;
            var slab = ExtensibleStorageEx.GetData<PCSlab>(fi.Symbol.Family, Resources.ExternalGuid, "pcFloorData");

            var modelBase = new ModelBase();
            // Init is called with the model before any geometry or dimension query on the slab.
            slab.Init(modelBase);

            // Outline list: entry 0 serves as the outer edge (wipeout and external hatch path),
            // and the remaining entries are drawn as inner boundaries.
            var pcbTopPoints = slab.GetTop();

            var context = new CloneContext(modelBase.Model, modelBase.Model, ReferenceResolutionType.AsIs);

            // Gap between the template view and the rebar view: 600 per distinct integer X among
            // the outer outline's vertices beyond the first, plus 1500. A rectangle with two
            // distinct X values gives (2 - 1) * 600 + 1500 = 2100.
            var dist = (pcbTopPoints[0].Select(b => b.X.GetInt()).Distinct().Count() - 1) * 600 + 1500;

            // Zero offset; every template-view entity is placed relative to this point.
            Point2D offset = new Point2D();

            // Each bar becomes an insert of its "-Top" block at the bar centre, rotated by its
            // normal. Only Normal.X exactly 1 goes on the X layer; every other normal, including
            // -1, goes on the Y layer.
            modelBase.AddEntity(offset, slab.Rebars.Select(x => // 添加水平筋
            {
                var name = x.GetBlockName() + "-Top";
                var blockIndex = modelBase.GetBlock(name);
                var layerIndex = x.Normal.X == 1 ? modelBase.GetLayer("PC 水平筋（X）") : modelBase.GetLayer("PC 水平筋（Y）");
                var dxfInsert = new DxfInsert(blockIndex, x.Center.GetPoint3D())
                {
                    Layer = layerIndex,
                    Rotation = x.Normal.GetRotation()
                };
                return dxfInsert;
            }).ToList());

            // Dimensions are produced by the slab itself against the same model.
            modelBase.AddEntity(offset, slab.GetTopDims(modelBase));

            // The wipeout takes the outer outline, masking whatever lies beneath the slab area.
            modelBase.AddEntity(offset, new DxfWipeout() { Layer = modelBase.GetLayer("PC 躯体轮廓") }.Also(x => x.SetWipeoutPolygon(pcbTopPoints[0])));

            // The hatch is created with fixed settings and then copies properties from the first
            // hatch found in the configured hatch block, using the clone context over the same
            // model.
            var hatch = new DxfHatch
            {
                HatchPatternType = HatchPatternType.Predefined,
                HatchStyle = HatchStyle.Outer,
                Pattern = new DxfPattern("ANSI31"),
                Scale = 40,
                PixelSize = 8,
                Layer = modelBase.GetLayer(XBConfig.PCHatch)
            }.Also(x => x.CopyFrom(modelBase.GetBlock(XBConfig.HatchBlock).Entities.FirstOrDefault(e => e is DxfHatch), context));
            // 添加填充图案
            modelBase.AddEntity(offset, hatch);
            // The boundary paths are cleared after the hatch is added, so only the paths built
            // here remain. Their points are shifted by offset by hand; with offset at zero they
            // stay unchanged.
            hatch.BoundaryPaths.Clear();
            var outerEdge = pcbTopPoints[0].Select(x => new Point2D(x.X + offset.X, x.Y + offset.Y)).ToList();
            hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath()
            {
                PolylineData = new DxfHatch.BoundaryPath.Polyline(outerEdge)
                {
                    Closed = true,
                },
                IsExternal = true,
                Type = BoundaryPathType.External | BoundaryPathType.Polyline | BoundaryPathType.Derived
            });
            // 挑选第一个点位添加填充边界数据
            for (int i = 1; i < pcbTopPoints.Count; i++)
            {
                // Each inner outline is drawn as a closed boundary line and also added as a nested
                // hatch path. Under the Outer hatch style, nested paths make the hatch leave the
                // enclosed area empty.
                modelBase.AddEntity(offset, new DxfLwPolyline(pcbTopPoints[i]) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true }); //添加边界线
                var innerEdge = pcbTopPoints[i].Select(x => new Point2D(x.X + offset.X, x.Y + offset.Y)).ToList();
                hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath()
                {
                    PolylineData = new DxfHatch.BoundaryPath.Polyline(innerEdge)
                    {
                        Closed = true,
                    },
                    Type = BoundaryPathType.Polyline | BoundaryPathType.Derived | BoundaryPathType.Outermost,
                    IsOutermost = true
                });
            }

            // Circular openings are handled like inner outlines: a drawn circle plus a circular
            // hatch path.
            foreach (var hole in slab.CircleOpenings) // 图上孔洞
            {
                // The circle is placed at the hole centre with the hole radius, on the boundary
                // layer.
                modelBase.AddEntity(offset, new DxfCircle(hole.Location.GetPoint3D(), hole.Radius) {Layer = modelBase.GetLayer(XBConfig.PCBoundary)});
                var holeEdge = new DxfHatch.BoundaryPath // 孔洞边界线
                {
                    Type = BoundaryPathType.Polyline | BoundaryPathType.Derived | BoundaryPathType.Outermost,
                    IsOutermost = true
                };
                // The centre is shifted by offset for the same reason as the polyline paths above.
                holeEdge.Edges.Add(DxfHatch.BoundaryPath.ArcEdge.CreateCircle(hole.Location.GetPoint3D() + new Vector2D(offset.X, offset.Y), hole.Radius));
                hatch.BoundaryPaths.Add(holeEdge);
            }
            // 添加箭头
            modelBase.AddEntity(offset, new DxfInsert(modelBase.GetBlock(XBConfig.PCArrow), new Point3D(282, slab.Width - 332, 0)) {Layer = modelBase.GetLayer(XBConfig.PCText)});

            // 添加沉降区域
            slab.GetChamfers().ForEach(x =>
            {
                // Each chamfer outline is drawn as a closed polyline on the boundary layer; none
                // is added to the hatch.
                modelBase.AddEntity(offset, new DxfLwPolyline(x) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true});
            });
            // 添加文字标注-标题
            var titlepoint = DrawEx.Addtext("模板图", new Point2D(slab.Length * 0.5, -700), ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            // The underline is derived from the title text's extent and drawn 10 wide.
            var underline = new DxfLwPolyline(titlepoint.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(offset, titlepoint);
            modelBase.AddEntity(offset, underline);

            ////  配筋图
            // 偏移
            var rebarPositonOffset = offset + new Vector2D(slab.Length + dist, 0);

            // 添加上铁边界线
            for (int i = 0; i < pcbTopPoints.Count; i++)
            {
                // Unlike the template view, this loop starts at index 0, so the outer edge is
                // drawn as a line here instead of being hatched.
                modelBase.AddEntity(rebarPositonOffset, new DxfLwPolyline(pcbTopPoints[i]) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true }); //添加边界线
            }
            // 添加上铁孔洞
            foreach (var hole in slab.CircleOpenings) // 图上孔洞
            {
                // Circular holes appear in the rebar view as outlines only, with no hatch.
                modelBase.AddEntity(rebarPositonOffset, new DxfCircle(hole.Location.GetPoint3D(), hole.Radius) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
            }
            // 配筋图添加钢筋
            modelBase.AddEntity(rebarPositonOffset, slab.Rebars.Select(x => // 添加钢筋
            {
                // Same inserts as the template view, but the layers come from the configuration;
                // the exact-1 X test decides the layer the same way.
                var name = x.GetBlockName() + "-Top";
                var blockIndex = modelBase.GetBlock(name);
                var layerIndex = x.Normal.X == 1 ? modelBase.GetLayer(XBConfig.PCRebarX) : modelBase.GetLayer(XBConfig.PCRebarY);
                var dxfInsert = new DxfInsert(blockIndex, x.Center.GetPoint3D())
                {
                    Layer = layerIndex,
                    Rotation = x.Normal.GetRotation()
                };
                return dxfInsert;
            }).ToList());
            // 钢筋标注
            var xAtt = slab.Rebars.Where(x => Math.Abs(x.Normal.X) > 0.99).Select(x => x.Center.Y.FeetToMm(2)).Distinct().OrderBy(x => x).ToList(); ;
            var xLines = new List<int>();
            for (int i = 0; i < xAtt.Count - 1; i++)
            {
                xLines.Add((xAtt[i] + xAtt[i + 1]) / 2);
            }

            // Midpoints between X positions of bars running along Y. These are the free vertical
            // lanes used for the leaders of X-direction groups, so a leader does not lie on a bar.
            var yAtt = slab.Rebars.Where(x => Math.Abs(x.Normal.Y) > 0.99).Select(x => x.Center.X.FeetToMm(2)).Distinct().OrderBy(x => x).ToList(); ;
            var yLines = new List<int>();
            for (int i = 0; i < yAtt.Count - 1; i++)
            {
                yLines.Add((yAtt[i] + yAtt[i + 1]) / 2);
            }

            var groups = new List<GroupRebars>();
            // The anonymous-type key compares by value, so bars with equal length, hook class,
            // diameter and hook lengths share a group. Groups are numbered i + 1 in order of first
            // appearance, and that number is both the circle label and the table group.
            var rebarGroups = slab.Rebars.GroupBy(x => new { Length = x.Length, Hook = x.Group(), x.Diameter, StartLength = x.StartHook.Length, EndLength = x.EndHook.Length }); // 根据钢筋的属性进行分组
            for (int i = 0; i < rebarGroups.Count(); i++)
            {
                var dims = rebarGroups.ElementAt(i).Key;
                // Summary of the key, later paired with its bars for the rebar table.
                var group = new RebarGroup
                {
                    Length = dims.Length,
                    Diameter = dims.Diameter,
                    Hook = dims.Hook,
                    StartLength = dims.StartLength,
                    EndLength = dims.EndLength,
                };
                var rebars = new List<StraightRebar>();
                // 处理x方向的钢筋
                var subGroup = rebarGroups.ElementAt(i).Where(x => Math.Abs(x.Normal.X) > 0.99);
                // A group can hold bars in both directions; each direction gets its own leaders
                // and circle, both with the same number.
                if (subGroup.Any()) // 如果存在 X 方向钢筋
                {
                    rebars.AddRange(subGroup.ToList());
                    // Leaders for X bars end 700 above the slab's width edge.
                    var height = slab.Width + 700;
                    // Target X is the first bar's centre X in mm minus 20% of its length: a centre
                    // of 3000 and a length of 2000 give 2600.
                    var xGroupXTemp = subGroup.First().Center.X.Feet2Mm(2) - subGroup.First().Length * 0.2; // 取x方向的钢筋点位的x值
                    // Picks the free line nearest to a point 20% of a bar length left of the
                    // group's first bar. Each candidate is paired with its distance and sorted by
                    // that distance. If every line is already used, the target point itself is
                    // taken.
                    var xTouple = yLines.Select(x => new Point2D(x, Math.Abs(x - xGroupXTemp))).OrderBy(x => x.Y).ToList(); // 差值匹配最近线组
                    var xGroupX = xTouple.Any() ? xTouple.First().X : xGroupXTemp; // 匹配点
                    // The chosen lane is removed from the shared list, so a later group cannot
                    // reuse it; the cast restores the int the lane came from.
                    if (xTouple.Any()) yLines.Remove((int)xTouple.First().X);
                    // 添加线
                    foreach (var item in subGroup)
                    {
                        // One vertical leader per bar, running from the bar's Y at the chosen lane
                        // up to the common height. The arrow size is set after the leader is
                        // added.
                        var line = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) }.Also(x =>
                        {
                            x.Origin = new Point2D(xGroupX, item.Center.Y.Feet2Mm(2));
                            x.Vertices.Add(x.Origin);
                            x.Vertices.Add(new Point2D(xGroupX, height));
                            modelBase.AddEntity(rebarPositonOffset, x);
                            x.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                        });
                    }
                    // 添加圆形标识
                    var point = new DxfInsert(modelBase.GetHeader($"{i + 1}", ModelBase.HeaderRadius, ModelBase.HeaderText),
                        new Point2D(xGroupX, height + ModelBase.HeaderRadius))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    };
                    modelBase.AddEntity(rebarPositonOffset, point);
                }

                // Y-direction bars of the same group are labelled to the left of the slab using
                // the X-bar midpoints as lanes.
                var subGroupY = rebarGroups.ElementAt(i).Where(x => Math.Abs(x.Normal.Y) > 0.99); //添加Y方向的钢筋标注
                if (subGroupY.Any()) // 如果存在Y方向剩余钢筋
                {
                    rebars.AddRange(subGroupY.ToList());
                    // Horizontal leaders end 700 left of the slab's origin edge.
                    var width = -700;
                    // Target Y is 20% of the first bar's length below its centre Y, with the same
                    // lane matching and fallback as for X bars.
                    var yGroupYTemp = subGroupY.First().Center.Y.Feet2Mm(2) - subGroupY.First().Length * 0.2; // 取Y方向的钢筋点位的Y值
                    var yTouple = xLines.Select(x => new Point2D(x, Math.Abs(x - yGroupYTemp))).OrderBy(x => x.Y).ToList(); // 差值匹配最近线组
                    var yGroupY = yTouple.Any() ? yTouple.First().X : yGroupYTemp; // 匹配点
                    // The lane is taken out of the shared list so each group gets its own.
                    if (yTouple.Any()) xLines.Remove((int)yTouple.First().X);
                    // 添加线
                    foreach (var item in subGroupY)
                    {
                        var line = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) }.Also(x =>
                        {
                            // Each leader starts at the bar's X on the chosen lane and runs left
                            // to the common end.
                            x.Origin = new Point2D(item.Center.X.Feet2Mm(2), yGroupY);
                            x.Vertices.Add(x.Origin);
                            x.Vertices.Add(new Point2D(width, yGroupY));
                            modelBase.AddEntity(rebarPositonOffset, x);
                            x.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                        });
                    }
                    // 添加圆形标识
                    var point = new DxfInsert(modelBase.GetHeader($"{i + 1}", ModelBase.HeaderRadius, ModelBase.HeaderText),
                        new Point2D(width - ModelBase.HeaderRadius, yGroupY))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    };
                    modelBase.AddEntity(rebarPositonOffset, point);
                }
                // Bars of both directions are collected, so the rebar table sees the whole group.
                groups.Add(new GroupRebars
                {
                    Group = group,
                    Rebars = rebars,
                });
            }
            // 添加配筋尺寸
            modelBase.AddEntity(rebarPositonOffset, slab.GetRebarDims(modelBase, rebarPositonOffset));
            // 添加文本标题和底线
            var titlePoint1 = DrawEx.Addtext("配筋图", new Point2D(slab.Length * 0.5, -700), ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            var underline1 = new DxfLwPolyline(titlePoint1.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(rebarPositonOffset, titlePoint1);
            modelBase.AddEntity(rebarPositonOffset, underline1);

            // Electrical box inserts are placed in both views at the box locations.
            modelBase.AddEntity(offset, slab.ElectricalBoxs.Select(x => // 添加86盒
            {
                var dxfInsert = new DxfInsert(modelBase.GetBlock(XBConfig.PC86), x.Location.GetPoint3D())
                {
                    Layer = modelBase.GetLayer(XBConfig.PCElectricalBox)
                };
                return dxfInsert;
            }));
            modelBase.AddEntity(rebarPositonOffset, slab.ElectricalBoxs.Select(x => // 添加86盒
            {
                var dxfInsert = new DxfInsert(modelBase.GetBlock(XBConfig.PC86), x.Location.GetPoint3D())
                {
                    Layer = modelBase.GetLayer(XBConfig.PCElectricalBox)
                };
                return dxfInsert;
            }));

            // 添加86盒尺寸
            modelBase.AddEntity(offset, slab.GetElectricalBoxDims(modelBase));

            // Truss bars are inserted only in the template view, all on one fixed layer.
            modelBase.AddEntity(offset, slab.TrussRebars.Select(x => // 添加桁架筋
            {
                var name = x.GetBlockName() + "-Top";
                var blockIndex = modelBase.GetBlock(name);
                var layerIndex = modelBase.GetLayer("PC 桁架筋");
                var dxfInsert = new DxfInsert(blockIndex, x.Center.GetPoint3D())
                {
                    Layer = layerIndex,
                    Rotation = x.Normal.GetRotation()
                };
                return dxfInsert;
            }));
            // 桁架筋标签
            if (slab.TrussRebars.FirstOrDefault()?.Normal.X == 1)
            {
                // Truss bars run along X here; same-length bars form a group, and groups are
                // ordered by the first bar's Y. Group i gets its leaders at X = Length / 2 + 300 +
                // 200i, so a 3000-long slab uses 1800, 2000 and so on.
                var subGroup = slab.TrussRebars.GroupBy(x => x.Length).OrderBy(x => x.First().Center.Y); // 获取同种长度的桁架筋组
                var height = slab.Width + 700;

                for (int i = 0; i < subGroup.Count(); i++)
                {
                    var xGroupX = slab.Length * 0.5 + 300 + i * 200;
                    // 添加线
                    foreach (var item in subGroup.ElementAt(i))
                    {
                        var line = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) }.Also(x =>
                        {
                            x.Origin = new Point2D(xGroupX, item.Center.Y.Feet2Mm(2));
                            x.Vertices.Add(x.Origin);
                            x.Vertices.Add(new Point2D(xGroupX, height));
                            modelBase.AddEntity(offset, x);
                            x.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                        });
                    }
                    // 添加圆形标识
                    var point = new DxfInsert(modelBase.GetHeader($"D{subGroup.ElementAt(i).Key / 100}", ModelBase.HeaderRadius, ModelBase.HeaderTrussText),
                        new Point2D(xGroupX, height + ModelBase.HeaderRadius))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    };
                    modelBase.AddEntity(offset, point);
                }
            }
            else
            {
                // Also reached when there are no truss bars, because the null-conditional gives
                // null and null == 1 is false; the loop then draws nothing.
                var subGroup = slab.TrussRebars.GroupBy(x => x.Length).OrderBy(x => x.First().Center.X); // 获取同种长度的桁架筋组
                var width = -700;
                for (int i = 0; i < subGroup.Count(); i++)
                {
                    // Groups are ordered by X, and their horizontal lanes sit at Width / 2 + 300 +
                    // 200i, ending 700 left of the slab.
                    var xGroupY = slab.Width * 0.5 + 300 + i * 200;
                    // 添加线
                    foreach (var item in subGroup.ElementAt(i))
                    {
                        var line = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) }.Also(x =>
                        {
                            x.Origin = new Point2D(item.Center.X.Feet2Mm(2), xGroupY);
                            x.Vertices.Add(x.Origin);
                            x.Vertices.Add(new Point2D(width, xGroupY));
                            modelBase.AddEntity(offset, x);
                            x.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                        });
                    }
                    // 添加圆形标识
                    var point = new DxfInsert(modelBase.GetHeader($"D{subGroup.ElementAt(i).Key / 100}", ModelBase.HeaderRadius, ModelBase.HeaderTrussText),
                        new Point2D(width - ModelBase.HeaderRadius, xGroupY))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    };
                    modelBase.AddEntity(offset, point);
                }
            }

            // Hang points come from the slab itself.
            modelBase.AddEntity(offset, slab.GetTrussHangPoints(modelBase));
            ////// 添加断面图
            var sectionPosition = offset + new Vector2D(0, -1600);
            //////添加水平断面
            var horPosDic = slab.HorizontalSections(modelBase, sectionPosition);
            // Each key is the Y position of a horizontal cut in the template view. It gets a
            // rotated section mark 900 left of the slab and the next section number. Its section
            // drawing and title go at sectionPosition, which starts 1600 below the origin.
            foreach (var pair in horPosDic)
            {
                var sectionNum = modelBase.GetSectionNum();
                // The mark is rotated by the negative angle of the Y axis so it points along the
                // cut.
                modelBase.AddEntity(offset + new Vector2D(-900, pair.Key), new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), Point3D.Zero) { Rotation = -Vector2D.YAxis.GetAngle(), Layer = modelBase.GetLayer(XBConfig.PCText) });
                modelBase.AddEntity(offset, DrawEx.Addtext($"{sectionNum}", new Point2D(-800, pair.Key + 50), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                var hortxt = $"{sectionNum}-{sectionNum}断面图";
                var horsecTit = DrawEx.Addtext(hortxt, new Point2D(slab.Length / 2, -250), 105, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
                modelBase.AddEntity(sectionPosition, horsecTit);
                var secUl = new DxfLwPolyline(horsecTit.GetUnderline())
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText),
                    ConstantWidth = 20
                };
                // The underline is added with a zero offset, unlike its title.
                modelBase.AddEntity(Point2D.Zero, secUl);
                modelBase.AddEntity(sectionPosition, pair.Value);
                // Each further horizontal section sits 800 below the previous one.
                sectionPosition += new Vector2D(0, -800);
            }

            //////添加竖直断面
            var verticalPosition = offset + new Vector2D(slab.Length + 600, 0);
            // Vertical sections start 600 right of the slab, keyed by the X position of each cut
            // in the template view.
            var verPosDic = slab.VerticalSections(modelBase, verticalPosition);
            foreach (var pair in verPosDic)
            {
                var sectionNum = modelBase.GetSectionNum();
                // The unrotated mark goes 900 below the slab at the cut's X, with its number 100
                // higher.
                modelBase.AddEntity(offset + new Vector2D(pair.Key, -900), new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), Point3D.Zero) { Layer = modelBase.GetLayer(XBConfig.PCText) });
                modelBase.AddEntity(offset, DrawEx.Addtext($"{sectionNum}", new Point2D(pair.Key - 50, -800), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                var vertxt = $"{sectionNum}-{sectionNum}断面图";
                // The title is centred on half the slab thickness, since a vertical section is as
                // wide as the slab is thick.
                var versecTit = DrawEx.Addtext(vertxt, new Point2D(slab.Thickness / 2.0, -500), 105, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
                modelBase.AddEntity(verticalPosition, versecTit);
                var secUl = new DxfLwPolyline(versecTit.GetUnderline())
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText),
                    ConstantWidth = 20
                };
                modelBase.AddEntity(Point2D.Zero, secUl);
                modelBase.AddEntity(verticalPosition, pair.Value);
                // Each further vertical section sits 600 to the right of the previous one.
                verticalPosition += new Vector2D(600, 0);
            }

            // Frame insertion point, from slab size and dist. Length 3000, Width 2000 and dist
            // 2100 give X = 6000 + 2100 + 6700 - 17820 = -3020 and Y = -(12600 - 2000 - 3000) =
            // -7600.
            var scaleReferLinePoints = new Point2D(slab.Length * 2 + dist + 3500+800+2400 -17820, -(12600 - slab.Width - 3000)); //比例尺点
            // The frame block is inserted at one fifth scale in X and Y.
            modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(XBConfig.PCA2), scaleReferLinePoints) { Layer = modelBase.GetLayer(XBConfig.PCDrawing), ScaleFactor = new Vector3D(0.2, 0.2, 0) });

            // Tables start at a fixed offset from the frame point: the example above gives (12400,
            // 4700).
            var recTablePoints = new Point2D(scaleReferLinePoints.X + 15420, scaleReferLinePoints.Y + 12300);
            // Each table call returns the point below itself; 70 is subtracted between tables as a
            // gap.
            recTablePoints = slab.AddMaterialTable(modelBase, recTablePoints); // 添加材料表
            var moveVector = new Vector2D(0, 70);
            recTablePoints -= moveVector;
            recTablePoints = slab.AddRebarTable(modelBase, recTablePoints, groups); //添加钢筋表
            recTablePoints -= moveVector;
            // The info table hangs down-left from the given point and is 2700 tall.
            AddSlabInfoTable(slab, modelBase, recTablePoints, fi.Name); // 添加构件信息表
            // Moves below the info table, where the hatch block is inserted another 70 lower.
            recTablePoints += new Vector2D(0, -2700);
            modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(XBConfig.HatchBlock), recTablePoints-moveVector));


            // The dialog proposes the instance name as the file name.
            var saveAsFileDialog = new SaveFileDialog
            {
                Filter = @"CAD图纸 (*.dwg)|*.dwg",
                DefaultExt = ".dwg",
                Title = @"楼板出图",
                FileName = fi.Name
            };
            // Cancelling writes nothing, but the command still reports success.
            if (saveAsFileDialog.ShowDialog() == DialogResult.OK)
            {
                modelBase.Save(saveAsFileDialog.FileName);
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Draws a 2700 × 2700 grid of nine 300-high rows whose top-right corner is pointSchedule,
        /// and fills each row with a label, a unit and a value from the slab.
        /// </summary>
        private void AddSlabInfoTable(PCSlab pCSlab, ModelBase modelBase, Point2D pointSchedule, string name)
        {
            // 底线和竖线高度
            var lineYHeight = -2700;
            // Table width; the grid spans x from -2700 to 0 relative to the anchor.
            var lineXHeight = -2700;
            var lineRowHeight = 300;
            var layer = modelBase.GetLayer(XBConfig.PCText);
            // Concrete volume in m³: plan area minus circular and rectangular openings, times
            // thickness, divided by 1000³, rounded to 2 places. A 3000 × 2000 × 60 slab without
            // openings gives 0.36.
            var square = Math.Round((pCSlab.Width * pCSlab.Length - pCSlab.CircleOpenings.Sum(x => Math.PI * x.Radius * x.Radius) - pCSlab.RectangleOpenings.Sum(x => x.Length * x.Width)) * pCSlab.Thickness / Math.Pow(1000, 3), 2);
            //绘制表格
            modelBase.AddEntity(Point2D.Zero, new DxfLine(pointSchedule + new Vector2D(lineXHeight, 0), pointSchedule + new Vector2D(lineXHeight, lineYHeight)) {Layer = modelBase.GetLayer(XBConfig.PCText)});
            // Right border over the full height; the left border was drawn just before.
            modelBase.AddEntity(Point2D.Zero, new DxfLine(pointSchedule + new Vector2D(0, 0), pointSchedule + new Vector2D(0, lineYHeight)) { Layer = modelBase.GetLayer(XBConfig.PCText)});
            // The label/unit divider starts below the title row, so the title spans the full
            // width.
            modelBase.AddEntity(Point2D.Zero, new DxfLine(pointSchedule + new Vector2D(-1900, -300), pointSchedule + new Vector2D(-1900, lineYHeight)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
            // The unit/value divider starts four rows down (at -1200), so the upper rows have no
            // unit column.
            modelBase.AddEntity(Point2D.Zero, new DxfLine(pointSchedule + new Vector2D(-1500, -1200), pointSchedule + new Vector2D(-1500, lineYHeight)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
            // Ten lines at 0, -300 … -2700 bound the nine rows.
            for (var i = 0; i < 10; i++) //行
            {
                var lineRowHeightTemp = -i * lineRowHeight;
                modelBase.AddEntity(Point2D.Zero, new DxfLine(pointSchedule + new Vector2D(lineXHeight, lineRowHeightTemp), pointSchedule + new Vector2D(0, lineRowHeightTemp)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
            }
            // Column centres: labels at -2300 (between -2700 and -1900), units at -1700 (between
            // -1900 and -1500), values at -750 (between -1500 and 0).
            var width = -2300;
            var height = -1700;
            var heightTemp = -750;
            // Number of levels: 3 to 10 gives 8. When the end level is not above the start, the
            // count is 1.
            var floor = pCSlab.Level_End > pCSlab.Level_Start ? pCSlab.Level_End - pCSlab.Level_Start + 1 : 1; // 楼层
            // The first text row is centred at -150 and each later row moves 300 down.
            var rowY = -lineRowHeight * 0.5;

            // The title is centred across the full table width at -1350.
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("预制构件信息表", pointSchedule + new Vector2D(lineXHeight * 0.5, rowY), 90, layer, modelBase.DimTextStyle));
            rowY -= lineRowHeight;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("构件编号", pointSchedule + new Vector2D(width, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext(name ?? "", pointSchedule + new Vector2D(heightTemp, rowY), 90, layer, modelBase.DimTextStyle));
            rowY -= lineRowHeight;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("混凝土强度等级", pointSchedule + new Vector2D(width, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{pCSlab.ConcreteGrade}", pointSchedule + new Vector2D(heightTemp, rowY), 90, layer, modelBase.DimTextStyle));
            rowY -= lineRowHeight;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("楼层", pointSchedule + new Vector2D(width, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{pCSlab.Level_Start}{"~"}{pCSlab.Level_End}{"层"}", pointSchedule + new Vector2D(heightTemp, rowY), 90, layer, modelBase.DimTextStyle));
            rowY -= lineRowHeight;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("数量", pointSchedule + new Vector2D(width, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("块", pointSchedule + new Vector2D(height, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{floor}", pointSchedule + new Vector2D(heightTemp, rowY), 90, layer, modelBase.DimTextStyle));
            rowY -= lineRowHeight;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("截面尺寸", pointSchedule + new Vector2D(width, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("mm", pointSchedule + new Vector2D(height, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{pCSlab.Length}{"×"}{pCSlab.Width}", pointSchedule + new Vector2D(heightTemp, rowY), 90, layer, modelBase.DimTextStyle));
            rowY -= lineRowHeight;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("厚度", pointSchedule + new Vector2D(width, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("mm", pointSchedule + new Vector2D(height, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{pCSlab.Thickness}", pointSchedule + new Vector2D(heightTemp, rowY), 90, layer, modelBase.DimTextStyle));
            rowY -= lineRowHeight;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("混凝土", pointSchedule + new Vector2D(width, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("m", pointSchedule + new Vector2D(height, rowY), 90, layer, modelBase.DimTextStyle));
            // A smaller 3, raised 30 and shifted 40, turns the unit into cubic metres.
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("3", pointSchedule + new Vector2D(height + 40, rowY + 30), 40, layer, modelBase.DimTextStyle));
            // The volume value is written as per-piece volume times the level count, for example
            // 0.36×8.
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{square}{"×"}{floor}", pointSchedule + new Vector2D(heightTemp, rowY), 90, layer, modelBase.DimTextStyle));
            rowY -= lineRowHeight;
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("重量", pointSchedule + new Vector2D(width, rowY), 90, layer, modelBase.DimTextStyle));
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext("t", pointSchedule + new Vector2D(height, rowY), 90, layer, modelBase.DimTextStyle));
            // The weight value is volume times 2.5 tonnes per cubic metre, times the level count:
            // 0.36 gives 0.9.
            modelBase.AddEntity(Point2D.Zero, DrawEx.Addtext($"{square * 2.5}{"×"}{floor}", pointSchedule + new Vector2D(heightTemp, rowY), 90, layer, modelBase.DimTextStyle));
        }
    }
}

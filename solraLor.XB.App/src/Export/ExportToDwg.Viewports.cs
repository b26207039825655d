/*
 * Flattens a paper-space layout into model space. The layout's model-space-visible viewports are
 * ordered by scaled area. Entities seen through each viewport are either shifted to line up with
 * the largest viewport or, when the viewport's scale differs from the target scale, gathered into
 * a new block whose insert is scaled to match. Paper-space entities are then cloned into model
 * space with the same scale and offset. Other helpers find or create layers, sanitise names, read
 * a numeric Revit element id from extended data, map family instances to keywords, and build a
 * flat list of records linking DXF entities (and entities inside inserted blocks) to Revit
 * documents and elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using WW.Cad.Drawing;
using solraLor.XB.App.Base;
using solraLor.XB.Utilities;
using WW.Cad.Model.Entities;
using WW.Cad.Model;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using Autodesk.Revit.UI.Selection;
using Color = WW.Cad.Model.Color;

namespace solraLor.XB.App.Export
{
    public partial class ExportToDwg : BaseCommand
    {
        #region  合并视口
        /// <summary>
        /// Mutates dxfModel in place; scale is the target drawing scale. The out dictionaries
        /// record, per moved entity, the viewport it came from and the translation applied, and
        /// mTextInLayoutList collects MTEXT brought over from paper space.
        /// </summary>
        public void MergeViewPort(DxfModel dxfModel, DxfLayout layout, int scale,
            out List<DxfEntity> mTextInLayoutList,
            out Dictionary<DxfEntity, DxfViewport> entityViewportDict,
            out Dictionary<DxfEntity, Point2D> entityDeltaDict)
        {
            // Filled only in the final paper-space loop, with cloned top-level MTEXT and with
            // MTEXT found in the blocks of cloned inserts.
            mTextInLayoutList = new List<DxfEntity>();

            TransformConfig transformConfig = new TransformConfig();
            // Shared by every translation applied to viewport content below, so moved hatches all
            // get the same pattern handling.
            transformConfig.HatchPatternHandling = TransformConfig.HatchPatternTransform.RemapHatchPatternReference;

            // Dictionary.Add throws on a duplicate key; the calls below swallow that, so an entity
            // keeps its first recorded viewport and delta.
            entityViewportDict = new Dictionary<DxfEntity, DxfViewport>();
            entityDeltaDict = new Dictionary<DxfEntity, Point2D>();

            // Grows across all viewports; anything already in it is skipped by later viewports.
            // Because viewports are processed smallest first, an entity inside the rectangles of
            // both a small and a large viewport is claimed by the small one.
            List<DxfEntity> allCopiedEntityList = new List<DxfEntity>();
            // Blocks whose contents have already been added to allCopiedEntityList, so each
            // block's entities are added only once.
            List<DxfBlock> allCopiedBlockList = new List<DxfBlock>();

            // Kept parallel to squareList: squareList[i] is the model-space area of
            // viewportListSortedBySquaure[i].
            List<DxfViewport> viewportListSortedBySquaure = new List<DxfViewport>();
            List<double> squareList = new List<double>();

            //sort viewport by square ascend
            foreach (DxfViewport viewport in layout.Viewports)
            {
                // Viewports that show no model space are left out of both ordering and merging.
                if (viewport.ModelSpaceVisible)
                {
                    Matrix4D matrix4D = viewport.GetTransform();
                    // Takes the square root of the transform's determinant as the paper-per-model
                    // factor and inverts it; a determinant of 0.0001 gives sqrt 0.01, so
                    // viewportScale = 100.
                    int viewportScale = (int)System.Math.Round(1 / System.Math.Sqrt(matrix4D.GetDeterminant()));
                    // Paper size times scale gives the viewport's extent in model units, e.g. 400
                    // x 300 at 100 gives 40000 x 30000.
                    double squareWidth = viewport.Size.X * viewportScale;
                    double squareHeight = viewport.Size.Y * viewportScale;
                    // Insertion sort by area, ascending. A new viewport goes before the first
                    // entry with an equal or larger area, so with areas [4, 9] a new area of 9
                    // lands at index 1.
                    if (viewportListSortedBySquaure.Count == 0)
                    {
                        viewportListSortedBySquaure.Add(viewport);
                        squareList.Add(squareWidth * squareHeight);
                    }
                    else
                    {
                        bool inserted = false;
                        for (int i = 0; i < viewportListSortedBySquaure.Count; i++)
                        {
                            if (squareList[i] >= squareWidth * squareHeight)
                            {
                                viewportListSortedBySquaure.Insert(i, viewport);
                                squareList.Insert(i, squareWidth * squareHeight);
                                inserted = true;
                                break;
                            }
                        }
                        if (!inserted)
                        {
                            viewportListSortedBySquaure.Add(viewport);
                            squareList.Add(squareWidth * squareHeight);
                        }
                    }
                }
            }

            //merge start
            Matrix4D mainViewportMatrix4D = viewportListSortedBySquaure.Count > 0 ? viewportListSortedBySquaure[viewportListSortedBySquaure.Count - 1].GetTransform() : Matrix4D.Identity;
            // The last entry, the largest viewport, becomes the reference that everything is
            // aligned to. With no eligible viewports the identity matrix gives determinant 1,
            // scale 1 and a zero mainTranslate.
            int mainViewportScale = (int)System.Math.Round(1 / System.Math.Sqrt(mainViewportMatrix4D.GetDeterminant()));
            // Model-space offset of the main viewport. A paper point p seen through it sits at
            // mainTranslate + p * mainViewportScale in model space, and the paper-space loop at
            // the end reuses this mapping.
            Vector3D mainTranslate = -mainViewportMatrix4D.GetTranslation() * mainViewportScale;

            int viewportCount = 0;
            //遍历视口列表，计算视口的平移向量
            foreach (DxfViewport viewport in viewportListSortedBySquaure)
            {
                viewportCount++;
                Matrix4D viewportTransform = viewport.GetTransform();
                int viewportScale = (int)System.Math.Round(1 / System.Math.Sqrt(viewportTransform.GetDeterminant()));
                // This viewport's own model offset, computed the same way as mainTranslate.
                Vector3D viewportTranslate = -viewportTransform.GetTranslation() * viewportScale;
                //视口边界，高宽需要加偏移
                double centerX = viewportTranslate.X + viewport.Center.X * viewportScale;
                double centerY = viewportTranslate.Y + viewport.Center.Y * viewportScale;
                double width = viewport.Size.X * viewportScale;
                double height = viewport.Size.Y * viewportScale;
                // Computed in integer arithmetic before widening: scale 100 gives 200, scale 50
                // gives 100, and scale 33 gives 6600 / 100 = 66.
                double offset = 200 * viewportScale / 100; //200mm偏移
                //计算视口范围 
                Point2D pt1 = new Point2D(centerX - width / 2 - offset, centerY - height / 2 - offset);
                Point2D pt2 = new Point2D(centerX + width / 2 + offset, centerY + height / 2 + offset);
                Rectangle2D rectangle2D = new Rectangle2D(pt1, pt2);
                //平移矩阵
                Matrix4D translateMatrix = Transformation4D.Translation(mainTranslate.X - viewportTranslate.X, mainTranslate.Y - viewportTranslate.Y, 0);

                List<DxfEntity> copiedEntities = new List<DxfEntity>();

                // Selects in model coordinates (identity transform) inside the grown rectangle.
                // GetRoot maps nested parts to their top-level entity, and Distinct drops repeats.
                IList<RenderedEntityInfo> renderedEntityInfoList = EntitySelector.GetEntitiesInRectangle(dxfModel, GraphicsConfig.BlackBackgroundCorrectForBackColor, Matrix4D.Identity, rectangle2D);
                List<DxfEntity> entitiesInRectangle = renderedEntityInfoList.ToList().ConvertAll(m => m.GetRoot().Entity).Distinct().ToList();
                List<DxfDimension> dimensionList = new List<DxfDimension>();
                //标注单独处理
                foreach (DxfEntity entity in entitiesInRectangle)
                {
                    // Dimensions are claimed here but kept out of copiedEntities, because they are
                    // moved by their own loop further down.
                    if (!allCopiedEntityList.Contains(entity) && entity.EntityType == "DIMENSION")
                    {
                        if (!dimensionList.Contains(entity as DxfDimension))
                        {
                            dimensionList.Add(entity as DxfDimension);
                        }
                        allCopiedEntityList.Add(entity);
                    }
                }

                //多行文字单独处理
                foreach (DxfEntity entity in dxfModel.Entities.FindAll(m => m.EntityType == "MTEXT").ToList())
                {
                    if (!allCopiedEntityList.Contains(entity))
                    {
                        DxfMText mText = entity as DxfMText;
                        Point3D centerPoint = mText.InsertionPoint;
                        Vector3D offsetToRight = mText.XAxis * (mText.BoxWidth / 2);
                        centerPoint += offsetToRight;
                        // The product of the two X differences is negative only when the X value
                        // lies strictly between the bounds.
                        if (((centerPoint.X - (pt1.X - 2 * offset)) * (centerPoint.X - (pt2.X + 2 * offset)) < 0)
                            && centerPoint.Y > pt1.Y - 2 * offset && centerPoint.Y < pt2.Y + 2 * offset && !copiedEntities.Contains(entity))
                        {
                            copiedEntities.Add(entity);
                            allCopiedEntityList.Add(entity);
                        }
                    }
                }

                //hatch
                foreach (DxfEntity entity in dxfModel.Entities.FindAll(m => m.EntityType == "HATCH").ToList())
                {
                    if (!allCopiedEntityList.Contains(entity))
                    {
                        DxfHatch hatch = entity as DxfHatch;
                        foreach (DxfHatch.BoundaryPath.Edge edge in hatch.BoundaryPaths[0].Edges)
                        {
                            if (edge is DxfHatch.BoundaryPath.LineEdge)
                            {
                                DxfHatch.BoundaryPath.LineEdge lineEdge = edge as DxfHatch.BoundaryPath.LineEdge;
                                Point3D point3D = new Point3D(lineEdge.Start.X, lineEdge.Start.Y, 0);
                                if (point3D.X > pt1.X && point3D.X < pt2.X && point3D.Y > pt1.Y && point3D.Y < pt2.Y && !copiedEntities.Contains(hatch))
                                {
                                    copiedEntities.Add(hatch);
                                    allCopiedEntityList.Add(hatch);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Takes every remaining selected entity, excluding MTEXT and DIMENSION because
                // those have their own rules above.
                foreach (DxfEntity entity in entitiesInRectangle)
                {
                    if (!allCopiedEntityList.Contains(entity) && !copiedEntities.Contains(entity) && entity.EntityType != "MTEXT" && entity.EntityType != "DIMENSION")
                    {
                        copiedEntities.Add(entity);
                        allCopiedEntityList.Add(entity);
                        if (entity.EntityType == "INSERT")
                        {
                            DxfInsert insert = entity as DxfInsert;
                            // Blocks whose name contains the scaling-block prefix are not
                            // expanded, and each other block's entities are added to the claimed
                            // list only the first time that block is seen.
                            if (!insert.Block.Name.Contains("视口缩放图块") && !allCopiedBlockList.Contains(insert.Block))
                            {
                                allCopiedBlockList.Add(insert.Block);
                                foreach (var item in insert.Block.Entities)
                                {
                                    allCopiedEntityList.Add(item);
                                }
                            }
                        }
                    }
                }
                // Removes repeats introduced when several inserts share block contents.
                allCopiedEntityList = allCopiedEntityList.Distinct().ToList();
                //处理不同视口比例范围
                if (System.Math.Abs(viewportScale - scale) <= 2)
                {
                    foreach (DxfEntity entity in copiedEntities)
                    {
                        //移动
                        entity.TransformMe(transformConfig, translateMatrix);
                        try
                        {
                            //添加到映射关系词典
                            entityViewportDict.Add(entity, viewport);
                        }
                        catch { }
                        try
                        {
                            // The stored delta equals the translation applied by translateMatrix.
                            entityDeltaDict.Add(entity, new Point2D(mainTranslate.X - viewportTranslate.X, mainTranslate.Y - viewportTranslate.Y));
                        }
                        catch { }
                    }
                    foreach (DxfDimension dim in dimensionList)//移动在视口中的标注
                    {
                        // The text middle point and the block's entity collection are read before
                        // the transform. The middle point is then set to the old point plus the
                        // same delta, with UseTextMiddlePoint on, so the label stays at the
                        // shifted position.
                        Point3D ptPre = dim.TextMiddlePoint;
                        var entities = dim.Block.Entities;
                        dim.TransformMe(transformConfig, translateMatrix);
                        dim.DimensionStyle.TextMovement = TextMovement.MoveLeaderWithDimensionLineLabelAddsLeader; //参考CAD标准
                        dim.UseTextMiddlePoint = true;
                        dim.TextMiddlePoint = new Point3D(ptPre.X + mainTranslate.X - viewportTranslate.X, ptPre.Y + mainTranslate.Y - viewportTranslate.Y, 0);

                        //将标注块中的对象复制到新块中，再重新生成标注块
                        DxfBlock dxfBlock = new DxfBlock(dim.Block.Name + "tmp");
                        foreach (var item in entities)
                        {
                            dxfBlock.Entities.Add(item);
                        }
                        dim.Block = dxfBlock;
                        dim.GenerateBlock();
                    }
                }
                else //处理不同视口比例的缩放
                {
                    //将所有块中的对象复制到新块中
                    DxfBlock newBlock = new DxfBlock("视口缩放图块" + (dxfModel.Blocks.ToList().FindAll(m => m.Name.Contains("视口缩放图块")).Count + 1).ToString());
                    //如果图块以英寸为单位，默认缩放入图块会放大25.4倍
                    newBlock.BlockUnits = DrawingUnits.Millimeters;

                    // Dimensions are moved into the block here, together with the other claimed
                    // entities.
                    List<DxfEntity> entitiesToMove = new List<DxfEntity>();
                    entitiesToMove.AddRange(copiedEntities);
                    entitiesToMove.AddRange(dimensionList);
                    //解析标注。将标注块中的对象统一移动到新建块中（避免存在块嵌套时出现标注内容被删除的情况）
                    foreach (DxfEntity entity in dimensionList)
                    {
                        // Also pulls in INSERT entities that were rendered as children of a
                        // collected dimension.
                        foreach (RenderedEntityInfo item in renderedEntityInfoList)
                        {
                            if (item.ParentEntity == entity && !item.Entity.Equals(entity) && item.Entity.EntityType == "INSERT")
                            {
                                entitiesToMove.Add(item.Entity);
                            }
                        }
                    }
                    // Removes this viewport's offset, so content at model point m ends at (m -
                    // viewportTranslate), which is paper position times viewportScale.
                    Matrix4D translateMatrix1 = Transformation4D.Translation(-viewportTranslate.X, -viewportTranslate.Y, 0);
                    foreach (DxfEntity entity in entitiesToMove)
                    {
                        if (entity.EntityType == "DIMENSION")
                        {
                            // Dimensions are cloned into the block and the clone is moved, leaving
                            // the original dimension untouched. Every other entity is itself moved
                            // and added to the block.
                            CloneContext cloneContext = new CloneContext(dxfModel, dxfModel, ReferenceResolutionType.CloneMissing);
                            DxfEntity newEntity = (DxfEntity)entity.Clone(cloneContext);
                            newEntity.TransformMe(transformConfig, translateMatrix1);
                            newBlock.Entities.Add(newEntity);
                            allCopiedEntityList.Add(newEntity);
                        }
                        else
                        {
                            //移动
                            entity.TransformMe(transformConfig, translateMatrix1);
                            newBlock.Entities.Add(entity);
                            allCopiedEntityList.Add(entity);
                        }
                    }
                    dxfModel.Blocks.Add(newBlock);
                    //插入块
                    DxfInsert insert = new DxfInsert(newBlock, new Point3D(0, 0, 0));
                    //缩放
                    Matrix4D scaleMatrix = Transformation4D.Scaling((double)scale / viewportScale);
                    insert.TransformMe(new TransformConfig(), scaleMatrix);
                    // Set after scaling, so the insert lands at mainTranslate and matches the main
                    // viewport's mapping, whatever translation the scaling transform produced.
                    insert.InsertionPoint = new Point3D(mainTranslate.X, mainTranslate.Y, 0);
                    // Moving onto layer "0" also resets that layer's colour to index 7, because
                    // GetOrNewLayerByName assigns the colour even when the layer exists.
                    insert.Layer = GetOrNewLayerByName(dxfModel, "0", Color.CreateFromColorIndex(7)); //图块缩放后需以0图层为宜,白色

                    //图块加入模型空间
                    dxfModel.Entities.Add(insert);
                    //添加进已复制类型对象集合
                    allCopiedEntityList.Add(insert);

                    try
                    {
                        // Only the insert is mapped to the viewport, and no delta entry is
                        // recorded for this branch.
                        entityViewportDict.Add(insert, viewport);
                    }
                    catch { }
                }
            }

            //图纸空间对象处理
            foreach (DxfEntity entity in layout.Entities)
            {
                // Each paper-space entity is cloned, scaled about the origin, then shifted by
                // mainTranslate. A paper point (10, 20) at scale 100 with mainTranslate (5000, 0)
                // ends at (6000, 2000).
                CloneContext layoutCloneContext = new CloneContext(dxfModel, dxfModel, ReferenceResolutionType.CloneMissing);
                DxfEntity cloneEntity = (DxfEntity)entity.Clone(layoutCloneContext);
                //乘以比例 图纸空间的默认值为1
                Matrix4D scaleMatrix2 = Transformation4D.Scaling(scale);
                cloneEntity.TransformMe(new TransformConfig(), scaleMatrix2);
                //平移到mainTranslate
                Matrix4D translateMatrix2 = Transformation4D.Translation(mainTranslate.X, mainTranslate.Y, 0);
                cloneEntity.TransformMe(new TransformConfig(), translateMatrix2);
                if (cloneEntity.EntityType == "MTEXT")
                {
                    mTextInLayoutList.Add(cloneEntity);
                }
                if (cloneEntity.EntityType == "INSERT")
                {
                    var insert = cloneEntity as DxfInsert;
                    // MTEXT inside the clone's block is collected as the block holds it; the scale
                    // and translation above are applied to the insert, not to these block
                    // entities.
                    foreach (var item in insert.Block.Entities)
                    {
                        if (item.EntityType == "MTEXT")
                        {
                            mTextInLayoutList.Add(item);
                        }
                    }
                }
                //将图纸空间实体添加到模型空间
                dxfModel.Entities.Add(cloneEntity);
                // Called after the clone is added, so references marked CloneMissing are resolved
                // against the model.
                layoutCloneContext.ResolveReferences();
            }
        }

        #endregion
        #region 获取图层
        /// <summary>
        /// Get or create a layer
        /// 获取图层
        /// </summary>
        /// <param name="dxfModel"></param>
        /// <param name="layerName"></param>
        /// <param name="layerColor"></param>
        /// <returns></returns>
        public DxfLayer GetOrNewLayerByName(DxfModel dxfModel, string layerName, Color layerColor)
        {
            // Exact, case-sensitive name match; the first layer found wins.
            DxfLayer dxfLayer = dxfModel.Layers.ToList().Find(m => m.Name == layerName);
            if (dxfLayer == null)
            {
                dxfLayer = new DxfLayer(layerName);
                dxfModel.Layers.Add(dxfLayer);
            }
            // Runs for existing layers too, so the given colour always replaces the layer's
            // current one.
            dxfLayer.Color = layerColor;
            return dxfLayer;
        }
        #endregion
        #region 名称正则化
        /// <summary>
        /// Replaces the listed characters, mostly with underscores; double quotes are removed and
        /// slashes become hyphens. "A.(1)" becomes "A__1_". GetAllEntityDataList uses it to make
        /// link instance names comparable to block names.
        /// </summary>
        public string RegularName(string name)
        {
            name = name.Replace(".", "_");
            name = name.Replace("(", "_");
            name = name.Replace(")", "_");
            name = name.Replace("（", "_");
            name = name.Replace("）", "_");
            name = name.Replace("\"", "");
            name = name.Replace("/", "-");
            name = name.Replace("~", "_");
            name = name.Replace("'", "_");
            name = name.Replace("°", "_");
            name = name.Replace("×", "_");
            name = name.Replace("#", "_");
            name = name.Replace("&", "_");
            name = name.Replace("*", "_");
            name = name.Replace("@", "_");
            name = name.Replace("$", "_");
            name = name.Replace("%", "_");
            return name;
        }

        #endregion
        #region 获取扩展数据的ID
        /// <summary>
        /// 获取扩展数据的ID
        /// </summary>
        /// <param name="dxfEntity"></param>
        /// <returns></returns>
        public int GetExtendedId(DxfEntity dxfEntity)
        {
            // -1 is returned when there is no extended data or no entry yields a parseable number.
            int id = -1;

            var dxfExtendedDataCollection = dxfEntity.ExtendedDataCollection;
            if (dxfExtendedDataCollection.Count == 0)
            {
                return id;
            }
            else
            {
                // Every entry is tried and parse failures are swallowed, so the last entry that
                // parses wins.
                foreach (var item in dxfExtendedDataCollection)
                {
                    try
                    {
                        // Reads the second value of the first value collection and keeps the text
                        // before the first underscore, so "12345_x" yields 12345.
                        string s = (item.Values[0] as DxfExtendedData.ValueCollection).ElementAt(1).ToString();
                        if (s.Contains("_"))
                        {
                            s = s.Split('_')[0];
                        }
                        id = int.Parse(s);
                    }
                    catch
                    { }
                }
                return id;
            }
        }
        #endregion

        //把图块内部材料设置为随层颜色
        #region
        public void SetColorByLayerInBlock(DxfBlock block, bool isSet0)
        {
            // Every entity returned gets ByLayer colour, and when isSet0 is true it is also moved
            // to the model's layer "0".
            var entities = block.GetEntitiesInDrawingOrder(true);
            foreach (var entity in entities)
            {
                entity.Color = EntityColors.ByLayer;
                if (isSet0) entity.Layer = block.Model.GetLayerWithName("0");
            }
        }
        #endregion
        //关键字判断
        #region
        public string KeywordOfFamilyInstance(FamilyInstance instance)
        {
            // Starts from the family category name. Each later matching rule overwrites the
            // result, so the last match wins. For example, a structural-column family whose name
            // contains 防火门 still returns 柱.
            string keyword = instance.Symbol.Family.FamilyCategory.Name;
            try
            {
                // If the parameter is missing, get_Parameter returns null and the call on it
                // throws; the catch leaves keyword unchanged.
                if ((instance.Symbol.get_Parameter(BuiltInParameter.WINDOW_TYPE_ID).AsString() ?? "").Contains("FM"))
                {
                    keyword = "防火门";
                }
            }
            catch
            { }
            if (instance.Symbol.FamilyName.Contains("防火门"))
            {
                keyword = "防火门";
            }
            if (instance.Symbol.FamilyName.Contains("门") && (instance.Symbol.Name.Contains("防火") || instance.Symbol.Name.Contains("FM")))
            {
                keyword = "防火门";
            }

            try
            {
                if ((instance.Symbol.get_Parameter(BuiltInParameter.WINDOW_TYPE_ID).AsString() ?? "").Contains("FC"))
                {
                    keyword = "防火窗";
                }
            }
            catch
            { }
            if (instance.Symbol.FamilyName.Contains("防火窗"))
            {
                keyword = "防火窗";
            }
            if (instance.Symbol.FamilyName.Contains("窗") && (instance.Symbol.Name.Contains("防火") || instance.Symbol.Name.Contains("FC")))
            {
                keyword = "防火窗";
            }

            if (instance.Symbol.FamilyName.Contains("洗衣机"))
            {
                keyword = "建-厨卫设备";
            }

            if (instance.Symbol.FamilyName.Contains("地漏"))
            {
                keyword = "建-地漏";
            }
            if (instance.Symbol.Family.FamilyCategory.Name == "机械设备")
            {
                keyword = "机电设备";
            }
            if (instance.Symbol.FamilyName.Contains("消火栓") || instance.Symbol.FamilyName.Contains("消防栓")
                || instance.Symbol.FamilyName.Contains("消火箱") || instance.Symbol.FamilyName.Contains("消防箱") || instance.Symbol.FamilyName.Contains("消防柜"))
            {
                keyword = "消火栓";
            }
            if (instance.Symbol.Family.FamilyCategoryId.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
            {
                keyword = "梁";
            }
            if (instance.Symbol.Family.FamilyCategory.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
            {
                keyword = "柱";
            }
            return keyword;
        }
        #endregion

        //构建列表EntityDataList
        //一级列表：DXF实体、类型、图层、ID、Revit文档、Revit实践、图元埋套等级
        //图块单独处理，图块名称不带_rvt
        #region
        public List<EntityData> GetAllEntityDataList(DxfModel dxfModel, Document doc, List<Element> linkInstanceList)
        {
            // Top-level entities get nestingLevel 0. Each INSERT is followed directly by records
            // for its block's entities at level 1; deeper nesting is not walked.
            List<EntityData> entityDataList = new List<EntityData>();
            List<DxfEntity> dxfEntitiesInModel = dxfModel.Entities.ToList();
            for (int i = 0; i < dxfEntitiesInModel.Count; i++)
            {
                DxfEntity entity = dxfEntitiesInModel[i];
                EntityData entityData = new EntityData()
                {
                    entity = entity,
                    typeName = entity.EntityType,
                    revitIdInt = GetExtendedId(entity),
                    revitDoc = doc,
                    nestingLevel = 0, //图纸中线的图元关联等级指定为0
                };
                // An id of -1 from GetExtendedId is still passed to GetElement; revitElement holds
                // whatever that lookup returns.
                entityData.revitElement = entityData.revitDoc.GetElement(new ElementId(entityData.revitIdInt));
                try
                {
                    // A layer that cannot be read falls back to "0", and a line weight that cannot
                    // be read falls back to -1.
                    entityData.layerName = entity.Layer.Name;
                }
                catch
                {
                    entityData.layerName = "0";
                }
                try
                {
                    entityData.lineWeight = entity.LineWeight;
                }
                catch
                {
                    entityData.lineWeight = -1;
                }
                entityDataList.Add(entityData);
                //图块单独处理，图块名称不带_rvt
                if (entity.EntityType == "INSERT")
                {
                    DxfInsert insert = entity as DxfInsert;
                    var blockName = insert.Block.Name;
                    // Blocks with "_rvt" in their name are matched to a linked document. The text
                    // before the first "_rvt" is compared with each link instance name cut at the
                    // first ':', with its last five characters removed and passed through
                    // RegularName. "A.rvt : 1" gives "A.rvt " and then "A".
                    if (blockName.Contains("_rvt"))
                    {
                        Document revitDocToDo = doc;
                        var name = blockName.Substring(0, blockName.IndexOf("_rvt"));
                        foreach (Element element in linkInstanceList)
                        {
                            string eName = element.Name.Split(':')[0];
                            eName = eName.Substring(0, eName.Length - 5);
                            eName = RegularName(eName);
                            if (eName == name)
                            {
                                try
                                {
                                    // If the link document cannot be fetched, the search moves on
                                    // to the next link. The first success stops it, and if nothing
                                    // matches the host doc is used.
                                    revitDocToDo = (element as RevitLinkInstance).GetLinkDocument();
                                }
                                catch
                                { continue; } //获取未加载的文档对象时跳出循环
                                break; //退出循环
                            }
                        }
                        for (int j = 0; j < insert.Block.Entities.Count; j++)
                        {
                            var entity2 = insert.Block.Entities.ElementAt(j);
                            EntityData entityData2 = new EntityData();
                            entityData2.entity = entity2;
                            entityData2.typeName = entity2.EntityType;
                            try
                            {
                                entityData2.layerName = entity2.Layer.Name;
                            }
                            catch
                            {
                                entityData2.layerName = "0";
                            }
                            entityData2.revitIdInt = GetExtendedId(entity2);
                            entityData2.revitDoc = revitDocToDo;
                            entityData2.revitElement = revitDocToDo.GetElement(new ElementId(entityData2.revitIdInt));
                            entityData2.nestingLevel = 1;
                            entityData2.lineWeight = entity2.LineWeight;
                            // A line weight of -1 falls back to the layer's line weight. Unlike
                            // the top-level record, these reads are not wrapped in try.
                            if (entity2.LineWeight == -1)
                            {
                                entityData2.lineWeight = entity2.Layer.LineWeight;
                            }
                            entityDataList.Add(entityData2);

                        }
                    }
                    else
                    {
                        for (int j = 0; j < insert.Block.Entities.Count; j++)
                        {
                            var entity2 = insert.Block.Entities.ElementAt(j);
                            EntityData entityData2 = new EntityData();
                            entityData2.entity = entity2;
                            entityData2.typeName = entity2.EntityType;
                            try
                            {
                                entityData2.layerName = entity2.Layer.Name;
                            }
                            catch
                            {
                                entityData2.layerName = "0";
                            }
                            entityData2.revitIdInt = GetExtendedId(entity2);
                            //当块中的实体（entity2）找不到ID时
                            if (entityData2.revitIdInt == -1)
                            {
                                entityData2.revitIdInt = GetExtendedId(insert);
                            }
                            entityData2.revitDoc = doc;
                            entityData2.revitElement = entityData2.revitDoc.GetElement(new ElementId(entityData2.revitIdInt));
                            entityData2.nestingLevel = 1;
                            entityData2.lineWeight = entity2.LineWeight;
                            if (entity2.LineWeight == -1)
                            {
                                entityData2.lineWeight = entity2.Layer.LineWeight;
                            }
                            entityDataList.Add(entityData2);
                        }
                    }
                }
            }//dwg中所有实体信息
            return entityDataList;
        }
        #endregion
    }
}

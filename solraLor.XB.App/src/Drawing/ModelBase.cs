/*
 * Holds one CAD drawing model, loaded from a template DWG embedded in the assembly, and builds on
 * it. Name lookups fetch line types, layers, blocks and styles from that model. Header-symbol
 * blocks are created once per label and reused after that. Entities are moved to a given point and
 * appended. Two counters hand out section letters and rebar numbers. Save generates dimension
 * graphics and writes the model out as DWG.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Model;
using WW.Cad.IO;
using WW.Math;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Cad.Drawing;
using WW.Cad.Base;
using System.Windows.Forms;

namespace solraLor.XB.App.Drawing
{
    public class ModelBase
    {
        public static double HeaderRadius = 60; //标高圆直径
        public static double HeaderText = 90; //标高文字高度
        public static double HeaderWidthFactor = 0.777; //标高文字扁度
        public static double HeaderArrowSize = 200; //标高三角高度
        public static double HeaderTrussText = 60; //屋架标高字符高度
        public static double TitleText = 105; //剖面号排版字符高度

        /// <summary>
        /// Set once by the constructor; every lookup, block creation and added entity works on this
        /// same model.
        /// </summary>
        public DxfModel Model { get; private set; }
        /// <summary>
        /// Each read builds a new TransformConfig, so no configuration is shared between AddEntity
        /// calls.
        /// </summary>
        private TransformConfig _transformConfig { get => new TransformConfig(); }

        /// <summary>
        /// Like the other style and line-type properties, this looks the name up on every read and
        /// yields null when the template has no style of that name.
        /// </summary>
        public DxfDimensionStyle HeaderStyle { get => GetDimensionStyle("S-A2-1-30×1"); }
        public DxfTextStyle HeaderTextStyle { get => GetTextStyle("黑体"); }

        public DxfLineType CenterLineType { get => GetLineType("CENTER"); }
        public DxfLineType DashLineType { get => GetLineType("DASH"); }

        public DxfDimensionStyle DimSubStyle { get => GetDimensionStyle("S-A2-1-30×1"); }
        public DxfDimensionStyle DimStyle { get => GetDimensionStyle("总S-A2-1-30×1"); }
        public DxfTextStyle DimTextStyle { get => GetTextStyle("兴邦文字-90"); }

        public DxfTextStyle TitleStyle { get => GetTextStyle("兴邦文字-2018（黑体）"); }

        /// <summary>
        /// Cast to char by GetSectionNum, so 65 makes the first section label 'A'.
        /// </summary>
        private int _sectionNum = 65;
        private int _rebarNum = 1;

        public ModelBase()
        {
            var assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToString();
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // The resource name is the assembly name plus the folder and file, so the DWG must be
            // embedded under exactly that path.
            var stream = assembly.GetManifestResourceStream(assemblyName + ".Resources.DrawBase.dwg");
            var reader = new DwgReader(stream);
            Model = reader.Read();
        }

        /// <summary>
        /// Resets only the section letters back to 'A'; the rebar counter keeps counting.
        /// </summary>
        public void Init()
        {
            _sectionNum = 65;
        }

        /// <summary>
        /// Exact, case-sensitive name match; the first match is returned, and null when there is
        /// none.
        /// </summary>
        public DxfLineType GetLineType(string name)
        {
            if (Model.LineTypes.ToList().FindAll(x=>x.Name==name).Count>0)
            {
                return Model.LineTypes.First(x => x.Name == name);
            }
            else
                return null;
        }

        public DxfLayer GetLayer(string name)
        {
            if (Model.Layers.ToList().FindAll(x => x.Name == name).Count > 0)
            {
                return Model.Layers.First(x => x.Name == name);
            }
            else
                return null;
        }

        public DxfBlock GetBlock(string name)
        {
            if (Model.Blocks.ToList().FindAll(x => x.Name == name).Count > 0)
            {
                return Model.Blocks.First(x => x.Name == name);
            }
            else
                return null;
        }

        /// <summary>
        /// Block name is "Header-" plus the content, so a later call with the same content returns
        /// the cached block and ignores the radius and text height passed in.
        /// </summary>
        public DxfBlock GetHeader(string content, double radius, double textHeight)
        {
            string name = "Header-" + content;
            if (Model.Blocks.ToList().FindAll(x => x.Name == name).Count > 0)
            {
                return Model.Blocks.First(x => x.Name == name);
            }
            else
            {
                var result = new DxfBlock(name);
                var entities = result.Entities;
                var circle = new DxfCircle(new Point2D(0, 0), radius);
                circle.Color = EntityColor.CreateFromColorIndex(1);
                entities.Add(circle);
                // Center and Middle alignment anchored at AlignmentPoint2 (0,0,0) put the text in
                // the middle of the circle.
                var text = new DxfText(content, new Point3D(0, 0, 0), textHeight) { Style = HeaderTextStyle, HorizontalAlignment = TextHorizontalAlignment.Center, VerticalAlignment = TextVerticalAlignment.Middle, WidthFactor = HeaderWidthFactor };
                text.AlignmentPoint2 = new Point3D(0, 0, 0);
                entities.Add(text);
                Model.Blocks.Add(result);
                return result;
            }

        }
        /// <summary>
        /// Same cache-or-create scheme as GetHeader, under the "NumHeader-" prefix, with a fixed
        /// circle radius of 50, text height 90 and width factor 0.7.
        /// </summary>
        public DxfBlock GetNumHeader(string content)
        {
            string name = "NumHeader-" + content;
            if (Model.Blocks.ToList().FindAll(x => x.Name == name).Count > 0)
            {
                return Model.Blocks.First(x => x.Name == name);
            }
            else
            {
                var result = new DxfBlock(name);
                var entities = result.Entities;
                var circle = new DxfCircle(new Point2D(0, 0), 50);
                circle.Color = EntityColor.CreateFromColorIndex(1);
                entities.Add(circle);
                var text = new DxfText(content, new Point3D(0, 0, 0), 90) { Style = HeaderTextStyle, HorizontalAlignment = TextHorizontalAlignment.Center, VerticalAlignment = TextVerticalAlignment.Middle, WidthFactor = 0.7 };
                text.AlignmentPoint2 = new Point3D(0, 0, 0);
                entities.Add(text);
                Model.Blocks.Add(result);
                return result;
            }

        }
        public DxfDimensionStyle GetDimensionStyle(string name)
        {
            if (Model.DimensionStyles.ToList().FindAll(x => x.Name == name).Count > 0)
            {
                return Model.DimensionStyles.First(x => x.Name == name);
            }
            else
                return null;
        }
        public DxfTextStyle GetTextStyle(string name)
        {
            if (Model.TextStyles.ToList().FindAll(x => x.Name == name).Count > 0)
            {
                return Model.TextStyles.First(x => x.Name == name);
            }
            else
                return null;
        }

        #region 公共方法
        /// <summary>
        /// Returns the current letter, then advances: after Init the calls return 'A', 'B', 'C' in
        /// turn.
        /// </summary>
        public char GetSectionNum()
        {
            var c = (char)_sectionNum;
            _sectionNum += 1;
            return c;
        }
        /// <summary>
        /// Returns the current number, then increments: 1, 2, 3 from construction, with no reset.
        /// </summary>
        public int GetRebarNum()
        {
            var Num = _rebarNum;
            _rebarNum += 1;
            return Num;
        }

        /// <summary>
        /// Translates the given entity itself by (point.X, point.Y) before adding it, so its
        /// coordinates should be relative to the origin.
        /// </summary>
        public void AddEntity(Point2D point, DxfEntity dxfEntity)
        {
            dxfEntity.TransformMe(_transformConfig, Transformation4D.Translation(point.X, point.Y, 0));
            Model.Entities.Add(dxfEntity);
        }
        /// <summary>
        /// Every entity in the sequence gets the same offset.
        /// </summary>
        public void AddEntity(Point2D point, IEnumerable<DxfEntity> dxfEntities)
        {
            foreach (var obj in dxfEntities)
            {
                AddEntity(point, obj);
            }
        }
        #endregion

        public void Save(string fliePath)
        {
            // Each dimension's display block is generated here, just before writing, so the saved
            // drawing reflects the latest dimension settings.
            foreach (var dim in Model.Entities.OfType<DxfDimension>())
            {
                dim.GenerateBlock();
            }

            // A write error is shown in a message box with its text and not rethrown, so callers
            // cannot tell whether the save succeeded.
            try
            {
                WW.Cad.IO.DwgWriter.Write(fliePath, Model);
            }
            catch (Exception ex)
            {
                MessageBox.Show("文件写入失败" + ex.Message);

            }
        }
    }
}

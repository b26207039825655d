/*
 * Defines plain data models for DWG export settings and a view model that fills them with
 * defaults. SettingsViewModel's constructor calls nine private seeding methods, and each replaces
 * one property with a new collection or layer-naming model. Most of them split hard-coded
 * "="-delimited strings into fields, parse the colour fields with int.Parse and set Index to
 * position plus one. Row models' own constructors set colour defaults of 1 and pick the first
 * entry of their option lists, and the seeding initializers then overwrite those values.
 * EntityData, LinkDocumentData and FamilyInstanceData are field-only holders that pair CAD
 * entities or block names with Revit documents, elements and instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WW.Cad.Model;
using WW.Cad.Model.Entities;

namespace solraLor.XB.App.Export
{
    /// <summary>
    /// 专业前缀展示实体
    /// </summary>
    public class MajorPrefixModel
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 专业
        /// </summary>
        public string Major { get; set; }

        /// <summary>
        /// 前缀
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// 前缀集合
        /// </summary>
        public ObservableCollection<string> PrefixCollection { get; set; } = new ObservableCollection<string>();
    }

    /// <summary>
    /// DWG转换设置-关键字映射展示实体
    /// </summary>
    public class KeywordMappingModel
    {
        /// <summary>
        /// Gives a new row a complete state: a one-entry KeywordTypeCollection, colour index 1, and
        /// a KeywordType that is present in that collection.
        /// </summary>
        public KeywordMappingModel()
        {
            // This list has a single option, so the First() call below always yields that same
            // string.
            KeywordTypeCollection = new ObservableCollection<string>()
            {
                "族名称包含",
            };
            // Object initializers run after the constructor, so Fun_KeywordMapping's parsed
            // LayerColor replaces this 1 for seeded rows; only rows built without an initializer
            // keep it.
            LayerColor = 1;
            // Must run after the collection is assigned: First() on a null source throws
            // ArgumentNullException, and on an empty one throws InvalidOperationException.
            KeywordType = KeywordTypeCollection.First();
        }


        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 关键字类型
        /// </summary>
        public string KeywordType { get; set; }

        /// <summary>
        /// 关键字类型集合
        /// </summary>
        public ObservableCollection<string> KeywordTypeCollection { get; set; }

        /// <summary>
        /// 关键字
        /// </summary>
        public string Keyword { get; set; }

        /// <summary>
        /// 图层名称
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// 图层颜色
        /// </summary>
        public int LayerColor { get; set; }
    }

    /// <summary>
    ///不同专业不同图元入图规则  
    /// </summary>
    public class ElementTypeLayerModel
    {
        /// <summary>
        /// Defaults the colour index to 1; Fun_ElementTypeLayerMapping's initializer replaces it
        /// with the parsed fourth field for every seeded row.
        /// </summary>
        public ElementTypeLayerModel()
        {
            ColorIndex = 1;
        }

        #region Property
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 专业名称
        /// </summary>
        public string Major { get; set; }

        /// <summary>
        /// 图元类型    
        /// </summary>
        public string ElementType { get; set; }

        /// <summary>
        /// 图层名称
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// 图层颜色
        /// </summary>
        public int ColorIndex { get; set; }
        #endregion
    }

    /// <summary>
    /// 给排水
    /// </summary>
    public class PipeLayerModel
    {
        /// <summary>
        /// 管道图层命名规则集合
        /// </summary>
        public ObservableCollection<string> PipeLayerCollection { get; set; }

        /// <summary>
        /// 被选中的管道图层命名规则
        /// </summary>
        public string SelectedPipeLayer { get; set; }
    }

    /// <summary>
    /// 风管
    /// </summary>
    public class DuctLayerModel
    {
        /// <summary>
        /// 风管图层命名规则集合
        /// </summary>
        public ObservableCollection<string> DuctLayerCollection { get; set; }

        /// <summary>
        /// 被选中的风管图层命名规则
        /// </summary>
        public string SelectedDuctLayer { get; set; }
    }

    /// <summary>
    /// Same shape as PipeLayerModel and DuctLayerModel: a list of naming-pattern strings plus the
    /// chosen one, which Fun_CableTrayLayerModel sets to the first pattern.
    /// </summary>
    public class CableTrayLayerModel
    {
        /// <summary>
        /// 桥架图层命名规则集合
        /// </summary>
        public ObservableCollection<string> CableTrayLayerCollection { get; set; }

        /// <summary>
        /// 被选中的桥架图层命名规则
        /// </summary>
        public string SelectedCableTrayLayer { get; set; }
    }

    /// <summary>
    /// 系统类型ICON映射展示实体
    /// </summary>
    public class PipeMappingModel 
    {
        /// <summary>
        /// Sets up the two allowed majors, all three colours to 1, and Major to the first major, so
        /// a new row starts in a consistent state.
        /// </summary>
        public PipeMappingModel()
        {
            MajorCollection = new ObservableCollection<string>()
            {
                "给排水",
                "暖通空调",
            };
            PipeLineColor = 1;
            AccessoryColor = 1;
            TagColor = 1;
            // Must follow the MajorCollection assignment, or First() would receive null and throw;
            // seeded rows then overwrite Major with their parsed first field.
            Major = MajorCollection.First();
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 专业
        /// </summary>
        public string Major { get; set; }

        /// <summary>
        /// 专业集合
        /// </summary>
        public ObservableCollection<string> MajorCollection { get; set; }

        /// <summary>
        /// 系统关键字
        /// </summary>
        public string SystemKeyword { get; set; }

        /// <summary>
        /// 管线图层颜色
        /// </summary>
        public int PipeLineColor { get; set; }

        /// <summary>
        /// 附件图层颜色
        /// </summary>
        public int AccessoryColor { get; set; }

        /// <summary>
        /// 标注图层颜色
        /// </summary>
        public int TagColor { get; set; }
    }

    /// <summary>
    /// 风管系统类型、四线、中心线、附件、风管终端按钮、标注图层颜色映射
    /// </summary>
    public class DuctMappingModel
    {
        /// <summary>
        /// Duct rows carry no Major, so only the five colour indexes need defaults here;
        /// Fun_DuctMapping overwrites all five for seeded rows.
        /// </summary>
        public DuctMappingModel()
        {
            TagColor = 1;
            EndColor = 1;
            CenterLineColor = 1;
            AccessoryColor = 1;
            SideLineColor = 1;
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 系统关键字
        /// </summary>
        public string SystemKeyword { get; set; }

        /// <summary>
        ///风管四线图层颜色
        /// </summary>
        public int SideLineColor { get; set; }

        /// <summary>
        /// 风管中心线图层颜色
        /// </summary>
        public int CenterLineColor { get; set; }

        /// <summary>
        /// 风管附件图层颜色
        /// </summary>
        public int AccessoryColor { get; set; }

        /// <summary>
        /// 风管风口颜色
        /// </summary>
        public int EndColor { get; set; }

        /// <summary>
        /// 风管标注图层颜色
        /// </summary>
        public int TagColor { get; set; }
    }

    /// <summary>
    /// 桥架图层命名规则
    /// </summary>
    public class CableTrayMappingModel
    {
        /// <summary>
        /// Mirrors PipeMappingModel: two allowed majors, colours set to 1, and Major set to the
        /// first option after the collection exists.
        /// </summary>
        public CableTrayMappingModel()
        {
            MajorCollection = new ObservableCollection<string>()
            {
                "强电",
                "弱电",
            };
            CenterLineColor = 1;
            TagColor = 1;
            SideLineColor = 1;
            Major = MajorCollection.First();
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 专业
        /// </summary>
        public string Major { get; set; }

        /// <summary>
        /// 专业集合
        /// </summary>
        public ObservableCollection<string> MajorCollection { get; set; }

        /// <summary>
        /// 类型注释
        /// </summary>
        public string TypeKeyword { get; set; }

        /// <summary>
        /// 桥架线颜色
        /// </summary>
        public int SideLineColor { get; set; }

        /// <summary>
        /// 桥架中心线颜色
        /// </summary>
        public int CenterLineColor { get; set; }

        /// <summary>
        /// 桥架标注颜色
        /// </summary>
        public int TagColor { get; set; }
    }

    /// <summary>
    /// One saved settings scheme: Name identifies it, JsonData holds its content as a JSON string,
    /// and IsSelected marks the chosen one.
    /// </summary>
    public class SettingsModel
    {
        /// <summary>
        /// 方案名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 方案内容
        /// </summary>
        public string JsonData { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// 转换对话框数据源
    /// </summary>
    public class SettingsViewModel
    {
        /// <summary>
        /// Each Fun_ call assigns its own property from scratch and reads no other, so their
        /// relative order does not matter. SelectedKeywordMapping, SelectedPipeMapping,
        /// SelectedDuctKeywordMapping, SelectedCableTrayMapping, SelectedSettings, SettingsName and
        /// ExportPath are not set and stay null.
        /// </summary>
        public SettingsViewModel()
        {
            // Seeds the prefix table, the keyword and element-type layer tables, and the three
            // layer-naming pattern lists.
            Fun_MajorPrefix();
            Fun_KeywordMapping();
            Fun_ElementTypeLayerMapping();
            Fun_PipeLayerModel();
            Fun_DuctLayerModel();
            Fun_CableTrayLayerModel();

            // Seeds the per-system colour tables for pipes, ducts and cable trays.
            Fun_PipeMapping();
            Fun_DuctMapping();
            Fun_CableTrayMapping();

            // Starts empty; nothing in this constructor adds saved schemes.
            SettingsCollection = new ObservableCollection<SettingsModel>();

            // Export option defaults; IsPaperSpaceTextTransSHX is not assigned and so stays false,
            // unlike its model-space counterpart.
            IsMergedInModelSpace = true;
            IsModelSpaceTextTransSHX = true;
            IsDimensionTransTZStyle = true;
            IsDoteLayerOff = false;
            IsCheckedAsPline = true;
            PlineWidth = 0.6;
            IsCheckedVerPipeHVAC = true;
        }



        #region Property

        /// <summary>
        /// 专业前缀映射数据集合
        /// </summary>
        public ObservableCollection<MajorPrefixModel> MajorPrefixCollection { get; set; }

        /// <summary>
        /// 关键字映射数据集合
        /// </summary>
        public ObservableCollection<KeywordMappingModel> KeywordMappingCollection { get; set; }

        /// <summary>
        /// 当前操作行
        /// </summary>
        public KeywordMappingModel SelectedKeywordMapping { get; set; }

        /// <summary>
        /// 图元类型图层映射数据集合
        /// </summary>
        public ObservableCollection<ElementTypeLayerModel> ElementTypeLayerCollection { get; set; }

        /// <summary>
        /// 给排水管道图层命名规则
        /// </summary>
        public PipeLayerModel PipeLayer { get; set; }

        /// <summary>
        /// 暖通风管管道图层命名规则
        /// </summary>
        public DuctLayerModel DuctLayer { get; set; }

        /// <summary>
        /// 桥架管道图层命名规则
        /// </summary>
        public CableTrayLayerModel CableTrayLayer { get; set; }

        /// <summary>
        /// 给排水管道管道关键字映射数据集合
        /// </summary>
        public ObservableCollection<PipeMappingModel> PipeMappingCollection { get; set; }

        /// <summary>
        /// 当前操作行
        /// </summary>
        public PipeMappingModel SelectedPipeMapping { get; set; }

        /// <summary>
        /// 模型空间CAD元素统一移动到模型空间中
        /// </summary>
        public bool IsMergedInModelSpace { get; set; } 

        /// <summary>
        /// 模型空间文字转为SHX字体
        /// </summary>
        public bool IsModelSpaceTextTransSHX { get; set; } 

        /// <summary>
        /// 图纸空间文字转为SHX字体
        /// </summary>
        public bool IsPaperSpaceTextTransSHX { get; set; } 

        /// <summary>
        /// DimemsionStyle替换成TigerZone Std
        /// </summary>
        public bool IsDimensionTransTZStyle { get; set; }

        /// <summary>
        /// 点标记图层关闭
        /// </summary>
        public bool IsDoteLayerOff { get; set; }

        /// <summary>
        /// 是否Line转多段线
        /// </summary>
        public bool IsCheckedAsPline { get; set; }

        /// <summary>
        /// 多段线宽
        /// </summary>
        public double PlineWidth { get; set; }

        /// <summary>
        /// 竖向标注焊接尺寸数字TigerZone XST的HOR_DIM
        /// </summary>
        public bool IsCheckedVerPipeHVAC { get; set; }

        /// <summary>
        /// 风管映射数据集合
        /// </summary>
        public ObservableCollection<DuctMappingModel> DuctMappingCollection { get; set; }

        /// <summary>
        /// 当前操作行
        /// </summary>
        public DuctMappingModel SelectedDuctKeywordMapping { get; set; }

        /// <summary>
        /// 桥架映射数据集合
        /// </summary>
        public ObservableCollection<CableTrayMappingModel> CableTrayMappingCollection { get; set; }

        /// <summary>
        /// 当前操作行
        /// </summary>
        public CableTrayMappingModel SelectedCableTrayMapping { get; set; }

        /// <summary>
        /// 操作集合
        /// </summary>
        public ObservableCollection<SettingsModel> SettingsCollection { get; set; }

        /// <summary>
        /// 选中的操作方案
        /// </summary>
        public SettingsModel SelectedSettings { get; set; }

        /// <summary>
        /// 保存的名称
        /// </summary>
        public string SettingsName { get; set; }

        /// <summary>
        /// 导出目录
        /// </summary>
        public string ExportPath { get; set; }
        #endregion

        #region 函数

        /// <summary>
        /// 设置专业前缀默认值
        /// </summary>
        private void Fun_MajorPrefix()
        {
            // Indexes here are written literally rather than computed from position as in the
            // other seeding methods.
            MajorPrefixCollection = new ObservableCollection<MajorPrefixModel>()
            {
                 new MajorPrefixModel()
                 {
                     Index=1,
                     Major="建筑",
                     Prefix ="A",
                 },
                 new MajorPrefixModel()
                 {
                    Index=2,
                     Major="结构",
                     Prefix ="S",
                 },
                 new MajorPrefixModel()
                 {
                     Index=3,
                     Major="给排水",
                     Prefix ="P",
                 },
                 new MajorPrefixModel()
                 {
                     Index=4,
                     Major="暖通空调",
                     Prefix ="H",
                 },
                 new MajorPrefixModel()
                 {
                     Index=4,
                     Major="暖通空调水",
                     Prefix ="HP",
                 },
                 new MajorPrefixModel()
                 {
                     Index=5,
                     Major="强电",
                     Prefix ="QD",
                 },
                 new MajorPrefixModel()
                 {
                     Index=6,
                     Major="弱电",
                     Prefix ="RD",
                 },
            };
        }

        /// <summary>
        /// 设置关键字映射默认值
        /// </summary>
        private void Fun_KeywordMapping()
        {
            // Each entry has four "="-separated fields in the order KeywordType, Keyword,
            // LayerName, LayerColor.
            var keywordMapping = new List<string>();
            // Splits into KeywordType "族名称包含", Keyword "图框", LayerName "图框" and LayerColor 2.
            keywordMapping.Add("族名称包含=图框=图框=2");
            // This row and the next map two keywords to the same layer name, so LayerName need not
            // be unique across rows.
            keywordMapping.Add("族名称包含=电梯=电扶梯=2");
            keywordMapping.Add("族名称包含=扶梯=电扶梯=2");
            keywordMapping.Add("族名称包含=标高=标高=3");

            // Replaces any earlier collection rather than appending to it.
            KeywordMappingCollection = new ObservableCollection<KeywordMappingModel>();

            // Index runs 1 to 4 for the four entries.
            for (int i = 0; i < keywordMapping.Count; i++)
            {
                // Each field comes from a fresh Split of the same string. A value containing "="
                // would shift the later fields, and a non-numeric fourth field makes int.Parse
                // throw FormatException.
                KeywordMappingCollection.Add(new KeywordMappingModel()
                {
                    Index = i + 1,
                    KeywordType = keywordMapping[i].Split('=')[0],
                    Keyword = keywordMapping[i].Split('=')[1],
                    LayerName = keywordMapping[i].Split('=')[2],
                    LayerColor = int.Parse(keywordMapping[i].Split('=')[3])
                });
            }
        }

        /// <summary>
        /// 设置图元类型图层映射默认值
        /// </summary>
        private void Fun_ElementTypeLayerMapping()
        {
            //专业=图元类型=图层名称=颜色
            var keywordMapping = new List<string>();
            // Fields are Major, ElementType, LayerName and ColorIndex; this first row becomes
            // Index 1, Major "通用", ElementType "轴号", LayerName "AXIS", ColorIndex 3.
            keywordMapping.Add("通用=轴号=AXIS=3");
            keywordMapping.Add("通用=轴网=DOTE=1");
            keywordMapping.Add("通用=尺寸标注=PUB_DIM=115");
            keywordMapping.Add("通用=轴网标注=AXIS_DIM=3");
            keywordMapping.Add("通用=填充=HATCH=8");
            // Rows from here apply to the 建筑 major; the "通用" rows above use that value as their
            // Major.
            keywordMapping.Add("建筑=建筑墙=WALL=4");
            keywordMapping.Add("建筑=建筑墙-可见线=WALL-可见线=2");
            keywordMapping.Add("建筑=墙体-面层=WALL-面层=105");
            keywordMapping.Add("建筑=墙体-隔墙=WALL-隔墙=2");
            keywordMapping.Add("建筑=幕墙=幕墙=2");
            keywordMapping.Add("建筑=门=门=2");
            keywordMapping.Add("建筑=窗=窗=2");
            keywordMapping.Add("建筑=防火门=门-防火=2");
            keywordMapping.Add("建筑=防火窗=窗-防火=2");
            keywordMapping.Add("建筑=门窗号=门窗号=7");
            keywordMapping.Add("建筑=房间标记=房间=7");
            keywordMapping.Add("建筑=建筑楼板=楼板=5");
            keywordMapping.Add("建筑=建筑楼板-截面线=楼板-截面线=5");
            keywordMapping.Add("建筑=家具=家具=8");
            // This row and the next send two element types to the layer "厨卫设备" with the same
            // colour 147.
            keywordMapping.Add("建筑=橱柜=厨卫设备=147");
            keywordMapping.Add("建筑=卫浴装置=厨卫设备=147");
            keywordMapping.Add("建筑=楼梯=楼梯=2");
            keywordMapping.Add("建筑=护栏=护栏=13");
            keywordMapping.Add("建筑=消火栓=消火栓=1");
            // WALL also appears under 建筑 with colour 4 and here with colour 6, so a row is
            // identified by Major and ElementType together, not by LayerName.
            keywordMapping.Add("结构=结构墙=WALL=6");
            keywordMapping.Add("结构=结构墙-可见线=WALL-可见线=2");
            keywordMapping.Add("结构=梁=梁=4");
            keywordMapping.Add("结构=梁-截面线=梁-截面线=6");
            keywordMapping.Add("结构=柱=柱=6");
            keywordMapping.Add("结构=柱-可见线=柱-可见线=4");
            keywordMapping.Add("结构=结构楼板=楼板=2");
            keywordMapping.Add("结构=结构楼板-截面线=楼板-截面线=6");


            // Replaces the collection; the 32 entries become Index 1 to 32.
            ElementTypeLayerCollection = new ObservableCollection<ElementTypeLayerModel>();

            for (int i = 0; i < keywordMapping.Count; i++)
            {
                // Splits once per row. An entry with fewer than four fields throws
                // IndexOutOfRangeException, and a non-numeric fourth field throws FormatException.
                var arry = keywordMapping[i].Split('=');
                ElementTypeLayerCollection.Add(new ElementTypeLayerModel()
                {
                    Index = i + 1,
                    Major = arry[0],
                    ElementType = arry[1],
                    LayerName = arry[2],
                    ColorIndex = int.Parse(arry[3])
                });
            }
        }

        /// <summary>
        /// 管道图层命名规则
        /// </summary>
        private void Fun_PipeLayerModel()
        {
            // Stores six display strings, each numbered and followed by an example; the pattern is
            // kept as text, not as parsed parts.
            PipeLayer = new PipeLayerModel()
            {
                PipeLayerCollection = new ObservableCollection<string>()
                {
                            "1.前缀-系统类型-图元分类     示例：水-喷淋-阀门",
                            "2.前缀-图元分类-系统类型     示例：水-阀门-喷淋",
                            "3.前缀-系统缩写-图元分类     示例：水-ZP-阀门",
                            "4.前缀-图元分类-系统缩写     示例：水-阀门-ZP",
                            "5.前缀-图元分类-系统类型-系统缩写   示例：水-阀门-喷淋-ZP",
                            "6.前缀-系统类型-系统缩写-图元分类   示例：水-喷淋-ZP-阀门"
                }
            };

            // Picks pattern 1 as the default, after the initializer has filled the collection.
            PipeLayer.SelectedPipeLayer = PipeLayer.PipeLayerCollection.First();
        }

        /// <summary>
        /// 风管图层命名规则
        /// </summary>
        private void Fun_DuctLayerModel()
        {
            // Same six pattern orders as the pipe list, with duct examples.
            DuctLayer = new DuctLayerModel()
            {
                DuctLayerCollection = new ObservableCollection<string>()
                {
                            "1.前缀-系统类型-图元分类     示例：暖通-新风-中心线",
                            "2.前缀-图元分类-系统类型     示例：暖通-中心线-新风",
                            "3.前缀-系统缩写-图元分类     示例：暖通-XF-中心线",
                            "4.前缀-图元分类-系统缩写     示例：暖通-中心线-XF",
                            "5.前缀-图元分类-系统类型-系统缩写   示例：暖通-中心线-新风-XF",
                            "6.前缀-系统类型-系统缩写-图元分类   示例：暖通-新风-XF-中心线"
                }
            };

            // Defaults to pattern 1, after the collection exists.
            DuctLayer.SelectedDuctLayer = DuctLayer.DuctLayerCollection.First();
        }

        /// <summary>
        /// 桥架图层命名规则
        /// </summary>
        private void Fun_CableTrayLayerModel()
        {
            // Same six orders as the pipe and duct lists, but the middle parts use the type
            // keyword and type note instead of system type and abbreviation.
            CableTrayLayer = new CableTrayLayerModel()
            {
                CableTrayLayerCollection = new ObservableCollection<string>()
                {
                            "1.前缀-类型关键字-图元分类     示例：强电-照明-中心线",
                            "2.前缀-图元分类-类型关键字     示例：强电-中心线-照明",
                            "3.前缀-类型注释-图元分类     示例：强电-ZM-中心线",
                            "4.前缀-图元分类-类型注释     示例：强电-中心线-ZM",
                            "5.前缀-图元分类-类型关键字-类型注释   示例：强电-中心线-照明-ZM",
                            "6.前缀-类型关键字-类型注释-图元分类   示例：强电-照明-ZM-中心线"
}
            };

            // Defaults to pattern 1, after the collection exists.
            CableTrayLayer.SelectedCableTrayLayer = CableTrayLayer.CableTrayLayerCollection.First();
        }

        /// <summary>
        /// 设置管道关键字映射默认值
        /// </summary>
        private void Fun_PipeMapping()
        {
            //专业=系统关键字=管道颜色=管附颜色=标注颜色
            var keywordMapping = new List<string>();
            // Fields are Major, SystemKeyword, PipeLineColor, AccessoryColor and TagColor; this
            // row gives 给排水, 给水, 3, 7, 7.
            keywordMapping.Add("给排水=给水=3=7=7");
            keywordMapping.Add("给排水=废水=30=7=7");
            keywordMapping.Add("给排水=污水=2=7=7");
            keywordMapping.Add("给排水=雨水=4=7=7");
            keywordMapping.Add("给排水=热给水=5=7=7");
            keywordMapping.Add("给排水=消防=1=7=7");
            keywordMapping.Add("给排水=喷淋=6=7=7");
            keywordMapping.Add("给排水=凝结水=150=7=7");
            // The last four rows use 暖通空调, the second value in PipeMappingModel's MajorCollection,
            // so every seeded Major is one of the two offered options.
            keywordMapping.Add("暖通空调=冷媒管=230=7=7");
            keywordMapping.Add("暖通空调=冷冻水=150=7=7");
            keywordMapping.Add("暖通空调=冷却水=130=7=7");
            keywordMapping.Add("暖通空调=冷凝水=51=7=7");

            // Replaces the collection; the twelve entries become Index 1 to 12.
            PipeMappingCollection = new ObservableCollection<PipeMappingModel>();

            for (int i = 0; i < keywordMapping.Count; i++)
            {
                // Splits the string once per field, five times in all; a non-numeric colour field
                // throws FormatException.
                PipeMappingCollection.Add(new PipeMappingModel()
                {
                    Index = i + 1,
                    Major = keywordMapping[i].Split('=')[0],
                    SystemKeyword = keywordMapping[i].Split('=')[1],
                    PipeLineColor = int.Parse(keywordMapping[i].Split('=')[2]),
                    AccessoryColor = int.Parse(keywordMapping[i].Split('=')[3]),
                    TagColor = int.Parse(keywordMapping[i].Split('=')[4]),
                });
            }
        }

        /// <summary>
        /// 设置风管系统类型-颜色映射
        /// </summary>
        private void Fun_DuctMapping()
        {
            // Duct entries have six fields; unlike pipes and cable trays there is no Major field,
            // matching DuctMappingModel.
            var systemKeyword = new List<string>();//系统关键字=四线颜色=中心线颜色=附件颜色=终端颜色=标注颜色
            // Gives SystemKeyword "加压", SideLineColor 1, CenterLineColor 5, AccessoryColor 3,
            // EndColor 1 and TagColor 7.
            systemKeyword.Add("加压=1=5=3=1=7");
            // In every default row EndColor equals SideLineColor, and the centre-line, accessory
            // and tag colours stay 5, 3 and 7.
            systemKeyword.Add("送风=4=5=3=4=7");
            systemKeyword.Add("新风=3=5=3=3=7");
            systemKeyword.Add("回风=200=5=3=200=7");
            systemKeyword.Add("排风=31=5=3=31=7");
            systemKeyword.Add("排烟=2=5=3=2=7");

            // Replaces the collection; the six entries become Index 1 to 6.
            DuctMappingCollection = new ObservableCollection<DuctMappingModel>();

            for (int i = 0; i < systemKeyword.Count; i++)
            {
                // Each field index must match the order in the format comment above; swapping two
                // would silently assign colours to the wrong layer.
                DuctMappingCollection.Add(new DuctMappingModel()
                {
                    Index = i + 1,
                    SystemKeyword = systemKeyword[i].Split('=')[0],
                    SideLineColor = int.Parse(systemKeyword[i].Split('=')[1]),
                    CenterLineColor = int.Parse(systemKeyword[i].Split('=')[2]),
                    AccessoryColor = int.Parse(systemKeyword[i].Split('=')[3]),
                    EndColor = int.Parse(systemKeyword[i].Split('=')[4]),
                    TagColor =int.Parse( systemKeyword[i].Split('=')[5])
                });
            }
        }

        /// <summary>
        /// 设置桥架类型-颜色映射
        /// </summary>
        private void Fun_CableTrayMapping()
        {
            // Five fields per entry: Major, TypeKeyword, SideLineColor, CenterLineColor, TagColor.
            var typeKeyword = new List<string>();//专业=类型关键字=桥架线颜色=中心线颜色=标注颜色
            // Gives Major "强电", TypeKeyword "普通电缆桥架", SideLineColor 6, CenterLineColor 5 and
            // TagColor 6.
            typeKeyword.Add("强电=普通电缆桥架=6=5=6");
            // In every default row TagColor equals SideLineColor and CenterLineColor is 5.
            typeKeyword.Add("强电=高压电缆桥架=1=5=1");
            typeKeyword.Add("强电=母线槽=2=5=2");
            typeKeyword.Add("强电=耐火母线槽=2=5=2");
            typeKeyword.Add("强电=消防电缆桥架=13=5=13");
            typeKeyword.Add("强电=消防线槽=13=5=13");
            typeKeyword.Add("强电=消防梯架=13=5=13");
            typeKeyword.Add("强电=照明线槽=73=5=73");
            // The remaining rows use 弱电, the second value in CableTrayMappingModel's
            // MajorCollection.
            typeKeyword.Add("弱电=弱电线槽=3=5=3");
            typeKeyword.Add("弱电=火灾报警线槽=3=5=3");
            typeKeyword.Add("弱电=消防广播线槽=200=5=200");
            typeKeyword.Add("弱电=公共广播线槽=220=5=220");
            typeKeyword.Add("弱电=信息网络线槽=133=5=133");
            typeKeyword.Add("弱电=安防楼控线槽=83=5=83");

            // Replaces the collection; the fourteen entries become Index 1 to 14.
            CableTrayMappingCollection = new ObservableCollection<CableTrayMappingModel>();

            for (int i = 0; i < typeKeyword.Count; i++)
            {
                // Reads fields 0 to 4 by position, so an entry with fewer than five fields throws
                // IndexOutOfRangeException.
                CableTrayMappingCollection.Add(new CableTrayMappingModel()
                {
                    Index = i + 1,
                    Major = typeKeyword[i].Split('=')[0],
                    TypeKeyword = typeKeyword[i].Split('=')[1],
                    SideLineColor = int.Parse(typeKeyword[i].Split('=')[2]),
                    CenterLineColor = int.Parse(typeKeyword[i].Split('=')[3]),
                    TagColor = int.Parse(typeKeyword[i].Split('=')[4]),
                });
            }
        }
        #endregion
    }

    /// <summary>
    /// 用于单出数据
    /// </summary>
    public class EntityData
    {
        /// <summary>
        /// CAD实体
        /// </summary>
        public DxfEntity entity;
        /// <summary>
        /// CAD实体所属类型
        /// </summary>
        public string typeName;
        /// <summary>
        /// CAD实体所属图层
        /// </summary>
        public string layerName;
        /// <summary>
        /// CAD元素转成的Revit的元素ID
        /// </summary>
        public int revitIdInt;
        /// <summary>
        /// CAD元素转成Revit的文件
        /// </summary>
        public Autodesk.Revit.DB.Document revitDoc;
        /// <summary>
        /// CAD元素转成Revit的元素
        /// </summary>
        public Autodesk.Revit.DB.Element revitElement;
        /// <summary>
        /// 嵌套层数
        /// </summary>
        public int nestingLevel;
        /// <summary>
        /// 线宽
        /// </summary>
        public int lineWeight;
    }

    /// <summary>
    /// 链接文档数据
    /// </summary>
    public class LinkDocumentData
    {
        /// <summary>
        /// Typed as the base Revit Element, so any element kind can be stored without a cast.
        /// </summary>
        public Autodesk.Revit.DB.Element docLink;
        public string name;
        /// <summary>
        /// A Revit XYZ point held alongside the link element and its name.
        /// </summary>
        public Autodesk.Revit.DB.XYZ position;
        public int idInt;
    }

    /// <summary>
    /// 族实例数据
    /// </summary>
    public class FamilyInstanceData
    {
        /// <summary>
        /// CAD块引用的族实例
        /// </summary>
        public Autodesk.Revit.DB.FamilyInstance Instance;

        /// <summary>
        /// CAD 块名
        /// </summary>
        public string BlockName;

        /// <summary>
        /// CAD 块族名关键字
        /// </summary>
        public string Keyword;
    }
}

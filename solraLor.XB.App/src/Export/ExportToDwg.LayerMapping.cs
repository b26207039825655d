/*
 * Builds layer-name and color mappings for the DWG export and applies them to files and colors.
 * UserAndDefaultMappingList pairs fixed layer entries with entries built from the configured
 * element-type and discipline-prefix mappings through GetNameByType and GetColorByType. It returns
 * the two lists index-aligned. ReplaceTextInFile swaps each source string in a text file for the
 * target string at the same index. DuctLayerNameByField turns a naming-scheme selection into
 * candidate duct layer names, and GetNearestIndexedColor maps an RGB entity color to the closest
 * indexed color.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using PC.Core.Model;
using solraLor.XB.App.Base;
using solraLor.XB.Utilities;
using WW.Cad.Model;
using WW.Cad.Model.Tables;
using Color = WW.Cad.Model.Color;

namespace solraLor.XB.App.Export
{
    public partial class ExportToDwg : solraLor.XB.App.Base.BaseCommand
    {
        /// <summary>
        /// Returns a list of two lists: index 0 holds the fixed "layer\tcolor" entries and index 1
        /// holds the configured entries, and entry i of one corresponds to entry i of the other.
        /// Every element-type key used here must exist in typeMappings, because GetNameByType and
        /// GetColorByType both dereference the lookup result.
        /// </summary>
        public System.Collections.Generic.List<System.Collections.Generic.List<string>> UserAndDefaultMappingList(System.Collections.ObjectModel.ObservableCollection<ElementTypeLayerModel> typeMappings, System.Collections.ObjectModel.ObservableCollection<MajorPrefixModel> prefixMappings)
        {
            System.Collections.Generic.List<System.Collections.Generic.List<string>> UserAndDefaultMappingList = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
            System.Collections.Generic.List<string> UserMappingList = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> DefaultMappingList = new System.Collections.Generic.List<string>();
            // Each fixed entry is added together with the configured entry for its element type,
            // which keeps both lists the same length (21 entries) and in the same order.
            UserMappingList.Add("uBIMAXIS\t3");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "轴号") + "\t" + GetColorByType(typeMappings, "轴号"));
            UserMappingList.Add("uBIMDOTE\t1");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "轴网") + "\t" + GetColorByType(typeMappings, "轴网"));
            UserMappingList.Add("uBIMPUB_DIM\t3");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "尺寸标注") + "\t" + GetColorByType(typeMappings, "尺寸标注"));
            UserMappingList.Add("solraLorHatch\t8");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "填充") + "\t" + GetColorByType(typeMappings, "填充"));

            UserMappingList.Add("uBIM建-墙体\t4");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "建筑墙") + "\t" + GetColorByType(typeMappings, "建筑墙"));
            UserMappingList.Add("uBIM建-墙体-可见线\t2");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "建筑墙-可见线") + "\t" + GetColorByType(typeMappings, "建筑墙-可见线"));
            UserMappingList.Add("uBIM建-门\t2");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "门") + "\t" + GetColorByType(typeMappings, "门"));
            UserMappingList.Add("uBIM建-窗\t2");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "窗") + "\t" + GetColorByType(typeMappings, "窗"));
            UserMappingList.Add("uBIM建-门号\t7");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "门窗号") + "\t" + GetColorByType(typeMappings, "门窗号"));
            // This uses the same "门窗号" key as the entry above, so two different fixed entries map
            // to one identical configured entry.
            UserMappingList.Add("uBIM建-窗号\t7");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "门窗号") + "\t" + GetColorByType(typeMappings, "门窗号"));
            UserMappingList.Add("uBIM建-家具\t8");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "家具") + "\t" + GetColorByType(typeMappings, "家具"));
            UserMappingList.Add("uBIM建-橱柜\t147");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "橱柜") + "\t" + GetColorByType(typeMappings, "橱柜"));
            UserMappingList.Add("uBIM建-卫浴装置\t147");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "卫浴装置") + "\t" + GetColorByType(typeMappings, "卫浴装置"));
            UserMappingList.Add("uBIM建-楼梯\t2");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "楼梯") + "\t" + GetColorByType(typeMappings, "楼梯"));
            UserMappingList.Add("uBIM建-护栏\t13");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "护栏") + "\t" + GetColorByType(typeMappings, "护栏"));
            UserMappingList.Add("uBIM结-梁\t4");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "梁") + "\t" + GetColorByType(typeMappings, "梁"));
            UserMappingList.Add("uBIM结-柱\t6");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "柱") + "\t" + GetColorByType(typeMappings, "柱"));
            UserMappingList.Add("uBIM结-梁-截面\t6");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "梁-截面线") + "\t" + GetColorByType(typeMappings, "梁-截面线"));
            UserMappingList.Add("uBIM结-柱-可见线\t2");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "柱-可见线") + "\t" + GetColorByType(typeMappings, "柱-可见线"));
            UserMappingList.Add("uBIM结-楼板\t2");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "结构楼板") + "\t" + GetColorByType(typeMappings, "结构楼板"));
            UserMappingList.Add("uBIM结-楼板-截面\t6");
            DefaultMappingList.Add(GetNameByType(typeMappings, prefixMappings, "结构楼板-截面线") + "\t" + GetColorByType(typeMappings, "结构楼板-截面线"));
            // The order is significant: callers read the fixed list at index 0 and the configured
            // list at index 1.
            UserAndDefaultMappingList.Add(UserMappingList);
            UserAndDefaultMappingList.Add(DefaultMappingList);
            return UserAndDefaultMappingList;
        }

        public string GetNameByType(System.Collections.ObjectModel.ObservableCollection<ElementTypeLayerModel> typeMappings, ObservableCollection<MajorPrefixModel> prefixMappings, string typeName)
        {
            // Find returns the first entry whose ElementType matches, or null when none does, and
            // the next line then throws, so typeName must be present.
            ElementTypeLayerModel typeMapping = typeMappings.ToList().Find((ElementTypeLayerModel m) => m.ElementType == typeName);
            string major = typeMapping.Major;
            string prefixStr = "";
            // Only the "通用" discipline gets no prefix. Any other Major must have an entry in
            // prefixMappings, or the chained .Prefix throws.
            if (major != "通用")
            {
                // Example: Major with Prefix "S" and LayerName "BEAM" gives "S-BEAM", while a "通用"
                // type with LayerName "DIM" gives just "DIM".
                prefixStr = prefixMappings.ToList().Find((MajorPrefixModel m) => m.Major == major).Prefix + "-";
            }

            return prefixStr + typeMapping.LayerName;
        }

        public string GetColorByType(System.Collections.ObjectModel.ObservableCollection<ElementTypeLayerModel> typeMappings, string typeName)
        {
            // The stored index is cast to short, wrapped in a Color and read back, so the result
            // is the index as a decimal string (ColorIndex 4 gives "4"). An unknown typeName
            // throws because Find returns null.
            return Color.CreateFromColorIndex((short)typeMappings.ToList().Find((ElementTypeLayerModel m) => m.ElementType == typeName).ColorIndex)
                .ColorIndex.ToString();
        }

        public void ReplaceTextInFile(string path, System.Collections.Generic.List<string> souceStringList, System.Collections.Generic.List<string> targetStringList)
        {
            // The file is read and written with the same Encoding.Default, so non-ASCII layer
            // names are decoded and re-encoded consistently.
            string text = File.ReadAllText(path, Encoding.Default);
            for (int i = 0; i < souceStringList.Count; i++)
            {
                // Replacements run in sequence over the whole text, so text produced by an earlier
                // pair can be matched again by a later source string. targetStringList needs at
                // least as many entries as souceStringList.
                text = text.Replace(souceStringList[i], targetStringList[i]);
            }
            File.WriteAllText(path, text, Encoding.Default);
        }

        public List<string> DuctLayerNameByField(string field, string prefix, string systemTypeName, string abbreviation)
        {
            List<string> list = new List<string>();
            // Each scheme is a plain substring test, so one field can select several schemes and
            // their names accumulate in order; a field with none of "1." to "6." returns an empty
            // list. Example: field "12." contains "2." but not "1.", so it yields only the five
            // "prefix + 边线-/中心线-/… + systemTypeName" names.
            if (field.Contains("1."))
            {
                list.Add(prefix + systemTypeName + "-风管");
                list.Add(prefix + systemTypeName + "-中心线");
                list.Add(prefix + systemTypeName + "-阀门");
                list.Add(prefix + systemTypeName + "-末端");
                list.Add(prefix + systemTypeName + "-标注");
            }
            if (field.Contains("2."))
            {
                list.Add(prefix + "边线-" + systemTypeName);
                list.Add(prefix + "中心线-" + systemTypeName);
                list.Add(prefix + "阀门-" + systemTypeName);
                list.Add(prefix + "末端-" + systemTypeName);
                list.Add(prefix + "标注-" + systemTypeName);
            }
            if (field.Contains("3."))
            {
                list.Add(prefix + abbreviation + "-边线");
                list.Add(prefix + abbreviation + "-中心线");
                list.Add(prefix + abbreviation + "-阀门");
                list.Add(prefix + abbreviation + "-末端");
                list.Add(prefix + abbreviation + "-标注");
            }
            if (field.Contains("4."))
            {
                list.Add(prefix + "边线-" + abbreviation);
                list.Add(prefix + "中心线-" + abbreviation);
                list.Add(prefix + "阀门-" + abbreviation);
                list.Add(prefix + "末端-" + abbreviation);
                list.Add(prefix + "标注-" + abbreviation);
            }
            if (field.Contains("5."))
            {
                list.Add(prefix + "边线-" + systemTypeName + abbreviation);
                list.Add(prefix + "中心线-" + systemTypeName + abbreviation);
                list.Add(prefix + "阀门-" + systemTypeName + abbreviation);
                list.Add(prefix + "末端-" + systemTypeName + abbreviation);
                list.Add(prefix + "标注-" + systemTypeName + abbreviation);
            }
            if (field.Contains("6."))
            {
                list.Add(prefix + systemTypeName + abbreviation + "-边线");
                list.Add(prefix + systemTypeName + abbreviation + "-中心线");
                list.Add(prefix + systemTypeName + abbreviation + "-阀门");
                list.Add(prefix + systemTypeName + abbreviation + "-末端");
                list.Add(prefix + systemTypeName + abbreviation + "-标注");
            }
            return list;
        }

        public Color GetNearestIndexedColor(WW.Cad.Model.Entities.EntityColor entityColor)
        {
            Color result = Color.CreateFromColorIndex(7);
            // The worst possible distance is 3 × 255 = 765, far below int.MaxValue. The first
            // palette index therefore always replaces the default index 7 set above.
            long bestDistance = int.MaxValue;
            long distance = 0L;
            long targetRed = entityColor.R;
            long targetGreen = entityColor.G;
            long targetBlue = entityColor.B;
            // Index 0 is skipped and indices 1 to 255 are tested against the classic AutoCAD
            // indexed palette.
            for (int i = 1; i <= 255; i++)
            {
                Color color = Color.CreateFromColorIndex((short)i);
                WW.Drawing.ArgbColor argbColor = color.ToArgbColor(DxfIndexedColorSet.AcadClassicIndexedColors);
                int red = argbColor.Red;
                int green = argbColor.Green;
                int blue = argbColor.Blue;
                // Manhattan distance over the three channels: a palette color (250, 10, 0) against
                // target (255, 0, 0) scores 5 + 10 + 0 = 15.
                distance = Math.Abs(red - targetRed) + Math.Abs(green - targetGreen) + Math.Abs(blue - targetBlue);
                // The strict comparison keeps the earlier, lower index when two palette colors are
                // equally close.
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    result = color;
                }
            }
            return result;
        }

        /// <summary>
        /// Created together with the command instance, so it is non-null until something assigns
        /// it.
        /// </summary>
        public PC.Core.Model.ExportBeamWithRebarModel beamInfo = new PC.Core.Model.ExportBeamWithRebarModel();

        private void ApplyLayerColorInBlock(DxfBlock block)
        {
            // Passes SetColorByLayerInBlock a fixed second argument of true, so this call always
            // takes the variant that argument selects.
            SetColorByLayerInBlock(block, true);
        }
    }
}

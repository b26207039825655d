/*
 * Holds shared static read-only strings for drawing layer names, block names and CAD text codes,
 * plus a table from bar diameter to weight per metre. URebarExtensions.GetQuality reads that table
 * by the bar's Diameter, so only the fifteen diameters listed, from 6 to 50, can be weighed; any
 * other diameter throws there.
 */
using System.Collections.Generic;


namespace solraLor.XB.App.Drawing
{
    /// <summary>
    /// Shared drawing constants: layer names, block names, text codes and the table of bar weights.
    /// </summary>
    public class XBConfig
    {
        /// <summary>
        /// The constructor does nothing, and every field is static, so an instance carries no data
        /// and members are read through the class name.
        /// </summary>
        public XBConfig()
        {
        }

        //新构件图层
        public static readonly string PCRebarX = "PC 水平筋（X）";
        /// <summary>
        /// The full-width brackets and spaces are part of each layer name, so a name typed with
        /// ASCII brackets is a different string.
        /// </summary>
        public static readonly string PCRebarY = "PC 水平筋（Y）";
        public static readonly string PCBoundary = "PC 躯体轮廓";
        public static readonly string PCBoundaryOpeningSection = "PC 躯体看线";
        public static readonly string PCBoundarySection = "PC 躯体剖面";
        public static readonly string PCDim = "PC 尺寸";
        public static readonly string PCText = "PC 文字";
        public static readonly string PCTruss = "PC 桁架筋";
        public static readonly string PCDrawing = "PC 图框";
        public static readonly string PCElectricalBox = "PC 预埋线盒";
        public static readonly string PCHatch = "PC 填充";
        public static readonly string PCHeatPreserve = "PC 保温";
        //图框块名
        public static readonly string PCA2 = "图框A2 150";
        /// <summary>
        /// Unlike the layer names, these block names are plain ASCII, apart from the one above.
        /// </summary>
        public static readonly string PC86 = "86Box";
        public static readonly string PCArrow = "Arrows";
        public static readonly string PCSlabHangPoint = "HangPoint";
        public static readonly string PCMaterialList = "MaterialList";
        public static readonly string PCRebarSchedule = "RebarSchedule";
        public static readonly string PCTrusslegend = "Trusslegend";
        public static readonly string HatchBlock = "HatchBlock";
        public static readonly string HoneyHatchBlock = "HoneyHatchBlock";
        public static readonly string InsulationHatchBlock = "InsulationHatchBlock";
        public static readonly string SectionMark = "SectionMark";
        public static readonly string LevelSign = "LevelSign";

        
        /// <summary>
        /// "%%13x" are CAD text control codes. These strings are passed into drawing text as they
        /// stand.
        /// </summary>
        public static readonly string II = "%%131";
        public static readonly string III = "%%132" ;
        public static readonly string IV = "%%133";
        public static readonly string I = "%%130" ;

        //配筋单质量标准
        public static readonly Dictionary<int, double> RebarQuality = new Dictionary<int, double>()
        {
        {6, 0.222 },
        {8, 0.395 },
        {10, 0.617},
        {12, 0.888 },
        {14, 1.21},
        {16, 1.58 },
        {18, 2.00 },
        {20, 2.47 },
        {22, 2.98 },
        {25, 3.85 },
        {28, 4.83 },
        {32, 6.31 },
        {36, 7.99 },
        {40, 9.87 },
        {50, 15.42 },
        };
    }
}

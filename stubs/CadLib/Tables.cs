// Small stand-in replacement for CadLib written for XB, not the library: layers, line types, text
// styles, dimension styles and blocks, the table entries a model keeps by name.
using System.Collections.Generic;
using WW.Cad.Model.Entities;
using WW.Math;

namespace WW.Cad.Model.Tables
{
    public class DxfLayer
    {
        public DxfLayer(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public Color Color { get; set; } = Color.CreateFromColorIndex(7);
        internal DxfLineType LineType;
        /// <summary>
        /// In hundredths of a millimetre; -3 is the default weight.
        /// </summary>
        public short LineWeight { get; set; } = -3;
        /// <summary>
        /// Whether the layer is on; an off layer is kept with its colour written negative.
        /// </summary>
        public bool Enabled { get; set; } = true;

        internal DxfLayer Clone(CloneContext context)
        {
            return new DxfLayer(Name) { Color = Color, LineType = context.Resolve(LineType), LineWeight = LineWeight, Enabled = Enabled };
        }
    }

    public class DxfLineType
    {
        internal DxfLineType(string name)
        {
            Name = name;
        }

        public string Name { get; }
        internal string Description = "";
        /// <summary>
        /// Dash lengths: positive drawn, negative gap, zero a dot.
        /// </summary>
        internal List<double> Elements = new List<double>();

        internal DxfLineType Clone()
        {
            return new DxfLineType(Name) { Description = Description, Elements = new List<double>(Elements) };
        }
    }

    public partial class DxfTextStyle
    {
        internal DxfTextStyle(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        internal string FontFile = "txt";
        internal string BigFontFile = "";
        internal double FixedHeight;
        public double WidthFactor = 1;

        internal DxfTextStyle Clone()
        {
            return (DxfTextStyle)MemberwiseClone();
        }
    }

    /// <summary>
    /// The dimension variables the dimension graphics are built from; lengths are multiplied by
    /// Scale (DIMSCALE).
    /// </summary>
    public partial class DxfDimensionStyle
    {
        internal DxfDimensionStyle(string name)
        {
            Name = name;
        }

        public string Name { get; }
        internal double Scale = 1;
        internal double ArrowSize = 2.5;
        internal double TickSize;
        internal double ExtensionLineOffset = 0.625;
        internal double ExtensionLineExtension = 1.25;
        internal double TextHeight = 2.5;
        internal double TextGap = 0.625;
        internal double LinearScaleFactor = 1;
        internal int DecimalPlaces;
        internal bool TextInsideHorizontal;
        internal DxfTextStyle TextStyle;

        internal DxfDimensionStyle Clone(CloneContext context)
        {
            var clone = (DxfDimensionStyle)MemberwiseClone();
            clone.TextStyle = context.Resolve(TextStyle);
            return clone;
        }
    }

    /// <summary>
    /// Per-entity values that replace the style's; only the ones set are written.
    /// </summary>
    public class DxfDimensionStyleOverrides
    {
        private double? arrowSize;
        private bool? textInsideHorizontal;

        public bool OverrideLinearScaleFactor { get; set; }
        public double LinearScaleFactor { get; set; } = 1;

        public bool TextInsideHorizontal
        {
            get => textInsideHorizontal ?? false;
            set => textInsideHorizontal = value;
        }

        public double ArrowSize
        {
            get => arrowSize ?? 0;
            set => arrowSize = value;
        }

        internal double? ArrowSizeValue
        {
            get => arrowSize;
            set => arrowSize = value;
        }

        internal bool? TextInsideHorizontalValue
        {
            get => textInsideHorizontal;
            set => textInsideHorizontal = value;
        }

        internal bool IsEmpty => !OverrideLinearScaleFactor && arrowSize == null && textInsideHorizontal == null;

        internal double ArrowSizeFor(DxfDimensionStyle style) => (arrowSize ?? style?.ArrowSize ?? 2.5) * (style?.Scale ?? 1);
        internal bool TextInsideHorizontalFor(DxfDimensionStyle style) => textInsideHorizontal ?? (style?.TextInsideHorizontal ?? false);
        internal double LinearScaleFactorFor(DxfDimensionStyle style) => OverrideLinearScaleFactor ? LinearScaleFactor : (style?.LinearScaleFactor ?? 1);
    }

    public partial class DxfBlock
    {
        public DxfBlock(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public DxfEntityCollection Entities { get; } = new DxfEntityCollection();
        public Point3D BasePoint;
    }
}

/*
 * Represents a rebar as a diameter and spacing pair and converts it to and from the text form
 * "diameter@spacing", e.g. 10@150. SteelBarConverter is an ExpandableObjectConverter, so a
 * property grid can show the pair as one editable string that also expands into its Diameter and
 * Spacing fields.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
namespace solraLor.XB.App.PCB.StairModeling {
    public class SteelBar {
        public SteelBar(int diameter, int spacing) {
            this.Diameter = diameter;
            this.Spacing = spacing;
        }

        [Browsable(true)]
        [DisplayName("直径")]
        [Description("3#钢筋 - 直径")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        public int Diameter { get; set; }

        [Browsable(true)]
        [DisplayName("间距")]
        [Description("3#钢筋 - 间距")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        public int Spacing { get; set; }

        /// <summary>
        /// Builds the same text as SteelBarConverter.ConvertTo, so the two forms stay
        /// interchangeable; 10 and 150 give "10@150".
        /// </summary>
        public override string ToString() {
            return this.Diameter.ToString() + "@" + this.Spacing.ToString();
        }
    }

    public class SteelBarConverter : System.ComponentModel.ExpandableObjectConverter {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            // Reports SteelBar as a target type; string targets are already reported by the base
            // converter.
            if(destinationType == typeof(SteelBar)) {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if(destinationType == typeof(string) && value is SteelBar) {
                SteelBar size = (SteelBar)value;
                return size.Diameter.ToString() + "@" + size.Spacing.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            if(sourceType == typeof(string)) {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            if(value is string) {
                try {
                    string text = (string)value;
                    // Splits on '@' and parses the first two pieces. "10@150" gives diameter 10
                    // and spacing 150, and "10@150@5" ignores the third piece. Convert.ToInt32
                    // accepts surrounding spaces, so "10 @ 150" also parses.
                    string[] sizes = text.Split(new char[] { '@' });
                    SteelBar sd = new SteelBar(Convert.ToInt32(sizes[0]), Convert.ToInt32(sizes[1]));
                    return sd;
                }
                catch {
                    // Every failure becomes this one ArgumentException asking for xx@xx: a missing
                    // '@' ("10" or "" leave no second piece), non-numeric text, or an int
                    // overflow.
                    throw new ArgumentException("无法将“" + (string)value + "”转换为钢筋类型，请输入 xx@xx 格式数据！");
                }
            }
            // Non-string input, including null, goes to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }
}

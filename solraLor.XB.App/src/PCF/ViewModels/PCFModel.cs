/*
 * Holds the settings for one PCF outer slab (name, size, rabbets, corners, rebar, connectors and
 * insulation edges), with attributes that give each value its label, group, display format and
 * range in a property grid. Most members are plain auto-properties. The slab length and height
 * setters and the four edge-distance setters check each other, throwing and keeping the old value
 * when an edit would leave no positive span. The boolean switches and the corner type pass show or
 * hide flags for their dependent properties to AttributeUtils.SetPropertyVisibility. The
 * constructor fills in defaults in an order that keeps those checks passing.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using solraLor.XB.Utilities.CommonUtils;

namespace solraLor.XB.App.PCF.ViewModels
{
    /// <summary>
    /// PCF板ViewModel类
    /// </summary>
    public class PCFModel
    {
        #region 字段
        /// <summary> 外叶板长度 </summary>
        int _outSlabLength;
        /// <summary> 外叶板高度 </summary>
        int _outSlabHeight;
        /// <summary> 是否设置上部企口 </summary>
        bool _isSetTopRabbet;
        /// <summary> 是否设置下部企口 </summary>
        bool _isSetBottomRabbet;
        /// <summary> 是否设置转角 </summary>
        bool isSetCornerEdge;
        /// <summary> 转角类型 </summary>
        CornerType cornerTy;
        /// <summary> 是否设置保温层 </summary>
        bool isSetInsulationLayer;
        /// <summary> 上端离保温层上边缘距离 </summary>
        int _topEdge = 40;
        /// <summary> 下端离保温层下边缘距离 </summary>
        int _bottomEdge = 40;
        /// <summary> 左端离保温层左边缘距离 </summary>
        int _leftEdge = 40;
        /// <summary> 右端离保温层右边缘距离 </summary>
        int _rightEdge = 40;
        #endregion

        #region 属性
        /// <summary> 族名称前缀，如：PCF </summary>
        [DisplayName("名称前缀")]
        [Browsable(true)]
        [Category("族设置")]
        [ReadOnly(false)]
        [Description("族设置 - 名称前缀")]
        [DisplayFormat(NullDisplayText = "点击输入")]
        public string Prefix { get; set; }

        /// <summary> 外叶板的名称：左-内部编号-右 </summary>
        [DisplayName("外叶板名称")]
        [Browsable(true)]
        [Category("族设置")]
        [ReadOnly(false)]
        [Description("族设置 - 名称")]
        [DisplayFormat(NullDisplayText = "点击输入")]
        public string PCFName { get; set; }

        /// <summary> 外叶板长度 </summary>
        [DisplayName("外叶板长度")]
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [Description("基本设置 - 外叶板长度")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(100, 5000)]
        public int OutSlabLength
        {
            get { return _outSlabLength; }
            // The new length must leave room for both edge distances, so it is checked against the
            // current LeftEdge and RightEdge, not against the Range attribute above. That
            // attribute is only metadata, so a value such as 81 passes here even though it is
            // below 100.
            set
            {
                // With the default edges of 40 and 40, a value of 80 gives 80 - 40 - 40 = 0 and
                // throws, while 81 gives 1 and is stored. A negative value always throws, because
                // both edges are read from int fields that start at 40.
                if (value - LeftEdge - RightEdge <= 0)
                {
                    throw new Exception("输入的值不合理！");
                }
                // The field is written only after the check, so a rejected value leaves the
                // previous length in place for the caller to catch and recover from.
                _outSlabLength = value;
            }
        }

        /// <summary> 外叶板高度 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("外叶板高度")]
        [Description("外叶板设置 - 外叶板高度")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(200, 5000)]
        public int OutSlabHeight
        {
            get { return _outSlabHeight; }
            // Mirrors the length rule on the vertical axis: the height must exceed BottomEdge plus
            // TopEdge, and the Range attribute (200 to 5000) is not enforced here.
            set
            {
                // Example: with TopEdge 40 and BottomEdge 40, a height of 80 gives 0 and throws,
                // while the default 2800 gives 2720 and is stored.
                if (value - BottomEdge - TopEdge <= 0)
                {
                    throw new Exception("输入的值不合理！");
                }
                _outSlabHeight = value;
            }
        }

        /// <summary> 外叶板底部偏移 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("外叶板底部偏移")]
        [Description("外叶板设置 - 外叶板底部偏移")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(0, 100)]
        public int OutSlabBottomOffset { get; set; }

        /// <summary> 外叶板厚度 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("外叶板厚度")]
        [Description("外叶板设置 - 外叶板厚度")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(30, 500)]
        public int OutSlabThickness { get; set; }

        /// <summary> 保护层厚度 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("保护层厚度")]
        [Description("外叶板设置 - 保护层厚度")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(15, 60)]
        public int ProtectiveLayerThickness { get; set; }

        /// <summary> 左端距内叶板距离 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("左端距内叶板长度")]
        [Description("外叶板设置 - 左端距内叶板长度")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int DisToInnerSlabLeft { get; set; }

        /// <summary> 是否设置上部企口 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("设置上部企口")]
        [Description("外叶板设置 - 设置上部企口")]
        public bool IsSetTopRabbet
        {
            get { return _isSetTopRabbet; }
            // The flag is stored before the visibility calls so that the value passed to them is
            // the new one.
            set
            {
                _isSetTopRabbet = value;
                // Passes this switch to SetPropertyVisibility for each of the three top-rabbet
                // dimensions, with each name taken from a lambda. The call receives only the type
                // PCFModel and a property name, not this object. The stored dimension values are
                // left unchanged when the switch is turned off.
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.TopRabbetObliqueWidth), _isSetTopRabbet);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.TopRabbetWidth), _isSetTopRabbet);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.TopRabbetDepth), _isSetTopRabbet);
            }
        }

        /// <summary> 上部企口斜宽 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("上部企口斜宽")]
        [Description("外叶板设置 - 上部企口斜宽")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(0, 200)]
        public int TopRabbetObliqueWidth { get; set; }

        /// <summary> 上部企口宽 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("上部企口宽")]
        [Description("外叶板设置 - 上部企口宽")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(10, 300)]
        public int TopRabbetWidth { get; set; }

        /// <summary> 上部企口深 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("上部企口深")]
        [Description("外叶板设置 - 上部企口深")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(5, 100)]
        public int TopRabbetDepth { get; set; }

        /// <summary> 是否设置下部企口 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("设置下部企口")]
        [Description("外叶板设置 - 设置上部企口")]
        public bool IsSetBottomRabbet
        {
            get { return _isSetBottomRabbet; }
            // Same pattern as the top rabbet, applied to the three bottom-rabbet dimensions.
            set
            {
                _isSetBottomRabbet = value;
                // The three bottom-rabbet dimensions get the same flag as the switch, whatever it
                // was before.
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.BottomRabbetObliqueWidth), _isSetBottomRabbet);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.BottomRabbetWidth), _isSetBottomRabbet);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.BottomRabbetDepth), _isSetBottomRabbet);
            }
        }

        /// <summary> 下部企口斜宽 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("下部企口斜宽")]
        [Description("外叶板设置 - 下部企口斜宽")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(0, 200)]
        public int BottomRabbetObliqueWidth { get; set; }

        /// <summary> 下部企口宽 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("下部企口宽")]
        [Description("外叶板设置 - 下部企口宽")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(10, 300)]
        public int BottomRabbetWidth { get; set; }

        /// <summary> 下部企口深 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("下部企口深")]
        [Description("外叶板设置 - 下部企口深")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(5, 100)]
        public int BottomRabbetDepth { get; set; }

        /// <summary> 是否设置转角 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("设置转角")]
        [Description("外叶板设置 - 设置转角")]
        public bool IsSetCornerEdge
        {
            get { return isSetCornerEdge; }
            // The corner type and both corner lengths get the same flag as this switch.
            set
            {
                isSetCornerEdge = value;
                // Turning the switch on passes true for both LeftCornerLength and
                // RightCornerLength without consulting CornerTy. Only a later assignment to
                // CornerTy narrows this to one side, which is why the constructor sets CornerTy
                // after this switch.
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.CornerTy), isSetCornerEdge);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.LeftCornerLength), isSetCornerEdge);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.RightCornerLength), isSetCornerEdge);
            }
        }

        /// <summary> 转角类型 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("转角类型")]
        [Description("外叶板设置 - 转角类型")]
        public CornerType CornerTy
        {
            get { return cornerTy; }
            // The type is stored first, and the visibility of the two corner lengths is then
            // worked out from the new type and the current IsSetCornerEdge. The result therefore
            // depends on the order in which the two properties are assigned.
            set
            {
                cornerTy = value;

                // Both corners: both lengths follow the switch, so with IsSetCornerEdge true both
                // are shown and with it false both are hidden.
                if (value == CornerType.Both)
                {
                    if (IsSetCornerEdge)
                    {
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.LeftCornerLength), true);
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.RightCornerLength), true);
                    }
                    else
                    {
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.LeftCornerLength), false);
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.RightCornerLength), false);
                    }
                }
                else if (value == CornerType.Left)
                {
                    // Left corner only: LeftCornerLength is shown and RightCornerLength hidden,
                    // but only while the corner switch is on. Otherwise both are hidden.
                    if (IsSetCornerEdge)
                    {
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.LeftCornerLength), true);
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.RightCornerLength), false);
                    }
                    else
                    {
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.LeftCornerLength), false);
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.RightCornerLength), false);
                    }

                }
                else if (value == CornerType.Right)
                {
                    // Right corner only: the mirror of the Left case, so RightCornerLength is
                    // shown and LeftCornerLength hidden while the switch is on.
                    if (IsSetCornerEdge)
                    {
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.RightCornerLength), true);
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.LeftCornerLength), false);
                    }
                    else
                    {
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.LeftCornerLength), false);
                        AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.RightCornerLength), false);
                    }
                }
                else
                {
                    // Any CornerType value other than Both, Left or Right hides both lengths,
                    // whatever the corner switch says.
                    AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.LeftCornerLength), false);
                    AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.RightCornerLength), false);

                }
            }
        }

        /// <summary> 左端长度 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("左端长度")]
        [Description("转角类型 - 左端长度")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(200, 2000)]
        public int LeftCornerLength { get; set; }

        /// <summary> 右端长度 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("右端长度")]
        [Description("转角类型 - 右端长度")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(200, 2000)]
        public int RightCornerLength { get; set; }

        /// <summary> 外叶板分布筋直径 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("外叶板分布筋直径")]
        [Description("外叶板设置 - 外叶板分布筋直径")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(6, 40)]
        public int OutSlabRebarDiameter { get; set; }

        /// <summary> 外叶板分布筋间距 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("外叶板分布筋间距")]
        [Description("外叶板设置 - 外叶板分布筋间距")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(100, 300)]
        public int OutSlabRebarSpacing { get; set; }

        /// <summary> 是否设置保温层 </summary>
        [Browsable(true)]
        [Category("外叶板设置")]
        [ReadOnly(false)]
        [DisplayName("设置保温层")]
        [Description("外叶板设置 - 设置保温层")]
        public bool IsSetInsulationLayer
        {
            get { return isSetInsulationLayer; }
            // The flag is stored before the calls, so the nine dependents below receive the new
            // value.
            set
            {
                isSetInsulationLayer = value;

                // Controls nine dependents in one step: the insulation thickness, plus the on/off
                // switch and the distance for each of the four edges. The edge switches and
                // distances keep their values while hidden.
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.InsulationLayerThickness), isSetInsulationLayer);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.IsSetTopEdge), isSetInsulationLayer);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.TopEdge), isSetInsulationLayer);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.IsSetBottomEdge), isSetInsulationLayer);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.BottomEdge), isSetInsulationLayer);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.IsSetLeftEdge), isSetInsulationLayer);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.LeftEdge), isSetInsulationLayer);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.IsSetRightEdge), isSetInsulationLayer);
                AttributeUtils.SetPropertyVisibility<PCFModel>(AttributeUtils.GetPropertyName<PCFModel>(m => m.RightEdge), isSetInsulationLayer);
            }
        }

        /// <summary> 上U筋 </summary>
        [Browsable(true)]
        [Category("板板连接件")]
        [DisplayName("上")]
        [Description("板板连接件 - 上")]
        [ReadOnly(false)]
        public bool IsSetTopU42 { get; set; }

        /// <summary> 下U筋 </summary>
        [Browsable(true)]
        [Category("板板连接件")]
        [DisplayName("下")]
        [Description("板板连接件 - 下")]
        [ReadOnly(false)]
        public bool IsSetBottomU42 { get; set; }

        /// <summary> 左U筋 </summary>
        [Browsable(true)]
        [Category("板板连接件")]
        [DisplayName("左")]
        [Description("板板连接件 - 左")]
        [ReadOnly(false)]
        public bool IsSetLeftU42 { get; set; }

        /// <summary> 右U筋 </summary>
        [Browsable(true)]
        [Category("板板连接件")]
        [DisplayName("右")]
        [Description("板板连接件 - 右")]
        [ReadOnly(false)]
        public bool IsSetRightU42 { get; set; }

        /// <summary> 保温层厚度 </summary>
        [Browsable(true)]
        [Category("保温层设置")]
        [ReadOnly(false)]
        [DisplayName("保温层厚度")]
        [Description("保温层设置 - 保温层厚度")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(0, 100)]
        public int InsulationLayerThickness { get; set; }

        /// <summary> 设置上部封边 </summary>
        [Browsable(true)]
        [Category("保温层设置")]
        [ReadOnly(false)]
        [DisplayName("设置上部封边")]
        [Description("保温层设置 - 设置上部封边")]
        public bool IsSetTopEdge { get; set; }

        /// <summary> 上部封边距边 </summary>
        [Browsable(true)]
        [Category("保温层设置")]
        [ReadOnly(false)]
        [DisplayName("上端距边")]
        [Description("保温层设置 - 上端距边")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int TopEdge
        {
            get { return _topEdge; }
            // TopEdge is validated against the current slab height and BottomEdge, so the height
            // has to be set before a large top distance will be accepted.
            set
            {
                // With the default height of 2800 and BottomEdge 40, a TopEdge of 2760 gives 0 and
                // throws, while 2759 leaves 1 and is stored. There is no lower bound here, so a
                // negative distance also passes.
                if (OutSlabHeight - value - BottomEdge <= 0)
                {
                    throw new Exception("输入的值不合理：上端距边与下端距边之和>=外叶板高度！");
                }
                _topEdge = value;
            }
        }

        /// <summary> 设置下部封边 </summary>
        [Browsable(true)]
        [Category("保温层设置")]
        [ReadOnly(false)]
        [DisplayName("设置底部封边")]
        [Description("保温层设置 - 设置底部封边")]
        public bool IsSetBottomEdge { get; set; }

        /// <summary> 下部封边距边 </summary>
        [Browsable(true)]
        [Category("保温层设置")]
        [ReadOnly(false)]
        [DisplayName("底端距边")]
        [Description("保温层设置 - 底端距边")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(0, 500)]
        public int BottomEdge
        {
            get { return _bottomEdge; }
            // Same rule as TopEdge with the roles swapped. Both setters throw the same message, so
            // the caller cannot tell from the text which edge was rejected.
            set
            {
                // Example: height 2800 and TopEdge 40 accept BottomEdge values up to 2759. The
                // Range attribute's limit of 500 is not checked by this setter.
                if (OutSlabHeight - value - TopEdge <= 0)
                {
                    throw new Exception("输入的值不合理：上端距边与下端距边之和>=外叶板高度！");
                }
                _bottomEdge = value;
            }
        }

        /// <summary> 设置左封边 </summary>
        [Browsable(true)]
        [Category("保温层设置")]
        [ReadOnly(false)]
        [DisplayName("设置左封边")]
        [Description("保温层设置 - 设置左封边")]
        public bool IsSetLeftEdge { get; set; }

        /// <summary> 左端封边距边 </summary>
        [Browsable(true)]
        [Category("保温层设置")]
        [ReadOnly(false)]
        [DisplayName("左端距边")]
        [Description("保温层设置 - 左端距边")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(0, 500)]
        public int LeftEdge
        {
            get { return _leftEdge; }
            // Checked against the current OutSlabLength. While that length is still 0, as it is on
            // a new object before the constructor assigns it, any LeftEdge of -40 or more throws.
            set
            {
                // With length 2000 and RightEdge 40, a LeftEdge of 1960 gives 0 and throws, while
                // 1959 is stored.
                if (OutSlabLength - value - RightEdge <= 0)
                {
                    throw new Exception("输入的值不合理：左端距边与右端距边之和>=外叶板长度！");
                }
                _leftEdge = value;
            }
        }

        /// <summary> 设置右封边 </summary>
        [Browsable(true)]
        [Category("保温层设置")]
        [ReadOnly(false)]
        [DisplayName("设置右封边")]
        [Description("保温层设置 - 设置右封边")]
        public bool IsSetRightEdge { get; set; }

        /// <summary> 右端封边距边 </summary>
        [Browsable(true)]
        [Category("保温层设置")]
        [ReadOnly(false)]
        [DisplayName("右端距边")]
        [Description("保温层设置 - 右端距边")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [System.ComponentModel.DataAnnotations.Range(0, 500)]
        public int RightEdge
        {
            get { return _rightEdge; }
            // The horizontal counterpart of BottomEdge: the length must stay greater than LeftEdge
            // plus RightEdge.
            set
            {
                // Example: length 2000 and LeftEdge 300 accept any RightEdge up to 1699, and 1700
                // throws with the shared length message.
                if (OutSlabLength - value - LeftEdge <= 0)
                {
                    throw new Exception("输入的值不合理：左端距边与右端距边之和>=外叶板长度！");
                }
                _rightEdge = value;
            }
        }
        #endregion

        #region 构造函数
        /// <summary> 构造PCF模型 </summary>
        public PCFModel()
        {
            // The rabbet switches are set to false before their dimensions are given values, so
            // the six rabbet dimensions start hidden but already hold their defaults.
            IsSetTopRabbet = false;
            IsSetBottomRabbet = false;
            TopRabbetObliqueWidth = 10;
            TopRabbetWidth = 30;
            TopRabbetDepth = 30;
            BottomRabbetObliqueWidth = 10;
            BottomRabbetWidth = 30;
            BottomRabbetDepth = 30;

            // The four edge switches are set before the insulation switch. IsSetInsulationLayer
            // then passes true to the visibility calls for all of them and their distances.
            IsSetTopEdge = true;
            IsSetBottomEdge = true;
            IsSetLeftEdge = true;
            IsSetRightEdge = true;
            // The insulation switch runs last of this group and passes true for the thickness and
            // all eight edge members.
            IsSetInsulationLayer = true;
            // The corner switch must come before the corner type. With it false, the Left case
            // hides both lengths, so neither corner length is visible after construction.
            IsSetCornerEdge = false;
            CornerTy = CornerType.Left;
            // Both corner lengths get the lower end of their 200 to 2000 range even while hidden,
            // so switching corners on later shows usable values.
            LeftCornerLength = 200;
            RightCornerLength = 200;

            // Only the prefix gets a default. PCFName stays null, which the grid shows with its
            // NullDisplayText.
            Prefix = "PCF";

            // The length is assigned before anything touches the edges. Its check reads the edge
            // fields, which are 40 from their initializers, so 2000 - 40 - 40 = 1920 passes. The
            // constructor never assigns the edges, so they keep those initial values.
            OutSlabLength = 2000;
            OutSlabRebarDiameter = 8;
            OutSlabRebarSpacing = 200;
            // The height uses the same initial edge values: 2800 - 40 - 40 = 2720 passes. Setting
            // it before any TopEdge or BottomEdge assignment is what lets those setters see a
            // nonzero height.
            OutSlabHeight = 2800;
            OutSlabBottomOffset = 20;
            OutSlabThickness = 60;

            // This value sits inside the 0 to 100 range declared for the insulation thickness and
            // matches the 40 used for each edge distance.
            InsulationLayerThickness = 40;

            // The remaining dimensions are plain auto-properties with no cross-checks, so their
            // order relative to the others does not matter.
            DisToInnerSlabLeft = 200;
        }
        #endregion
    }
}

/*
 * Holds the inputs for one infill wall family, with its cast-in-place sides, an optional rabbet,
 * the beam above and a window opening. Each input is described to a property grid through
 * category, display name, millimetre format and range attributes. The constructor fills every
 * default through the setters, and its order matters because several setters read other properties
 * that may still hold their field initial values. TotalHeight, BottomOffset and LevelHeight each
 * enforce TotalHeight + BottomOffset <= LevelHeight from their own side.
 * BeamGrooveDistanceToBeamBottom checks a position derived from those three and the beam sizes,
 * and setting RabbetCategory shows or hides the three rabbet sizes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using solraLor.XB.DB;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.UI;
using System.Windows;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels
{
    /// <summary>
    /// Settings for the infill wall family shown in a property grid. Sizes are whole millimetres.
    /// Setters throw when the height rules fail, so callers that assign values must handle the
    /// exception. The sizes the window's previews draw from raise PropertyChanged.
    /// </summary>
    public class PCQTCWallModel : PropertyChangedNotify
    {
        /// <summary>
        /// Defaults go through the setters, so every check runs during construction. TotalHeight is
        /// assigned while LevelHeight still holds its initial 2800 and BottomOffset its initial 20,
        /// so 2700 is tested against 2780. Changing those initial values, or moving the LevelHeight
        /// assignment ahead with a value below 2720, can make construction throw.
        /// </summary>
        public PCQTCWallModel()
        {
            Prefix = "PCQTC";
            WallLength = 1700;
            WallWidth = 200;
            TotalHeight = 2700;
            BottomOffset = 20;
            // Raising the level to 2850 after TotalHeight and BottomOffset are in place passes,
            // since 2700 + 20 = 2720 fits under it.
            LevelHeight = 2850;
            ProtectionThickness = 20;

            LeftSideLength = 200;
            RightSideLength = 200;
            RabbetDepth = 30;
            RabbetObliqueWidth = 10;
            RabbetWidth = 140;
            // Assigned after the three rabbet sizes. With None the setter passes false for their
            // visibility, and they keep their values of 30, 10 and 140.
            RabbetCategory = RabbetCategory.None;

            SeismicRating = SeismicRating.SeismicGrade3;
            RebarGrade = RebarType.HRB400;
            ConcreteGrade = ConcreteGrade.C30;

            BeamHeight = 600;
            StirrupDenseSpacing = 100;
            StirrupNotDenseSpacing = 200;
            // Must follow BeamHeight and the three height values because its setter reads them.
            // Here the top offset is 2850 - 20 - 2700 = 130 and BeamOverLevelHeight is still 0, so
            // (600 + 0 - 130 - 190) * 0.5 = 140 passes. With BeamHeight still 0 the result would
            // be -160 and construction would throw.
            BeamGrooveDistanceToBeamBottom = 190;
            BeamWidth = 200;
            BeamLocaltionType = BeamLocaltionTypes.Center;

            WindowWidth = 1200;
            WindowHeight = 1300;
            WindowDistanceToLeft = 200;
            WindowDistanceToBeamBottom = 0;
            WindowDistributionRebarDiameter = 8;
            WindowSideVRebarDiameter = 12;

            BeamStirrupType = BeamStirrupTypes.Open;
            IsSetConnectRebar = true;
        }

        #region 总体设置
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("名称前缀")]
        [Description("族设置 - 名称前缀")]
        [ReadOnly(false)]
        [DisplayFormat(NullDisplayText = "点击输入")]
        public string Prefix { get; set; }

        /// <summary>
        /// Not set by the constructor, so it starts null; the DisplayFormat supplies a text for
        /// that null case.
        /// </summary>
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("填充墙名称")]
        [Description("族设置 - 填充墙名称")]
        [ReadOnly(false)]
        [DisplayFormat(NullDisplayText = "点击输入")]
        public string WallName { get; set; }

        /// <summary>
        /// The setter does not enforce the declared Range; it stores any int and then notifies, as
        /// do the other sizes with backing fields.
        /// </summary>
        int _wallLength;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("长度")]
        [Description("总体设置 - 长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(500, 5000)]
        public int WallLength { get => _wallLength; set { _wallLength = value; Notify(() => WallLength); } }

        int _wallWidth;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("厚度")]
        [Description("总体设置 - 厚度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(80, 5000)]
        public int WallWidth { get => _wallWidth; set { _wallWidth = value; Notify(() => WallWidth); } }

        int _totalHeight = 2700 - 30;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("总高度")]
        [Description("总体设置 - 总高度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(500, 5000)]
        public int TotalHeight
        {
            get => _totalHeight;
            set
            {
                // The value is checked before it is stored, so a rejected height leaves the model
                // as it was. With the defaults the limit is 2850 - 20 = 2830, and 2700 passes.
                if (value > (LevelHeight - BottomOffset))
                {
                    // Plain System.Exception, with the same message used by the BottomOffset and
                    // LevelHeight setters. The comparison is strict, so TotalHeight may equal
                    // LevelHeight - BottomOffset exactly, for example 2830 with the defaults.
                    throw new Exception("总高度与底部偏移之和不能超过层高！");
                }
                _totalHeight = value;
                Notify(() => TotalHeight);
            }
        }

        /// <summary>
        /// The constructor's TotalHeight check reads this initial value before BottomOffset itself
        /// is assigned.
        /// </summary>
        int _bottomOffset = 20;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("底部偏移")]
        [Description("总体设置 - 底部偏移")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 200)]
        public int BottomOffset
        {
            get => _bottomOffset;
            set
            {
                // A larger offset lowers the allowed height. This setter rejects an offset that no
                // longer fits under the current TotalHeight, before it is stored.
                if (TotalHeight > (LevelHeight - value))
                {
                    // With TotalHeight 2700 and LevelHeight 2850, offsets up to 150 are accepted;
                    // 151 through 200 throw even though the Range allows them.
                    throw new Exception("总高度与底部偏移之和不能超过层高！");
                }
                _bottomOffset = value;
                Notify(() => BottomOffset);
            }
        }

        /// <summary>
        /// The constructor's TotalHeight check sees this initial 2800; the constructor later
        /// replaces it with 2850.
        /// </summary>
        int _levelHeight = 2800;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("层高")]
        [Description("总体设置 - 层高")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(500, 5000)]
        public int LevelHeight
        {
            get => _levelHeight;
            set
            {
                // A smaller level height is rejected here, and not stored, when the current
                // TotalHeight plus BottomOffset no longer fits under it.
                if (TotalHeight > (value - BottomOffset))
                {
                    // With TotalHeight 2700 and BottomOffset 20, the smallest level height
                    // accepted is 2720.
                    throw new Exception("总高度与底部偏移之和不能超过层高！");
                }
                _levelHeight = value;
                Notify(() => LevelHeight);
            }
        }

        /// <summary>
        /// Like the other auto-properties here, setting this raises no PropertyChanged, unlike the
        /// sizes that have backing fields.
        /// </summary>
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("保护层厚度")]
        [Description("总体设置 - 保护层厚度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(15, 100)]
        public int ProtectionThickness { get; set; }

        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("抗震等级")]
        [Description("总体设置 - 抗震等级")]
        [ReadOnly(false)]
        public SeismicRating SeismicRating { get; set; }

        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("钢筋等级")]
        [Description("总体设置 - 钢筋等级")]
        [ReadOnly(false)]
        public RebarType RebarGrade { get; set; }

        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("混凝土强度等级")]
        [Description("总体设置 - 混凝土强度等级")]
        [ReadOnly(false)]
        public ConcreteGrade ConcreteGrade { get; set; }

        RabbetCategory _rabbetCategory;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("槽类型")]
        [Description("总体设置 - 槽类型")]
        [ReadOnly(false)]
        public RabbetCategory RabbetCategory
        {
            get => _rabbetCategory;
            set
            {
                // The value is stored without raising PropertyChanged. Each of the three calls
                // passes true for any category other than None and false for None, so the three
                // rabbet sizes show or hide together.
                _rabbetCategory = value;
                AttributeUtils.SetPropertyVisibility<PCQTCWallModel>(AttributeUtils.GetPropertyName<PCQTCWallModel>(m => m.RabbetObliqueWidth), _rabbetCategory != RabbetCategory.None);
                AttributeUtils.SetPropertyVisibility<PCQTCWallModel>(AttributeUtils.GetPropertyName<PCQTCWallModel>(m => m.RabbetWidth), _rabbetCategory != RabbetCategory.None);
                AttributeUtils.SetPropertyVisibility<PCQTCWallModel>(AttributeUtils.GetPropertyName<PCQTCWallModel>(m => m.RabbetDepth), _rabbetCategory != RabbetCategory.None);
            }
        }

        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("槽斜宽")]
        [Description("总体设置 - 槽斜宽")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 200)]
        public int RabbetObliqueWidth { get; set; }

        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("槽宽")]
        [Description("总体设置 - 槽宽")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(10, 300)]
        public int RabbetWidth { get; set; }

        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("槽深")]
        [Description("总体设置 - 槽深")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(5, 200)]
        public int RabbetDepth { get; set; }

        /// <summary>
        /// The left and right cast-in-place lengths are set independently; no setter checks them
        /// against WallLength.
        /// </summary>
        int _leftSideLength;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("左侧现浇长度")]
        [Description("总体设置 - 左侧现浇长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int LeftSideLength { get => _leftSideLength; set { _leftSideLength = value; Notify(() => LeftSideLength); } }

        int _rightSideLength;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("右侧现浇长度")]
        [Description("总体设置 - 右侧现浇长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int RightSideLength { get => _rightSideLength; set { _rightSideLength = value; Notify(() => RightSideLength); } }

        bool _isSetConnectRebar;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("竖向连接筋")]
        [Description("总体设置 - 竖向连接筋")]
        [ReadOnly(false)]
        public bool IsSetConnectRebar { get => _isSetConnectRebar; set { _isSetConnectRebar = value; Notify(() => IsSetConnectRebar); } }
        #endregion

        #region 梁设置
        /// <summary>
        /// Whenever both change, assign this before BeamGrooveDistanceToBeamBottom, because that
        /// setter reads the current value.
        /// </summary>
        int _beamHeight;
        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("梁高")]
        [Description("梁设置 - 梁高")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int BeamHeight { get => _beamHeight; set { _beamHeight = value; Notify(() => BeamHeight); } }

        /// <summary>
        /// Never assigned by the constructor, so it starts at 0. It is added to BeamHeight in the
        /// groove check, so a positive value allows a larger groove distance and a negative one a
        /// smaller distance.
        /// </summary>
        int _beamOverLevelHeight;
        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("梁顶标高位置")]
        [Description("梁设置 - 梁顶标高位置")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(-300, 300)]
        public int BeamOverLevelHeight { get => _beamOverLevelHeight; set { _beamOverLevelHeight = value; Notify(() => BeamOverLevelHeight); } }

        int _beamWidth;
        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("梁宽")]
        [Description("梁设置 - 梁宽")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(50, 1000)]
        public int BeamWidth { get => _beamWidth; set { _beamWidth = value; Notify(() => BeamWidth); } }

        BeamLocaltionTypes _beamLocaltionType;
        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("梁位置")]
        [Description("梁设置 - 梁位置")]
        [ReadOnly(false)]
        public BeamLocaltionTypes BeamLocaltionType { get => _beamLocaltionType; set { _beamLocaltionType = value; Notify(() => BeamLocaltionType); } }

        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("箍筋形式")]
        [Description("梁设置 - 箍筋形式")]
        [ReadOnly(false)]
        public BeamStirrupTypes BeamStirrupType { get; set; }

        /// <summary>
        /// No setter relates the dense and non-dense spacings; the constructor sets them to 100 and
        /// 200.
        /// </summary>
        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("箍筋加密区间距")]
        [Description("梁设置 - 箍筋加密区间距")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(50, 500)]
        public int StirrupDenseSpacing { get; set; }

        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("箍筋非加密区间距")]
        [Description("梁设置 - 箍筋非加密区间距")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(50, 500)]
        public int StirrupNotDenseSpacing { get; set; }

        /// <summary>
        /// The constructor's 190 replaces this initial 20 before anything reads it.
        /// </summary>
        int _beamGrooveDistanceToBeamBottom = 20;
        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("抗剪槽距梁底")]
        [Description("梁设置 - 抗剪槽距梁底")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamGrooveDistanceToBeamBottom
        {
            get => _beamGrooveDistanceToBeamBottom;
            set
            {
                // The space left above the wall within the level height. With the defaults it is
                // 2850 - 20 - 2700 = 130.
                int _topOffest = LevelHeight - BottomOffset - TotalHeight;
                // This is half of what remains of the beam depth, plus its offset over the level,
                // after subtracting the top offset and the groove distance. Convert.ToInt32 rounds
                // to nearest with ties to even, so a remainder of 1 gives 0.5, which rounds to 0
                // and is rejected, while 2 gives 1 and passes. With the defaults the largest
                // accepted value is therefore 600 + 0 - 130 - 2 = 468.
                int _beamLocation = Convert.ToInt32((BeamHeight + BeamOverLevelHeight - _topOffest - value) * 0.5);
                // This check runs only when this property is set. Later changes to BeamHeight,
                // BeamOverLevelHeight or the level and height values do not check it again. As
                // with the height setters, a rejected value is not stored.
                if (!(_beamLocation > 0))
                {
                    throw new Exception("输入的值不合理！");
                }
                _beamGrooveDistanceToBeamBottom = value;
                Notify(() => BeamGrooveDistanceToBeamBottom);
            }
        }
        #endregion

        #region 窗洞口设置
        /// <summary>
        /// Window values are set independently, and no setter checks the opening against the wall.
        /// With the defaults the opening runs from 200 to 1400 along a wall length of 1700.
        /// </summary>
        int _windowWidth;
        [Browsable(true)]
        [Category("窗洞口设置")]
        [DisplayName("窗洞口宽度")]
        [Description("窗洞口设置 - 窗洞口宽度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(100, 5000)]
        public int WindowWidth { get => _windowWidth; set { _windowWidth = value; Notify(() => WindowWidth); } }

        int _windowHeight;
        [Browsable(true)]
        [Category("窗洞口设置")]
        [DisplayName("窗洞口高度")]
        [Description("窗洞口设置 - 窗洞口高度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(100, 5000)]
        public int WindowHeight { get => _windowHeight; set { _windowHeight = value; Notify(() => WindowHeight); } }

        int _windowDistanceToLeft;
        [Browsable(true)]
        [Category("窗洞口设置")]
        [DisplayName("窗洞口距左")]
        [Description("窗洞口设置 - 窗洞口距左")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 5000)]
        public int WindowDistanceToLeft { get => _windowDistanceToLeft; set { _windowDistanceToLeft = value; Notify(() => WindowDistanceToLeft); } }

        int _windowDistanceToBeamBottom;
        [Browsable(true)]
        [Category("窗洞口设置")]
        [DisplayName("窗洞口距梁底")]
        [Description("窗洞口设置 - 窗洞口距梁底")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 5000)]
        public int WindowDistanceToBeamBottom { get => _windowDistanceToBeamBottom; set { _windowDistanceToBeamBottom = value; Notify(() => WindowDistanceToBeamBottom); } }

        /// <summary>
        /// Bar diameters use the same millimetre format as the sizes. The constructor sets 8 here
        /// and 12 for WindowSideVRebarDiameter, both within the 6 to 40 Range.
        /// </summary>
        [Browsable(true)]
        [Category("窗洞口设置")]
        [DisplayName("窗下分布筋")]
        [Description("窗洞口设置 - 窗下分布筋")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(6, 40)]
        public int WindowDistributionRebarDiameter { get; set; }

        [Browsable(true)]
        [Category("窗洞口设置")]
        [DisplayName("窗边竖向筋直径")]
        [Description("窗洞口设置 - 窗边竖向筋直径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(6, 40)]
        public int WindowSideVRebarDiameter { get; set; }
        #endregion
    }
}

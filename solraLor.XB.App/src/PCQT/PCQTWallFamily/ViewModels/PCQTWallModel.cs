/*
 * Holds the infill wall family settings shown in a property grid: attributes put each property in
 * a category, label it, format numbers as whole millimetres and declare the allowed Range. The
 * constructor fills defaults that match those registered on the preview shapes. Properties the
 * previews draw from (wall and side lengths, heights, offsets, beam sizes and location) store into
 * a backing field and then call Notify; the rest are plain auto-properties, so a runtime change to
 * them raises no change event.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using solraLor.XB.DB;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.ViewModels
{
    /// <summary>
    /// PCQT填充墙族设置（尺寸单位mm），上次的设置存于项目文档；窗口预览所画的尺寸改动时通知
    /// </summary>
    public class PCQTWallModel : PropertyChangedNotify
    {
        /// <summary>
        /// Defaults in mm; assigning through the setters sends the same notifications a user edit
        /// would.
        /// </summary>
        public PCQTWallModel()
        {
            // WallName gets no default and starts null.
            Prefix = "PCQT";
            // These sizes equal PCQTWallShape's registered defaults (3000, 200, 2700, 20, 2850),
            // so a fresh model and an unbound preview draw the same wall.
            WallLength = 3000;
            WallWidth = 200;
            TotalHeight = 2700;
            BottomOffset = 20;
            LevelHeight = 2850;
            // Cover default 20, inside its 15–100 range.
            ProtectionThickness = 20;

            LeftSideLength = 200;
            RightSideLength = 200;
            RabbetDepth = 30;
            RabbetObliqueWidth = 10;
            RabbetWidth = 140;
            // No rabbet by default, though depth 30, oblique width 10 and width 140 are still
            // filled in.
            RabbetCategory = RabbetCategory.None;

            SeismicRating = SeismicRating.SeismicGrade3;
            RebarGrade = RebarType.HRB400;
            ConcreteGrade = ConcreteGrade.C30;
            DistributionRebarDiameter = 8;
            DistributionRebarSpacing = 200;

            // Beam 200 by 600 with groove 190 also equals the preview defaults; with level 2850
            // the beam bottom is 2850 - 600 = 2250.
            BeamHeight = 600;
            StirrupDenseSpacing = 100;
            StirrupNotDenseSpacing = 200;
            BeamGrooveDistanceToBeamBottom = 190;
            BeamWidth = 200;
            // Centre, matching the preview's default location code 3.
            BeamLocaltionType = BeamLocaltionTypes.Center;

            BeamStirrupType = BeamStirrupTypes.Open;
            // Connection bars and flexible material are both on by default.
            IsSetConnectRebar = true;
            IsSetFlexibleMaterial = true;
        }

        #region 总体设置
        /// <summary>
        /// Free text, with no range and no notification.
        /// </summary>
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("名称前缀")]
        [Description("总体设置 - 名称前缀")]
        [ReadOnly(false)]
        [DisplayFormat(NullDisplayText = "点击输入")]
        public string Prefix { get; set; }

        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("填充墙名称")]
        [Description("总体设置 - 填充墙名称")]
        [ReadOnly(false)]
        [DisplayFormat(NullDisplayText = "点击输入")]
        public string WallName { get; set; }

        /// <summary>
        /// Backing field; the setter stores first and then calls Notify, so a listener reading
        /// WallLength gets the new value.
        /// </summary>
        int _wallLength;
        /// <summary>
        /// Range 500–5000; the front view's level lines span 2 * leftOffset + LeftSideLength +
        /// WallLength + RightSideLength, 4400 with defaults.
        /// </summary>
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("长度")]
        [Description("总体设置 - 长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(500, 5000)]
        public int WallLength { get => _wallLength; set { _wallLength = value; Notify(() => WallLength); } }

        /// <summary>
        /// Range 80–5000; the section previews compare it with BeamWidth to find how far the wall
        /// sits in from a wider beam.
        /// </summary>
        int _wallWidth;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("厚度")]
        [Description("总体设置 - 厚度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(80, 5000)]
        public int WallWidth { get => _wallWidth; set { _wallWidth = value; Notify(() => WallWidth); } }

        /// <summary>
        /// Wall height above BottomOffset, so its top is BottomOffset + TotalHeight, 20 + 2700 =
        /// 2720 by default, leaving 2850 - 2720 = 130 below the storey level.
        /// </summary>
        int _totalHeight;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("总高度")]
        [Description("总体设置 - 总高度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(500, 5000)]
        public int TotalHeight { get => _totalHeight; set { _totalHeight = value; Notify(() => TotalHeight); } }

        /// <summary>
        /// Gap under the wall, 0–200; the wall rectangles start at this elevation.
        /// </summary>
        int _bottomOffset;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("底部偏移")]
        [Description("总体设置 - 底部偏移")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 200)]
        public int BottomOffset { get => _bottomOffset; set { _bottomOffset = value; Notify(() => BottomOffset); } }

        /// <summary>
        /// Storey height, 500–5000; the beam top, connection bars and level lines are placed from
        /// it.
        /// </summary>
        int _levelHeight;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("层高")]
        [Description("总体设置 - 层高")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(500, 5000)]
        public int LevelHeight { get => _levelHeight; set { _levelHeight = value; Notify(() => LevelHeight); } }

        /// <summary>
        /// No backing field or Notify; no preview shape reads it.
        /// </summary>
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("保护层厚度")]
        [Description("总体设置 - 保护层厚度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(15, 100)]
        public int ProtectionThickness { get; set; }

        /// <summary>
        /// Enum choices with no range and no notification.
        /// </summary>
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

        /// <summary>
        /// The three rabbet sizes that follow are kept whatever category is chosen.
        /// </summary>
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("槽类型")]
        [Description("总体设置 - 槽类型")]
        [ReadOnly(false)]
        public RabbetCategory RabbetCategory { get; set; }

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
        /// 0–1000; the top view starts the wall this far right of its origin.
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

        /// <summary>
        /// 0–1000; together with LeftSideLength it lengthens the front view's level lines.
        /// </summary>
        int _rightSideLength;
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("右侧现浇长度")]
        [Description("总体设置 - 右侧现浇长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int RightSideLength { get => _rightSideLength; set { _rightSideLength = value; Notify(() => RightSideLength); } }

        /// <summary>
        /// Plain flags without notification, unlike the size properties.
        /// </summary>
        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("竖向连接筋")]
        [Description("总体设置 - 竖向连接筋")]
        [ReadOnly(false)]
        public bool IsSetConnectRebar { get; set; }

        [Browsable(true)]
        [Category("总体设置")]
        [DisplayName("柔性材料")]
        [Description("总体设置 - 柔性材料")]
        [ReadOnly(false)]
        public bool IsSetFlexibleMaterial { get; set; }
        #endregion

        #region 钢筋设置
        /// <summary>
        /// 6–40 mm; not drawn in the previews.
        /// </summary>
        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("分布筋直径")]
        [Description("钢筋设置 - 分布筋直径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(6, 40)]
        public int DistributionRebarDiameter { get; set; }

        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("分布筋间距")]
        [Description("钢筋设置 - 分布筋间距")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(50, 500)]
        public int DistributionRebarSpacing { get; set; }
        #endregion

        #region 梁设置
        /// <summary>
        /// Beam depth; the flexible material preview is LevelHeight - BeamHeight - BottomOffset +
        /// BeamOverLevelHeight tall, 2850 - 600 - 20 + 0 = 2230 with defaults.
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
        /// Signed, -300 to 300: positive lifts the beam top above the storey level, negative drops
        /// it below.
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

        /// <summary>
        /// 50–1000; when the beam is wider than WallWidth the previews shift the wall, e.g. 300
        /// against 200 centred puts the wall 50 in from the beam face.
        /// </summary>
        int _beamWidth;
        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("梁宽")]
        [Description("梁设置 - 梁宽")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(50, 1000)]
        public int BeamWidth { get => _beamWidth; set { _beamWidth = value; Notify(() => BeamWidth); } }

        /// <summary>
        /// Notifies because the previews' wall shift depends on it.
        /// </summary>
        BeamLocaltionTypes _beamLocaltionType;
        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("梁位置")]
        [Description("梁设置 - 梁位置")]
        [ReadOnly(false)]
        public BeamLocaltionTypes BeamLocaltionType { get => _beamLocaltionType; set { _beamLocaltionType = value; Notify(() => BeamLocaltionType); } }

        /// <summary>
        /// Open stirrups by default; no notification.
        /// </summary>
        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("箍筋形式")]
        [Description("梁设置 - 箍筋形式")]
        [ReadOnly(false)]
        public BeamStirrupTypes BeamStirrupType { get; set; }

        /// <summary>
        /// Dense-zone spacing, default 100 against 200 in the other zone; both 50–500.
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
        /// 0–1000 above the beam bottom; the groove preview is half of the beam depth less the 130
        /// gap to the wall top and this distance, (600 - 130 - 190) / 2 = 140 with defaults, and
        /// nothing is drawn when that is not positive.
        /// </summary>
        int _beamGrooveDistanceToBeamBottom;
        [Browsable(true)]
        [Category("梁设置")]
        [DisplayName("抗剪槽距梁底")]
        [Description("梁设置 - 抗剪槽距梁底")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamGrooveDistanceToBeamBottom { get => _beamGrooveDistanceToBeamBottom; set { _beamGrooveDistanceToBeamBottom = value; Notify(() => BeamGrooveDistanceToBeamBottom); } }
        #endregion
    }
}

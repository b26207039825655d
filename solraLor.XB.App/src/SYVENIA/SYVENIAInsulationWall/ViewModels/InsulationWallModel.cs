/*
 * Plain data holder for the sandwich insulation settings, grouped by category attributes into
 * outer leaf, edge margins and rabbets for a property grid. The setters raise no change
 * notification, so changes made in code are not pushed to a bound view.
 */
using System.ComponentModel;

namespace solraLor.XB.App.SYVENIA.SYVENIAInsulationWall.ViewModels
{
    /// <summary>
    /// 夹心保温设置（尺寸单位mm），保存在项目文档中，下次设置时读回
    /// </summary>
    public class InsulationWallModel
    {
        #region 外叶板
        /// <summary>
        /// Length, height and bottom offset start at 0, while the other outer leaf sizes carry
        /// preset values.
        /// </summary>
        [Category("外叶板")]
        [DisplayName("外叶板长度")]
        public int OutSlabLength { get; set; }

        [Category("外叶板")]
        [DisplayName("外叶板高度")]
        public int OutSlabHeight { get; set; }

        [Category("外叶板")]
        [DisplayName("外叶板厚度")]
        public int OutSlabThickness { get; set; } = 60;

        [Category("外叶板")]
        [DisplayName("外叶板底部偏移")]
        public int OutSlabBottomOffset { get; set; }

        [Category("外叶板")]
        [DisplayName("外叶板左端伸出内叶墙")]
        public int DisToInnerSlabLeft { get; set; } = 100;

        [Category("外叶板")]
        [DisplayName("保温层厚度")]
        public int InsulationLayerThickness { get; set; } = 70;

        [Category("外叶板")]
        [DisplayName("分布筋直径")]
        public int OutSlabRebarDiameter { get; set; } = 6;

        [Category("外叶板")]
        [DisplayName("分布筋间距")]
        public int OutSlabRebarSpacing { get; set; } = 150;
        #endregion

        #region 留边
        /// <summary>
        /// Each margin is a bool flag plus a size. The size is kept, 0 by default, whether or not
        /// its flag is set.
        /// </summary>
        [Category("留边")]
        [DisplayName("左侧留边")]
        public bool IsSetLeftEdge { get; set; }

        [Category("留边")]
        [DisplayName("左侧留边宽度")]
        public int LeftEdge { get; set; }

        [Category("留边")]
        [DisplayName("右侧留边")]
        public bool IsSetRightEdge { get; set; }

        [Category("留边")]
        [DisplayName("右侧留边宽度")]
        public int RightEdge { get; set; }

        [Category("留边")]
        [DisplayName("顶部留边")]
        public bool IsSetTopEdge { get; set; }

        [Category("留边")]
        [DisplayName("顶部留边高度")]
        public int TopEdge { get; set; }

        [Category("留边")]
        [DisplayName("底部留边")]
        public bool IsSetBottomEdge { get; set; }

        [Category("留边")]
        [DisplayName("底部留边高度")]
        public int BottomEdge { get; set; }
        #endregion

        #region 企口
        /// <summary>
        /// Rabbets follow the same pattern: one flag and three sizes per edge, all off or 0 by
        /// default.
        /// </summary>
        [Category("企口")]
        [DisplayName("顶部企口")]
        public bool IsSetTopRabbet { get; set; }

        [Category("企口")]
        [DisplayName("顶部企口宽度")]
        public int TopRabbetWidth { get; set; }

        [Category("企口")]
        [DisplayName("顶部企口斜宽")]
        public int TopRabbetObliqueWidth { get; set; }

        [Category("企口")]
        [DisplayName("顶部企口深度")]
        public int TopRabbetDepth { get; set; }

        [Category("企口")]
        [DisplayName("底部企口")]
        public bool IsSetBottomRabbet { get; set; }

        [Category("企口")]
        [DisplayName("底部企口宽度")]
        public int BottomRabbetWidth { get; set; }

        [Category("企口")]
        [DisplayName("底部企口斜宽")]
        public int BottomRabbetObliqueWidth { get; set; }

        [Category("企口")]
        [DisplayName("底部企口深度")]
        public int BottomRabbetDepth { get; set; }
        #endregion
    }
}

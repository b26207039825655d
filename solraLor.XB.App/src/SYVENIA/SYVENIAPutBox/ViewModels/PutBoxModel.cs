/*
 * Holds the placement settings: family, view, direction, count, spacing text and round hole
 * diameter, each with its default. The Category and DisplayName attributes supply the group and
 * label that property-grid style editors read. An instance starts with one 86 box placed upward in
 * the inner view at spacing 300.
 */
using System.ComponentModel;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.ViewModels
{
    /// <summary>
    /// 放置预埋件设置，保存在项目文档中，下次放置时读回
    /// </summary>
    public class PutBoxModel
    {
        [Category("放置设置")]
        [DisplayName("放置族名称")]
        public FamilyCategory FamilyCategory { get; set; } = FamilyCategory.Box86;

        [Category("放置设置")]
        [DisplayName("布置视图")]
        public ViewCategory ViewCategory { get; set; } = ViewCategory.InnerView;

        [Category("放置设置")]
        [DisplayName("布置方向")]
        public PutDirection PutDirection { get; set; } = PutDirection.Up;

        [Category("放置设置")]
        [DisplayName("布置数量")]
        public int PutCount { get; set; } = 1;

        /// <summary>
        /// 相邻实例的间距，逗号分隔，个数不足时重复最后一个
        /// </summary>
        [Category("放置设置")]
        [DisplayName("布置间距")]
        public string PutSpacing { get; set; } = "300";

        [Category("放置设置")]
        [DisplayName("圆洞直径")]
        public int RoundHoleDiameter { get; set; } = 20;
    }
}

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm;

namespace solraLor.XB.App.PCB.FloorAddedRebar.ViewModels
{
    /// <summary>
    /// 辅强筋设置：属性表编辑的对象，命令以文档数据保存上一次的值
    /// </summary>
    public class AddedRebarModel : BindableBase
    {
        /// <summary>
        /// 钢筋设置 - 钢筋方向
        /// </summary>
        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("钢筋方向")]
        [Description("钢筋设置 - 钢筋方向")]
        [ReadOnly(false)]
        public EnumRebarDirection RebarDirection { get => _rebarDirection; set => SetProperty(ref _rebarDirection, value); }
        /// <summary>
        /// Direction defaults to X. Like Spacing, it raises change notification through
        /// SetProperty.
        /// </summary>
        private EnumRebarDirection _rebarDirection = EnumRebarDirection.X;

        /// <summary>
        /// 钢筋设置 - 直径
        /// </summary>
        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("直径")]
        [Description("钢筋设置 - 直径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(6, 40)]
        public int Diameter { get; set; } = 8;

        /// <summary>
        /// 钢筋设置 - 间距
        /// </summary>
        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("间距")]
        [Description("钢筋设置 - 间距")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(50, 1000)]
        public int Spacing { get => _spacing; set => SetProperty(ref _spacing, value); }
        /// <summary>
        /// Defaults to 200 mm. The Range attributes (6–40 for diameter, 50–1000 for spacing) are
        /// metadata only, and assigning the property does not check them.
        /// </summary>
        private int _spacing = 200;
    }
}

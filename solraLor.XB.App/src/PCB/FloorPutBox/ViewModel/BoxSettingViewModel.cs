using System.ComponentModel;
using DevExpress.Mvvm;

namespace solraLor.XB.App.PCB.FloorPutBox.ViewModel
{
    /// <summary>
    /// 放置线盒的设置，命令以文档数据保存上一次的值
    /// </summary>
    public class BoxSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// 放置设置 - 放置族名称
        /// </summary>
        [Browsable(true)]
        [Category("放置设置")]
        [DisplayName("放置族名称")]
        [Description("放置设置 - 放置族名称")]
        [ReadOnly(false)]
        public FamilyCategory FamilyCategory { get; set; } = FamilyCategory.Box86;
    }
}

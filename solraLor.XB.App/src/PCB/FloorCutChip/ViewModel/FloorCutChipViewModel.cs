using System.ComponentModel;
using DevExpress.Mvvm;
using solraLor.XB.DB;

namespace solraLor.XB.App.PCB.FloorCutChip.ViewModel
{
    /// <summary>
    /// 板角缺口窗口的视图模型
    /// </summary>
    public class FloorCutChipViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 切缺口的叠合板
        /// </summary>
        [Browsable(false)]
        public PCSlab PcSlab { get; set; } = new PCSlab();

        /// <summary>
        /// 缺口设置
        /// </summary>
        public FloorCutChipModel Settings { get; set; } = new FloorCutChipModel();
        #endregion
    }
}

using System.Collections.Generic;
using DevExpress.Mvvm;

namespace solraLor.XB.App.PCB.FloorMultiCopy.ViewModels
{
    /// <summary>
    /// 批量复制PCB窗口的ViewModel
    /// </summary>
    public class MultiCopyViewModel : ViewModelBase
    {
        /// <summary>标高：id与名称</summary>
        public Dictionary<int, string> LevelList { get; } = new Dictionary<int, string>();

        /// <summary>放置的标高id</summary>
        public int SelectedLevelId { get; set; }

        /// <summary>名称前缀</summary>
        public string PrefixName { get; set; }

        /// <summary>是否点击确定</summary>
        public bool IsConfirm { get; set; }
    }
}

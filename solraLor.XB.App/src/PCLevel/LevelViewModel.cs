using System.Collections.Generic;

namespace solraLor.XB.App.PCLevel
{
    /// <summary>
    /// 选择楼层窗口数据
    /// </summary>
    public class LevelViewModel
    {
        /// <summary>
        /// 楼层：标高的元素ID(整数)与名称
        /// </summary>
        public Dictionary<int, string> LevelList { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// 选中楼层的元素ID(整数)
        /// </summary>
        public int SelectedLevelId { get; set; }

        /// <summary>
        /// 是否点击确定
        /// </summary>
        public bool IsConfirm { get; set; }
    }
}

using System.ComponentModel;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.ViewModels
{
    /// <summary>
    /// SYVENIA剪力墙窗口的视图模型：预览各视图所画的剪力墙
    /// </summary>
    public class SYVENIAWallViewModel : PropertyChangedNotify
    {
        /// <summary>
        /// This is hidden from property grids. It starts as a fresh wall, so it is not null before
        /// the first assignment.
        /// </summary>
        [Browsable(false)]
        public SYVENIAWall SyveniaWall { get; set; } = new SYVENIAWall();
    }
}

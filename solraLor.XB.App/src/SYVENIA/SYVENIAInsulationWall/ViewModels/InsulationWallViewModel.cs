/*
 * Binding source for the insulation window: the chosen wall, which is null until assigned, and a
 * settings object created together with the view model.
 */
using System.ComponentModel;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.SYVENIA.SYVENIAInsulationWall.ViewModels
{
    /// <summary>
    /// 设置夹心保温板窗口的视图模型：所选剪力墙与夹心保温设置
    /// </summary>
    public class InsulationWallViewModel : PropertyChangedNotify
    {
        [Browsable(false)]
        public SYVENIAWall SyveniaWall { get; set; }

        [Browsable(false)]
        public InsulationWallModel Settings { get; set; } = new InsulationWallModel();
    }
}

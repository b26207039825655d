/*
 * View model for the PCF window, holding its parameters and wall data. Browsable(false) keeps both
 * out of property grids.
 */
using System.ComponentModel;
using solraLor.XB.App.PCWall;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.PCF.ViewModels
{
    /// <summary>
    /// PCF板窗口的视图模型：参数与墙体数据
    /// </summary>
    public class PCFViewModel : PropertyChangedNotify
    {
        [Browsable(false)]
        public PCFModel Settings { get; set; } = new PCFModel();/**< @brief 参数 */

        [Browsable(false)]
        public PcWall PcWall { get; set; }/**< @brief 墙体数据 */
    }
}

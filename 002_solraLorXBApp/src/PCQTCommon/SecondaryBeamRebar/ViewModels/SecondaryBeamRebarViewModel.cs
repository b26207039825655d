using System.ComponentModel;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.ViewModels
{
    /// <summary>
    /// 添加次梁主筋窗口的视图模型：主筋参数及主筋在次梁洞口内的定位（mm，自洞口左边、底边量起）
    /// </summary>
    public class SecondaryBeamRebarViewModel : PropertyChangedNotify
    {
        private double _leftDistance = 50;/**< @brief 左距 */
        private double _rightDistance;/**< @brief 右距 */
        private double _bottomDistance = 50;/**< @brief 下距 */
        private double _topDistance;/**< @brief 上距 */

        public double LeftDistance { get => _leftDistance; set { _leftDistance = value; Notify(() => LeftDistance); } }

        public double RightDistance { get => _rightDistance; set { _rightDistance = value; Notify(() => RightDistance); } }

        public double BottomDistance { get => _bottomDistance; set { _bottomDistance = value; Notify(() => BottomDistance); } }

        public double TopDistance { get => _topDistance; set { _topDistance = value; Notify(() => TopDistance); } }

        [Browsable(false)]
        public PCQTWall PcqtWall { get; }/**< @brief 所选填充墙的数据 */

        [Browsable(false)]
        public SecondaryBeamRebarModel Settings { get; set; }/**< @brief 参数 */

        /// <summary>
        /// 参数的次梁选项取自这面墙的次梁
        /// </summary>
        public SecondaryBeamRebarViewModel(PCQTWall pcqtWall)
        {
            PcqtWall = pcqtWall;
            SecondaryBeamRebarModel.PcqtWall = pcqtWall;
        }
    }
}

/*
 * Holds the placement distances of a secondary beam for its dialog; each setter stores the value
 * and raises PropertyChanged with no range check. Category and DisplayName group and label the
 * four distances in a property grid, and Browsable(false) keeps the wall data and Settings out of
 * it.
 */
using System.ComponentModel;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeam.ViewModels
{
    /// <summary>
    /// 添加次梁窗口的视图模型：次梁参数及次梁在墙梁立面上的定位（mm，自墙梁左端、梁底量起）
    /// </summary>
    public class SecondaryBeamViewModel : PropertyChangedNotify
    {
        private double _leftDistance;/**< @brief 左距 */
        private double _rightDistance;/**< @brief 右距 */
        private double _bottomDistance;/**< @brief 下距 */
        private double _topDistance;/**< @brief 上距 */

        [Category("次梁定位"), DisplayName("左距")]
        public double LeftDistance { get => _leftDistance; set { _leftDistance = value; Notify(() => LeftDistance); } }

        [Category("次梁定位"), DisplayName("右距")]
        public double RightDistance { get => _rightDistance; set { _rightDistance = value; Notify(() => RightDistance); } }

        [Category("次梁定位"), DisplayName("下距")]
        public double BottomDistance { get => _bottomDistance; set { _bottomDistance = value; Notify(() => BottomDistance); } }

        [Category("次梁定位"), DisplayName("上距")]
        public double TopDistance { get => _topDistance; set { _topDistance = value; Notify(() => TopDistance); } }

        [Browsable(false)]
        public PCQTWall PcqtWall { get; set; }/**< @brief 所选填充墙的数据 */

        /// <summary>
        /// With no initializer, Settings stays null until a caller assigns it.
        /// </summary>
        [Browsable(false)]
        public SecondaryBeamModel Settings { get; set; }/**< @brief 参数 */
    }
}

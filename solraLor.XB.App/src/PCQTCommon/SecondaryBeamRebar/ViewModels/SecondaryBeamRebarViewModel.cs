/*
 * Holds the input of the add-secondary-beam-main-rebar window: four positioning distances with
 * change notification, the selected wall, and a parameter model whose own changes are re-raised as
 * a Settings change so a bound preview redraws. The constructor also hands the wall to
 * SecondaryBeamRebarModel through a static property.
 */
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
        /// <summary>
        /// Left and bottom distances start at 50 mm; right and top start at 0.
        /// </summary>
        private double _leftDistance = 50;/**< @brief 左距 */
        private double _rightDistance;/**< @brief 右距 */
        private double _bottomDistance = 50;/**< @brief 下距 */
        private double _topDistance;/**< @brief 上距 */

        [Category("主筋定位"), DisplayName("左距")]
        public double LeftDistance { get => _leftDistance; set { _leftDistance = value; Notify(() => LeftDistance); } }

        [Category("主筋定位"), DisplayName("右距")]
        public double RightDistance { get => _rightDistance; set { _rightDistance = value; Notify(() => RightDistance); } }

        [Category("主筋定位"), DisplayName("下距")]
        public double BottomDistance { get => _bottomDistance; set { _bottomDistance = value; Notify(() => BottomDistance); } }

        [Category("主筋定位"), DisplayName("上距")]
        public double TopDistance { get => _topDistance; set { _topDistance = value; Notify(() => TopDistance); } }

        [Browsable(false)]
        public PCQTWall PcqtWall { get; }/**< @brief 所选填充墙的数据 */

        private SecondaryBeamRebarModel _settings;

        /// <summary>
        /// 参数；其改动也作为Settings的改动通知，预览随之重画
        /// </summary>
        [Browsable(false)]
        public SecondaryBeamRebarModel Settings
        {
            get => _settings;
            set
            {
                _settings = value; Notify(() => Settings);
                // Each model assigned here gets a handler that re-raises Settings, so a bound
                // preview sees edits made inside the model and not only replacement of the whole
                // object.
                if (value != null) value.PropertyChanged += (s, e) => Notify(() => Settings);
            }
        }

        /// <summary>
        /// 参数的次梁选项取自这面墙的次梁
        /// </summary>
        public SecondaryBeamRebarViewModel(PCQTWall pcqtWall)
        {
            PcqtWall = pcqtWall;
            // The property is static, so every SecondaryBeamRebarModel sees the wall of whichever
            // view model was constructed last.
            SecondaryBeamRebarModel.PcqtWall = pcqtWall;
        }
    }
}

/*
 * Holds the wall parameters in Settings and the left, right and centre spacing of the vertical
 * connecting bars, raising a change notification for each. Setting any of the three checks the
 * value against the current WallLength. On the first edit only, the setter recomputes the others
 * so the three add up to the wall length. IsLREdited is static, so that first edit is counted once
 * for all instances in the process, not once per view model.
 */
using System.ComponentModel;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels
{
    /// <summary>
    /// 有窗填充墙窗口的视图模型：参数及竖向连接筋的左、右、中心距，三者之和为墙长
    /// </summary>
    public class PCQTCWallViewModel : PropertyChangedNotify
    {
        private double _leftDistance = 300;/**< @brief 左支距 */
        private double _rightDistance = 300;/**< @brief 右支距 */
        private double _centerDistance;/**< @brief 中心距 */

        /// <summary>
        /// 是否编辑过左右支距：只有第一次修改会重算其余的距离
        /// </summary>
        static public bool IsLREdited;

        public double LeftDistance
        {
            get => _leftDistance; set
            {
                if (Settings != null)
                {
                    // Example: WallLength 3000 accepts left distances from 0 up to, but not
                    // including, 1500; 1600 or -10 becomes 300.
                    int len = Settings.WallLength;
                    // 负值或不小于半墙长时取300
                    if (value < 0 || value.CompareTo(len / 2d) >= 0) value = 300;
                    // Setting the flag before assigning CenterDistance stops that setter from
                    // rewriting left and right in turn. Example: length 3000, left 300 and right
                    // 300 give centre 2400.
                    if (!IsLREdited)
                    {
                        IsLREdited = true;
                        CenterDistance = len - value - RightDistance;
                    }
                }
                _leftDistance = value; Notify(() => LeftDistance);
            }
        }

        public double RightDistance
        {
            get => _rightDistance; set
            {
                if (Settings != null)
                {
                    int len = Settings.WallLength;
                    if (value < 0 || value.CompareTo(len / 2d) >= 0) value = 300;
                    if (!IsLREdited)
                    {
                        IsLREdited = true;
                        CenterDistance = len - value - LeftDistance;
                    }
                }
                _rightDistance = value; Notify(() => RightDistance);
            }
        }

        public double CenterDistance
        {
            get => _centerDistance; set
            {
                // Unlike the other two setters, this one stores and announces the centre value
                // only while Settings is non-null; otherwise the assignment is dropped.
                if (Settings != null)
                {
                    int len = Settings.WallLength;
                    // 超出墙长时取半墙长
                    if (value < 0 || value > len) value = len / 2d;
                    if (!IsLREdited)
                    {
                        IsLREdited = true;
                        // Example: length 3000 and centre 3200 are replaced by 1500, and left and
                        // right each become 750. Those setters see the flag already set and store
                        // 750 without recomputing.
                        LeftDistance = RightDistance = (len - value) / 2;
                    }
                    _centerDistance = value;
                    Notify(() => CenterDistance);
                }
            }
        }

        [Browsable(false)]
        public PCQTCWallModel Settings { get; set; } = new PCQTCWallModel();/**< @brief 参数 */

        public PCQTCWallViewModel()
        {
            // Settings is created by its initializer before this body runs, so these calls pass
            // through the range checks. The first call may set the shared flag and the centre
            // distance.
            LeftDistance = 300; RightDistance = 300;
        }
    }
}

/*
 * Holds the state of the placement window: the chosen wall, a settings object and four positioning
 * distances in mm. Each distance setter stores the value and then raises change notification
 * through Notify, without reading or adjusting the other distances. Only the left and bottom
 * distances are shown for editing; the wall, the settings, and the right and top distances are
 * hidden with Browsable(false).
 */
using System.ComponentModel;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.ViewModels
{
    /// <summary>
    /// 放置预埋件窗口的视图模型：所选剪力墙、放置设置与定位距离（mm）。左右距离之和为总长，上下距离之和为总高
    /// </summary>
    public class PutBoxViewModel : PropertyChangedNotify
    {
        /// <summary>
        /// The left and bottom distances start at 300. The right and top distances start at zero
        /// until something sets them.
        /// </summary>
        private double _leftDistance = 300;
        private double _rightDistance;
        private double _topDistance;
        private double _bottomDistance = 300;

        [Browsable(false)]
        public SYVENIAWall SyveniaWall { get; set; } = new SYVENIAWall();

        [Browsable(false)]
        public PutBoxModel Settings { get; set; } = new PutBoxModel();

        [Category("定位")]
        [DisplayName("距左边距离")]
        public double LeftDistance
        {
            get => _leftDistance;
            set { _leftDistance = value; Notify(() => LeftDistance); }
        }

        [Browsable(false)]
        public double RightDistance
        {
            get => _rightDistance;
            set { _rightDistance = value; Notify(() => RightDistance); }
        }

        [Browsable(false)]
        public double TopDistance
        {
            get => _topDistance;
            set { _topDistance = value; Notify(() => TopDistance); }
        }

        [Category("定位")]
        [DisplayName("距下边距离")]
        public double BottomDistance
        {
            get => _bottomDistance;
            set { _bottomDistance = value; Notify(() => BottomDistance); }
        }
    }
}

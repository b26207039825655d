/*
 * Backs a wall-parameter dialog that shows a PCQTWallModel in a DevExpress property grid. It keeps
 * the left, right and center distances consistent with the model's WallLength. LoadedCmd must run
 * first, because it captures the window and grid that the submit, cancel and refresh commands use.
 * The static edit flags are shared by every instance, so the distances derive each other only once
 * per process until something resets the flags.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.PropertyGrid;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using solraLor.XB.DB;
using solraLor.XB.Utilities.UI;
using DelegateCommand = DevExpress.Mvvm.DelegateCommand;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.ViewModels
{
    public class PCQTWallViewModel : PropertyChangedNotify
    {
        private double _leftDistance = 300;/**< @brief 左支距 */
        private double _rightDistance = 300;/**< @brief 右支距 */
        private double _centerDistance;/**< @brief 中心距 */
        #region 边线设置
        /// <summary>
        /// Static, so whichever instance edits first sets it; once it is true, no distance setter
        /// derives the others.
        /// </summary>
        static public bool IsLREdited;/**< @brief 是否编辑过左右支距 */
        static public bool IsBTEdited;/**< @brief 是否编辑过暗梁避让 */
        #endregion

        #region 命令
        public DelegateCommand<object[]> LoadedCmd { get; set; }/**< @brief 加载命令 */
        public DelegateCommand RefreshSelectedObjectCmd { get; set; }/**< @brief 刷新属性命令 */
        public DelegateCommand SubmitCmd { get; set; }/**< @brief 提交命令 */
        public DelegateCommand CancelCmd { get; set; }/**< @brief 取消命令 */

        public double LeftDistance
        {
            get => _leftDistance; set
            { 
                if (Settings != null)
                {
                    int len = Settings.WallLength;
                    // Negative values, or values at or above half the wall length, fall back to
                    // 300. With WallLength 3000, 1600 becomes 300 and 1400 is kept.
                    if (value < 0 || value.CompareTo(len / 2d) >= 0) value = 300;
                    // Only the first distance edit derives the center as the rest of the wall:
                    // 3000 − 400 − 300 = 2300. The flag is set before assigning CenterDistance, so
                    // that setter does not call back into this one.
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
                if (Settings != null)
                {
                    int len = Settings.WallLength;
                    // Out-of-range values fall back to half the wall length: 4000 with WallLength
                    // 3000 becomes 1500. Without Settings the value is dropped and nothing is
                    // notified.
                    if (value < 0 || value > len) value = len / 2d;
                    if (!IsLREdited)
                    {
                        IsLREdited = true;
                        // Splits the remainder evenly: a center of 1000 in a 3000 wall gives 1000
                        // on each side. Each side still goes through its own range check.
                        LeftDistance = RightDistance = (len - value) / 2;
                    }
                    _centerDistance = value;
                    Notify(() => CenterDistance);
                }
            }
        }

        [Browsable(false)]
        public PCQTWallModel Settings { get; set; } = new PCQTWallModel();/**< @brief 参数 */

        [Browsable(false)]
        public Vector LeftVector { get; set; }/**< @brief 左支距预览方向 */
        [Browsable(false)]
        public Vector BottomVector { get; set; }/**< @brief 底部暗梁偏置预览方向 */

        #endregion

        private Window window = null;
        private PropertyGridControl propertyGridControl = null; ///< 私有变量，名称
        public PCQTWallViewModel()
        {
            // While IsLREdited is still false, the first assignment sets the flag and derives
            // CenterDistance as WallLength − 600. The second assignment then derives nothing.
            LeftDistance = 300; RightDistance = 300;
            // Expects the window at index 0 and the property grid at index 1. Any other type
            // leaves that field null.
            LoadedCmd = new DelegateCommand<object[]>(values =>
            {
                window = values[0] as Window;
                propertyGridControl = values[1] as PropertyGridControl;
            });

            RefreshSelectedObjectCmd = new DelegateCommand(() => { RefreshSelectedObject(); });

            // Both dialog commands depend on LoadedCmd having stored the window first.
            SubmitCmd = new DelegateCommand(() =>
            {
                window.DialogResult = true;
                window.Close();
            });

            CancelCmd = new DelegateCommand(() =>
            {
                window.DialogResult = false;
                window.Close();
            });

            LeftVector = new Vector(1, 0);
            BottomVector = new Vector(0, -1);
        }

        private void RefreshSelectedObject()
        {
            if (propertyGridControl != null)
            {
                // Only the SeismicRating row changes the stirrup type: grades 1 and 2 give Close,
                // and grades 3 and 4 give Open. The grid row is set as well, so it shows the new
                // value.
                if (propertyGridControl.SelectedPropertyPath == nameof(Settings.SeismicRating))
                {
                    switch (Settings.SeismicRating)
                    {
                        case SeismicRating.SeismicGrade1:
                        case SeismicRating.SeismicGrade2:
                            Settings.BeamStirrupType = BeamStirrupTypes.Close;
                            propertyGridControl.SetRowValueByRowPath(nameof(Settings.BeamStirrupType), BeamStirrupTypes.Close);
                            break;
                        case SeismicRating.SeismicGrade3:
                        case SeismicRating.SeismicGrade4:
                            Settings.BeamStirrupType = BeamStirrupTypes.Open;
                            propertyGridControl.SetRowValueByRowPath(nameof(Settings.BeamStirrupType), BeamStirrupTypes.Open);
                            break;
                    }
                }
            }
            // Runs whichever row is selected, so the grid rereads its data after any edit.
            propertyGridControl?.InvalidateData();
        }
    }
}

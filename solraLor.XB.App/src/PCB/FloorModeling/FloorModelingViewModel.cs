/*
 * Drives the slab settings dialog. It exposes one FloorModelingModel to the property grid,
 * commands that close the window with a true or false dialog result, and two direction vectors for
 * the drawing view. LoadedCmd has to run first, because it captures the window and grid that every
 * other command uses. After the slab length or width is edited, RefreshSelectedObjectCmd turns the
 * truss direction to the longer side and redraws the grid.
 */
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.PropertyGrid;

namespace solraLor.XB.App.PCB.FloorModeling
{
    public class FloorModelingViewModel: ViewModelBase
    {
        #region 属性
        public FloorModelingModel Settings { get; set; } = new FloorModelingModel();

        public DelegateCommand<object[]> LoadedCmd { get; set; }

        public DelegateCommand RefreshSelectedObjectCmd { get; set; }

        public DelegateCommand SubmitCmd { get; set; }

        public DelegateCommand CancelCmd { get; set; }

        /// <summary>
        /// 楼板模型的X矢量，图形浏览界面用
        /// </summary>
        public Vector LeftVector{ get; set; }

        /// <summary>
        /// 楼板模型的Y矢量，图形浏览界面用
        /// </summary>
        public Vector BottomVector { get; set; }
        #endregion

        #region 私有变量
        private Window window = null;
        private PropertyGridControl propertyGridControl = null;
        #endregion

        #region 构造函数
        public FloorModelingViewModel()
        {
            // Expects an array holding the window at index 0 and the property grid at index 1. The
            // as casts leave a field null when an element has another type.
            LoadedCmd = new DelegateCommand<object[]>(values =>
            {
                window = values[0] as Window;
                propertyGridControl = values[1] as PropertyGridControl;
            });
            
            RefreshSelectedObjectCmd = new DelegateCommand(() =>
            {
                RefreshSelectedObject();
            }
            );

            SubmitCmd = new DelegateCommand(() =>
            {
                // Depends on the window captured by LoadedCmd; the dialog result is set first so
                // the caller of the dialog receives it.
                window.DialogResult = true;
                window.Close();
            });

            CancelCmd = new DelegateCommand(() =>
            {
                window.DialogResult = false;
                window.Close();
            });

            // Unit vectors along +X and along -Y respectively.
            LeftVector = new Vector(1d, 0);
            BottomVector = new Vector(0d, -1d);
        }
        #endregion

        /// <summary>
        /// 用于刷新控件：注意刷新与具体值的变化有关
        /// </summary>
        private void RefreshSelectedObject()
        {
            // Only an edit of length or width triggers the check. For 3000 x 1200, length wins and
            // the truss is forced to X. For 1200 x 3000, or for equal sizes such as 2000 x 2000,
            // the else branch forces it to Y.
            if (propertyGridControl.SelectedPropertyPath == "FloorLength" || propertyGridControl.SelectedPropertyPath == "FloorWidth")
            {
                if (Settings.FloorLength > Settings.FloorWidth)
                {
                    if (Settings.ThrussDiretion == RebarDirection.Y)
                    {
                        // The new direction is written through the grid row by its path, and only
                        // when it differs from the current one.
                        propertyGridControl.SetRowValueByRowPath("ThrussDiretion", (object)RebarDirection.X);
                    }
                }
                else
                {
                    if (Settings.ThrussDiretion == RebarDirection.X)
                    {
                        propertyGridControl.SetRowValueByRowPath("ThrussDiretion", (object)RebarDirection.Y);
                    }
                }
            }

            // Redraws the grid so values changed above, and rows hidden or shown by the rebar-form
            // setters, appear in it.
            propertyGridControl?.InvalidateData();
        }
    }
}

/*
 * Hosts the floor cut chip dialog: the view model handed to the constructor, or a new one if none
 * was given, becomes the DataContext once the window loads, and Submit closes it with a true
 * result.
 */
using System.Windows;
using solraLor.XB.App.PCB.FloorCutChip.ViewModel;
using solraLor.XB.App.PCB.FloorPutBox.ViewModel;

namespace solraLor.XB.App.PCB.FloorCutChip.View
{
    /// <summary>
    /// FloorCutChipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FloorCutChipWindow : Window
    {
        public FloorCutChipWindow()
        {
            InitializeComponent();
        }

        private FloorCutChipViewModel viewMode = null;
        public FloorCutChipWindow(FloorCutChipViewModel floorCutChipViewModel)
        {
            InitializeComponent();
            viewMode = floorCutChipViewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (viewMode != null)
            {
                this.DataContext = this.viewMode;
            }
            else
            {
                this.DataContext = new FloorCutChipViewModel();
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns
            // true.
            DialogResult = true;
        }
    }
}

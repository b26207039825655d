/*
 * Code-behind for a window whose bindings use a FloorOpeningViewModel, either passed to the
 * constructor or created fresh.
 */
using System.Windows;
using solraLor.XB.App.PCB.FloorOpening.ViewModel;

namespace solraLor.XB.App.PCB.FloorOpening.View
{
    public partial class FloorOpeningWindow : Window
    {
        FloorOpeningViewModel viewModel = null;

        public FloorOpeningWindow()
        {
            InitializeComponent();
        }

        public FloorOpeningWindow(FloorOpeningViewModel floorOpeningViewModel)
        {
            InitializeComponent();
            this.viewModel = floorOpeningViewModel;
        }

        /// <summary>
        /// The DataContext is set on Loaded rather than in the constructor, so bindings have no
        /// context until the window loads.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                this.DataContext = viewModel;
            }
            else
            {
                this.DataContext = new FloorOpeningViewModel();
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and reports true to the
            // caller.
            DialogResult = true;
        }
    }
}

/*
 * Window whose data comes from a PutBoxViewModel: one passed to the constructor is held until the
 * window loads, and the submit handler ends the dialog with a true result.
 */
using System.Windows;
using solraLor.XB.App.PCB.FloorPutBox.ViewModel;

namespace solraLor.XB.App.PCB.FloorPutBox.View
{
    public partial class PutBoxWindow : Window
    {
        /// <summary>
        /// Null unless the second constructor supplies one; checked on Loaded.
        /// </summary>
        PutBoxViewModel viewModel = null;

        public PutBoxWindow()
        {
            InitializeComponent();
        }

        public PutBoxWindow(PutBoxViewModel putBoxViewModel)
        {
            InitializeComponent();
            this.viewModel = putBoxViewModel;
        }

        /// <summary>
        /// The DataContext is set on Loaded; without an injected view model a default one is
        /// created.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                this.DataContext = viewModel;
            }
            else
            {
                this.DataContext = new PutBoxViewModel();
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

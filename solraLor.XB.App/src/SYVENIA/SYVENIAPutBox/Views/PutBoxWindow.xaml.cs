/*
 * Dialog code-behind that binds to a caller-supplied view model, or a fresh default one if none
 * was given, when the window loads; submitting closes it with a true dialog result.
 */
using System.Windows;
using System.Windows.Controls;

using solraLor.XB.App.SYVENIA.SYVENIAPutBox.ViewModels;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.Views
{
    public partial class PutBoxWindow : Window
    {
        private PutBoxViewModel _viewModel;

        public PutBoxWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is built before the view model is
        /// stored.
        /// </summary>
        public PutBoxWindow(PutBoxViewModel viewModel) : this() => _viewModel = viewModel;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                this.DataContext = _viewModel;

            }
            else this.DataContext = new PutBoxViewModel();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // For a window opened with ShowDialog, this closes it and makes ShowDialog return
            // true.
            this.DialogResult = true;
        }
    }
}

/*
 * A WPF window that loads its XAML layout when constructed and closes itself when its click
 * handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace solraLor.XB.App.Test
{
    /// <summary>
    /// Логика взаимодействия для TestForm.xaml
    /// </summary>
    public partial class TestForm : Window
    {
        public TestForm()
        {
            // Must run first so that the elements declared in the markup exist.
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

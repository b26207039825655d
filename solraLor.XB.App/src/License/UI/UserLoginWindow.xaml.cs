using System.Windows;

namespace solraLor.XB.License.UI
{
    /// <summary>
    /// 用户登录窗口，服务器许可后 DialogResult 为 true
    /// </summary>
    public partial class UserLoginWindow : Window
    {
        public UserLoginWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must be a UserLoginViewModel. On refusal the window stays open and shows the
        /// model's Message.
        /// </summary>
        private async void Login_Click(object sender, RoutedEventArgs e)
        {
            var model = (UserLoginViewModel)DataContext;
            await model.LoginAsync(passwordBox.Password);
            if (model.LoginResultTuple.Item1)
            {
                // Setting DialogResult closes the window, and ShowDialog returns true.
                DialogResult = true;
            }
        }
    }
}

/*
 * Toggles a ribbon button between logged-out and logged-in states, with the isLogin flag as the
 * only record of which state applies. The first Execute stores the button passed as parameter, and
 * each call either logs out or shows the login dialog. A confirmed dialog registers Logout as the
 * license manager's logout callback, switches the icon to the exit image and shows the user's Name
 * and ITCode. Logout sends the logout request and restores the user icon and login text.
 */
using Autodesk.Windows;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using solraLor.XB.License;
using solraLor.XB.License.UI;

namespace solraLor.XB.App.Account
{
    public class LoginCommand : ICommand
    {
        private bool isLogin = false;

        private RibbonButton rb;

        private readonly BitmapImage bitmapImageUser = new BitmapImage(
            new Uri("pack://application:,,,/solraLor.XB.Addin;Component/Icon/user.png")
            );

        private readonly BitmapImage bitmapImageExit = new BitmapImage(
            new Uri("pack://application:,,,/solraLor.XB.Addin;Component/Icon/exit.png")
            );

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            try
            {
                // RibbonButton 对象
                if (rb is null)
                {
                    // Only the first call's parameter is stored, and every later call reuses this
                    // button.
                    rb = parameter as RibbonButton;                    
                }

                if (isLogin)
                {
                    Logout();
                }
                else
                {
                    var uiLogin = new UserLoginWindow();
                    uiLogin.ShowDialog();

                    if (true == uiLogin.DialogResult)
                    {
                        // 登录用户
                        if (LicenseManagement.Instance.LogoutAction is null)
                        {
                            // Assigned only when empty, so repeated logins never replace a
                            // callback already set.
                            LicenseManagement.Instance.LogoutAction = Logout;
                        }

                        isLogin = true;
                        rb.Image = bitmapImageExit;
                        rb.LargeImage = rb.Image;

                        var model = uiLogin.DataContext as UserLoginViewModel;
                        // The button text spans two lines: the name with the ITCode in
                        // parentheses, then the logout label.
                        rb.Text = $"{model.LoginResultTuple.Item2["Name"]}({model.LoginResultTuple.Item2["ITCode"]})\r\n注销登录";
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "异常",
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
            }
        }

        private void Logout()
        {
            isLogin = false;
            LicenseManagement.Instance.LogoutAsync();
            rb.Image = bitmapImageUser;
            rb.LargeImage = rb.Image;
            rb.Text = "用户登录";
        }
    }
}

/*
 * Logs in with credentials the licence server refuses and expects a failed result, the refusal in
 * the message and no user name kept by the licence manager.
 */
using solraLor.XB.License;
using solraLor.XB.License.UI;
using Xunit;

namespace XB.Tests.App
{
    public class LoginTests
    {
        [Fact]
        public void TheLicenceServerRefusesAndTheRefusalIsShown()
        {
            var model = new UserLoginViewModel { UserName = "zhang" };

            model.LoginAsync("secret").Wait();

            Assert.False(model.LoginResultTuple.Item1);
            Assert.Contains("拒绝", model.Message);
            Assert.Null(LicenseManagement.Instance.UserName);
        }
    }
}

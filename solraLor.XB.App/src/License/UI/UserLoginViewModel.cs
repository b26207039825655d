using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.License.UI
{
    /// <summary>
    /// 用户登录
    /// </summary>
    public class UserLoginViewModel : PropertyChangedNotify
    {
        private string _userName;
        private string _message;

        public string UserName
        {
            get => _userName;
            // Notifies after the field is assigned, so bound views read the new value.
            set { _userName = value; Notify(() => UserName); }
        }

        /// <summary>
        /// 服务器拒绝时的提示
        /// </summary>
        public string Message
        {
            get => _message;
            set { _message = value; Notify(() => Message); }
        }

        /// <summary>
        /// 登录结果：Item1 是否成功，Item2 用户信息（Name、ITCode）
        /// </summary>
        public Tuple<bool, Dictionary<string, string>> LoginResultTuple { get; private set; }

        public async Task LoginAsync(string password)
        {
            // The tuple is stored before Message is set, so the window sees the result once this
            // returns.
            LoginResultTuple = await LicenseManagement.Instance.LoginAsync(UserName, password);
            // Empty on success. On refusal the server answer must carry a "Message" entry.
            Message = LoginResultTuple.Item1 ? string.Empty : LoginResultTuple.Item2["Message"];
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LicenseServer;

namespace solraLor.XB.License
{
    /// <summary>
    /// 许可管理：向许可服务器登录、注销
    /// </summary>
    public class LicenseManagement
    {
        /// <summary>
        /// One shared instance holds the logged-in user name for the whole add-in.
        /// </summary>
        public static LicenseManagement Instance { get; } = new LicenseManagement();

        /// <summary>
        /// 注销时通知界面
        /// </summary>
        public Action LogoutAction { get; set; }

        /// <summary>
        /// 当前登录的用户名，未登录为null
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// 登录：Item1 服务器是否许可，Item2 服务器返回的字段
        /// </summary>
        public async Task<Tuple<bool, Dictionary<string, string>>> LoginAsync(string userName, string password)
        {
            var answer = await LicenseServerClient.LoginAsync(userName, password);
            // Only a "Result" entry equal to "OK" counts. A missing entry is treated as refusal.
            bool ok = answer.TryGetValue("Result", out string result) && result == "OK";
            // A refused login clears UserName, so any earlier session is dropped locally.
            UserName = ok ? userName : null;
            return Tuple.Create(ok, answer);
        }

        /// <summary>
        /// 注销
        /// </summary>
        public async Task LogoutAsync()
        {
            // Does nothing when nobody is logged in.
            if (UserName is null) return;
            await LicenseServerClient.LogoutAsync(UserName);
            // Cleared only after the server call completes. If that call throws, UserName stays
            // set.
            UserName = null;
        }
    }
}

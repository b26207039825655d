// Stand-in for XB's licence server, which can't be had here: not that server. It refuses every
// login and keeps no session. An answer is a set of named fields: "Result" ("OK" or "Refused"),
// "Message", and on success the user's "Name" and "ITCode".
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LicenseServer
{
    public static class LicenseServerClient
    {
        public static Task<Dictionary<string, string>> LoginAsync(string userName, string password)
        {
            return Task.FromResult(new Dictionary<string, string>
            {
                ["Result"] = "Refused",
                ["Message"] = "许可服务器拒绝登录：" + userName
            });
        }

        public static Task LogoutAsync(string userName)
        {
            return Task.FromResult(0);
        }
    }
}

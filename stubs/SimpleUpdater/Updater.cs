// Small working replacement for FSLib.App.SimpleUpdater, written for XB: not that library. It
// fetches the update list, compares the newest version with the running one and raises
// NoUpdatesFound when nothing is newer. It installs nothing.
//
// The update list is XML with the newest version in an AppVersion element, for example
// <UpdateInfo><AppVersion>1.2.0.0</AppVersion></UpdateInfo>.
// Setting: where the environment variable XB_UPDATE_SERVER is set (for example
// http://127.0.0.1:8188), it takes the place of the scheme, host and port of the server address.
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using FSLib.App.SimpleUpdater.Defination;

namespace FSLib.App.SimpleUpdater
{
    public class Updater
    {
        private readonly Version _currentVersion;
        private readonly UpdateServerInfo[] _servers;

        private Updater(Version currentVersion, string applicationDirectory, UpdateServerInfo[] servers)
        {
            _currentVersion = currentVersion;
            ApplicationDirectory = applicationDirectory;
            _servers = servers;
        }

        public static Updater Instance { get; private set; }

        public string ApplicationDirectory { get; }

        /// <summary>Raised when the update list names no version newer than the running one.</summary>
        public event EventHandler NoUpdatesFound;

        public static Updater CreateUpdaterInstance(Version appVersion, string appDirectory, UpdateServerInfo[] servers)
        {
            Instance = new Updater(appVersion, appDirectory, servers);
            return Instance;
        }

        /// <summary>Asks each server in turn for its update list; the first answer is compared.</summary>
        public static void CheckUpdateSimple()
        {
            Updater updater = Instance ?? throw new InvalidOperationException("CreateUpdaterInstance was not called.");
            foreach (UpdateServerInfo server in updater._servers)
            {
                string list;
                try
                {
                    using (var client = new WebClient())
                        list = client.DownloadString(server.UpdateListUrl);
                }
                catch (WebException)
                {
                    continue;
                }
                var newest = new Version(XDocument.Parse(list).Descendants("AppVersion").First().Value.Trim());
                if (newest <= updater._currentVersion)
                    updater.NoUpdatesFound?.Invoke(updater, EventArgs.Empty);
                return;
            }
        }
    }
}

namespace FSLib.App.SimpleUpdater.Defination
{
    public class UpdateServerInfo
    {
        /// <param name="url">The server's address, with {0} where the file name goes.</param>
        /// <param name="infoFileName">The update list's file name.</param>
        public UpdateServerInfo(string url, string infoFileName)
        {
            Url = url;
            InfoFileName = infoFileName;
        }

        public string Url { get; }
        public string InfoFileName { get; }

        internal string UpdateListUrl
        {
            get
            {
                var address = new Uri(string.Format(Url, InfoFileName));
                string server = Environment.GetEnvironmentVariable("XB_UPDATE_SERVER");
                return string.IsNullOrEmpty(server) ? address.ToString() : new Uri(new Uri(server), address.PathAndQuery).ToString();
            }
        }
    }
}

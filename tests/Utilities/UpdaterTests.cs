using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace XB.Tests.Utilities
{
    public class UpdaterTests
    {
        /// <summary>Serves one update list on this machine and runs the add-in's background check against it.</summary>
        /// <returns>What the check threw, or null.</returns>
        private static Exception CheckAgainst(string newestVersion)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            string requested = null;
            Task serving = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                requested = context.Request.Url.AbsolutePath;
                byte[] body = Encoding.UTF8.GetBytes($"<UpdateInfo><AppVersion>{newestVersion}</AppVersion></UpdateInfo>");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            Environment.SetEnvironmentVariable("XB_UPDATE_SERVER", $"http://127.0.0.1:{port}");
            Exception thrown;
            try
            {
                thrown = Record.Exception(() => solraLor.XB.Utilities.Updater.Updater.CheckNewVersion());
            }
            finally
            {
                Environment.SetEnvironmentVariable("XB_UPDATE_SERVER", null);
                listener.Stop();
            }
            Assert.Equal("/XB/Current/update_c.xml", requested);
            return thrown;
        }

        [Fact]
        public void UpdateCheckFindsNothingNewerThanTheRunningVersion()
        {
            // The add-in's NoUpdatesFound handler runs; it holds a WPF message box, and under Mono,
            // which has no WPF, reaching it fails to load PresentationFramework.
            Exception thrown = CheckAgainst("1.0.0.0");
            Assert.Contains("PresentationFramework", Assert.IsType<System.IO.FileNotFoundException>(thrown).Message);
        }

        [Fact]
        public void UpdateCheckStaysQuietWhenTheServerHasANewerVersion()
        {
            Assert.Null(CheckAgainst("99.0.0.0"));
        }
    }
}

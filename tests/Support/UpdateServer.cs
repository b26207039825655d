/*
 * Stands up a one-shot HTTP server on a loopback port for the update check to query. The
 * constructor finds a free port, starts listening, answers the first request on a background task
 * with an update list naming the given version and records that request's path, then points
 * XB_UPDATE_SERVER at the server. Dispose clears the variable and stops listening.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace XB.Tests.Support
{
    /// <summary>Serves one update list on this machine; XB_UPDATE_SERVER points the update check at it.</summary>
    public sealed class UpdateServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Task _serving;

        public UpdateServer(string newestVersion)
        {
            // Port 0 lets the operating system pick a free port; the probe is stopped at once so
            // HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            _serving = Task.Run(() =>
            {
                // GetContext blocks until a request arrives, and the task answers only this first
                // one.
                HttpListenerContext context = _listener.GetContext();
                Requested = context.Request.Url.AbsolutePath;
                byte[] body = Encoding.UTF8.GetBytes($"<UpdateInfo><AppVersion>{newestVersion}</AppVersion></UpdateInfo>");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            // Set last, once the listener is accepting, so a check that reads it finds the server
            // up.
            Environment.SetEnvironmentVariable("XB_UPDATE_SERVER", $"http://127.0.0.1:{port}");
        }

        /// <summary>The path the update check asked for, or null.</summary>
        public string Requested { get; private set; }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XB_UPDATE_SERVER", null);
            _listener.Stop();
        }
    }
}

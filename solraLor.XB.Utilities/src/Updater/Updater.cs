/*
 * Runs an update check for the assembly through FSLib SimpleUpdater, using the assembly's file
 * version and folder as the current version and install location. The tooltip flag is kept in a
 * static field so the NoUpdatesFound handler can decide whether to tell the user that nothing
 * newer exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using FSLib.App.SimpleUpdater;
using FSLib.App.SimpleUpdater.Defination;

namespace solraLor.XB.Utilities.Updater
{
    public class Updater
    {
        private static bool _tooltip;
        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="tooltip">True 显示提示  False 在后台默默检查</param>
        public static void CheckNewVersion(bool tooltip = false)
        {
            // Stored before the check starts so the event handler sees the value of the most
            // recent call.
            _tooltip = tooltip;
            var uaddin = typeof(Updater).Assembly;
            // A missing FileVersion resource or one that is not a dotted number makes the Version
            // constructor throw here.
            Version v = new Version(FileVersionInfo.GetVersionInfo(uaddin.Location).FileVersion);
            string appDir = Path.GetDirectoryName(uaddin.Location);

            FSLib.App.SimpleUpdater.Updater.CreateUpdaterInstance(v, appDir, new[] { new UpdateServerInfo("http://203.0.113.10:188/XB/Current/{0}","update_c.xml") });
            FSLib.App.SimpleUpdater.Updater.Instance.NoUpdatesFound += Instance_NoUpdatesFound;
            FSLib.App.SimpleUpdater.Updater.CheckUpdateSimple();
        }

        private static void Instance_NoUpdatesFound(object sender, EventArgs e)
        {
            if (_tooltip)
            {
                MessageBox.Show("没有新版本！");
            }
        }
    }
}

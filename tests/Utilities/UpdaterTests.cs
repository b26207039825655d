using System;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Utilities
{
    public class UpdaterTests
    {
        /// <returns>What the check threw, or null.</returns>
        private static Exception CheckAgainst(string newestVersion)
        {
            using (var server = new UpdateServer(newestVersion))
            {
                Exception thrown = Record.Exception(() => solraLor.XB.Utilities.Updater.Updater.CheckNewVersion());
                Assert.Equal("/XB/Current/update_c.xml", server.Requested);
                return thrown;
            }
        }

        [Fact]
        public void UpdateCheckFindsNothingNewerThanTheRunningVersion()
        {
            // The add-in's NoUpdatesFound handler runs; it holds a WPF message box, and under Mono,
            // which has no WPF, that fails.
            Exception thrown = CheckAgainst("1.0.0.0");
            NoWpf.AssertReached(thrown);
        }

        [Fact]
        public void UpdateCheckStaysQuietWhenTheServerHasANewerVersion()
        {
            Assert.Null(CheckAgainst("99.0.0.0"));
        }
    }
}

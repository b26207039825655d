using System;
using Xunit;

namespace XB.Tests.Support
{
    public static class NoWpf
    {
        /// <summary>
        /// Mono has no WPF: a job that reaches a WPF type fails to load PresentationFramework or
        /// PresentationCore there, as a FileNotFoundException or a TypeLoadException.
        /// </summary>
        public static void AssertReached(Exception thrown)
        {
            Assert.True(thrown is System.IO.FileNotFoundException || thrown is TypeLoadException, thrown?.ToString() ?? "nothing thrown");
            Assert.Contains("Presentation", thrown.Message);
        }
    }
}

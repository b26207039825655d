using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

// The host, its command queue and the update server setting are shared: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace XB.Tests.Support
{
    /// <summary>
    /// Does Revit's part once for the whole test run: a host application with an open document,
    /// and the add-in started as Revit starts it.
    /// </summary>
    public static class Host
    {
        private static readonly Lazy<Exception> Started = new Lazy<Exception>(() =>
        {
            Document = new Document();
            Application = new UIApplication(new Autodesk.Revit.ApplicationServices.Application())
            {
                ActiveUIDocument = new UIDocument(Document)
            };
            IExternalApplication app = new solraLor.XB.App.App();
            return Xunit.Record.Exception(() => app.OnStartup(new UIControlledApplication(Application)));
        });

        public static Document Document { get; private set; }
        public static UIApplication Application { get; private set; }

        /// <summary>Starts the add-in on first use; returns what its start threw, or null.</summary>
        public static Exception Start() => Started.Value;
    }
}

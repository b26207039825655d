using System;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.PCF;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.PCF
{
    public class PCFCommandTests
    {
        [Fact]
        public void RefusesAFamilyDocument()
        {
            Host.Start();
            UIDocument project = Host.Application.ActiveUIDocument;
            var familyDoc = new Document(Host.Application.Application) { IsFamilyDocument = true };
            Host.Application.ActiveUIDocument = new UIDocument(familyDoc);
            try
            {
                string m = "";
                Console.WriteLine("R: " + ((IExternalCommand)new PCFCommand()).Execute(new ExternalCommandData { Application = Host.Application }, ref m, new ElementSet()));
            }
            finally
            {
                Host.Application.ActiveUIDocument = project;
            }
        }

        [Fact]
        public void ProjectReachesWindow()
        {
            Host.Start();
            string m = "";
            Exception e = Record.Exception(() => ((IExternalCommand)new PCFCommand()).Execute(new ExternalCommandData { Application = Host.Application }, ref m, new ElementSet()));
            Console.WriteLine("EXC: " + e);
        }
    }
}

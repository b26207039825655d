// Does Revit's part and no more: reads the add-in's manifest, loads the add-in and starts it
// with the host stand-in, then clicks a command as the ribbon does.
// Usage: mono StartXB.exe [command class, default solraLor.XB.App.About.CheckUpdateCommand]
using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace StartXB
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            XElement addIn = XDocument.Load(Path.Combine(folder, "XB.addin")).Root.Element("AddIn");
            Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, addIn.Element("Assembly").Value));
            var app = (IExternalApplication)assembly.CreateInstance(addIn.Element("FullClassName").Value);

            var host = new UIApplication(new Autodesk.Revit.ApplicationServices.Application()) { ActiveUIDocument = new UIDocument(new Document()) };
            try
            {
                Console.WriteLine("OnStartup: " + app.OnStartup(new UIControlledApplication(host) { ActiveAddInId = new AddInId(new Guid(addIn.Element("AddInId").Value)) }));
            }
            catch (Exception e)
            {
                // The ribbon is a WPF control; under Mono, which has no WPF, the start ends there.
                Console.WriteLine("OnStartup stopped: " + e.Message);
            }

            string commandName = args.Length > 0 ? args[0] : "solraLor.XB.App.About.CheckUpdateCommand";
            var command = (ICommand)assembly.CreateInstance(commandName);
            Console.WriteLine("Click: " + commandName);
            command.Execute(null);
            return 0;
        }
    }
}

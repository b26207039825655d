using System.IO;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCLevel;
using solraLor.XB.Utilities.Json;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Import
{
    internal static class Importer
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Clicks the import as the ribbon does. Under Mono its Invoke, which names the level and
        /// progress windows (WPF), fails to load once the command has taken the project document;
        /// the work after the windows is then run through the command's own methods, with the level
        /// chosen in the level window.
        /// </summary>
        internal static T Click<T>(Level level) where T : BaseCommand, new()
        {
            Host.Start();
            var command = new T();
            ((ICommand)command).Execute(null);
            Assert.Same(Host.Document, command.ActiveDocument);
            typeof(T).GetField("CommandData", Private).SetValue(command, new ExternalCommandData { Application = Host.Application });
            typeof(T).GetField("viewModel").SetValue(command, new LevelViewModel { SelectedLevelId = level.Id.IntegerValue, IsConfirm = true });
            return command;
        }

        /// <summary>A sample model file (tests/Import), read as the command reads the file chosen in its open-file dialog.</summary>
        internal static TModel Read<TModel>(string file) =>
            File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Importer).Assembly.Location), "Import", file)).JsonToObject<TModel>();

        /// <summary>
        /// The family document an import made the family in and loaded it from (closed since, so
        /// EditFamily would open a new one); the host stand-in keeps it on the family.
        /// </summary>
        internal static Document MadeIn(Family family) =>
            (Document)typeof(Family).GetProperty("FamilyDocument", Private).GetValue(family);

        /// <summary>Calls the command's own private method.</summary>
        internal static object Call(object command, string name, params object[] args) =>
            command.GetType().GetMethod(name, Private).Invoke(command, args);
    }
}

using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PC.Core.Model;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCLevel;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Json;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Import
{
    public static class Importer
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

        /// <summary>
        /// Runs a slab import on the sample file with the level chosen, as its Invoke goes on after
        /// the level window: the cast-in-place floors through the command's own method, then each
        /// precast slab as the progress window runs them. The project has a floor type and a
        /// material to copy, as Revit's project template gives.
        /// </summary>
        public static T ImportFloors<T>(string file, Level level) where T : BaseCommand, new()
        {
            T command = Click<T>(level);
            Document doc = Host.Document;
            if (!new FilteredElementCollector(doc).OfClass(typeof(FloorType)).Any())
            {
                var type = new FloorType(doc) { Name = "常规 - 150mm" };
                CompoundStructure layers = type.GetCompoundStructure();
                layers.SetLayers(new[] { new CompoundStructureLayer { Width = 150.0.MmToFeet() } });
                type.SetCompoundStructure(layers);
                new Material(doc) { Name = "混凝土" };
            }
            var floors = Read<ExportFloorModel>(file);
            var castInPlace = new ExportFloorModel { BasePoint = floors.BasePoint, ShapeModels = floors.ShapeModels.Where(s => !s.OriginModel.IsPC).ToList() };
            var slabInfo = (ExportFloorModel)typeof(T).GetField("slabInfo").GetValue(command);
            slabInfo.BasePoint = floors.BasePoint;
            slabInfo.ProtectLayerThick = floors.ProtectLayerThick;
            slabInfo.ShapeModels = floors.ShapeModels.Where(s => s.OriginModel.IsPC).ToList();
            Call(command, "CreateCastInPlaceFloors", castInPlace);
            foreach (FloorShapeModel slab in slabInfo.ShapeModels)
                Call(command, "CreateSingleSlab", slab, typeof(T).GetField("viewModel").GetValue(command));
            return command;
        }

        /// <summary>A sample model file (tests/Import), read as the command reads the file chosen in its open-file dialog.</summary>
        internal static TModel Read<TModel>(string file) =>
            File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Importer).Assembly.Location), "Import", file)).JsonToObject<TModel>();

        /// <summary>Calls the command's own private method.</summary>
        internal static object Call(object command, string name, params object[] args) =>
            command.GetType().GetMethod(name, Private).Invoke(command, args);
    }
}

// Stand-in for the Revit host (not Revit): the application, command and external-event types
// that XB's start and commands use. The host has one UIApplication; a raised external event runs
// at once, as if Revit went idle right away.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode
    {
        Manual = 1,
        ReadOnly = 2
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public string VersionNumber { get; set; } = "2020";
    }
}

namespace Autodesk.Revit.DB
{
    public partial class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> _elements = new List<Element>();
        public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public partial class UIApplication
    {
        internal static UIApplication Current { get; private set; }

        public UIApplication(ApplicationServices.Application application)
        {
            Application = application;
            Current = this;
        }

        public ApplicationServices.Application Application { get; }
        public UIDocument ActiveUIDocument { get; set; }
    }

    public partial class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection(this);
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }
    }

    /// <summary>What Revit hands an add-in at start; its UIApplication is not public.</summary>
    public partial class UIControlledApplication
    {
        private readonly UIApplication _application;

        public UIControlledApplication(UIApplication application)
        {
            _application = application;
        }

        private UIApplication getUIApplication() => _application;

        /// <summary>The add-in's id, as its manifest gives it.</summary>
        public AddInId ActiveAddInId { get; set; } = new AddInId(Guid.Empty);
    }

    public partial class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public enum TaskDialogResult
    {
        Ok = 1
    }

    /// <summary>The host's message box; this stand-in writes the message to the console.</summary>
    public static partial class TaskDialog
    {
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            Console.WriteLine($"[{title}] {mainInstruction}");
            return TaskDialogResult.Ok;
        }
    }

    public enum ExternalEventRequest
    {
        Accepted = 0,
        Denied = 2
    }

    public partial class ExternalEvent
    {
        private readonly IExternalEventHandler _handler;

        private ExternalEvent(IExternalEventHandler handler)
        {
            _handler = handler;
        }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

        /// <summary>The host runs the handler in its API context; this stand-in does so at once.</summary>
        public ExternalEventRequest Raise()
        {
            if (UIApplication.Current == null)
                return ExternalEventRequest.Denied;
            _handler.Execute(UIApplication.Current);
            return ExternalEventRequest.Accepted;
        }
    }
}

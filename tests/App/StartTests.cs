/*
 * Runs the add-in's start, shutdown, command-click, update-check and queued-handler paths against
 * the test host, and each test checks what they left behind. The constructor starts the host and
 * then clears the static Log, so each test compares only the entries written by its own
 * RecordingCommand, Step handlers and invoke handlers, in the order they ran. The queue tests fill
 * BaseCommandInvoke's two static queues, and each RevitCommandUtils.Instance.Execute call drains
 * them in one run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.About;
using solraLor.XB.App.Base;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using XB.Tests.SlabEditing;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.App
{
    public class StartTests
    {
        /// <summary>
        /// Static because the handlers are static lambdas. xUnit runs the tests of one class one
        /// after another, so clearing it in the constructor keeps the tests apart.
        /// </summary>
        private static readonly List<string> Log = new List<string>();

        private class RecordingCommand : BaseCommand
        {
            private readonly string _name;
            public RecordingCommand(string name) { _name = name; }
            protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
            {
                // Logs "@document" only when ActiveDocument is the host's document, which shows
                // that the click ran with the host's context.
                Log.Add(_name + (ActiveDocument == Host.Document ? "@document" : "@none"));
                return Result.Succeeded;
            }
        }

        /// <summary>
        /// ExecuteHandler has a ref parameter, so the lambda must spell out its parameter types.
        /// </summary>
        private static ExecuteHandler Step(string name) => (ExternalCommandData data, ref string message, ElementSet elements) =>
        {
            Log.Add(name);
            return Result.Succeeded;
        };

        public StartTests()
        {
            Host.Start();
            // Cleared after the start, so anything logged during start-up does not count.
            Log.Clear();
        }

        [Fact]
        public void StartTakesTheHostApplicationAndReachesTheRibbon()
        {
            // The add-in is started a second time here only to capture what the start threw; the
            // constructor's result is discarded.
            Exception thrown = Host.Start();

            // The add-in kept the very host application instance it was started with.
            Assert.Same(Host.Application, BaseApplication.Application);
            // The ribbon is a WPF control: under Mono, which has no WPF, the start ends there.
            NoWpf.AssertReached(thrown);
        }

        [Fact]
        public void AfterShutdownACommittedEditOfASlabFamilyNoLongerRunsTheSlabUpdater()
        {
            Slab slab = Slab.Make("DBS-S1");
            slab.FamilyDoc.OwnerFamily.SetData(Resources.ExternalGuid, "pcFloorData", slab.Data);
            IExternalApplication app = new solraLor.XB.App.App();
            // After OnShutdown, the commit below must not reach the slab updater.
            app.OnShutdown(new UIControlledApplication(Host.Application));
            try
            {
                using (var t = new Transaction(slab.FamilyDoc, "删除底筋"))
                {
                    t.Start();
                    // Deleting one of the 8 bars leaves 7. The stored data still lists 8 only if
                    // no updater rebuilt it on commit.
                    slab.FamilyDoc.Delete(slab.Bars()[0].Id);
                    t.Commit();
                }

                // the updater would have rebuilt the family's data from its 7 bars left
                Assert.Equal(8, slab.FamilyDoc.OwnerFamily.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData").Rebars.Count);
            }
            finally
            {
                // started again for the other tests, as Revit starts it (under Mono the start ends at the ribbon)
                Record.Exception(() => app.OnStartup(new UIControlledApplication(Host.Application)));
            }
        }

        [Fact]
        public void AClickRunsTheCommandInTheHostsApiContext()
        {
            ((ICommand)new RecordingCommand("clicked")).Execute(null);

            // Calling the explicit ICommand.Execute with null works like a ribbon click.
            Assert.Equal(new[] { "clicked@document" }, Log);
        }

        [Fact]
        public void CheckUpdateAsksTheUpdateServer()
        {
            using (var server = new UpdateServer("99.0.0.0"))
            {
                ((ICommand)new CheckUpdateCommand()).Execute(null);

                // Only the requested path is asserted, so the result does not depend on what the
                // command does with the version the server returns.
                Assert.Equal("/XB/Current/update_c.xml", server.Requested);
            }
        }

        [Fact]
        public void QueuedHandlersRunInOrderExecuteHandlersFirst()
        {
            BaseCommandInvoke.ExecuteHandlers.Enqueue(Step("e1"));
            BaseCommandInvoke.InvokeHandlers.Enqueue(app => Log.Add(app == Host.Application ? "i1@host" : "i1"));
            BaseCommandInvoke.ExecuteHandlers.Enqueue(Step("e2"));

            RevitCommandUtils.Instance.Execute<BaseCommandInvoke>();

            // Both execute handlers ran before the invoke handler, even though i1 was enqueued
            // between them, and the invoke handler received the host application.
            Assert.Equal(new[] { "e1", "e2", "i1@host" }, Log);
        }

        [Fact]
        public void AThrowingHandlerLeavesTheRestQueuedForTheNextRun()
        {
            BaseCommandInvoke.ExecuteHandlers.Enqueue(Step("e1"));
            // The throwing handler stops the run after e1.
            BaseCommandInvoke.ExecuteHandlers.Enqueue((ExternalCommandData data, ref string message, ElementSet elements) => throw new InvalidOperationException());
            BaseCommandInvoke.ExecuteHandlers.Enqueue(Step("e3"));

            // The external event keeps the exception, so Revit goes on.
            Assert.Equal(ExternalEventRequest.Accepted, RevitCommandUtils.Instance.Execute<BaseCommandInvoke>());
            Assert.Equal(new[] { "e1" }, Log);
            // Only e3 remains, so the throwing handler was dequeued before it ran and is not
            // retried.
            Assert.Single(BaseCommandInvoke.ExecuteHandlers);

            // The next run resumes with e3, so the log gains only e3.
            RevitCommandUtils.Instance.Execute<BaseCommandInvoke>();
            Assert.Equal(new[] { "e1", "e3" }, Log);
        }
    }
}

/*
 * Dispatcher command that runs work queued from elsewhere inside a Revit command context.
 * BaseCommand.ICommand.Execute adds delegates to ExecuteHandlers. When Revit calls Execute, the
 * queued ExecuteHandlers run in FIFO order with the same commandData, message and elements, then
 * the InvokeHandlers receive the UIApplication, and the command reports Succeeded.
 */
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace solraLor.XB.App.Base
{
    /// <summary>
    /// Manual mode means queued handlers must open and commit their own transactions.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class BaseCommandInvoke : IExternalCommand
    {
        /// <summary>
        /// 给出事件选项执行命令ExecuteHandlers
        /// </summary>
        public static Queue<ExecuteHandler> ExecuteHandlers { get; set; }

        /// <summary>
        /// 收集所有程序集的事件选项执行命令InvokeHandlers
        /// </summary>
        public static Queue<InvokeHandler> InvokeHandlers { get; set; }


        static BaseCommandInvoke()
        {
            ExecuteHandlers = new Queue<ExecuteHandler>();
            InvokeHandlers = new Queue<InvokeHandler>();
        }

        /// <summary>
        /// 外部引导
        /// 从ExecuteHandlers中调用BaseCommand.IExternalCommand.Execute
        /// 从BasecommandInvoke.InvokeHandlers中调用Autodesk.Revit.UI.UIApplication
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Handler results are ignored; a thrown exception stops the loop and leaves later
            // entries queued for the next run.
            while (ExecuteHandlers.Count > 0)
            {
                ExecuteHandler executeHandler = ExecuteHandlers.Dequeue();
                executeHandler(commandData, ref message, elements);
            }
            while (InvokeHandlers.Count > 0)
            {
                InvokeHandler invokeHandler = InvokeHandlers.Dequeue();
                invokeHandler(commandData.Application);
            }
            return Result.Succeeded;
        }
    }
}

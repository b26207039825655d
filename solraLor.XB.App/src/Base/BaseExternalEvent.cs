/*
 * Revit external event handler that runs a caller-supplied action in Revit's API context and
 * records the outcome. Callers set customAction, and optionally customActionComplated, before
 * raising the event. Execute resets the flags, runs the action while catching any exception into
 * exception, then marks completion and calls the callback.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace solraLor.XB.App.Base
{
    public class BaseExternalEvent : IExternalEventHandler
    {
        /// <summary>
        /// 外部操作的Action
        /// </summary>
        public Action customAction = null;
        /// <summary>
        /// 操作完成的Action
        /// </summary>
        public Action customActionComplated = null;

        public Exception exception = null;

        /// <summary>
        /// 操作完成标记
        /// </summary>
        public bool isComplated = false;

        public string customEventName = string.Empty;
        public BaseExternalEvent(string name)
        {
            customEventName = name;
        }
        /// <summary>
        /// 具体操作
        /// 记得嵌套try catch，防止Revit直接退出
        /// </summary>
        public void Execute(UIApplication app)
        {
            try
            {
                exception = null;

                isComplated = false;
                customAction?.Invoke();
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            // These run outside the try, so isComplated is set even after a failure, and an
            // exception from the completion callback propagates to Revit.
            isComplated = true;
            customActionComplated?.Invoke();
        }

        public string GetName()
        {
            return customEventName;
        }
    }
}

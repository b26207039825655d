/*
 * Keeps one ExternalEvent per command type. Execute raises it so that Revit later runs a fresh
 * instance of that command in its API context.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace solraLor.XB.App.Base
{
    /// <summary>
    /// 外部命令注册与执行
    /// 每个注册的命令有一个外部事件，执行时由Revit在API上下文中运行该命令
    /// </summary>
    public class RevitCommandUtils
    {
        public static RevitCommandUtils Instance { get; set; } = new RevitCommandUtils();

        private readonly Dictionary<Type, ExternalEvent> _events = new Dictionary<Type, ExternalEvent>();

        /// <summary>
        /// 注册命令，重复注册只保留第一次
        /// </summary>
        public void RegisterCommand<T>() where T : IExternalCommand, new()
        {
            if (_events.ContainsKey(typeof(T))) return;
            var handler = new BaseExternalEvent(typeof(T).Name);
            handler.customAction = () =>
            {
                string message = string.Empty;
                // Each raise builds a new T, so commands carry no state between runs. The message
                // and the result returned by Execute are dropped.
                new T().Execute(new ExternalCommandData { Application = BaseApplication.Application }, ref message, new ElementSet());
            };
            _events[typeof(T)] = ExternalEvent.Create(handler);
        }

        /// <summary>
        /// 请求Revit执行已注册的命令
        /// </summary>
        public ExternalEventRequest Execute<T>() where T : IExternalCommand
        {
            // An unregistered type throws KeyNotFoundException from the lookup. The returned
            // request only reports how Revit took the raise, not the command's result.
            return _events[typeof(T)].Raise();
        }
    }
}

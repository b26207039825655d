/*
 * Base for commands that act both as a WPF ICommand bound to ribbon items and as a Revit
 * IExternalCommand. A ribbon click reaches ICommand.Execute, which queues this object's
 * IExternalCommand.Execute in BaseCommandInvoke.ExecuteHandlers and calls
 * RevitCommandUtils.Instance.Execute<BaseCommandInvoke>(). When BaseCommandInvoke drains that
 * queue, IExternalCommand.Execute loads the active UI document and document, stores the
 * UIApplication and version number, then calls the subclass's Invoke. CanExecute tags each ribbon
 * item with BaseApplication.Application and sets its IsEnabled from the virtual CanExecute.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Concurrent;
using System.Windows.Threading;
using Autodesk.Windows;
using System.IO;
using RibbonItem = Autodesk.Windows.RibbonItem;

namespace solraLor.XB.App.Base
{
    /// <summary>
    /// 各个命令的基类
    /// 需要拼接Command += BaseCommand.Execute
    /// </summary>
    public abstract class BaseCommand : ICommand, IExternalCommand
    {
        /// <summary>
        /// Folder holding this assembly followed by \Family\ with its trailing separator, so a
        /// family file name can be appended straight on.
        /// </summary>
        public readonly string FamilyPath = Directory.GetParent(typeof(BaseCommand).Assembly.Location).FullName+ "\\Family\\";

        #region ICommand
        #region Property

        /// <summary>
        /// Static, so every command instance shares one value; it is null until a command first
        /// executes and is overwritten by each later execution. It is separate from
        /// BaseApplication.Application.
        /// </summary>
        public static UIApplication Application { get; private set; }

        /// <summary>
        /// Revit文档对象 - Document
        /// </summary>
        public Document ActiveDocument { get; private set; }

        /// <summary>
        /// Revit文档界面对象 - UIDocument: 
        /// </summary>
        public UIDocument ActiveUIDocument { get; private set; }

        /// <summary>
        /// 命令所属ribbonTag按钮标记
        /// </summary>
        public string ExecuteCommandName { get; set; }
        /// <summary>
        /// Filled from Application.Application.VersionNumber on each execution and unset before the
        /// first one.
        /// </summary>
        public string RevitVersion;
        /// <summary>
        /// Comma-separated list of feature names; the base CanExecute assigns the same list again
        /// on every query.
        /// </summary>
        public string functionControl = "叠合板,楼梯,剪力墙,填充墙,模型导入,预制梁,预制柱,PCF板,工具,预制构件建模,出图";

        #endregion

        /// <summary>
        /// Subscribers are forwarded to CommandManager.RequerySuggested, so WPF re-evaluates
        /// CanExecute whenever the command manager raises that event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Button的状态控制，Command属性判断是否Enable
        /// </summary>
        /// <param name="parameter">Button对象，用于控制Button的状态</param>
        /// <returns>状态控制结果 是否Enable</returns>
        bool ICommand.CanExecute(object parameter)
        {
            // A parameter that is not a RibbonItem reaches CanExecute as null, and no item state
            // is changed.
            RibbonItem ribbonItem = parameter as RibbonItem;
            if (ribbonItem == null)
                return CanExecute(ribbonItem);
            // The Tag is set to the UIApplication captured at startup before the override decides,
            // so CanExecute implementations can read it from the item.
            ribbonItem.Tag = BaseApplication.Application as UIApplication;
            bool canExecute = CanExecute(ribbonItem);
            if (canExecute)
            {
                ribbonItem.IsEnabled = true;
            }
            else
                ribbonItem.IsEnabled = false;
            return canExecute;
        }

        private bool mark = true;
        /// <summary>
        /// Button状态控制 Command属性状态
        /// </summary>
        /// <param name="parameter">Button对象</param>
        /// <returns>Button状态</returns>
        protected virtual bool CanExecute(RibbonItem parameter)
        {
            // The base version re-assigns the full feature list and enables every button;
            // overrides return false to disable theirs.
            functionControl = "叠合板,楼梯,剪力墙,填充墙,模型导入,预制梁,预制柱,PCF板,工具,预制构件建模,出图";
            return true;
        }

        /// <summary>
        /// Command对象Execute事件池
        /// </summary>

        void ICommand.Execute(object parameter)
        {

            // The handler is queued before BaseCommandInvoke is run because that command's Execute
            // only drains what is already queued. The explicit IExternalCommand.Execute is passed,
            // so Initialize and Invoke receive Revit's commandData.
            BaseCommandInvoke.ExecuteHandlers.Enqueue(((IExternalCommand)this).Execute);
            RevitCommandUtils.Instance.Execute<BaseCommandInvoke>();
        }
        #endregion

        #region IExternalCommand

        /// <summary>
        /// 命令关联的命令对象执行事件池
        /// </summary>
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Initialize reads commandData.Application itself, so it does not depend on the static
            // Application assigned next.
            Initialize(commandData);
            Application = commandData.Application;
            RevitVersion = Application.Application.VersionNumber;
            try
            {

                // An exception from Invoke is rethrown by the bare throw below, which keeps its
                // original stack trace.
                Result result = Invoke(commandData, ref message, elements);
                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 加载Revit文档界面对象/文档对象
        /// </summary>
        /// <param name="commandData">外部命令数据 - 有Revit Applicaiton</param>
        private void Initialize(ExternalCommandData commandData)
        {
            if (RevitCommandUtils.Instance == null)
            {
                RevitCommandUtils.Instance = new RevitCommandUtils();
            }
            //注册执行器/执行器/执行池/回调方法
            RevitCommandUtils.Instance.RegisterCommand<BaseCommandInvoke>();
            // If commandData or its Application is null, both properties keep their earlier
            // values. With no active UI document, ActiveUIDocument becomes null while
            // ActiveDocument keeps its earlier value.
            if (commandData != null && commandData.Application != null)
            {
                ActiveUIDocument = commandData.Application.ActiveUIDocument;
                if (ActiveUIDocument != null)
                {
                    ActiveDocument = ActiveUIDocument.Document;
                }
            }
        }

        /// <summary>
        /// 命令外部执行方法
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        protected abstract Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements);
        #endregion
    }

}

using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.UI;

namespace solraLor.XB.App.Base
{
    /// <summary>
    /// 自定义Revit App的基类
    /// </summary>
    public abstract class BaseApplication : IExternalApplication
    {
        /// <summary>
        /// 自定义Revit App程序当前的路径
        /// 调用C#代码写入文件时需要
        /// </summary>
        private static string AssemblyPath = Path.GetDirectoryName(typeof(BaseApplication).Assembly.Location);

        /// <summary>
        /// 自定义App启动执行
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        Result IExternalApplication.OnStartup(UIControlledApplication application)
        {
            // The order matters. Initialize must set Application and register the command before
            // the subclass hooks run, because those hooks may use them.
            Initialize(application);
            BeforeStartup(application);
            Result result = OnStartup(application);
            AfterStartup(application);
            return result;
        }

        /// <summary>
        /// 将UIApplication加载到App的程序域
        /// </summary>
        /// <param name="application"></param>
        private void Initialize(UIControlledApplication application)
        {
            //当框架不知道引用的程序集时BaseApplication.CurrentDomain_AssemblyResolve
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            // The resolver must be attached before anything loads the add-in's dependencies.
            // Otherwise DLLs stored next to this assembly are not found.
            BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod;
            // UIControlledApplication does not give a public UIApplication, so a non-public
            // getUIApplication member is called by reflection. The ?? means only the first add-in
            // start sets it.
            Application = Application ?? application.GetType().InvokeMember("getUIApplication",
            bindingFlags, Type.DefaultBinder, application, null) as UIApplication;
            //注册方法RevitCommandUtils.Instance
            RevitCommandUtils.Instance.RegisterCommand<BaseCommandInvoke>();
        }

        /// <summary>
        /// 让App的程序域识别到UIApplication，Autodesk.Revit.UI.UIApplication
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName assemblyName = new AssemblyName(args.Name);
            string invokerFilePath = Path.Combine(AssemblyPath, string.Format("{0}.dll", assemblyName.Name));
            // A DLL found in the add-in folder is loaded from there. Otherwise this returns null,
            // so the runtime continues with its normal handling.
            return File.Exists(invokerFilePath) ? Assembly.LoadFrom(invokerFilePath) : null;
        }

        public static UIApplication Application { get; private set; }

        /// <summary>
        /// 自定义App的OnStartup
        /// </summary>
        /// <param name="application">Autodesk.Revit.UI.UIControlledApplication</param>
        /// <returns></returns>
        protected abstract Result OnStartup(UIControlledApplication application);

        /// <summary>
        /// 自定义App的OnShutdown
        /// </summary>
        /// <param name="application">Autodesk.Revit.UI.UIControlledApplication</param>
        /// <returns></returns>
        protected abstract Result OnShutdown(UIControlledApplication application);

        /// <summary>
        /// 自定义App加载（BeforeStartup）前执行
        /// </summary>
        /// <param name="application">Autodesk.Revit.UI.UIControlledApplication</param>
        protected abstract void BeforeStartup(UIControlledApplication application);

        /// <summary>
        /// 自定义App加载（AfterStartup）后执行
        /// </summary>
        /// <param name="application">Autodesk.Revit.UI.UIControlledApplication</param>
        protected abstract void AfterStartup(UIControlledApplication application);

        /// <summary>
        /// 自定义App关闭
        /// </summary>
        /// <param name="application">Autodesk.Revit.UI.UIControlledApplication</param>
        /// <returns></returns>
        Result IExternalApplication.OnShutdown(UIControlledApplication application)
        {
            Result result = OnShutdown(application);
            return result;
        }
    }
}

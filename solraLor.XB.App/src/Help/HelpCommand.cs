/*
 * Ribbon command that opens a compiled HTML help file from a Help folder beside the assembly
 * containing BaseCommand, and reports itself as always enabled.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using solraLor.XB.App.Base;
namespace solraLor.XB.App.Help
{
    /// <summary>
    /// Help命令 
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class HelpCommand : BaseCommand
    {
        /// <summary>
        /// 打开帮助文档
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The folder is based on the location of the assembly that defines BaseCommand, so a
            // DLL in "<folder>" resolves to "<folder>\Help".
            var dir = System.IO.Directory.GetParent(typeof(BaseCommand).Assembly.Location).FullName + @"\Help";
            var path = System.IO.Path.Combine(dir, @"插件说明.chm");
            // Hands the path straight to Process.Start, so opening depends on the system's handler
            // for .chm files; if the call throws, the exception leaves Invoke instead of a failed
            // Result being returned.
            Process.Start(path);
            return Result.Succeeded;
        }

        /// <summary>
        /// 检查是否禁用
        /// </summary>
        /// <param name="parameter"></param>
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            // No document or selection state is checked, so the help button is never disabled.
            return true;
        }
    }
}

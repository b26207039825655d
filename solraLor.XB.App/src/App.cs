/*
 * Add-in entry point. On startup it registers four element updaters with the add-in's id, then
 * builds the ribbon from a fixed table of tab name, button text and command instance. Only the
 * tabs named in a CheckUpdateCommand's comma-separated functionControl are shown, and the finished
 * ribbon goes to RibbonRegisterUtils.Register. On shutdown the same four updaters are unregistered
 * through new instances built from the same add-in id.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using solraLor.XB.App.About;
using solraLor.XB.App.Account;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.Export;
using solraLor.XB.App.Help;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCB.FloorMultiCopy;
using solraLor.XB.App.PCB.FloorSpliting;
using solraLor.XB.App.PCB.FloorAddedRebar;
using solraLor.XB.App.PCB.FloorCutChip;
using solraLor.XB.App.PCB.FloorOpening;
using solraLor.XB.App.PCB.FloorPutBox;
using solraLor.XB.App.PCBatchFloor;
using solraLor.XB.App.PCBeam;
using solraLor.XB.App.PCColumn.PCColumnDrawing;
using solraLor.XB.App.PCF;
using solraLor.XB.App.SYVENIA.SYVENIAInsulationWall;
using solraLor.XB.App.SYVENIA.SYVENIAPutBox;
using solraLor.XB.App.SYVENIA.SYVENIAWallDrawing;
using solraLor.XB.App.PCQT.PCQTWallDrawing;
using solraLor.XB.App.PCQT.PCQTWallFamily;
using solraLor.XB.App.PCQTC.PCQTCDrawing;
using solraLor.XB.App.PCQTC.PCQTCWallFamily;
using solraLor.XB.App.PCQTCommon.SecondaryBeam;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar;
using solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar;
using solraLor.XB.App.PCB.StairModeling;
using solraLor.XB.App.StairModeling;
using solraLor.XB.App.Test;

namespace solraLor.XB.App
{
    /// <summary>
    /// 插件入口：注册功能区与更新器
    /// </summary>
    public class App : BaseApplication
    {
        protected override Result OnStartup(UIControlledApplication application)
        {
            // 更新器先于功能区注册
            var columnUpdater = new PCColumnUpdater(application.ActiveAddInId);
            // Each updater is registered before its triggers are added. Nothing here catches, so
            // if any step throws, the updaters after it and the ribbon are never registered.
            columnUpdater.RegisterUpdater();
            columnUpdater.AddTriggerForUpdater();
            var pcbUpdater = new PcbUpdater(application.ActiveAddInId);
            pcbUpdater.RegisterUpdater();
            pcbUpdater.AddTriggerForUpdater();
            var stairUpdater = new PCStairUpdater(application.ActiveAddInId);
            stairUpdater.RegisterUpdater();
            stairUpdater.AddTriggerForUpdater();
            var syveniaUpdater = new SYVENIAUpdater(application.ActiveAddInId);
            syveniaUpdater.RegisterUpdater();
            syveniaUpdater.AddTriggerForUpdater();
            RegisterRibbon();
            // Succeeded is reached only when every registration above has finished without
            // throwing.
            return Result.Succeeded;
        }

        /// <summary>
        /// 每个功能组一个选项卡，每个命令一个按钮
        /// </summary>
        private static void RegisterRibbon()
        {
            // 选项卡、按钮文字、命令
            Tuple<string, string, ICommand>[] buttons =
            {
                Tuple.Create("叠合板", "叠合板出图", (ICommand)new PcbDrawing()),
                Tuple.Create("叠合板", "批量出图", (ICommand)new MultiPcbDrawing()),
                Tuple.Create("叠合板", "楼板拆分", (ICommand)new PCSlabSplitCommand()),
                Tuple.Create("叠合板", "批量复制PCB", (ICommand)new FloorMultiCopyCommand()),
                Tuple.Create("叠合板", "楼板开洞", (ICommand)new FloorOpeningCommand()),
                Tuple.Create("叠合板", "板角缺口", (ICommand)new FloorCutChipCommand()),
                Tuple.Create("叠合板", "放置86线盒", (ICommand)new PutBoxCommand()),
                Tuple.Create("叠合板", "添加楼板辅强筋", (ICommand)new FloorAddedRebarCommand()),
                Tuple.Create("叠合板", "改重合高度", (ICommand)new ChangeCoincidedHeightCommand()),
                Tuple.Create("楼梯", "楼梯建模", (ICommand)new StairModelingCommand()),
                Tuple.Create("楼梯", "楼梯出图", (ICommand)new StairDrawing()),
                Tuple.Create("楼梯", "计算书", (ICommand)new jisuanshuDrawing()),
                Tuple.Create("剪力墙", "放置预埋件", (ICommand)new SYVENIAPutBoxCommand()),
                Tuple.Create("剪力墙", "设置夹心保温板", (ICommand)new SYVENIAInsulationWallCommand()),
                Tuple.Create("剪力墙", "剪力墙出图", (ICommand)new SYVENIADrawingCommand()),
                Tuple.Create("填充墙", "PCQT填充墙建模", (ICommand)new PCQTWallCommand()),
                Tuple.Create("填充墙", "剪力墙出图", (ICommand)new PCQTDrawingCommand()),
                Tuple.Create("填充墙", "PCQT填充有窗墙建模", (ICommand)new PCQTCWallCommand()),
                Tuple.Create("填充墙", "剪力墙出图", (ICommand)new PCQTCDrawingCommand()),
                Tuple.Create("填充墙", "添加次梁", (ICommand)new SecondaryBeamCommand()),
                Tuple.Create("填充墙", "添加次梁主筋", (ICommand)new SecondaryBeamRebarCommand()),
                Tuple.Create("填充墙", "PCQT填充墙梁底筋", (ICommand)new BeamBottomRebarCommand()),
                Tuple.Create("模型导入", "楼板批量创建", (ICommand)new FloorShapeModeling()),
                Tuple.Create("模型导入", "PCF板批量创建", (ICommand)new PCFModeling()),
                Tuple.Create("模型导入", "填充墙批量创建", (ICommand)new PCQTModeling()),
                Tuple.Create("模型导入", "剪力墙批量创建", (ICommand)new SYVENIAModeling()),
                Tuple.Create("模型导入", "楼梯批量创建", (ICommand)new PCBatchFloor.StairModeling()),
                Tuple.Create("模型导入", "梁批量创建", (ICommand)new BatchBeamModeling()),
                Tuple.Create("出图", "DWG导出", (ICommand)new ExportToDwg()),
                Tuple.Create("PCF板", "PCF板", (ICommand)new PCFCommand()),
                Tuple.Create("工具", "用户登录", (ICommand)new LoginCommand()),
                Tuple.Create("工具", "检查更新", (ICommand)new CheckUpdateCommand()),
                Tuple.Create("工具", "帮助", (ICommand)new HelpCommand()),
                Tuple.Create("工具", "测试", (ICommand)new TestCommand()),
            };
            // Tabs follow the order of functionControl, not the order of the table. A table entry
            // whose tab name is not listed there gets no button.
            var ribbon = new RibbonControl();
            // Names are split on ',' with no trimming, so a name with surrounding spaces matches
            // no entry and gives an empty tab. A listed name with no entries likewise still gets a
            // tab with one empty panel. For example, a value naming 叠合板 and then 工具 gives those
            // two tabs in that order.
            foreach (var group in new CheckUpdateCommand().functionControl.Split(','))
            {
                var source = new RibbonPanelSource { Title = group };
                // Within a tab, buttons keep the table's order, and every entry with that exact
                // tab name is added, including ones whose button text repeats.
                foreach (var button in buttons.Where(b => b.Item1 == group))
                {
                    // The Id is the command's full type name, so Ids differ only while no command
                    // type appears twice in one ribbon. One instance serves as the handler for
                    // every click, so any state it keeps lasts between clicks.
                    source.Items.Add(new RibbonButton { Id = button.Item3.GetType().FullName, Text = button.Item2, ShowText = true, CommandHandler = button.Item3 });
                }
                // The tab's Id is the group name, so a name listed twice in functionControl gives
                // two tabs with the same Id.
                var tab = new RibbonTab { Id = group, Title = group };
                tab.Panels.Add(new RibbonPanel { Source = source });
                ribbon.Tabs.Add(tab);
            }
            RibbonRegisterUtils.Register(ribbon);
        }

        /// <summary>
        /// New updater objects are created only to unregister, so this relies on the add-in id and
        /// not on the instances made in OnStartup.
        /// </summary>
        protected override Result OnShutdown(UIControlledApplication application)
        {
            // 注销启动时注册的更新器（各更新器的编号固定）
            new PCColumnUpdater(application.ActiveAddInId).UnregisterUpdater();
            new PcbUpdater(application.ActiveAddInId).UnregisterUpdater();
            new PCStairUpdater(application.ActiveAddInId).UnregisterUpdater();
            new SYVENIAUpdater(application.ActiveAddInId).UnregisterUpdater();
            return Result.Succeeded;
        }

        protected override void BeforeStartup(UIControlledApplication application)
        {
        }

        protected override void AfterStartup(UIControlledApplication application)
        {
        }
    }
}

using System.Collections.Generic;

namespace solraLor.XB.App.Base
{
    /// <summary>
    /// 插件内部数据：项目的楼层表
    /// </summary>
    public static class XbInternalDBHelper
    {
        public static XbDataCenter DataCenter { get; } = new XbDataCenter();
    }

    /// <summary>
    /// 数据中心
    /// </summary>
    public class XbDataCenter
    {
        /// <summary>
        /// 楼层，按编号查找
        /// </summary>
        public List<XbFloor> Floors { get; } = new List<XbFloor>();
    }

    /// <summary>
    /// 楼层
    /// </summary>
    public class XbFloor
    {
        /// <summary>
        /// 楼层编号
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// 楼层标高
        /// </summary>
        public double LevelOffset { get; set; }
    }

    /// <summary>
    /// 图块属性配置
    /// </summary>
    public static class ConfigHelper
    {
        /// <summary>
        /// 标高符号的属性标记
        /// </summary>
        public const string ComponetAttbuilt = "标高";
    }

    /// <summary>
    /// 各类构件族名称的标识
    /// </summary>
    public static class BimToken
    {
        /// <summary>
        /// 有窗填充墙族名称前缀
        /// </summary>
        public static readonly string[] PCQTCWallTokens = { "PCQTC" };

        /// <summary>
        /// 族实例的族名称以任一标识开头
        /// </summary>
        public static bool IsLegalFamilyName(this Autodesk.Revit.DB.Element element, string[] tokens)
        {
            var name = (element as Autodesk.Revit.DB.FamilyInstance)?.Symbol.Family.Name;
            return name != null && System.Array.Exists(tokens, name.StartsWith);
        }
    }
}

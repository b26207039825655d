using System;

namespace solraLor.XB.Utilities.Extension
{
    /// <summary>
    /// 对象扩展
    /// </summary>
    public static class ObjectEx
    {
        /// <summary>
        /// 对对象执行操作后返回该对象，便于在初始化表达式中继续设置
        /// </summary>
        public static T Also<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }

        /// <summary>
        /// 文本转为数值，空或无法转换时为0
        /// </summary>
        public static double ToDouble(this string value)
        {
            return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double result) ? result : 0;
        }
    }
}

using System;

namespace solraLor.XB.Utilities.Extension
{
    /// <summary>
    /// 整数扩展：按模数取整(mm)
    /// </summary>
    public static class IntEx
    {
        /// <summary>
        /// 四舍五入到模数的倍数
        /// </summary>
        public static int GetModule(this int value, int module)
        {
            return ((double)value / module).GetInt() * module;
        }

        /// <summary>
        /// 向下取到模数的倍数
        /// </summary>
        public static int GetFloorModule(this int value, int module)
        {
            return (int)Math.Floor((double)value / module) * module;
        }

        /// <summary>
        /// 向上取到模数的倍数
        /// </summary>
        public static int GetCeilingModule(this int value, int module)
        {
            return (int)Math.Ceiling((double)value / module) * module;
        }
    }
}

using System;

namespace solraLor.XB.Utilities.Extension
{
    /// <summary>
    /// 浮点数扩展
    /// </summary>
    public static class DoubleEx
    {
        /// <summary>
        /// 英尺转毫米，保留小数
        /// </summary>
        public static double Feet2Mm(this double value, int digits = 2)
        {
            return Math.Round(value * 304.8, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 毫米转英尺
        /// </summary>
        public static double Mm2Feet(this double value)
        {
            return value / 304.8;
        }

        /// <summary>
        /// 四舍五入
        /// </summary>
        public static double Round(this double value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 弧度转角度
        /// </summary>
        public static double ToAngle(this double value)
        {
            return value * 180 / Math.PI;
        }

        /// <summary>
        /// 四舍五入取整
        /// </summary>
        public static int GetInt(this double value)
        {
            return Convert.ToInt32(Math.Round(value, MidpointRounding.AwayFromZero));
        }
    }
}

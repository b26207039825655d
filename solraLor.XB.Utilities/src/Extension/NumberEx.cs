/*
 * Converts between millimetres and Revit's internal feet with the factor 304.8.
 */
using System;


namespace solraLor.XB.Utilities.Extension
{
    public static class NumberEx
    {
        /// <summary>
        /// 毫米转英尺
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double MmToFeet(this double value)
        {
            return value / 304.8;
        }

        public static double MmToFeet(this int value)
        {
            return value / 304.8;
        }

        /// <summary>
        /// 英尺转毫米数 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="digits"></param>
        /// <returns></returns>
        public static int FeetToMm(this double value, int digits = 2)
        {
            // Math.Round keeps digits decimals, then Convert.ToInt32 rounds ties to even: 2.5 mm
            // stays 2.5 and becomes 2, whereas digits 0 gives 3; results beyond int range throw
            // OverflowException.
            return Convert.ToInt32(Math.Round(value * 304.8, digits, MidpointRounding.AwayFromZero));
        }
    }
}

/*
 * Static size helpers for the wall drawings: end distances for a pair of rebars and the length of
 * a grout sleeve.
 */
namespace solraLor.XB.App.SYVENIA
{
    /// <summary>
    /// SYVENIA剪力墙的尺寸计算
    /// </summary>
    public static class SYVENIAUtils
    {
        /// <summary>
        /// 3#竖向钢筋的定位：a为墙长，ra为两根钢筋的中心距，rb为钢筋边距。a1为墙左端到第一根钢筋的距离，
        /// a2为最后一根钢筋到墙右端的距离；墙长放不下两个边距加中心距时，两根钢筋居中
        /// </summary>
        public static void Geta1(int a, int ra, int rb, out int a1, out int a2)
        {
            a1 = rb;
            // For a=250, ra=200, rb=50: 300>250, so a1=(250-200)/2=25 and a2=25. With a=1000,
            // a1=50 and a2=750.
            if (2 * rb + ra > a)
            {
                a1 = (a - ra) / 2;
            }
            a2 = a - a1 - ra;
        }

        /// <summary>
        /// 灌浆套筒长度（mm），按所连钢筋直径（套筒型号名中的数字，如"12"）取灌浆锚固长度8d，两端各加20
        /// </summary>
        public static int GetSleeveHeight(string diameter)
        {
            // A non-numeric string leaves d at 0, giving 40; "12" gives 136.
            int.TryParse(diameter, out int d);
            return 8 * d + 2 * 20;
        }
    }
}

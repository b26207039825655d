/*
 * Holds three fixed lookup tables keyed by rebar diameter. The static constructor fills them once,
 * and each getter returns the row for a given diameter, or a fallback when that diameter is
 * absent. The two anchor-slab tables use string keys, so their getters convert the int diameter
 * with ToString before comparing. The sleeve table uses int keys directly. Each getter's fallback
 * equals that table's 16 entry.
 */
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;

namespace solraLor.XB.App.PCQTCommon
{
    public static class PCQTWallUtils
    {
        /// <summary>
        /// Keyed by diameter as text and covering 16 through 40 only, so a diameter such as 12 or
        /// 14 falls back to the default of 45.
        /// </summary>
        private static Dictionary<string, int> _anchorSlabOutDiameterDatas = new Dictionary<string, int>();
        /// <summary>
        /// Same keys as the outer-diameter table; a diameter outside 16 to 40 gets the 16 row's
        /// value.
        /// </summary>
        private static Dictionary<string, string> _anchorSlabTypeDatas = new Dictionary<string, string>();
        /// <summary>
        /// Each value is three comma-separated numbers kept in one string, and callers receive it
        /// unsplit.
        /// </summary>
        private static Dictionary<int, string> _rebarSleeveDatas = new Dictionary<int, string>();

        static PCQTWallUtils()
        {
            _anchorSlabOutDiameterDatas.Add("16", 45);
            _anchorSlabOutDiameterDatas.Add("18", 50);
            _anchorSlabOutDiameterDatas.Add("20", 50);
            _anchorSlabOutDiameterDatas.Add("22", 55);
            _anchorSlabOutDiameterDatas.Add("25", 60);
            _anchorSlabOutDiameterDatas.Add("28", 65);
            _anchorSlabOutDiameterDatas.Add("32", 75);
            _anchorSlabOutDiameterDatas.Add("36", 75);
            _anchorSlabOutDiameterDatas.Add("40", 75);

            _anchorSlabTypeDatas.Add("16", "M16.5X2.0");
            _anchorSlabTypeDatas.Add("18", "M18.5X2.5");
            _anchorSlabTypeDatas.Add("20", "M20.5X2.5");
            _anchorSlabTypeDatas.Add("22", "M22.5X2.5");
            _anchorSlabTypeDatas.Add("25", "M25.5X3.0");
            _anchorSlabTypeDatas.Add("28", "M28.5X3.0");
            _anchorSlabTypeDatas.Add("32", "M32.5X3.0");
            _anchorSlabTypeDatas.Add("36", "M36.5X3.0");
            _anchorSlabTypeDatas.Add("40", "M40.5X3.0");

            _rebarSleeveDatas.Add(12, "35,19,16");
            _rebarSleeveDatas.Add(14, "40,21,19");
            _rebarSleeveDatas.Add(16, "45,25,21");
            _rebarSleeveDatas.Add(18, "50,27,23");
            _rebarSleeveDatas.Add(20, "55,30,26");
            _rebarSleeveDatas.Add(22, "60,32,28");
            _rebarSleeveDatas.Add(25, "65,38,31");
            _rebarSleeveDatas.Add(28, "70,42,33");
            _rebarSleeveDatas.Add(32, "85,48,41");
            _rebarSleeveDatas.Add(36, "95,54,46");
            _rebarSleeveDatas.Add(40, "100,60,48");

        }

        public static int GetAnchorSlabOutDiameter(int diameter)
        {
            int outDiamater = 45;
            // Scans the keys for the text form of the diameter, and FirstOrDefault yields null
            // when none matches. For example, 20 finds "20" and returns 50, while 19 finds nothing
            // and keeps 45.
            var key = _anchorSlabOutDiameterDatas.Keys.Where(a => a == diameter.ToString()).FirstOrDefault();
            if (key != null)
            {
                outDiamater = _anchorSlabOutDiameterDatas[key];
            }
            return outDiamater;
        }

        public static string GetAnchorSlabTypeDatas(int diameter)
        {
            string type = "M16.5X2.0";

            // Same text-key scan as above: 25 returns the "25" row, and any unlisted diameter
            // keeps the 16 row's value.
            var key = _anchorSlabTypeDatas.Keys.Where(a => a == diameter.ToString()).FirstOrDefault();
            if (key != null)
            {
                type = _anchorSlabTypeDatas[key];
            }
            return type;
        }

        public static string GetRebarSleeveDatas(int diameter)
        {
            string data = "45,25,21";
            // Any only checks that the key is present, so the indexer below never sees a missing
            // key. For example, 13 returns the 16 row "45,25,21" instead of throwing.
            var any = _rebarSleeveDatas.Keys.Where(a => a == diameter).Any();
            if (any)
            {
                data = _rebarSleeveDatas[diameter];
            }
            return data;
        }
    }
}

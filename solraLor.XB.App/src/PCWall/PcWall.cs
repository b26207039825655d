/*
 * Holds a precast wall's sizes, rabbet settings, protective layer thickness, outer slab and its
 * groove and straight bar lists, with no behaviour of its own.
 */
using System.Collections.Generic;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;

namespace solraLor.XB.App.PCWall
{
    public class PcWall
    {
        public int Length { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int LevelHeight { get; set; }
        public int BottomOffset { get; set; }

       public bool IsSetRabbet { get; set; }
       public int RabbetWidth { get; set; }
       public int RabbetDepth { get; set; }
       public int RabbetObliqueWidth { get; set; }

       public int ProtectiveLayerThickness { get; set; }

        public PCFOutSlab OutSlab { get; set; }
        /// <summary>
        /// Both lists start empty, so callers can iterate them without a null check unless null is
        /// assigned.
        /// </summary>
        public List<AntiShearGroove> AntiShearGrooves { get; set; } = new List<AntiShearGroove>();

        public List<StraightRebar> StraightRebars { get; set; } = new List<StraightRebar>();
    }
}

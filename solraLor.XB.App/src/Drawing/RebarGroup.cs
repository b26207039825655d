/*
 * Holds a rebar group's integer dimensions and pairs one such group with a list of straight
 * rebars.
 */
using System.Collections.Generic;

using solraLor.XB.DB;

namespace solraLor.XB.App.Drawing
{
    public class RebarGroup
    {
        public int Length { get; set; }
        public int Diameter { get; set; }
        public int Hook { get; set; }
        public int StartLength { get; set; }
        public int EndLength { get; set; }
    }

    public class GroupRebars
    {
        public RebarGroup Group { get; set; }
        /// <summary>
        /// Starts as an empty list, so rebars can be added without first assigning one.
        /// </summary>
        public List<StraightRebar> Rebars { get; set; } = new List<StraightRebar>();
    }
}

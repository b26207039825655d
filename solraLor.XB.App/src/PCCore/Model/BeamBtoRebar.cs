/*
 * One bottom bar of a beam: its rebar geometry and how each end connects.
 */
using PC.Core.Enumeration;

namespace PC.Core.Model
{
    /// <summary>
    /// 梁底筋
    /// </summary>
    public class BeamBtoRebar
    {
        public RebarModel Rebar { get; set; }

        public RebarConnectType StartConnectType { get; set; }

        public RebarConnectType EndConnectType { get; set; }
    }
}

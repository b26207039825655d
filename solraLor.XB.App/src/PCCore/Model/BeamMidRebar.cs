/*
 * Wraps one rebar model, used as an entry of a beam's middle rebar list.
 */
namespace PC.Core.Model
{
    /// <summary>
    /// 梁中部钢筋
    /// </summary>
    public class BeamMidRebar
    {
        public RebarModel Rebar { get; set; }
    }
}

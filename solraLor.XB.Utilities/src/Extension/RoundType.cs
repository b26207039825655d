/*
 * Six rounding options, numbered zero to five in declared order.
 */
namespace solraLor.XB.Utilities.Extension
{
    public enum RoundType
    {
        RoundedUp,
        RoundedDown,
        RoundedUpAdd,
        RoundeDOwnAdd,
        Rounding,
        RoundingAdd
    }
}

/*
 * Hook positions; None is explicitly 0, and the four corners follow as 1 to 4.
 */
namespace solraLor.XB.App.PCB
{
    /// <summary>
    /// 加强筋弯钩的位置
    /// </summary>
    public enum HookLocation
    {
        None = 0,
        UpLeft,
        UpRight,
        BottomLeft,
        BottomRight
    }
}

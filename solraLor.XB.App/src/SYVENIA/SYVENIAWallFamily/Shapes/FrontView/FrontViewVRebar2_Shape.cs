/*
 * Draws the straight rebars named "2#竖向钢筋" by passing that name to the inherited Rebars builder.
 */
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 正视图：2#竖向钢筋
    /// </summary>
    public class FrontViewVRebar2_Shape : FrontViewWallShape
    {
        protected override Geometry DefiningGeometry => Rebars("2#竖向钢筋");
    }
}

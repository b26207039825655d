/*
 * Draws the straight rebars named "1#水平钢筋" by passing that name to the inherited Rebars builder.
 */
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 正视图：1#水平钢筋
    /// </summary>
    public class FrontViewHRebarShape : FrontViewWallShape
    {
        protected override Geometry DefiningGeometry => Rebars("1#水平钢筋");
    }
}

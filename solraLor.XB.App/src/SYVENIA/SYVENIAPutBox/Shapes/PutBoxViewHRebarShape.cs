/*
 * Draws only the straight rebars named "1#水平钢筋", through the shared Rebars line builder.
 */
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.Shapes
{
    /// <summary>
    /// 内视图：水平钢筋
    /// </summary>
    public class PutBoxViewHRebarShape : PutBoxViewWallShape
    {
        protected override Geometry DefiningGeometry => Rebars("1#水平钢筋");
    }
}

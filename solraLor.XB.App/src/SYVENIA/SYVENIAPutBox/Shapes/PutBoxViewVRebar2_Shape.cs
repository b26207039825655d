/*
 * Draws only the straight rebars named "2#竖向钢筋", through the shared Rebars line builder.
 */
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.Shapes
{
    /// <summary>
    /// 内视图：2#竖向钢筋
    /// </summary>
    public class PutBoxViewVRebar2_Shape : PutBoxViewWallShape
    {
        protected override Geometry DefiningGeometry => Rebars("2#竖向钢筋");
    }
}

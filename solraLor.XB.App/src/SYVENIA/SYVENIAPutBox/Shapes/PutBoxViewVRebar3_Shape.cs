/*
 * Draws only the straight rebars named "3#竖向钢筋", through the shared Rebars line builder.
 */
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.Shapes
{
    /// <summary>
    /// 内视图：3#竖向钢筋
    /// </summary>
    public class PutBoxViewVRebar3_Shape : PutBoxViewWallShape
    {
        protected override Geometry DefiningGeometry => Rebars("3#竖向钢筋");
    }
}

using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.TopView
{
    /// <summary>
    /// 俯视图：3#竖向钢筋
    /// </summary>
    public class TopViewVRebar3_Shape : TopViewWallShape
    {
        /// <summary>
        /// The match is by exact name. Bars lacking a Center or Normal are skipped.
        /// </summary>
        protected override Geometry DefiningGeometry => Rebars("3#竖向钢筋");
    }
}

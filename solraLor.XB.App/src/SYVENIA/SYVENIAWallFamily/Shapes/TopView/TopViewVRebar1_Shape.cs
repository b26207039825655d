using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.TopView
{
    /// <summary>
    /// 俯视图：1#竖向钢筋
    /// </summary>
    public class TopViewVRebar1_Shape : TopViewWallShape
    {
        /// <summary>
        /// The match is by exact name. Bars lacking a Center or Normal are skipped.
        /// </summary>
        protected override Geometry DefiningGeometry => Rebars("1#竖向钢筋");
    }
}

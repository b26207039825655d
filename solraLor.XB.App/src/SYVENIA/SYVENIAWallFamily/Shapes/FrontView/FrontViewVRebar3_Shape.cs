using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 正视图：3#竖向钢筋
    /// </summary>
    public class FrontViewVRebar3_Shape : FrontViewWallShape
    {
        /// <summary>
        /// The match is by exact name. Bars lacking a Center or Normal are skipped.
        /// </summary>
        protected override Geometry DefiningGeometry => Rebars("3#竖向钢筋");
    }
}

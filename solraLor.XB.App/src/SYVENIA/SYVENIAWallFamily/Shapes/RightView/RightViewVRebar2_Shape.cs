using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.RightView
{
    /// <summary>
    /// 右视图：2#竖向钢筋
    /// </summary>
    public class RightViewVRebar2_Shape : RightViewWallShape
    {
        /// <summary>
        /// The match is by exact name. Bars lacking a Center or Normal are skipped.
        /// </summary>
        protected override Geometry DefiningGeometry => Rebars("2#竖向钢筋");
    }
}

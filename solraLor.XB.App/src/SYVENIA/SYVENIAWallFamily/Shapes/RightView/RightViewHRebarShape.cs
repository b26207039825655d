using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.RightView
{
    /// <summary>
    /// 右视图：1#水平钢筋
    /// </summary>
    public class RightViewHRebarShape : RightViewWallShape
    {
        /// <summary>
        /// Only bars named exactly "1#水平钢筋" are drawn here.
        /// </summary>
        protected override Geometry DefiningGeometry => Rebars("1#水平钢筋");
    }
}

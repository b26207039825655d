using System.Windows;
using System.Windows.Media;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 正视图（X沿墙长，Y为高度，mm）：墙体轮廓。本视图其余图形继承本类，读同一SyveniaWall，X整体右移水平钢筋较长的伸出长度
    /// </summary>
    public class FrontViewWallShape : SYVENIAWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            // The outline is shifted by XOffset, the same shift ToView applies, so the bars and
            // the outline line up.
            return new RectangleGeometry(new Rect(new Point(XOffset, SyveniaWall.BottomOffset), new Size(SyveniaWall.Length, SyveniaWall.Height)));
        }

        protected override Point ToView(XYZ xyz)
        {
            // This converts feet to mm. For example, X = 1 ft maps to 304.8 + XOffset.
            return new Point(xyz.X * 304.8 + XOffset, xyz.Z * 304.8);
        }
    }
}

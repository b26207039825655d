using System.Windows;
using System.Windows.Media;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.TopView
{
    /// <summary>
    /// 俯视图（X沿墙长，Y沿墙厚，mm）：墙体轮廓。本视图其余图形继承本类，读同一SyveniaWall，X整体右移水平钢筋较长的伸出长度
    /// </summary>
    public class TopViewWallShape : SYVENIAWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            // The rectangle starts at (XOffset, 0), with the length along X and the thickness
            // along Y.
            return new RectangleGeometry(new Rect(new Point(XOffset, 0), new Size(SyveniaWall.Length, SyveniaWall.Width)));
        }

        protected override Point ToView(XYZ xyz)
        {
            // This uses the same XOffset as the front view, so the two views align along X.
            return new Point(xyz.X * 304.8 + XOffset, xyz.Y * 304.8);
        }
    }
}

using System.Windows;
using System.Windows.Media;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.RightView
{
    /// <summary>
    /// 右视图（X沿墙厚，Y为高度，mm）：墙体轮廓。本视图其余图形继承本类，读同一SyveniaWall
    /// </summary>
    public class RightViewWallShape : SYVENIAWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            // There is no XOffset in this view. X runs over the thickness, from 0 to Width.
            return new RectangleGeometry(new Rect(new Point(0, SyveniaWall.BottomOffset), new Size(SyveniaWall.Width, SyveniaWall.Height)));
        }

        protected override Point ToView(XYZ xyz)
        {
            // This takes model Y (thickness) and Z (height) and converts feet to mm.
            return new Point(xyz.Y * 304.8, xyz.Z * 304.8);
        }
    }
}

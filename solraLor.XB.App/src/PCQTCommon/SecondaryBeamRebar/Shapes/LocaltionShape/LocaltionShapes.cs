/*
 * Draws the location view of the selected opening in its own frame, with the origin at the
 * opening's bottom-left corner, plus the main bars placed in it. Both layers are empty when no
 * opening is selected.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.Shapes.LocaltionShape
{
    /// <summary>
    /// 定位：所选次梁洞口（原点为洞口左下角）
    /// </summary>
    public class LvSBeamShape : SecondaryBeamRebarShape
    {
        protected override Geometry Drawing()
        {
            var sBeam = SBeam;
            return sBeam == null ? Geometry.Empty : new RectangleGeometry(new Rect(0, 0, sBeam.Width, sBeam.Length));
        }
    }

    /// <summary>
    /// 定位：主筋距洞口左边LeftDistance、底边BottomDistance，第二根在右边对称处
    /// </summary>
    public class MainRebarShape : SecondaryBeamRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            var sBeam = SBeam;
            if (sBeam != null)
            {
                gg.Children.Add(Circle(ViewModel.LeftDistance, ViewModel.BottomDistance, Settings.SecondaryBeamMainRebarDiameter));
                if (RebarCount > 1)
                {
                    // The mirrored bar sits at Width - LeftDistance; for example, width 200 and
                    // left 50 give x 150. This is the rule MainViewSRebarShape uses, without the
                    // opening offset.
                    gg.Children.Add(Circle(sBeam.Width - ViewModel.LeftDistance, ViewModel.BottomDistance, Settings.SecondaryBeamMainRebarDiameter));
                }
            }
            return gg;
        }
    }
}

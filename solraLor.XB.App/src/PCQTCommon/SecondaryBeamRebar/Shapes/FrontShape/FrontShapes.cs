/*
 * Draws the side section of the selected secondary beam and its main bar: the top beam, the
 * secondary beam outside the wall face, the bar with an optional bend, and an optional threaded
 * sleeve. FrontShapeBase derives the face position, the direction into the wall and the bar start
 * from Settings and the selected opening. It parses the sleeve data with int.Parse, which throws
 * on any non-integer part. It returns an empty geometry until both Wall and SBeam exist, so
 * subclasses use SBeam freely.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.ViewModels;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.Shapes.FrontShape
{
    /// <summary>
    /// 侧面（mm，X沿墙厚、Y向上）：次梁所在墙面的Y与主筋伸入墙内的方向，取法与放置主筋时相同
    /// </summary>
    public abstract class FrontShapeBase : SecondaryBeamRebarShape
    {
        protected bool IsBack => Settings.SBeamLocaltion == SBeamLocaltionOption.Back;

        /// <summary>
        /// Front uses the opening's Y as the face. Back adds the wall width to reach the other face
        /// and flips Direction to -1, so Direction points into the wall from either face.
        /// </summary>
        protected double FaceY => SBeam.Location.Y.Feet2Mm() + (IsBack ? Wall.Width : 0);

        protected int Direction => IsBack ? -1 : 1;

        /// <summary>
        /// 直螺纹套筒的长度A、外径C和D
        /// </summary>
        protected int[] SleeveDatas => PCQTWallUtils.GetRebarSleeveDatas(Settings.SecondaryBeamMainRebarDiameter).Split(',').Select(int.Parse).ToArray();

        /// <summary>
        /// 主筋起点：有套筒时伸入墙面A-D，无套筒时伸出墙面ExtendLength
        /// </summary>
        protected double RebarStartY => Settings.IsSetRebarSleeve ? FaceY + Direction * (SleeveDatas[0] - SleeveDatas[2]) : FaceY - Direction * Settings.ExtendLength;

        protected double RebarZ => SBeam.Bottom + ViewModel.BottomDistance;

        protected override Geometry DefiningGeometry => Wall == null || SBeam == null ? Geometry.Empty : Drawing();
    }

    /// <summary>
    /// 侧面：墙顶的梁截面
    /// </summary>
    public class FvMBeamShape : FrontShapeBase
    {
        protected override Geometry Drawing() => new RectangleGeometry(new Rect(SBeam.Location.Y.Feet2Mm(), BeamBottom, Wall.BeamWidth, Wall.BeamHeight));
    }

    /// <summary>
    /// 侧面：次梁，自墙面向外画一段（长为次梁高）
    /// </summary>
    public class FvSBeamShape : FrontShapeBase
    {
        protected override Geometry Drawing()
        {
            // Rect built from two points normalises its corners, so Direction only decides which
            // side of the face the beam falls on. Example: a front face at 100 with Length 400
            // spans x from -300 to 100.
            double outer = FaceY - Direction * SBeam.Length;
            return new RectangleGeometry(new Rect(new Point(FaceY, SBeam.Bottom), new Point(outer, SBeam.Bottom + SBeam.Length)));
        }
    }

    /// <summary>
    /// 侧面：次梁主筋，直段自起点伸入墙内，向上或向下弯折时末端加弯折段
    /// </summary>
    public class FvSBeamRebarShape : FrontShapeBase
    {
        protected override Geometry Drawing()
        {
            var settings = Settings;
            // Both branches land the straight end StraightLength inside the face. Without a
            // sleeve: front face 0, ExtendLength 240 and StraightLength 150 give start -240,
            // length 390 and end 150. With a sleeve, the start is A-D inside the face and the
            // length shrinks by the same A-D.
            double length = settings.StraightLength + (settings.IsSetRebarSleeve ? -(SleeveDatas[0] - SleeveDatas[2]) : settings.ExtendLength);
            var end = new Point(RebarStartY + Direction * length, RebarZ);
            var figure = new PathFigure { StartPoint = new Point(RebarStartY, RebarZ) };
            figure.Segments.Add(new LineSegment(end, true));
            if (settings.SBeamMainRebarBend != SBeamMainRebarBendType.None)
            {
                // Up raises the end by BendLength in Z, and any other non-None value lowers it.
                int bend = settings.SBeamMainRebarBend == SBeamMainRebarBendType.Up ? 1 : -1;
                figure.Segments.Add(new LineSegment(new Point(end.X, end.Y + bend * settings.BendLength), true));
            }
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }
    }

    /// <summary>
    /// 侧面：直螺纹套筒，自主筋起点向墙面方向长A、外径C
    /// </summary>
    public class FvSBeamRebarSleeveShape : FrontShapeBase
    {
        protected override Geometry Drawing()
        {
            if (!Settings.IsSetRebarSleeve)
            {
                return Geometry.Empty;
            }
            var datas = SleeveDatas;
            // The sleeve runs from the bar start back toward the face by A, ending at FaceY -
            // Direction*D, which is D outside the face. It is C tall, centred on the bar.
            return new RectangleGeometry(new Rect(new Point(RebarStartY, RebarZ - datas[1] / 2.0), new Point(RebarStartY - Direction * datas[0], RebarZ + datas[1] / 2.0)));
        }
    }
}

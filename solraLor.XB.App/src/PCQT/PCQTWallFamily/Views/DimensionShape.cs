/*
 * Draws a dimension mark as a Shape: a main line of Length units running along +x from StartPoint,
 * with a short tick across each end. All inputs are dependency properties registered with
 * AffectsMeasure and AffectsRender. Any change therefore rebuilds the geometry and updates
 * DesiredSize, the value AutoFitCanvas reads to compute its scale. Inside AutoFitCanvas, its
 * StrokeThickness is overwritten on each arrange pass.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Views
{
    /// <summary>
    /// 自定义Shape类，用来绘制尺寸标注
    /// </summary>
    public class DimensionShape : Shape
    {
        /// <summary>
        /// 辅助标注线
        /// </summary>
        public static readonly DependencyProperty AuxiliaryLengthProperty =
             DependencyProperty.Register("AuxiliaryLength",
                                         typeof(double),
                                         typeof(DimensionShape),
                                         new FrameworkPropertyMetadata(0.0,
                                         FrameworkPropertyMetadataOptions.AffectsMeasure |
                                         FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// 起点
        /// </summary>
        public static readonly DependencyProperty StartPointProperty =
            DependencyProperty.Register("StartPoint",
                                        typeof(Point),
                                        typeof(DimensionShape),
                                        new FrameworkPropertyMetadata(new Point(),
                                        FrameworkPropertyMetadataOptions.AffectsMeasure |
                                        FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// 长度
        /// </summary>
        public static readonly DependencyProperty LengthProperty =
          DependencyProperty.Register("Length",
                                      typeof(double),
                                      typeof(DimensionShape),
                                      new FrameworkPropertyMetadata(0.00,
                                      FrameworkPropertyMetadataOptions.AffectsMeasure |
                                      FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// 垂直于标注线的长度
        /// </summary>
        public static readonly DependencyProperty ScalingFactorProperty =
       DependencyProperty.Register("ScalingFactor",
                                   typeof(double),
                                   typeof(DimensionShape),
                                   new FrameworkPropertyMetadata(0.0,
                                   FrameworkPropertyMetadataOptions.AffectsMeasure |
                                   FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// 方向向量
        /// </summary>
        public static readonly DependencyProperty VectorProperty =
            DependencyProperty.Register("Vector",
                                        typeof(Vector),
                                        typeof(DimensionShape),
                                        new FrameworkPropertyMetadata(new Vector(),
                                        FrameworkPropertyMetadataOptions.AffectsMeasure |
                                        FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// CLR wrapper over AuxiliaryLengthProperty. XAML and bindings call SetValue on the
        /// dependency property directly, so logic added to these accessors would be bypassed. The
        /// default is 0.
        /// </summary>
        public double AuxiliaryLength
        {
            get { return (double)GetValue(AuxiliaryLengthProperty); }
            set { SetValue(AuxiliaryLengthProperty, value); }
        }

        /// <summary>
        /// Origin of the main line and centre of the left tick; the default is (0, 0).
        /// </summary>
        public Point StartPoint
        {
            get { return (Point)(GetValue(StartPointProperty)); }
            set { SetValue(StartPointProperty, value); }
        }

        /// <summary>
        /// Length along +x. A value of 0 collapses the main line to a point and puts both ticks on
        /// StartPoint; a negative value draws leftward.
        /// </summary>
        public double Length
        {
            get { return (double)(GetValue(LengthProperty)); }
            set { SetValue(LengthProperty, value); }
        }

        /// <summary>
        /// 垂直于标注线的倒角长度
        /// </summary>
        public double ScalingFactor
        {
            // Each tick reaches ScalingFactor / 100 to either side of the line, so its full length
            // is ScalingFactor / 50; for example, 500 gives ticks 10 units long.
            get { return (double)(GetValue(ScalingFactorProperty)); }
            set { SetValue(ScalingFactorProperty, value); }
        }

        /// <summary>
        /// 标注线的方向向量
        /// </summary>
        public Vector Vector
        {
            // Same wrapper pattern; the default is the zero vector.
            get { return (Vector)(GetValue(VectorProperty)); }
            set { SetValue(VectorProperty, value); }
        }

        /// <summary>
        /// 创建尺寸标注
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            // Rebuilt on each read from the current property values, with direction fixed to +x
            // and the normal to +y in local coordinates. Example: StartPoint (10, 20), Length 100
            // and ScalingFactor 500 give a main line (10, 20)-(110, 20), a left tick (10, 25)-(10,
            // 15) and a right tick (110, 25)-(110, 15).
            get
            {
                //方向向量
                var stdvector = new Vector(1, 0);                                   
                //垂直于向量的方向向量      
                var volVector = new Vector(0, 1);                                       

                //主标注线
                var sidelineg1 =
                    new LineGeometry(StartPoint, StartPoint + stdvector * Length);    

                //左倒角线
                var sidelineg2 =
                    new LineGeometry(StartPoint + volVector * ScalingFactor / 100, StartPoint - volVector * ScalingFactor / 100);

                //右倒角线
                var sidelineg3 =
                    new LineGeometry(StartPoint + stdvector * Length + volVector * ScalingFactor / 100, StartPoint + stdvector * Length - volVector * ScalingFactor / 100);

                //将它们并入集合
                var lineCollection = new GeometryCollection();
                // The three lines are open and enclose no area, so only Stroke shows them and Fill
                // has nothing to paint.
                lineCollection.Add(sidelineg1);
                lineCollection.Add(sidelineg2);
                lineCollection.Add(sidelineg3);

                //转化为图组输出
                return new GeometryGroup { Children = lineCollection };
            }
        }
    }
}

using System.Windows;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCB.FloorModeling.Shapes
{
    /// <summary>
    /// Base of the slab modelling views: the slab's sizes, in mm, that every view reads; each
    /// subclass draws its own part from them.
    /// </summary>
    public abstract class ModelingShape : Shape
    {
        public static readonly DependencyProperty SlabLengthProperty =
            DependencyProperty.Register("SlabLength", typeof(int),
            typeof(ModelingShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int SlabLength
        {
            get { return (int)GetValue(SlabLengthProperty); }
            set { SetValue(SlabLengthProperty, value); }
        }

        public static readonly DependencyProperty SlabWidthProperty =
            DependencyProperty.Register("SlabWidth", typeof(int),
            typeof(ModelingShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int SlabWidth
        {
            get { return (int)GetValue(SlabWidthProperty); }
            set { SetValue(SlabWidthProperty, value); }
        }

        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(int),
            typeof(ModelingShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int Thickness
        {
            get { return (int)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        public static readonly DependencyProperty ProtectiveLayerThicknessProperty =
            DependencyProperty.Register("ProtectiveLayerThickness", typeof(int),
            typeof(ModelingShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int ProtectiveLayerThickness
        {
            get { return (int)GetValue(ProtectiveLayerThicknessProperty); }
            set { SetValue(ProtectiveLayerThicknessProperty, value); }
        }

        public static readonly DependencyProperty LeftExtendLengthProperty =
            DependencyProperty.Register("LeftExtendLength", typeof(int),
            typeof(ModelingShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int LeftExtendLength
        {
            get { return (int)GetValue(LeftExtendLengthProperty); }
            set { SetValue(LeftExtendLengthProperty, value); }
        }

        public static readonly DependencyProperty TopExtendLengthProperty =
            DependencyProperty.Register("TopExtendLength", typeof(int),
            typeof(ModelingShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int TopExtendLength
        {
            get { return (int)GetValue(TopExtendLengthProperty); }
            set { SetValue(TopExtendLengthProperty, value); }
        }
    }
}

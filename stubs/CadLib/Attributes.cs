// Small stand-in replacement for CadLib written for XB, not the library: block attributes, a
// tagged text an insert carries (the DXF ATTDEF / ATTRIB), as far as the Drawing code uses them.
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>
    /// The definition of an attribute: its tag, position (block coordinates) and text height.
    /// </summary>
    public class DxfAttributeDefinition : DxfEntity
    {
        public DxfAttributeDefinition(string tagString, Point3D position, double height)
        {
            TagString = tagString;
            Position = position;
            Height = height;
        }

        public string TagString { get; }
        public Point3D Position { get; internal set; }
        public double Height { get; }

        internal override void Transform(Matrix4D m)
        {
            Position = m.Transform(Position);
        }
    }

    /// <summary>
    /// An attribute of an insert: the definition's tag, position and height with its own text.
    /// </summary>
    public class DxfAttribute : DxfEntity
    {
        public DxfAttribute(DxfAttributeDefinition definition, string text)
        {
            TagString = definition.TagString;
            Position = definition.Position;
            Height = definition.Height;
            Text = text;
            Layer = definition.Layer;
        }

        public string TagString { get; }
        public string Text { get; set; }

        /// <summary>
        /// Position in the coordinates of the insert's block.
        /// </summary>
        public Point3D Position { get; internal set; }
        public double Height { get; }

        // An attribute moves with its insert, whose transform places it.
        internal override void Transform(Matrix4D m)
        {
        }
    }
}

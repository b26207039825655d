using solraLor.XB.DB;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.Drawing
{
    /// <summary>
    /// Extension methods that build the top block of a semicircular anti-slide groove: its outline
    /// and the line along its bottom.
    /// </summary>
    public static class ArcAntislideGrooveExtensions
    {
        /// <summary>
        /// The name includes every dimension, so grooves differing in any size get distinct blocks.
        /// </summary>
        public static string GetBlockName(this ArcAntislideGroove groove)
        {
            return $"{groove.Name}-{groove.ExternalWidth}-{groove.ExternalHeight}";
        }

        /// <summary>
        /// 绘制正视图
        /// </summary>
        public static DxfBlock DrawFront(this ArcAntislideGroove groove)
        {
            // Centred on the origin, ExternalWidth across and ExternalHeight long.
            DxfBlock blockDefinition = new DxfBlock(groove.GetBlockName() + "-Front");
            blockDefinition.Entities.Add(DrawEx.GetRentangle(new Point2D(-groove.ExternalWidth * 0.5, -groove.ExternalHeight * 0.5),
                new Point2D(groove.ExternalWidth * 0.5, groove.ExternalHeight * 0.5)));
            blockDefinition.Entities.Add(new DxfLine(new Point2D(0, -groove.ExternalHeight * 0.5), new Point2D(0, groove.ExternalHeight * 0.5)));
            return blockDefinition;
        }
    }
}

/*
 * Groups one CornerModel per slab corner. None is created by default, so each stays null until
 * assigned.
 */
namespace PC.Core.Model
{
    /// <summary>
    /// 板四个角的缺口
    /// </summary>
    public class FloorCornelModel
    {
        public CornerModel LeftDownCorner { get; set; }

        public CornerModel LeftUpCorner { get; set; }

        public CornerModel RightDownCorner { get; set; }

        public CornerModel RightUpCorner { get; set; }
    }
}

namespace PC.Core.Model
{
    /// <summary>
    /// 梁的属性(mm)
    /// </summary>
    public class BeamModel
    {
        /// <summary>
        /// 梁编号
        /// </summary>
        public string Id { get; set; }

        public int BeamWidth { get; set; }

        public int BeamHeigh { get; set; }

        /// <summary>
        /// 梁顶标高
        /// </summary>
        public int TopLevel { get; set; }

        /// <summary>
        /// 叠合面相对梁顶的标高
        /// </summary>
        public int CoincidedBtoLevel { get; set; }

        /// <summary>
        /// 配筋
        /// </summary>
        public BeamRebarModel RebarModel { get; set; } = new BeamRebarModel();
    }
}

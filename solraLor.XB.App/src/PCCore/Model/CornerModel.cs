namespace PC.Core.Model
{
    /// <summary>
    /// 板的一个转角缺口
    /// </summary>
    public class CornerModel
    {
        /// <summary>
        /// 此角是否有缺口
        /// </summary>
        public bool IsHaveCorner { get; set; }

        /// <summary>
        /// 缺口X向长度
        /// </summary>
        public int Xlength { get; set; }

        /// <summary>
        /// 缺口Y向长度
        /// </summary>
        public int Ylength { get; set; }
    }
}

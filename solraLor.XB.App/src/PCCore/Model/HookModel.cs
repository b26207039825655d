namespace PC.Core.Model
{
    /// <summary>
    /// 钢筋端部伸出与弯钩(mm，角度为度)
    /// </summary>
    public class HookModel
    {
        /// <summary>
        /// 弯钩角度，0为不弯
        /// </summary>
        public int Angle { get; set; }

        /// <summary>
        /// 伸出长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 弯起高度
        /// </summary>
        public int Zoff { get; set; }
    }
}

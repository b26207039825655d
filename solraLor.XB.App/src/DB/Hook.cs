namespace solraLor.XB.DB
{
    /// <summary>
    /// 钢筋弯钩
    /// </summary>
    public class Hook
    {
        /// <summary>
        /// 弯钩角度（度），0表示无弯钩，正负号表示弯折方向
        /// </summary>
        public double Angle { get; set; }

        /// <summary>
        /// 弯钩直段长度（mm）
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 弯弧半径（mm）
        /// </summary>
        public int Radius { get; set; }
    }
}

namespace solraLor.XB.DB
{
    /// <summary>
    /// 钢筋类别
    /// </summary>
    public enum RebarType
    {
        /// <summary>普通钢筋</summary>
        Ordinary,
        /// <summary>底筋</summary>
        BottomRebar,
        /// <summary>直筋</summary>
        Straight,
        /// <summary>X向钢筋</summary>
        XDirection,
        /// <summary>竖向分布筋</summary>
        Distribtue_BarsVertical,
        /// <summary>洞口加强筋</summary>
        PSR,
        /// <summary>新增钢筋</summary>
        New,
        /// <summary>其他</summary>
        Other,
        /// <summary>HPB300钢筋</summary>
        HPB300,
        /// <summary>HRB400钢筋</summary>
        HRB400,
        /// <summary>HRB500钢筋</summary>
        HRB500,
        /// <summary>国标钢筋</summary>
        国标,
    }
}

namespace solraLor.XB.DB
{
    /// <summary>
    /// 钢筋等级
    /// </summary>
    public enum RebarType
    {
        HPB300,
        HRB400,
        HRB500,
    }
}

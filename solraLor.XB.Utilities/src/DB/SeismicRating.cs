namespace solraLor.XB.DB
{
    /// <summary>
    /// 抗震等级
    /// </summary>
    public enum SeismicRating
    {
        SeismicGrade1,
        SeismicGrade2,
        SeismicGrade3,
        SeismicGrade4
    }
}

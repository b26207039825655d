/*
 * Concrete strength grades in ascending order, first member numbered zero.
 */
namespace solraLor.XB.DB
{
    /// <summary>
    /// 混凝土强度等级
    /// </summary>
    public enum ConcreteGrade
    {
        C20_MPa,
        C25,
        C30,
        C35,
        C40,
        C45,
        C50,
        C60,
    }
}

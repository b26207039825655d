namespace PC.Core.Model
{
    /// <summary>
    /// 板角缺口
    /// </summary>
    public class CutChip
    {
    }
}

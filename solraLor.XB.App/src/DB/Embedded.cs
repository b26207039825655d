namespace solraLor.XB.DB
{
    /// <summary>
    /// 预埋件/孔洞/槽（族内实例）
    /// </summary>
    public class Embedded
    {
        /// <summary>
        /// 族实例的ElementId
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}

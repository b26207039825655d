namespace PC.Core.Model
{
    /// <summary>
    /// 板的属性(mm)
    /// </summary>
    public class FloorModel
    {
        /// <summary>
        /// 板编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 是否预制板(否则为现浇楼板)
        /// </summary>
        public bool IsPC { get; set; }

        /// <summary>
        /// 受力方向是否为X向
        /// </summary>
        public bool IsXOfForceDirection { get; set; }

        /// <summary>
        /// 楼板总厚
        /// </summary>
        public int FloorThick { get; set; }

        /// <summary>
        /// 预制层厚
        /// </summary>
        public int PcThick { get; set; }

        /// <summary>
        /// 板顶标高
        /// </summary>
        public int TopLevel { get; set; }

        public int RebarDiatemerInX { get; set; }

        public int RebarDiatemerInY { get; set; }

        public int RebarSpacingInX { get; set; }

        public int RebarSpacingInY { get; set; }

        /// <summary>
        /// 第一根X向钢筋距板边
        /// </summary>
        public int xToEdge { get; set; }

        /// <summary>
        /// 第一根Y向钢筋距板边
        /// </summary>
        public int yToEdge { get; set; }

        public HookModel LeftHook { get; set; } = new HookModel();

        public HookModel RightHook { get; set; } = new HookModel();

        public HookModel UpHook { get; set; } = new HookModel();

        public HookModel DownHook { get; set; } = new HookModel();
    }
}

/*
 * Reinforcement settings for a beam: the beam and middle-bar types, the cover, the bar diameters
 * and the bottom bars' end hooks. Both hooks start as new HookModel instances, so they are not
 * null until they are replaced.
 */
using PC.Core.Enumeration;

namespace PC.Core.Model
{
    /// <summary>
    /// 梁的配筋设置(mm)
    /// </summary>
    public class BeamRebarModel
    {
        public BeamType CurrentBeamType { get; set; }

        public BeamMiddleRebarType CurrentMiddleRebarType { get; set; }

        /// <summary>
        /// 保护层厚度
        /// </summary>
        public int ProtectLayerThick { get; set; }

        public int HoopRebarDiameter { get; set; }

        public int MiddleRebarDiameter { get; set; }

        /// <summary>
        /// 底筋起点弯钩
        /// </summary>
        public HookModel StartHook { get; set; } = new HookModel();

        /// <summary>
        /// 底筋终点弯钩
        /// </summary>
        public HookModel EndHook { get; set; } = new HookModel();
    }
}

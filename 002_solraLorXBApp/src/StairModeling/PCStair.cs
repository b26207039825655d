using Autodesk.Revit.DB;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// 预制楼梯数据
    /// </summary>
    public class PCStair
    {
        /// <summary>
        /// 楼梯底面线方向
        /// </summary>
        public XYZ BottomFaceLineDirection { get; set; }
    }
}

using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm;

namespace solraLor.XB.App.PCB.FloorSpliting.ViewModel
{
    /// <summary>
    /// 楼板拆分窗口的ViewModel
    /// </summary>
    public class PCSlabSplitViewModel : ViewModelBase
    {
        /// <summary>拆分设置，属性表格编辑</summary>
        public SplitViewModel Settings { get; set; } = new SplitViewModel();

        /// <summary>楼板轮廓点（族坐标，单位mm）</summary>
        public List<Point> PointList { get; } = new List<Point>();

        /// <summary>楼板X方向长度，单位mm</summary>
        public int FloorLength { get; set; }

        /// <summary>楼板Y方向长度，单位mm</summary>
        public int FloorWidth { get; set; }
    }
}

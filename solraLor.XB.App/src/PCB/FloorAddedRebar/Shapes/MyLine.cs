using System.Windows;

namespace solraLor.XB.App.PCB.FloorAddedRebar.Shapes
{
    /// <summary>
    /// 画布上的一根线（mm，含伸出筋的偏移）
    /// </summary>
    public class MyLine
    {
        /// <summary>
        /// Points are stored as given. Start and End are not reordered.
        /// </summary>
        public MyLine(Point start, Point end)
        {
            Start = start;
            End = end;
        }

        public Point Start { get; set; }

        public Point End { get; set; }
    }
}

namespace solraLor.XB.DB
{
    /// <summary>
    /// 存储用坐标点（不依赖Revit的XYZ，可直接序列化）
    /// </summary>
    public class DbXYZ
    {
        public DbXYZ()
        {
        }

        public DbXYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// X坐标
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y坐标
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Z坐标
        /// </summary>
        public double Z { get; set; }
    }
}

/*
 * Places connection-rebar and window-side stirrup instances in a Revit family document for a PC
 * wall, and records each placed instance as a rebar model on the wall object. Both methods follow
 * one pattern: find a named material and family symbol, or create them by duplicating the first
 * one found; activate the symbol; compute placement points; place face-based instances on the
 * planar face's reference; set their parameters; and append a StraightRebar or HoopRebar to the
 * wall's lists. They read the partial class's _pcqtcViewModel and _pcqtcDataModel. Because they
 * create elements, Revit requires an open transaction on familyDoc.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using Autodesk.Revit.UI;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.Base;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using Path = System.IO.Path;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily
{
    public partial class PCQTCWallCommand : BaseCommand
    {
        /// <summary>
        /// 创建节点钢筋
        /// </summary>
        /// <param name="familyDoc">族文档</param>
        /// <param name="planarFace">族参照平面的面</param>
        /// <param name="rebarFamily">节点钢筋族</param>
        /// <param name="pcqtcWall">PC矩形墙模型</param>
        /// <returns>节点钢筋定位点集合</returns>
        private List<XYZ> CreateConnectionRebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTCWall pcqtcWall)
        {
            // Fixed bar diameter in millimetres, used for the radius parameter and for the hook
            // sizes of the recorded model.
            var diameter = 16;//直径
            var offsetHeigh = 750;//偏移高度
            var leftRebarDistance = Convert.ToInt32(_pcqtcViewModel.LeftDistance);
            var rightRebarDistance = Convert.ToInt32(_pcqtcViewModel.RightDistance);
            var diffValue = 260;//长度修正值
            // The bar starts 490 mm (750 minus 260) below the level height, so it runs 260 mm past
            // it. For example, LevelHeight 3000 gives a bottom at z 2510 and a top at 3260.
            var levelHeigh = pcqtcWall.LevelHeight - (offsetHeigh - diffValue);
            // The first bar sits at x = LeftSideLength + LeftDistance, y = half the wall width
            // (mid-thickness), z = levelHeigh.
            var rebarBottomPoint = XYZ.Zero.Add(XYZ.BasisX * _pcqtcDataModel.LeftSideLength.MmToFeet());
            var rebarTopPointFirst = rebarBottomPoint.Add(XYZ.BasisY * pcqtcWall.Width.MmToFeet() / 2);
            rebarTopPointFirst = rebarTopPointFirst.Add(XYZ.BasisZ * ((levelHeigh).MmToFeet()));
            rebarTopPointFirst = rebarTopPointFirst.Add(XYZ.BasisX * leftRebarDistance.MmToFeet());
            var rebarPointTopSecond = rebarTopPointFirst.Add(XYZ.BasisZ * offsetHeigh.MmToFeet());
            var rebarLineOne = Line.CreateBound(rebarTopPointFirst, rebarPointTopSecond);
            // The second bar is offset along X by Length minus both edge distances. For example,
            // Length 3000 with 300 on each side places it 2400 mm from the first bar.
            var rebarBottomPointEnd = rebarTopPointFirst.Add(XYZ.BasisX * (pcqtcWall.Length - leftRebarDistance - rightRebarDistance).MmToFeet());
            var rebarPointTopSecondEnd = rebarBottomPointEnd.Add(XYZ.BasisZ * offsetHeigh.MmToFeet());
            var rebarLineTwo = Line.CreateBound(rebarBottomPointEnd, rebarPointTopSecondEnd);
            var rebarLines = new List<Line>() { rebarLineOne, rebarLineTwo };

            var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            // The material is looked up by name so that repeated calls reuse one material rather
            // than duplicating again.
            var material = materials.Where(a => a.Name == "ConnectionRebarMaterial").FirstOrDefault();
            if (material == null)
            {
                // First throws if the document holds no materials; the duplicate gets a fixed blue
                // colour for shading, surface and cut patterns.
                material = materials.First().Duplicate("ConnectionRebarMaterial") as Material;
                Autodesk.Revit.DB.Color color = new Autodesk.Revit.DB.Color(102, 127, 204);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            var familySymbols = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var familySymbol = familySymbols.Where(a => a.Name == "填充墙连接钢筋").FirstOrDefault();
            if (familySymbol == null)
            {
                // The same lookup-or-duplicate rule applies to the symbol; First throws if the
                // family has no types.
                familySymbol = familySymbols.First().Duplicate("填充墙连接钢筋") as FamilySymbol;
            }
            // Revit requires a symbol to be active before NewFamilyInstance can place it.
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }
            var pointList = new List<XYZ>();
            foreach (var line in rebarLines)
            {
                var location = line.CenterPoint();
                // The instance is placed at the line's midpoint and oriented along the vertical
                // line direction, hosted on the face reference.
                var familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, location, line.Direction, familySymbol);
                // Integer division gives an 8 mm radius, converted to feet for the Revit
                // parameter.
                familyInstance.LookupParameter("钢筋半径").Set((diameter / 2).MmToFeet());
                // Left and right lengths are each half the line length, so together they span the
                // full 750 mm bar around the midpoint.
                familyInstance.LookupParameter("左侧长度").Set(line.Length / 2);
                familyInstance.LookupParameter("右侧长度").Set(line.Length / 2);
                familyInstance.LookupParameter("左侧弯钩").Set(0);
                familyInstance.LookupParameter("右侧弯钩").Set(0);
                familyInstance.LookupParameter("材质").Set(material.Id);
                // The recorded model gets straight hooks of 5d length (80 mm) and radius d, while
                // the instance's hook parameters are set to 0.
                var startHook = new Hook() { Angle = 0, Length = diameter * 5, Radius = diameter };
                var endHook = new Hook() { Angle = 0, Length = diameter * 5, Radius = diameter };
                var straightRebar = new StraightRebar() { Diameter = diameter, ID = familyInstance.Id.IntegerValue.ToString(), Length = line.Length.FeetToMm(2), Name = "填充墙连接钢筋", RebarType = pcqtcWall.RebarGrade, Center = location, Normal = line.Direction, StartHook = startHook, EndHook = endHook };
                pcqtcWall.StraightRebars.Add(straightRebar);
                pointList.Add(location);
            }
            // Returns the midpoints of the two bars in the order they were placed.
            return pointList;
        }

        /// <summary>
        /// 创建窗边箍筋
        /// </summary>
        /// <param name="familyDoc">族文档</param>
        /// <param name="stirrupRebarFamily">箍筋族</param>
        /// <param name="planarFace">墙的平面</param>
        /// <param name="pcqtcWall">PC墙模型</param>
        /// <param name="origin">左下角定位点</param>
        /// <param name="stirrupDiameter">箍筋直径</param>
        /// <param name="windowDistanceToDide">离边距离</param>
        private void CreateWindowSideStirrupRebars(Document familyDoc, Family stirrupRebarFamily, PlanarFace planarFace, PCQTCWall pcqtcWall, XYZ origin, int stirrupDiameter, int windowDistanceToDide)
        {
            //当窗边固定钢筋距离窗边距离小于等于600时创建箍筋
            if (windowDistanceToDide <= 600 && windowDistanceToDide > 0)
            {
                //创建材质
                var materials = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
                // Stirrups share the horizontal-rebar material, which is created in olive if
                // absent.
                var material = materials.Where(a => a.Name == "HorizontalRebarMaterial").FirstOrDefault();
                if (material == null)
                {
                    material = materials.First().Duplicate("HorizontalRebarMaterial") as Material;
                    Autodesk.Revit.DB.Color color = new Autodesk.Revit.DB.Color(127, 127, 0);
                    material.Color = color;
                    material.SurfacePatternColor = color;
                    material.CutPatternColor = color;
                }
                //计算箍筋所需的长宽高
                var rebarWidth = pcqtcWall.Width - 2 * pcqtcWall.ProtectiveLayerThickness;
                // The stirrup height fits the window-side distance minus cover on both sides. For
                // example, a distance of 400 with a cover of 20 gives 360.
                var rebarHeigh = windowDistanceToDide - 2 * pcqtcWall.ProtectiveLayerThickness;
                var familySymbols = stirrupRebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
                var familySymbol = familySymbols.Where(a => a.Name == "窗边箍筋").FirstOrDefault();
                if (familySymbol == null)
                {
                    familySymbol = familySymbols.First().Duplicate("窗边箍筋") as FamilySymbol;
                }
                if (!familySymbol.IsActive)
                {
                    familySymbol.Activate();
                }
                //获取所有箍筋的中轴点
                var pointList = new List<XYZ>();
                //当窗边宽度大于200则是200间隔创建，反之则是150间隔创建
                var interval = 150;
                // Any distance of 200 or less, which the outer check keeps above 0, uses 150 mm
                // spacing.
                if(windowDistanceToDide > 200)
                {
                    interval = 200;
                }
                // The column of stirrups is centred half a stirrup height in X from the origin.
                var firstPoint = origin.Add(XYZ.BasisX * rebarHeigh.MmToFeet() / 2);
                // With integer values, WindowHeight 1500 plus cover 20 gives 1520 / 200 = 7, so
                // the points sit 200 to 1400 mm above firstPoint. No point is placed at firstPoint
                // itself.
                var rebarCount = (_pcqtcDataModel.WindowHeight + pcqtcWall.ProtectiveLayerThickness) / interval;
                for (int i = 1; i < rebarCount + 1; i++)
                {
                    var point = firstPoint.Add(XYZ.BasisZ * i * interval.MmToFeet());
                    pointList.Add(point);
                }
                // The remainder (120 in that example) adds one more stirrup above the last one, at
                // 1520. If the total is below one interval, pointList is still empty and Last
                // throws.
                var lastCount = (_pcqtcDataModel.WindowHeight + pcqtcWall.ProtectiveLayerThickness) % interval;
                if (lastCount > 0)
                {
                    var lastRebarPoint = pointList.Last().Add(XYZ.BasisZ * lastCount.MmToFeet());
                    pointList.Add(lastRebarPoint);
                }
                //箍筋钢筋长度
                var rebarLength = (rebarWidth + rebarHeigh + stirrupDiameter * 10) * 2;
                foreach (var item in pointList)
                {
                    // Every stirrup is oriented with its normal along Y, the wall thickness
                    // direction.
                    var familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, item,
                        XYZ.BasisY, familySymbol);
                    familyInstance.LookupParameter("箍筋直径").Set(stirrupDiameter.MmToFeet());
                    // The corner-bar diameter is set equal to the stirrup diameter, and the same
                    // value is recorded as HoopCornerDiameter.
                    familyInstance.LookupParameter("角筋直径").Set(stirrupDiameter.MmToFeet());
                    familyInstance.LookupParameter("箍筋宽度").Set(rebarWidth.MmToFeet());
                    familyInstance.LookupParameter("箍筋高度").Set(rebarHeigh.MmToFeet());
                    familyInstance.LookupParameter("材质").Set(material.Id);
                    var hoopRebar = new HoopRebar() { Diameter = stirrupDiameter, ID = familyInstance.Id.IntegerValue.ToString(), Length = rebarLength, Name = "窗边箍筋", RebarType = pcqtcWall.RebarGrade, Center = item, Normal = XYZ.BasisY, HoopRebarWidth = rebarWidth,HoopRebarHeigh = rebarHeigh,HoopCornerDiameter = stirrupDiameter };
                    pcqtcWall.HoopRebars.Add(hoopRebar);
                }
            }
        }
    }
}

/*
 * Builds the bottom longitudinal beam bars and the bottom sleeve holes inside a Revit family
 * document for one PCQTCWall. Both methods read sizes from the wall and from the shared
 * _pcqtcDataModel, place family instances on the given planar face, and record each placement as a
 * StraightRebar or Sleeve appended to the wall's own lists, so repeated calls accumulate entries.
 * Geometry is worked out in millimetres and converted with MmToFeet before it reaches Revit, while
 * most recorded sizes stay in millimetres. Both methods create elements, so the caller needs an
 * open transaction on familyDoc.
 */
using Autodesk.Revit.DB;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.DB.PC;
using solraLor.XB.DB;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily
{
    public partial class PCQTCWallCommand : BaseCommand
    {
        private readonly string strGuid = "720080CB-DA99-40DC-9415-E53F280AA426";

        private readonly int _ruleValue = 20;
        private readonly int _topRuleValue = 10;//顶部钢筋离墙柱端距离

        /// <summary>
        /// 创建梁底部主筋
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="planarFace"></param>
        public void CreateBeamBottomMainRebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTCWall pcqtcWall)
        {
            // Bar diameter in mm is 12 when the window sits more than 200 mm below the beam bottom
            // and 10 otherwise; it drives the height offset, the radius parameter and the hook
            // sizes below.
            var rebarDiameter = 10;
            if (_pcqtcDataModel.WindowDistanceToBeamBottom > 200)
            {
                rebarDiameter = 12;
            }
            // Extra 8 mm clearance on each face. With the narrower of wall and beam width as the
            // section, mainSizeRebarLength is the centre-to-centre spacing of the two bars, e.g.
            // width 200, cover 15 and diameter 10 give 200 - 30 - 16 - 10 = 144, so the bars sit
            // 72 mm either side of the centre line.
            var ruleValue = 8;
            //钢筋长度
            var rebarLenth = 150;

            //柱保护层厚度+个柱上钢筋直径
            var mainSizeRebarLength = Math.Min(pcqtcWall.Width, pcqtcWall.BeamWidth)- 2 * pcqtcWall.ProtectiveLayerThickness - 2 * ruleValue - rebarDiameter;
            //墙厚和梁宽偏离
            var offsetValue = 0d;
            // OutSide adds Width - BeamWidth and InnerSide subtracts it; any other type keeps 0.
            // With Width 200 and BeamWidth 160, the bar centre Y is (200 + 40) / 2 = 120 mm, (200
            // - 40) / 2 = 80 mm, or 100 mm.
            if (_pcqtcDataModel.BeamLocaltionType == BeamLocaltionTypes.OutSide)
            {
                offsetValue = pcqtcWall.Width - pcqtcWall.BeamWidth;
            }
            else if (_pcqtcDataModel.BeamLocaltionType == BeamLocaltionTypes.InnerSide)
            {
                offsetValue = -(pcqtcWall.Width - pcqtcWall.BeamWidth);
            }
            //计算下部钢筋的起点和终点
            var rebarPointHeight = pcqtcWall.LevelHeight - pcqtcWall.BeamHeight - _pcqtcDataModel.WindowDistanceToBeamBottom + _pcqtcDataModel.BeamOverLevelHeight + pcqtcWall.ProtectiveLayerThickness + ruleValue + rebarDiameter / 2d;
            // The height puts the bar centre cover + 8 mm + half a diameter above LevelHeight -
            // BeamHeight - WindowDistanceToBeamBottom + BeamOverLevelHeight; X starts at
            // WindowDistanceToLeft + LeftSideLength.
            var rebarFirstPoint = XYZ.Zero.Add(XYZ.BasisX * (_pcqtcDataModel.WindowDistanceToLeft + _pcqtcDataModel.LeftSideLength).MmToFeet());
            rebarFirstPoint = rebarFirstPoint.Add(XYZ.BasisZ * rebarPointHeight.MmToFeet());
            rebarFirstPoint = rebarFirstPoint.Add(XYZ.BasisY * ((pcqtcWall.Width + offsetValue).MmToFeet() / 2));
            //钢筋在轴线左侧起点
            var rebarLeftStartPoint = rebarFirstPoint.Add(-XYZ.BasisX * rebarLenth.MmToFeet());
            // Each bar starts 150 mm before that X and runs WindowWidth + 300 mm, so it projects
            // 150 mm past both ends of the WindowWidth span; this bar is offset +Y by half the
            // spacing.
            rebarLeftStartPoint = rebarLeftStartPoint.Add(XYZ.BasisY * (mainSizeRebarLength.MmToFeet()) / 2);
            //钢筋在轴线左侧终点
           var rebarLeftEndPoint = rebarLeftStartPoint.Add(XYZ.BasisX * (_pcqtcDataModel.WindowWidth + 2 * rebarLenth).MmToFeet());
            //钢筋在轴线右侧起点
            var rebarRightStartPoint = rebarFirstPoint.Add(-XYZ.BasisX * rebarLenth.MmToFeet());
            // Mirror of the left bar across the centre line, over the same X range.
            rebarRightStartPoint = rebarRightStartPoint.Add(-XYZ.BasisY * (mainSizeRebarLength.MmToFeet()) / 2);
            //钢筋在轴线右侧终点
            var rebarRightEndPoint =
                rebarRightStartPoint.Add(XYZ.BasisX * (_pcqtcDataModel.WindowWidth + 2 * rebarLenth).MmToFeet());

            var mainLeftRebarLine = Line.CreateBound(rebarLeftStartPoint, rebarLeftEndPoint);
            var mainRightRebarLine = Line.CreateBound(rebarRightStartPoint, rebarRightEndPoint);
            var mainRebarLines = new List<Line>
            {
                mainLeftRebarLine,
                mainRightRebarLine
            };

            // Reuses the material named HorizontalRebarMaterial if it exists. Otherwise it
            // duplicates the first material under that name and gives shading, surface pattern and
            // cut pattern one colour, so later calls find it instead of duplicating again.
            var materialList = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var material = materialList.Where(a => a.Name == "HorizontalRebarMaterial").FirstOrDefault();
            if (material == null)
            {
                material = materialList.First().Duplicate("HorizontalRebarMaterial");
                var color = new Color(0x7f,0x7f,0);
                material.Color = color;
                material.SurfacePatternColor = color;
                material.CutPatternColor = color;
            }
            // Same find-or-duplicate rule for the bar family type, keyed on its type name; a new
            // type copies the first type's values.
            var familyTypes = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            var horizontalBeamRebarFamily = familyTypes.Where(a => a.Name == "梁配筋主筋").FirstOrDefault();
            if (horizontalBeamRebarFamily == null)
            {
                horizontalBeamRebarFamily = familyTypes.First().Duplicate("梁配筋主筋") as FamilySymbol;
            }

            // Revit requires a family symbol to be active before instances of it can be placed.
            if (!horizontalBeamRebarFamily.IsActive) horizontalBeamRebarFamily.Activate();

            foreach (var mainRebarLine in mainRebarLines)
            {
                var centerPoint = mainRebarLine.CenterPoint();
                // The instance sits at the line midpoint, oriented along the line. Both side
                // lengths are half the line length, so the instance spans the whole bar, e.g. a
                // 1500 mm window gives 1800 mm, 900 mm each side.
                var einb1 = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, centerPoint,
                    mainRebarLine.Direction, horizontalBeamRebarFamily);
                // Integer halving of the diameter: 10 gives 5 mm and 12 gives 6 mm.
                einb1.LookupParameter("钢筋半径").Set(((int)(rebarDiameter / 2)).MmToFeet());
                einb1.LookupParameter("左侧长度").Set(mainRebarLine.Length / 2);
                einb1.LookupParameter("右侧长度").Set(mainRebarLine.Length / 2);
                // Hooks on the placed instance are zeroed, while the recorded StraightRebar below
                // still carries hook data.
                einb1.LookupParameter("左侧弯钩").Set(0);
                einb1.LookupParameter("右侧弯钩").Set(0);
                einb1.LookupParameter("材质").Set(material.Id);

                // Both hooks are straight (angle 0), with length five diameters and radius one
                // diameter, e.g. 60 mm and 12 mm for a 12 mm bar.
                var startHook = new Hook()
                {
                    Angle = 0,
                    Length = rebarDiameter * 5,
                    Radius = rebarDiameter
                };

                var endHook = new Hook()
                {
                    Angle = 0,
                    Length = rebarDiameter * 5,
                    Radius = rebarDiameter
                };

                // Ties the data entry to the placed element by its integer id. Length is converted
                // back to millimetres, while Center and Normal stay in Revit's internal feet.
                var rebar = new StraightRebar()
                {
                    Diameter = rebarDiameter,
                    ID = einb1.Id.IntegerValue.ToString(),
                    Length = (mainRebarLine.Length.FeetToMm(2)),
                    Name = "梁配筋主筋",
                    RebarType = pcqtcWall.RebarGrade,
                    Center = centerPoint,
                    Normal = mainRebarLine.Direction,
                    StartHook = startHook,
                    EndHook = endHook
                };
                pcqtcWall.StraightRebars.Add(rebar);
            }
        }

        /// <summary>
        /// 生成洛稳孔
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="planarFace"></param>
        /// <param name="luoWenFamily"></param>
        /// <param name="locationList"></param>
        public List<FamilyInstance> CreateLuoWenMangKong(Document familyDoc, PlanarFace planarFace, Family luoWenFamily,
            List<XYZ> locationList, PCQTCWall pcqtcWall)
        {
            // Fixed sleeve sizes in mm. i, j and k only feed the derived values: L1 = 40 + 20/2 =
            // 50 and L3 = 260 - 10 - 10/2 = 245.
            var height = 260;
            var outDiameter = 50;
            var rebarDiameter = 10;
            var i = 20;
            var j = 40;
            var k = 10;
            var familyTypes = luoWenFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();
            // Always uses the family's first type. An empty locationList still activates it and
            // returns an empty list.
            var luoWenFamilyType = familyTypes.First();
            if (!luoWenFamilyType.IsActive) luoWenFamilyType.Activate();
            var instanceList = new List<FamilyInstance>();
            //生成洛稳孔
            foreach (XYZ xyz in locationList)
            {
                // Keeps each input point's X and Y but replaces Z with the wall's BottomOffset
                // converted to feet.
                var luowenLocation = new XYZ(xyz.X, xyz.Y, pcqtcWall.BottomOffset.MmToFeet());
                var familyInstance = familyDoc.FamilyCreate.NewFamilyInstance(planarFace, luowenLocation,
                    -planarFace.XVector, luoWenFamilyType);
                // 距面 receives the location's Y value in Revit internal units as is.
                familyInstance.LookupParameter("距面").Set(luowenLocation.Y);
                // Inner diameter, outer diameter and D2 are all the same 50 mm; Location is a
                // fresh copy of the placement point, in feet.
                var sleeve = new Sleeve()
                {
                    ID = familyInstance.Id.IntegerValue.ToString(),
                    Name = familyInstance.Name,
                    Location = new XYZ(luowenLocation.X, luowenLocation.Y, luowenLocation.Z),
                    HostfaceNormal = planarFace.FaceNormal,
                    L1 = j + i / 2,
                    OuterDiameter = outDiameter,
                    InnerDiameter = outDiameter,
                    L3 = height - k - rebarDiameter / 2,
                    Height = height,
                    D2 = outDiameter
                };
                pcqtcWall.Sleeves.Add(sleeve);
                instanceList.Add(familyInstance);
            }
            // Instances come back in locationList order, matching the order in which the sleeves
            // were appended to the wall.
            return instanceList;
        }

    }
}

/*
 * Places U-shaped bars for a precast infill wall into a family document, one set near the left end
 * and a mirrored set near the right end. Both methods first get or create a shared
 * "URebarMaterial" material and a named symbol of the supplied rebar family, then walk the shared
 * _vertical_U_Rebar_Positions list from its second entry. For each position they place a
 * face-based instance, size it through named family parameters, and record a matching URear in the
 * wall's URears list. The left method removes the list's last entry before looping, so which
 * positions the right method sees depends on the order the two are called in.
 */
#region Namespaces

using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using solraLor.XB.App.Base;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.DB.PC;

using ClipperLib;
using solraLor.XB.DB;
using solraLor.XB.DB.Rebar;
using solraLor.XB.License;

#endregion

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily
{
    public partial class PCQTCWallCommand : BaseCommand
    {
        #region URebar
        /// <summary>
        /// Builds the left-end U bars. It throws if _vertical_U_Rebar_Positions is empty, because
        /// RemoveAt(-1) and First() both fail. pcqtcWall is cast to PCQTWall for Width, RebarGrade
        /// and URears, so at runtime it must be that type.
        /// </summary>
        private void CreateVertical_Left_URebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTCWall pcqtcWall)
        {
            var rebarDiameter = _pcqtcDataModel.WindowDistributionRebarDiameter;
            var bendingRadiu = 16;
            var allMaterials1 = new FilteredElementCollector(familyDoc)
               .OfClass(typeof(Material))
               .Cast<Material>()
               .ToList();

            // The material is found by name, so repeated runs reuse one material. It is created
            // only when missing, by duplicating whatever material comes first and recolouring its
            // surface and cut patterns.
            var pcqtWallMaterial = allMaterials1.Where(a => a.Name == "URebarMaterial").FirstOrDefault();
            if (pcqtWallMaterial == null)
            {
                pcqtWallMaterial = allMaterials1.First().Duplicate("URebarMaterial");

                var color = new global::Autodesk.Revit.DB.Color(0, 127, 95);
                pcqtWallMaterial.Color = color;
                pcqtWallMaterial.SurfacePatternColor = color;
                pcqtWallMaterial.CutPatternColor = color;
            }
            var allSymbols1 = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();

            // As with the material, the symbol is reused when it exists or else duplicated from
            // the family's first symbol. It is activated before any instance is placed with it.
            var horizontalrebarElementType1 = allSymbols1.Where(a => a.Name == "填充墙U型钢筋").FirstOrDefault();

            if (horizontalrebarElementType1 == null)
            {
                horizontalrebarElementType1 = allSymbols1.First().Duplicate("填充墙U型钢筋") as FamilySymbol;
            }
            if (!horizontalrebarElementType1.IsActive)
            {
                horizontalrebarElementType1.Activate();
            }

            // Drops the last position from the shared list. This lasts beyond the call, so calling
            // this method twice removes two entries, and a later call of the right method sees the
            // shortened list.
            _vertical_U_Rebar_Positions.RemoveAt(_vertical_U_Rebar_Positions.Count - 1);
            double z1 = _vertical_U_Rebar_Positions.First().Z;
            // Starting at 1 skips the first position. With one position left after the removal, no
            // bars are made.
            for (int i = 1; i < _vertical_U_Rebar_Positions.Count; i++)
            {
                var item = _vertical_U_Rebar_Positions[i];

                // t1 is the bar's span across the wall, in feet: the width minus item.Y on each
                // side. Example: width 200 mm and item.Y equal to 25 mm gives a 150 mm span.
                var t1 = ((PCQTWall)pcqtcWall).Width.MmToFeet() - 2 * item.Y;//钢筋的长度
                // Moves to the middle of the span, drops by one diameter, and steps along X by
                // _ruleValue minus two diameters.
                var point1 = item.Add(XYZ.BasisY * t1 / 2);
                point1 = point1.Add(-XYZ.BasisZ * rebarDiameter.MmToFeet());
                point1 = point1.Add(XYZ.BasisX * (_ruleValue - 2 * rebarDiameter).MmToFeet());

                FamilyInstance itemRebar = null;
                if (i == _vertical_U_Rebar_Positions.Count - 1)
                {
                    itemRebar = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, point1, XYZ.BasisY, horizontalrebarElementType1);
                }
                else
                {
                    itemRebar = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, point1, XYZ.BasisY, horizontalrebarElementType1);
                }

                // Each leg is half the span plus half a diameter. In the example with d = 8, (150
                // + 8) / 2 = 79 mm per side, so the recorded BottomLength is 158 mm.
                var length1 = (t1 + rebarDiameter.MmToFeet()) / 2;
                if (itemRebar != null)
                {
                    // Parameters are looked up by name, and LookupParameter returns null for a
                    // missing name, so the family must define every one of them or Set throws.
                    // Heights are 15 diameters (120 mm for d = 8), and the bend radius is a fixed
                    // 16 mm.
                    itemRebar.LookupParameter("左侧弯钩").Set(0);
                    itemRebar.LookupParameter("右侧弯钩").Set(0);
                    itemRebar.LookupParameter("右侧高度").Set(15 * rebarDiameter.MmToFeet()); //15d
                    itemRebar.LookupParameter("左侧高度").Set(15 * rebarDiameter.MmToFeet());
                    itemRebar.LookupParameter("右侧长度").Set(length1);
                    itemRebar.LookupParameter("左侧长度").Set(length1);
                    itemRebar.LookupParameter("右侧弯曲半径").Set(bendingRadiu.MmToFeet());
                    itemRebar.LookupParameter("左侧弯曲半径").Set(bendingRadiu.MmToFeet());
                    itemRebar.LookupParameter("钢筋直径").Set(0);
                    itemRebar.LookupParameter("钢筋直径").Set(rebarDiameter.MmToFeet());
                    itemRebar.LookupParameter("材质").Set(pcqtWallMaterial.Id);

                    var startHook = new Hook() { Angle = 0, Length = rebarDiameter * 5, Radius = 16 };
                    var endHook = new Hook() { Angle = 0, Length = rebarDiameter * 5, Radius = 16 };
                    // The URear record keeps lengths in millimetres, with the feet-based leg
                    // length converted back. The normal +X marks bars that open toward the left
                    // end.
                    var urear = new URear()
                    {
                        ID = itemRebar.Id.IntegerValue.ToString(),
                        Diameter = rebarDiameter,
                        RebarType = ((PCQTWall)pcqtcWall).RebarGrade,
                        Name = "填充墙U型钢筋",
                        StartHook = startHook,
                        EndHook = endHook,
                        BottomLength = 2 * length1.FeetToMm(2),
                        LeftLength = 15 * rebarDiameter,
                        RightLength = 15 * rebarDiameter,
                        Location = point1,
                        Normal = XYZ.BasisX
                    };

                    ((PCQTWall)pcqtcWall).URears.Add(urear);
                }
            }
        }

        /// <summary>
        /// Builds the right-end U bars as a mirror of the left ones. It removes nothing from the
        /// shared list, so it uses every entry except the first of whatever the list holds when
        /// called.
        /// </summary>
        private void CreateVertical_Right_URebars(Document familyDoc, PlanarFace planarFace, Family rebarFamily, PCQTCWall pcqtcWall)
        {
            var rebarDiameter = _pcqtcDataModel.WindowDistributionRebarDiameter;
            var bendingRadiu = 16;
            var allMaterials1 = new FilteredElementCollector(familyDoc)
                             .OfClass(typeof(Material))
                             .Cast<Material>()
                             .ToList();

            var pcqtWallMaterial = allMaterials1.Where(a => a.Name == "URebarMaterial").FirstOrDefault();
            if (pcqtWallMaterial == null)
            {
                pcqtWallMaterial = allMaterials1.First().Duplicate("URebarMaterial");

                var color = new global::Autodesk.Revit.DB.Color(0, 127, 95);
                pcqtWallMaterial.Color = color;
                pcqtWallMaterial.SurfacePatternColor = color;
                pcqtWallMaterial.CutPatternColor = color;
            }

            var allSymbols1 = rebarFamily.GetFamilySymbolIds().Select(a => familyDoc.GetElement(a)).Cast<FamilySymbol>().ToList();

            var horizontalrebarElementType1 = allSymbols1.Where(a => a.Name == "填充墙U型钢筋").FirstOrDefault();

            if (horizontalrebarElementType1 == null)
            {
                horizontalrebarElementType1 = allSymbols1.First().Duplicate("填充墙U型钢筋") as FamilySymbol;
            }
            if (!horizontalrebarElementType1.IsActive)
            {
                horizontalrebarElementType1.Activate();
            }

            // An empty list throws here at First().
            double z1 = _vertical_U_Rebar_Positions.First().Z;
            for (int i = 1; i < _vertical_U_Rebar_Positions.Count; i++)
            {
                var item = _vertical_U_Rebar_Positions[i];

                var t1 = ((PCQTWall)pcqtcWall).Width.MmToFeet() - 2 * item.Y;//钢筋的长度
                // l1 mirrors the left offset about the middle of Length, measured from
                // LeftSideLength. Example: Length 3000, item.X at LeftSideLength + 100, _ruleValue
                // 50, d 8 gives l1 = 2766, so the bar lands at 2866 from LeftSideLength. The left
                // bar sits at 100 + 34 = 134, and both are 1366 from the midpoint at 1500.
                var l1 = ((PCQTWall)pcqtcWall).Length.MmToFeet() - 2 * (item.X - _pcqtcDataModel.LeftSideLength.MmToFeet()) - _ruleValue.MmToFeet() + 2 * rebarDiameter.MmToFeet(); ;//钢筋的长度
                var point1 = item.Add(XYZ.BasisY * t1 / 2);
                point1 = point1.Add(-XYZ.BasisZ * rebarDiameter.MmToFeet());
                point1 = point1.Add(XYZ.BasisX * l1);

                FamilyInstance itemRebar = null;
                if (i == _vertical_U_Rebar_Positions.Count - 1)
                {
                    itemRebar = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, point1, XYZ.BasisY, horizontalrebarElementType1);
                }
                else
                {
                    itemRebar = familyDoc.FamilyCreate.NewFamilyInstance(planarFace.Reference, point1, XYZ.BasisY, horizontalrebarElementType1);
                }

                var length1 = (t1 + rebarDiameter.MmToFeet()) / 2;
                if (itemRebar != null)
                {
                    itemRebar.LookupParameter("左侧弯钩").Set(0);
                    itemRebar.LookupParameter("右侧弯钩").Set(0);
                    itemRebar.LookupParameter("右侧高度").Set(15 * rebarDiameter.MmToFeet()); //15d
                    itemRebar.LookupParameter("左侧高度").Set(15 * rebarDiameter.MmToFeet());
                    itemRebar.LookupParameter("右侧长度").Set(length1);
                    itemRebar.LookupParameter("左侧长度").Set(length1);
                    itemRebar.LookupParameter("右侧弯曲半径").Set(bendingRadiu.MmToFeet());
                    itemRebar.LookupParameter("左侧弯曲半径").Set(bendingRadiu.MmToFeet());
                    itemRebar.LookupParameter("钢筋直径").Set(0);
                    itemRebar.LookupParameter("钢筋直径").Set(rebarDiameter.MmToFeet());
                    itemRebar.LookupParameter("材质").Set(pcqtWallMaterial.Id);

                    // Reverses the bar so it opens toward the right end. The bend angle is read
                    // before the work plane is flipped and then set to its negative, which keeps
                    // the bend matching the mirrored plane.
                    if (itemRebar.CanFlipWorkPlane)
                    {
                        var parameters = itemRebar.get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE).AsDouble();
                        itemRebar.IsWorkPlaneFlipped = !itemRebar.IsWorkPlaneFlipped;
                        itemRebar.get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE).Set(-parameters);
                    }
                    var startHook = new Hook() { Angle = 0, Length = rebarDiameter * 5, Radius = 16 };
                    var endHook = new Hook() { Angle = 0, Length = rebarDiameter * 5, Radius = 16 };
                    // The normal -X records the opposite facing from the left bars. The other
                    // fields are filled exactly as on the left side.
                    var urear = new URear()
                    {
                        ID = itemRebar.Id.IntegerValue.ToString(),
                        Diameter = rebarDiameter,
                        RebarType = ((PCQTWall)pcqtcWall).RebarGrade,
                        Name = "填充墙U型钢筋",
                        StartHook = startHook,
                        EndHook = endHook,
                        BottomLength = 2 * length1.FeetToMm(2),
                        LeftLength = 15 * rebarDiameter,
                        RightLength = 15 * rebarDiameter,
                        Location = point1,
                        Normal = -XYZ.BasisX
                    };

                    ((PCQTWall)pcqtcWall).URears.Add(urear);
                }
            }
        }
        #endregion
    }


}

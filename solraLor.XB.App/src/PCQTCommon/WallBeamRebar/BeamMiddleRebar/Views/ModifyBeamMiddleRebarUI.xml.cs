/*
 * Three WPF multi-value converters compute the numbers, positions and rotations that the beam
 * middle rebar dialog's drawings bind to. In the first two converters, values[0] is a string key
 * that picks a calculation, values[1] is the PCQTWall, and later entries are read by position.
 * Each key expects its own order of extra inputs, so the MultiBinding order in the markup must
 * match the branch that reads it. The converters hold no state, and each call depends only on its
 * inputs. DoubleConverter returns a single length, PointStrConverter returns a Point for placing a
 * dimension label, and RotateConverter turns a direction vector and an end point into a rotation
 * transform.
 */
#region Namespaces
using System;
using System.Globalization;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using DevExpress.Xpf.Core;
using DevExpress.Mvvm;


using solraLor.XB.DB;
using solraLor.XB.DB.Rebar;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;

using Point = System.Windows.Point;
#endregion
namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamMiddleRebar.Views
{
    /// <summary>
    /// Computes the default left or right distance, in the wall's length units, for the front and
    /// top views from the wall, the sleeve flag, a sleeve height code, a typed distance and a
    /// stay-at-sleeve-height flag.
    /// </summary>
    public class DoubleConverter : IMultiValueConverter
    {
        /// <summary>
        /// The four keys share one input layout: [key, wall, hasRebarSleeve (bool), sleeve height,
        /// distance, isStayRebarSleeveHeight (bool)]. Unknown keys fall through to the final
        /// return.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // 窗口设数据上下文前（墙未到）不计算，由绑定取默认值
            if (values != null && !values.Any(v => v == null || v == DependencyProperty.UnsetValue))
            {
                // The key comes from the binding itself, so a misspelt key in the markup matches
                // no branch and no length is computed.
                string type = values[0].ToString();
                if(type== "frontView_DistanceLeftLength")
                {
                    // values[1] must be a PCQTWall, because the "as" cast gives null for any other
                    // type and the member reads below depend on it.
                    PCQTWall wall = values[1] as PCQTWall;
                    // The flags at values[2] and values[5] are unboxed directly, so they must be
                    // bound to bool sources; any other type throws InvalidCastException.
                    bool hasRebarSleeve =(bool)values[2];
                    int rebarSleeveHeight = 0;
                    // TryParse leaves the out value at 0 when the text is not an integer, so a
                    // blank field counts as zero.
                    int.TryParse(values[3].ToString(), out rebarSleeveHeight);
                    int distanceLeft = 0;
                    int.TryParse(values[4].ToString(), out distanceLeft);
                    bool isStayRebarSleeveHeight = (bool)values[5];
                    // The protective layer thickness is the result whenever a sleeve exists but
                    // the stay flag is false, because neither branch below is taken.
                    double result = wall.ProtectiveLayerThickness;
                    if (!hasRebarSleeve)
                    {
                        // Example: LeftSideLength 600 and a typed distance of 200 give 400. If the
                        // distance is not a number it parses as 0 and the result is the full 600.
                        result = wall.LeftSideLength - distanceLeft;
                    }
                    else if (isStayRebarSleeveHeight && hasRebarSleeve)
                    {
                        // GetRebarSleeveDatas is expected to return at least three comma-separated
                        // integers. int.Parse throws if a field is missing or not numeric.
                        var sleeveDatas = PCQTWallUtils.GetRebarSleeveDatas(rebarSleeveHeight);
                        string[] data = sleeveDatas.Split(',');
                        var RebarSleeveLength = int.Parse(data[0]);
                        var RebarSleeveWidth = int.Parse(data[1]);
                        var RebarSleeveThickness = int.Parse(data[2]);
                        // Only the first and third fields are used. Example: "120,40,8" gives 120
                        // - 8 = 112.
                        result = (RebarSleeveLength - RebarSleeveThickness);
                    }
                    return result;
                }
                // Mirrors the left-side branch, using RightSideLength and the typed right
                // distance.
                if(type== "frontView_DistanceRightLength")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    bool hasRebarSleeve = (bool)values[2];
                    int rebarSleeveHeight = 0;
                    int.TryParse(values[3].ToString(), out rebarSleeveHeight);
                    int distanceRight = 0;
                    int.TryParse(values[4].ToString(), out distanceRight);
                    bool isStayRebarSleeveHeight = (bool)values[5];
                    double result = wall.ProtectiveLayerThickness;
                    if (!hasRebarSleeve)
                    {
                        result = wall.RightSideLength - distanceRight;
                    }
                    else if (isStayRebarSleeveHeight && hasRebarSleeve)
                    {
                        var sleeveDatas = PCQTWallUtils.GetRebarSleeveDatas(rebarSleeveHeight);
                        string[] data = sleeveDatas.Split(',');
                        var RebarSleeveLength = int.Parse(data[0]);
                        var RebarSleeveWidth = int.Parse(data[1]);
                        var RebarSleeveThickness = int.Parse(data[2]);
                        result = (RebarSleeveLength - RebarSleeveThickness);
                    }
                    return result;
                }
                // The top view left distance uses the same formula as the front view left
                // distance, so the two views show the same value for the same inputs.
                if(type== "topView_DistanceLeftLength")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    bool hasRebarSleeve = (bool)values[2];
                    int rebarSleeveHeight = 0;
                    int.TryParse(values[3].ToString(), out rebarSleeveHeight);
                    int distanceLeft = 0;
                    int.TryParse(values[4].ToString(), out distanceLeft);
                    bool isStayRebarSleeveHeight = (bool)values[5];
                    double result = wall.ProtectiveLayerThickness;
                    if (!hasRebarSleeve)
                    {
                        result = wall.LeftSideLength - distanceLeft;
                    }
                    else if (isStayRebarSleeveHeight && hasRebarSleeve)
                    {
                        var sleeveDatas = PCQTWallUtils.GetRebarSleeveDatas(rebarSleeveHeight);
                        string[] data = sleeveDatas.Split(',');
                        var RebarSleeveLength = int.Parse(data[0]);
                        var RebarSleeveWidth = int.Parse(data[1]);
                        var RebarSleeveThickness = int.Parse(data[2]);
                        result = (RebarSleeveLength - RebarSleeveThickness);
                    }
                    return result;
                }
                // Same formula as the front view right distance.
                if(type== "topView_DistanceRightLength")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    bool hasRebarSleeve = (bool)values[2];
                    int rebarSleeveHeight = 0;
                    int.TryParse(values[3].ToString(), out rebarSleeveHeight);
                    int distanceRight = 0;
                    int.TryParse(values[4].ToString(), out distanceRight);
                    bool isStayRebarSleeveHeight = (bool)values[5];
                    double result = wall.ProtectiveLayerThickness;
                    if (!hasRebarSleeve)
                    {
                        result = wall.RightSideLength - distanceRight;
                    }
                    else if (isStayRebarSleeveHeight && hasRebarSleeve)
                    {
                        var sleeveDatas = PCQTWallUtils.GetRebarSleeveDatas(rebarSleeveHeight);
                        string[] data = sleeveDatas.Split(',');
                        var RebarSleeveLength = int.Parse(data[0]);
                        var RebarSleeveWidth = int.Parse(data[1]);
                        var RebarSleeveThickness = int.Parse(data[2]);
                        result = (RebarSleeveLength - RebarSleeveThickness);
                    }
                    return result;
                }
            }

            // Before every bound value is available, or when no key matches, the input array
            // itself is returned instead of a double.
            return values;
        }

        /// <summary>
        /// Returns a one-element array holding null and ignores the edited value, so no length is
        /// written back to the sources.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[1];
        }
    }

    /// <summary>
    /// Maps each label key to a Point that places a dimension annotation in the right, front or top
    /// view. Most Y values are based on the gap between the wall's LevelHeight and TotalHeight.
    /// </summary>
    public class PointStrConverter : IMultiValueConverter
    {
        /// <summary>
        /// Every key reads the wall from values[1]. The sleeve-related keys read extra positional
        /// inputs whose order differs from key to key, as noted at each branch.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // 窗口设数据上下文前（墙未到）不计算，由绑定取默认值
            if (values != null && !values.Any(v => v == null || v == DependencyProperty.UnsetValue))
            {
                // Several keys here share names with DoubleConverter keys but expect a different
                // input layout, so the two bindings for one label are not interchangeable.
                string type = values[0].ToString();
                if (type == "rightView_BeamHeight")
                {
                    // Places the beam height label to the right of the beam in the right view.
                    PCQTWall wall = values[1] as PCQTWall;
                    double minCenterZ = 0;
                    if (wall.Profiles != null && wall.Profiles.Any())
                    {
                        // Uses the smallest Y of each profile's first end point. With no profiles
                        // the offset stays 0.
                        minCenterZ = wall.Profiles.Min(a => a.GetEndPoint(0).Y);
                    }
                    // Vertical gap between the level height and the total height, used as the
                    // label's Y.
                    var btwDis = wall.LevelHeight - wall.TotalHeight;
                    // Example: Width 200, BeamWidth 250 and a minimum profile Y of 0 give X = 50 +
                    // 0 + 250 + 100 = 400.
                    return new Point(Math.Abs(wall.Width - wall.BeamWidth) + minCenterZ.Feet2Mm(2) + wall.BeamWidth + 100, btwDis);
                }
                if (type == "rightView_BeamWidth")
                {
                    // Positions the beam width label from the first stirrup found by name in
                    // either rebar collection.
                    PCQTWall wall = values[1] as PCQTWall;
                    var btwDis = wall.LevelHeight - wall.TotalHeight;
                    // The two name strings must match the rebar Name values exactly, or the lists
                    // stay empty.
                    var lowerSideRebars = wall.URears.Where(a => a.Name == "梁开口箍筋").ToList();
                    var upperSideRebars = wall.HoopRebars.Where(a => a.Name == "梁闭口箍筋").ToList();
                    var top = new Point();
                    if (lowerSideRebars.Any())
                    {
                        var first = lowerSideRebars.First();
                        top = new Point(first.Location.Y.FeetToMm(2)+ Math.Abs(wall.Width - wall.BeamWidth), wall.LevelHeight - wall.TotalHeight + wall.ProtectiveLayerThickness + first.Diameter);
                    }
                    // When both kinds of stirrup exist, the closed stirrup overwrites the open
                    // one, because it is assigned second.
                    if(upperSideRebars.Any())
                    {
                        var first = upperSideRebars.First();
                        top = new Point(first.Center.Y.FeetToMm(2)+ Math.Abs(wall.Width - wall.BeamWidth), wall.LevelHeight - wall.TotalHeight + wall.ProtectiveLayerThickness + first.Diameter);
                    }
                    // Only X of the stirrup point is used, moved left by half the beam width. With
                    // no stirrups, X is -BeamWidth/2, and Y is always half the level gap.
                    return new Point(top.X- wall.BeamWidth /2.0,btwDis/2.0);
                }
                if (type == "rightView_BeamMiddleRebarDisToBottom")
                {
                    // Same placement as rightView_BeamHeight but only 30 beyond the beam, so this
                    // label sits between the beam and the height label.
                    PCQTWall wall = values[1] as PCQTWall;
                    double minCenterZ = 0;
                    if (wall.Profiles != null && wall.Profiles.Any())
                    {
                        minCenterZ = wall.Profiles.Min(a => a.GetEndPoint(0).Y);
                    }
                    var btwDis = wall.LevelHeight - wall.TotalHeight;
                    return new Point(Math.Abs(wall.Width - wall.BeamWidth) + minCenterZ.Feet2Mm(2) + wall.BeamWidth + 30, btwDis);
                }
                if (type == "frontView_BeamHeight")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    // The front view height label adds BeamOverLevelHeight to the level gap.
                    var btwDis = wall.LevelHeight - wall.TotalHeight + wall.BeamOverLevelHeight;
                    // X sits 70 past the wall's right end, which is LeftSideLength plus Length.
                    return new Point(wall.LeftSideLength + wall.Length + 70, btwDis);
                }
                if (type == "frontView_BeamLength")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    var btwDis = wall.LevelHeight - wall.TotalHeight;
                    // The beam length label starts where the wall body starts, halfway down the
                    // level gap.
                    return new Point(wall.LeftSideLength, btwDis / 2.0);
                }
                if (type == "frontView_LeftWallLength")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    var btwDis = wall.LevelHeight - wall.TotalHeight;
                    // The left and right wall labels share the same Y and start at 0 and at the
                    // wall's right end respectively.
                    return new Point(0, btwDis / 2.0);
                }
                if (type == "frontView_RightWallLength")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    var btwDis = wall.LevelHeight - wall.TotalHeight;
                    return new Point(wall.LeftSideLength + wall.Length, btwDis / 2.0);
                }
                if(type== "frontView_LeftLength")
                {
                    // Layout: [key, wall, hasRebarSleeve, sleeve height, distance, sleeve length].
                    // The distance is parsed but does not affect the point.
                    PCQTWall wall = values[1] as PCQTWall;
                    bool hasRebarSleeve = (bool)values[2];
                    int rebarSleeveHeight = 0;
                    int.TryParse(values[3].ToString(), out rebarSleeveHeight);
                    int distanceLeft = 0;
                    int.TryParse(values[4].ToString(), out distanceLeft);
                    int RebarSleeveLength = 0;
                    int.TryParse(values[5].ToString(), out RebarSleeveLength);
                    var btwDis = wall.LevelHeight - wall.TotalHeight;
                    if (hasRebarSleeve)
                    {
                        // Y is the level gap plus the sleeve height, less the protective layer
                        // thickness.
                        return new Point(wall.LeftSideLength, btwDis + rebarSleeveHeight - wall.ProtectiveLayerThickness);
                    }
                    else
                    {
                        // Without a sleeve, the label moves left by the sleeve length. Example:
                        // LeftSideLength 600 and length 150 give X = 450.
                        return new Point(wall.LeftSideLength- RebarSleeveLength, btwDis + rebarSleeveHeight - wall.ProtectiveLayerThickness);
                    }
                }
                if (type == "frontView_RightLength")
                {
                    // Layout: [key, wall, hasRebarSleeve, sleeve height, distance].
                    PCQTWall wall = values[1] as PCQTWall;
                    bool hasRebarSleeve = (bool)values[2];
                    int rebarSleeveHeight = 0;
                    int.TryParse(values[3].ToString(), out rebarSleeveHeight);
                    int distanceLeft = 0;
                    int.TryParse(values[4].ToString(), out distanceLeft);
                    var btwDis = wall.LevelHeight - wall.TotalHeight;
                    var lefThickness = wall.ProtectiveLayerThickness;
                    if (hasRebarSleeve)
                    {
                        // With a sleeve, X is drawn in from the wall end by the protective layer
                        // thickness. Example: 600 + 3000 - 25 = 3575.
                        return new Point(wall.LeftSideLength + wall.Length - lefThickness, btwDis + rebarSleeveHeight - wall.ProtectiveLayerThickness);
                    }
                    else
                    {
                        return new Point(wall.LeftSideLength + wall.Length, btwDis + rebarSleeveHeight - wall.ProtectiveLayerThickness);
                    }
                }
                // Layout here is [key, wall, distance, hasRebarSleeve], which differs from
                // DoubleConverter's layout for the same key.
                if (type == "frontView_DistanceLeftLength")
                {
                    int distanceLeft = 0;
                    PCQTWall wall = values[1] as PCQTWall;
                    int.TryParse(values[2].ToString(), out distanceLeft);
                    bool hasRebarSleeve = (bool)values[3];
                    // The level gap here includes BeamOverLevelHeight, like the front view beam
                    // height label.
                    var btwDis = wall.LevelHeight - wall.TotalHeight + wall.BeamOverLevelHeight;
                    if (hasRebarSleeve)
                    {
                        return new Point(wall.LeftSideLength, btwDis + distanceLeft - wall.ProtectiveLayerThickness);
                    }
                    else
                    {
                        // Without a sleeve the label starts at the left edge of the drawing, X =
                        // 0.
                        return new Point(0, btwDis+ distanceLeft - wall.ProtectiveLayerThickness);
                    }
                }
                if(type== "frontView_DistanceRightLength")
                {
                    // Layout: [key, wall, hasRebarSleeve, distance, sleeve length, sleeve height,
                    // isStayRebarSleeveHeight].
                    PCQTWall wall = values[1] as PCQTWall;
                    int distanceRight = 0;
                    int rebarSleeveHeight = 0;
                    int RebarSleeveLength = 0;
                    bool hasRebarSleeve = (bool)values[2];
                    int.TryParse(values[3].ToString(), out distanceRight);
                    int.TryParse(values[4].ToString(), out RebarSleeveLength);
                    int.TryParse(values[5].ToString(), out rebarSleeveHeight);
                    bool isStayRebarSleeveHeight = (bool)values[6];
                    var btwDis = wall.LevelHeight - wall.TotalHeight + wall.BeamOverLevelHeight;
                    double RebarSleeveWidth = 0;
                    if (!hasRebarSleeve)
                    {
                        // Without a sleeve, the value from values[5] is added past the wall's
                        // right end as the horizontal offset.
                        RebarSleeveWidth = rebarSleeveHeight;
                        return new Point(wall.LeftSideLength + wall.Length + RebarSleeveWidth , btwDis + distanceRight - wall.ProtectiveLayerThickness);
                    }
                    if(isStayRebarSleeveHeight && hasRebarSleeve)
                    {
                        // The sleeve data lookup is keyed by values[4] in this branch, whereas
                        // DoubleConverter uses its sleeve height input.
                        var sleeveDatas = PCQTWallUtils.GetRebarSleeveDatas(RebarSleeveLength);
                        string[] data = sleeveDatas.Split(',');
                        var RebarSleeveLengths = int.Parse(data[0]);
                        var RebarSleeveWidths = int.Parse(data[1]);
                        var RebarSleeveThickness = int.Parse(data[2]);
                        // X is moved left from the wall end by the first field minus the third.
                        // Example: "120,40,8" on an end at 3600 gives 3488.
                        return new Point(wall.LeftSideLength + wall.Length - (RebarSleeveLengths - RebarSleeveThickness), btwDis + distanceRight - wall.ProtectiveLayerThickness);
                    }
                    // With a sleeve but without the stay flag, X is inset by the protective layer
                    // thickness only.
                    return new Point(wall.LeftSideLength + wall.Length - wall.ProtectiveLayerThickness, btwDis + distanceRight - wall.ProtectiveLayerThickness);
                }

                if(type== "topView_WallWidth")
                {
                    // Places the wall width label just right of the full run of left side, wall
                    // and right side.
                    PCQTWall wall = values[1] as PCQTWall;
                    double minCenterZ = 0;
                    if (wall.Profiles != null && wall.Profiles.Any())
                    {
                        // Only profiles whose centre lies above the beam bottom (level minus beam
                        // height plus overrun) are considered. If none qualify, the minimum
                        // stays at 0.
                        minCenterZ = wall.Profiles.Where(a => a.CenterPoint().Z.FeetToMm(2) > wall.LevelHeight - wall.BeamHeight + wall.BeamOverLevelHeight).Select(a => a.GetEndPoint(0).Y).DefaultIfEmpty(0).Min().FeetToMm(2);
                    }
                    double result = 0;
                    // Only a negative minimum moves the label down, by its absolute value. Zero or
                    // positive keeps Y at 0.
                    if (minCenterZ < 0)
                    {
                        result = Math.Abs(minCenterZ);
                    }

                    // Example: 600 + 3000 + 600 = 4200, so X = 4230.
                    var leftDis = wall.LeftSideLength + wall.Length + wall.RightSideLength;
                    return new Point(leftDis + 30, result);
                }
                if (type == "topView_BeamWidth")
                {
                    // Centres the beam width label over the wall body.
                    PCQTWall wall = values[1] as PCQTWall;
                    int leftDis = wall.LeftSideLength;
                    double minCenterZ = 0;
                    if (wall.Profiles != null && wall.Profiles.Any())
                    {
                        minCenterZ = wall.Profiles.Where(a => a.CenterPoint().Z.FeetToMm(2) > wall.LevelHeight - wall.BeamHeight + wall.BeamOverLevelHeight).Select(a => a.GetEndPoint(0).Y).DefaultIfEmpty(0).Min().FeetToMm(2);
                    }
                    double result = 0;
                    // Unlike topView_WallWidth, only a positive minimum is used as Y. Zero or
                    // negative gives 0.
                    if (minCenterZ > 0)
                    {
                        result = minCenterZ;
                    }
                    // Example: LeftSideLength 600 and Length 3000 give X = 2100.
                    return new Point(leftDis+ wall.Length/ 2.0, result);
                }
                if (type == "topView_WallLength")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    int leftDis = wall.LeftSideLength;
                    // Length labels sit 50 below the wider of beam and wall. Example: BeamWidth
                    // 250 and Width 200 give Y = 300.
                    return new Point(leftDis, Math.Max(wall.BeamWidth, wall.Width) + 50);
                }
                if (type == "topView_LeftWallLength")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    int leftDis = wall.LeftSideLength;
                    // The left wall label starts at X = 0 on the same row as the other length
                    // labels.
                    return new Point(0, Math.Max(wall.BeamWidth, wall.Width) + 50);
                }
                if (type == "topView_RightWallLength")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    var leftDis = wall.LeftSideLength + wall.Length;
                    // The right wall label starts at the wall's right end on that row.
                    return new Point(leftDis, Math.Max(wall.BeamWidth, wall.Width) + 50);
                }
                if (type == "topView_LeftLength")
                {
                    // Layout matches frontView_LeftLength: [key, wall, hasRebarSleeve, sleeve
                    // height, distance, sleeve length].
                    PCQTWall wall = values[1] as PCQTWall;
                    bool hasRebarSleeve = (bool)values[2];
                    int rebarSleeveHeight = 0;
                    int.TryParse(values[3].ToString(), out rebarSleeveHeight);
                    int distanceLeft = 0;
                    int.TryParse(values[4].ToString(), out distanceLeft);
                    int rebarSleeveLength = 0;
                    int.TryParse(values[5].ToString(), out rebarSleeveLength);
                    if (hasRebarSleeve)
                    {
                        // Top view sleeve labels sit at half the protective layer thickness in Y.
                        return new Point(wall.LeftSideLength, wall.ProtectiveLayerThickness / 2.0);
                    }
                    else
                    {
                        return new Point(wall.LeftSideLength - rebarSleeveLength, wall.ProtectiveLayerThickness / 2.0);
                    }
                }
                if (type == "topView_RightLength")
                {
                    // Same inset rule as frontView_RightLength, applied at half-thickness Y.
                    PCQTWall wall = values[1] as PCQTWall;
                    bool hasRebarSleeve = (bool)values[2];
                    int rebarSleeveHeight = 0;
                    int.TryParse(values[3].ToString(), out rebarSleeveHeight);
                    int distanceLeft = 0;
                    int.TryParse(values[4].ToString(), out distanceLeft);
                    var left = wall.ProtectiveLayerThickness;
                    if (hasRebarSleeve)
                    {
                        return new Point(wall.LeftSideLength + wall.Length - left, left / 2.0);
                    }
                    else
                    {
                        return new Point(wall.LeftSideLength + wall.Length, left / 2.0);
                    }
                }
                // Only the wall and the sleeve flag are read here, but every bound value must
                // still be non-null and set to reach this branch.
                if (type == "topView_DistanceLeftLength")
                {
                    PCQTWall wall = values[1] as PCQTWall;
                    bool hasRebarSleeve = (bool)values[2];
                    if (hasRebarSleeve)
                    {
                        return new Point(wall.LeftSideLength, wall.ProtectiveLayerThickness / 2.0);
                    }
                    else
                    {
                        return new Point(0, wall.ProtectiveLayerThickness / 2.0);
                    }
                }
                if (type == "topView_DistanceRightLength")
                {
                    // Layout: [key, wall, hasRebarSleeve, sleeve height, distance,
                    // isStayRebarSleeveHeight].
                    PCQTWall wall = values[1] as PCQTWall;
                    bool hasRebarSleeve = (bool)values[2];
                    int rebarSleeveHeight = 0;
                    int.TryParse(values[3].ToString(), out rebarSleeveHeight);
                    int distanceRight = 0;
                    int.TryParse(values[4].ToString(), out distanceRight);
                    bool isStayRebarSleeveHeight = (bool)values[5];
                    if(hasRebarSleeve)
                    {
                        // With the stay flag, the inset comes from the sleeve data; otherwise it
                        // is the protective layer thickness.
                        if (isStayRebarSleeveHeight)
                        {
                            var sleeveDatas = PCQTWallUtils.GetRebarSleeveDatas(rebarSleeveHeight);
                            string[] data = sleeveDatas.Split(',');
                            var RebarSleeveLength = int.Parse(data[0]);
                            int RebarSleeveWidth = int.Parse(data[1]);
                            var RebarSleeveThickness = int.Parse(data[2]);
                            return new Point(wall.LeftSideLength + wall.Length - (RebarSleeveLength - RebarSleeveThickness), wall.ProtectiveLayerThickness / 2.0);
                        }
                        return new Point(wall.LeftSideLength + wall.Length - wall.ProtectiveLayerThickness, wall.ProtectiveLayerThickness / 2.0);
                    }
                    // Without a sleeve the typed right distance is added beyond the wall end.
                    // Example: 3600 + 200 = 3800.
                    return new Point(wall.LeftSideLength + wall.Length + distanceRight, wall.ProtectiveLayerThickness / 2.0);
                }
            }

            // As in DoubleConverter, missing inputs or an unknown key return the input array
            // rather than a Point.
            return values;
        }

        /// <summary>
        /// Returns two null entries and ignores the edited value.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2];
        }
    }

    /// <summary>
    /// Builds a rotation that turns content to follow a direction vector, pivoting on a given
    /// point.
    /// </summary>
    public class RotateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null is checked, so values[0] must already be a Vector and values[1] a Point
            // when this runs, or the unboxing throws.
            if (values != null)
            {
                var normal = (Vector)values[0];
                var endPoint = (Point)values[1];
                // Vector.AngleBetween gives the signed angle in degrees from the normal to the X
                // axis. Example: normal (0,1) gives -90 and normal (1,0) gives 0.
                var angle = Vector.AngleBetween(normal, new Vector(1, 0));
                // The pivot is the end point, so that point stays fixed while the rest rotates
                // about it.
                var rotateTransform = new RotateTransform(angle, endPoint.X, endPoint.Y);
                // The rotation is wrapped in a TransformGroup, so the binding target receives a
                // group holding this one rotation.
                var transforms = new TransformGroup();
                transforms.Children.Add(rotateTransform);
                return transforms;
            }
            return values;
        }

        /// <summary>
        /// Returns two null entries. A rotation is never converted back into a vector and point.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2];
        }
    }
}

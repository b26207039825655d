/*
 * Builds the top and bottom rabbet sweeps of a wall family from the settings in
 * _viewModel.Settings and the outer slab's profile curves on a PcWall. Each method returns null
 * when its setting flag is off. Otherwise it picks a sweep path from the slab profiles and builds
 * a four-sided cross-section at the path's first point. It then moves that section into the path's
 * local frame and calls NewSweep in the given family document. The top method lifts the path to
 * the slab top and makes a void sweep, while the bottom method keeps the profiles' own elevation
 * and makes a solid sweep.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCF.ViewModels;
using solraLor.XB.App.PCWall;
using solraLor.XB.App.Utils;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCF
{
    public partial class PCFCommand : BaseCommand
    {
        #region 顶部企口

        /// <summary>
        /// 创建顶部企口
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcWall"></param>
        /// <returns></returns>
        private Sweep CreateTopRabbet(Autodesk.Revit.DB.Document familyDoc, PcWall pcWall)
        {
            // Stays null, and is returned as null, when the top rabbet flag is off.
            Sweep rabbet = null;
            var setting = _viewModel.Settings;
            if (setting.IsSetTopRabbet)
            {
                #region 获取顶部企口路径

                // The top elevation in millimetres is bottom offset plus slab height, e.g. 20 +
                // 2800 = 2820 mm, then converted to feet for Revit.
                var topY = setting.OutSlabBottomOffset + setting.OutSlabHeight;                
                var topZ = topY.MmToFeet();
                // Picks three profile curves by centre point: the highest Y, the lowest X and the
                // highest X. First throws if Profiles is empty, and ties go to the earliest curve
                // because LINQ ordering is stable.
                var edgeLine = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().Y).First();//顶部外侧边缘轮廓
                var sideLine = pcWall.OutSlab.Profiles.OrderBy(a => a.CenterPoint().X).First();//外侧侧立边轮廓
                var leftLine = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().X).First();//左侧立边轮廓

                var curves = new CurveArray();
                // With corner edges on, the path can run along up to three curves, in the order
                // highest-X, highest-Y, lowest-X. Each side curve is added only when the corner
                // type allows it and it is long enough.
                if (setting.IsSetCornerEdge)
                {
                    if (setting.CornerTy != CornerType.Left)
                    {
                        // The highest-X curve must be at least thickness plus bottom offset long,
                        // e.g. 60 + 20 = 80 mm, about 0.262 ft; CornerType.Left leaves it out.
                        if (leftLine.Length.CompareTo((setting.OutSlabThickness + setting.OutSlabBottomOffset).MmToFeet()) >= 0)
                        {
                            curves.Append(leftLine.SetZ(topZ));
                        }
                    }   
                    curves.Append(edgeLine.SetZ(topZ));//左侧边缘轮廓线路径
                    if (setting.CornerTy != CornerType.Right)
                    {
                        // The lowest-X curve only needs to reach the slab thickness;
                        // CornerType.Right leaves it out.
                        if (sideLine.Length.CompareTo((setting.OutSlabThickness ).MmToFeet()) >= 0)
                        {
                            curves.Append(sideLine.SetZ(topZ));
                        }
                    }                       
                }
                else
                {
                    curves.Append(edgeLine.SetZ(topZ));//左侧边缘轮廓线路径
                }
                // The first path curve anchors the section and must be a Line, otherwise the cast
                // gives null and the next line throws.
                var curve = curves[0] as Line;
                var sP = curve.GetEndPoint(0);//左侧企口剖面起始点
                // This is the horizontal perpendicular to the path: a path along +X gives (1,0,0)
                // × (0,0,-1) = (0,1,0).
                var dir = curve.Direction.CrossProduct(-XYZ.BasisZ);
                // The section's top edge spans width plus oblique width from sP, and its bottom
                // edge spans only width at depth below, so one side is slanted. With width 20,
                // oblique 10 and depth 15 mm, p2 is 30 mm along dir, p3 is 20 mm along dir and 15
                // mm down, and p4 is 15 mm straight below sP.
                var p2 = sP.Add(dir * (setting.TopRabbetWidth + setting.TopRabbetObliqueWidth).MmToFeet());
                var p3 = p2.Add(-dir * setting.TopRabbetObliqueWidth.MmToFeet());
                p3 = p3.Add(-XYZ.BasisZ * setting.TopRabbetDepth.MmToFeet());
                var p4 = p3.Add(-dir * setting.TopRabbetWidth.MmToFeet());
                // sP is repeated at the end to close the loop, so the wrap-around pair of the last
                // point with the first always has zero length and is skipped.
                var rabbetPs = new List<XYZ>() { sP, p2, p3, p4, sP };
                var rabbetLs = new List<Line>();
                for (int i = 0; i < rabbetPs.Count; i++)
                {
                    if (i == rabbetPs.Count - 1)
                    {
                        var p1 = rabbetPs[i];
                        var p0 = rabbetPs[0];
                        // Segments under 1 mm (1/304.8 ft) are dropped because Line.CreateBound
                        // rejects points that are too close; a zero depth, for example, puts p4 on
                        // sP and removes that edge.
                        if (p1.DistanceTo(p0) < 1 / 304.8)
                        {
                            continue;
                        }
                        rabbetLs.Add(Line.CreateBound(p1, p0));
                    }
                    else
                    {
                        var p1 = rabbetPs[i];
                        var p0 = rabbetPs[i + 1];
                        if (p1.DistanceTo(p0) < 1 / 304.8)
                        {
                            continue;
                        }
                        rabbetLs.Add(Line.CreateBound(p1, p0));
                    }
                }

                var pathLoopCurves = new CurveArrArray();//sweep路径
                var pathLoop = new CurveArray();
                // The frame has origin sP, Z along the path and Y up, and X = Y × Z, which for a
                // +X path is (0,1,0), the same as dir. Inverting it maps world points into that
                // frame, so the section lies in its local XY plane with dir as X and height as Y.
                var m_transform = Transform.Identity;
                m_transform.Origin = sP;
                m_transform.BasisZ = curve.Direction;
                m_transform.BasisY = XYZ.BasisZ;
                m_transform.BasisX = m_transform.BasisY.CrossProduct(m_transform.BasisZ).Normalize();
                m_transform = m_transform.Inverse;
                foreach (var line in rabbetLs)
                {
                    var lineTransform = line.SetTransform(m_transform);
                    pathLoop.Append(lineTransform);
                }
                pathLoopCurves.Append(pathLoop);

                // NewSweep's first argument false makes the top rabbet a void; the profile is
                // attached to path curve 0 at its start, on a horizontal sketch plane through sP.
                var sweepProfile = familyDoc.Application.Create.NewCurveLoopsProfile(pathLoopCurves);
                var plane = CommonUtils.CreateSketchPlane(familyDoc, XYZ.BasisZ, sP);
                rabbet = familyDoc.FamilyCreate.NewSweep(false, curves, plane, sweepProfile, 0, ProfilePlaneLocation.Start);
                #endregion
            }
            return rabbet;
        }

        #endregion 顶部企口

        #region 底部企口

        /// <summary>
        /// 创建底部企口
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="pcWall"></param>
        /// <returns></returns>
        private Sweep CreateBottomRabbet(Autodesk.Revit.DB.Document familyDoc, PcWall pcWall)
        {
            // Follows the same steps as the top rabbet, but the path keeps the profiles' own
            // elevation and the section uses the TopRabbet width, oblique width and depth
            // settings.
            Sweep rabbet = null;
            var setting = _viewModel.Settings;
            if (setting.IsSetBottomRabbet)
            {
                #region 获取底部企口路径

                if (setting.IsSetBottomRabbet)
                {
                    var edgeLine = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().Y).First();//顶部外侧边缘轮廓
                    var sideLine = pcWall.OutSlab.Profiles.OrderBy(a => a.CenterPoint().X).First();//外侧侧立边轮廓
                    var leftLine = pcWall.OutSlab.Profiles.OrderByDescending(a => a.CenterPoint().X).First();//左侧立边轮廓

                    var curves = new CurveArray();
                    if (setting.IsSetCornerEdge)
                    {
                        if (setting.CornerTy != CornerType.Left)
                        {
                            if (leftLine.Length.CompareTo((setting.OutSlabThickness + setting.OutSlabBottomOffset).MmToFeet()) >= 0)
                            {
                                curves.Append(leftLine);
                            }
                        }
                        curves.Append(edgeLine);//左侧边缘轮廓线路径
                        if (setting.CornerTy != CornerType.Right)
                        {
                            if (sideLine.Length.CompareTo((setting.OutSlabThickness).MmToFeet()) >= 0)
                            {
                                curves.Append(sideLine);
                            }
                        }
                    }
                    else
                    {
                        curves.Append(edgeLine);//左侧边缘轮廓线路径
                    }

                    var curve = curves[0] as Line;
                    var sP = curve.GetEndPoint(0);//左侧企口剖面起始点
                    var dir = curve.Direction.CrossProduct(-XYZ.BasisZ);
                    var p2 = sP.Add(dir * (setting.TopRabbetWidth + setting.TopRabbetObliqueWidth).MmToFeet());
                    var p3 = p2.Add(-dir * setting.TopRabbetObliqueWidth.MmToFeet());
                    p3 = p3.Add(-XYZ.BasisZ * setting.TopRabbetDepth.MmToFeet());
                    var p4 = p3.Add(-dir * setting.TopRabbetWidth.MmToFeet());
                    var rabbetPs = new List<XYZ>() { sP, p2, p3, p4, sP };
                    var rabbetLs = new List<Line>();
                    for (int i = 0; i < rabbetPs.Count; i++)
                    {
                        if (i == rabbetPs.Count - 1)
                        {
                            var p1 = rabbetPs[i];
                            var p0 = rabbetPs[0];
                            if (p1.DistanceTo(p0) < 1 / 304.8)
                            {
                                continue;
                            }
                            rabbetLs.Add(Line.CreateBound(p1, p0));
                        }
                        else
                        {
                            var p1 = rabbetPs[i];
                            var p0 = rabbetPs[i + 1];
                            if (p1.DistanceTo(p0) < 1 / 304.8)
                            {
                                continue;
                            }
                            rabbetLs.Add(Line.CreateBound(p1, p0));
                        }
                    }

                    var pathLoopCurves = new CurveArrArray();//sweep路径
                    var pathLoop = new CurveArray();
                    var m_transform = Transform.Identity;
                    m_transform.Origin = sP;
                    m_transform.BasisZ = curve.Direction;
                    m_transform.BasisY = XYZ.BasisZ;
                    m_transform.BasisX = m_transform.BasisY.CrossProduct(m_transform.BasisZ).Normalize();
                    m_transform = m_transform.Inverse;
                    foreach (var line in rabbetLs)
                    {
                        var lineTransform = line.SetTransform(m_transform);
                        pathLoop.Append(lineTransform);
                    }
                    pathLoopCurves.Append(pathLoop);

                    var sweepProfile = familyDoc.Application.Create.NewCurveLoopsProfile(pathLoopCurves);
                    var plane = CommonUtils.CreateSketchPlane(familyDoc, XYZ.BasisZ, sP);
                    // Passing true makes this sweep solid, unlike the void top rabbet.
                    rabbet = familyDoc.FamilyCreate.NewSweep(true, curves, plane, sweepProfile, 0, ProfilePlaneLocation.Start);
                }
                #endregion
            }
            return rabbet;
        }

        #endregion 底部企口
    }
}

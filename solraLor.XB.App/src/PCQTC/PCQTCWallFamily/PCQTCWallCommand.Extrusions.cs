/*
 * Builds the solid and void extrusions of a precast wall family from millimetre dimensions in
 * _pcqtcDataModel and the PCQTCWall passed in, converting each length to feet with MmToFeet before
 * it reaches Revit. The main wall is a cross-section drawn in the plane X = LeftSideLength and
 * extruded along X by Length. The left and right pieces are plan rectangles on either side of it:
 * one from X 0 to LeftSideLength, the other starting at LeftSideLength + Length. The window and
 * the top groove are void extrusions inside the main wall's X range. Each method writes what it
 * built back into the PCQTCWall (Profiles, WallRabbet, WindowOpening), so WallRabbet holds
 * whatever the last method that set it recorded.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;


namespace solraLor.XB.App.PCQTC.PCQTCWallFamily
{
    public partial class PCQTCWallCommand : BaseCommand
    {
        /// <summary>
        /// Draws the main wall cross-section as a closed polygon in the YZ plane. It starts at the
        /// top of the Y = Width face, goes down to BottomOffset, across to Y = 0 and up to the beam
        /// bottom, then over a beam top shaped by RabbetCategory and back to the first point. The
        /// beam top lands at TotalHeight plus the wall's BottomOffset. It starts at LevelHeight -
        /// BeamHeight + BeamOverLevelHeight and rises BeamHeight - doorHeight -
        /// BeamOverLevelHeight, where doorHeight = LevelHeight - TotalHeight - BottomOffset, so
        /// everything else cancels.
        /// </summary>
        private Extrusion CreateMainWallExtrusion(Document familyDoc, PCQTCWall pcqtcWall)
        {
            var profiles = new List<Line>();
            // Polygon vertices in drawing order; the closing edge from the last vertex back to the
            // first is added by the loop below.
            var lines = new List<XYZ>();
            //门高度
            var doorHeight = pcqtcWall.LevelHeight - pcqtcWall.TotalHeight- pcqtcWall.BottomOffset;
            //插入点
            var insertPoint = XYZ.Zero.Add(XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
            // insertPoint sits at the beam bottom on the Y = 0 face: for LevelHeight 3000,
            // BeamHeight 500 and BeamOverLevelHeight 0 it is 2500 mm up.
            insertPoint = insertPoint.Add(XYZ.BasisZ * (pcqtcWall.LevelHeight-pcqtcWall.BeamHeight + _pcqtcDataModel.BeamOverLevelHeight).MmToFeet());
            // This bottom edge uses the data model's BottomOffset, while doorHeight uses the
            // wall's own BottomOffset.
            XYZ buttomLeftPt = new XYZ(insertPoint.X, insertPoint.Y, (_pcqtcDataModel.BottomOffset).MmToFeet());
            XYZ buttomRightPt = buttomLeftPt.Add(XYZ.BasisY * (pcqtcWall.Width.MmToFeet()));
            // Top of the Y = Width face at beam-bottom height; it is added first so the closing
            // segment returns here.
            XYZ topLeftPt = new XYZ(buttomRightPt.X, buttomRightPt.Y, insertPoint.Z);
            lines.Add(topLeftPt);
            lines.Add(buttomRightPt);
            lines.Add(buttomLeftPt);
            lines.Add(insertPoint);
            
            // The beam's Y = 0 side starts where the wall face does; the switch moves it toward
            // negative Y when the beam is wider than the wall.
            var beamTopLeftPoint = lines.Last();

            switch( _pcqtcDataModel.BeamLocaltionType)
            {
                case BeamLocaltionTypes.OutSide:
                    // OutSide puts all the excess width on the negative Y side: BeamWidth 300 and
                    // Width 200 move it 100 mm, so the beam's far side lands exactly on Y = Width.
                    beamTopLeftPoint = lines.Last().Add(-XYZ.BasisY*(pcqtcWall.BeamWidth - pcqtcWall.Width).MmToFeet());
                    break;
                // InnerSide leaves the point equal to insertPoint; the zero-length edge this
                // creates is dropped by the 1 mm check below.
                case BeamLocaltionTypes.InnerSide:

                    break;
                case BeamLocaltionTypes.Center:
                    // Center splits the excess evenly, 50 mm each side for BeamWidth 300 and Width
                    // 200.
                    beamTopLeftPoint = lines.Last().Add(-XYZ.BasisY * (pcqtcWall.BeamWidth - pcqtcWall.Width).MmToFeet()/2);
                    break;
            }
            lines.Add(beamTopLeftPoint);

            // Every branch below spans exactly BeamWidth in Y and ends back at beam-bottom height,
            // so the closing segment to the first point is horizontal.
            if (_pcqtcDataModel.RabbetCategory == RabbetCategory.None)
            {
                // Plain rectangular beam top; with OutSide its last point coincides with the first
                // and the closing edge is skipped.
                var rightTopPt = beamTopLeftPoint.Add(XYZ.BasisZ * (pcqtcWall.BeamHeight  -doorHeight - _pcqtcDataModel.BeamOverLevelHeight).MmToFeet());
                var rightButPt = rightTopPt.Add(XYZ.BasisY * (pcqtcWall.BeamWidth).MmToFeet());
                var leftButPt = rightButPt.Add(-XYZ.BasisZ * (pcqtcWall.BeamHeight -doorHeight- _pcqtcDataModel.BeamOverLevelHeight).MmToFeet());
                
                lines.Add( rightTopPt);
                lines.Add( rightButPt);
                lines.Add( leftButPt);
            }
            else if(_pcqtcDataModel.RabbetCategory==RabbetCategory.Rabbat)
            {
                var rabbetLeftTopPt = beamTopLeftPoint.Add(XYZ.BasisZ * (pcqtcWall.BeamHeight -  doorHeight - _pcqtcDataModel.BeamOverLevelHeight).MmToFeet());
                // Flat run that leaves room for the sloped edge and the rabbet step: BeamWidth
                // 300, RabbetWidth 50 and RabbetObliqueWidth 10 give 240 mm.
                var juncitonPt = rabbetLeftTopPt.Add(XYZ.BasisY *(pcqtcWall.BeamWidth - _pcqtcDataModel.RabbetWidth - _pcqtcDataModel.RabbetObliqueWidth).MmToFeet());
                var rabbetLeftButPt = juncitonPt.Add(XYZ.BasisY * (_pcqtcDataModel.RabbetObliqueWidth).MmToFeet());

                // The sloped edge moves RabbetObliqueWidth across while dropping RabbetDepth,
                // stepping down into the rabbet.
                rabbetLeftButPt = rabbetLeftButPt.Add(-XYZ.BasisZ * (_pcqtcDataModel.RabbetDepth).MmToFeet());

                var rabbetRightButPt = rabbetLeftButPt.Add(XYZ.BasisY * (_pcqtcDataModel.RabbetWidth).MmToFeet());

                // The drop is reduced by RabbetDepth because this side already starts that much
                // lower, so it ends at beam-bottom height.
                var rabbetRightTop= rabbetRightButPt.Add(-XYZ.BasisZ * (pcqtcWall.BeamHeight -  doorHeight - _pcqtcDataModel.RabbetDepth - _pcqtcDataModel.BeamOverLevelHeight).MmToFeet());

                lines.Add(rabbetLeftTopPt);
                lines.Add(juncitonPt);
                lines.Add(rabbetLeftButPt);
                lines.Add(rabbetRightButPt);
                lines.Add(rabbetRightTop);
                
                // Only dimensions are recorded in this branch; ID and ProfileLines stay unset.
                pcqtcWall.WallRabbet = new WallRabbet() {
                    Name="企口",
                    RabbetDepth=_pcqtcDataModel.RabbetDepth,
                    RabbetObliqueWidth=_pcqtcDataModel.RabbetObliqueWidth,
                    RabbetWidth=_pcqtcDataModel.RabbetWidth
                };
            }
            else
            {
               
                // Flat width left on both sides of a notch whose bottom is RabbetWidth and whose
                // two sloped sides each take RabbetObliqueWidth: BeamWidth 300, RabbetWidth 50 and
                // RabbetObliqueWidth 10 leave 230, so 115 mm on each side.
                var grooveWidth = pcqtcWall.BeamWidth - _pcqtcDataModel.RabbetWidth-2 * _pcqtcDataModel.RabbetObliqueWidth;
                var grooveLeftTopPt = beamTopLeftPoint.Add(XYZ.BasisZ * (pcqtcWall.BeamHeight - doorHeight - _pcqtcDataModel.BeamOverLevelHeight).MmToFeet());
                var grooveLeftButPt = grooveLeftTopPt.Add(XYZ.BasisY * (grooveWidth).MmToFeet()/2);

                var rabbetLeftTopPt = grooveLeftButPt.Add(XYZ.BasisY * (_pcqtcDataModel.RabbetObliqueWidth).MmToFeet());
                // Slopes down RabbetDepth into the notch; after the RabbetWidth bottom, the
                // matching slope rises back to the top.
                rabbetLeftTopPt = rabbetLeftTopPt.Add(-XYZ.BasisZ * (_pcqtcDataModel.RabbetDepth).MmToFeet());
                var rabbetLeftButPt = rabbetLeftTopPt.Add(XYZ.BasisY * (_pcqtcDataModel.RabbetWidth).MmToFeet());
                var rabbetRightButPt = rabbetLeftButPt.Add(XYZ.BasisY * (_pcqtcDataModel.RabbetObliqueWidth).MmToFeet());
                rabbetRightButPt = rabbetRightButPt.Add(XYZ.BasisZ * (_pcqtcDataModel.RabbetDepth).MmToFeet());

                var grooveRightTopPt = rabbetRightButPt.Add(XYZ.BasisY * (grooveWidth).MmToFeet() / 2);
                // The far side of the beam descends the full rise back to beam-bottom height.
                var grooveRightButPt = grooveRightTopPt.Add(-XYZ.BasisZ * (pcqtcWall.BeamHeight - doorHeight - _pcqtcDataModel.BeamOverLevelHeight ).MmToFeet());

                lines.Add(grooveLeftTopPt);
                lines.Add(grooveLeftButPt);
                lines.Add(rabbetLeftTopPt);
                lines.Add(rabbetLeftButPt);
                lines.Add(rabbetRightButPt);
                lines.Add(grooveRightTopPt);
                lines.Add(grooveRightButPt);
                // As in the rabbet branch, ID and ProfileLines stay unset here.
                pcqtcWall.WallRabbet = new WallRabbet()
                {
                    Name = "凹槽",
                    RabbetDepth = _pcqtcDataModel.RabbetDepth,
                    RabbetObliqueWidth = _pcqtcDataModel.RabbetObliqueWidth,
                    RabbetWidth = _pcqtcDataModel.RabbetWidth
                };

            }
           
            // Joins each vertex to the next and the last back to the first, skipping edges shorter
            // than 1 mm (1/304.8 ft). Revit's Line.CreateBound rejects lines below its short-curve
            // tolerance. A skipped edge's end matches its start within 1 mm, so the loop stays
            // closed.
            for (int j = 0; j < lines.Count; j++)
            {
                if (j == lines.Count - 1)
                {
                    if (lines[j].DistanceTo(lines[0]) < 1 / 304.8) continue;
                      profiles.Add(Line.CreateBound(lines[j], lines[0]));
                }
                else
                {
                    if (lines[j].DistanceTo(lines[j + 1]) < 1 / 304.8) continue;
                      profiles.Add(Line.CreateBound(lines[j], lines[j+1]));
                }
            }
            
           
            Extrusion ex = null;
            CurveArrArray curves = new CurveArrArray();
            CurveArray curve = new CurveArray();
            // The sketch plane is normal to X through (LeftSideLength, 0, 0), the plane the
            // profile points were drawn in.
            XYZ normal = XYZ.BasisX;
            //绘制平面的起点
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero.Add(XYZ.BasisX*(pcqtcWall.LeftSideLength).MmToFeet()));

            foreach (Line curvef in profiles)
            {
                curve.Append(curvef);
            }


            // A single outer loop, so the profile has no holes.
            curves.Append(curve);
            //创建拉伸
            ex = familyDoc.FamilyCreate.NewExtrusion(true, curves, sketchPlane, pcqtcWall.Length.MmToFeet());
            // Stored after creation so the saved segments are exactly those the extrusion used.
            pcqtcWall.Profiles = profiles;
            ex.SetData<string>(Resources.PCQTCMainExtrusionGuid, "MianExtrusion", ex.Id.ToString());
            return ex;
        }
        /// <summary>
        /// Left end piece: a plan rectangle from X 0 to LeftSideLength and Y 0 to Width, extruded
        /// upward against the main wall's start face.
        /// </summary>
        private Extrusion CreateLeftWallExtrusion(Document familyDoc, PCQTCWall pcqtcWall)
        {

            Extrusion ex = null;
            CurveArrArray curves = new CurveArrArray();
            CurveArray curve = new CurveArray();
            // Drawn on the Z = 0 plane; the real height comes from the extrusion start and end set
            // afterwards.
            XYZ normal = XYZ.BasisZ;
            //绘制平面的起点
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero);
            var profiles = new List<Line>();
            var insertPoint = XYZ.Zero;
            XYZ first = insertPoint;
            XYZ second = insertPoint.Add(XYZ.BasisY * (pcqtcWall.Width.MmToFeet()));
            XYZ third = new XYZ(_pcqtcDataModel.LeftSideLength.MmToFeet(), pcqtcWall.Width.MmToFeet(),0);
            XYZ fourth = insertPoint.Add(XYZ.BasisX*_pcqtcDataModel.LeftSideLength.MmToFeet());


            var firstLine = Line.CreateBound(first, second);
            var secondLine = Line.CreateBound(second, third);
            var thirdLine = Line.CreateBound(third, fourth);
            var fourthLine = Line.CreateBound(fourth,first);

            profiles.Add(firstLine);
            profiles.Add(secondLine);
            profiles.Add(thirdLine);
            profiles.Add(fourthLine);

            foreach (Line curvef in profiles)
            {
                curve.Append(curvef);
            }
          
            curves.Append(curve);
            //创建拉伸
            ex = familyDoc.FamilyCreate.NewExtrusion(true, curves, sketchPlane, pcqtcWall.TotalHeight.MmToFeet());

            if (ex != null)
            {
                // Overrides the depth passed to NewExtrusion, so the piece spans BottomOffset to
                // TotalHeight + BottomOffset: BottomOffset 20 and TotalHeight 2800 give 20 to 2820
                // mm.
                ex.get_Parameter(BuiltInParameter.EXTRUSION_START_PARAM).Set((_pcqtcDataModel.BottomOffset).MmToFeet());
                ex.get_Parameter(BuiltInParameter.EXTRUSION_END_PARAM).Set((pcqtcWall.TotalHeight+_pcqtcDataModel.BottomOffset).MmToFeet());
            }

            // Searches every Material in the family document for one named "玻璃" and assigns the
            // first match through the parameter named "材质"; with no match the piece keeps its
            // default material.
            var col = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var mat = col.Where(a => a.Name == "玻璃").FirstOrDefault();
            if (mat != null)
            {
                ex.LookupParameter("材质").Set(mat.Id);
            }





            return ex;
        }

       

        /// <summary>
        /// Right end piece mirroring the left one, starting at LeftSideLength + Length so it abuts
        /// the main wall's end face.
        /// </summary>
        private Extrusion CreateRightWallExtrusion(Document familyDoc, PCQTCWall pcqtcWall)
        {

            Extrusion ex = null;
            CurveArrArray curves = new CurveArrArray();
            CurveArray curve = new CurveArray();
            XYZ normal = XYZ.BasisZ;
            //绘制平面的起点
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, XYZ.Zero);
            var profiles = new List<Line>();
            var insertPoint =  XYZ.Zero.Add(XYZ.BasisX* (_pcqtcDataModel.LeftSideLength+pcqtcWall.Length).MmToFeet());
            XYZ first = insertPoint;
            XYZ second = insertPoint.Add(XYZ.BasisY * (pcqtcWall.Width.MmToFeet()));
            // For LeftSideLength 100, Length 3000 and RightSideLength 100 the rectangle spans X
            // 3100 to 3200 mm.
            XYZ third = new XYZ((pcqtcWall.Length+ _pcqtcDataModel.LeftSideLength + _pcqtcDataModel.RightSideLength).MmToFeet(), pcqtcWall.Width.MmToFeet(), 0);
            XYZ fourth = insertPoint.Add(XYZ.BasisX * _pcqtcDataModel.RightSideLength.MmToFeet());


            var firstLine = Line.CreateBound(first, second);
            var secondLine = Line.CreateBound(second, third);
            var thirdLine = Line.CreateBound(third, fourth);
            var fourthLine = Line.CreateBound(fourth, first);

            profiles.Add(firstLine);
            profiles.Add(secondLine);
            profiles.Add(thirdLine);
            profiles.Add(fourthLine);

            foreach (Line curvef in profiles)
            {
                curve.Append(curvef);
            }
          
            curves.Append(curve);
            //创建拉伸
            ex = familyDoc.FamilyCreate.NewExtrusion(true, curves, sketchPlane, pcqtcWall.TotalHeight.MmToFeet());

            if (ex != null)
            {
                // Same vertical span as the left piece, BottomOffset up to TotalHeight +
                // BottomOffset.
                ex.get_Parameter(BuiltInParameter.EXTRUSION_START_PARAM).Set(_pcqtcDataModel.BottomOffset.MmToFeet());
                ex.get_Parameter(BuiltInParameter.EXTRUSION_END_PARAM).Set((pcqtcWall.TotalHeight + _pcqtcDataModel.BottomOffset).MmToFeet());
            }

            // Same optional material lookup as the left piece.
            var col = new FilteredElementCollector(familyDoc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var mat = col.Where(a => a.Name == "玻璃").FirstOrDefault();
            if (mat != null)
            {
                ex.LookupParameter("材质").Set(mat.Id);
            }

            return ex;
        }

        /// <summary>
        /// Cuts a window as a void box through the full wall thickness, drawn in plan at sill
        /// height and extruded upward by WindowHeight, then records the opening on the wall.
        /// </summary>
        private Extrusion CreateWindowExtrusion(Document familyDoc, PCQTCWall pcqtcWall)
        {

            Extrusion ex = null;
            CurveArrArray curves = new CurveArrArray();
            CurveArray curve = new CurveArray();

            XYZ normal = XYZ.BasisZ;
            var profiles = new List<Line>();
            // Sill height, with the window top WindowDistanceToBeamBottom below the beam bottom:
            // LevelHeight 3000, BeamHeight 500, BeamOverLevelHeight 0, distance 200 and
            // WindowHeight 1200 give 1100 mm.
            var bottom = pcqtcWall.LevelHeight - pcqtcWall.BeamHeight - _pcqtcDataModel.WindowDistanceToBeamBottom - _pcqtcDataModel.WindowHeight+ _pcqtcDataModel.BeamOverLevelHeight;
            // WindowDistanceToLeft is measured from the main wall's start face, hence
            // LeftSideLength is added.
            var insertPoint = XYZ.Zero.Add(XYZ.BasisX* (_pcqtcDataModel.WindowDistanceToLeft+_pcqtcDataModel.LeftSideLength).MmToFeet());
            insertPoint = insertPoint.Add(XYZ.BasisZ * bottom.MmToFeet());
            //绘制平面的起点
            SketchPlane sketchPlane = FamilyTools.CreateSketchPlane(familyDoc, normal, insertPoint);
            XYZ first = insertPoint;
            // The box spans Y from 0 to Width so the void cuts the whole thickness.
            XYZ second = insertPoint.Add(XYZ.BasisY*pcqtcWall.Width.MmToFeet());
            XYZ third = second.Add(XYZ.BasisX * _pcqtcDataModel.WindowWidth.MmToFeet());
            XYZ fourth = insertPoint.Add(XYZ.BasisX * _pcqtcDataModel.WindowWidth.MmToFeet());
          

            var firstLine = Line.CreateBound(first, second);
            var secondLine = Line.CreateBound(second, third);
            var thirdLine = Line.CreateBound(third, fourth);
            var fourthLine = Line.CreateBound(fourth, first);

            profiles.Add(firstLine);
            profiles.Add(secondLine);
            profiles.Add(thirdLine);
            profiles.Add(fourthLine);

            foreach (Line curvef in profiles)
            {
                curve.Append(curvef);
            }
            curves.Append(curve);
            //创建拉伸
            ex = familyDoc.FamilyCreate.NewExtrusion(false, curves, sketchPlane, _pcqtcDataModel.WindowHeight.MmToFeet());

            // Bottom, Left, Length and Width stay in millimetres; Left excludes LeftSideLength and
            // Length holds the window height.
            var opening = new RectangleOpening();
            opening.ID = ex.Id.ToString();
            opening.Bottom = bottom;
            opening.Left = _pcqtcDataModel.WindowDistanceToLeft;
            opening.Length = _pcqtcDataModel.WindowHeight;
            opening.Width = _pcqtcDataModel.WindowWidth;
            // Location copies insertPoint, which is already in feet.
            opening.Location = new DbXYZ(insertPoint.X,insertPoint.Y,insertPoint.Z);
            pcqtcWall.WindowOpening = opening;
            ex.SetData<string>(Resources.PCQTCWindow, "PCQTCWindow", ex.Id.ToString());


            return ex;
        }

        /// <summary>
        /// Cuts a groove along the wall top as a void trapezoid centred on Y = Width / 2, open at
        /// height TotalHeight + BottomOffset and extruded along X by Length from the main wall's
        /// start face.
        /// </summary>
        private Extrusion CreateRabbetGrooveExtrusion(Document familyDoc, PCQTCWall pcqtcWall)
        {
           
            XYZ loc = new XYZ(
                _pcqtcDataModel.LeftSideLength.MmToFeet(),
                pcqtcWall.Width.MmToFeet() / 2,
                (pcqtcWall.TotalHeight+ _pcqtcDataModel.BottomOffset).MmToFeet()
                );
            // The top edge is RabbetWidth wide, half on each side of the centre line.
            XYZ pointTopRight = loc.Add(XYZ.BasisY * (_pcqtcDataModel.RabbetWidth.MmToFeet()) / 2);
            // Each side slopes inward by RabbetObliqueWidth while dropping RabbetDepth, so the
            // bottom is RabbetWidth - 2 * RabbetObliqueWidth: 50 and 10 give 30 mm. Here
            // RabbetWidth is the top width, whereas in the main wall's groove branch it is the
            // bottom width.
            XYZ pointButtomRight = pointTopRight.Add(-XYZ.BasisZ * (_pcqtcDataModel.RabbetDepth.MmToFeet())).Add(-XYZ.BasisY * _pcqtcDataModel.RabbetObliqueWidth.MmToFeet());

            XYZ pointButtomLeft = pointButtomRight.Add(-XYZ.BasisY * (_pcqtcDataModel.RabbetWidth - 2 * _pcqtcDataModel.RabbetObliqueWidth).MmToFeet());
            XYZ pointTopLeft = loc.Add(-XYZ.BasisY * (_pcqtcDataModel.RabbetWidth).MmToFeet() / 2);


            Line first1 = Line.CreateBound(pointTopRight, pointButtomRight);
            Line second = Line.CreateBound(pointButtomRight, pointButtomLeft);
            Line third = Line.CreateBound(pointButtomLeft, pointTopLeft);
            Line last = Line.CreateBound(pointTopLeft, pointTopRight);

            //创建立面拉伸
            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();

            curveArray.Append(first1);
            curveArray.Append(second);
            curveArray.Append(third);
            curveArray.Append(last);

            curveArrArray.Append(curveArray);
            // The plane is built from XYZ.BasisX and pointTopRight, which lies at X =
            // LeftSideLength with the rest of the profile.
            Plane refPlane = ApiChange.MultiVersionApi.NewPlane(XYZ.BasisX, pointTopRight);
            SketchPlane skpt = SketchPlane.Create(familyDoc, refPlane);
            Extrusion ex = familyDoc.FamilyCreate.NewExtrusion(false, curveArrArray, skpt, ((pcqtcWall.Length)).MmToFeet());

            List<Line> profiles = new List<Line>(){first1,second,third,last };
            // Replaces any WallRabbet set while building the main wall, this time with the element
            // id and the four profile lines.
            pcqtcWall.WallRabbet = new WallRabbet() {
                ID=ex.Id.ToString(),
                Name="企口",
                ProfileLines=profiles,
                RabbetDepth=_pcqtcDataModel.RabbetDepth,
                RabbetObliqueWidth=_pcqtcDataModel.RabbetObliqueWidth,
                RabbetWidth=_pcqtcDataModel.RabbetWidth
            };

            // As with the main wall, the new element's id is passed to SetData under its own
            // resource key.
            ex.SetData<string>(Resources.PCQTCRabbetExtrrusion, "PCQTCRabbetExtrrusion", ex.Id.ToString());



            return ex;

        }
    }
}

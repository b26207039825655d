/*
 * Turns DXF arcs, ellipses and lines into constant-width lightweight polylines, cuts lines where
 * they cross circles and arcs, and fills the outer notch left where two wide straight segments
 * meet at a corner. The Convert methods replace each source entity in the model, or in its block,
 * with a two-vertex polyline and return the new polylines. AddPolylineCornerHatches scales
 * vertices from drawing units to Revit feet, builds Revit Lines to pair up touching segments, and
 * lets CreateCornerHatch compute each quadrilateral hatch, which ToPoint2D scales back by 304.8.
 * CutLinesByCircles reworks its line list in repeated passes until a pass changes nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using solraLor.XB.App.Base;
using solraLor.XB.License;
using solraLor.XB.Utilities;
using WW.Cad.Base;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Drawing;
using WW.Math;
using WW.Math.Geometry;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.Export
{
	public partial class ExportToDwg : BaseCommand
	{
		public void AddPolylineCornerHatches(DxfModel dxfModel, List<DxfLwPolyline> polylines)
		{
			// Grouping by layer and width means only segments of the same width on the same layer
			// are paired, and each hatch takes that group's layer.
			foreach (var polylineGroup in from a in polylines
				group a by new { a.Layer, a.ConstantWidth })
			{
				List<Line> lines = new List<Line>();
				foreach (DxfLwPolyline polyline in polylineGroup)
				{
					if (polyline.ConstantWidth == 0.0)
					{
						continue;
					}
					List<XYZ> points = new List<XYZ>();
					foreach (DxfLwPolyline.Vertex vertex in polyline.Vertices)
					{
						// Vertices with a positive bulge start an arc span and are left out, so an
						// arc polyline from the Convert methods keeps at most its end vertex and
						// yields no straight segment here.
						if (vertex.Bulge <= 0.0)
						{
							// The factor is the inverse of the 304.8 used in ToPoint2D, so points
							// go into Revit feet and come back unchanged; every 0.01 tolerance
							// below is therefore in feet.
							XYZ point = new XYZ(vertex.X * 0.0032808398950131233, vertex.Y * 0.0032808398950131233, 0.0);
							points.Add(point);
						}
					}
					for (int i = 0; i < points.Count - 1; i++)
					{
						XYZ start = points[i];
						XYZ end = points[i + 1];
						if (start.DistanceTo(end) > 0.01)
						{
							lines.Add(Line.CreateBound(start, end));
						}
					}
				}
				// XYZ has no order of its own: the lines go by their midpoints' X, then Y.
				lines = lines.OrderBy((Line o) => getCenter(o).X).ThenBy((Line o) => getCenter(o).Y).ToList();
				double halfWidth = polylineGroup.Key.ConstantWidth / 2.0;
				// Each line is taken off the list before its neighbours are searched, so each
				// touching pair is hatched once, when the earlier of the two is handled.
				while (lines.Count > 0)
				{
					Line line = lines[0];
					lines.Remove(line);
					XYZ startPoint = line.GetEndPoint(0);
					XYZ endPoint = line.GetEndPoint(1);
					// Curve.Distance measures to the nearest point on the bounded line, so a line
					// whose interior passes within 0.01 of this end also counts, not only one that
					// ends there.
					using (List<Line>.Enumerator enumerator = (from a in lines
						where a.Distance(startPoint) < 0.01
						select a).ToList().GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							Line other = enumerator.Current;
							// Collinear or opposite neighbours form no corner, so no hatch is
							// built for them.
							if (!IsParallel(line.Direction, other.Direction, 4))
							{
								DxfHatch dxfHatch = CreateCornerHatch(startPoint, line, other, halfWidth);
								if (dxfHatch != null)
								{
									dxfHatch.Layer = polylineGroup.Key.Layer;
									dxfModel.Entities.Add(dxfHatch);
								}
							}
						}
					}
					// The same search is repeated for the other end, so a segment can get a hatch
					// at each of its ends.
					using (List<Line>.Enumerator enumerator = (from a in lines
						where a.Distance(endPoint) < 0.01
						select a).ToList().GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							Line other = enumerator.Current;
							if (!IsParallel(line.Direction, other.Direction, 4))
							{
								DxfHatch dxfHatch = CreateCornerHatch(endPoint, line, other, halfWidth);
								if (dxfHatch != null)
								{
									dxfHatch.Layer = polylineGroup.Key.Layer;
									dxfModel.Entities.Add(dxfHatch);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the four-sided fill between the corner, the two widened edges' offset points and
		/// the point where those outer edges meet, or null when the corner cannot be formed.
		/// </summary>
		private DxfHatch CreateCornerHatch(XYZ corner, Line line, Line otherLine, double halfWidth)
		{
			XYZ center = getCenter(line);
			XYZ center2 = getCenter(otherLine);
			// Coincident centers or a center on the corner give no usable direction away from the
			// corner.
			if (corner.DistanceTo(center) < 0.01 || corner.DistanceTo(center2) < 0.01 || center.DistanceTo(center2) < 0.01)
			{
				return null;
			}
			Line firstLine = Line.CreateBound(corner, center);
			// firstLine runs from the corner toward the line's center, lengthened to the line's
			// length, so its direction points away from the corner along the segment.
			XYZ endPoint = (firstLine = Line.CreateBound(corner, corner.Add(firstLine.Direction * line.Length))).GetEndPoint(1);
			Line secondLine = Line.CreateBound(corner, center2);
			XYZ endPoint2 = (secondLine = Line.CreateBound(corner, corner.Add(secondLine.Direction * otherLine.Length))).GetEndPoint(1);
			// Corners sharper than 72 degrees are skipped.
			if (firstLine.Direction.AngleTo(secondLine.Direction) < Math.PI * 2.0 / 5.0)
			{
				return null;
			}
			Line endLine = Line.CreateBound(endPoint, endPoint2);
			// Crossing with BasisZ gives a perpendicular in the plane; for a line along +X it is
			// (0,-1,0).
			XYZ normal = line.Direction.CrossProduct(XYZ.BasisZ);
			XYZ normal2 = otherLine.Direction.CrossProduct(XYZ.BasisZ);
			Line normalLine = Line.CreateBound(center, center.Add(normal * (line.Length + otherLine.Length)));
			// If the normal from the center reaches the chord joining the two far ends, it points
			// into the corner's inner side, so it is flipped to face outward.
			if (getIntersectPoint(normalLine, endLine) != null)
			{
				normal = -normal;
			}
			Line normalLine2 = Line.CreateBound(center2, center2.Add(normal2 * (line.Length + otherLine.Length)));
			if (getIntersectPoint(normalLine2, endLine) != null)
			{
				normal2 = -normal2;
			}
			// halfWidth is in drawing units and is divided by 304.8 to match the feet used by the
			// lines.
			XYZ offset = corner.Add(normal * halfWidth / 304.8);
			XYZ otherOffset = corner.Add(normal2 * halfWidth / 304.8);
			// The edge lines start at the offset points and run back past the corner, so they meet
			// on the outer side.
			Line edgeLine = Line.CreateBound(offset, offset.Add(-firstLine.Direction * (line.Length + otherLine.Length)));
			Line edgeLine2 = Line.CreateBound(otherOffset, otherOffset.Add(-secondLine.Direction * (line.Length + otherLine.Length)));
			// Example: lines (0,0)-(1,0) and (0,0)-(0,1) in feet with halfWidth 152.4 give offsets
			// (0,-0.5) and (-0.5,0), which meet at (-0.5,-0.5); the hatch is the square from the
			// corner to that point.
			XYZ intersectPoint = getIntersectPoint(edgeLine, edgeLine2);
			if (intersectPoint == null || offset.DistanceTo(intersectPoint) <= 0.01 || otherOffset.DistanceTo(intersectPoint) <= 0.01)
			{
				return null;
			}
			DxfHatch dxfHatch = new DxfHatch
			{
				HatchPatternType = HatchPatternType.Predefined,
				HatchStyle = HatchStyle.Outermost,
				PixelSize = 7.0
			};
			List<Point2D> points = new List<Point2D> { ToPoint2D(corner), ToPoint2D(offset), ToPoint2D(intersectPoint), ToPoint2D(otherOffset) };
			dxfHatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath
			{
				PolylineData = new DxfHatch.BoundaryPath.Polyline(points)
				{
					Closed = true
				},
				IsExternal = true,
				Type = BoundaryPathType.External | BoundaryPathType.Polyline | BoundaryPathType.Derived
			});
			return dxfHatch;
		}

		private Point2D ToPoint2D(XYZ point)
		{
			return new Point2D(point.X * 304.8, point.Y * 304.8);
		}

		/// <summary>
		/// Curve.Intersect leaves the results null when the curves do not meet, which gives null
		/// here; otherwise the first intersection point is returned.
		/// </summary>
		private XYZ getIntersectPoint(Line line_0, Line line_1)
		{
			XYZ result = null;
			IntersectionResultArray intersectionResults = null;
			line_1.Intersect(line_0, out intersectionResults);
			if (intersectionResults != null)
			{
				result = intersectionResults[0].XYZPoint;
			}
			return result;
		}

		/// <summary>
		/// For unit vectors, a sum of zero length means opposite and a difference of zero length
		/// means equal; lengths are rounded to digits places, so with 4 a length below 0.00005
		/// counts as zero.
		/// </summary>
		public static bool IsParallel(XYZ direction, XYZ otherDirection, int digits = 4)
		{
			XYZ sum = direction + otherDirection;
			XYZ difference = direction - otherDirection;
			double sumLength = Math.Round(sum.DistanceTo(new XYZ()), digits);
			double differenceLength = Math.Round(difference.DistanceTo(new XYZ()), digits);
			if (!(sumLength == 0.0) && !(differenceLength == 0.0))
			{
				return false;
			}
			return true;
		}

		public List<DxfLwPolyline> ConvertEllipsesToPolylines(DxfModel dxfModel, List<DxfEllipse> ellipses, double width)
		{
			List<DxfLwPolyline> polylines = new List<DxfLwPolyline>();
			foreach (DxfEllipse item in ellipses)
			{
				double sweep = 0.0;
				Point2D start = new Point2D(0.0, 0.0);
				Point2D end = new Point2D(0.0, 0.0);
				try
				{
					// The point at parameter t is center + major·cos t + minor·sin t, taken at
					// both end parameters.
					Point3D startPoint = item.Center + item.MajorAxisEndPoint * Math.Cos(item.StartParameter) + item.MinorAxisEndPoint * Math.Sin(item.StartParameter);
					Point3D endPoint = item.Center + item.MajorAxisEndPoint * Math.Cos(item.EndParameter) + item.MinorAxisEndPoint * Math.Sin(item.EndParameter);
					start = new Point2D(startPoint.X, startPoint.Y);
					end = new Point2D(endPoint.X, endPoint.Y);
					sweep = DxfEllipse.ParameterToAngle(item.EndParameter, item.MinorToMajorRatio) - DxfEllipse.ParameterToAngle(item.StartParameter, item.MinorToMajorRatio);
				}
				catch
				{
					continue;
				}
				// A negative sweep means the end wrapped past zero; adding 2π turns, for example,
				// -π/2 into 3π/2.
				if (sweep < 0.0)
				{
					sweep = Math.PI * 2.0 + sweep;
				}
				// A bulge of tan(sweep/4) describes a circular arc through the two end points,
				// counterclockwise for a positive value; a quarter turn gives about 0.414.
				double bulge = Math.Tan(sweep / 4.0);
				DxfLwPolyline dxfLwPolyline = new DxfLwPolyline();
				dxfLwPolyline.Vertices.Add(start);
				dxfLwPolyline.Vertices.Add(end);
				dxfLwPolyline.Vertices[0].Bulge = bulge;
				dxfLwPolyline.Color = EntityColor.ByLayer;
				dxfLwPolyline.Layer = item.Layer;
				dxfLwPolyline.ConstantWidth = width;
				dxfLwPolyline.LineType = item.LineType;
				dxfLwPolyline.LineTypeScale = item.LineTypeScale;
				dxfLwPolyline.LineWeight = item.LineWeight;
				polylines.Add(dxfLwPolyline);
				dxfModel.Entities.Remove(item);
				dxfModel.Entities.Add(dxfLwPolyline);
			}
			return polylines;
		}

		public List<DxfLwPolyline> ConvertArcsToPolylines(DxfModel dxfModel, List<DxfArc> arcs, double width)
		{
			List<DxfLwPolyline> polylines = new List<DxfLwPolyline>();
			foreach (DxfArc item in arcs)
			{
				// The angles go straight into Cos and Sin, so they are treated as radians; with
				// radius 10 and angles 0 and π/2 around the origin the ends are (10,0) and (0,10).
				double startX = item.Radius * Math.Cos(item.StartAngle);
				double startY = item.Radius * Math.Sin(item.StartAngle);
				double endX = item.Radius * Math.Cos(item.EndAngle);
				double endY = item.Radius * Math.Sin(item.EndAngle);
				Point2D start = new Point2D(item.Center.X + startX, item.Center.Y + startY);
				Point2D end = new Point2D(item.Center.X + endX, item.Center.Y + endY);
				double sweep = item.EndAngle - item.StartAngle;
				if (sweep < 0.0)
				{
					sweep = Math.PI * 2.0 + sweep;
				}
				double bulge = Math.Tan(sweep / 4.0);
				DxfLwPolyline dxfLwPolyline = new DxfLwPolyline();
				dxfLwPolyline.Vertices.Add(start);
				dxfLwPolyline.Vertices.Add(end);
				dxfLwPolyline.Vertices[0].Bulge = bulge;
				dxfLwPolyline.Color = EntityColor.ByLayer;
				dxfLwPolyline.Layer = item.Layer;
				dxfLwPolyline.ConstantWidth = width;
				dxfLwPolyline.LineType = item.LineType;
				dxfLwPolyline.LineTypeScale = item.LineTypeScale;
				dxfLwPolyline.LineWeight = item.LineWeight;
				polylines.Add(dxfLwPolyline);
				dxfModel.Entities.Remove(item);
				dxfModel.Entities.Add(dxfLwPolyline);
			}
			return polylines;
		}

		public List<DxfLwPolyline> ConvertLinesToPolylines(DxfModel dxfModel, List<DxfLine> lines, double width)
		{
			List<DxfLwPolyline> polylines = new List<DxfLwPolyline>();
			foreach (DxfLine line in lines)
			{
				// Lines drawn directly in the model are replaced in place; other lines are looked
				// up in the model's blocks.
				if (dxfModel.Entities.Contains(line))
				{
					Point3D start = line.Start;
					Point3D end = line.End;
					DxfLwPolyline dxfLwPolyline = new DxfLwPolyline(new List<Point2D>
					{
						new Point2D(start.X, start.Y),
						new Point2D(end.X, end.Y)
					});
					dxfLwPolyline.Color = EntityColor.ByLayer;
					dxfLwPolyline.Layer = line.Layer;
					dxfLwPolyline.ConstantWidth = width;
					dxfLwPolyline.LineType = line.LineType;
					dxfLwPolyline.LineTypeScale = line.LineTypeScale;
					dxfLwPolyline.LineWeight = line.LineWeight;
					polylines.Add(dxfLwPolyline);
					dxfModel.Entities.Remove(line);
					dxfModel.Entities.Add(dxfLwPolyline);
				}
				else
				{
					// A line found neither in the model nor in any block is skipped.
					DxfBlock dxfBlock = dxfModel.Blocks.ToList().Find((DxfBlock m) => m.Entities.Contains(line));
					if (dxfBlock == null)
					{
						continue;
					}
					DxfInsert dxfInsert = null;
					try
					{
						// First throws when no INSERT references the block; the empty catch leaves
						// dxfInsert null and the line is skipped.
						dxfInsert = dxfModel.Entities.First((DxfEntity m) => m.EntityType == "INSERT" && (m as DxfInsert).Block == dxfBlock) as DxfInsert;
					}
					catch
					{
					}
					if (dxfInsert == null)
					{
						continue;
					}
					double scale = 1.0;
					try
					{
						scale = dxfInsert.ScaleFactor.X;
					}
					catch
					{
					}
					Point3D start = line.Start;
					Point3D end = line.End;
					DxfLwPolyline dxfLwPolyline = new DxfLwPolyline(new List<Point2D>
					{
						new Point2D(start.X, start.Y),
						new Point2D(end.X, end.Y)
					});
					dxfLwPolyline.Color = EntityColor.ByLayer;
					dxfLwPolyline.Layer = line.Layer;
					// Dividing by the first insert's X scale makes the width appear unchanged
					// after insertion: width 10 in a block inserted at scale 2 is stored as 5.
					dxfLwPolyline.ConstantWidth = width / scale;
					dxfLwPolyline.LineType = line.LineType;
					dxfLwPolyline.LineTypeScale = line.LineTypeScale;
					dxfLwPolyline.LineWeight = line.LineWeight;
					polylines.Add(dxfLwPolyline);
					dxfBlock.Entities.Remove(line);
					dxfBlock.Entities.Add(dxfLwPolyline);
				}
			}
			return polylines;
		}

		public void CutLinesByCircles(DxfModel tDxfModel, List<DxfEntity> tDxfCircles, List<DxfLine> tDxfLines, List<DxfLine> tDxfDims)
		{
			List<DxfLine> pieces = new List<DxfLine>();
			List<DxfLine> insideLines = new List<DxfLine>();
			bool trimmed = false;
			bool changed;
			// Passes repeat while any line was split, trimmed or removed, so lines made or moved
			// by one pass are checked against every circle again.
			do
			{
				pieces = new List<DxfLine>();
				insideLines = new List<DxfLine>();
				trimmed = false;
				IEnumerator<DxfEntity> enumerator = tDxfCircles.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						DxfEntity arcOrCircle = enumerator.Current;
						Point2D center = new Point2D(0.0, 0.0);
						Circle2D circle = new Circle2D(center, 1.0);
						double radius = 0.0;
						// Arcs are treated as whole circles of their radius; every other entity in
						// the list is cast to DxfCircle.
						if (arcOrCircle.EntityType == "ARC")
						{
							radius = (arcOrCircle as DxfArc).Radius;
							center = new Point2D((arcOrCircle as DxfArc).Center.X, (arcOrCircle as DxfArc).Center.Y);
							circle = new Circle2D(center, radius);
						}
						else
						{
							radius = (arcOrCircle as DxfCircle).Radius;
							center = new Point2D((arcOrCircle as DxfCircle).Center.X, (arcOrCircle as DxfCircle).Center.Y);
							circle = new Circle2D(center, radius);
						}
						IEnumerator<DxfLine> enumerator2 = tDxfLines.GetEnumerator();
						try
						{
							while (enumerator2.MoveNext())
							{
								DxfLine line = enumerator2.Current;
								// A line with both ends strictly inside the circle is only
								// collected here and removed after the pass, since tDxfLines is
								// being enumerated.
								if (GetDistance(line.Start, new Point3D(center.X, center.Y, 0.0)) < radius && GetDistance(line.End, new Point3D(center.X, center.Y, 0.0)) < radius)
								{
									insideLines.Add(line);
									continue;
								}
								Segment2D segment2D = new Segment2D(new Point2D(line.Start.X, line.Start.Y), new Point2D(line.End.X, line.End.Y));
								Point2D[] intersections = circle.GetIntersections(segment2D);
								if (intersections == null || intersections.Count() < 1)
								{
									continue;
								}
								// Two crossings mean the line passes through: with circle radius 5
								// at the origin, line (-10,0)-(10,0) keeps (-10,0)-(-5,0) and its
								// clone becomes (5,0)-(10,0).
								if (intersections.Count() == 2)
								{
									CloneContext context = new CloneContext(tDxfModel, tDxfModel, ReferenceResolutionType.CloneMissing);
									Point2D nearCrossing = intersections[0];
									Point2D farCrossing = intersections[1];
									if (GetDistance(segment2D.Start, farCrossing) < GetDistance(segment2D.Start, nearCrossing))
									{
										nearCrossing = intersections[1];
										farCrossing = intersections[0];
									}
									DxfLine dxfLine = (DxfLine)line.Clone(context);
									line.End = new Point3D(nearCrossing.X, nearCrossing.Y, 0.0);
									dxfLine.Start = new Point3D(farCrossing.X, farCrossing.Y, 0.0);
									pieces.Add(dxfLine);
									tDxfModel.Entities.Add(dxfLine);
									// A clone of a line listed in tDxfDims is listed there as
									// well.
									if (tDxfDims.Contains(line))
									{
										tDxfDims.Add(dxfLine);
									}
								}
								// The check that the crossing is at least 1 from both ends keeps
								// lines already ending on a circle from being trimmed again in
								// later passes, which lets the outer loop end.
								if (intersections.Count() == 1 && GetDistance(segment2D.Start, intersections[0]) >= 1.0 && GetDistance(segment2D.End, intersections[0]) >= 1.0)
								{
									// The end inside the circle is moved onto the crossing.
									if (GetDistance(line.Start, new Point3D(center.X, center.Y, 0.0)) < radius)
									{
										line.Start = new Point3D(intersections[0].X, intersections[0].Y, 0.0);
									}
									else
									{
										line.End = new Point3D(intersections[0].X, intersections[0].Y, 0.0);
									}
									trimmed = true;
									// Leaving the inner loop after a trim restarts scanning on the
									// next circle; the outer loop then makes another pass because
									// trimmed is set.
									break;
								}
							}
						}
						finally
						{
							enumerator2?.Dispose();
						}
					}
				}
				finally
				{
					enumerator?.Dispose();
				}
				IEnumerator<DxfLine> enumerator3 = pieces.GetEnumerator();
				try
				{
					while (enumerator3.MoveNext())
					{
						DxfLine piece = enumerator3.Current;
						// Pieces join tDxfLines only after the scan, since the list cannot change
						// while it is enumerated; the next pass checks them too.
						tDxfLines.Add(piece);
					}
				}
				finally
				{
					if (enumerator3 != null)
					{
						enumerator3.Dispose();
					}
				}
				IEnumerator<DxfLine> enumerator4 = insideLines.GetEnumerator();
				try
				{
					while (enumerator4.MoveNext())
					{
						DxfLine insideLine = enumerator4.Current;
						tDxfLines.Remove(insideLine);
						tDxfModel.Entities.Remove(insideLine);
					}
				}
				finally
				{
					if (enumerator4 != null)
					{
						enumerator4.Dispose();
					}
				}
				changed = pieces.Count > 0 || trimmed || insideLines.Count > 0;
			}
			while (changed);
		}
	}
}

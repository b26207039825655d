/*
 * Turns a precast slab into CAD content: shared rebar blocks, the plan outline with its holes,
 * plan and rebar dimensions, horizontal and vertical sections, truss hanging points and two
 * schedule tables. Init builds the blocks that the section code later looks up by a rebar's block
 * name plus "-Front" or "-Side", and Init also builds a "-Top" block for each bar. GetTop is the
 * shared geometry source, and callers read index 0 of its result as the outer outline. Revit line
 * coordinates are converted from feet with Feet2Mm or FeetToMm, while slab sizes are used directly
 * in the same millimetre space. The table writers add entities straight to the model and return
 * where the next table can start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;

namespace solraLor.XB.App.Drawing
{
	/// <summary>
	/// Holds no fields. Its methods share state only through the ModelBase they are given: Init
	/// fills its block table, and the table writers add entities to it.
	/// </summary>
	public static class PCSlabExtensions
	{
		#region 实现画图需要的函数

		//生成PC构件本身需要生成的钢筋Block
		public static void Init(this PCSlab pCSlab, ModelBase modelBase)
		{
			//生成直钢筋block
			foreach (var rebar in pCSlab.Rebars)
			{
				// Each bar needs three views. A block is built only when GetBlock finds none under
				// that name, so bars that share a block name share one block, and a second Init
				// call adds nothing.
				var blokname = rebar.GetBlockName() + "-Top";
				var block = modelBase.GetBlock(blokname);
				if (block == null)
				{
					block = rebar.DrawTop();
					modelBase.Model.Blocks.Add(block);
				}
				blokname = rebar.GetBlockName() + "-Side";
				block = modelBase.GetBlock(blokname);
				if (block == null)
				{
					block = rebar.DrawSide();
					modelBase.Model.Blocks.Add(block);
				}
				blokname = rebar.GetBlockName() + "-Front";
				block = modelBase.GetBlock(blokname);
				if (block == null)
				{
					block = rebar.DrawFront();
					modelBase.Model.Blocks.Add(block);
				}
			}
			// Truss bars go through the same three-view routine, so the section code can insert
			// their "-Front" and "-Side" blocks the same way as for straight bars.
			foreach (var rebar in pCSlab.TrussRebars)
			{
				var blokname = rebar.GetBlockName() + "-Top";
				var block = modelBase.GetBlock(blokname);
				if (block == null)
				{
					block = rebar.DrawTop();
					modelBase.Model.Blocks.Add(block);
				}
				blokname = rebar.GetBlockName() + "-Side";
				block = modelBase.GetBlock(blokname);
				if (block == null)
				{
					block = rebar.DrawSide();
					modelBase.Model.Blocks.Add(block);
				}
				blokname = rebar.GetBlockName() + "-Front";
				block = modelBase.GetBlock(blokname);
				if (block == null)
				{
					block = rebar.DrawFront();
					modelBase.Model.Blocks.Add(block);
				}
			}
		}

		//获取俯视图边界和所有的洞口
		public static List<List<Point2D>> GetTop(this PCSlab pCSlab)
		{
			// The plan starts as the rectangle from (0, 0) to (Length, Width), in Clipper's
			// integer coordinates.
			List<ClipperLib.IntPoint> outline = new List<ClipperLib.IntPoint>(4)
			{
				new ClipperLib.IntPoint(0, 0),
				new ClipperLib.IntPoint(pCSlab.Length, 0),
				new ClipperLib.IntPoint(pCSlab.Length, pCSlab.Width),
				new ClipperLib.IntPoint(0, pCSlab.Width)
			};
			ClipperLib.Clipper clipper = new ClipperLib.Clipper();
			clipper.AddPath(outline, ClipperLib.PolyType.ptSubject, true);
			// Rectangular openings and category A chamfers are subtracted. Each chamfer profile
			// becomes a closed polygon whose vertices are the start points of its lines, converted
			// from feet. GetChamfers reads the other chamfer categories, and circle openings are
			// not part of this polygon set.
			clipper.AddPaths(pCSlab.RectangleOpenings.Select(x => x.GetVertex()).ToList(), ClipperLib.PolyType.ptClip, true);
			clipper.AddPaths((from x in pCSlab.Chamfers
									  where x.ChamferOption == ChamferCategory.A
									  select x.Profiles.Select(l => new ClipperLib.IntPoint(DoubleEx.Feet2Mm(l.GetEndPoint(0).X, 2), DoubleEx.Feet2Mm(l.GetEndPoint(0).Y, 2))).ToList()).ToList(), ClipperLib.PolyType.ptClip, true);
			List<List<ClipperLib.IntPoint>> solution = new List<List<ClipperLib.IntPoint>>();
			// With even-odd filling, a hole that lies fully inside the outline comes back as a
			// polygon of its own. An opening that cuts an edge reshapes the outline instead.
			clipper.Execute(ClipperLib.ClipType.ctDifference, solution, ClipperLib.PolyFillType.pftEvenOdd);
			// Sorting by each polygon's smallest X puts the polygon that reaches X = 0 ahead of
			// the holes inside it. Callers take index 0 as the outline and the remaining entries
			// as holes.
			return (from x in solution
					orderby x.Min(y => y.X)
					select x).Select(x => (from y in x
																												 select y.GetPoint2D()).ToList()).ToList();
		}
		//获取俯视图所有的缺口
		public static List<List<Point2D>> GetChamfers(this PCSlab pCSlab)
		{
			// Only chamfers that are not category A, and whose location line starts at the top
			// face, become plan notches. The top-face test compares the converted Z with Thickness
			// exactly.
			return (from x in pCSlab.Chamfers
					where x.ChamferOption != ChamferCategory.A
					where x.LocationLine.GetEndPoint(0).Z.Feet2Mm(2) == pCSlab.Thickness
					select x).SelectMany(delegate (Chamfer c)
					{
						// The profile lines at top-face height are ordered nearest first to the
						// location line's start. The start points of the first two give the ends
						// of the notch's cross edge, so ElementAt needs at least two such lines.
						IOrderedEnumerable<Autodesk.Revit.DB.Line> edges = c.Profiles.Where(l => l.GetEndPoint(0).Z.Feet2Mm(2) == pCSlab.Thickness).OrderBy(l => l.Distance(c.LocationLine.GetEndPoint(0)));
						Point2D edgeStart = new Point2D(edges.ElementAt(0).GetEndPoint(0).X.Feet2Mm(2), edges.ElementAt(0).GetEndPoint(0).Y.Feet2Mm(2));
						Point2D edgeEnd = new Point2D(edges.ElementAt(1).GetEndPoint(0).X.Feet2Mm(2), edges.ElementAt(1).GetEndPoint(0).Y.Feet2Mm(2));
						Vector2D direction = new Vector2D(c.LocationLine.Direction.X, c.LocationLine.Direction.Y);
						Point2D start = new Point2D(c.LocationLine.GetEndPoint(0).X.Feet2Mm(2), c.LocationLine.GetEndPoint(0).Y.Feet2Mm(2));
						// The edge is moved so that whichever end is nearer the location start
						// lands on that start. For example, with ends (0,0) and (100,0) and start
						// (10,5), the distances are about 11.2 and 90.1, so both ends shift by
						// (10,5) to (10,5) and (110,5).
						Vector2D shift = (start - edgeStart).GetLength() < (start - edgeEnd).GetLength() ? (start - edgeStart) : (start - edgeEnd);
						edgeStart += shift;
						edgeEnd += shift;
						// The notch is the shifted edge swept along the location line's plan
						// direction by the line's converted length, which gives a four-corner
						// polygon.
						List<ClipperLib.IntPoint> notch = new List<ClipperLib.IntPoint>
						{
							new ClipperLib.IntPoint(edgeStart.X, edgeStart.Y),
							new ClipperLib.IntPoint(edgeEnd.X, edgeEnd.Y),
							new ClipperLib.IntPoint((edgeEnd + direction * c.LocationLine.Length.Feet2Mm(2)).X, (edgeEnd + direction * c.LocationLine.Length.Feet2Mm(2)).Y),
							new ClipperLib.IntPoint((edgeStart + direction * c.LocationLine.Length.Feet2Mm(2)).X, (edgeStart + direction * c.LocationLine.Length.Feet2Mm(2)).Y)
						};
						// Rectangular openings are cut from each notch, so one notch can split
						// into several pieces. All pieces from all notches come back in one flat
						// list.
						ClipperLib.Clipper clipper = new ClipperLib.Clipper();
						clipper.AddPath(notch, ClipperLib.PolyType.ptSubject, true);
						clipper.AddPaths(pCSlab.RectangleOpenings.Select(x => x.GetVertex()).ToList(), ClipperLib.PolyType.ptClip, true);
						List<List<ClipperLib.IntPoint>> pieces = new List<List<ClipperLib.IntPoint>>();
						clipper.Execute(ClipperLib.ClipType.ctDifference, pieces, ClipperLib.PolyFillType.pftEvenOdd);
						return (from l in pieces
								select (from x in l
										select x.GetPoint2D()).ToList()).ToList();
					}).ToList();
		}
		/// <summary>
		/// Returns the opening's corners counter-clockwise from (Left, Bottom), with Y up. The
		/// casts to long drop fractions, so a Left of 100.7 becomes 100.
		/// </summary>
		public static List<ClipperLib.IntPoint> GetVertex(this RectangleOpening opening)
		{
			return new List<ClipperLib.IntPoint>(4)
			{
				new ClipperLib.IntPoint((long)opening.Left, (long)opening.Bottom),
				new ClipperLib.IntPoint((long)(opening.Left + opening.Length), (long)opening.Bottom),
				new ClipperLib.IntPoint((long)(opening.Left + opening.Length), (long)(opening.Bottom + opening.Width)),
				new ClipperLib.IntPoint((long)opening.Left, (long)(opening.Bottom + opening.Width))
			};
		}
		//获取PCslab 俯视图线条的Dims
		public static List<DxfDimension> GetTopDims(this PCSlab pCSlab, ModelBase modelBase)
		{
			// Only the outer outline is dimensioned here. Hole positions are not measured.
			List<Point2D> top = pCSlab.GetTop()[0];
			List<DxfDimension> dims = new List<DxfDimension>();
			// The overall length and width dimensions sit 500 outside the Y = 0 and X = 0 edges
			// and use the main style. The per-edge chains below use the sub style at 300, so they
			// fall between the slab and the overall dimensions.
			DxfDimension.Linear lengthDim = new DxfDimension.Linear(modelBase.DimStyle);
			lengthDim.Layer = modelBase.GetLayer(XBConfig.PCDim);
			lengthDim.DimensionLineLocation = new Point2D(0.0, -500.0);
			lengthDim.ExtensionLine1StartPoint = new Point2D(0.0, 0.0);
			lengthDim.ExtensionLine2StartPoint = new Point2D(pCSlab.Length, 0.0);
			dims.Add(lengthDim);
			DxfDimension.Linear widthDim = new DxfDimension.Linear(modelBase.DimStyle);
			widthDim.Layer = modelBase.GetLayer(XBConfig.PCDim);
			widthDim.DimensionLineLocation = new Point2D(-500.0, 0.0);
			widthDim.ExtensionLine1StartPoint = new Point2D(0.0, 0.0);
			widthDim.ExtensionLine2StartPoint = new Point2D(0.0, pCSlab.Width);
			// Setting the rotation to the Y-axis angle makes this linear dimension measure along
			// Y.
			widthDim.Rotation = Vector2D.YAxis.GetAngle();
			dims.Add(widthDim);
			// Every outline vertex on the Y = 0 edge becomes a station. Both corners are added in
			// case a notch removed one, and Distinct drops them when they are already present.
			// Example: a notch from X 400 to 600 on a 2000 edge gives stations 0, 400, 600 and
			// 2000, which makes three chained dimensions.
			List<double> topXs = (from x in GetTop(pCSlab)[0].Where(x => x.Y == 0.0)
								  select x.X).ToList();
			topXs.Insert(0, 0.0);
			topXs.Add(pCSlab.Length);
			topXs = topXs.Distinct().OrderBy(x => x).ToList();
			// With only the two corners there is nothing to chain, because the overall dimension
			// already covers that edge.
			if (topXs.Count > 2)
			{
				for (int i = 0; i < topXs.Count - 1; i++)
				{
					DxfDimension.Linear dim = new DxfDimension.Linear(modelBase.DimSubStyle);
					dim.Layer = modelBase.GetLayer(XBConfig.PCDim);
					dim.DimensionLineLocation = new Point2D(topXs[i], -300.0);
					dim.ExtensionLine1StartPoint = new Point2D(topXs[i], 0.0);
					dim.ExtensionLine2StartPoint = new Point2D(topXs[i + 1], 0.0);
					dims.Add(dim);
				}
			}
			// The same chain for the Y = Width edge, drawn 300 above it.
			List<double> bottomXs = (from x in top.Where(x => x.Y == pCSlab.Width)
									 select x.X).ToList();
			bottomXs.Insert(0, 0.0);
			bottomXs.Add(pCSlab.Length);
			bottomXs = bottomXs.Distinct().OrderBy(x => x).ToList();
			if (bottomXs.Count > 2)
			{
				for (int i = 0; i < bottomXs.Count - 1; i++)
				{
					DxfDimension.Linear dim = new DxfDimension.Linear(modelBase.DimSubStyle);
					dim.Layer = modelBase.GetLayer(XBConfig.PCDim);
					dim.DimensionLineLocation = new Point2D(bottomXs[i], pCSlab.Width + 300);
					dim.ExtensionLine1StartPoint = new Point2D(bottomXs[i], pCSlab.Width);
					dim.ExtensionLine2StartPoint = new Point2D(bottomXs[i + 1], pCSlab.Width);
					dims.Add(dim);
				}
			}
			// The X = 0 edge and then the X = Length edge get vertical chains, 300 outside and
			// rotated to the Y axis.
			List<double> leftYs = (from x in top.Where(x => x.X == 0.0)
								   select x.Y).ToList();
			leftYs.Insert(0, 0.0);
			leftYs.Add(pCSlab.Width);
			leftYs = leftYs.Distinct().OrderBy(x => x).ToList();
			if (leftYs.Count > 2)
			{
				for (int i = 0; i < leftYs.Count - 1; i++)
				{
					DxfDimension.Linear dim = new DxfDimension.Linear(modelBase.DimSubStyle);
					dim.Layer = modelBase.GetLayer(XBConfig.PCDim);
					dim.DimensionLineLocation = new Point2D(-300.0, 0.0);
					dim.ExtensionLine1StartPoint = new Point2D(0.0, leftYs[i]);
					dim.ExtensionLine2StartPoint = new Point2D(0.0, leftYs[i + 1]);
					dim.Rotation = Vector2D.YAxis.GetAngle();
					dims.Add(dim);
				}
			}
			List<double> rightYs = (from x in top.Where(x => x.X == pCSlab.Length)
									select x.Y).ToList();
			rightYs.Insert(0, 0.0);
			rightYs.Add(pCSlab.Width);
			rightYs = rightYs.Distinct().OrderBy(x => x).ToList();
			if (rightYs.Count > 2)
			{
				for (int i = 0; i < rightYs.Count - 1; i++)
				{
					DxfDimension.Linear dim = new DxfDimension.Linear(modelBase.DimSubStyle);
					dim.Layer = modelBase.GetLayer(XBConfig.PCDim);
					dim.DimensionLineLocation = new Point2D(pCSlab.Length + 300, 0.0);
					dim.ExtensionLine1StartPoint = new Point2D(pCSlab.Length, rightYs[i]);
					dim.ExtensionLine2StartPoint = new Point2D(pCSlab.Length, rightYs[i + 1]);
					dim.Rotation = Vector2D.YAxis.GetAngle();
					dims.Add(dim);
				}
			}
			return dims;
		}
		//获取PCslab 俯视图钢筋线条的dims
		public static List<DxfEntity> GetRebarDims(this PCSlab pCSlab, ModelBase modelBase, Point2D origin)
		{
			// Collects plan dimensions and spacing labels for the rebar layout. origin is used
			// only for the explicit text points of the two closing dimensions, which are given in
			// absolute coordinates.
			List<DxfEntity> entities = new List<DxfEntity>();
			// Bars whose Normal.Y is exactly 1 form the first group. Its smallest diameter is the
			// one chained by spacing. The group must not be empty, because Min throws
			// InvalidOperationException on an empty sequence.
			List<int> topDiameters = (from x in pCSlab.Rebars
							   where x.Normal.Y == 1.0
							   select x.Diameter).Distinct().ToList();
			int topMind = topDiameters.Min();
			// When the group has two or more diameters, the largest-diameter bars get their own
			// chain along a long edge. It is closed to the slab end nearer the first such bar, and
			// it goes on the side nearer that bar's Y.
			if (topDiameters.Count > 1)
			{
				int topMaxd = topDiameters.Max();
				List<Tuple<int, int>> topLines = (from x in pCSlab.Rebars
												  where x.Normal.Y == 1.0 && x.Diameter == topMaxd
												  select Tuple.Create(x.Center.X.FeetToMm(2), x.Center.Y.FeetToMm(2))).ToList();
				// Example: the largest bars sit at X 300, 1500 and 2700 on a 3000 slab. The first
				// is at 300, which is not past 1500, so 0 is added. That gives dimensions 0–300,
				// 300–1500 and 1500–2700, and only one slab end is closed.
				List<int> bigXs = topLines.Select(x => x.Item1).ToList();
				int firstX = topLines.First().Item1;
				if (firstX > pCSlab.Length * 0.5)
				{
					bigXs.Add(pCSlab.Length);
				}
				else
				{
					bigXs.Add(0);
				}
				// If the first bar is below mid-width, the chain goes on the Y = 0 edge with a
				// negative offset. Otherwise it goes on the Y = Width edge with a positive offset.
				int offset = 200;
				int lineY = pCSlab.Width;
				if (topLines.First().Item2 < pCSlab.Width * 0.5)
				{
					offset = -200;
					lineY = 0;
				}
				bigXs = bigXs.OrderBy(x => x).Distinct().ToList();
				for (int i = 0; i < bigXs.Count - 1; i++)
				{
					entities.Add(DrawEx.AlignedDimension(new Point2D(bigXs[i], lineY), new Point2D(bigXs[i + 1], lineY), offset, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
				}
			}
			// Only bars of the smallest diameter feed the spacing chain. Both slab ends are added
			// so the outer gaps measure to the edges, and Distinct removes a duplicate when a bar
			// sits exactly on an edge. If no such bar lies inside, only 0 and Length remain, the
			// loop below never runs, and no spacing chain is drawn.
			List<int> barXs = (from x in pCSlab.Rebars
							   where x.Normal.Y == 1.0 && x.Diameter == topMind
							   select x.Center.X.FeetToMm(2)).ToList();
			barXs.Add(0);
			barXs.Add(pCSlab.Length);
			barXs = barXs.OrderBy(x => x).Distinct().ToList();
			List<double> xGaps = new List<double>();
			for (int j = 0; j < barXs.Count - 1; j++)
			{
				xGaps.Add(barXs[j + 1] - barXs[j]);
			}
			// runStartX marks where the current run of equal gaps began. The loop starts at k = 1
			// because each step compares gap k with gap k − 1.
			double runStartX = 0.0;
			int k = 1;
			while (k < barXs.Count - 1)
			{
				// A dimension is drawn only where the spacing changes. Equal spacings merge into
				// one dimension from runStartX to the current bar. For example, bars at 50, 250, 450,
				// 600 on a 700 slab give gaps 50, 200, 200, 150, 100, so the merged dimensions are
				// 0–50, 50–450, 450–600 and then 600–700.
				if (xGaps[k] != xGaps[k - 1])
				{
					entities.Add(new DxfDimension.Linear(modelBase.DimSubStyle)
					{
						Layer = modelBase.GetLayer(XBConfig.PCDim),
						DimensionLineLocation = new Point2D(runStartX, pCSlab.Width + 500),
						ExtensionLine1StartPoint = new Point2D(runStartX, pCSlab.Width),
						ExtensionLine2StartPoint = new Point2D(barXs[k], pCSlab.Width)
					});
					// runSpans is how many equal spacings the merged run spans. The "diameter@spacing"
					// label is added only when it spans more than one.
					double runSpans = (barXs[k] - runStartX) / xGaps[k - 1];
					if (runSpans > 1.0)
					{
						// The diameter is that of the smaller-diameter bars being dimensioned.
						DxfText label = new DxfText(string.Format("{0}{1}@{2}", XBConfig.III, topMind, xGaps[k - 1]), new Point3D(barXs[k] - runStartX, pCSlab.Width + 500, 0.0), 90.0);
						label.Layer = modelBase.GetLayer(XBConfig.PCDim);
						label.Style = modelBase.DimTextStyle;
						label.HorizontalAlignment = TextHorizontalAlignment.Center;
						label.VerticalAlignment = TextVerticalAlignment.Middle;
						label.WidthFactor = 0.7;
						// The label is centred on the run and lowered by half its box height from
						// the dimension line at Width + 500.
						label.AlignmentPoint2 = new Point3D?(new Point3D(runStartX + (barXs[k] - runStartX) / 2.0, pCSlab.Width + 500.0 - label.BoxHeight / 2.0, 0.0));
						entities.Add(label);
					}
					// The next run starts at the bar where the spacing changed.
					runStartX = barXs[k];
				}
				// On the last bar, the dimension from runStartX to the far edge closes the chain. Its
				// text goes at an explicit point outside the top-right corner.
				if (k == barXs.Count - 2)
				{
					entities.Add(DrawEx.AlignedDimension(new Point2D(runStartX, pCSlab.Width), new Point2D(barXs[k + 1], pCSlab.Width), 500.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(origin.X + pCSlab.Length + 50.0, origin.Y + pCSlab.Width + 500.0 + 51.0), 1.0));
				}
				k++;
			}
			// Bars whose Normal.X is exactly 1 go through the same scheme along Y: a
			// largest-diameter chain on the left or right edge, then a merged spacing chain 500
			// left of X = 0. This group must also be non-empty for Min.
			List<int> leftDiameters = (from x in pCSlab.Rebars
							   where x.Normal.X == 1.0
							   select x.Diameter).Distinct().ToList();
			int leftMind = leftDiameters.Min();
			if (leftDiameters.Count > 1)
			{
				int leftMaxd = leftDiameters.Max();
				List<Tuple<int, int>> leftLines = (from x in pCSlab.Rebars
												   where x.Normal.X == 1.0 && x.Diameter == leftMaxd
												   select Tuple.Create(x.Center.X.FeetToMm(2), x.Center.Y.FeetToMm(2))).ToList();
				List<int> bigYs = leftLines.Select(x => x.Item2).ToList();
				int firstY = leftLines.First().Item2;
				if (firstY > pCSlab.Width * 0.5)
				{
					bigYs.Add(pCSlab.Width);
				}
				else
				{
					bigYs.Add(0);
				}
				// The chain defaults to the X = 0 edge with a negative offset. A first bar past
				// mid-length moves it to the X = Length edge with a positive offset.
				int offset = -200;
				int lineX = 0;
				if (leftLines.First().Item1 > pCSlab.Length * 0.5)
				{
					offset = 200;
					lineX = pCSlab.Length;
				}
				bigYs = bigYs.OrderBy(x => x).Distinct().ToList();
				for (int l = 0; l < bigYs.Count - 1; l++)
				{
					entities.Add(DrawEx.AlignedDimension(new Point2D(lineX, bigYs[l]), new Point2D(lineX, bigYs[l + 1]), offset, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
				}
			}
			List<int> barYs = (from x in pCSlab.Rebars
							   where x.Normal.X == 1.0 && x.Diameter == leftMind
							   select x.Center.Y.FeetToMm(2)).ToList();
			barYs.Add(0);
			barYs.Add(pCSlab.Width);
			barYs = barYs.OrderBy(x => x).Distinct().ToList();
			List<double> yGaps = new List<double>();
			for (int i = 0; i < barYs.Count - 1; i++)
			{
				yGaps.Add(barYs[i + 1] - barYs[i]);
			}
			double runStartY = 0.0;
			int m = 1;
			// Merges runs the same way as the X chain. Example: bars at Y 100, 300, 500 and 700 on
			// an 800 slab give gaps 100, 200, 200, 200 and 100. The change at 100 draws 0–100, the
			// change at 700 draws 100–700 with a label because 600 / 200 = 3 spans, and the last
			// step closes 700–800.
			while (m < barYs.Count - 1)
			{
				if (yGaps[m] != yGaps[m - 1])
				{
					entities.Add(new DxfDimension.Linear(modelBase.DimSubStyle)
					{
						Layer = modelBase.GetLayer(XBConfig.PCDim),
						DimensionLineLocation = new Point2D(-500.0, runStartY),
						ExtensionLine1StartPoint = new Point2D(0.0, runStartY),
						ExtensionLine2StartPoint = new Point2D(0.0, barYs[m]),
						Rotation = new Vector2D(0.0, 1.0).GetAngle()
					});
					double runSpans = (barYs[m] - runStartY) / yGaps[m - 1];
					if (runSpans > 1.0)
					{
						// The label is rotated to read along Y, centred on the run, and shifted
						// right by half its box height from X = −500.
						DxfText label = new DxfText(string.Format("{0}{1}@{2}", XBConfig.III, leftMind, yGaps[m - 1]), new Point3D(-500.0, barYs[m] - runStartY, 0.0), 90.0);
						label.Layer = modelBase.GetLayer(XBConfig.PCDim);
						label.Style = modelBase.DimTextStyle;
						label.HorizontalAlignment = TextHorizontalAlignment.Center;
						label.VerticalAlignment = TextVerticalAlignment.Middle;
						label.WidthFactor = 0.7;
						label.Rotation = Vector2D.YAxis.GetAngle();
						label.AlignmentPoint2 = new Point3D?(new Point3D(-500.0 + label.BoxHeight / 2.0, runStartY + (barYs[m] - runStartY) / 2.0, 0.0));
						entities.Add(label);
					}
					runStartY = barYs[m];
				}
				if (m == barYs.Count - 2)
				{
					// The closing dimension runs from the last run start to barYs.Last(), which is
					// the Width edge. Its text is placed above the top-left corner in absolute
					// coordinates built from origin.
					entities.Add(DrawEx.AlignedDimension(new Point2D(0.0, runStartY), new Point2D(0.0, barYs.Last()), -500.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(origin.X - 500.0 - 51.0, origin.Y + pCSlab.Width + 50.0), 1.0));
				}
				m++;
			}
			return entities;
		}
		//获取PCslab 水平剖面图所有的图元
		public static Dictionary<double, List<DxfEntity>> HorizontalSections(this PCSlab pCSlab, ModelBase modelBase, Point2D origin)
		{
			// Returns one entity list per horizontal band of the plan. Each list is in local
			// section coordinates, with X along the slab and Y as height from 0 to Thickness. Each
			// key is a plan Y that identifies the band.
			Dictionary<double, List<DxfEntity>> result = new Dictionary<double, List<DxfEntity>>();
			List<List<Point2D>> top = pCSlab.GetTop();
			List<Point2D> outline = top[0];
			// Breakpoints start from every outline vertex's Y. Circle openings then add Bottom and
			// Bottom + 2·Radius.
			List<double> horizontal = (from x in outline
									   select x.Y).ToList();
			horizontal.AddRange(pCSlab.CircleOpenings.SelectMany(x => new double[]
			{
				x.Bottom,
				(double)x.Bottom + 2.0 * x.Radius
			}));
			// Every hole's lowest and highest Y becomes a section breakpoint, so each band has a
			// constant set of openings. Index 0 is skipped because it is the outer outline, which
			// is already covered by outline.
			horizontal.AddRange(top.GetRange(1, top.Count - 1).SelectMany(x => new double[]
			{
				x.Min(p => p.Y),
				x.Max(p => p.Y)
			}));
			// Bands are processed from the top of the plan downward. Each band lies between
			// horizontal[band] and horizontal[band + 1].
			horizontal = (from x in horizontal.Distinct()
						  orderby x descending
						  select x).ToList();
			// Example: outline Y values 0 and 3000 and one hole from Y 1000 to 1500 give
			// breakpoints 3000, 1500, 1000 and 0. That makes three bands, probed at Y 2250, 1250
			// and 500.
			for (int band = 0; band < horizontal.Count - 1; band++)
			{
				List<DxfEntity> sectionEntities = new List<DxfEntity>();
				// The key starts as the band's upper Y. A chosen cross bar or truss below replaces
				// it with its own Y.
				double key = horizontal[band];
				List<double> dimX = new List<double>();
				// A ray from X = −300, left of the slab, runs along +X through the band's middle
				// and crosses every polygon boundary. After sorting by X, intersections pair up: i
				// to i + 1 is concrete, and i + 1 to i + 2 is the gap before the next stretch.
				// Example: at Y 1250 with the hole spanning X 400–800, crossings 0, 400, 800 and
				// Length give stretches 0–400 and 800–Length.
				Ray2D ray = new Ray2D(new Point2D(-300.0, (horizontal[band] + horizontal[band + 1]) / 2.0), Vector2D.XAxis);
				List<Point2D> intersections = (from x in top.SelectMany(l => DxfExtensions.GetIntersection(l, ray))
											   orderby x.X
											   select x).ToList();
				int count = intersections.Count;
				for (int i = 0; i < count; i = i + 2)
				{
					// An exception while building one stretch ends that stretch. Entities already
					// added for it stay in the list, and the next pair is tried.
					try
					{
						// The section rectangle spans the stretch's X range over the full
						// thickness. Here Y means height.
						List<ClipperLib.IntPoint> sectionBoundary = new List<ClipperLib.IntPoint>(4)
						{
							new ClipperLib.IntPoint(intersections[i].X, 0.0),
							new ClipperLib.IntPoint(intersections[i + 1].X, 0.0),
							new ClipperLib.IntPoint(intersections[i + 1].X, (double)pCSlab.Thickness),
							new ClipperLib.IntPoint(intersections[i].X, (double)pCSlab.Thickness)
						};
						// Chamfers whose location line runs exactly along plan Y, with its centre
						// inside this stretch, are cut from the section. Their profile start
						// points are projected to (X, Z).
						List<List<ClipperLib.IntPoint>> clips = (from x in pCSlab.Chamfers
																 where x.LocationLine.Direction.Y == 1.0 || x.LocationLine.Direction.Y == -1.0
																 where x.LocationLine.CenterPoint().X.Feet2Mm(2) >= intersections[i].X && x.LocationLine.CenterPoint().X.Feet2Mm(2) <= intersections[i + 1].X
																 select x.Profiles.Select(delegate (Autodesk.Revit.DB.Line l)
																 {
																	 Autodesk.Revit.DB.XYZ endPoint = l.GetEndPoint(0);
																	 return new ClipperLib.IntPoint(endPoint.X.Feet2Mm(2), endPoint.Z.Feet2Mm(2));
																 }).ToList()).ToList();
						ClipperLib.Clipper clipper = new ClipperLib.Clipper();
						clipper.AddPath(sectionBoundary, ClipperLib.PolyType.ptSubject, true);
						clipper.AddPaths(clips, ClipperLib.PolyType.ptClip, true);
						List<List<ClipperLib.IntPoint>> solution = new List<List<ClipperLib.IntPoint>>();
						clipper.Execute(ClipperLib.ClipType.ctDifference, solution, ClipperLib.PolyFillType.pftEvenOdd);
						dimX.Add(intersections[i].X);
						dimX.Add(intersections[i + 1].X);
						// Only the first polygon of the difference becomes the section outline.
						// With no chamfer to cut, it is the section rectangle itself.
						DxfLwPolyline section = new DxfLwPolyline((from x in solution[0]
																		 select new Point2D(x.X, x.Y)).ToList());
						section.Layer = modelBase.GetLayer(XBConfig.PCBoundarySection);
						section.Closed = true;
						sectionEntities.Add(section);
						// The gap between this stretch and the next is drawn as a full-thickness
						// rectangle on the opening-section layer.
						if (i + 2 < count)
						{
							List<Point2D> opening = new List<Point2D>(4)
							{
								new Point2D(intersections[i + 1].X, 0.0),
								new Point2D(intersections[i + 2].X, 0.0),
								new Point2D(intersections[i + 2].X, (double)pCSlab.Thickness),
								new Point2D(intersections[i + 1].X, (double)pCSlab.Thickness)
							};
							DxfLwPolyline openingSection = new DxfLwPolyline(opening);
							openingSection.Layer = modelBase.GetLayer(XBConfig.PCBoundaryOpeningSection);
							openingSection.Closed = true;
							sectionEntities.Add(openingSection);
						}
						// Cross bars have Normal.X exactly 1 and a plan Y strictly inside the
						// band. One representative is drawn from its "-Front" block at (X, Z).
						List<StraightRebar> crossBars = (from x in pCSlab.Rebars.FindAll(x => x.Center.Y.Feet2Mm(2) < horizontal[band] && x.Center.Y.Feet2Mm(2) > horizontal[band + 1])
													 where x.Normal.X == 1.0
													 select x).ToList();
						if (crossBars.Count > 0)
						{
							// Bars inside this stretch are preferred, and the longest of them is
							// chosen.
							StraightRebar straightRebar = crossBars.OrderByDescending(delegate (StraightRebar x)
							{
								if (x.Center.X.Feet2Mm(2) > intersections[i].X && x.Center.X.Feet2Mm(2) < intersections[i + 1].X)
								{
									return 0;
								}
								return 1;
							}).ThenBy(x => x.Length).Last();
							key = straightRebar.Center.Y.Feet2Mm(2);
							string name = straightRebar.GetBlockName() + "-Front";
							DxfBlock block = modelBase.GetBlock(name);
							Point2D barPoint = new Point2D(straightRebar.Center.X.Feet2Mm(2), straightRebar.Center.Z.Feet2Mm(2));
							// A bar that runs past the stretch adds its end as an extra station,
							// so the chain shows the projection. Example: a 1200 bar centred at X
							// 500, in a stretch from 0 to 1000, ends at −100 and 1100, and both
							// ends become stations.
							if (barPoint.X - (double)straightRebar.Length / 2.0 < sectionBoundary[0].X)
							{
								dimX.Add(barPoint.X - (double)straightRebar.Length / 2.0);
							}
							if (barPoint.X + (double)straightRebar.Length / 2.0 > sectionBoundary[1].X)
							{
								dimX.Add(barPoint.X + (double)straightRebar.Length / 2.0);
							}
							DxfInsert barInsert = new DxfInsert(block, barPoint);
							barInsert.Layer = modelBase.GetLayer(XBConfig.PCRebarX);
							sectionEntities.Add(barInsert);
						}
						// Bars with Normal.Y exactly 1 and a plan X strictly inside the stretch
						// are cut across. Each is drawn from its "-Side" block at (X, Z).
						List<StraightRebar> alongBars = (from x in pCSlab.Rebars.FindAll(x => x.Center.X.Feet2Mm(2) > sectionBoundary[0].X && x.Center.X.Feet2Mm(2) < sectionBoundary[1].X)
													 where x.Normal.Y == 1.0
													 select x).ToList();
						alongBars.ForEach(delegate (StraightRebar x)
						{
							DxfBlock sideBlock = modelBase.GetBlock(x.GetBlockName() + "-Side");
							Point2D sidePoint = new Point2D(x.Center.X.Feet2Mm(2), x.Center.Z.Feet2Mm(2));
							DxfInsert sideInsert = new DxfInsert(sideBlock, sidePoint);
							sideInsert.Layer = modelBase.GetLayer(XBConfig.PCRebarY);
							sectionEntities.Add(sideInsert);
						});
						// The first truss's Normal decides the case for every truss, and First
						// needs at least one truss. When trusses run along X, one truss in the
						// band is drawn lengthwise at height Offset, and its two ends become
						// stations.
						if (pCSlab.TrussRebars.First().Normal.X == 1.0)
						{
							List<TrussRebar> bandTrusses = pCSlab.TrussRebars.FindAll(x => x.Center.Y.Feet2Mm(2) < horizontal[band] && x.Center.Y.Feet2Mm(2) >= horizontal[band + 1]).ToList();
							if (bandTrusses.Count > 0)
							{
								// The band test here includes its lower bound, unlike the
								// cross-bar test. If no truss in the band lies inside the stretch,
								// First throws, and the try ends the stretch after the bars
								// already drawn.
								TrussRebar trussRebar = bandTrusses.First(x => x.Center.X.Feet2Mm(2) > sectionBoundary[0].X && x.Center.X.Feet2Mm(2) < sectionBoundary[1].X);
								key = trussRebar.Center.Y.Feet2Mm(2);
								string trussName = trussRebar.GetBlockName() + "-Front";
								DxfBlock trussBlock = modelBase.GetBlock(trussName);
								Point2D trussPoint = new Point2D(trussRebar.Center.X.Feet2Mm(2), (double)trussRebar.Offset);
								dimX.Add(trussPoint.X - trussRebar.Length / 2.0);
								dimX.Add(trussPoint.X + trussRebar.Length / 2.0);
								DxfInsert trussInsert = new DxfInsert(trussBlock, trussPoint);
								trussInsert.Layer = modelBase.GetLayer(XBConfig.PCTruss);
								sectionEntities.Add(trussInsert);
							}
						}
						else
						{
							// Otherwise every truss with its plan X inside the stretch is cut
							// across and drawn from its "-Side" block at height Offset. Each one's
							// X becomes a station.
							List<TrussRebar> stretchTrusses = pCSlab.TrussRebars.FindAll(x => x.Center.X.Feet2Mm(2) > sectionBoundary[0].X && x.Center.X.Feet2Mm(2) < sectionBoundary[1].X).ToList();
							stretchTrusses.ForEach(delegate (TrussRebar x)
							{
								DxfBlock sideBlock = modelBase.GetBlock(x.GetBlockName() + "-Side");
								Point2D sidePoint = new Point2D(x.Center.X.Feet2Mm(2), (double)x.Offset);
								dimX.Add(sidePoint.X);
								DxfInsert sideInsert = new DxfInsert(sideBlock, sidePoint);
								sideInsert.Layer = modelBase.GetLayer(XBConfig.PCTruss);
								sectionEntities.Add(sideInsert);
							});
						}
					}
					catch (Exception)
					{
					}
				}
				// Stations from all stretches of the band are sorted and deduplicated before the
				// chain is built.
				dimX = dimX.OrderBy(x => x).Distinct().ToList();
				// origin moves down 800 for each band after the first, so band b uses origin minus
				// 800·b. Only the explicit text points use it; the dimension geometry stays local.
				if (band > 0)
				{
					origin += new Vector2D(0.0, -800.0);
				}
				// With more than three stations, a first or last segment of 150 or less gets its
				// text placed 50 beyond its outer end, in absolute coordinates. Wider end segments
				// and all middle segments use default placement. With three or fewer stations,
				// every segment is a plain linear dimension.
				if (dimX.Count > 3)
				{
					for (int j = 0; j < dimX.Count - 1; j++)
					{
						if (j == 0)
						{
							if (dimX[j + 1] - dimX[j] <= 150.0)
							{
								sectionEntities.Add(DrawEx.AlignedDimension(new Point2D(dimX[j], (double)pCSlab.Thickness), new Point2D(dimX[j + 1], (double)pCSlab.Thickness), 200.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(origin.X + dimX[j] - 50.0, origin.Y + (double)pCSlab.Thickness + 200.0 + 51.0), 1.0));
							}
							else
							{
								sectionEntities.Add(DrawEx.AlignedDimension(new Point2D(dimX[j], (double)pCSlab.Thickness), new Point2D(dimX[j + 1], (double)pCSlab.Thickness), 200.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
							}
						}
						else if (j == dimX.Count - 2)
						{
							if (dimX[j + 1] - dimX[j] <= 150.0)
							{
								sectionEntities.Add(DrawEx.AlignedDimension(new Point2D(dimX[j], (double)pCSlab.Thickness), new Point2D(dimX[j + 1], (double)pCSlab.Thickness), 200.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(origin.X + dimX[j + 1] + 50.0, origin.Y + (double)pCSlab.Thickness + 200.0 + 51.0), 1.0));
							}
							else
							{
								sectionEntities.Add(DrawEx.AlignedDimension(new Point2D(dimX[j], (double)pCSlab.Thickness), new Point2D(dimX[j + 1], (double)pCSlab.Thickness), 200.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
							}
						}
						else
						{
							DxfDimension.Linear aligned = new DxfDimension.Linear(modelBase.DimSubStyle);
							aligned.Layer = modelBase.GetLayer(XBConfig.PCDim);
							aligned.DimensionLineLocation = new Point2D(dimX[j], (double)(pCSlab.Thickness + 200));
							aligned.ExtensionLine1StartPoint = new Point2D(dimX[j], (double)pCSlab.Thickness);
							aligned.ExtensionLine2StartPoint = new Point2D(dimX[j + 1], (double)pCSlab.Thickness);
							sectionEntities.Add(aligned);
						}
					}
				}
				else
				{
					for (int j = 0; j < dimX.Count - 1; j++)
					{
						sectionEntities.Add(new DxfDimension.Linear(modelBase.DimSubStyle)
						{
							Layer = modelBase.GetLayer(XBConfig.PCDim),
							DimensionLineLocation = new Point2D(dimX[j], (double)(pCSlab.Thickness + 200)),
							ExtensionLine1StartPoint = new Point2D(dimX[j], (double)pCSlab.Thickness),
							ExtensionLine2StartPoint = new Point2D(dimX[j + 1], (double)pCSlab.Thickness)
						});
					}
				}
				// The thickness is dimensioned vertically, 150 left of the first station. Reading
				// dimX[0] needs at least one stretch that recorded its stations.
				sectionEntities.Add(new DxfDimension.Linear(modelBase.DimSubStyle)
				{
					Layer = modelBase.GetLayer(XBConfig.PCDim),
					DimensionLineLocation = new Point2D(dimX[0] - 150.0, 0.0),
					ExtensionLine1StartPoint = new Point2D(dimX[0], 0.0),
					ExtensionLine2StartPoint = new Point2D(dimX[0], (double)pCSlab.Thickness),
					Rotation = new Vector2D(0.0, 1.0).GetAngle()
				});
				// Dictionary.Add throws on a duplicate key, for example when two bands pick bars
				// at the same Y. The band's lower breakpoint is then used as the key instead.
				try
				{
					result.Add(key, sectionEntities);
				}
				catch (Exception)
				{
					result.Add(horizontal[band + 1], sectionEntities);
				}
			}
			return result;
		}
		//获取PCslab 垂直剖面图所有的图元
		public static Dictionary<double, List<DxfEntity>> VerticalSections(this PCSlab pCSlab, ModelBase modelBase, Point2D origin)
		{
			// Mirrors HorizontalSections with plan X and Y swapped. Bands are cut at X breakpoints
			// and probed by a ray along +Y from Y = −300. Each section's horizontal axis is
			// Thickness − Z and its vertical axis is plan Y, and blocks are rotated to the Y axis
			// to match.
			Dictionary<double, List<DxfEntity>> result = new Dictionary<double, List<DxfEntity>>();
			List<List<Point2D>> top = pCSlab.GetTop();
			List<Point2D> outline = top[0];
			List<double> vertical = (from x in outline
									 select x.X).ToList();
			vertical.AddRange(pCSlab.CircleOpenings.SelectMany(x => new double[]
			{
				x.Left,
				(double)x.Left + 2.0 * x.Radius
			}));
			vertical.AddRange(top.GetRange(1, top.Count - 1).SelectMany(x => new double[]
			{
				x.Min(p => p.X),
				x.Max(p => p.X)
			}));
			// Sorted descending, so the bands run from the largest X toward X = 0.
			vertical = (from x in vertical.Distinct()
						orderby x descending
						select x).ToList();
			for (int band = 0; band < vertical.Count - 1; band++)
			{
				List<DxfEntity> sectionEntities = new List<DxfEntity>();
				double key = vertical[band];
				List<double> dimY = new List<double>();
				// Intersections are sorted by Y and paired the same way: i to i + 1 is concrete,
				// and i + 1 to i + 2 is an opening.
				Ray2D ray = new Ray2D(new Point2D((vertical[band] + vertical[band + 1]) / 2.0, -300.0), Vector2D.YAxis);
				List<Point2D> intersections = (from x in top.SelectMany(l => DxfExtensions.GetIntersection(l, ray))
											   orderby x.Y
											   select x).ToList();
				int count = intersections.Count;
				for (int i = 0; i < count; i = i + 2)
				{
					try
					{
						List<ClipperLib.IntPoint> sectionBoundary = new List<ClipperLib.IntPoint>(4)
						{
							new ClipperLib.IntPoint(0.0, intersections[i].Y),
							new ClipperLib.IntPoint(0.0, intersections[i + 1].Y),
							new ClipperLib.IntPoint((double)pCSlab.Thickness, intersections[i + 1].Y),
							new ClipperLib.IntPoint((double)pCSlab.Thickness, intersections[i].Y)
						};
						// Chamfers whose location line runs exactly along plan X, centred in this
						// stretch's Y range, are cut out. Their profile points are mapped to
						// (Thickness − Z, Y) to match the section axes.
						List<List<ClipperLib.IntPoint>> clips = (from x in pCSlab.Chamfers
																 where x.LocationLine.Direction.X == 1.0 || x.LocationLine.Direction.X == -1.0
																 where x.LocationLine.CenterPoint().Y.Feet2Mm(2) >= intersections[i].Y && x.LocationLine.CenterPoint().Y.Feet2Mm(2) <= intersections[i + 1].Y
																 select x.Profiles.Select(delegate (Autodesk.Revit.DB.Line l)
																 {
																	 Autodesk.Revit.DB.XYZ endPoint = l.GetEndPoint(0);
																	 return new ClipperLib.IntPoint(pCSlab.Thickness - endPoint.Z.Feet2Mm(2), endPoint.Y.Feet2Mm(2));
																 }).ToList()).ToList();
						ClipperLib.Clipper clipper = new ClipperLib.Clipper();
						clipper.AddPath(sectionBoundary, ClipperLib.PolyType.ptSubject, true);
						clipper.AddPaths(clips, ClipperLib.PolyType.ptClip, true);
						List<List<ClipperLib.IntPoint>> solution = new List<List<ClipperLib.IntPoint>>();
						clipper.Execute(ClipperLib.ClipType.ctDifference, solution, ClipperLib.PolyFillType.pftEvenOdd);
						dimY.Add(intersections[i].Y);
						dimY.Add(intersections[i + 1].Y);
						DxfLwPolyline section = new DxfLwPolyline((from x in solution[0]
																		 select new Point2D(x.X, x.Y)).ToList());
						section.Layer = modelBase.GetLayer(XBConfig.PCBoundarySection);
						section.Closed = true;
						sectionEntities.Add(section);
						if (i + 2 < count)
						{
							List<Point2D> opening = new List<Point2D>(4)
							{
								new Point2D(0.0, intersections[i + 1].Y),
								new Point2D(0.0, intersections[i + 2].Y),
								new Point2D((double)pCSlab.Thickness, intersections[i + 2].Y),
								new Point2D((double)pCSlab.Thickness, intersections[i + 1].Y)
							};
							DxfLwPolyline openingSection = new DxfLwPolyline(opening);
							openingSection.Layer = modelBase.GetLayer(XBConfig.PCBoundaryOpeningSection);
							openingSection.Closed = true;
							sectionEntities.Add(openingSection);
						}
						List<StraightRebar> crossBars = (from x in pCSlab.Rebars.FindAll(x => x.Center.X.Feet2Mm(2) < vertical[band] && x.Center.X.Feet2Mm(2) > vertical[band + 1])
													 where x.Normal.Y == 1.0
													 select x).ToList();
						if (crossBars.Count > 0)
						{
							// As in the horizontal case, bars inside this stretch are preferred,
							// and the longest of them is chosen.
							StraightRebar straightRebar = crossBars.OrderByDescending(delegate (StraightRebar x)
							{
								if (x.Center.Y.Feet2Mm(2) > intersections[i].Y && x.Center.Y.Feet2Mm(2) < intersections[i + 1].Y)
								{
									return 0;
								}
								return 1;
							}).ThenBy(x => x.Length).Last();
							key = straightRebar.Center.X.Feet2Mm(2);
							string name = straightRebar.GetBlockName() + "-Front";
							DxfBlock block = modelBase.GetBlock(name);
							// The bar is placed at (Thickness − Z, Y). As in the horizontal case,
							// ends that pass the stretch become extra stations.
							Point2D barPoint = new Point2D((double)pCSlab.Thickness - straightRebar.Center.Z.Feet2Mm(2), straightRebar.Center.Y.Feet2Mm(2));
							if (barPoint.Y - (double)straightRebar.Length / 2.0 < sectionBoundary[0].Y)
							{
								dimY.Add(barPoint.Y - (double)straightRebar.Length / 2.0);
							}
							if (barPoint.Y + (double)straightRebar.Length / 2.0 > sectionBoundary[1].Y)
							{
								dimY.Add(barPoint.Y + (double)straightRebar.Length / 2.0);
							}
							DxfInsert barInsert = new DxfInsert(block, barPoint);
							barInsert.Layer = modelBase.GetLayer(XBConfig.PCRebarY);
							barInsert.Rotation = new Vector2D(0.0, 1.0).GetAngle();
							sectionEntities.Add(barInsert);
						}
						List<StraightRebar> alongBars = (from x in pCSlab.Rebars.FindAll(x => x.Center.Y.Feet2Mm(2) > sectionBoundary[0].Y && x.Center.Y.Feet2Mm(2) < sectionBoundary[1].Y)
													 where x.Normal.X == 1.0
													 select x).ToList();
						alongBars.ForEach(delegate (StraightRebar x)
						{
							DxfBlock sideBlock = modelBase.GetBlock(x.GetBlockName() + "-Side");
							Point2D sidePoint = new Point2D((double)pCSlab.Thickness - x.Center.Z.Feet2Mm(2), x.Center.Y.Feet2Mm(2));
							DxfInsert sideInsert = new DxfInsert(sideBlock, sidePoint);
							sideInsert.Layer = modelBase.GetLayer(XBConfig.PCRebarX);
							sideInsert.Rotation = new Vector2D(0.0, 1.0).GetAngle();
							sectionEntities.Add(sideInsert);
						});
						// Here the test is whether trusses run along Y. The band test excludes the
						// lower bound, and the picking test lets a truss's Y equal the stretch's
						// upper end.
						if (pCSlab.TrussRebars.First().Normal.Y == 1.0)
						{
							List<TrussRebar> bandTrusses = pCSlab.TrussRebars.FindAll(x => x.Center.X.Feet2Mm(2) < vertical[band] && x.Center.X.Feet2Mm(2) > vertical[band + 1]).ToList();
							if (bandTrusses.Count > 0)
							{
								TrussRebar trussRebar = bandTrusses.First(x => x.Center.Y.Feet2Mm(2) > sectionBoundary[0].Y && x.Center.Y.Feet2Mm(2) <= sectionBoundary[1].Y);
								key = trussRebar.Center.X.Feet2Mm(2);
								string trussName = trussRebar.GetBlockName() + "-Front";
								DxfBlock trussBlock = modelBase.GetBlock(trussName);
								// The truss height Offset becomes Thickness − Offset on the
								// section's horizontal axis.
								Point2D trussPoint = new Point2D((double)(pCSlab.Thickness - trussRebar.Offset), trussRebar.Center.Y.Feet2Mm(2));
								dimY.Add(trussPoint.Y - trussRebar.Length / 2.0);
								dimY.Add(trussPoint.Y + trussRebar.Length / 2.0);
								DxfInsert trussInsert = new DxfInsert(trussBlock, trussPoint);
								trussInsert.Layer = modelBase.GetLayer(XBConfig.PCTruss);
								trussInsert.Rotation = new Vector2D(0.0, 1.0).GetAngle();
								sectionEntities.Add(trussInsert);
							}
						}
						else
						{
							List<TrussRebar> stretchTrusses = pCSlab.TrussRebars.FindAll(x => x.Center.Y.Feet2Mm(2) > sectionBoundary[0].Y && x.Center.Y.Feet2Mm(2) < sectionBoundary[1].Y).ToList();
							stretchTrusses.ForEach(delegate (TrussRebar x)
							{
								DxfBlock sideBlock = modelBase.GetBlock(x.GetBlockName() + "-Side");
								Point2D sidePoint = new Point2D((double)(pCSlab.Thickness - x.Offset), x.Center.Y.Feet2Mm(2));
								dimY.Add(sidePoint.Y);
								DxfInsert sideInsert = new DxfInsert(sideBlock, sidePoint);
								sideInsert.Layer = modelBase.GetLayer(XBConfig.PCTruss);
								sideInsert.Rotation = new Vector2D(0.0, 1.0).GetAngle();
								sectionEntities.Add(sideInsert);
							});
						}
					}
					catch (Exception)
					{
					}
				}
				dimY = dimY.OrderBy(x => x).Distinct().ToList();
				// origin moves 600 to the right for each band after the first. Only the explicit
				// text points use it.
				if (band > 0)
				{
					origin += new Vector2D(600.0, 0.0);
				}
				// Uses the same chain rules as the horizontal case, drawn 150 left of X = 0 and
				// rotated to Y. Short end segments get their text 50 beyond their outer end.
				if (dimY.Count > 3)
				{
					for (int j = 0; j < dimY.Count - 1; j++)
					{
						if (j == 0)
						{
							if (dimY[j + 1] - dimY[j] <= 150.0)
							{
								sectionEntities.Add(DrawEx.AlignedDimension(new Point2D(0.0, dimY[j]), new Point2D(0.0, dimY[j + 1]), -150.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(origin.X - 150.0 - 51.0, origin.Y + dimY[j] - 50.0), 1.0));
							}
							else
							{
								sectionEntities.Add(DrawEx.AlignedDimension(new Point2D(0.0, dimY[j]), new Point2D(0.0, dimY[j + 1]), -150.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
							}
						}
						else if (j == dimY.Count - 2)
						{
							if (dimY[j + 1] - dimY[j] <= 150.0)
							{
								sectionEntities.Add(DrawEx.AlignedDimension(new Point2D(0.0, dimY[j]), new Point2D(0.0, dimY[j + 1]), -150.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(origin.X - 150.0 - 51.0, origin.Y + dimY[j + 1] + 50.0), 1.0));
							}
							else
							{
								sectionEntities.Add(DrawEx.AlignedDimension(new Point2D(0.0, dimY[j]), new Point2D(0.0, dimY[j + 1]), -150.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
							}
						}
						else
						{
							DxfDimension.Linear aligned = new DxfDimension.Linear(modelBase.DimSubStyle);
							aligned.Layer = modelBase.GetLayer(XBConfig.PCDim);
							aligned.DimensionLineLocation = new Point2D(-150.0, dimY[j]);
							aligned.ExtensionLine1StartPoint = new Point2D(0.0, dimY[j]);
							aligned.ExtensionLine2StartPoint = new Point2D(0.0, dimY[j + 1]);
							aligned.Rotation = Vector2D.YAxis.GetAngle();
							sectionEntities.Add(aligned);
						}
					}
				}
				else
				{
					for (int j = 0; j < dimY.Count - 1; j++)
					{
						DxfDimension.Linear linear = new DxfDimension.Linear(modelBase.DimSubStyle);
						linear.Layer = modelBase.GetLayer(XBConfig.PCDim);
						linear.DimensionLineLocation = new Point2D(-150.0, dimY[j]);
						linear.ExtensionLine1StartPoint = new Point2D(0.0, dimY[j]);
						linear.ExtensionLine2StartPoint = new Point2D(0.0, dimY[j + 1]);
						linear.Rotation = Vector2D.YAxis.GetAngle();
						sectionEntities.Add(linear);
					}
				}
				// The thickness is dimensioned across the section, 300 above Y = Width, rather
				// than next to the stations.
				sectionEntities.Add(new DxfDimension.Linear(modelBase.DimSubStyle)
				{
					Layer = modelBase.GetLayer(XBConfig.PCDim),
					DimensionLineLocation = new Point2D(0.0, (double)(pCSlab.Width + 300)),
					ExtensionLine1StartPoint = new Point2D(0.0, (double)pCSlab.Width),
					ExtensionLine2StartPoint = new Point2D((double)pCSlab.Thickness, (double)pCSlab.Width)
				});
				try
				{
					result.Add(key, sectionEntities);
				}
				catch (Exception)
				{
					result.Add(vertical[band + 1], sectionEntities);
				}
			}
			return result;
		}
		//获取电气箱的Dims
		public static List<DxfDimension> GetElectricalBoxDims(this PCSlab pCSlab, ModelBase modelBase)
		{
			// Each box gets two dimensions: one to the nearer end in X and one to the nearer side
			// in Y. Example: on a 3000 × 1200 slab, a box at (2000, 300) is measured from X 3000
			// and from Y 0. A box exactly at mid-length is measured from 0, because the test is
			// strictly greater.
			List<DxfDimension> dims = new List<DxfDimension>();
			foreach (ElectricalBox box in pCSlab.ElectricalBoxs)
			{
				Point3D location = box.Location.GetPoint3D();
				int edgeX = (location.X > pCSlab.Length * 0.5) ? pCSlab.Length : 0;
				int edgeY = (location.Y > pCSlab.Width * 0.5) ? pCSlab.Width : 0;
				dims.Add(DrawEx.AlignedDimension(new Point2D(edgeX, location.Y), new Point2D(location.X, location.Y), 200.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
				dims.Add(DrawEx.AlignedDimension(new Point2D(location.X, edgeY), new Point2D(location.X, location.Y), -200.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
			}
			return dims;
		}
		public static List<DxfEntity> GetTrussHangPoints(this PCSlab pCSlab, ModelBase modelBase)
		{
			List<DxfEntity> list = new List<DxfEntity>();
			// The edge distance is chosen from the longer slab side, and the same value is passed
			// to GetTrussDims as the full length.
			int num = (pCSlab.Length > pCSlab.Width) ? pCSlab.Length : pCSlab.Width;
			int Toedge = PCSlabExtensions.TrussHangPointToEdge(num);
			// The direction of the first truss decides the layout for all trusses. The rest are
			// assumed parallel to it. A slab without trusses has no hanging points.
			if (pCSlab.TrussRebars.Count == 0)
			{
				return list;
			}
			// Trusses count as running along X when the first one's Normal.X exceeds 0.99. They
			// are then sorted by Y, and the outermost two get hanging points.
			if (pCSlab.TrussRebars.First<TrussRebar>().Normal.X > 0.99)
			{
				List<TrussRebar> trusses = (from x in pCSlab.TrussRebars
											orderby x.Center.Y
											select x).ToList<TrussRebar>();
				TrussRebar truss = trusses.First<TrussRebar>();
				list.AddRange(PCSlabExtensions.GetTrussDims(truss, Toedge, num, modelBase));
				TrussRebar truss2 = trusses.Last<TrussRebar>();
				list.AddRange(PCSlabExtensions.GetTrussDims(truss2, Toedge, num, modelBase));
				// Y positions are truncated to int before counting distinct values. With more than
				// four, the truss whose Y is nearest half of Width gets hanging points as well.
				if ((from x in (from x in pCSlab.TrussRebars
								select (int)x.Center.GetPoint3D().Y).ToList<int>()
					 select x).Distinct<int>().Count<int>() > 4)
				{
					TrussRebar truss3 = (from x in pCSlab.TrussRebars
										 orderby Math.Abs((double)pCSlab.Width * 0.5 - x.Center.GetPoint3D().Y)
										 select x).First<TrussRebar>();
					list.AddRange(PCSlabExtensions.GetTrussDims(truss3, Toedge, num, modelBase));
				}
			}
			else
			{
				// Otherwise trusses are sorted by X, and the same first, last and middle choice is
				// made across Length.
				List<TrussRebar> trusses = (from x in pCSlab.TrussRebars
											orderby x.Center.X
											select x).ToList<TrussRebar>();
				TrussRebar truss = trusses.First<TrussRebar>();
				list.AddRange(PCSlabExtensions.GetTrussDims(truss, Toedge, num, modelBase));
				TrussRebar truss2 = trusses.Last<TrussRebar>();
				list.AddRange(PCSlabExtensions.GetTrussDims(truss2, Toedge, num, modelBase));
				if ((from x in (from x in pCSlab.TrussRebars
								select (int)x.Center.GetPoint3D().X).ToList<int>()
					 select x).Distinct<int>().Count<int>() > 4)
				{
					TrussRebar truss3 = (from x in pCSlab.TrussRebars
										 orderby Math.Abs((double)pCSlab.Length * 0.5 - x.Center.GetPoint3D().X)
										 select x).First<TrussRebar>();
					list.AddRange(PCSlabExtensions.GetTrussDims(truss3, Toedge, num, modelBase));
				}
			}
			return list;
		}
		public static List<DxfEntity> GetTrussDims(TrussRebar truss, int Toedge, int maxlen, ModelBase modelBase)
		{
			List<DxfEntity> entities = new List<DxfEntity>();
			// Works along the truss's Normal. The first point sits 100 in from one end, and Length
			// / 2 is integer division: a 3100 truss starts 1450 back from its centre.
			Vector3D direction = new Vector3D(truss.Normal.X, truss.Normal.Y, truss.Normal.Z);
			Point3D firstPoint3D = truss.Center.GetPoint3D() - Vector3D.Multiply(direction, (double)(truss.Length / 2 - 100));
			// The hanging span runs from 100 mm inside one end to a point a whole number of 200 mm
			// steps further on. If (Length − 100) is not a multiple of 200, it is shortened by
			// 100. For example, Length 3100 gives 3000 % 200 = 100, so trim = −100 and the far
			// point lies 2900 mm from the start.
			int trim = ((truss.Length - 100) % 200 == 0) ? 0 : -100;
			Point3D lastPoint3D = firstPoint3D + Vector3D.Multiply(direction, (double)(truss.Length - 100 + trim));
			// The casts drop Z, so the rest of the method works in plan.
			Point2D firstPoint = (Point2D)firstPoint3D;
			Point2D lastPoint = (Point2D)lastPoint3D;
			if (direction.X > 0.99)
			{
				// A first point closer to the start than Toedge is pushed inward by whole 200
				// steps, rounded to nearest. Example: Toedge 750 and first X 100 give 650 × 0.005
				// = 3.25, so 3 steps and X 700. Math.Round rounds halves to even, so 2.5 becomes
				// 2.
				if (firstPoint3D.X < Toedge)
				{
					int steps = (int)Math.Round((Toedge - firstPoint3D.X) * 0.005);
					firstPoint += Vector2D.Multiply((Vector2D)direction, steps * 200);
				}
				// A far point within Toedge of maxlen is pulled back the same way. Example: maxlen
				// 3000, Toedge 750 and last X 2900 give 650 × 0.005 = 3.25, so it moves back 600
				// to 2300.
				if (maxlen - Toedge < lastPoint.X)
				{
					int steps = (int)Math.Round((lastPoint.X - (maxlen - Toedge)) * 0.005);
					lastPoint -= Vector2D.Multiply((Vector2D)direction, steps * 200);
				}
				List<double> hangXs = new List<double>();
				hangXs.Add(firstPoint.X);
				// A middle point is added only when maxlen exceeds 3400 and the truss length
				// exceeds 3300. An even step count uses the midpoint, and an odd count uses the
				// midpoint minus 100, which keeps it on the 200 grid from the first point.
				// Example: 700 to 4300 is 18 steps, giving 2500; 700 to 4100 is 17 steps, giving
				// 2300.
				if ((double)maxlen > 3400.0 && (double)truss.Length > 3300.0)
				{
					int steps = (int)(lastPoint.X - firstPoint.X) / 200;
					if (steps % 2 == 0)
					{
						hangXs.Add(Point2D.GetMidPoint(lastPoint, firstPoint).X);
					}
					else
					{
						hangXs.Add(Point2D.GetMidPoint(lastPoint, firstPoint).X - 100.0);
					}
				}
				hangXs.Add(lastPoint.X);
				// Each hanging point is a block insert at three-quarter scale on the truss line.
				foreach (double hangX in hangXs)
				{
					DxfInsert hangPoint = new DxfInsert(modelBase.GetBlock(XBConfig.PCSlabHangPoint), new Point3D(hangX, firstPoint.Y, 0.0));
					hangPoint.Layer = modelBase.GetLayer(XBConfig.PCDim);
					hangPoint.ScaleFactor = new Vector3D(0.75, 0.75, 0.75);
					entities.Add(hangPoint);
				}
				// The chain runs from 0 through each hanging point to maxlen, 200 off the truss
				// line, so it shows both edge distances and the spacing between points.
				hangXs.Insert(0, 0.0);
				hangXs.Add(maxlen);
				for (int i = 0; i < hangXs.Count - 1; i++)
				{
					entities.Add(DrawEx.AlignedDimension(new Point2D(hangXs[i], firstPoint.Y), new Point2D(hangXs[i + 1], firstPoint.Y), 200.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
				}
			}
			else
			{
				// The Y-direction case repeats these steps along Y. Its hanging-point blocks are
				// turned by π/2, and its chain uses offset −200.
				if (firstPoint3D.Y < Toedge)
				{
					int steps = (int)Math.Round((Toedge - firstPoint3D.Y) * 0.005);
					firstPoint += Vector2D.Multiply((Vector2D)direction, steps * 200);
				}
				if (maxlen - Toedge < lastPoint.Y)
				{
					int steps = (int)Math.Round((lastPoint.Y - (maxlen - Toedge)) * 0.005);
					lastPoint -= Vector2D.Multiply((Vector2D)direction, steps * 200);
				}
				List<double> hangYs = new List<double>();
				hangYs.Add(firstPoint.Y);
				if ((double)maxlen > 3400.0 && (double)truss.Length > 3300.0)
				{
					int steps = (int)(lastPoint.Y - firstPoint.Y) / 200;
					if (steps % 2 == 0)
					{
						hangYs.Add(Point2D.GetMidPoint(lastPoint, firstPoint).Y);
					}
					else
					{
						hangYs.Add(Point2D.GetMidPoint(lastPoint, firstPoint).Y - 100.0);
					}
				}
				hangYs.Add(lastPoint.Y);
				foreach (double hangY in hangYs)
				{
					DxfInsert hangPoint = new DxfInsert(modelBase.GetBlock(XBConfig.PCSlabHangPoint), new Point3D(firstPoint.X, hangY, 0.0));
					hangPoint.Layer = modelBase.GetLayer(XBConfig.PCDim);
					hangPoint.ScaleFactor = new Vector3D(0.75, 0.75, 0.75);
					hangPoint.Rotation = 1.5707963267948966;
					entities.Add(hangPoint);
				}
				hangYs.Insert(0, 0.0);
				hangYs.Add(maxlen);
				for (int j = 0; j < hangYs.Count - 1; j++)
				{
					entities.Add(DrawEx.AlignedDimension(new Point2D(firstPoint.X, hangYs[j]), new Point2D(firstPoint.X, hangYs[j + 1]), -200.0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
				}
			}
			return entities;
		}

		//按长度给出距离边的吊点距离
		public static int TrussHangPointToEdge(int SlabLength)
		{
			// A step table of edge distance by length, with each upper bound inclusive. It is not
			// monotonic: 3000 gives 750, 4000 gives 600 and 7000 gives 800. Every branch replaces
			// the initial 500.
			int result2 = 500;
			if (SlabLength <= 2000)
			{
				result2 = 500;
			}
			else if (SlabLength <= 2900)
			{
				result2 = 600;
			}
			else if (SlabLength <= 3200)
			{
				result2 = 750;
			}
			else if (SlabLength <= 3400)
			{
				result2 = 800;
			}
			else if (SlabLength <= 4600)
			{
				result2 = 600;
			}
			else if (SlabLength <= 5000)
			{
				result2 = 750;
			}
			else if (SlabLength <= 6000)
			{
				result2 = 1000;
			}
			else
			{
				result2 = 800;
			}
			return result2;
		}
		#endregion

		#region 画料单
		/// <summary>
		/// Writes the material schedule below pointMaterial: a header block, one 300-high row per
		/// truss group, an optional electrical-box row and a concrete-volume row, then the grid
		/// lines.
		/// </summary>
		public static Point2D AddMaterialTable(this PCSlab pCSlab, ModelBase modelBase, Point2D pointMaterial)
		{
			Point2D result = pointMaterial;
			Vector2D v = new Vector2D(0.0, -300.0);
			modelBase.AddEntity(pointMaterial, new DxfInsert(modelBase.GetBlock(XBConfig.PCMaterialList))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			// Rows start 520 below the header insertion point. Row i's text is centred at −i·300 −
			// 150.
			pointMaterial -= new Vector2D(0.0, 520.0);
			// Trusses are grouped by both Height and Length, so equal heights with different
			// lengths get separate rows. GroupBy keeps the order in which each key first appears.
			var trussGroups = from x in pCSlab.TrussRebars
							 group x by new
							 {
								 Height = x.Height,
								 Length = x.Length
							 };
			for (int i = 0; i < trussGroups.Count(); i++)
			{
				// Texts are added against pointMaterial with positions relative to it. Inserts and
				// lines are built at pointMaterial plus an offset and added against Point2D.Zero.
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Text = string.Format("H{0}", trussGroups.ElementAt(i).Key.Height),
					Style = modelBase.DimTextStyle,
					Layer = modelBase.GetLayer(XBConfig.PCText),
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-3450.0, (double)(-i * 300 - 150), 0.0))
				});
				// The header text is "D" followed by Length / 100 in integer division, so a 3150
				// truss shows D31.
				modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetHeader(string.Format("D{0}", trussGroups.ElementAt(i).Key.Length / 100), ModelBase.HeaderRadius, ModelBase.HeaderTrussText), pointMaterial + new Vector2D(-3050.0, (double)(-i * 300 - 150)))
				{
					Layer = modelBase.GetLayer(XBConfig.PCText)
				});
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Text = "桁架筋",
					Style = modelBase.DimTextStyle,
					Layer = modelBase.GetLayer(XBConfig.PCText),
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-2575.0, (double)(-i * 300 - 150), 0.0))
				});
				modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(XBConfig.PCTrusslegend), pointMaterial + new Vector2D(-2100.0, (double)(-i * 300 - 150)))
				{
					Layer = modelBase.GetLayer(XBConfig.PCText)
				});
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Text = string.Format("{0}", trussGroups.ElementAt(i).Count()),
					Style = modelBase.DimTextStyle,
					Layer = modelBase.GetLayer(XBConfig.PCText),
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-1700.0, (double)(-i * 300 - 150), 0.0))
				});
				// The summary shows Height, Length, one truss's GetQuality passed through
				// Round(2), the count, and that quality times the count, rounded after the
				// multiplication.
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Text = string.Format("H={0},L={1},m={2}x{3}={4}", new object[]
					{
						trussGroups.ElementAt(i).Key.Height,
						trussGroups.ElementAt(i).Key.Length,
						trussGroups.ElementAt(i).First().GetQuality().Round(2),
						trussGroups.ElementAt(i).Count(),
						(trussGroups.ElementAt(i).First().GetQuality() * (double)trussGroups.ElementAt(i).Count()).Round(2)
					}),
					Style = modelBase.DimTextStyle,
					Layer = modelBase.GetLayer(XBConfig.PCText),
					HorizontalAlignment = TextHorizontalAlignment.Left,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-1450.0, (double)(-i * 300 - 150), 0.0))
				});
			}
			// After the truss rows, pointMaterial drops by one row per group. The divider at −3250
			// then spans back up across those rows.
			pointMaterial += (double)trussGroups.Count() * v;
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-3250.0, 0.0), pointMaterial + new Vector2D(-3250.0, trussGroups.Count() * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			// The box row is written only when the slab has boxes, and it shows their total count
			// in a single row.
			if (pCSlab.ElectricalBoxs.Count > 0)
			{
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Text = "X1",
					Style = modelBase.DimTextStyle,
					Layer = modelBase.GetLayer(XBConfig.PCText),
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-3250.0, -150.0, 0.0))
				});
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Text = "预埋线盒",
					Style = modelBase.DimTextStyle,
					Layer = modelBase.GetLayer(XBConfig.PCText),
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-2575.0, -150.0, 0.0))
				});
				modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(XBConfig.PC86), pointMaterial + new Vector2D(-2100.0, -150.0))
				{
					Layer = modelBase.GetLayer(XBConfig.PCText)
				});
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Text = string.Format("{0}", pCSlab.ElectricalBoxs.Count),
					Style = modelBase.DimTextStyle,
					Layer = modelBase.GetLayer(XBConfig.PCText),
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-1700.0, -150.0, 0.0))
				});
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Text = "86线盒",
					Style = modelBase.DimTextStyle,
					Layer = modelBase.GetLayer(XBConfig.PCText),
					HorizontalAlignment = TextHorizontalAlignment.Left,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-1450.0, -150.0, 0.0))
				});
				// pointMaterial moves down one row only when the box row was written.
				pointMaterial += v;
			}
			modelBase.AddEntity(pointMaterial, new DxfText
			{
				Text = "楼板砼量",
				Style = modelBase.DimTextStyle,
				Layer = modelBase.GetLayer(XBConfig.PCText),
				HorizontalAlignment = TextHorizontalAlignment.Center,
				VerticalAlignment = TextVerticalAlignment.Middle,
				Height = 90.0,
				WidthFactor = 0.7,
				AlignmentPoint2 = new Point3D?(new Point3D(-3250.0, -150.0, 0.0))
			});
			// Concrete volume in cubic metres: plan area minus circle openings (π·r²) and
			// rectangular openings, times Thickness, divided by 1000³ to convert from cubic
			// millimetres, rounded to 2 places. Example: 3000 × 1200 × 60 with no openings is
			// 216,000,000 mm³, shown as 0.22.
			double volume = Math.Round(((double)pCSlab.Width * (double)pCSlab.Length - pCSlab.CircleOpenings.Sum((CircleOpening x) => Math.PI * (double)x.Radius * (double)x.Radius) - (double)pCSlab.RectangleOpenings.Sum((RectangleOpening x) => x.Length * x.Width)) * (double)pCSlab.Thickness / Math.Pow(1000.0, 3.0), 2);
			modelBase.AddEntity(pointMaterial, new DxfText
			{
				Text = string.Format("{0}", volume),
				Style = modelBase.DimTextStyle,
				Layer = modelBase.GetLayer(XBConfig.PCText),
				HorizontalAlignment = TextHorizontalAlignment.Center,
				VerticalAlignment = TextVerticalAlignment.Middle,
				Height = 90.0,
				WidthFactor = 0.7,
				AlignmentPoint2 = new Point3D?(new Point3D(-1700.0, -150.0, 0.0))
			});
			modelBase.AddEntity(pointMaterial, new DxfText
			{
				Text = "立方米",
				Style = modelBase.DimTextStyle,
				Layer = modelBase.GetLayer(XBConfig.PCText),
				HorizontalAlignment = TextHorizontalAlignment.Left,
				VerticalAlignment = TextVerticalAlignment.Middle,
				Height = 90.0,
				WidthFactor = 0.7,
				AlignmentPoint2 = new Point3D?(new Point3D(-1450.0, -150.0, 0.0))
			});
			// Moving past the volume row leaves pointMaterial at the bottom of the table.
			pointMaterial += v;
			// The grid is measured from the first row's top, 520 below the start, down to
			// pointMaterial. The (int) cast applies before the division. Example: two truss rows,
			// a box row and the volume row span 1200, so rowCount is 4 and four lines are drawn
			// under the rows.
			Point2D gridOrigin = new Point2D(result.X, result.Y);
			gridOrigin -= new Vector2D(0.0, 520.0);
			int rowCount = (int)(gridOrigin.Y - pointMaterial.Y) / 300;
			for (int j = 0; j < rowCount; j++)
			{
				double lineY = -(double)(j + 1) * 300.0;
				modelBase.AddEntity(gridOrigin, new DxfLine(new Point2D(-3650.0, lineY), new Point2D(0.0, lineY))
				{
					Layer = modelBase.GetLayer(XBConfig.PCText)
				});
			}
			// The column dividers at fixed X offsets rise from the table bottom by rowCount rows,
			// reaching the first row's top.
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-1500.0, 0.0), pointMaterial + new Vector2D(-1500.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-1900.0, 0.0), pointMaterial + new Vector2D(-1900.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-2300.0, 0.0), pointMaterial + new Vector2D(-2300.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-2850.0, 0.0), pointMaterial + new Vector2D(-2850.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-3650.0, 0.0), pointMaterial + new Vector2D(-3650.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			// The returned point is the bottom of the table, where the next table can start.
			return pointMaterial;
		}

		/// <summary>
		/// Writes the rebar schedule: a header block, one row per given group, one row per truss
		/// height and a totals row, followed by the grid lines. It returns the point below the
		/// totals row.
		/// </summary>
		public static Point2D AddRebarTable(this PCSlab pCSlab, ModelBase modelBase, Point2D pointMaterial, List<GroupRebars> allRebarGroups)
		{
			Vector2D v = new Vector2D(0.0, -300.0);
			Point2D result = pointMaterial;
			modelBase.AddEntity(pointMaterial, new DxfInsert(modelBase.GetBlock(XBConfig.PCRebarSchedule))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			pointMaterial -= new Vector2D(0.0, 520.0);
			double rebarTotal = 0.0;
			// Each group supplies a shape and the bars it covers, and the number shown is the
			// index plus one. Each group's Rebars must be non-empty, because its first bar
			// supplies the unit weight.
			for (int i = 0; i < allRebarGroups.Count<GroupRebars>(); i++)
			{
				RebarGroup group = allRebarGroups.ElementAt(i).Group;
				List<StraightRebar> rebars = allRebarGroups.ElementAt(i).Rebars;
				modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", i + 1)), pointMaterial + new Vector2D(-3300.0, (double)(-i * 300 - 150)))
				{
					Layer = modelBase.GetLayer(XBConfig.PCText)
				});
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Layer = modelBase.GetLayer(XBConfig.PCText),
					Text = string.Format("{0}{1}", XBConfig.III, group.Diameter),
					Style = modelBase.DimTextStyle,
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-2900.0, (double)(-i * 300 - 150), 0.0))
				});
				double shapeX = -1950.0;
				// The shape block's name is "ScheduleRebar" followed by the Hook value, and it is
				// placed 50 below the row's text line.
				modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(string.Format("ScheduleRebar{0}", group.Hook)), pointMaterial + new Vector2D(shapeX, (double)(-i * 300 - 200)))
				{
					Layer = modelBase.GetLayer(XBConfig.PCText)
				});
				// The texts around the shape depend on Hook: 2 shows Length only, 1 adds
				// StartLength 400 to the left, and 0 adds StartLength on the left and EndLength on
				// the right. Any other value gets only the block.
				switch ((int)group.Hook)
				{
				case 2:
					modelBase.AddEntity(pointMaterial, new DxfText
					{
						Layer = modelBase.GetLayer(XBConfig.PCText),
						Text = string.Format("{0}", group.Length),
						Style = modelBase.DimTextStyle,
						HorizontalAlignment = TextHorizontalAlignment.Center,
						VerticalAlignment = TextVerticalAlignment.Middle,
						Height = 90.0,
						WidthFactor = 0.7,
						AlignmentPoint2 = new Point3D?(new Point3D(shapeX, (double)(-i * 300 - 150), 0.0))
					});
					break;
				case 1:
					modelBase.AddEntity(pointMaterial, new DxfText
					{
						Layer = modelBase.GetLayer(XBConfig.PCText),
						Text = string.Format("{0}", group.Length),
						Style = modelBase.DimTextStyle,
						HorizontalAlignment = TextHorizontalAlignment.Center,
						VerticalAlignment = TextVerticalAlignment.Middle,
						Height = 90.0,
						WidthFactor = 0.7,
						AlignmentPoint2 = new Point3D?(new Point3D(shapeX, (double)(-i * 300 - 150), 0.0))
					});
					// The end-length texts sit 50 above the row's text line.
					modelBase.AddEntity(pointMaterial, new DxfText
					{
						Layer = modelBase.GetLayer(XBConfig.PCText),
						Text = string.Format("{0}", group.StartLength),
						Style = modelBase.DimTextStyle,
						HorizontalAlignment = TextHorizontalAlignment.Center,
						VerticalAlignment = TextVerticalAlignment.Middle,
						Height = 90.0,
						WidthFactor = 0.7,
						AlignmentPoint2 = new Point3D?(new Point3D(shapeX - 400.0, (double)(-i * 300 - 100), 0.0))
					});
					break;
				case 0:
					modelBase.AddEntity(pointMaterial, new DxfText
					{
						Layer = modelBase.GetLayer(XBConfig.PCText),
						Text = string.Format("{0}", group.Length),
						Style = modelBase.DimTextStyle,
						HorizontalAlignment = TextHorizontalAlignment.Center,
						VerticalAlignment = TextVerticalAlignment.Middle,
						Height = 90.0,
						WidthFactor = 0.7,
						AlignmentPoint2 = new Point3D?(new Point3D(shapeX, (double)(-i * 300 - 150), 0.0))
					});
					modelBase.AddEntity(pointMaterial, new DxfText
					{
						Layer = modelBase.GetLayer(XBConfig.PCText),
						Text = string.Format("{0}", group.StartLength),
						Style = modelBase.DimTextStyle,
						HorizontalAlignment = TextHorizontalAlignment.Center,
						VerticalAlignment = TextVerticalAlignment.Middle,
						Height = 90.0,
						WidthFactor = 0.7,
						AlignmentPoint2 = new Point3D?(new Point3D(shapeX - 400.0, (double)(-i * 300 - 100), 0.0))
					});
					modelBase.AddEntity(pointMaterial, new DxfText
					{
						Layer = modelBase.GetLayer(XBConfig.PCText),
						Text = string.Format("{0}", group.EndLength),
						Style = modelBase.DimTextStyle,
						HorizontalAlignment = TextHorizontalAlignment.Center,
						VerticalAlignment = TextVerticalAlignment.Middle,
						Height = 90.0,
						WidthFactor = 0.7,
						AlignmentPoint2 = new Point3D?(new Point3D(shapeX + 400.0, (double)(-i * 300 - 100), 0.0))
					});
					break;
				}
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Layer = modelBase.GetLayer(XBConfig.PCText),
					Text = string.Format("{0}", rebars.Count<StraightRebar>()),
					Style = modelBase.DimTextStyle,
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-1000.0, (double)(-i * 300 - 150), 0.0))
				});
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Layer = modelBase.GetLayer(XBConfig.PCText),
					Text = string.Format("{0}", rebars.First<StraightRebar>().GetQuality().Round(2)),
					Style = modelBase.DimTextStyle,
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-600.0, (double)(-i * 300 - 150), 0.0))
				});
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Layer = modelBase.GetLayer(XBConfig.PCText),
					Text = string.Format("{0}", (rebars.First<StraightRebar>().GetQuality() * (double)rebars.Count<StraightRebar>()).Round(2)),
					Style = modelBase.DimTextStyle,
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-200.0, (double)(-i * 300 - 150), 0.0))
				});
				// rebarTotal adds each group's displayed total, already passed through Round(2).
				// The truss total below adds unrounded sums, and the grand total is formatted with
				// "f2".
				rebarTotal += (rebars.First().GetQuality() * rebars.Count).Round(2);
			}
			// pointMaterial drops one row per group, so the truss rows start directly under them.
			pointMaterial += (double)allRebarGroups.Count<GroupRebars>() * v;
			double trussTotal = 0.0;
			// Unlike the material table, trusses are grouped by Height only. Different lengths of
			// one height share a row, whose weight is the sum of GetQuality over every truss in
			// it.
			IEnumerable<IGrouping<int, TrussRebar>> trussGroups = from x in pCSlab.TrussRebars
																 group x by x.Height;
			for (int j = 0; j < trussGroups.Count(); j++)
			{
				double groupWeight = trussGroups.ElementAt(j).Sum(x => x.GetQuality());
				trussTotal += groupWeight;
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Layer = modelBase.GetLayer(XBConfig.PCText),
					Text = string.Format("H{0}", trussGroups.ElementAt(j).Key),
					Style = modelBase.DimTextStyle,
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-3300.0, (double)(-(double)j * 300 - 150), 0.0))
				});
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Layer = modelBase.GetLayer(XBConfig.PCText),
					Text = string.Format("{0}", trussGroups.ElementAt(j).Count()),
					Style = modelBase.DimTextStyle,
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-1000.0, (double)(-(double)j * 300 - 150), 0.0))
				});
				modelBase.AddEntity(pointMaterial, new DxfText
				{
					Layer = modelBase.GetLayer(XBConfig.PCText),
					Text = groupWeight.ToString("f2"),
					Style = modelBase.DimTextStyle,
					HorizontalAlignment = TextHorizontalAlignment.Center,
					VerticalAlignment = TextVerticalAlignment.Middle,
					Height = 90.0,
					WidthFactor = 0.7,
					AlignmentPoint2 = new Point3D?(new Point3D(-200.0, (double)(-(double)j * 300 - 150), 0.0))
				});
			}
			// pointMaterial drops one row per truss height, so the totals row follows directly.
			pointMaterial += (double)trussGroups.Count() * v;
			modelBase.AddEntity(pointMaterial, new DxfText
			{
				Layer = modelBase.GetLayer(XBConfig.PCText),
				Text = "合计",
				Style = modelBase.DimTextStyle,
				HorizontalAlignment = TextHorizontalAlignment.Center,
				VerticalAlignment = TextVerticalAlignment.Middle,
				Height = 90.0,
				WidthFactor = 0.7,
				AlignmentPoint2 = new Point3D?(new Point3D(-3300.0, -150.0, 0.0))
			});
			// The total count comes from the slab itself, all trusses plus all straight bars, not
			// from the groups passed in.
			modelBase.AddEntity(pointMaterial, new DxfText
			{
				Layer = modelBase.GetLayer(XBConfig.PCText),
				Text = string.Format("{0}", pCSlab.TrussRebars.Count<TrussRebar>() + pCSlab.Rebars.Count<StraightRebar>()),
				Style = modelBase.DimTextStyle,
				HorizontalAlignment = TextHorizontalAlignment.Center,
				VerticalAlignment = TextVerticalAlignment.Middle,
				Height = 90.0,
				WidthFactor = 0.7,
				AlignmentPoint2 = new Point3D?(new Point3D(-1000.0, -150.0, 0.0))
			});
			modelBase.AddEntity(pointMaterial, new DxfText
			{
				Layer = modelBase.GetLayer(XBConfig.PCText),
				Text = (trussTotal + rebarTotal).ToString("f2"),
				Style = modelBase.DimTextStyle,
				HorizontalAlignment = TextHorizontalAlignment.Center,
				VerticalAlignment = TextVerticalAlignment.Middle,
				Height = 90.0,
				WidthFactor = 0.7,
				AlignmentPoint2 = new Point3D?(new Point3D(-200.0, -150.0, 0.0))
			});
			// Moving past the totals row leaves pointMaterial at the bottom of the table.
			pointMaterial += v;
			// Rows are counted as in the material table. Example: three bar groups, two truss
			// heights and the totals row make 6 rows.
			Point2D gridOrigin = result - new Vector2D(0.0, 520.0);
			int rowCount = (int)(gridOrigin.Y - pointMaterial.Y) / 300;
			for (int k = 0; k < rowCount; k++)
			{
				double lineY = -(double)(k + 1) * 300.0;
				modelBase.AddEntity(gridOrigin, new DxfLine(new Point2D(-3500.0, lineY), new Point2D(0.0, lineY))
				{
					Layer = modelBase.GetLayer(XBConfig.PCText)
				});
			}
			// The column dividers at fixed X offsets span every row of the table.
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-400.0, 0.0), pointMaterial + new Vector2D(-400.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-800.0, 0.0), pointMaterial + new Vector2D(-800.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-1200.0, 0.0), pointMaterial + new Vector2D(-1200.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-2700.0, 0.0), pointMaterial + new Vector2D(-2700.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-3100.0, 0.0), pointMaterial + new Vector2D(-3100.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			modelBase.AddEntity(Point2D.Zero, new DxfLine(pointMaterial + new Vector2D(-3500.0, 0.0), pointMaterial + new Vector2D(-3500.0, rowCount * 300))
			{
				Layer = modelBase.GetLayer(XBConfig.PCText)
			});
			// Returns the point below the totals row.
			return pointMaterial;
		}
		#endregion
	}

}

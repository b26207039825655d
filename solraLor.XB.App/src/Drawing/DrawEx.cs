/*
 * Builds text, dimension and rectangle entities from 2D points for a WW.Cad drawing, always
 * placing them at Z = 0. Nothing here adds an entity to a model, so the caller must do that. Most
 * overloads call a base builder and then change only a few properties, such as colour, text
 * position or scale factor. The base builders and the two overloads that take a dimension label
 * compute the dimension line position themselves.
 */
using System;
using System.Collections.Generic;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.Cad.Model.Tables;
using WW.Math.Geometry;

namespace solraLor.XB.App.Drawing
{
    public static class DrawEx
    {
        /// <summary>
        /// 生成居中文字
        /// </summary>
        public static DxfText Addtext(string txt, Point2D point, double height, DxfLayer layer, DxfTextStyle txtStyle)
        {
            DxfText dxfText = new DxfText(txt, new Point3D(point.X, point.Y, 0), height)
            {
                Layer = layer,
                Style = txtStyle,
                HorizontalAlignment = TextHorizontalAlignment.Center,
                VerticalAlignment = TextVerticalAlignment.Middle,
                WidthFactor = 0.7,
                AlignmentPoint2 = new Point3D(point.X, point.Y, 0)
            };

            return dxfText;
        }

        public static DxfText Addtext(string txt, Point2D point, double height, DxfLayer layer, DxfTextStyle txtStyle,WW.Cad.Model.Entities.EntityColor color)
        {
            // Builds the text with the base overload, so the position, alignment and width factor
            // are the same; only the colour is added.
            DxfText dxfText = Addtext(txt,point,height,layer,txtStyle);

            dxfText.Color = color;

            return dxfText;
        }

        /// <summary>
        /// 生成对齐标注
        /// </summary>
        public static DxfDimension.Aligned AlignedDimension(Point2D firstPoint, Point2D secondPoint, double offset, DxfDimensionStyle style, DxfLayer layer)
        {
            DxfDimension.Aligned alignedDim = new DxfDimension.Aligned(style)
            {
                ExtensionLine1StartPoint = new Point3D(firstPoint.X, firstPoint.Y, 0),
                ExtensionLine2StartPoint = new Point3D(secondPoint.X, secondPoint.Y, 0),
                Layer = layer,
            };

            // Picks a direction for the dimension so that the offset always goes to the same side.
            // If the span is clearly not vertical (|dx| > 0.1), it is flipped to point right.
            // Otherwise it is flipped to point down.
            Vector2D vectorDim = secondPoint - firstPoint;

            if(Math.Abs(vectorDim.X) > 0.1)
            {
                if (vectorDim.X < 0)
                {
                    vectorDim = -vectorDim;
                }
            }
            else
            {
                if (vectorDim.Y > 0 )
                {
                    vectorDim = -vectorDim;
                }
            }

            vectorDim.Normalize();

            // Z × (vx, vy) gives (-vy, vx), the direction turned 90° counterclockwise. For
            // (0,0)→(100,0), v = (1,0) and the normal is (0,1), so a positive offset puts the line
            // above. For (0,0)→(0,100), v is flipped to (0,-1) and the normal is (1,0), so a
            // positive offset puts the line to the right.
            Vector3D vectorCross = Vector3D.CrossProduct(Vector3D.ZAxis, new Vector3D(vectorDim.X,vectorDim.Y,0));

            // The dimension line passes through the first extension point, moved along the normal
            // by the offset.
            alignedDim.DimensionLineLocation = alignedDim.ExtensionLine1StartPoint + vectorCross * offset;

            return alignedDim;
        }

        /// <summary>
        /// 生成对齐标注
        /// </summary>
        public static DxfDimension.Aligned AlignedDimension(Point2D firstPoint, Point2D secondPoint, double offset, DxfDimensionStyle style, DxfLayer layer, Point2D textCenter, double scale)
        {
            DxfDimension.Aligned alignedDim = AlignedDimension(firstPoint, secondPoint, offset, style, layer);
            // Places the text at the given point instead of the position the style would work out.
            alignedDim.UseTextMiddlePoint = true;
            alignedDim.TextMiddlePoint = new Point3D(textCenter.X, textCenter.Y, 0);
            // The linear scale factor (DXF DIMLFAC) multiplies the measured length before it is
            // shown. For example, a 5000 span with scale 0.01 displays 50.
            alignedDim.DimensionStyleOverrides.OverrideLinearScaleFactor = true;
            alignedDim.DimensionStyleOverrides.LinearScaleFactor = scale;
            return alignedDim;
        }

        /// <summary>
        /// 生成对齐标注
        /// </summary>
        public static DxfDimension.Aligned AlignedDimension(Point2D firstPoint, Point2D secondPoint, double offset, DxfDimensionStyle style, DxfLayer layer, double scale)
        {
            // Same as the text-centre overload, but the text keeps the position the style gives
            // it.
            DxfDimension.Aligned alignedDim = AlignedDimension(firstPoint, secondPoint, offset, style, layer);
            alignedDim.DimensionStyleOverrides.OverrideLinearScaleFactor = true;
            alignedDim.DimensionStyleOverrides.LinearScaleFactor = scale;
            return alignedDim;
        }

        /// <summary>
        /// 生成带有标识的对齐标注
        /// </summary>
        public static DxfDimension.Aligned AlignedDimension(Point2D firstPoint, Point2D secondPoint, double offset, DxfDimensionStyle style, DxfLayer layer,string DimName)
        {
            DxfDimension.Aligned alignedDim = new DxfDimension.Aligned(style)
            {
                ExtensionLine1StartPoint = new Point3D(firstPoint.X, firstPoint.Y, 0),
                ExtensionLine2StartPoint = new Point3D(secondPoint.X, secondPoint.Y, 0),
                Layer = layer,
            };

            // Uses the same direction rule as the base AlignedDimension, so labelled and plain
            // dimensions with the same points and offset line up.
            Vector2D vectorDim = secondPoint - firstPoint;

            if (Math.Abs(vectorDim.X) > 0.1)
            {
                if (vectorDim.X < 0)
                {
                    vectorDim = -vectorDim;
                }
            }
            else
            {
                if (vectorDim.Y > 0)
                {
                    vectorDim = -vectorDim;
                }
            }

            vectorDim.Normalize();

            Vector3D vectorCross = Vector3D.CrossProduct(Vector3D.ZAxis, new Vector3D(vectorDim.X, vectorDim.Y, 0));

            alignedDim.DimensionLineLocation = alignedDim.ExtensionLine1StartPoint + vectorCross * offset;

            // Replaces the measured value shown with the given label.
            alignedDim.Text = DimName;

            return alignedDim;
        }

        /// <summary>
        /// 生成线性标注
        /// </summary>
        /// <param name="rotation">0=水平，1=竖直</param>
        public static DxfDimension.Linear LinearDimension(Point2D firstPoint, Point2D secondPoint, double offset,int rotation, DxfDimensionStyle style, DxfLayer layer)
        {
            DxfDimension.Linear linearDim = new DxfDimension.Linear(style) 
            {
                ExtensionLine1StartPoint = new Point3D( firstPoint.X,firstPoint.Y,0),
                ExtensionLine2StartPoint = new Point3D( secondPoint.X,secondPoint.Y,0),
                Layer = layer
            };

            Point2D midPoint = Point2D.GetMidPoint(firstPoint, secondPoint);

            // Only 0 gives a horizontal dimension; any other value, not only 1, takes the vertical
            // branch. Horizontal example: (0,0) and (100,50) with offset 20 have midpoint (50,25),
            // so the line goes at (50,45).
            if (rotation == 0)
            {
                linearDim.DimensionLineLocation = new Point3D(midPoint.X, midPoint.Y+offset, 0);
            }
            else
            {
                // A vertical dimension measures along Y. The offset moves the line along X from
                // the midpoint, and the text is allowed to follow the line instead of staying
                // horizontal.
                linearDim.Rotation = Math.PI/2;
                linearDim.DimensionStyleOverrides.TextInsideHorizontal = false;
                linearDim.DimensionLineLocation = new Point3D(midPoint.X + offset, midPoint.Y, 0);
            }

            return linearDim;
        }

        /// <summary>
        /// 生成水平线性标注
        /// </summary>
        public static DxfDimension.Linear HorizontalLinearDim(Point2D firstPoint, Point2D secondPoint, double offset, DxfDimensionStyle style, Point2D textCenter, DxfLayer layer, double scale)
        {
            // Always horizontal: the rotation argument is fixed at 0, so a positive offset raises
            // the line above the midpoint.
            DxfDimension.Linear linearDim = LinearDimension(firstPoint, secondPoint, offset, 0, style, layer);

            linearDim.DimensionStyleOverrides.OverrideLinearScaleFactor = true;
            linearDim.DimensionStyleOverrides.LinearScaleFactor = scale;

            linearDim.UseTextMiddlePoint = true;
            linearDim.TextMiddlePoint = new Point3D(textCenter.X, textCenter.Y, 0);

            return linearDim;
        }

        /// <summary>
        /// 生成带有标识的线性标注
        /// </summary>
        public static DxfDimension.Linear LinearDimension(Point2D firstPoint, Point2D secondPoint, double offset, int rotation, DxfDimensionStyle style, DxfLayer layer,string DimName)
        {
            DxfDimension.Linear linearDim = new DxfDimension.Linear(style)
            {
                ExtensionLine1StartPoint = new Point3D(firstPoint.X, firstPoint.Y, 0),
                ExtensionLine2StartPoint = new Point3D(secondPoint.X, secondPoint.Y, 0),
                Layer = layer
            };

            Point2D midPoint = Point2D.GetMidPoint(firstPoint, secondPoint);

            // Uses the same placement rule as the unlabelled LinearDimension, so only the shown
            // text differs.
            if (rotation == 0)
            {
                linearDim.DimensionLineLocation = new Point3D(midPoint.X, midPoint.Y + offset, 0);
            }
            else
            {
                linearDim.Rotation = Math.PI / 2;
                linearDim.DimensionStyleOverrides.TextInsideHorizontal = false;
                linearDim.DimensionLineLocation = new Point3D(midPoint.X + offset, midPoint.Y, 0);
            }

            linearDim.Text = DimName;

            return linearDim;
        }

        /// <summary>
        /// 生成矩形线框
        /// </summary>
        public static DxfLwPolyline GetRentangle(Point2D LeftBelowPoint, Point2D RightUpPoint)
        {
            // Because the polyline is Closed, the edge from the fourth vertex back to the first is
            // implied and not stored.
            DxfLwPolyline entity_polyLine = new DxfLwPolyline()
            {
                Closed = true,
            };
            Point2D[] vertices = GetRentanglePts(LeftBelowPoint, RightUpPoint);
            entity_polyLine.Vertices.AddRange(vertices);
            return entity_polyLine;
        }

        public static Point2D[] GetRentanglePts(Point2D LeftBelowPoint, Point2D RightUpPoint)
        {
            // Vertex order is lower-left, lower-right, upper-right, upper-left. This runs
            // counterclockwise only when the arguments really are the lower-left and upper-right
            // corners; swapping them reverses the winding.
            Point2D[] pts = new Point2D[4];
            pts[0] = LeftBelowPoint;
            pts[1] = new Point2D(RightUpPoint.X, LeftBelowPoint.Y);
            pts[2] = new Point2D(RightUpPoint.X, RightUpPoint.Y);
            pts[3] = new Point2D(LeftBelowPoint.X, RightUpPoint.Y);
            return pts;
        }

        /// <summary>
        /// 生成带有图层信息的矩形线框
        /// </summary>
        public static DxfLwPolyline GetRentangle(Point2D LeftBelowPoint, Point2D RightUpPoint,DxfLayer layer)
        {
            DxfLwPolyline entity_polyLine = new DxfLwPolyline()
            {
                Closed = true
            };
            Point2D[] vertices = GetRentanglePts(LeftBelowPoint, RightUpPoint);
            entity_polyLine.Vertices.AddRange(vertices);

            // Same shape as the layerless overload; the only difference is the layer assignment.
            entity_polyLine.Layer = layer;

            return entity_polyLine;
        }
    }
}

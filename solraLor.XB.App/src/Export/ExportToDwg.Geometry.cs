/*
 * Cleans up geometry in a DXF/DWG model. It joins polylines and lines on the same layer whose ends
 * meet within one drawing unit, explodes a block insert into transformed copies of its entities,
 * and tests whether a set of entities reproduces a block definition. The two merge methods change
 * the caller's list and the model together, deleting absorbed entities from both, and repeat whole
 * passes until a pass merges nothing. CheckIfInterAndSameDir supplies the straight-continuation
 * test and merged endpoints for SimplifyLines, and GetMirrorMatrix builds the reflection that
 * ExploadBlock applies to arcs of downward-facing inserts.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using solraLor.XB.App.Base;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using DB = Autodesk.Revit.DB;
using View = Autodesk.Revit.DB.View;
using WW.Cad.Drawing;
using System.Windows.Media;
using System.Windows.Controls;
using WW.Cad.IO;

namespace solraLor.XB.App.Export
{
  public partial class ExportToDwg : BaseCommand
  {
    #region Simplify polylines


    /// <summary>
    /// 优化多段线
    /// </summary>
    public List<DxfLwPolyline> SimplifyPolylines(DxfModel dwgModel, List<DxfLwPolyline> dwgPolylines)
    {
      // allplns is a separate copy of the input so the result keeps every survivor while
      // dwgPolylines itself shrinks as merges happen.
      List<DxfLwPolyline> removepls = new List<DxfLwPolyline>();
      List<DxfLwPolyline> allplns = new List<DxfLwPolyline> (dwgPolylines.ToArray());

      // A merge gives a polyline new ends that may now meet others, so passes repeat until one
      // absorbs nothing.
      do
      {
        removepls = new List<DxfLwPolyline>();

        for (int i = 0; i <= dwgPolylines.Count - 2; i++)
        {
          DxfLwPolyline dwpl = dwgPolylines[i];
          if (removepls.Contains(dwpl)) continue;
          for (int j = i + 1; j <= dwgPolylines.Count - 1; j++)
          {
            DxfLwPolyline dwpl2 = dwgPolylines[j];
            if (removepls.Contains(dwpl2)) continue;
            // Only polylines on the same layer are joined, so each merged chain keeps a single
            // layer.
            if (dwpl.Layer.Name != dwpl2.Layer.Name) continue;

            // Endpoints are re-read for every pair because dwpl grows in place whenever it absorbs
            // a neighbour.
            var vertexs = dwpl.Vertices.ConvertAll(m => m.Position);
            var vertexs2 = dwpl2.Vertices.ConvertAll(m => m.Position);

            // Four cases by which ends touch within 1 unit. Example: dwpl (0,0)-(10,0) and dwpl2
            // (10.5,0)-(10,10) are 0.5 apart last-to-first, so dwpl2's vertices from index 1 are
            // appended and dwpl becomes (0,0),(10,0),(10,10), dropping the duplicated joint.
            if (GetDistance(vertexs.Last(), vertexs2.First()) < 1d)
            {
              for (int k = 1; k <= vertexs2.Count - 1; k++)
                dwpl.Vertices.Add(vertexs2[k]);

              removepls.Add(dwpl2);
              dwgPolylines.Remove(dwpl2);
            }
            else if (GetDistance(vertexs.Last(), vertexs2.Last()) < 1d)
            {
              // Ends meet end to end, so dwpl2 is walked backwards, skipping its last vertex,
              // which coincides with dwpl's end.
              for (int k = vertexs2.Count - 2; k >= 0; k--)
                dwpl.Vertices.Add(vertexs2[k]);
              
              removepls.Add(dwpl2);
              dwgPolylines.Remove(dwpl2);
            }
            else if (GetDistance(vertexs.First(), vertexs2.First()) < 1d)
            {
              // Inserting each vertex at index 0 reverses the order, so k running upward leaves
              // dwpl2 reversed, minus its shared first vertex, in front of dwpl.
              for (int k = 1; k <= vertexs2.Count - 1; k++)
                dwpl.Vertices.Insert(0, new DxfLwPolyline.Vertex(vertexs2[k]));
              removepls.Add(dwpl2);
              dwgPolylines.Remove(dwpl2);
            }
            else if (GetDistance(vertexs.First(), vertexs2.Last()) < 1d)
            {
              // dwpl2's last vertex meets dwpl's first; inserting from n-2 down to 0 at index 0
              // leaves dwpl2 in its own order, minus that shared vertex, before dwpl.
              for (int k = vertexs2.Count - 2; k >= 0; k--)
                dwpl.Vertices.Insert(0, new DxfLwPolyline.Vertex(vertexs2[k]));
              removepls.Add(dwpl2);
              dwgPolylines.Remove(dwpl2);
            }
          }
        }

        // Absorbed polylines are also deleted from the model, so the drawing holds only the merged
        // chains.
        foreach (DxfLwPolyline pldelete in removepls)
        {
          dwgModel.Entities.Remove(pldelete);
          allplns.Remove(pldelete);
        }
      }
      while (removepls.Count > 0);

      // A chain whose two ends come back within 1 unit is marked closed. First() and Last() throw
      // on an empty vertex list, so each polyline needs at least one vertex.
      foreach (DxfLwPolyline pt in allplns)
      {
        var vertexs = pt.Vertices.ConvertAll(m => m.Position);
        if (GetDistance(vertexs.First(), vertexs.Last()) < 1d)
          pt.Closed = true;
      }

      return allplns;
    }

    /// <summary>
    /// 优化线条
    /// </summary>
    public void SimplifyLines(DxfModel dwgModel, List<DxfLine> dwgLines)
    {
      // Fewer than two lines leaves nothing to merge.
      if (dwgLines.Count < 2) return;
      List<DxfLine> removeLines = new List<DxfLine>();

      do
      {
        removeLines = new List<DxfLine>();

        // Within one pass each line1 absorbs at most one neighbour, because of the break after a
        // merge, and the outer loop repeats until a pass merges nothing.
        for (int i = 0; i <= dwgLines.Count - 2; i++)
        {
          DxfLine line1 = dwgLines[i];
          if (removeLines.Contains(line1)) continue;
          if (line1 == null) continue;
          var p1 = line1.Start;
          var p2 = line1.End;
          // The box is padded by 1 unit so lines whose ends touch line1 within the merge tolerance
          // still fall inside it.
          var xMin = Math.Min(p1.X, p2.X) - 1;
          var yMin = Math.Min(p1.Y, p2.Y) - 1;
          var xMax = Math.Max(p1.X, p2.X) + 1;
          var yMax = Math.Max(p1.Y, p2.Y) + 1;

          var pt = new List<Point2D>();
          pt.Add(new Point2D(line1.Start.X, line1.Start.Y));
          pt.Add(new Point2D(line1.End.X, line1.End.Y));

          // Pass 0 looks for lines near line1's start, pass 1 for lines near its end.
          for (int loop = 0; loop < 2; loop++)
          {
            Point2D pt1 = pt[loop];

            List<DxfLine> sameDirline = new List<DxfLine>();
            for (int j = i + 1; j <= dwgLines.Count - 1; j++)
            {
              DxfLine line2 = dwgLines[j];
              if (removeLines.Contains(line2)) continue;
              if (line2 == null) continue;
              try
              {
                // A line whose layer can't be read is skipped through the catch instead of
                // aborting the pass.
                if (line1.Layer.Name != line2.Layer.Name) continue;
              }
              catch { continue; }
              //放大区域缩小计算量
              if (Math.Min(line2.Start.X, line2.End.X) > xMax) continue;
              if (Math.Min(line2.Start.Y, line2.End.Y) > yMax) continue;
              if (Math.Max(line2.Start.X, line2.End.X) < xMin) continue;
              if (Math.Max(line2.Start.Y, line2.End.Y) < yMin) continue;
              Point2D st = new Point2D(line2.Start.X, line2.Start.Y);
              Point2D en = new Point2D(line2.End.X, line2.End.Y);

              Segment2D s1 = new Segment2D(st, en);
              // Candidates are lines passing within 10 units of the chosen end; the stricter test
              // with tolerance 1 follows in CheckIfInterAndSameDir.
              double moveDis = s1.GetDistance(pt1);
              if (moveDis < 10)
              {
                sameDirline.Add(line2);
              }
            }

            bool cutReady = false;
            foreach (DxfLine line3 in sameDirline)
            {
              Point3D mid;
              Point3D mergeStart;
              Point3D mergeEnd;
              bool sameDir = CheckIfInterAndSameDir(line1, line3, 1, out mid, out mergeStart, out mergeEnd);
              if (sameDir)
              {
                // line1 is stretched in place to span both lines, and line3 is queued for removal
                // from the list and the model at the end of the pass.
                line1.Start = mergeStart;
                line1.End = mergeEnd;
                removeLines.Add(line3);
                cutReady = true;
                break;
              }
            }
            // After a merge the end loop stops; the candidates were gathered against line1's old
            // endpoints.
            if (cutReady)
              break;
          }
        }
        foreach (DxfLine doc in removeLines)
        {
          dwgLines.Remove(doc);
          dwgModel.Entities.Remove(doc);
        }
      }
      while (removeLines.Count > 0);
    }

    /// <summary>
    /// Uses the triangle inequality: the far-end distance equals len1+len2 only when the segments
    /// share an end and continue each other in a straight line. Example: (0,0)-(5,0) and
    /// (5,0)-(12,0) meet at p2/p3, far distance 12 equals 5+7, giving mid (5,0), mergeStart (0,0),
    /// mergeEnd (12,0). With (5,0)-(5,7) instead, the far distance is about 8.6, and 12-8.6 = 3.4
    /// &gt; 1, so false.
    /// </summary>
    public bool CheckIfInterAndSameDir(DxfLine line1, DxfLine line2, double tolrence, out Point3D mid, out Point3D mergeStart, out Point3D mergeEnd)
    {
      var p1 = line1.Start;
      var p2 = line1.End;
      var p3 = line2.Start;
      var p4 = line2.End;
      // On false, all three outputs stay at line1's start.
      mid = p1;
      mergeStart = p1;
      mergeEnd = p1;

      double len1 = GetDistance(p1, p2);
      double len2 = GetDistance(p3, p4);

      // Each case pairs one shared endpoint with the other two as far ends; the first matching
      // case wins.
      if (GetDistance(p1, p3) < tolrence)
      {
        if (Math.Abs(len1 + len2 - GetDistance(p2, p4)) < tolrence)
        {
          mid = p1;
          mergeStart = p2;
          mergeEnd = p4;
          return true;
        }
      }
      
      if (GetDistance(p1, p4) < tolrence)
      {
        if (Math.Abs(len1 + len2 - GetDistance(p2, p3)) < tolrence)
        {
          mid = p1;
          mergeStart = p2;
          mergeEnd = p3;
          return true;
        }
      }
      
      if (GetDistance(p2, p3) < tolrence)
      {
        if (Math.Abs(len1 + len2 - GetDistance(p1, p4)) < tolrence)
        {
          mid = p2;
          mergeStart = p1;
          mergeEnd = p4;
          return true;
        }
      }
      
      if (GetDistance(p2, p4) < tolrence)
      {
        if (Math.Abs(len1 + len2 - GetDistance(p1, p3)) < tolrence)
        {
          mid = p2;
          mergeStart = p1;
          mergeEnd = p3;
          return true;
        }
      }

      return false;
    }
    #endregion

    #region Expload Blocks

    /// <summary>
    /// 块内容分解
    /// </summary>
    public List<DxfEntity> ExploadBlock(DxfModel dwgModel, DxfInsert blockInstance)
    {
      var results = new List<DxfEntity>();

      // Each cloned entity is put through the insert's block-to-model transformation so the copies
      // land where the insert showed them.
      var transform = blockInstance.BasicBlockInsertionTransformation;

      // The entities are cloned, so only the copies are transformed and the block definition's own
      // entities are left as they were.
      var ctx = new CloneContext(dwgModel, dwgModel, ReferenceResolutionType.CloneMissing);
      var copyEnts = blockInstance.Block.Entities.Clone(ctx)
          .ToList();

      foreach (DxfEntity ent in copyEnts)
      {
        ent.TransformMe(new TransformConfig(), transform);
        // Copies take their colour from their layer.
        ent.Color = EntityColor.ByLayer;

        // For an insert whose Z axis points down, arcs get an extra mirror: GetMirrorMatrix((0,1))
        // yields the normal (-1,0), so x is negated.
        if (blockInstance.ZAxis.Z == -1 && ent.EntityType == "ARC")
        {
          Vector2D vector = new Vector2D(0,1);
          TransformConfig transformConfig = new TransformConfig();
          ent.TransformMe(transformConfig, ExportToDwg.GetMirrorMatrix(vector));
        }

        dwgModel.Entities.Add(ent);
        results.Add(ent);
      }

      // The insert is removed only when something was exploded; an empty block leaves the insert
      // in place and returns an empty list.
      if (results.Count > 0)
        dwgModel.Entities.Remove(blockInstance);

      return results;
    }

    public static Matrix4D GetMirrorMatrix(Vector2D direction)
    {
      // Adding π/2 turns the mirror-line direction into its normal; for (0,1) the angle goes from
      // π/2 to π, giving (-1,0).
      direction = Vector2D.FromAngle(direction.GetAngle() + 1.5707963267948966);
      direction.Normalize();
      return GetMirrorMatrix((Vector3D)direction);
    }

    public static Matrix4D GetMirrorMatrix(Vector3D normal)
    {
      // Householder reflection I − 2nnᵀ across the plane through the origin with this normal,
      // assuming a unit normal. With n=(-1,0,0), m11 = -1 and m22 = m33 = 1, so only x changes
      // sign; translation stays zero.
      double m11 = 1.0 - 2.0 * normal.X * normal.X;
      double m12 = -2.0 * normal.Y * normal.X;
      double m13 = -2.0 * normal.X * normal.Z;
      double m21 = -2.0 * normal.Y * normal.X;
      double m22 = 1.0 - 2.0 * normal.Y * normal.Y;
      double m23 = -2.0 * normal.Y * normal.Z;
      double m31 = -2.0 * normal.X * normal.Z;
      double m32 = -2.0 * normal.Y * normal.Z;
      double m33 = 1.0 - 2.0 * normal.Z * normal.Z;
      return new Matrix4D(m11, m12, m13, 0.0, m21, m22, m23, 0.0, m31, m32, m33, 0.0, 0.0, 0.0, 0.0, 1.0);
    }
    #endregion

    #region
    public bool CompareDwgBlock(List<DxfEntity> ents, DxfBlock blockRef)
    {
      //成员数量相同
      if (blockRef.Entities.Count == 0)
        return false;
      //块成员
      var blockMembers = blockRef.Entities.ToList();

      // Totals are compared before polylines are exploded, so each polyline counts as one entity
      // on both sides.
      if (ents.Count != blockMembers.Count) return false;
      //所有polyline图元分解
      var plns = blockMembers.FindAll(m => m.EntityType == "LWPOLYLINE").ConvertAll(m => m as DxfLwPolyline);
      var oPlns = ents.FindAll(m => m.EntityType == "LWPOLYLINE").ConvertAll(m => m as DxfLwPolyline);
      if (plns.Count != oPlns.Count) return false;
      // Exploded pieces are merged in with Union so they join the LINE and ARC comparisons; the
      // polylines stay in the lists but no later step looks at LWPOLYLINE.
      foreach (DxfLwPolyline pln in plns)
        blockMembers = blockMembers.Union(pln.ExplodeIntoLinesAndArcs()).ToList();
      foreach (DxfLwPolyline opln in oPlns)
        ents = ents.Union(opln.ExplodeIntoLinesAndArcs()).ToList();

      //比较直线
      var lnes = blockMembers.FindAll(m => m.EntityType == "LINE").ConvertAll(m => m as DxfLine).OrderBy(GetLineLength).ToList();
      // Both sides are sorted by length so the i-th lines can be paired for a length check within
      // 1 before the endpoint search.
      var olines = ents.FindAll(m => m.EntityType == "LINE").
          ConvertAll(m => m as DxfLine).OrderBy(GetLineLength).ToList();
      if (lnes.Count != olines.Count) return false;
      for (int i = 0; i < olines.Count; i++)
      {
        var d1 = GetDistance(lnes[i].Start, lnes[i].End);
        var d2 = GetDistance(olines[i].Start, olines[i].End);
        if (Math.Abs(d1 - d2) > 1) return false;
      }
      // Each line in ents must find a block line with the same endpoints in either direction;
      // matches aren't exclusive, so one block line can serve two identical lines.
      foreach (DxfLine dline in olines)
      {
        Point3D start = dline.Start;
        Point3D end = dline.End;
        bool found = false;
        for (int l = 0; l < lnes.Count; l++)
        {
          if ((GetDistance(lnes[l].Start, start) < 1 && GetDistance(lnes[l].End, end) < 1) ||
              (GetDistance(lnes[l].Start, end) < 1 && GetDistance(lnes[l].End, start) < 1))
          {
            found = true;
            break;
          }
        }
        if (!found)
          return false;
      }

      //比较弧线

      var arcs = blockMembers.FindAll(m => m.EntityType == "ARC").ConvertAll(m => m as DxfArc);
      var oArcs = ents.FindAll(m => m.EntityType == "ARC").ConvertAll(m => m as DxfArc);
      if (arcs.Count != oArcs.Count) return false;
      // Arcs match on radius and centre within 1 and on start and end angles within 0.1, compared
      // directly in block coordinates.
      foreach (DxfArc darc in arcs)
      {
        bool found = false;
        foreach (DxfArc darc2 in oArcs)
        {
          if (Math.Abs(darc.Radius - darc2.Radius) < 1
              && GetDistance(darc.Center, darc2.Center) < 1 &&
              Math.Abs(darc.StartAngle - darc2.StartAngle) < 0.1
              && Math.Abs(darc.EndAngle - darc2.EndAngle) < 0.1)
          {
            found = true;
            break;
          }
        }
        if (!found)
          return false;
      }

      //比较INSERT

      var inserts = blockMembers.FindAll(m => m.EntityType == "INSERT").ConvertAll(m => m as DxfInsert);
      var oInserts = ents.FindAll(m => m.EntityType == "INSERT").ConvertAll(m => m as DxfInsert);
      if (inserts.Count != oInserts.Count) return false;
      foreach (DxfInsert dinsert in inserts)
      {
        bool found = false;
        foreach (DxfInsert dinsert2 in oInserts)
        {
          // If reading a block name throws, the catch treats that pair as not matching.
          try
          {
            if (dinsert.Block.Name == dinsert2.Block.Name &&
                GetDistance(dinsert.InsertionPoint, dinsert2.InsertionPoint) < 1)
            {
              found = true;
              break;
            }
          }
          catch { }
        }
        if (!found)
          return false;
      }

      //比较TEXT

      var texts = blockMembers.FindAll(m => m.EntityType == "TEXT").ConvertAll(m => m as DxfText);
      var oTexts = ents.FindAll(m => m.EntityType == "TEXT").ConvertAll(m => m as DxfText);
      if (texts.Count != oTexts.Count) return false;
      foreach (DxfText dtext in texts)
      {
        bool found = false;
        foreach (DxfText dtext2 in oTexts)
        {
          // TEXT matches on the exact string and the first alignment point.
          if (dtext.Text == dtext2.Text
              && GetDistance(dtext.AlignmentPoint1, dtext2.AlignmentPoint1) < 1)
          {
            found = true;
            break;
          }
        }
        if (!found)
          return false;
      }

      //比较mtext

      var mtexts = blockMembers.FindAll(m => m.EntityType == "MTEXT").ConvertAll(m => m as DxfMText);
      var oMTexts = ents.FindAll(m => m.EntityType == "MTEXT").ConvertAll(m => m as DxfMText);
      if (mtexts.Count != oMTexts.Count) return false;
      foreach (DxfMText dtext in mtexts)
      {
        bool found = false;
        foreach (DxfMText dtext2 in oMTexts)
        {
          // MTEXT also needs box height and width equal after rounding to whole units, e.g. 2.4
          // and 2.6 round to 2 and 3 and fail.
          if (dtext.Text == dtext2.Text
              && GetDistance(dtext.InsertionPoint, dtext2.InsertionPoint) < 1
              && Math.Round(dtext.BoxHeight) == Math.Round(dtext2.BoxHeight)
              && Math.Round(dtext.BoxWidth) == Math.Round(dtext2.BoxWidth))
          {
            found = true;
            break;
          }
        }
        if (!found)
          return false;
      }
      // Reaching here means every compared type found counterparts; other entity types are checked
      // only through the initial total.
      return true;
    }
    #endregion
  }
}

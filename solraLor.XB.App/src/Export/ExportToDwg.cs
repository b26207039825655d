/*
 * Helpers for a Revit command that exports to DWG, working on a WW.Cad DxfModel. CanExecute
 * enables the ribbon command only while a document is open. PurgeUnusedLayers decides which layers
 * are still referenced, either by model-space entities or inside block definitions, and deletes
 * the rest. It relies on the recursive CollectNestedBlocks to follow inserts inside blocks. The
 * other helpers find family instances and tags by family name, join arc pairs into circles and
 * build cable tray layer names from a field string.
 */
#region
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCLevel;
using Element = Autodesk.Revit.DB.Element;
using Line = Autodesk.Revit.DB.Line;
using RibbonItem = Autodesk.Windows.RibbonItem;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
#endregion

namespace solraLor.XB.App.Export
{
#region
/// <summary>
///     DWG导出
/// </summary>
[Transaction(TransactionMode.Manual)]
#endregion
public partial class ExportToDwg : BaseCommand
{
public LevelViewModel viewModel;
private ExternalCommandData CommandData;

/// <summary>
/// Refuses when the base check refuses. When the ribbon item's Tag holds a UIApplication, the
/// command is enabled only while it has an active UI document; any other Tag leaves it enabled.
/// </summary>
protected override bool CanExecute(RibbonItem parameter)
{
if (!base.CanExecute(parameter))
return false;
{
UIApplication uiApp = parameter.Tag as UIApplication;
if (!(uiApp is null))
{
return uiApp.ActiveUIDocument != null;
}
return true;
}
}

/// <summary>
/// Builds a used-block list from several sources: model-space inserts, dimension style arrows, the
/// default multileader style, dimensions and dictionary inserts. Blocks are matched by Name
/// throughout. Layers are then removed when no model-space entity, block entity or block-begin
/// record names them.
/// </summary>
public void PurgeUnusedLayers(DxfModel model)
{
List<DxfBlock> unusedBlocks = new List<DxfBlock>();
List<DxfBlock> nestedBlocks = new List<DxfBlock>();
// Duplicates are harmless here because later checks compare by name.
List<DxfBlock> usedBlocks = model.Entities.Where((DxfEntity a) => a is DxfInsert).Cast<DxfInsert>().ToList().Select((DxfInsert a) => a.Block).ToList();
using (List<DxfBlock>.Enumerator enumerator = usedBlocks.GetEnumerator())
{
while (enumerator.MoveNext())
{
DxfBlock usedBlock = enumerator.Current;
CollectNestedBlocks(usedBlock, nestedBlocks);
}
}
using (IEnumerator<DxfBlock> enumerator2 = model.AnonymousBlocks.GetEnumerator())
{
while (enumerator2.MoveNext())
{
DxfBlock anonymousBlock = enumerator2.Current;
CollectNestedBlocks(anonymousBlock, nestedBlocks);
}
}
// Each dimension style can name four arrow blocks; the null ones are filtered out before walking
// them.
List<DxfBlock> arrowBlocks = model.DimensionStyles.Select((DxfDimensionStyle a) => a.ArrowBlock).Where((DxfBlock b) => b != null).ToList();
List<DxfBlock> leaderArrowBlocks = model.DimensionStyles.Select((DxfDimensionStyle a) => a.LeaderArrowBlock).Where((DxfBlock b) => b != null).ToList();
List<DxfBlock> firstArrowBlocks = model.DimensionStyles.Select((DxfDimensionStyle a) => a.FirstArrowBlock).Where((DxfBlock b) => b != null).ToList();
List<DxfBlock> secondArrowBlocks = model.DimensionStyles.Select((DxfDimensionStyle a) => a.SecondArrowBlock).Where((DxfBlock b) => b != null).ToList();
using (List<DxfBlock>.Enumerator enumerator = arrowBlocks.GetEnumerator())
{
while (enumerator.MoveNext())
{
DxfBlock arrowBlock = enumerator.Current;
CollectNestedBlocks(arrowBlock, nestedBlocks);
usedBlocks.Add(arrowBlock);
}
}
using (List<DxfBlock>.Enumerator enumerator = leaderArrowBlocks.GetEnumerator())
{
while (enumerator.MoveNext())
{
DxfBlock leaderArrowBlock = enumerator.Current;
CollectNestedBlocks(leaderArrowBlock, nestedBlocks);
usedBlocks.Add(leaderArrowBlock);
}
}
using (List<DxfBlock>.Enumerator enumerator = firstArrowBlocks.GetEnumerator())
{
while (enumerator.MoveNext())
{
DxfBlock firstArrowBlock = enumerator.Current;
CollectNestedBlocks(firstArrowBlock, nestedBlocks);
usedBlocks.Add(firstArrowBlock);
}
}
using (List<DxfBlock>.Enumerator enumerator = secondArrowBlocks.GetEnumerator())
{
while (enumerator.MoveNext())
{
DxfBlock secondArrowBlock = enumerator.Current;
CollectNestedBlocks(secondArrowBlock, nestedBlocks);
usedBlocks.Add(secondArrowBlock);
}
}
if (!(model.DefaultMLeaderStyle.Block is null))
{
usedBlocks.Add(model.DefaultMLeaderStyle.Block);
}
if (!(model.DefaultMLeaderStyle.ArrowHeadBlock is null))
{
usedBlocks.Add(model.DefaultMLeaderStyle.ArrowHeadBlock);
}
using (List<DxfDimension>.Enumerator enumerator4 = model.Entities.Where((DxfEntity a) => a is DxfDimension).Cast<DxfDimension>().ToList().GetEnumerator())
{
while (enumerator4.MoveNext())
{
DxfDimension dxfDimension = enumerator4.Current;
CollectNestedBlocks(dxfDimension.Block, nestedBlocks);
usedBlocks.Add(dxfDimension.Block);
}
}
foreach (DxfInsert insert in model.DictionaryRoot.Entries.Where((IDictionaryEntry a) => a is DxfInsert).Cast<DxfInsert>().ToList())
{
CollectNestedBlocks(insert.Block, nestedBlocks);
usedBlocks.Add(insert.Block);
}
using (List<DxfDimension>.Enumerator enumerator4 = model.DictionaryRoot.Entries.Where((IDictionaryEntry a) => a is DxfDimension).Cast<DxfDimension>().ToList().GetEnumerator())
{
while (enumerator4.MoveNext())
{
DxfDimension dimension = enumerator4.Current;
CollectNestedBlocks(dimension.Block, nestedBlocks);
usedBlocks.Add(dimension.Block);
}
}
// A block counts as used if any used block shares its name, so this is a name scan per block.
using (IEnumerator<DxfBlock> enumerator2 = model.Blocks.GetEnumerator())
{
while (enumerator2.MoveNext())
{
DxfBlock block = enumerator2.Current;
if (!usedBlocks.Where((DxfBlock a) => a.Name == block.Name).Any())
{
unusedBlocks.Add(block);
}
}
}
using (List<DxfBlock>.Enumerator enumerator = unusedBlocks.GetEnumerator())
{
while (enumerator.MoveNext())
{
DxfBlock deleteBlock = enumerator.Current;
nestedBlocks.Where((DxfBlock a) => a.Name == deleteBlock.Name).Any();
}
}
List<DxfLayer> unusedLayers = new List<DxfLayer>();
// Layers of top-level entities only; layers used inside blocks are handled by the second pass
// below.
List<DxfLayer> source = model.Entities.Select((DxfEntity a) => a.Layer).ToList();
using (IEnumerator<DxfLayer> enumerator3 = model.Layers.GetEnumerator())
{
while (enumerator3.MoveNext())
{
DxfLayer layer = enumerator3.Current;
bool usedByEntity = source.Where((DxfLayer a) => a.Name == layer.Name).Any();
// Keeps one entry per layer name even if the layer table yields the same name twice.
bool alreadyListed = unusedLayers.Where((DxfLayer a) => a.Name == layer.Name).Any();
if (!usedByEntity && !alreadyListed)
{
unusedLayers.Add(layer);
}
}
}
// Second pass takes back any listed layer that a block definition still uses, either through one
// of its entities or through its BlockBegin record. Null layers give a null name and never match.
foreach (DxfBlock dxfBlock in model.Blocks)
{
using (IEnumerator<DxfLayer> enumerator3 = model.Layers.GetEnumerator())
{
while (enumerator3.MoveNext())
{
DxfLayer blockLayer = enumerator3.Current;
bool usedByBlockBegin = ((dxfBlock.BlockBegin.Layer != null) ? dxfBlock.BlockBegin.Layer.Name : null) == blockLayer.Name;
bool usedByBlockEntity = dxfBlock.Entities.Where(delegate(DxfEntity a)
{
DxfLayer entityLayer = a.Layer;
return ((entityLayer != null) ? entityLayer.Name : null) == blockLayer.Name;
}).Any();
DxfLayer dxfLayer = unusedLayers.Where((DxfLayer a) => a.Name == blockLayer.Name).FirstOrDefault();
if (usedByBlockEntity && dxfLayer != null)
{
unusedLayers.Remove(dxfLayer);
}
if (usedByBlockBegin)
{
unusedLayers.Remove(dxfLayer);
}
}
}
}
// The zero layer and "Defpoints" are always kept, even when nothing uses them.
foreach (DxfLayer unusedLayer in unusedLayers)
{
if ((model.ZeroLayer is null || !(unusedLayer.Name == model.ZeroLayer.Name)) && unusedLayer.Name != "Defpoints")
{
model.Layers.Remove(unusedLayer);
}
}
}
/// <summary>
/// Depth-first walk over the inserts inside a block, adding each referenced block once. The name
/// check comes before recursing, so cycles end. Example: A inserts B, and B inserts A. B is added
/// and walked, then A is added and walked, then B is found already collected and the walk stops.
/// The starting block is added only if some insert reaches it.
/// </summary>
private void CollectNestedBlocks(DxfBlock block, List<DxfBlock> collected)
{
using (List<DxfInsert>.Enumerator enumerator = block.Entities.Where((DxfEntity a) => a is DxfInsert).Cast<DxfInsert>().ToList().GetEnumerator())
{
while (enumerator.MoveNext())
{
DxfInsert item = enumerator.Current;
if (!collected.Where((DxfBlock a) => a.Name == item.Block.Name).Any())
{
collected.Add(item.Block);
CollectNestedBlocks(item.Block, collected);
}
}
}
}
/// <summary>
/// Returns element ids, first of family instances whose family name contains str, then of
/// independent tags whose type's family name contains it. String.Contains here is an ordinal,
/// case-sensitive match.
/// </summary>
public List<int> IdFamilyNameContainsStr(Document doc, string str)
{
List<int> ids = new List<int>();
IList<Element> instances = new FilteredElementCollector(doc).WherePasses(new ElementClassFilter(typeof(FamilyInstance))).ToElements();
ICollection<Element> tags = new FilteredElementCollector(doc).WherePasses(new ElementClassFilter(typeof(IndependentTag))).ToElements();
foreach (Element element in instances)
{
if ((element as FamilyInstance).Symbol.FamilyName.Contains(str))
{
ids.Add(element.Id.IntegerValue);
}
}
foreach (Element tag in tags)
{
// A tag's family comes from its type element, looked up through the document and cast to
// FamilySymbol.
ElementId typeId = (tag as IndependentTag).GetTypeId();
if ((doc.GetElement(typeId) as FamilySymbol).FamilyName.Contains(str))
{
ids.Add(tag.Id.IntegerValue);
}
}
return ids;
}

/// <summary>
/// Pairs arcs that share a layer name, have radii within 0.1 and lie under 1.0 apart by
/// GetDistance. A pair is merged when their sweeps add up to 2π within 0.01. Example: 0→π/2 sweeps
/// π/2, and π/2→0 gives −π/2, which becomes 3π/2; the total is 2π, so a circle is made. Two half
/// circles with the same start angle are rejected. Fewer than two arcs returns an empty list and
/// changes nothing.
/// </summary>
public List<DxfCircle> MergeArcsIntoCircles(DxfModel model, List<DxfArc> arcs)
{
List<DxfCircle> circles = new List<DxfCircle>();
if (arcs.Count < 2)
{
return circles;
}
List<DxfArc> mergedArcs = new List<DxfArc>();
for (int i = 0; i <= arcs.Count - 2; i++)
{
DxfArc dxfArc = arcs[i];
if (!mergedArcs.Contains(dxfArc))
{
for (int j = i + 1; j <= arcs.Count - 1; j++)
{
DxfArc otherArc = arcs[j];
if (!mergedArcs.Contains(otherArc) && !(dxfArc.Layer.Name != otherArc.Layer.Name) && Math.Abs(dxfArc.Radius - otherArc.Radius) <= 0.1 && GetDistance(dxfArc.Center, otherArc.Center) < 1.0)
{
// An end angle below the start angle means the arc wraps past zero, so 2π is added.
double sweep = dxfArc.EndAngle - dxfArc.StartAngle;
if (sweep < 0.0)
{
sweep = 6.2831853071795862 + sweep;
}
double otherSweep = otherArc.EndAngle - otherArc.StartAngle;
if (otherSweep < 0.0)
{
otherSweep = 6.2831853071795862 + otherSweep;
}
double totalSweep = sweep + otherSweep;
if ((Math.Abs(3.1415926535897931 - sweep) >= 0.01 || Math.Abs(3.1415926535897931 - otherSweep) >= 0.01 || Math.Abs(dxfArc.StartAngle - otherArc.StartAngle) >= 0.01) && Math.Abs(6.2831853071795862 - totalSweep) < 0.01)
{
// The circle takes the first arc's center, radius and layer, with colour ByLayer.
DxfCircle dxfCircle = new DxfCircle(dxfArc.Center, dxfArc.Radius);
dxfCircle.Color = EntityColor.ByLayer;
dxfCircle.Layer = dxfArc.Layer;
model.Entities.Add(dxfCircle);
circles.Add(dxfCircle);
mergedArcs.Add(dxfArc);
mergedArcs.Add(otherArc);
}
}
}
}
}
// Removal waits until the loops finish so the indices i and j stay valid. Merged arcs leave both
// the caller's list and the model.
foreach (DxfArc mergedArc in mergedArcs)
{
arcs.Remove(mergedArc);
model.Entities.Remove(mergedArc);
}
return circles;
}

/// <summary>
/// Each marker "1." to "6." found in field adds three names: edge line, center line and annotation.
/// Markers are checked in number order. Example: field "1.3.", prefix "E-", system "Power",
/// abbreviation "P" gives "E-Power-边线", "E-Power-中心线", "E-Power-标注", "E-P-边线", "E-P-中心线", "E-P-标注".
/// An empty field gives an empty list.
/// </summary>
public List<string> CableTrayNameByField(string field, string prefix, string systemTypeName, string abbreviation)
{
List<string> list = new List<string>();
if (field.Contains("1."))
{
list.Add(prefix + systemTypeName + "-边线");
list.Add(prefix + systemTypeName + "-中心线");
list.Add(prefix + systemTypeName + "-标注");
}
if (field.Contains("2."))
{
list.Add(prefix + "边线-" + systemTypeName);
list.Add(prefix + "中心线-" + systemTypeName);
list.Add(prefix + "标注-" + systemTypeName);
}
if (field.Contains("3."))
{
list.Add(prefix + abbreviation + "-边线");
list.Add(prefix + abbreviation + "-中心线");
list.Add(prefix + abbreviation + "-标注");
}
if (field.Contains("4."))
{
list.Add(prefix + "边线-" + abbreviation);
list.Add(prefix + "中心线-" + abbreviation);
list.Add(prefix + "标注-" + abbreviation);
}
if (field.Contains("5."))
{
list.Add(prefix + "边线-" + systemTypeName + abbreviation);
list.Add(prefix + "中心线-" + systemTypeName + abbreviation);
list.Add(prefix + "标注-" + systemTypeName + abbreviation);
}
if (field.Contains("6."))
{
list.Add(prefix + systemTypeName + abbreviation + "-边线");
list.Add(prefix + systemTypeName + abbreviation + "-中心线");
list.Add(prefix + systemTypeName + abbreviation + "-标注");
}
return list;
}

/// <summary>
/// Midpoint of the line's two end points.
/// </summary>
private XYZ getCenter(Line line)
{
return (line.GetEndPoint(0) + line.GetEndPoint(1)) * 0.5;
}
}
}

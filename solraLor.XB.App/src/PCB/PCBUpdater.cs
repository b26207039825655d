/*
 * Keeps a slab record (PCSlab), stored on a family in extensible storage under "pcFloorData", in
 * step with the rebar, truss, box and opening elements edited inside that family. Revit calls
 * Execute for the additions, geometry changes and deletions that AddTriggerForUpdater subscribes
 * to. In a family document it stamps current element ids into element data, drops records for
 * deleted elements, rebuilds the rebar, truss and box lists from all family instances and writes
 * the slab back. That family document is remembered in _familyDoc, so the next project-side change
 * to a matching instance rebuilds from it once. RegisterUpdater and then AddTriggerForUpdater must
 * run before Execute is ever called.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Json;

namespace solraLor.XB.App.PCB
{
    public class PcbUpdater : IUpdater
    {
        /// <summary>
        /// Created once in the constructor; GetUpdaterId, RegisterUpdater, AddTriggerForUpdater and
        /// UnregisterUpdater all use this same id.
        /// </summary>
        UpdaterId _updterId;
        /// <summary>
        /// Carries state between separate Execute calls: it is set on every run in a family
        /// document and set back to null once a matching project instance has consumed it.
        /// </summary>
        Document _familyDoc;
        /// <summary>
        /// Matched by exact string equality against Symbol.FamilyName in Execute; the Update*
        /// methods compare against the same names separately.
        /// </summary>
        List<string> _familyNames; //用于判断构件是否是需要更新的族
        public PcbUpdater( AddInId addInId)
        {
            JsonUtils.ObjectToJson("");
            JsonUtils.JsonToObject<PCSlab>("");
            // A fixed GUID gives an equal UpdaterId to every instance built with the same AddInId,
            // which is what IsUpdaterRegistered compares in RegisterUpdater.
            _updterId = new UpdaterId(addInId, new Guid("FBF3F6B2-4C06-42d4-97C1-D1B4EB591EFF"));
            _familyNames = new List<string>() { "叠合板底筋钢筋族", "参数化桁架筋", "86Box" };
        }
        /// <summary>
        /// 族创建时进入标准项目中，开始创建更新器，根据族实例构件操作新增叠合板中对应的构件
        /// 同时在进入族环境时记录当前族文档，在编辑族时根据族文档叠合板构件进行更新
        /// </summary>
        /// <param name="data"></param>
        public void Execute(UpdaterData data)
        {
            //标准项目中的处理
            Document curDoc = data.GetDocument();
            // A project document means the family editor has just loaded the family back. The
            // family document recorded earlier is then read once more, for an instance of that
            // family only, and cleared.
            if (!curDoc.IsFamilyDocument)
            {
                // Until a family document has been seen, project-side changes are ignored
                // entirely.
                if (_familyDoc != null)
                {
                    // Only modified ids are read on the project side; additions and deletions
                    // there are not looked at.
                    var modifiedIds = data.GetModifiedElementIds().ToList();
                    foreach (ElementId modifiedId in modifiedIds)
                    {
                        Element ele = curDoc.GetElement(modifiedId);

                        if (ele is FamilyInstance)
                        {
                            // An exception for one element, such as a missing parameter in an
                            // Update* method, skips that element and moves on to the next modified
                            // id.
                            try
                            {
                                var familyIns = ele as FamilyInstance;
                                var family = familyIns.Symbol.Family;
                                //用于更新族数据以及叠合板数据
                                PCSlab pcSlab = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");
                                // The title test accepts the family name with or without the
                                // extension; family "A" matches document titles "A" and "A.rfa".
                                // Families without slab data or with other names are left
                                // unchanged.
                                if (pcSlab != null && (_familyDoc.Title == family.Name || _familyDoc.Title == family.Name + ".rfa"))
                                {
                                    //获取族文档中所有族实例
                                    var familyInsCollector = new FilteredElementCollector(_familyDoc);
                                    var familyInsList = familyInsCollector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
                                    UpdateBottomReBars(familyInsList, pcSlab);
                                    UpdateTrussRebars(familyInsList, pcSlab);
                                    UpdateBoxs(familyInsList,pcSlab);
                                    family.SetData(Resources.ExternalGuid, "pcFloorData", pcSlab);
                                    // After this, _familyDoc is null, so for the remaining
                                    // modified ids the Title access throws inside the try and they
                                    // are skipped; only the first matching instance is rebuilt.
                                    _familyDoc = null;
                                }
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                    }
                }
            }

            else
            {
                //此更新器作用于族文档
                _familyDoc = curDoc;
                // The family being edited owns the slab record; a family without one makes the
                // whole family-side branch do nothing.
                var family = _familyDoc.OwnerFamily;
                PCSlab pcSlab = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");
                if (pcSlab != null)
                {
                    //修改构件ID后的要涉及到构件ID的修改问题
                    List<ElementId> modifiedIds = data.GetModifiedElementIds().ToList();
                    List<ElementId> addIds = data.GetAddedElementIds().ToList();
                    List<ElementId> deleteIds = data.GetDeletedElementIds().ToList();
                    //获取布筋构件，找修改和添加的构件
                    modifiedIds.AddRange(addIds);
                    foreach (var elementId in modifiedIds)
                    {
                        var ele = curDoc.GetElement(elementId);
                        if (ele is FamilyInstance)
                        {
                            FamilyInstance rebar = ele as FamilyInstance;
                            // Instances of the three listed families store their own integer id as
                            // RebarData, so the stored value matches the element's current id
                            // after every change.
                            if (_familyNames.Where(a => a == rebar.Symbol.FamilyName).Any())
                            {
                                ele.SetData(Resources.RebarGuid, "RebarData", ele.Id.IntegerValue.ToString());
                            }
                        }
                        else if (ele is Extrusion)
                        {
                            //更新孔洞，找到孔洞，id赋值为自己的id
                            Extrusion extrusion = ele as Extrusion;
                            // The ID read from the extrusion's own data finds the slab record,
                            // which is then renamed to the extrusion's current id and written
                            // back. E.g. data holding "100" on extrusion 250 finds record "100"
                            // and turns it into "250"; with no matching record, nothing changes.
                            CircleOpening circleOpening = extrusion.GetData<CircleOpening>(Resources.OpeningGuid, "OpeningData");
                            if(circleOpening != null)
                            {
                                circleOpening = pcSlab.CircleOpenings.Where(a => a.ID == circleOpening.ID).FirstOrDefault();
                                if (circleOpening != null)
                                {
                                    circleOpening.ID = extrusion.Id.IntegerValue.ToString();
                                    extrusion.SetData(Resources.OpeningGuid, "OpeningData", circleOpening);
                                }
                            }
                            // The circle and rectangle reads use the same guid and field name;
                            // each is tried on every extrusion independently of the other.
                            RectangleOpening rectangleOpening = extrusion.GetData<RectangleOpening>(Resources.OpeningGuid, "OpeningData");
                            if (rectangleOpening != null)
                            {
                                rectangleOpening = pcSlab.RectangleOpenings.Where(a => a.ID == rectangleOpening.ID).FirstOrDefault();
                                if (rectangleOpening != null)
                                {
                                    rectangleOpening.ID = extrusion.Id.IntegerValue.ToString();
                                    extrusion.SetData(Resources.OpeningGuid, "OpeningData", rectangleOpening);
                                }
                            }
                            // Chamfers follow the same lookup-and-rename steps under their own
                            // guid and field name.
                            Chamfer chamfer = extrusion.GetData<Chamfer>(Resources.ChamferGuid,"ChamferData");
                            if (chamfer != null)
                            {
                                chamfer = pcSlab.Chamfers.Where(a => a.ID == chamfer.ID).FirstOrDefault();
                                if(chamfer != null)
                                {
                                    chamfer.ID = extrusion.Id.IntegerValue.ToString();
                                    extrusion.SetData(Resources.ChamferGuid,"ChamferData", chamfer);
                                }
                            }
                        }
                    }
                    //删除已绘制的孔洞构件
                    DealDeleted(pcSlab, deleteIds);
                    //获取族文档中所有族实例
                    var familyInsCollector = new FilteredElementCollector(_familyDoc);
                    var familyInsList = familyInsCollector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
                    // The lists are rebuilt from every family instance in the document, not just
                    // the changed ones, so each call produces the complete current set.
                    UpdateBottomReBars(familyInsList, pcSlab);
                    UpdateTrussRebars(familyInsList, pcSlab);
                    UpdateBoxs(familyInsList, pcSlab);
                    // Writing the slab back persists the renamed, pruned and rebuilt lists in the
                    // same field the project side reads.
                    family.SetData(Resources.ExternalGuid, "pcFloorData", pcSlab);
                }
            }
        }
        /// <summary>
        /// 底筋更新
        /// </summary>
        /// <param name="familyInsList"></param>
        /// <param name="pcSlab"></param>
        private void UpdateBottomReBars(List<FamilyInstance> familyInsList, PCSlab pcSlab)
        {
            // An empty list stays empty even if bottom rebar instances exist, because the rebar
            // type for new bars comes from the first existing entry.
            if(pcSlab.Rebars.Count == 0)
            {
                return;
            }
            //创建板类钢筋参数使用的钢筋类型
            var rebarType = pcSlab.Rebars.First().RebarType;
            // The list is cleared and fully rebuilt, so entries for removed instances never
            // remain; every new bar reuses the RebarType captured above.
            pcSlab.Rebars.Clear();
            //判断是底筋族实例
            var bottomReBarFamilys = familyInsList.Where(a => { return a.Symbol.FamilyName == "叠合板底筋钢筋族"; }).ToList();
            foreach (var bottomReBar in bottomReBarFamilys)
            {
                double leftLen = bottomReBar.LookupParameter("左侧长度").AsDouble();
                double rightLen = bottomReBar.LookupParameter("右侧长度").AsDouble();
                double radius = bottomReBar.LookupParameter("钢筋半径").AsDouble();
                int leftCode = bottomReBar.LookupParameter("左侧弯钩").AsInteger();
                int rightCode = bottomReBar.LookupParameter("右侧弯钩").AsInteger();
                //创建底筋
                LocationPoint locationPoint = bottomReBar.Location as LocationPoint;
                XYZ center = locationPoint.Point;
                // The ends step from the insertion point along HandOrientation, left length
                // backward and right length forward. E.g. center (0,0,0), hand (1,0,0), left 1 ft
                // and right 2 ft give a 3 ft line from (-1,0,0) to (2,0,0).
                XYZ leftPoint = center.Add(-bottomReBar.HandOrientation * leftLen);
                XYZ rightPoint = center.Add(bottomReBar.HandOrientation * rightLen);
                Line line = Line.CreateBound(leftPoint, rightPoint);
                // Hooks start straight with length 40 and radius 16; a hook code of 1 sets the
                // angle to 135, and any other code keeps 0.
                Hook startHook = new Hook { Angle = 0, Length = 40, Radius = 16};
                if (leftCode == 1)
                {
                    startHook.Angle = 135;
                }
                Hook endHook = new Hook { Angle = 0, Length = 40, Radius =16};
                if (rightCode == 1)
                {
                    endHook.Angle = 135;
                }
                // Length and Diameter (twice the radius parameter) are converted from Revit's
                // internal feet with FeetToMm; Normal is the unit direction of the line.
                StraightRebar straightRebar = new StraightRebar
                {
                    ID = bottomReBar.Id.IntegerValue.ToString(),
                    Name = line.Direction.ToString(),
                    Length = (line.Length).FeetToMm(2),
                    Center = line.CenterPoint(),
                    Diameter = (2 * radius).FeetToMm(2),
                    StartHook = startHook,
                    EndHook = endHook,
                    Normal = line.Direction,
                    RebarType = rebarType               
                };
                pcSlab.Rebars.Add(straightRebar);
            }
        }
        /// <summary>
        /// 桁架筋更新
        /// </summary>
        /// <param name="familyInsList"></param>
        /// <param name="pcSlab"></param>
        private void UpdateTrussRebars(List<FamilyInstance> familyInsList , PCSlab pcSlab)
        {
            // Same rule as bottom rebars: an empty truss list is never filled here.
            if(pcSlab.TrussRebars.Count==0)
            {
                return;
            }
            pcSlab.TrussRebars.Clear();
            var trussRebarTypeFamilys = familyInsList.Where(a => { return a.Symbol.FamilyName == "参数化桁架筋"; }).ToList();
            foreach (var trussRebartype in trussRebarTypeFamilys)
            {
                // Two parameter names are tried for the offset, so families using either name are
                // read.
                var offsetPara = trussRebartype.LookupParameter("偏移量");
                if (offsetPara == null)
                {
                    offsetPara = trussRebartype.LookupParameter("偏移");
                }
                double offset = offsetPara.AsDouble();
                double topRarea = trussRebartype.LookupParameter("面筋半径").AsDouble();
                double bottomRarea = trussRebartype.LookupParameter("底筋半径").AsDouble();
                double obliqueRadius = trussRebartype.LookupParameter("侧筋半径").AsDouble();
                double width = trussRebartype.LookupParameter("桁架筋总宽").AsDouble();
                double height = trussRebartype.LookupParameter("桁架筋总高").AsDouble();
                double waveLenth = trussRebartype.LookupParameter("波长").AsDouble();
                // Truss instances are line-based; their location line supplies direction, center
                // and length.
                LocationCurve locationCurve = trussRebartype.Location as LocationCurve;
                Line line = locationCurve.Curve as Line;
                TrussRebar trussRebar = new TrussRebar
                {
                    ID = trussRebartype.Id.ToString(),
                    Name = "桁架筋",
                    Normal = line.Direction,
                    WaveLength = (waveLenth).FeetToMm(2),
                    BottomDiameter = (2 * bottomRarea).FeetToMm(2),
                    ObliqueDiameter = (2 * obliqueRadius).FeetToMm(2),
                    TopDiameter = (2 * topRarea).FeetToMm(2),
                    Center = line.CenterPoint(),
                    Height = (height).FeetToMm(2),
                    Length = line.Length.FeetToMm(2),
                    Width = (width).FeetToMm(2),
                    Offset = (offset).FeetToMm(2)
                };       
                pcSlab.TrussRebars.Add(trussRebar);
            }
        }
        /// <summary>
        /// 线盒更新
        /// </summary>
        /// <param name="familyInsList"></param>
        /// <param name="pcSlab"></param>
        private void UpdateBoxs(List<FamilyInstance> familyInsList, PCSlab pcSlab)
        {
            // Same rule again: an empty box list stays empty.
            if (pcSlab.ElectricalBoxs.Count == 0)
            {
                return;
            }
            pcSlab.ElectricalBoxs.Clear();
            var boxFamilys = familyInsList.Where(a => { return a.Symbol.FamilyName == "86Box"; }).ToList();
            foreach (var box in boxFamilys)
            {
                LocationPoint locationPoint = box.Location as LocationPoint;
                XYZ pt = locationPoint.Point;
                ElectricalBox electricalBox = new ElectricalBox
                {
                    ID = box.Id.IntegerValue.ToString(),
                    Name = "86线盒",
                    Left = pt.X.FeetToMm(2) - 43,
                    Bottom = pt.Y.FeetToMm(2) - 43,
                    Location = new DbXYZ(pt.X, pt.Y, pt.Z)
                };
                pcSlab.ElectricalBoxs.Add(electricalBox);
            }
        }
        /// <summary>
        /// 处理在族中删除的对应构件的处理
        /// </summary>
        /// <param name="pcSlab"></param>
        /// <param name="deleteIds"></param>
        private void DealDeleted(PCSlab pcSlab, List<ElementId> deleteIds)
        {
            // Each deleted id is compared, as its integer string, with the IDs in the three lists;
            // at most one record per list is removed per id, and ids matching nothing are ignored.
            foreach (var elementId in deleteIds)
            {                               
                //删除绘制的孔洞构件
                CircleOpening circleOpening = pcSlab.CircleOpenings.Where(a=>a.ID == elementId.IntegerValue.ToString()).FirstOrDefault();
                if(circleOpening!=null)
                {
                    pcSlab.CircleOpenings.Remove(circleOpening);
                }
                RectangleOpening rectangleOpening = pcSlab.RectangleOpenings.Where(a => a.ID == elementId.IntegerValue.ToString()).FirstOrDefault();
                if (rectangleOpening != null)
                {
                    pcSlab.RectangleOpenings.Remove(rectangleOpening);
                }
                Chamfer chamfer = pcSlab.Chamfers.Where(a => a.ID == elementId.IntegerValue.ToString()).FirstOrDefault();
                if(chamfer != null)
                {
                    pcSlab.Chamfers.Remove(chamfer);
                }
            }
        }
        /// <summary>
        /// 获取更新器相关信息
        /// </summary>
        /// <returns></returns>
        public string GetAdditionalInformation()
        {
            return "叠合板更新器";
        }
        /// <summary>
        /// 更新器的优先级
        /// </summary>
        /// <returns></returns>
        public ChangePriority GetChangePriority()
        {
            // Revit uses this priority to order this updater relative to others during the same
            // change.
            return ChangePriority.Structure;
        }
        /// <summary>
        /// 获取更新器id
        /// </summary>
        /// <returns></returns>
        public UpdaterId GetUpdaterId()
        {
            return _updterId;
        }
        /// <summary>
        /// 获取更新器名称
        /// </summary>
        /// <returns></returns>
        public string GetUpdaterName()
        {
            return "叠合板更新器";
        }
        /// <summary>
        /// 注册更新器
        /// </summary>

        public void RegisterUpdater()
        {
            // The registration check lets RegisterUpdater be called more than once without
            // registering twice; the second argument registers the updater as optional.
            if (!UpdaterRegistry.IsUpdaterRegistered(_updterId))
                UpdaterRegistry.RegisterUpdater(this,true);
        }
        /// <summary>
        /// 取消更新器注册
        /// </summary>
        public void UnregisterUpdater()
        {
            // The constructor always assigns _updterId, so this unregisters whenever it is called.
            if (_updterId != null)
            {
                UpdaterRegistry.UnregisterUpdater(_updterId);
            }
        }
        /// <summary>
        /// 添加更新器的触发器
        /// </summary>
        public void AddTriggerForUpdater()
        {
            var filterList = new List<ElementFilter>();

            // Here ExternalGuid is parsed into a Guid, while Execute passes the resource directly
            // to GetData and SetData.
            Guid guid = new Guid(Resources.ExternalGuid);
            ExtensibleStorageFilter extensibleFilter = new ExtensibleStorageFilter(guid);

            ElementClassFilter familyIns = new ElementClassFilter(typeof(FamilyInstance));
            ElementClassFilter extrusion = new ElementClassFilter(typeof(Extrusion));

            filterList.Add(extensibleFilter);
            filterList.Add(familyIns);
            filterList.Add(extrusion);

            // The OR filter matches any element carrying that schema, any family instance and any
            // extrusion.
            LogicalOrFilter filter = new LogicalOrFilter(filterList);

            // Additions and geometry changes fill the added and modified id sets read in Execute;
            // the separate deletion trigger fills the deleted ids passed to DealDeleted.
            UpdaterRegistry.AddTrigger(_updterId, filter, ChangeType.ConcatenateChangeTypes(Element.GetChangeTypeElementAddition(), Element.GetChangeTypeGeometry()));
            UpdaterRegistry.AddTrigger(_updterId, filter, Element.GetChangeTypeElementDeletion());
        }
    }
}

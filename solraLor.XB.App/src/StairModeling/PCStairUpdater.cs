/*
 * Keeps the precast-stair data stored in a family's extensible storage in step with the nested
 * family instances that model its rebar, grooves and holes. Revit calls Execute when an element
 * matching the triggers is added, changed in geometry or deleted. A change inside a family
 * document stores that document in _familyDoc and rebuilds the stored PCStair from its instances.
 * A later change in a project document, on an instance of a family whose name matches that
 * document's title, rebuilds the data again from the stored family document, writes it onto the
 * project's family and then clears the field. Each Update method replaces one PCStair list, but
 * only when that list already has entries, by reading location, orientation and parameters from
 * instances picked by family or type name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// 预制楼梯更新器
    /// </summary>
    public class PCStairUpdater : IUpdater
    {
        // The unique Guid for this updater.
        private UpdaterId _updaterId;
        /// <summary>
        /// Family document from the last family-side Execute. It carries state from a family edit
        /// to the next project-side call and is reset to null once a project instance has used it.
        /// </summary>
        private Document _familyDoc;

        private List<String> _familyNames;

        /// <summary>
        /// Constructor for the plugin.
        /// </summary>
        /// <param name="addInId"></param>
        public PCStairUpdater(AddInId addInId)
        {
            // The Guid is fixed, so every instance built for this add-in gets the same updater id,
            // and the registration check and unregistration can match it.
            _updaterId = new UpdaterId(
                addInId,
                new Guid("FBF3F6B2-4C06-42d4-97C1-D1B4EB593F01"));
            _familyNames = new List<String>{ "PC筋族","楼梯拉筋","S31凹-INS","楼梯护角筋","左圆形贯通孔","右圆形贯通孔","楼梯贯通孔辅强筋"};
        }

        /// <summary>
        /// Execute event handler - this is called whenever
        /// one of the triggers for this updater are satisfied.
        /// 触发事件时执行此方法
        /// </summary>
        public void Execute(UpdaterData data)
        {
            // Which branch runs depends only on whether the changed document is a family document.
            // Both branches end by writing PCStair back under the same schema Guid and field name
            // it was read with.
            Document doc = data.GetDocument();
            // 项目文档更改操作
            if (!doc.IsFamilyDocument)
            {

                // Project-side changes are only acted on after a family-side change has stored a
                // family document, and only for an instance of that family. Otherwise there are no
                // edited family instances to read from.
                if (_familyDoc != null)
                {
                    List<ElementId> ids = data.GetModifiedElementIds().ToList();
                    foreach (ElementId id in ids)
                    {
                        Element elem = doc.GetElement(id);
                        // Only family instances are examined. Other modified elements, such as
                        // extrusions that the trigger also admits, are ignored here.
                        if (elem is FamilyInstance)
                        {
                            // Any exception while reading or rebuilding is discarded and the loop
                            // moves on to the next id. One example is LookupParameter returning
                            // null for a parameter the instance lacks.
                            try
                            {
                                //本体族
                                FamilyInstance familyIns = elem as FamilyInstance;
                                // The stair data is kept on the Family element, not on the
                                // instance or its type, so it is read from the symbol's family.
                                Family ownerFamily = familyIns.Symbol.Family;
                                //获取预制楼梯数据
                                PCStair pcStair = ownerFamily.GetData<PCStair>(Properties.Resources.PcStairGuid, "pcStairData");
                                // The match is by name only. The stored document's title must
                                // equal the family name, with or without the .rfa suffix, so an
                                // edit to a different family's document is not read into this one.
                                if (pcStair != null && (_familyDoc.Title == ownerFamily.Name || _familyDoc.Title == ownerFamily.Name + ".rfa"))
                                {
                                    //公共空间中族对象
                                    FilteredElementCollector fileter = new FilteredElementCollector(_familyDoc);
                                    // Instances are collected from the family document, not the
                                    // project, because the nested rebar and hole instances are
                                    // read from inside the family.
                                    List<FamilyInstance> familyInsList = fileter
                                        .OfClass(typeof(FamilyInstance))
                                        .Cast<FamilyInstance>()
                                        .ToList();
                                    // Each of the seven updates clears and refills only its own
                                    // PCStair list, so their relative order does not change the
                                    // result. All of them finish before SetData stores the object.
                                    UpdatePcReBars(familyInsList, pcStair);
                                    UpdatePullReBars(familyInsList, pcStair);
                                    UpdateS31(familyInsList, pcStair,_familyDoc);
                                    UpdateProtectStepReBars(familyInsList, pcStair);
                                    UpdateRightCircleHole(familyInsList, pcStair, _familyDoc);
                                    UpdateLeftCircleHole(familyInsList, pcStair, _familyDoc);
                                    UpdateProtectHoleRebars(familyInsList, pcStair);

                                    ownerFamily.SetData<PCStair>(Properties.Resources.PcStairGuid, "pcStairData", pcStair);
                                    // With the field null, later project-side runs do nothing
                                    // until another family-side run stores a document again.
                                    _familyDoc = null;//防止重复执行算法
                                }
                            }
                            catch (Exception)
                            {
                            }


                        }
                    }
                }
            }
            else //族更改操作
            {
                // Stored so that a later project-side call can rebuild from this same document.
                _familyDoc = doc;
                Family ownerFamily = _familyDoc.OwnerFamily;
                //获取预制楼梯数据
                PCStair pcStair = ownerFamily.GetData<PCStair>(Properties.Resources.PcStairGuid, "pcStairData");
                // Families without stored stair data are left untouched, and no data object is
                // created for them.
                if (pcStair != null)
                {
                    //公共空间中族对象
                    FilteredElementCollector fileter = new FilteredElementCollector(_familyDoc);
                    List<FamilyInstance> familyInsList = fileter
                        .OfClass(typeof(FamilyInstance))
                        .Cast<FamilyInstance>()
                        .ToList();
                    UpdatePcReBars(familyInsList, pcStair);
                    UpdatePullReBars(familyInsList, pcStair);
                    UpdateS31(familyInsList, pcStair, _familyDoc);
                    UpdateProtectStepReBars(familyInsList, pcStair);
                    UpdateRightCircleHole(familyInsList, pcStair, _familyDoc);
                    UpdateLeftCircleHole(familyInsList, pcStair, _familyDoc);
                    UpdateProtectHoleRebars(familyInsList, pcStair);

                    // Stores the rebuilt lists on the OwnerFamily of the edited family document.
                    ownerFamily.SetData<PCStair>(Properties.Resources.PcStairGuid, "pcStairData", pcStair);
                }
            }
        }

        /// <summary>
        /// Return some information for the updater.
        /// </summary>
        /// <returns>The information string for the updater.</returns>
        public string GetAdditionalInformation()
        {
            return "预制楼梯更新器";
        }

        /// <summary>
        /// Return the change priority for the updater.
        /// </summary>
        /// <returns>The change priority for the updater.</returns>
        public ChangePriority GetChangePriority()
        {
            // Revit runs updaters grouped by this priority, so the value decides where this one
            // falls in that order.
            return ChangePriority.MEPFixtures;
        }

        /// <summary>
        /// Return the unique ID for this updater.
        /// </summary>
        /// <returns>UpdaterId value of this updater instance.</returns>
        public UpdaterId GetUpdaterId()
        {
            return _updaterId;
        }

        /// <summary>
        /// Return the name of this updater.
        /// </summary>
        /// <returns>The name of the updater.</returns>
        public string GetUpdaterName()
        {
            return "预制楼梯更新器";
        }

        /// <summary>
        /// Register this updater with the Revit environment.
        /// </summary>
        public void RegisterUpdater()
        {
            // You must always check whether an updater has been already registered, otherwise it will cause an exception!
            if (!UpdaterRegistry.IsUpdaterRegistered(_updaterId))
            {
                // Register our instance, which implements the IUpdater
                // interface, with the updater manager.
                UpdaterRegistry.RegisterUpdater(this, true);
            }
        }

        /// <summary>
        /// Unregisters this updater from the Revit environment,
        /// but will not remove the triggers for this updater.
        /// </summary>
        public void UnregisterUpdater()
        {
            // The id is assigned in the constructor, so this check passes for any constructed
            // instance.
            if (_updaterId != null)
            {
                UpdaterRegistry.UnregisterUpdater(_updaterId);
            }
        }

        /// <summary>
        /// Add some triggers for this updater, telling the Revit environment
        /// what specific changes we are interested in being updater about.
        /// </summary>
        public void AddTriggerForUpdater()
        {
            // Three filters are OR-ed together. An element triggers the updater when it carries
            // storage of the stair schema, is a family instance, or is an extrusion.
            List<ElementFilter> filters = new List<ElementFilter>();
            //根据扩展存储获取类型
            var csGuid = new Guid(Properties.Resources.PcStairGuid);
            // The schema Guid comes from the same resource string used with GetData and SetData,
            // so this filter matches elements that hold stair data.
            var exFilter = new ExtensibleStorageFilter(csGuid);
            var levelFilter = new ElementClassFilter(typeof(FamilyInstance));
            var roomFilter = new ElementClassFilter(typeof(Extrusion));
            filters.Add(exFilter);
            filters.Add(levelFilter);
            filters.Add(roomFilter);
            LogicalOrFilter logicalFilter = new LogicalOrFilter(filters);
            // Addition and geometry change share one trigger. Deletion is added as a second
            // trigger on the same filter, so Execute also runs when a matching element is removed.
            UpdaterRegistry.AddTrigger(_updaterId, logicalFilter,
                ChangeType.ConcatenateChangeTypes(Element.GetChangeTypeElementAddition(), Element.GetChangeTypeGeometry()));

            //删除触发
            UpdaterRegistry.AddTrigger(_updaterId, logicalFilter,
                Element.GetChangeTypeElementDeletion());
        }
        /// <summary>
        /// 更新PcRebar
        /// </summary>
        /// <param name="familyInsList"></param>
        private void UpdatePcReBars(List<FamilyInstance> familyInsList, PCStair pcStair)
        {
            // An empty list means the stair has none of this rebar, so family instances never turn
            // into new entries for it. A non-empty list is rebuilt in full from the family.
            if (pcStair.Rebar3s.Count == 0) return;//若无钢筋则不执行
            //获取钢筋类型
            RebarType rebarType = (pcStair.Rebar3s.First() as PCRebar).RebarType;
            // Clear must come after the rebar type is read from the first entry; otherwise there
            // would be no entry to read it from. Every new entry reuses that type.
            pcStair.Rebar3s.Clear();//清空钢筋数组
            // PC rebar instances are matched by type name (Symbol.Name), while the S31 and
            // circle-hole updates match by family name.
            List<FamilyInstance> PcReBarFamIns = familyInsList.Where(a => a.Symbol.Name == "PC筋族").ToList();
            //到族中读取
            foreach (var fainsPc in PcReBarFamIns)
            {
                //获取以下参数
                double leftLength = fainsPc.LookupParameter("左侧长度").AsDouble();
                double rightLength = fainsPc.LookupParameter("右侧长度").AsDouble();
                double radius = fainsPc.LookupParameter("钢筋半径").AsDouble();
                // The hook parameters are read as integers. Only a value of 1 changes a hook, to
                // 135 degrees, and any other value keeps angle 0.
                int leftHookType = fainsPc.LookupParameter("左侧弯钩").AsInteger();//180-0,135-1
                int righHooktType = fainsPc.LookupParameter("右侧弯钩").AsInteger();//180-0,135-1
                LocationPoint lp = fainsPc.Location as LocationPoint;
                XYZ point = lp.Point;
                // The bar runs along the instance's hand orientation: the left length backwards
                // and the right length forwards from the location point. Example: at (0,0,0) with
                // hand (1,0,0), left 1 and right 2 give endpoints (-1,0,0) and (2,0,0), a bar of
                // length 3 centred at (0.5,0,0).
                XYZ sP = point.Add(-fainsPc.HandOrientation * leftLength);
                XYZ eP = point.Add(fainsPc.HandOrientation * rightLength);
                // Line.CreateBound throws when both lengths are zero, because the two endpoints
                // then coincide.
                Line curveLine = Line.CreateBound(sP, eP);

                //左钢筋端部设计
                Hook sH = new Hook
                {
                    Angle = 0,
                    Length = 40,
                    Radius = 16,
                };
                // PC rebar hooks use the fixed values 40 and 16 rather than family parameters.
                // Only the angle comes from the instance.
                if (leftHookType == 1)
                {
                    sH.Angle = 135;
                }
                //右钢筋端部设计
                Hook eH = new Hook
                {
                    Angle = 0,
                    Length = 40,
                    Radius = 16,
                };
                if (righHooktType == 1)
                {
                    eH.Angle = 135;
                }
                //创建钢筋
                StraightRebar pcReabar = new StraightRebar
                {
                    ID = fainsPc.Id.IntegerValue.ToString(),
                    Name = curveLine.Direction.ToString(),
                    Length = curveLine.Length.FeetToMm(),//单位为mm                 
                    Center = curveLine.CenterPoint(),
                    Diameter = (2 * radius).FeetToMm(),
                    StartHook = sH,
                    EndHook = eH,
                    Normal = curveLine.Direction,
                    RebarType = rebarType,
                };
                // Each entry's ID is the nested instance's integer element id as text, which ties
                // the entry to the instance it was read from.
                pcStair.Rebar3s.Add(pcReabar);
            }
        }
        /// <summary>
        /// 更新PullRebar
        /// </summary>
        /// <param name="familyInsList"></param>
        private void UpdatePullReBars(List<FamilyInstance> familyInsList, PCStair pcStair)
        {
            // Same rebuild rule as the PC rebar: an empty list stays empty, and the first entry's
            // rebar type is reused for all new entries.
            if (pcStair.Rebar6s.Count == 0) return;//若无钢筋则不执行
            //获取钢筋类型
            RebarType rebarType = (pcStair.Rebar6s.First() as PCRebar).RebarType;
            pcStair.Rebar6s.Clear();//清空钢筋数组
            // Matched by type name, like the PC rebar.
            List<FamilyInstance> PullReBarFamIns = familyInsList.Where(a => a.Symbol.Name == "楼梯拉筋").ToList();
            //到族中读取
            foreach (var fainsPull in PullReBarFamIns)
            {
                //获取以下参数
                double leftLength = fainsPull.LookupParameter("左侧长度").AsDouble();
                double rightLength = fainsPull.LookupParameter("右侧长度").AsDouble();
                double radius = fainsPull.LookupParameter("钢筋半径").AsDouble();
                int leftHookType = fainsPull.LookupParameter("左侧弯钩").AsInteger();//180-0,135-1
                int righHooktType = fainsPull.LookupParameter("右侧弯钩").AsInteger();//180-0,135-1
                LocationPoint lp = fainsPull.Location as LocationPoint;
                XYZ point = lp.Point;
                XYZ sP = point.Add(-fainsPull.HandOrientation * leftLength);
                XYZ eP = point.Add(fainsPull.HandOrientation * rightLength);
                Line curveLine = Line.CreateBound(sP, eP);
                //左钢筋端部设计
                Hook sH = new Hook
                {
                    Angle = 0,
                    Length = fainsPull.LookupParameter("左侧弯钩直段长度").AsDouble().FeetToMm(),
                    Radius = fainsPull.LookupParameter("左侧弯钩半径").AsDouble().FeetToMm(),
                };
                // Unlike the PC rebar, the hook straight length and radius are read per side from
                // the instance and converted with FeetToMm. The angle rule is the same.
                if (leftHookType == 1)
                {
                    sH.Angle = 135;
                }
                //右钢筋端部设计
                Hook eH = new Hook
                {
                    Angle = 0,
                    Length = fainsPull.LookupParameter("右侧弯钩直段长度").AsDouble().FeetToMm(),
                    Radius = fainsPull.LookupParameter("右侧弯钩半径").AsDouble().FeetToMm(),
                };
                if (righHooktType == 1)
                {
                    eH.Angle = 135;
                }
                //创建钢筋
                StraightRebar pcReabar = new StraightRebar
                {
                    ID = fainsPull.Id.IntegerValue.ToString(),
                    Name = curveLine.Direction.ToString(),
                    Length = curveLine.Length.FeetToMm(),//单位为mm                 
                    Center = curveLine.CenterPoint(),
                    Diameter = (2 * radius).FeetToMm(),
                    StartHook = sH,
                    EndHook = eH,
                    Normal = curveLine.Direction,
                    RebarType = rebarType,
                };
                pcStair.Rebar6s.Add(pcReabar);
            }
        }
        /// <summary>
        /// 更新S31s
        /// </summary>
        /// <param name="familyInsList"></param>
        private void UpdateS31(List<FamilyInstance> familyInsList, PCStair pcStair,Document familyDoc)
        {
            // S31 grooves carry no rebar type, so the list can be cleared at once after the empty
            // check.
            if (pcStair.S31s.Count == 0) return;//若无没有则不执行
            pcStair.S31s.Clear();//清空数组
            // Matched by family name, so every type of that family is picked up.
            List<FamilyInstance> fainsS31s = familyInsList.Where(a => a.Symbol.FamilyName == "S31凹-INS").ToList();
            //到族中读取
            foreach (var fainsS31 in fainsS31s)
            {
                // The host-face normal is looked up in the family document passed in. It comes
                // back as the zero vector when the lookup fails.
                LocationPoint lp = fainsS31.Location as LocationPoint;
                S31Groove s31Groove = new S31Groove
                {
                    ID = fainsS31.Id.IntegerValue.ToString(),
                    Name = fainsS31.Name,
                    Location = lp.Point,
                    HostfaceNormal= GetFainsHostFaceNormal(familyDoc, fainsS31)
                };
                //将下一个实例添加到族数组
                pcStair.S31s.Add(s31Groove);
            }
        }
        /// <summary>
        /// 更新LeftCircleHoles
        /// </summary>
        /// <param name="familyInsList"></param>
        private void UpdateLeftCircleHole(List<FamilyInstance> familyInsList
            , PCStair pcStair,Document familyDoc)
        {
            if (pcStair.LeftCircleHoles.Count == 0) return;//若无则不执行
            pcStair.LeftCircleHoles.Clear();//清空数组
            List<FamilyInstance> fainsLeftCirHole = familyInsList.Where(a => a.Symbol.FamilyName == "左圆形贯通孔").ToList();
            //到族中读取
            foreach (var leftCHole in fainsLeftCirHole)
            {
                LocationPoint lp = leftCHole.Location as LocationPoint;
                // Only TotalHeight is read from the instance. The top and bottom radii are fixed
                // at 45 and 25.
                LeftCircleHole lch = new LeftCircleHole
                {
                    ID = leftCHole.Id.IntegerValue.ToString(),
                    Name = leftCHole.Name,
                    Location = lp.Point,
                    HostfaceNormal = GetFainsHostFaceNormal(familyDoc, leftCHole),
                    TopRadius = 45,
                    BelowRadius = 25,
                    TotalHeight = leftCHole.LookupParameter("totalH").AsDouble().FeetToMm(),
                };
                //将下一个实例添加到族数组
                pcStair.LeftCircleHoles.Add(lch);
            }
        }
        /// <summary>
        /// 更新RightCircleHole
        /// </summary>
        /// <param name="familyInsList"></param>
        private void UpdateRightCircleHole(List<FamilyInstance> familyInsList
            ,PCStair pcStair, Document familyDoc)
        {
            if (pcStair.RightCircleHoles.Count == 0) return;//若无则不执行
            pcStair.RightCircleHoles.Clear();//清空数组
            List<FamilyInstance> fainsRightCirHole = familyInsList.Where(a => a.Symbol.FamilyName == "右圆形贯通孔").ToList();
            //到族中读取
            foreach (var rightCHole in fainsRightCirHole)
            {
                LocationPoint lp = rightCHole.Location as LocationPoint;
                // Five dimensions are read from instance parameters and converted with FeetToMm.
                // If any one is missing, the access throws and no further holes are added.
                RightCircleHole rch = new RightCircleHole
                {
                    ID = rightCHole.Id.IntegerValue.ToString(),
                    Name = rightCHole.Name,
                    Location = lp.Point,
                    HostfaceNormal = GetFainsHostFaceNormal(familyDoc, rightCHole),
                    GroutBelowRadius = rightCHole.LookupParameter("UpBelowR").AsDouble().FeetToMm(),
                    GroutHeight = rightCHole.LookupParameter("UpH").AsDouble().FeetToMm(),
                    GroutTopRadius = rightCHole.LookupParameter("UpUpR").AsDouble().FeetToMm(),
                    ConnectRadius = rightCHole.LookupParameter("belowR").AsDouble().FeetToMm(),
                    TotalHeight = rightCHole.LookupParameter("totalH").AsDouble().FeetToMm(),
                };
                //将下一个实例添加到族数组
                pcStair.RightCircleHoles.Add(rch);
            }
        }
        /// <summary>
        /// 更新ProtectHoleRebars
        /// </summary>
        /// <param name="familyInsList"></param>
        private void UpdateProtectHoleRebars(List<FamilyInstance> familyInsList, PCStair pcStair)
        {
            if (pcStair.ProtectHoleRebars.Count == 0) return;//若无则不执行
            RebarType rebarType = pcStair.ProtectHoleRebars.First().RebarType;
            // Clear comes after the rebar type is read from the first entry, which every new entry
            // reuses.
            pcStair.ProtectHoleRebars.Clear();//清空数组
            // Matched by type name, unlike the step corner rebar, which uses the family name.
            List<FamilyInstance> protectHoleRebarInses = familyInsList.Where(a => a.Symbol.Name == "楼梯贯通孔辅强筋").ToList();
            //到族中读取
            foreach (var protectHoleRebarIns in protectHoleRebarInses)
            {
                LocationPoint lp = protectHoleRebarIns.Location as LocationPoint;
                XYZ point = lp.Point;
                double straightLength = protectHoleRebarIns.LookupParameter("水平长度").AsDouble();
                double bendLength = protectHoleRebarIns.LookupParameter("竖直长度").AsDouble();
                // The horizontal and vertical lengths are added, converted once, doubled, and a
                // fixed 180 is added. Example: if the sum converts to 300, the length is 300 * 2 +
                // 180 = 780.
                int length = (straightLength + bendLength).FeetToMm() * 2 + 180;
                // CornerRadius is fixed at 15. Normal is the instance's hand orientation, not a
                // host-face normal.
                StairProtectHoleRebar protectHoleRebar = new StairProtectHoleRebar
                {
                    Diameter = protectHoleRebarIns.LookupParameter("直径").AsDouble().FeetToMm(),
                    ID = protectHoleRebarIns.Id.IntegerValue.ToString(),
                    Length = length,
                    Name = protectHoleRebarIns.Name,
                    RebarType = rebarType,
                    Center = point,
                    Normal = protectHoleRebarIns.HandOrientation,
                    HoopRadius = protectHoleRebarIns.LookupParameter("圆环半径").AsDouble().FeetToMm(),
                    Straightlength = straightLength.FeetToMm(),
                    Bendlength = bendLength.FeetToMm(),
                    CornerRadius = 15
                };
                //将下一个实例添加到族数组
                pcStair.ProtectHoleRebars.Add(protectHoleRebar);
            }
        }
        /// <summary>
        /// 更新ProtectStepRebars
        /// </summary>
        /// <param name="familyInsList"></param>
        private void UpdateProtectStepReBars(List<FamilyInstance> familyInsList, PCStair pcStair)
        {
            if (pcStair.ProtectStepRebars.Count == 0) return;//若无则不执行
            // The rebar type is read from the first entry before Clear, for the same reason as in
            // the other rebar updates.
            RebarType rebarType = pcStair.ProtectStepRebars.First().RebarType;
            pcStair.ProtectStepRebars.Clear();//清空数组
            // Matched by family name.
            List<FamilyInstance> protectStepRebarInses = familyInsList.Where(a => a.Symbol.FamilyName == "楼梯护角筋").ToList();
            //到族中读取
            foreach (var protectStepRebarIns in protectStepRebarInses)
            {
                //获取参数
                double belowStraightLength = protectStepRebarIns.LookupParameter("垂直平直长").AsDouble();
                double belowSlopeXLength = protectStepRebarIns.LookupParameter("垂直斜水平长").AsDouble();
                double belowSlopeYLength = protectStepRebarIns.LookupParameter("垂直斜高").AsDouble();
                double leftStraightLength = protectStepRebarIns.LookupParameter("水平平直长").AsDouble();
                LocationPoint lp = protectStepRebarIns.Location as LocationPoint;
                XYZ point = lp.Point;

                // The total length is the two sloped legs, each the hypotenuse of its height and
                // horizontal run, plus both straight legs. Example: a slope of 0.3 by 0.4 gives
                // 0.5, a lower slope of 0.6 by 0.8 gives 1.0, and straights of 1 and 1 make 3.5
                // before conversion.
                double length = Math.Sqrt(
                    Math.Pow(protectStepRebarIns.LookupParameter("斜高").AsDouble(), 2) +
                    Math.Pow(protectStepRebarIns.LookupParameter("斜水平长").AsDouble(), 2)) +
                    leftStraightLength + belowStraightLength + Math.Sqrt(Math.Pow(belowSlopeYLength, 2) + Math.Pow(belowSlopeXLength, 2));
                // The sum is converted once to an integer for Length, while the separate legs
                // below use FeetToMmFloat.
                int lengthMm = length.FeetToMm();
                StairProtectStepRebar protectStepRebar = new StairProtectStepRebar
                {
                    Diameter = protectStepRebarIns.LookupParameter("d").AsDouble().FeetToMm(),
                    ID = protectStepRebarIns.Id.IntegerValue.ToString(),
                    Length = lengthMm,
                    Name = "楼梯踏步护角钢筋",
                    RebarType = rebarType,
                    Center = point,
                    Normal = protectStepRebarIns.HandOrientation,
                    LeftStraightLength = leftStraightLength.FeetToMmFloat(),
                    LeftSlopeXLength = protectStepRebarIns.LookupParameter("斜水平长").AsDouble().FeetToMmFloat(),
                    LeftSlopeYLength = protectStepRebarIns.LookupParameter("斜高").AsDouble().FeetToMmFloat(),
                    BelowStraightLength = belowStraightLength.FeetToMmFloat(),
                    BelowSlopeYLength = belowSlopeXLength.FeetToMmFloat(),
                    BelowSlopeXLength = belowSlopeYLength.FeetToMmFloat(),
                    CornerRadius = protectStepRebarIns.LookupParameter("转角半径").AsDouble().FeetToMm(),
                };
                //将下一个实例添加到族数组
                pcStair.ProtectStepRebars.Add(protectStepRebar);
            }
        }
        /// <summary>
        /// 获取一个构件实例的宿主面法向量
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="fains"></param>
        /// <returns></returns>
        public XYZ GetFainsHostFaceNormal(Document doc, FamilyInstance fains)
        {
            // Starts as the zero vector, which is what the caller receives when any step below
            // fails.
            XYZ normal = XYZ.Zero;
            try
            {
                // An instance not placed on a face gives no usable reference, so the next line
                // throws and the catch returns zero.
                Reference faceRef = fains.HostFace;
                Element hostW = doc.GetElement(faceRef.ElementId);
                GeometryObject geomObject = hostW.GetGeometryObjectFromReference(faceRef);
                // If the referenced geometry is not a Face, the cast gives null and ComputeNormal
                // throws into the catch.
                Face face = geomObject as Face;
                // The normal is taken at parameter (0,0). For a planar face it is the same at
                // every point.
                XYZ srcNormal = face.ComputeNormal(UV.Zero);
                normal = new XYZ(srcNormal.X, srcNormal.Y, srcNormal.Z);
            }
            catch
            {

            }
            return normal;
        }
    }
}

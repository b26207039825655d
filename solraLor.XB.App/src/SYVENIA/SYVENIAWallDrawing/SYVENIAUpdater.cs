/*
 * Keeps a wall description object, read from and written to a family's extensible storage, in step
 * with the family instances placed inside that family. Revit calls Execute after a triggering
 * change. Execute picks a branch by document kind, and the _familyDoc field carries the family
 * document from a family-side run to a later project-side run. Both branches collect every
 * FamilyInstance in the family document and pass the list through the same eight update methods in
 * a fixed order. Each method drops one kind of stored entry and rebuilds it from matching
 * instances. RegisterUpdater must run before AddTriggerForUpdater, because triggers are attached
 * to the registered updater id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.UI;
using solraLor.XB.DB;

using Autodesk.Revit.ApplicationServices;
namespace solraLor.XB.App.SYVENIA.SYVENIAWallDrawing
{
    /// <summary>
    /// Revit holds one object of this class for the registration, so the _familyDoc value set in
    /// one Execute call is still there in the next one. That is what lets the project branch read
    /// from the family document.
    /// </summary>
    public class SYVENIAUpdater : IUpdater
    {
        /// <summary>
        /// Set once in the constructor and never changed. The registry, the triggers and
        /// GetUpdaterId all refer to this same id.
        /// </summary>
        private UpdaterId _updaterId;
        /// <summary>
        /// Null until Execute first runs for a family document. The family branch sets it and the
        /// project branch reads it and then sets it back to null. It is the only state shared
        /// between the two branches.
        /// </summary>
        private Document _familyDoc;
        /// <summary>
        /// The GUID is a fixed literal, so every object built from the same add-in id gets an equal
        /// UpdaterId. That is why RegisterUpdater can use IsUpdaterRegistered to detect an earlier
        /// registration.
        /// </summary>
        public SYVENIAUpdater(AddInId addInId)
        {
            _updaterId = new UpdaterId(addInId, new Guid("FBF3F6B2-4C06-42d4-97C1-D1B4EB593F02"));
        }
        /// <summary>
        /// This runs in two phases. A change inside a family document rebuilds the wall data and
        /// saves it to the family at once, and it also remembers that document in _familyDoc. A
        /// later change in a project document reads instances from that remembered family document
        /// and rebuilds the data again. Only the family branch calls SetData.
        /// </summary>
        public void Execute(UpdaterData data)
        {
            // GetDocument returns the document in which the triggering change happened, and
            // IsFamilyDocument chooses the branch below.
            Document doc = data.GetDocument();
            if(doc.IsFamilyDocument == false)
            {
                // The project branch does nothing unless a family document was seen first, because
                // the instance list below is collected from _familyDoc, not from doc.
                if(_familyDoc != null)
                {
                    // Only modified element ids are read in this branch. Added or deleted elements
                    // in the project document never reach the loop, even though the triggers also
                    // fire for them.
                    List<ElementId> familyEleIds = data.GetModifiedElementIds().ToList();
                    foreach (ElementId item in familyEleIds)
                    {
                        // The element is looked up in the project document, so the family and its
                        // stored wall data come from the project side. The instances that drive
                        // the rebuild still come from _familyDoc.
                        Element modifyed = doc.GetElement(item);
                        if(modifyed is FamilyInstance)
                        {
                            // Any exception from the update chain is swallowed here, so a failure
                            // on one instance does not stop the loop over the other modified
                            // elements.
                            try
                            {
                                FamilyInstance modifyfamilyIns = modifyed as FamilyInstance;
                                // Symbol.Family gives the family that this project instance is
                                // placed from. Its stored wall data is what gets rebuilt.
                                Family family = modifyfamilyIns.Symbol.Family;
                                // The same schema GUID resource and field name are used for every
                                // read and write in this class. A null result means the family
                                // carries no wall data, and the instance is passed over.
                                SYVENIAWall syveniaWall = family.GetData<SYVENIAWall>(solraLor.XB.App.Properties.Resources.PcqWallGuid, "pcWallData");
                                if (syveniaWall != null)
                                {
                                    // The collector runs over the remembered family document, not
                                    // over doc. The instance list is therefore whatever that
                                    // family currently contains.
                                    FilteredElementCollector eleCoe = new FilteredElementCollector(_familyDoc);
                                    List<FamilyInstance> familyInsList = eleCoe.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
                                    // The four straight-bar methods and UpdatePullRebars share one
                                    // StraightRebars list, so their order matters. If the list
                                    // holds only "1#竖向钢筋" entries and the family has no
                                    // SYVENIA_VRebar1 instance, the first call empties the list
                                    // and the next four calls return at their Count check without
                                    // rebuilding.
                                    UpdateSYVENIAReBar1s(familyInsList, syveniaWall);
                                    UpdateSYVENIAReBar2s(familyInsList, syveniaWall);
                                    UpdateSYVENIAReBar3s(familyInsList, syveniaWall);
                                    UpdatePCQJHRebars(familyInsList, syveniaWall);
                                    // The sleeve, groove and box methods also receive the family
                                    // document, because they resolve each instance's host face
                                    // through GetFainsHostFaceNormal.
                                    UpdateSYVENIASleeves(familyInsList, syveniaWall, _familyDoc);
                                    UpdatePullRebars(familyInsList, syveniaWall);
                                    UpdateSYVENIAGrooves(familyInsList, syveniaWall, _familyDoc);
                                    UpdateEmbedded(familyInsList, syveniaWall, _familyDoc);
                                    // The field is cleared after the first wall instance that
                                    // carries data is handled. Any later modified instance in the
                                    // same batch then fails the null check above on its next pass
                                    // through the loop and is skipped, since the check sits
                                    // outside the loop.
                                    _familyDoc = null;
                                }
                            }
                            catch(Exception)
                            {

                            }
                        }
                        
                    }
                }
            }
            else
            {
                // The document is stored before the data check, so a family without wall data
                // still becomes the document that the next project-side change reads from.
                _familyDoc = doc;
                // OwnerFamily is the family being edited in this family document. The wall data is
                // read from it and written back to it.
                var family = _familyDoc.OwnerFamily;
                var syveniaWall = family.GetData<SYVENIAWall>(solraLor.XB.App.Properties.Resources.PcqWallGuid, "pcWallData");
                if (syveniaWall != null)
                {
                    
                    // The list covers every FamilyInstance in the family document, and each update
                    // method filters it by its own symbol or family name.
                    FilteredElementCollector eleCoe = new FilteredElementCollector(_familyDoc);
                    List<FamilyInstance> familyInsList = eleCoe.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
                    // Same call order as in the project branch. The early-return behaviour of the
                    // straight-bar methods depends on which of them runs first.
                    UpdateSYVENIAReBar1s(familyInsList, syveniaWall);
                    UpdateSYVENIAReBar2s(familyInsList, syveniaWall);
                    UpdateSYVENIAReBar3s(familyInsList, syveniaWall);
                    UpdatePCQJHRebars(familyInsList, syveniaWall);
                    UpdateSYVENIASleeves(familyInsList, syveniaWall, _familyDoc);
                    UpdatePullRebars(familyInsList, syveniaWall);
                    UpdateSYVENIAGrooves(familyInsList, syveniaWall, _familyDoc);
                    UpdateEmbedded(familyInsList, syveniaWall, _familyDoc);
                    // This is the only place the rebuilt data is written back. Every update method
                    // changes syveniaWall in place before this call.
                    family.SetData<SYVENIAWall>(solraLor.XB.App.Properties.Resources.PcqWallGuid, "pcWallData", syveniaWall);
                }
            }           
        }

        /// <summary>
        /// Returns the same fixed text as GetUpdaterName. Revit uses this text when it describes
        /// the updater to the user.
        /// </summary>
        public string GetAdditionalInformation()
        {
            return "预制pc剪力墙更新器";
        }

        public ChangePriority GetChangePriority()
        {
            // FreeStandingComponents is the change priority Revit uses to order this updater among
            // the other registered updaters.
            return ChangePriority.FreeStandingComponents;
        }

        /// <summary>
        /// The triggers added in AddTriggerForUpdater are keyed by this id, so it must be the same
        /// id that RegisterUpdater used.
        /// </summary>
        public UpdaterId GetUpdaterId()
        {
            return _updaterId;
        }

        public string GetUpdaterName()
        {
            return "预制pc剪力墙更新器";
        }

        /// <summary>
        /// The IsUpdaterRegistered check keeps a second call from registering the same id twice.
        /// With no Document argument, the registration applies to all documents.
        /// </summary>
        public void RegisterUpdater()
        {
            if( !UpdaterRegistry.IsUpdaterRegistered(_updaterId) )
                UpdaterRegistry.RegisterUpdater(this, true);// true means it is a optional updater which can be disabled;
        }
        /// <summary>
        /// The constructor always assigns _updaterId, so the null check passes for any constructed
        /// object. Unregistering also discards the triggers attached to the id.
        /// </summary>
        public void UnregisterUpdater()
        {
            if(_updaterId != null)
            {
                UpdaterRegistry.UnregisterUpdater(_updaterId);
            }
        }
        /// <summary>
        /// All three filters are joined into one OR filter, and two triggers are added with it: one
        /// for addition and geometry changes, and one for deletion. Call this only after
        /// RegisterUpdater.
        /// </summary>
        public void AddTriggerForUpdater()
        {
            // for extensible storage
            List<ElementFilter> filterList = new List<ElementFilter>();
            // The resource string must be in GUID format, or the Guid constructor throws
            // FormatException. It is the same string passed to GetData and SetData, so the trigger
            // follows the same schema the data is stored under.
            Guid modifyGuid = new Guid(solraLor.XB.App.Properties.Resources.PcqWallGuid);
            // This filter matches any element that holds an entity of the wall schema, whatever
            // its class.
            ExtensibleStorageFilter cnsFilter = new ExtensibleStorageFilter(modifyGuid);
            ElementClassFilter familyInsFilter = new ElementClassFilter(typeof(FamilyInstance));
            ElementClassFilter extrusionFilter = new ElementClassFilter(typeof(Extrusion));
            

            filterList.Add(cnsFilter);
            filterList.Add(familyInsFilter);
            filterList.Add(extrusionFilter);
            // An element fires the trigger if it passes any one of the three filters.
            LogicalOrFilter filter = new LogicalOrFilter(filterList);


            // The triggers cover elements that carry the wall schema, all family instances and
            // extrusions, for addition and geometry changes. Deletion is added on the next line,
            // so removing a rebar instance also fires the updater.
            UpdaterRegistry.AddTrigger(GetUpdaterId(), filter, ChangeType.ConcatenateChangeTypes(Element.GetChangeTypeElementAddition(), Element.GetChangeTypeGeometry()));
            UpdaterRegistry.AddTrigger(GetUpdaterId(), filter, Element.GetChangeTypeElementDeletion());// add delete trigger to the updater
            

        }

        /// <summary>
        /// Replaces every stored entry named "1#竖向钢筋" with one entry per SYVENIA_VRebar1 instance.
        /// Entries with other names are left in the list. Each new entry takes its ID from the
        /// instance's integer element id.
        /// </summary>
        private void UpdateSYVENIAReBar1s(List<FamilyInstance> familyInsList, SYVENIAWall syveNiaWall)
        {

            // The same Count check opens every straight-bar method. An empty list means no
            // RebarType to copy, so nothing is rebuilt.
            if (syveNiaWall.StraightRebars.Count == 0) return;//若无则不执行
            RebarType rebarType = syveNiaWall.StraightRebars.First().RebarType;
            // The rebar type is read before the removal on the next line, because that removal
            // could empty the list. With no stored straight rebar there is no type to take, so
            // each rebar method leaves its bars as they are.
            syveNiaWall.StraightRebars.Where(x => x.Name == "1#竖向钢筋").ToList().ForEach(x => { syveNiaWall.StraightRebars.Remove(x); });
            // The match is an exact, case-sensitive comparison on the type (symbol) name.
            // Instances of a differently named type of the same family are not picked up.
            List<FamilyInstance> PCReBar1s = familyInsList.Where(a => a.Symbol.Name == "SYVENIA_VRebar1").ToList();
            foreach (var item in PCReBar1s)
            {
                // AsDouble returns Revit internal units: feet for lengths and radians for angles.
                // If a parameter is missing, LookupParameter returns null and the call throws,
                // which ends the method for the rest of the instances.
                double LeftLength = item.LookupParameter("左侧长度").AsDouble();
                double RightLength = item.LookupParameter("右侧长度").AsDouble();
                double Rebarradius = item.LookupParameter("钢筋半径").AsDouble();
                int IsLeftHook = item.LookupParameter("左侧弯钩").AsInteger();
                int IsRightHook = item.LookupParameter("右侧弯钩").AsInteger();

                // The `as` cast gives null for an instance that is not placed by a point, and the
                // next line then throws.
                LocationPoint location = item.Location as LocationPoint;
                XYZ originPt = location.Point;
                // The bar runs along HandOrientation, from LeftLength behind the origin to
                // RightLength in front of it. For example, with an origin at 0, left 1 ft and
                // right 2 ft, the line is 3 ft long and its center is 0.5 ft to the right.
                XYZ leftPoint = originPt.Add(-item.HandOrientation * LeftLength);
                XYZ rightPoint = originPt.Add(item.HandOrientation * RightLength);
                // Line.CreateBound throws when the two ends are closer than Revit's short-curve
                // tolerance, so zero left and right lengths make this instance fail.
                Autodesk.Revit.DB.Line curveLine = Autodesk.Revit.DB.Line.CreateBound(leftPoint, rightPoint);
                // The hook's straight length and radius pass through FeetToMm(2), the same
                // conversion used for the bar's Length and Diameter.
                Hook StartHook = new Hook()
                {
                    Angle = 0,
                    Length = item.LookupParameter("左侧弯钩直段长度").AsDouble().FeetToMm(2),
                    Radius = item.LookupParameter("左侧弯钩半径").AsDouble().FeetToMm(2)
                };
                if(IsLeftHook == 1)
                {
                    // For this kind of bar a hook is always stored at 135 degrees; any angle
                    // parameter on the instance is ignored. A flag of 0 keeps the angle at 0,
                    // meaning no hook.
                    StartHook.Angle = 135;
                }
                Hook EndHook = new Hook()
                {
                    Angle = 0,
                    Length = item.LookupParameter("右侧弯钩直段长度").AsDouble().FeetToMm(2),
                    Radius = item.LookupParameter("右侧弯钩半径").AsDouble().FeetToMm(2)
                };
                if(IsRightHook == 1)
                {
                    EndHook.Angle = 135;
                }
                // Length and Diameter are converted to millimetres, while Center and Normal keep
                // the curve's XYZ values in feet. Diameter is twice the radius parameter, so a
                // radius that converts to 10 mm gives 20. Normal is the unit direction from the
                // left end to the right end.
                StraightRebar straightRebar = new StraightRebar()
                {
                    ID = item.Id.IntegerValue.ToString(),
                    Name = "1#竖向钢筋",
                    Length = curveLine.Length.FeetToMm(2),
                    Center = curveLine.CenterPoint(),
                    Diameter = (2 * Rebarradius).FeetToMm(2),
                    StartHook = StartHook,
                    EndHook = EndHook,
                    Normal = curveLine.Direction,
                    RebarType = rebarType


                };
                syveNiaWall.StraightRebars.Add(straightRebar);
            }
        }

        /// <summary>
        /// Same replace-by-name pattern for "2#竖向钢筋" and SYVENIA_VRebar2. This is the only
        /// straight-bar method whose hook angles come from the instance's angle parameters instead
        /// of a fixed 135.
        /// </summary>
        private void UpdateSYVENIAReBar2s(List<FamilyInstance> familyInsList, SYVENIAWall syveNiaWall)
        {

            if (syveNiaWall.StraightRebars.Count == 0) return;//若无则不执行
            RebarType rebarType = syveNiaWall.StraightRebars.First().RebarType;
            syveNiaWall.StraightRebars.Where(x => x.Name == "2#竖向钢筋").ToList().ForEach(x => { syveNiaWall.StraightRebars.Remove(x); });
            List<FamilyInstance> PCReBar2s = familyInsList.Where(a => a.Symbol.Name == "SYVENIA_VRebar2").ToList();
            foreach (var item in PCReBar2s)
            {
                double LeftLength = item.LookupParameter("左侧长度").AsDouble();
                double RightLength = item.LookupParameter("右侧长度").AsDouble();
                double Rebarradius = item.LookupParameter("钢筋半径").AsDouble();
                int IsLeftHook = item.LookupParameter("左侧弯钩").AsInteger();
                int IsRightHook = item.LookupParameter("右侧弯钩").AsInteger();

                LocationPoint location = item.Location as LocationPoint;
                XYZ originPt = location.Point;
                XYZ leftPoint = originPt.Add(-item.HandOrientation * LeftLength);
                XYZ rightPoint = originPt.Add(item.HandOrientation * RightLength);
                Autodesk.Revit.DB.Line curveLine = Autodesk.Revit.DB.Line.CreateBound(leftPoint, rightPoint);
                Hook StartHook = new Hook()
                {
                    Angle = 0,
                    Length = item.LookupParameter("左侧弯钩直段长度").AsDouble().FeetToMm(2),
                    Radius = item.LookupParameter("左侧弯钩半径").AsDouble().FeetToMm(2)
                };
                if (IsLeftHook == 1)
                {
                    // The angle parameter holds radians and is converted to degrees. For example,
                    // π/2 gives 90 and 3π/4 gives 135.
                    StartHook.Angle = 180 * item.LookupParameter("左侧弯钩角度").AsDouble() / System.Math.PI;
                }
                Hook EndHook = new Hook()
                {
                    Angle = 0,
                    Length = item.LookupParameter("右侧弯钩直段长度").AsDouble().FeetToMm(2),
                    Radius = item.LookupParameter("右侧弯钩半径").AsDouble().FeetToMm(2)
                };
                if (IsRightHook == 1)
                {
                    EndHook.Angle = 180 * item.LookupParameter("右侧弯钩角度").AsDouble() / System.Math.PI;
                }
                // Unlike types 1 and 3, this entry also stores a Rotation value.
                StraightRebar straightRebar = new StraightRebar()
                {
                    ID = item.Id.IntegerValue.ToString(),
                    Name = "2#竖向钢筋",
                    Length = curveLine.Length.FeetToMm(2),
                    Center = curveLine.CenterPoint(),
                    Diameter = (2 * Rebarradius).FeetToMm(2),
                    StartHook = StartHook,
                    EndHook = EndHook,
                    Normal = curveLine.Direction,
                    RebarType = rebarType,
                    Rotation = item.LookupParameter("倾角").AsDouble()

                };
                syveNiaWall.StraightRebars.Add(straightRebar);
            }
        }

        /// <summary>
        /// Same pattern for "3#竖向钢筋" and SYVENIA_VRebar3. Hooks use the fixed 135 degrees and no
        /// Rotation is stored, as with type 1.
        /// </summary>
        private void UpdateSYVENIAReBar3s(List<FamilyInstance> familyInsList, SYVENIAWall syveNiaWall)
        {

            if (syveNiaWall.StraightRebars.Count == 0) return;//若无则不执行
            RebarType rebarType = syveNiaWall.StraightRebars.First().RebarType;
            syveNiaWall.StraightRebars.Where(x => x.Name == "3#竖向钢筋").ToList().ForEach(x => { syveNiaWall.StraightRebars.Remove(x); });
            List<FamilyInstance> PCReBar3s = familyInsList.Where(a => a.Symbol.Name == "SYVENIA_VRebar3").ToList();
            foreach (var item in PCReBar3s)
            {
                double LeftLength = item.LookupParameter("左侧长度").AsDouble();
                double RightLength = item.LookupParameter("右侧长度").AsDouble();
                double Rebarradius = item.LookupParameter("钢筋半径").AsDouble();
                int IsLeftHook = item.LookupParameter("左侧弯钩").AsInteger();
                int IsRightHook = item.LookupParameter("右侧弯钩").AsInteger();

                LocationPoint location = item.Location as LocationPoint;
                XYZ originPt = location.Point;
                XYZ leftPoint = originPt.Add(-item.HandOrientation * LeftLength);
                XYZ rightPoint = originPt.Add(item.HandOrientation * RightLength);
                Autodesk.Revit.DB.Line curveLine = Autodesk.Revit.DB.Line.CreateBound(leftPoint, rightPoint);
                Hook StartHook = new Hook()
                {
                    Angle = 0,
                    Length = item.LookupParameter("左侧弯钩直段长度").AsDouble().FeetToMm(2),
                    Radius = item.LookupParameter("左侧弯钩半径").AsDouble().FeetToMm(2)
                };
                if (IsLeftHook == 1)
                {
                    StartHook.Angle = 135;
                }
                Hook EndHook = new Hook()
                {
                    Angle = 0,
                    Length = item.LookupParameter("右侧弯钩直段长度").AsDouble().FeetToMm(2),
                    Radius = item.LookupParameter("右侧弯钩半径").AsDouble().FeetToMm(2)
                };
                if (IsRightHook == 1)
                {
                    EndHook.Angle = 135;
                }
                StraightRebar straightRebar = new StraightRebar()
                {
                    ID = item.Id.IntegerValue.ToString(),
                    Name = "3#竖向钢筋",
                    Length = curveLine.Length.FeetToMm(2),
                    Center = curveLine.CenterPoint(),
                    Diameter = (2 * Rebarradius).FeetToMm(2),
                    StartHook = StartHook,
                    EndHook = EndHook,
                    Normal = curveLine.Direction,
                    RebarType = rebarType

                };
                syveNiaWall.StraightRebars.Add(straightRebar);
            }
        }

        /// <summary>
        /// Same pattern for horizontal bars: entries named "1#水平钢筋" are rebuilt from SYVENIA_HRebar
        /// instances, with fixed 135-degree hooks and a raw Rotation value.
        /// </summary>
        private void UpdatePCQJHRebars(List<FamilyInstance> familyInsList, SYVENIAWall syveNiaWall)
        {

            if (syveNiaWall.StraightRebars.Count == 0) return;//若无则不执行
            RebarType rebarType = syveNiaWall.StraightRebars.First().RebarType;
            syveNiaWall.StraightRebars.Where(x =>x.Name == "1#水平钢筋").ToList().ForEach(x => { syveNiaWall.StraightRebars.Remove(x); });
            List<FamilyInstance> PCHReBars = familyInsList.Where(a => a.Symbol.Name == "SYVENIA_HRebar").ToList();
            foreach (var item in PCHReBars)
            {
                double LeftLength = item.LookupParameter("左侧长度").AsDouble();
                double RightLength = item.LookupParameter("右侧长度").AsDouble();
                double Rebarradius = item.LookupParameter("钢筋半径").AsDouble();
                int IsLeftHook = item.LookupParameter("左侧弯钩").AsInteger();
                int IsRightHook = item.LookupParameter("右侧弯钩").AsInteger();

                LocationPoint location = item.Location as LocationPoint;
                XYZ originPt = location.Point;
                XYZ leftPoint = originPt.Add(-item.HandOrientation * LeftLength);
                XYZ rightPoint = originPt.Add(item.HandOrientation * RightLength);
                Autodesk.Revit.DB.Line curveLine = Autodesk.Revit.DB.Line.CreateBound(leftPoint, rightPoint);
                Hook StartHook = new Hook()
                {
                    Angle = 0,
                    Length = item.LookupParameter("左侧弯钩直段长度").AsDouble().FeetToMm(2),
                    Radius = item.LookupParameter("左侧弯钩半径").AsDouble().FeetToMm(2)
                };
                if (IsLeftHook == 1)
                {
                    StartHook.Angle = 135;
                }
                Hook EndHook = new Hook()
                {
                    Angle = 0,
                    Length = item.LookupParameter("右侧弯钩直段长度").AsDouble().FeetToMm(2),
                    Radius = item.LookupParameter("右侧弯钩半径").AsDouble().FeetToMm(2)
                };
                if (IsRightHook == 1)
                {
                    EndHook.Angle = 135;
                }
                StraightRebar straightRebar = new StraightRebar()
                {
                    ID = item.Id.IntegerValue.ToString(),
                    Name = "1#水平钢筋",
                    Length = curveLine.Length.FeetToMm(2),
                    Center = curveLine.CenterPoint(),
                    Diameter = (2 * Rebarradius).FeetToMm(2),
                    StartHook = StartHook,
                    EndHook = EndHook,
                    Normal = curveLine.Direction,
                    RebarType = rebarType,
                    Rotation = item.LookupParameter("倾角").AsDouble()

                };
                syveNiaWall.StraightRebars.Add(straightRebar);
            }
        }

        /// <summary>
        /// Same pattern for tie bars from SYVENIA_PullRebar instances, with fixed 135-degree hooks
        /// and a raw Rotation value.
        /// </summary>
        private void UpdatePullRebars(List<FamilyInstance> familyInsList, SYVENIAWall syveNiaWall)
        {

            if (syveNiaWall.StraightRebars.Count == 0) return;//若无则不执行
            RebarType rebarType = syveNiaWall.StraightRebars.First().RebarType;
            // Tie bars are matched by the name "拉筋" in the shared list; only entries with that
            // name are replaced.
            syveNiaWall.StraightRebars.Where(x => x.Name == "拉筋").ToList().ForEach(x => { syveNiaWall.StraightRebars.Remove(x); });
            List<FamilyInstance> PCPullRebars = familyInsList.Where(a => a.Symbol.Name == "SYVENIA_PullRebar").ToList();
            foreach (var item in PCPullRebars)
            {
                double LeftLength = item.LookupParameter("左侧长度").AsDouble();
                double RightLength = item.LookupParameter("右侧长度").AsDouble();
                double Rebarradius = item.LookupParameter("钢筋半径").AsDouble();
                int IsLeftHook = item.LookupParameter("左侧弯钩").AsInteger();
                int IsRightHook = item.LookupParameter("右侧弯钩").AsInteger();

                LocationPoint location = item.Location as LocationPoint;
                XYZ originPt = location.Point;
                XYZ leftPoint = originPt.Add(-item.HandOrientation * LeftLength);
                XYZ rightPoint = originPt.Add(item.HandOrientation * RightLength);
                Autodesk.Revit.DB.Line curveLine = Autodesk.Revit.DB.Line.CreateBound(leftPoint, rightPoint);
                Hook StartHook = new Hook()
                {
                    Angle = 0,
                    Length = item.LookupParameter("左侧弯钩直段长度").AsDouble().FeetToMm(2),
                    Radius = item.LookupParameter("左侧弯钩半径").AsDouble().FeetToMm(2)
                };
                if (IsLeftHook == 1)
                {
                    StartHook.Angle = 135;
                }
                Hook EndHook = new Hook()
                {
                    Angle = 0,
                    Length = item.LookupParameter("右侧弯钩直段长度").AsDouble().FeetToMm(2),
                    Radius = item.LookupParameter("右侧弯钩半径").AsDouble().FeetToMm(2)
                };
                if (IsRightHook == 1)
                {
                    EndHook.Angle = 135;
                }
                StraightRebar straightRebar = new StraightRebar()
                {
                    ID = item.Id.IntegerValue.ToString(),
                    Name = "拉筋",
                    Length = curveLine.Length.FeetToMm(2),
                    Center = curveLine.CenterPoint(),
                    Diameter = (2 * Rebarradius).FeetToMm(2),
                    StartHook = StartHook,
                    EndHook = EndHook,
                    Normal = curveLine.Direction,
                    RebarType = rebarType,
                    Rotation = item.LookupParameter("倾角").AsDouble()

                };
                syveNiaWall.StraightRebars.Add(straightRebar);
            }
        }
        /// <summary>
        /// Rebuilds the sleeve list from scratch from instances of the named sleeve family. Each
        /// entry's position is offset from the placement point along its host-face normal.
        /// </summary>
        private void UpdateSYVENIASleeves(List<FamilyInstance> familyInsList, SYVENIAWall syveNiaWall, Document familyDoc)
        {
            // Sleeves and grooves are cleared outright, unlike the rebars and boxes, so every
            // stored entry of these kinds is rebuilt from the family on each run.
            syveNiaWall.Sleeves.Clear();
            // Sleeves are chosen by family name, while rebars and boxes are chosen by type
            // (symbol) name.
            List<FamilyInstance> SYVENIASleeves = familyInsList.Where(a => a.Symbol.FamilyName == "铸造灌浆筒").ToList();
            
            foreach (var item in SYVENIASleeves)
            {
                LocationPoint location = item.Location as LocationPoint;
                // The normal is resolved in the family document that holds the instance. If that
                // fails, a zero vector comes back and the offset below has no effect.
                XYZ normal = GetFainsHostFaceNormal( familyDoc, item);
                // The stored sleeve position is the placement point moved against the host-face
                // normal by the "距墙面距离" parameter, so it lies that far inside the face. With a
                // zero normal, which comes back when the face lookup fails, no offset is applied.
                XYZ originPt = location.Point - normal. Multiply(item.LookupParameter("距墙面距离").AsDouble());
                Sleeve sleeve = new Sleeve()
                {
                    ID = item.Id.IntegerValue.ToString(),
                    Name = item.Name,
                    L1 = item.Symbol.LookupParameter("L1").AsDouble().FeetToMm(2),
                    OuterDiameter = item.Symbol.LookupParameter("D").AsDouble().FeetToMm(2),
                    InnerDiameter = item.Symbol.LookupParameter("D1").AsDouble().FeetToMm(2),
                    Location = originPt,
                    HostfaceNormal = normal,
                    L3 = item.Symbol.LookupParameter("L3").AsDouble().FeetToMm(2),
                    Height = item.Symbol.LookupParameter("L").AsDouble().FeetToMm(2),
                    D2 = item.Symbol.LookupParameter("D2").AsDouble().FeetToMm(2)
            };
                syveNiaWall.Sleeves.Add(sleeve);
            }
        }

        /// <summary>
        /// Rebuilds the groove list from scratch from instances of the named groove family. Every
        /// entry gets the fixed name "抗剪槽", whatever the instance's type name is.
        /// </summary>
        private void UpdateSYVENIAGrooves(List<FamilyInstance> familyInsList, SYVENIAWall syveNiaWall, Document familyDoc)
        {
            syveNiaWall.AntiShearGrooves.Clear();
            List<FamilyInstance> SYVENIAGrooves = familyInsList.Where(a => a.Symbol.FamilyName == "剪力墙侧边凹槽").ToList();

            foreach (var item in SYVENIAGrooves)
            {
                LocationPoint location = item.Location as LocationPoint;
                XYZ normal = GetFainsHostFaceNormal(familyDoc, item);
                // Location is the raw placement point in feet. Normal and HostfaceNormal both take
                // the host-face normal, so they are equal, and both are zero when the lookup
                // fails.
                AntiShearGroove antiShearGroove = new AntiShearGroove()
                {
                    ID = item.Id.IntegerValue.ToString(),
                    Name = "抗剪槽",
                    Location = location.Point,
                    HostfaceNormal = normal,
                    Normal = normal,
                    ExternalWidth = item.LookupParameter("外宽").AsDouble().FeetToMm(2),
                    ExternalHeight = item.LookupParameter("外高").AsDouble().FeetToMm(2),
                    Depth = item.LookupParameter("挖深").AsDouble().FeetToMm(2),
                    SlopeWidth = item.LookupParameter("斜宽").AsDouble().FeetToMm(2)
                };
                syveNiaWall.AntiShearGrooves.Add(antiShearGroove);
            }
        }

        /// <summary>
        /// Handles seven box kinds in turn, each by its type name, and each block follows the same
        /// steps: remove the stored entries of that name, then add one entry per matching instance.
        /// Left and Bottom are whole millimetres, and Location is a DbXYZ in millimetres.
        /// </summary>
        private void UpdateEmbedded(List<FamilyInstance> familyInsList, SYVENIAWall syveNiaWall, Document familyDoc)
        {
            // A box kind is only rebuilt when the stored data already holds at least one entry of
            // that name. A kind that was never stored is not picked up from the family, even when
            // instances of it exist there.
            if (syveNiaWall.ElectricalBoxs.Where(x => x.Name == "86Box").ToList().Count > 0)
            {
                syveNiaWall.ElectricalBoxs.Where(x => x.Name == "86Box").ToList().ForEach(x => { syveNiaWall.ElectricalBoxs.Remove(x); });
                // Only instances whose type name equals the stored name are collected, so the
                // stored Name and the symbol name must match exactly.
                List<FamilyInstance> PC86Boxs = familyInsList.Where(a => a.Symbol.Name == "86Box").ToList();

                foreach (var item in PC86Boxs)
                {
                    LocationPoint location = item.Location as LocationPoint;
                    XYZ position = location.Point;
                    XYZ normal = GetFainsHostFaceNormal(familyDoc, item);
                    ElectricalBox eBox = new ElectricalBox()
                    {
                        ID = item.Id.IntegerValue.ToString(),
                        Name = "86Box",
                        Left = Convert.ToInt32(location.Point.X.FeetToMm(2)),
                        Bottom = Convert.ToInt32(location.Point.Z.FeetToMm(2) - syveNiaWall.BottomOffset),
                        Location = new DbXYZ(position.X.FeetToMm(2),position.Y.FeetToMm(2),position.Z.FeetToMm(2)),
                        HostfaceNormal = normal
                    };
                    syveNiaWall.ElectricalBoxs.Add(eBox);
                }
            }
            // Same steps for the "单线盒手孔" kind. The block only runs when the stored list already
            // holds an entry of that name.
            if (syveNiaWall.ElectricalBoxs.Where(x => x.Name == "单线盒手孔").ToList().Count > 0)
            {
                syveNiaWall.ElectricalBoxs.Where(x => x.Name == "单线盒手孔").ToList().ForEach(x => { syveNiaWall.ElectricalBoxs.Remove(x); });
                List<FamilyInstance> PCSingle86Boxs = familyInsList.Where(a => a.Symbol.Name == "单线盒手孔").ToList();

                foreach (var item in PCSingle86Boxs)
                {
                    LocationPoint location = item.Location as LocationPoint;
                    XYZ position = location.Point;
                    XYZ normal = GetFainsHostFaceNormal(familyDoc, item);
                    ElectricalBox eBox = new ElectricalBox()
                    {
                        ID = item.Id.IntegerValue.ToString(),
                        Name = "单线盒手孔",
                        Left = Convert.ToInt32(location.Point.X.FeetToMm(2)),
                        Bottom = Convert.ToInt32(location.Point.Z.FeetToMm(2) - syveNiaWall.BottomOffset),
                        Location = new DbXYZ(position.X.FeetToMm(2), position.Y.FeetToMm(2), position.Z.FeetToMm(2)),
                        HostfaceNormal = normal
                    };
                    syveNiaWall.ElectricalBoxs.Add(eBox);
                }
            }
            // Same steps for the "双线盒手孔" kind.
            if (syveNiaWall.ElectricalBoxs.Where(x => x.Name == "双线盒手孔").ToList().Count > 0)
            {
                syveNiaWall.ElectricalBoxs.Where(x => x.Name == "双线盒手孔").ToList().ForEach(x => { syveNiaWall.ElectricalBoxs.Remove(x); });
                List<FamilyInstance> PCDouble86Boxs = familyInsList.Where(a => a.Symbol.Name == "双线盒手孔").ToList();

                foreach (var item in PCDouble86Boxs)
                {
                    LocationPoint location = item.Location as LocationPoint;
                    XYZ position = location.Point;
                    XYZ normal = GetFainsHostFaceNormal(familyDoc, item);
                    ElectricalBox eBox = new ElectricalBox()
                    {
                        ID = item.Id.IntegerValue.ToString(),
                        Name = "双线盒手孔",
                        Left = Convert.ToInt32(location.Point.X.FeetToMm(2)),
                        Bottom = Convert.ToInt32(location.Point.Z.FeetToMm(2) - syveNiaWall.BottomOffset),
                        Location = new DbXYZ(position.X.FeetToMm(2), position.Y.FeetToMm(2), position.Z.FeetToMm(2)),
                        HostfaceNormal = normal
                    };
                    syveNiaWall.ElectricalBoxs.Add(eBox);
                }



            }
            // Same steps for the "S19凹-INS" kind.
            if (syveNiaWall.ElectricalBoxs.Where(x => x.Name == "S19凹-INS").ToList().Count > 0)
            {
                syveNiaWall.ElectricalBoxs.Where(x => x.Name == "S19凹-INS").ToList().ForEach(x => { syveNiaWall.ElectricalBoxs.Remove(x); });
                List<FamilyInstance> PCS19s = familyInsList.Where(a => a.Symbol.Name == "S19凹-INS").ToList();

                foreach (var item in PCS19s)
                {
                    LocationPoint location = item.Location as LocationPoint;
                    XYZ position = location.Point;
                    XYZ normal = GetFainsHostFaceNormal(familyDoc, item);
                    ElectricalBox eBox = new ElectricalBox()
                    {
                        ID = item.Id.IntegerValue.ToString(),
                        Name = "S19凹-INS",
                        Left = Convert.ToInt32(location.Point.X.FeetToMm(2)),
                        Bottom = Convert.ToInt32(location.Point.Z.FeetToMm(2) - syveNiaWall.BottomOffset),
                        Location = new DbXYZ(position.X.FeetToMm(2), position.Y.FeetToMm(2), position.Z.FeetToMm(2)),
                        HostfaceNormal = normal
                    };
                    syveNiaWall.ElectricalBoxs.Add(eBox);
                }
            }
            // Same steps for the "S32凹" kind.
            if (syveNiaWall.ElectricalBoxs.Where(x => x.Name == "S32凹").ToList().Count > 0)
            {
                syveNiaWall.ElectricalBoxs.Where(x => x.Name == "S32凹").ToList().ForEach(x => { syveNiaWall.ElectricalBoxs.Remove(x); });
                List<FamilyInstance> PCS32s = familyInsList.Where(a => a.Symbol.Name == "S32凹").ToList();

                foreach (var item in PCS32s)
                {
                    LocationPoint location = item.Location as LocationPoint;
                    XYZ position = location.Point;
                    XYZ normal = GetFainsHostFaceNormal(familyDoc, item);
                    ElectricalBox eBox = new ElectricalBox()
                    {
                        ID = item.Id.IntegerValue.ToString(),
                        Name = "S32凹",
                        Left = Convert.ToInt32(location.Point.X.FeetToMm(2)),
                        Bottom = Convert.ToInt32(location.Point.Z.FeetToMm(2) - syveNiaWall.BottomOffset),
                        Location = new DbXYZ(position.X.FeetToMm(2), position.Y.FeetToMm(2), position.Z.FeetToMm(2)),
                        HostfaceNormal = normal
                    };
                    syveNiaWall.ElectricalBoxs.Add(eBox);
                }
            }
            // Same steps for the "S31凹-INS" kind.
            if (syveNiaWall.ElectricalBoxs.Where(x => x.Name == "S31凹-INS").ToList().Count > 0)
            {
                syveNiaWall.ElectricalBoxs.Where(x => x.Name == "S31凹-INS").ToList().ForEach(x => { syveNiaWall.ElectricalBoxs.Remove(x); });
                List<FamilyInstance> PCS31s = familyInsList.Where(a => a.Symbol.Name == "S31凹-INS").ToList();

                foreach (var item in PCS31s)
                {
                    LocationPoint location = item.Location as LocationPoint;
                    XYZ position = location.Point;
                    XYZ normal = GetFainsHostFaceNormal(familyDoc, item);
                    ElectricalBox eBox = new ElectricalBox()
                    {
                        ID = item.Id.IntegerValue.ToString(),
                        Name = "S31凹-INS",
                        Left = Convert.ToInt32(location.Point.X.FeetToMm(2)),
                        Bottom = Convert.ToInt32(location.Point.Z.FeetToMm(2) - syveNiaWall.BottomOffset),
                        Location = new DbXYZ(position.X.FeetToMm(2), position.Y.FeetToMm(2), position.Z.FeetToMm(2)),
                        HostfaceNormal = normal
                    };
                    syveNiaWall.ElectricalBoxs.Add(eBox);
                }
            }
            // Same steps for the "圆洞" kind. This is the last block, and box entries with any other
            // name stay in the list untouched.
            if (syveNiaWall.ElectricalBoxs.Where(x => x.Name == "圆洞").ToList().Count > 0)
            {
                syveNiaWall.ElectricalBoxs.Where(x => x.Name == "圆洞").ToList().ForEach(x => { syveNiaWall.ElectricalBoxs.Remove(x); });
                List<FamilyInstance> PCyuandongs = familyInsList.Where(a => a.Symbol.Name == "圆洞").ToList();

                foreach (var item in PCyuandongs)
                {
                    LocationPoint location = item.Location as LocationPoint;
                    XYZ position = location.Point;
                    XYZ normal = GetFainsHostFaceNormal(familyDoc, item);
                    ElectricalBox eBox = new ElectricalBox()
                    {
                        ID = item.Id.IntegerValue.ToString(),
                        Name = "圆洞",
                        Left = Convert.ToInt32(location.Point.X.FeetToMm(2)),
                        Bottom = Convert.ToInt32(location.Point.Z.FeetToMm(2) - syveNiaWall.BottomOffset),
                        Location = new DbXYZ(position.X.FeetToMm(2), position.Y.FeetToMm(2), position.Z.FeetToMm(2)),
                        HostfaceNormal = normal
                    };
                    syveNiaWall.ElectricalBoxs.Add(eBox);
                }
            }
        }

        /// <summary>
        /// This returns XYZ.Zero whenever the instance has no host face, the face cannot be
        /// resolved, or the normal computation throws. Callers get a zero vector rather than an
        /// exception.
        /// </summary>
        public XYZ GetFainsHostFaceNormal(Document doc, FamilyInstance fains)
        {
            // Starts as zero, and any failure in the block below leaves it that way.
            XYZ normal = XYZ.Zero;
            try
            {
                // HostFace is null for an instance that is not hosted on a face. Reading ElementId
                // then throws, and the catch returns zero.
                Reference r = fains.HostFace;
                // The reference must resolve in the document passed in. Callers pass the family
                // document that the instance was collected from.
                Element e = doc.GetElement(r.ElementId);
                GeometryObject go = e.GetGeometryObjectFromReference(r);

                // If the referenced geometry is not a Face, the cast gives null and ComputeNormal
                // throws, which again ends in the zero result.
                Face _hostFace = go as Face;
                // The normal is taken at the UV origin of the face, which matches the face
                // everywhere only on planar faces.
                XYZ n = _hostFace.ComputeNormal(UV.Zero);
                // The result is rebuilt as a new XYZ from the three components, so the caller
                // holds its own vector.
                normal = new XYZ(n.X, n.Y, n.Z);
            }
            catch
            {
            }
            return normal;

        }
    }
}

/*
 * Rebuilds the PCFrameColumn data stored on a family's owner family from the family instances
 * placed in that family. RegisterUpdater and AddTriggerForUpdater hook the class into Revit, so
 * Execute runs when matching elements are added, deleted or change geometry. In a family document,
 * Execute reads the stored PCFrameColumn and rebuilds its straight rebars, sleeves and named
 * embedded components from the instances found there. It then writes the object back. The family
 * document is kept in _familyDoc, which GetFainsHostFaceNormal later uses to resolve host faces.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Json;

namespace solraLor.XB.App.PCColumn.PCColumnDrawing
{
    /// <summary>
    /// Implements Revit's IUpdater. The register, trigger and unregister calls all use the one id
    /// held in _updterId.
    /// </summary>
    public class PCColumnUpdater : IUpdater
    {
        /// <summary>
        /// Fixed id built from the add-in id and a constant GUID. Revit matches the registration
        /// and both triggers by this id.
        /// </summary>
        private UpdaterId _updterId;
        /// <summary>
        /// Set whenever Execute runs in a family document and never cleared, so it holds the last
        /// family document seen. GetFainsHostFaceNormal resolves host faces against it.
        /// </summary>
        private Document _familyDoc;
        private List<string> _familyNames;

        public PCColumnUpdater(AddInId addInId)
        {
            JsonUtils.ObjectToJson("");
            JsonUtils.JsonToObject<PCFrameColumn>("");
            _updterId = new UpdaterId(addInId, new Guid("6DD5390E-B0C6-4847-A1FC-DF6C3A76936D"));
            _familyNames = new List<string> { "楼梯箍筋", "PC筋族" };
        }

        /// <summary>
        /// Revit calls this inside the transaction that caused the change, so the data written back
        /// here becomes part of that transaction.
        /// </summary>
        public void Execute(UpdaterData data)
        {
            Document doc = data.GetDocument();
            if (doc.IsFamilyDocument)
            {
                _familyDoc = doc;
                var s = _familyDoc.OwnerFamily;
                // Reads the column data from the owner family's extensible storage under the
                // PCFrameColumnGuid schema and the field "pcFrameColumnData". When nothing comes
                // back, the update stops at the next line and the family is left untouched.
                PCFrameColumn pcColumn = s.GetData<PCFrameColumn>(solraLor.XB.App.Properties.Resources.PCFrameColumnGuid, "pcFrameColumnData");
                if (pcColumn == null) return;
                FilteredElementCollector elementCollector = new FilteredElementCollector(_familyDoc);
                // Every family instance in the family is collected once and handed to both rebuild
                // steps. Each step then filters the list by type name or family name.
                List<FamilyInstance> familyInsList = elementCollector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
                UpdatePcReBars(familyInsList, pcColumn);
                UpdateEmbeddeds(familyInsList, pcColumn);
                // Writes the rebuilt object back under the same schema and field, so the stored
                // lists match the instances now in the family.
                s.SetData<PCFrameColumn>(solraLor.XB.App.Properties.Resources.PCFrameColumnGuid, "pcFrameColumnData", pcColumn);
            }
            else
            {
                if (_familyDoc != null) //通过判断_doc是否为空初步判断是否为构件族
                {
                    List<ElementId> modifiedElementIds = data.GetModifiedElementIds().ToList();
                    foreach (ElementId id in modifiedElementIds)
                    {
                        Element ele = doc.GetElement(id);
                        if(ele is FamilyInstance)
                        {
                            try
                            {
                            }
                            catch (Exception)
                            {
                            }
                        } 
                    }
                }
            }       
        }

        public string GetAdditionalInformation()
        {
            return "框架柱动态更新";
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.MEPAccessoriesFittingsSegmentsWires;
        }

        public UpdaterId GetUpdaterId()
        {
            return _updterId;
        }

        public string GetUpdaterName()
        {
            return "框架柱动态更新";
        }

        /// <summary>
        /// Registers the updater as optional only when Revit does not know its id yet, so a second
        /// call does nothing.
        /// </summary>
        public void RegisterUpdater()
        {
            bool registered = UpdaterRegistry.IsUpdaterRegistered(_updterId);
            if (!registered)
                UpdaterRegistry.RegisterUpdater(this, true);
        }

        public void UnregisterUpdater()
        {
            if (_updterId != null)
            {
                UpdaterRegistry.UnregisterUpdater(_updterId);
            }
        }

        /// <summary>
        /// Must run after RegisterUpdater, because Revit only accepts triggers for a registered
        /// updater id.
        /// </summary>
        public void AddTriggerForUpdater()
        {
            List<ElementFilter> elementFilters = new List<ElementFilter>();
            Guid guid = new Guid(solraLor.XB.App.Properties.Resources.PCFrameColumnGuid);
            ExtensibleStorageFilter extensibleStorageFilter = new ExtensibleStorageFilter(guid);
            ElementClassFilter instanceFilter = new ElementClassFilter(typeof(FamilyInstance));
            ElementClassFilter extructurFilter = new ElementClassFilter(typeof(Extrusion));
            elementFilters.Add(extensibleStorageFilter);
            elementFilters.Add(instanceFilter);
            elementFilters.Add(extructurFilter);
            // An element matches if it carries data of the PCFrameColumn schema, is a family
            // instance, or is an extrusion. Both triggers below share this filter.
            LogicalOrFilter logicalOrFilter = new LogicalOrFilter(elementFilters);

            //Element addition and geometry modification trigger
            UpdaterRegistry.AddTrigger(_updterId, logicalOrFilter,
                ChangeType.ConcatenateChangeTypes(Element.GetChangeTypeElementAddition(), Element.GetChangeTypeGeometry()));

            //Element deletion trigger
            UpdaterRegistry.AddTrigger(_updterId, logicalOrFilter,
                Element.GetChangeTypeElementDeletion());

        }

        private void DealDeleted(PCQTWall pcqtWall, List<ElementId> deleteIds)
        {
            foreach (var id in deleteIds)
            {
            }         
        }

        /// <summary>
        /// Rebuilds StraightRebars from instances whose type is named "PCColumn_VRebar1". Each such
        /// instance becomes one bar running along its hand orientation through its insertion point.
        /// </summary>
        private void UpdatePcReBars(List<FamilyInstance> familyInsList, PCFrameColumn pcColumn)
        {
            // With no stored bars there is no RebarType to copy, so the list is left exactly as it
            // is.
            if (pcColumn.StraightRebars.Count == 0) return;
            // Captured before Clear, because the old list is the only source of the type. Every
            // rebuilt bar gets this same type.
            RebarType rebarType = pcColumn.StraightRebars.First().RebarType;
            pcColumn.StraightRebars.Clear();
            var famInsVRebarList = familyInsList.Where(a => a.Symbol.Name == "PCColumn_VRebar1").ToList();
            foreach (var famIns in famInsVRebarList)
            {
                double leftDis = famIns.LookupParameter("左侧长度").AsDouble();
                double rightDis = famIns.LookupParameter("右侧长度").AsDouble();
                double rebarRadius = famIns.LookupParameter("钢筋半径").AsDouble();
                int leftCap = famIns.LookupParameter("左侧弯钩").AsInteger();
                int rightCap = famIns.LookupParameter("右侧弯钩").AsInteger();
                LocationPoint lp = famIns.Location as LocationPoint;
                XYZ p = lp.Point;
                // The ends lie on either side of the insertion point. For point (0,0,0), hand
                // orientation (1,0,0), "左侧长度" 1 ft and "右侧长度" 2 ft, p1 is (-1,0,0) and p2 is
                // (2,0,0), giving a 3 ft bar before FeetToMm converts it.
                XYZ p1 = p.Add(-famIns.HandOrientation * leftDis);
                XYZ p2 = p.Add(famIns.HandOrientation * rightDis);
                Line line = Line.CreateBound(p1, p2);
                // Each end starts with a 0° hook. The matching integer flag set to 1 turns that
                // hook to 135°, and any other value keeps 0°.
                Hook leftHook = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                if (leftCap == 1)
                {
                    leftHook.Angle = 135;
                }
                Hook rightHook = new Hook() { Angle = 0, Length = 40, Radius = 16 };
                if (rightCap == 1)
                {
                    rightHook.Angle = 135;
                }
                // ID ties the bar to the Revit element id. Name holds the direction vector's text,
                // Normal holds the same direction, and Diameter is twice "钢筋半径".
                StraightRebar rebarA = new StraightRebar
                {
                    ID = famIns.Id.IntegerValue.ToString(),
                    Name = line.Direction.ToString(),
                    Length = line.Length.FeetToMm(2),
                    Center = line.CenterPoint(),
                    Diameter = (2 * rebarRadius).FeetToMm(2),
                    StartHook = leftHook,
                    EndHook = rightHook,
                    Normal = line.Direction,
                    RebarType = rebarType
                };
                pcColumn.StraightRebars.Add(rebarA);
            }
        }


        /// <summary>
        /// Rebuilds Sleeves and four kinds of named embedded components from the family instances.
        /// A kind is refreshed only when the stored data already holds at least one entry of it, so
        /// a kind missing from the data is never added here.
        /// </summary>
        private void UpdateEmbeddeds(List<FamilyInstance> familyInsList, PCFrameColumn pcColumn)
        {   
            if(pcColumn.Sleeves.Count > 0)
            {
                pcColumn.Sleeves.Clear();
                // Sleeves are matched by family name, while rebars and components are matched by
                // type name. Sleeve sizes come from type parameters, not instance parameters.
                var famInsSleeveList = familyInsList.Where(a => a.Symbol.FamilyName == "铸造灌浆筒").ToList();
                foreach (var famIns in famInsSleeveList)
                {
                    LocationPoint lp = famIns.Location as LocationPoint;
                    XYZ newPXYZ = GetFainsHostFaceNormal(famIns);
                    // The stored location is moved back along the host face normal by the
                    // instance's "距墙面距离" value. For example, point (0,0,1), normal (0,1,0) and 0.1
                    // give (0,-0.1,1). If the normal lookup failed, it is zero and the point is
                    // kept unchanged.
                    XYZ p = lp.Point - newPXYZ.Multiply(famIns.LookupParameter("距墙面距离").AsDouble());
                    Sleeve sleeve = new Sleeve
                    {
                        ID = famIns.Id.IntegerValue.ToString(),
                        Name = famIns.Name,
                        L1 = famIns.Symbol.LookupParameter("L1").AsDouble().FeetToMm(2),
                        OuterDiameter = famIns.Symbol.LookupParameter("D").AsDouble().FeetToMm(2),
                        InnerDiameter = famIns.Symbol.LookupParameter("D1").AsDouble().FeetToMm(2),
                        Location = p,
                        HostfaceNormal = newPXYZ,
                        L3 = famIns.Symbol.LookupParameter("L3").AsDouble().FeetToMm(2),
                        Height = famIns.Symbol.LookupParameter("L").AsDouble().FeetToMm(2),
                        D2 = famIns.Symbol.LookupParameter("D2").AsDouble().FeetToMm(2)
                    };
                    pcColumn.Sleeves.Add(sleeve);
                }
            }
           
            //S19-INS
            if(pcColumn.EmbeddedCompoments.Where(x => x.Name == "S19凹-INS").ToList().Count>0)
            {           
                // Entries with this name are copied into a list first, because removing them while
                // enumerating the collection itself would throw. Entries with other names stay in
                // place.
                pcColumn.EmbeddedCompoments.Where(x => x.Name == "S19凹-INS").ToList().ForEach(x => { pcColumn.EmbeddedCompoments.Remove(x); });
                var fainsS19InsList = familyInsList.Where(a => a.Symbol.Name == "S19凹-INS").ToList();
                foreach (var famIns in fainsS19InsList)
                {
                    LocationPoint lp = famIns.Location as LocationPoint;
                    XYZ p = lp.Point;

                    XYZ newPXYZ = GetFainsHostFaceNormal(famIns);

                    // Location is converted to millimetres one coordinate at a time, while
                    // HostfaceNormal stays the XYZ returned by GetFainsHostFaceNormal. Left and
                    // Bottom are always 0.
                    ElectricalBox eb = new ElectricalBox { ID = famIns.Id.IntegerValue.ToString(), Name = "S19凹-INS", Left = 0, Bottom = 0, Location = new DbXYZ((double)p.X.FeetToMm(2), (double)p.Y.FeetToMm(2), (double)p.Z.FeetToMm(2)), HostfaceNormal = newPXYZ };
                    pcColumn.EmbeddedCompoments.Add(eb);
                }
            }

            //S32凹
            if (pcColumn.EmbeddedCompoments.Where(x => x.Name == "S32凹").ToList().Count > 0)
            {
                // Same remove-and-rebuild step as above, for "S32凹".
                pcColumn.EmbeddedCompoments.Where(x => x.Name == "S32凹").ToList().ForEach(x => { pcColumn.EmbeddedCompoments.Remove(x); });
                var fainsS32List = familyInsList.Where(a => a.Symbol.Name == "S32凹").ToList();
                foreach (var famIns in fainsS32List)
                {
                    LocationPoint lp = famIns.Location as LocationPoint;
                    XYZ p = lp.Point;
                    XYZ newPXYZ = GetFainsHostFaceNormal(famIns);
                    ElectricalBox eb = new ElectricalBox { ID = famIns.Id.IntegerValue.ToString(), Name = "S32凹", Left = 0, Bottom = 0, Location = new DbXYZ((double)p.X.FeetToMm(2), (double)p.Y.FeetToMm(2), (double)p.Z.FeetToMm(2)), HostfaceNormal = newPXYZ };
                    pcColumn.EmbeddedCompoments.Add(eb);
                }
            }

            //S15凹-INS
            if (pcColumn.EmbeddedCompoments.Where(x => x.Name == "S15凹-INS").ToList().Count > 0)
            {
                // Same remove-and-rebuild step, for "S15凹-INS".
                pcColumn.EmbeddedCompoments.Where(x => x.Name == "S15凹-INS").ToList().ForEach(x => { pcColumn.EmbeddedCompoments.Remove(x); });
                var fainsS15FList = familyInsList.Where(a => a.Symbol.Name == "S15凹-INS").ToList();
                foreach (var famIns in fainsS15FList)
                {
                    LocationPoint lp = famIns.Location as LocationPoint;
                    XYZ p = lp.Point;
                    XYZ newPXYZ = GetFainsHostFaceNormal(famIns);
                    ElectricalBox eb = new ElectricalBox { ID = famIns.Id.IntegerValue.ToString(), Name = "S15凹-INS", Left = 0, Bottom = 0, Location = new DbXYZ((double)p.X.FeetToMm(2), (double)p.Y.FeetToMm(2), (double)p.Z.FeetToMm(2)), HostfaceNormal = newPXYZ };
                    pcColumn.EmbeddedCompoments.Add(eb);
                }
            }

            //u19f
            if (pcColumn.EmbeddedCompoments.Where(x => x.Name == "u19f").ToList().Count > 0)
            {
                // Same remove-and-rebuild step, for "u19f".
                pcColumn.EmbeddedCompoments.Where(x => x.Name == "u19f").ToList().ForEach(x => { pcColumn.EmbeddedCompoments.Remove(x); });
                var fainsU19FList = familyInsList.Where(a => a.Symbol.Name == "u19f").ToList();
                foreach (var famIns in fainsU19FList)
                {
                    LocationPoint lp = famIns.Location as LocationPoint;
                    XYZ p = lp.Point;
                    XYZ newPXYZ = GetFainsHostFaceNormal(famIns);
                    ElectricalBox eb = new ElectricalBox { ID = famIns.Id.IntegerValue.ToString(), Name = "u19f", Left = 0, Bottom = 0, Location = new DbXYZ((double)p.X.FeetToMm(2), (double)p.Y.FeetToMm(2), (double)p.Z.FeetToMm(2)), HostfaceNormal = newPXYZ };
                    pcColumn.EmbeddedCompoments.Add(eb);
                }
            }
        }

        /// <summary>
        /// Returns the normal of the instance's host face, looked up through _familyDoc. It
        /// therefore depends on Execute having stored the family document first.
        /// </summary>
        public XYZ GetFainsHostFaceNormal(FamilyInstance fains)
        {
            // Stays zero if any step below throws, for example when the instance has no host face.
            // Callers then receive XYZ.Zero.
            XYZ xYZ = XYZ.Zero;
            try
            {
                Reference reference = fains.HostFace;
                Element element = _familyDoc.GetElement(reference.ElementId);
                GeometryObject geometryObject = element.GetGeometryObjectFromReference(reference);
                Face face = geometryObject as Face;
                // Only the point at UV (0,0) is sampled, so on a curved face the result is the
                // normal at that one point.
                XYZ newXYZ = face.ComputeNormal(UV.Zero);
                xYZ = new XYZ((double)newXYZ.X, (double)newXYZ.Y, (double)newXYZ.Z);

            }
            catch
            {
            }
            return xYZ;
        }
    }
}

/*
 * Builds, in the test host, a slab family the way the slab split builds one, and gives tests the
 * handles they need to drive slab commands on it. Make fills a PCSlab, stores it on a new family
 * and opens that family's document. It then extrudes the body and places eight bottom bars through
 * AddBar and one truss, recording each in Data. Finally it rewrites the data on the family, places
 * an instance and selects it. Make must run first: Bars reads FamilyDoc, and Command hands Data to
 * a command. Call reaches the command's private methods by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCB.FloorPutBox;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using XB.Tests.Support;

namespace XB.Tests.SlabEditing
{
    /// <summary>
    /// A 3000 × 1200 × 60 slab family made in the host stand-in as the slab split makes one: the body
    /// extrusion, bottom bars every 300 along X and every 500 along Y (cover 15), one truss along X at
    /// Y 450, each instance's id kept on it and in the slab data, which the family holds; a material,
    /// as the family template gives. An instance of the family is placed and picked.
    /// </summary>
    internal class Slab
    {
        /// <summary>
        /// All five are filled by Make; Command passes this same Data object to a command, so
        /// changes a command makes to it are what the tests then read.
        /// </summary>
        public Family Family;
        public Document FamilyDoc;
        public PCSlab Data;
        public Extrusion Body;
        public FamilyInstance Instance;

        /// <summary>
        /// Converts millimetre coordinates to feet with MmToFeet, e.g. Mm(1500, 300, 20); z is 0
        /// unless given.
        /// </summary>
        internal static XYZ Mm(double x, double y, double z = 0) => new XYZ(x.MmToFeet(), y.MmToFeet(), z.MmToFeet());

        internal static Slab Make(string name)
        {
            // The host has to be started before any document or element is created below.
            Host.Start();
            var slab = new Slab { Data = new PCSlab { Length = 3000, Width = 1200, Thickness = 60, ProtectiveLayerThickness = 15, ConcreteGrade = ConcreteGrade.C30 } };
            XYZ[] corners = { Mm(0, 0), Mm(3000, 0), Mm(3000, 1200), Mm(0, 1200) };
            // Joins each corner to the next; the (i + 1) % 4 wrap closes the loop, so i = 3 joins
            // (0, 1200) back to (0, 0).
            slab.Data.Profiles = corners.Select((p, i) => Line.CreateBound(p, corners[(i + 1) % 4])).ToList();
            slab.Family = new Family(Host.Document) { Name = name };
            // Stored once before the family document is opened, and again at the end once Rebars
            // and TrussRebars are filled.
            slab.Family.SetData(Resources.ExternalGuid, "pcFloorData", slab.Data);
            slab.FamilyDoc = Host.Document.EditFamily(slab.Family);
            Document doc = slab.FamilyDoc;
            var profile = new CurveArrArray();
            var loop = new CurveArray();
            slab.Data.Profiles.ForEach(loop.Append);
            profile.Append(loop);
            new Material(doc) { Name = "默认" };
            // The solid body is 60 mm high, matching Thickness, extruded up from a sketch plane
            // through the origin with a Z normal.
            slab.Body = doc.FamilyCreate.NewExtrusion(true, profile, doc.CreateSketchPlane(XYZ.BasisZ, XYZ.Zero), 60.0.MmToFeet());

            // The family path ends in "2020", the same suffix Command sets as RevitVersion.
            string path = new PutBoxCommand().FamilyPath + "2020";
            var bar = (FamilySymbol)doc.GetElement(doc.GetFamily("叠合板底筋钢筋族", path).GetFamilySymbolIds().First());
            // X bars centred at X 1500 with half length 1485 run from 15 to 2985, leaving the 15
            // cover at each end, at height 20.
            foreach (int y in new[] { 300, 600, 900 })
                slab.AddBar(bar, Mm(1500, y, 20), XYZ.BasisX, 1485);
            // Y bars centred at Y 600 with half length 585 run from 15 to 1185, at height 28,
            // which is 8 (one bar diameter) above the X layer.
            foreach (int x in new[] { 500, 1000, 1500, 2000, 2500 })
                slab.AddBar(bar, Mm(x, 600, 28), XYZ.BasisY, 585);

            var truss = (FamilySymbol)doc.GetElement(doc.GetFamily("参数化桁架筋", path).GetFamilySymbolIds().First());
            // The truss is hosted on the body face whose normal points down (-Z), the slab's
            // underside.
            Reference host = slab.Body.GetFaces().First(f => f.FaceNormal.IsAlmostEqualTo(-XYZ.BasisZ)).Reference;
            // The truss line runs from X 100 to 2900 at Y 450, which is 2800 long and matches the
            // "长度" value set next.
            FamilyInstance t = doc.FamilyCreate.NewFamilyInstance(host, Line.CreateBound(Mm(100, 450), Mm(2900, 450)), truss);
            foreach (var p in new Dictionary<string, double> { ["偏移量"] = 35, ["面筋半径"] = 4, ["底筋半径"] = 3, ["侧筋半径"] = 3, ["桁架筋总宽"] = 80, ["桁架筋总高"] = 80, ["波长"] = 200, ["长度"] = 2800 })
                t.LookupParameter(p.Key).Set(p.Value.MmToFeet());
            // Like each bar, the truss keeps its own integer id as a string under RebarData.
            t.SetData(Resources.RebarGuid, "RebarData", t.Id.IntegerValue.ToString());
            slab.Data.TrussRebars.Add(new TrussRebar { ID = t.Id.ToString(), Name = "桁架筋", Length = 2800, Width = 80, Height = 80, Center = Mm(1500, 450), Normal = XYZ.BasisX });

            // The data is written again so the family holds the bars and truss just added.
            slab.Family.SetData(Resources.ExternalGuid, "pcFloorData", slab.Data);
            slab.Instance = new FamilyInstance(new FamilySymbol(slab.Family) { Name = name });
            // The instance is selected so a command that reads the current pick finds this slab.
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { slab.Instance.Id });
            return slab;
        }

        /// <summary>
        /// Places one bar at center along direction and sets its parameters in millimetres
        /// converted to feet. It then appends a matching StraightRebar to Data. Length is 2 ×
        /// halfLength, so 1485 gives 2970. Diameter is 8 for the radius 4. Name is "X" only when
        /// direction.X is exactly 1.
        /// </summary>
        private void AddBar(FamilySymbol symbol, XYZ center, XYZ direction, double halfLength)
        {
            FamilyInstance bar = FamilyDoc.FamilyCreate.NewFamilyInstance(center, symbol, direction, null, StructuralType.NonStructural);
            // The "偏移量" value is the centre's own height round-tripped to millimetres, e.g. 20 for
            // the X bars.
            foreach (var p in new Dictionary<string, double> { ["钢筋半径"] = 4, ["左侧长度"] = halfLength, ["右侧长度"] = halfLength, ["偏移量"] = center.Z.FeetToMm() })
                bar.LookupParameter(p.Key).Set(p.Value.MmToFeet());
            bar.SetData(Resources.RebarGuid, "RebarData", bar.Id.IntegerValue.ToString());
            Data.Rebars.Add(new StraightRebar
            {
                ID = bar.Id.IntegerValue.ToString(), Name = direction.X == 1 ? "X" : "Y", RebarType = RebarType.Ordinary, Diameter = 8,
                Length = (int)(2 * halfLength), Center = center, Normal = direction,
                StartHook = new Hook(), EndHook = new Hook()
            });
        }

        /// <summary>Bottom bars placed in the family document.</summary>
        internal List<FamilyInstance> Bars(string family = "叠合板底筋钢筋族") =>
            new FilteredElementCollector(FamilyDoc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(i => i.Symbol.FamilyName == family).ToList();

        /// <summary>The slab data the command works on, as it is set once the slab is picked.</summary>
        internal static T Command<T>(Slab slab) where T : BaseCommand, new()
        {
            // The version "2020" matches the family path suffix the commands build from
            // FamilyPath.
            var command = new T { RevitVersion = "2020" };
            // Sets the command's private _pcSlab field to the slab's data, as picking would.
            // GetField returns null if T has no such field, so SetValue would then throw.
            typeof(T).GetField("_pcSlab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, slab.Data);
            return command;
        }

        /// <summary>
        /// Looks up a private instance method by name and invokes it; the return value is the
        /// method's own, or null for a void method.
        /// </summary>
        internal static object Call(object command, string name, params object[] args) =>
            command.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, args);
    }
}

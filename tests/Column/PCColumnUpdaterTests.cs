/*
 * Checks what PCColumnUpdater writes into a column family's stored PCFrameColumn data after bars
 * or sleeves are placed in that family. Each test puts a column family with known data into the
 * host and opens it for editing. It then builds the body and places the part in one transaction,
 * reads the data back, and compares it with values derived from the placement. Lengths are given
 * in millimetres and converted to Revit's feet on the way in.
 */
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Column
{
    /// <summary>PCColumnUpdater, registered at start, runs when a column family's document commits.</summary>
    public class PCColumnUpdaterTests
    {
        private static XYZ Mm(double x, double y, double z) => new XYZ(x.MmToFeet(), y.MmToFeet(), z.MmToFeet());

        /// <summary>A column family holding the data, opened for editing.</summary>
        private static (Family family, Document familyDoc) EditColumn(PCFrameColumn data, string name)
        {
            Host.Start();
            var family = new Family(Host.Document) { Name = name };
            family.SetData(Resources.PCFrameColumnGuid, "pcFrameColumnData", data);
            return (family, Host.Document.EditFamily(family));
        }

        /// <summary>The column's 400 × 400 × 3000 body; the updater runs when the edit's transaction commits.</summary>
        private static Extrusion Body(Document familyDoc)
        {
            var profile = new CurveArray();
            // The corners run counterclockwise, and index (i + 1) % 4 closes the loop from the
            // last corner back to the first.
            XYZ[] corners = { Mm(0, 0, 0), Mm(400, 0, 0), Mm(400, 400, 0), Mm(0, 400, 0) };
            for (int i = 0; i < 4; i++)
                profile.Append(Line.CreateBound(corners[i], corners[(i + 1) % 4]));
            var loops = new CurveArrArray();
            loops.Append(profile);
            // The body is extruded 3000 mm up from the plane z = 0, so its top face lies at z =
            // 3000.
            return familyDoc.FamilyCreate.NewExtrusion(true, loops, SketchPlane.Create(familyDoc, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero)), 3000.0.MmToFeet());
        }

        private static FamilySymbol Symbol(Document doc, string familyName, string typeName, params string[] parameters)
        {
            var family = new Family(doc) { Name = familyName };
            foreach (string p in parameters)
                family.ParameterNames.Add(p);
            return new FamilySymbol(family) { Name = typeName };
        }

        [Fact]
        public void AddingAVerticalBarRebuildsTheColumnsRebarWhenTheFamilyIsLoaded()
        {
            var data = new PCFrameColumn();
            data.StraightRebars.Add(new StraightRebar { Name = "old", RebarType = RebarType.Ordinary });
            var (family, familyDoc) = EditColumn(data, "KZ-1");
            // The bar type carries both lengths, the radius and both hook settings; only the left
            // hook is set below.
            FamilySymbol bar = Symbol(familyDoc, "PC筋族", "PCColumn_VRebar1", "左侧长度", "右侧长度", "钢筋半径", "左侧弯钩", "右侧弯钩");

            using (var t = new Transaction(familyDoc, "纵筋"))
            {
                t.Start();
                Body(familyDoc);
                FamilyInstance rebar = familyDoc.FamilyCreate.NewFamilyInstance(Mm(50, 50, 1000), bar, XYZ.BasisZ, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                rebar.LookupParameter("左侧长度").Set(1000.0.MmToFeet());
                rebar.LookupParameter("右侧长度").Set(2000.0.MmToFeet());
                rebar.LookupParameter("钢筋半径").Set(10.0.MmToFeet());
                rebar.LookupParameter("左侧弯钩").Set(1);
                t.Commit();
            }
            // The assertions read the host's Family object, so the edited family is loaded back
            // before them.
            familyDoc.LoadFamily(Host.Document, new solraLor.XB.Utilities.FamilyUtils.FamilyLoadOptions());

            // Single means the old bar is replaced rather than kept beside the new one.
            StraightRebar stored = family.GetData<PCFrameColumn>(Resources.PCFrameColumnGuid, "pcFrameColumnData").StraightRebars.Single();
            // Worked numbers: the length is 1000 + 2000 = 3000 and the diameter is 2 × 10 = 20.
            // The bar spans z 0 to 3000 around its point at 1000, so its centre is at 1500. The
            // left hook gives the 135° start hook and the unset right hook gives 0, while the type
            // stays Ordinary as on the old bar.
            Assert.Equal(3000, stored.Length);
            Assert.Equal(20, stored.Diameter);
            Assert.True(stored.Center.IsAlmostEqualTo(Mm(50, 50, 1500), 1e-6));
            Assert.Equal(135, stored.StartHook.Angle);
            Assert.Equal(0, stored.EndHook.Angle);
            Assert.Equal(RebarType.Ordinary, stored.RebarType);
        }

        [Fact]
        public void SleevesAreRebuiltOnlyWhereTheColumnHadSomeAndStandBackFromTheirHostFace()
        {
            var withSleeves = new PCFrameColumn();
            withSleeves.Sleeves.Add(new Sleeve { Name = "old" });
            Document familyDoc = EditColumn(withSleeves, "KZ-2").familyDoc;
            Document plainDoc = EditColumn(new PCFrameColumn(), "KZ-3").familyDoc;
            foreach (Document doc in new[] { familyDoc, plainDoc })
            {
                FamilySymbol sleeve = Symbol(doc, "铸造灌浆筒", "GT-16", "距墙面距离", "L1", "D", "D1", "L3", "L", "D2");
                foreach (string p in new[] { "L1", "D", "D1", "L3", "L", "D2" })
                    sleeve.LookupParameter(p).Set(10.0.MmToFeet());
                using (var t = new Transaction(doc, "套筒"))
                {
                    t.Start();
                    // The top face is the one whose normal is +Z, at z = 3000; the sleeve is
                    // hosted on it.
                    PlanarFace top = Body(doc).get_Geometry(new Options()).OfType<Solid>().Single().Faces.OfType<PlanarFace>()
                        .Single(f => f.FaceNormal.IsAlmostEqualTo(XYZ.BasisZ));
                    doc.FamilyCreate.NewFamilyInstance(top.Reference, Mm(200, 200, 3000), XYZ.BasisX, sleeve)
                        .LookupParameter("距墙面距离").Set(100.0.MmToFeet());
                    t.Commit();
                }
            }

            // No load back here: the committed edit alone must have changed the data, which is
            // read through the family document's OwnerFamily.
            Sleeve rebuilt = familyDoc.OwnerFamily.GetData<PCFrameColumn>(Resources.PCFrameColumnGuid, "pcFrameColumnData").Sleeves.Single();
            // The sleeve is placed at z = 3000 and stands back 100 from its host face along that
            // face's normal, giving 3000 − 100 = 2900.
            Assert.True(rebuilt.Location.IsAlmostEqualTo(Mm(200, 200, 2900), 1e-6), rebuilt.Location.ToString());
            Assert.True(rebuilt.HostfaceNormal.IsAlmostEqualTo(XYZ.BasisZ));
            Assert.Equal(10, rebuilt.OuterDiameter);
            // The family that had no sleeves gets none, even though the same sleeve was placed in
            // it.
            Assert.Empty(plainDoc.OwnerFamily.GetData<PCFrameColumn>(Resources.PCFrameColumnGuid, "pcFrameColumnData").Sleeves);
        }
    }
}

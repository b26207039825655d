/*
 * Round-trips objects through the extension methods that store data on an element under a schema
 * GUID and field name. SetData writes, GetData reads back or yields null, CopyData copies entities
 * between elements and DeleteData removes them. Each test builds its own Document and Elements, so
 * no state is shared between tests.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using solraLor.XB.Utilities.Extension;
using Xunit;

namespace XB.Tests.Utilities
{
    public class ExtensibleStorageExTests
    {
        /// <summary>
        /// A well-formed GUID used as the schema key by every test here.
        /// </summary>
        private const string Guid = "6b1a1f6e-3c52-4a0e-9a55-2f7d7e0c4d11";

        /// <summary>
        /// Public settable properties, so the stored form can be written and read back into a
        /// Sample.
        /// </summary>
        public class Sample
        {
            public string Name { get; set; }
            public List<double> Values { get; set; }
        }

        [Fact]
        public void StoresAnObjectOnAnElementAndReadsItBack()
        {
            var element = new Element(new Document());
            // SetData reports success as true, which the read below depends on.
            Assert.True(element.SetData(Guid, "sample", new Sample { Name = "PCB-1", Values = new List<double> { 1.5, 2 } }));

            Sample read = element.GetData<Sample>(Guid, "sample");

            Assert.Equal("PCB-1", read.Name);
            Assert.Equal(new List<double> { 1.5, 2 }, read.Values);
        }

        [Fact]
        public void GetDataIsNullWhereNothingCanBeRead()
        {
            var document = new Document();
            var stored = new Element(document);
            stored.SetData(Guid, "sample", new Sample { Name = "a" });

            // no schema under that GUID, no entity on the element, another field name, a bad GUID
            Assert.Null(stored.GetData<Sample>("0f7e2b9c-1111-4d2a-8e0b-5a9c3d7e6f21", "sample"));
            Assert.Null(new Element(document).GetData<Sample>(Guid, "sample"));
            Assert.Null(stored.GetData<Sample>(Guid, "other"));
            Assert.Null(stored.GetData<Sample>("not a guid", "sample"));
            // JSON that doesn't read back as the type asked for
            Assert.Null(stored.GetData<List<int>>(Guid, "sample"));
        }

        [Fact]
        public void SetDataReportsAMalformedGuidAsFalse()
        {
            // "12-34" does not parse as a GUID, so SetData answers false instead of throwing.
            Assert.False(new Element(new Document()).SetData("12-34", "sample", new Sample()));
        }

        [Fact]
        public void DeleteDataRemovesTheEntityAndCopyDataCopiesEveryEntity()
        {
            var document = new Document();
            var source = new Element(document);
            source.SetData(Guid, "sample", new Sample { Name = "copied" });
            var target = new Element(document);

            // The copy is taken before the source's data is deleted; the later read shows the
            // target keeps its own entity once the source's is gone.
            Assert.True(target.CopyData(source));
            Assert.Equal("copied", target.GetData<Sample>(Guid, "sample").Name);

            Assert.True(source.DeleteData(Guid));
            Assert.Null(source.GetData<Sample>(Guid, "sample"));
            Assert.Equal("copied", target.GetData<Sample>(Guid, "sample").Name);
            // A key that is not a GUID makes DeleteData answer false.
            Assert.False(source.DeleteData("no guid"));
        }
    }
}

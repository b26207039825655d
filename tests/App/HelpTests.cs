/*
 * Reads the first four bytes of the help file beside the assembly that holds BaseCommand and
 * expects ITSF, the signature that starts a compiled HTML help file; a missing file fails at
 * OpenRead.
 */
using System.IO;
using System.Text;
using solraLor.XB.App.Base;
using Xunit;

namespace XB.Tests.App
{
    public class HelpTests
    {
        [Fact]
        public void TheManualHelpOpensStandsBesideTheAddInAsACompiledHelpFile()
        {
            // HelpCommand's path: Help\插件说明.chm in the folder of the assembly that holds BaseCommand
            string path = Path.Combine(Directory.GetParent(typeof(BaseCommand).Assembly.Location).FullName + @"\Help", "插件说明.chm");
            byte[] head = new byte[4];
            using (var file = File.OpenRead(path))
                file.Read(head, 0, 4);
            Assert.Equal("ITSF", Encoding.ASCII.GetString(head));
        }
    }
}

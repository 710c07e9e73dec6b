/*
 * Checks the text map readers against small files written to a fresh directory. RW_IPL.Load fills
 * GTA_IPL's inst and cull lists, RW_IDE.Load fills the IDE objs list, and
 * ResourceFunctions.genHash supplies the name hashes compared against. The IPL test switches the
 * current culture to de-DE around the load and restores it in finally, so later tests see the
 * original locale even if loading throws.
 */
using System.Globalization;
using System.IO;
using ResourceLib.Common;
using Shadow_GTALib.IDE;
using Shadow_GTALib.IPL;
using Shadow_RWLib.RW_IDE;
using Shadow_RWLib.RW_IPL;
using Xunit;

namespace Tests
{
    public class MapTests
    {
        [Fact]
        public void LoadsIplInstAndCullEntries()
        {
            string path = Path.Combine(Files.NewDir(), "city.ipl");
            // Inst fields map as id, name, interior, position in fields 4 to 6, three unchecked
            // values, then rotation x, y, z, w in the last four. In the cull row, 10.5 is the
            // centre's x, the fifth value 5 is LowerLeft.y, the ninth value 60 is UpperRight.z,
            // and the last two are Flags and Unknown.
            File.WriteAllText(path, "# placement\ninst\n12, LampPost, 0, 1.5, -2, 3, 1, 1, 1, 0, 0, 0.5, 1\nend\n"
                + "cull\n10.5, 20, 30, 0, 5, 0, 40, 50, 60, 7, 8\nend\n");

            // The numbers are read the same under a locale whose decimal separator is a comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            GTA_IPL ipl;
            try { ipl = RW_IPL.Load(path); }
            finally { CultureInfo.CurrentCulture = culture; }

            GTA_IPL_INST inst = Assert.Single(ipl.IPL_INST);
            Assert.Equal((12, "LampPost", 0), (inst.ModelID, inst.ModelName, inst.Interior));
            // ModelHash equals genHash of the name in lower case, so the mixed-case "LampPost" in
            // the file hashes as "lamppost".
            Assert.Equal(ResourceFunctions.genHash("lamppost"), inst.ModelHash);
            Assert.Equal((1.5f, -2f, 3f), (inst.Position.x, inst.Position.y, inst.Position.z));
            Assert.Equal((0f, 0f, 0.5f, 1f), (inst.Rotation.x, inst.Rotation.y, inst.Rotation.z, inst.Rotation.w));
            GTA_IPL_CULL cull = Assert.Single(ipl.IPL_CULL);
            Assert.Equal((10.5f, 5f, 60f, 7, 8), (cull.Center.x, cull.LowerLeft.y, cull.UpperRight.z, cull.Flags, cull.Unknown));
        }

        [Fact]
        public void LoadsIdeObjsEntries()
        {
            string path = Path.Combine(Files.NewDir(), "city.ide");
            // DrawDistance is the fifth value and Flags the sixth; the objs list holds only the
            // objs row, not the tobj row that follows it.
            File.WriteAllText(path, "objs\n12, LampPost, street, 1, 150, 4\nend\ntobj\n13, clock, street, 1, 100, 0, 6, 20\nend\n");

            GTA_IDE ide = RW_IDE.Load(path);

            Shadow_GTALib.GTA_IDE_OBJS objs = Assert.Single(ide.IDE_OBJS);
            Assert.Equal((12, "LampPost", "street", 150, 4), (objs.ModelID, objs.ModelName, objs.TexLibName, objs.DrawDistance, objs.Flags));
        }

        [Fact]
        public void NameHashIsOneAtATimeOverLowerCase()
        {
            // The shader exporters and the .wdr reader name texture parameters by this hash.
            Assert.Equal(0x2B5170FDu, ResourceFunctions.genHash("TextureSampler"));
        }
    }
}

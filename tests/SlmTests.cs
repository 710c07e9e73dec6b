/*
 * Exercises ModelUtil's SLM exchange format in both directions. loadAndWriteSLM turns a DFF into a
 * binary .slm beside it, and loadSLMAndWriteModel turns a binary .slm built by WriteImportSlm into
 * a drawable or a bound. save writes a text .slm, which loadSLM reads back, and the result can
 * feed export. Each test works in a fresh directory and checks exact fields by reading the output
 * with raw readers or ModelUtil.load.
 */
using System.Globalization;
using System.IO;
using System.Text;
using Model;
using ShadowUtils;
using Xunit;

namespace Tests
{
    public class SlmTests
    {
        [Fact]
        public void LoadAndWriteSlmWritesBinarySlmBesideModel()
        {
            string dir = Files.NewDir();
            Files.WriteDff(Path.Combine(dir, "quad.dff"));

            ModelUtil.loadAndWriteSLM(Path.Combine(dir, "quad.dff"));

            using (BinaryReader br = new BinaryReader(File.OpenRead(Path.Combine(dir, "quad.slm"))))
            {
                Assert.Equal(1, br.ReadInt16());
                // The stored name is the DFF path without its extension.
                Assert.Equal(Path.Combine(dir, "quad"), ModelUtil.readNullTerminatedString(br));
                Assert.Equal(2, br.ReadInt16());
                // Each geometry header holds vertex count, polygon count and a third short, 0 here
                // and 1 for the second geometry. Each vertex then takes 36 bytes: eight floats
                // followed by four colour bytes.
                Assert.Equal((4, 1, 0), (br.ReadInt16(), br.ReadInt16(), br.ReadInt16()));
                Assert.Equal((0f, 0f, 0f, 0f, 0f, 1f, 0f, 1f), (br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle()));
                Assert.Equal(new byte[] { 0, 255, 0, 255 }, br.ReadBytes(4));
                br.ReadBytes(3 * 36);
                // A polygon is a leading byte followed by three shorts, which makes the 7 bytes
                // skipped below after the second geometry's four vertices.
                Assert.Equal((1, 0, 1, 2), (br.ReadByte(), br.ReadInt16(), br.ReadInt16(), br.ReadInt16()));
                Assert.Equal((4, 1, 1), (br.ReadInt16(), br.ReadInt16(), br.ReadInt16()));
                br.ReadBytes(4 * 36 + 7);
                Assert.Equal(2, br.ReadByte());
                Assert.Equal(1, br.ReadByte());
                // After the shader count comes a byte and then five strings per shader; the
                // texture name sits second, and the other four are written empty.
                Assert.Equal(new[] { "", "tex_a", "", "", "" }, new[] { ModelUtil.readNullTerminatedString(br), ModelUtil.readNullTerminatedString(br), ModelUtil.readNullTerminatedString(br), ModelUtil.readNullTerminatedString(br), ModelUtil.readNullTerminatedString(br) });
            }
        }

        /// <summary>
        /// The binary .slm the modelling program writes: one model "tilted", one geometry (a
        /// quad tilted about x, u along +x, v along -y), a shader with diffuse and normal maps,
        /// no bones, one light.
        /// </summary>
        private static void WriteImportSlm(string path)
        {
            using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
            {
                bw.Write((byte)1);
                ModelUtil.writeNullTerminatedString(bw, "tilted");
                bw.Write((short)1);
                bw.Write(4);
                bw.Write(2);
                bw.Write((short)0);
                for (int i = 0; i < 4; i++)
                {
                    // i / 2 is integer division before the float conversion, so y runs 0, 0, 1, 1
                    // while x (i % 2) runs 0, 1, 0, 1. Setting z to y / 2 tilts the quad, so
                    // vertex 3 sits at (1, 1, 0.5) with uv (1, 0).
                    float y = i / 2;
                    foreach (float f in new[] { i % 2, y, y / 2, 0, 0, 1, i % 2, 1 - y })
                        bw.Write(f);
                    bw.Write(new byte[] { 9, 8, 7, 6 });
                }
                foreach (short[] tri in new[] { new short[] { 0, 1, 2 }, new short[] { 2, 1, 3 } })
                {
                    bw.Write((byte)1);
                    foreach (short index in tri)
                        bw.Write(index);
                    foreach (float f in new[] { 0f, 0f, 1f, 1f })
                        bw.Write(f);
                }
                bw.Write((byte)1);
                foreach (string name in new[] { "gta_normal", "diffuse", "bump", "", "" })
                    ModelUtil.writeNullTerminatedString(bw, name);
                bw.Write((byte)0);
                bw.Write((byte)1);
                bw.Write((byte)1);
                foreach (float f in new[] { 1f, 2f, 3f })
                    bw.Write(f);
                bw.Write(new byte[] { 255, 0, 0, 255 });
            }
        }

        [Fact]
        public void LoadSlmAndWriteModelWritesDrawableAndBound()
        {
            string dir = Files.NewDir();
            string slm = Path.Combine(dir, "tilted.slm");

            WriteImportSlm(slm);
            // Mode 0 writes a drawable from the .slm of the same base name and then deletes that
            // .slm.
            ModelUtil.loadSLMAndWriteModel(Path.Combine(dir, "tilted.wdr"), 0);
            Assert.False(File.Exists(slm));

            ModelFile drawable = new ModelFile();
            ModelUtil.load(Path.Combine(dir, "tilted.wdr"), drawable);
            Geometry geo = Assert.Single(drawable.models[0].geometrys);
            Assert.Equal(4, geo.verts.Count);
            Assert.Equal((1f, 1f, 0.5f, 1f, 0f), (geo.verts[3].posX, geo.verts[3].posY, geo.verts[3].posZ, geo.verts[3].u, geo.verts[3].v));
            Assert.Equal(((ushort)2, (ushort)1, (ushort)3), (geo.polys[1].A, geo.polys[1].B, geo.polys[1].C));
            Assert.Equal(("diffuse", "bump"), (drawable.models[0].shaders[0].diffMapName, drawable.models[0].shaders[0].normMapName));
            // u runs along +x and v against the surface's +y, so the tangent is +x, left-handed.
            Assert.All(geo.verts, v => Assert.Equal((1f, 0f, 0f, -1f), (v.tangX, v.tangY, v.tangZ, v.tangW)));
            // The light's red channel comes from the 255 in the last colour bytes written.
            Assert.Equal(255, Assert.Single(drawable.models[0].lights).R);

            // The previous call deleted the .slm, so it is written again before mode 2 builds a
            // bound.
            WriteImportSlm(slm);
            ModelUtil.loadSLMAndWriteModel(Path.Combine(dir, "tilted.wbn"), 2);
            ModelFile bound = new ModelFile();
            ModelUtil.load(Path.Combine(dir, "tilted.wbn"), bound);
            Assert.Equal(2, Assert.Single(bound.models[0].geometrys).polys.Count);
            Assert.True(bound.models[0].shaders[0].IsCollision);
        }

        [Fact]
        public void SaveWritesTextSlm()
        {
            string dir = Files.NewDir();
            Files.WriteDff(Path.Combine(dir, "quad.dff"));
            ModelFile mdl = new ModelFile();
            ModelUtil.load(Path.Combine(dir, "quad.dff"), mdl);
            mdl.models[0].add2DFX();
            mdl.models[0].lights[0].posX = 0.5f;
            // The same ModelEntry added a second time makes save write two identical models.
            mdl.models.Add(mdl.models[0]);

            // Under a locale whose decimal separator is a comma, the numbers still use a dot.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { ModelUtil.save(Path.Combine(dir, "quad.slm"), 0, mdl); }
            finally { CultureInfo.CurrentCulture = culture; }

            string[] lines = File.ReadAllLines(Path.Combine(dir, "quad.slm"));
            // The text layout is the model count, the name without extension, the geometry count,
            // and then for each geometry a vertex count, a polygon count and a third value. One
            // line follows per vertex, giving position, normal, uv and integer colour, and one
            // line per triangle, led by 1.
            Assert.Equal(new[] { "2", Path.Combine(dir, "quad"), "2", "4", "1", "0", "0,0,0,0,0,1,0,1,0,255,0,255" }, lines[..7]);
            // This is vertex 2 of the first geometry, and its uv of 0.5 is written with a dot
            // although the culture is de-DE.
            Assert.Equal("2,4,0,0,0,1,0.5,0.5,2,4,6,8", lines[8]);
            Assert.Equal("1,0,1,2", lines[10]);
            // The second geometry's header starts at lines[11], so its four vertex lines end at
            // lines[17] and its triangle falls at lines[18].
            Assert.Equal("1,0,2,3", lines[18]);
            // Next come the shader count, one line per shader with the texture third, a 0, the
            // light count, and the light position separated by comma and space. After that the
            // second model starts with its name.
            Assert.Equal(new[] { "2", "1,,tex_a,,", "1,,tex_b,,", "0", "1", "0.5, 0, 0", Path.Combine(dir, "quad") }, lines[19..26]);

            // loadSLM reads back what save wrote, model after model.
            ModelFile loaded = new ModelFile();
            ModelUtil.loadSLM(Path.Combine(dir, "quad.slm"), loaded);
            Assert.Equal(2, loaded.models.Count);
            foreach (ModelEntry model in loaded.models)
            {
                Assert.Equal(new[] { (0, 1, 2), (0, 2, 3) }, model.geometrys.ConvertAll(g => ((int)g.polys[0].A, (int)g.polys[0].B, (int)g.polys[0].C)));
                Assert.Equal((0.5f, 0.5f), (model.geometrys[0].verts[2].u, model.geometrys[0].verts[2].v));
                // Both models come back with the light at posX 0.5, because the same entry was
                // written twice.
                Assert.Equal(0.5f, Assert.Single(model.lights).posX);
            }
        }

        [Fact]
        public void LoadSlmReadsTrianglesAndQuadsForExport()
        {
            string dir = Files.NewDir();
            // The second polygon line starts with 2 and carries four indices, four neighbour
            // values and a trailing value that is not checked. The first starts with 1 and carries
            // three indices.
            string text = "1\nplate\n1\n4\n2\n0\n"
                + "0,0,0,0,0,1,0,0,1,2,3,4\n1,0,0,0,0,1,1,0,1,2,3,4\n1,1,0,0,0,1,1,1,1,2,3,4\n0,1,0,0,0,1,0,1,1,2,3,4\n"
                + "1,0,1,2\n2,0,2,3,1,5,6,7,8,255\n"
                + "1\n1,gta_default,plate_d,,\n1\nbone,0,0,0,0,0,0\n";
            File.WriteAllText(Path.Combine(dir, "plate.slm"), text);

            ModelFile mdl = new ModelFile();
            ModelUtil.loadSLM(Path.Combine(dir, "plate.slm"), mdl);

            Geometry geo = Assert.Single(Assert.Single(mdl.models).geometrys);
            Polygon quad = geo.polys[1];
            Assert.Equal((0, 2, 3, 1), (quad.A, quad.B, quad.C, quad.D));
            Assert.Equal((5, 6, 7, 8), (quad.neighBourPolyA, quad.neighBourPolyB, quad.neighBourPolyC, quad.neighBourPolyD));
            // Bounds are derived from the vertices read, and the unit square reaches 1 on x and y.
            Assert.Equal((1f, 1f), (mdl.models[0].bounds.boundsMaxX, mdl.models[0].bounds.boundsMaxY));

            ModelUtil.export(Path.Combine(dir, "plate.wdr"), mdl, 0);
            ModelFile loaded = new ModelFile();
            ModelUtil.load(Path.Combine(dir, "plate.wdr"), loaded);
            // The list has exactly two entries, so after export the quad 0, 2, 3, 1 comes back as
            // a single triangle over its first three corners.
            Assert.Equal(new[] { (0, 1, 2), (0, 2, 3) }, loaded.models[0].geometrys[0].polys.ConvertAll(p => ((int)p.A, (int)p.B, (int)p.C)));
            Assert.Equal("plate_d", loaded.models[0].shaders[0].diffMapName);
        }
    }
}

/*
 * Checks drawables that ModelUtil.export writes and ModelUtil.load reads back, built by
 * Files.MakeDrawable. AssertSameDrawable is the shared comparison: geometry by geometry it needs
 * exact floats for position, normal and texture coordinates, the same colours and triangle
 * indices, the shader names chosen on export, the texture names, and the single light. The other
 * tests vary how geometries share shaders, or wrap the exported drawable in a dictionary and a
 * fragment resource, before running the same comparison.
 */
using System.IO;
using Model;
using ShadowUtils;
using Xunit;

namespace Tests
{
    public class DrawableTests
    {
        private static void AssertSameDrawable(ModelEntry expected, ModelEntry actual)
        {
            Assert.Equal(expected.geometrys.Count, actual.geometrys.Count);
            for (int g = 0; g < expected.geometrys.Count; g++)
            {
                // Unlike bound vertices, drawable positions are compared for exact equality.
                Geometry want = expected.geometrys[g], got = actual.geometrys[g];
                Assert.Equal(want.shaderIndex, got.shaderIndex);
                Assert.Equal(want.verts.Count, got.verts.Count);
                for (int i = 0; i < want.verts.Count; i++)
                {
                    Vertex a = want.verts[i], b = got.verts[i];
                    Assert.Equal((a.posX, a.posY, a.posZ, a.normX, a.normY, a.normZ), (b.posX, b.posY, b.posZ, b.normX, b.normY, b.normZ));
                    Assert.Equal((a.r, a.g, a.b, a.a, a.u, a.v), (b.r, b.g, b.b, b.a, b.u, b.v));
                }
                Assert.Equal(want.polys.Count, got.polys.Count);
                for (int i = 0; i < want.polys.Count; i++)
                    Assert.Equal((want.polys[i].A, want.polys[i].B, want.polys[i].C), (got.polys[i].A, got.polys[i].B, got.polys[i].C));
            }
            // The expected names follow which maps each MakeDrawable shader has: diffuse with
            // normal gives gta_normal, diffuse alone gta_default, diffuse with specular gta_spec;
            // the list is fixed, so it fits only that model.
            Assert.Equal(new[] { "gta_normal", "gta_default", "gta_spec" }, actual.shaders.ConvertAll(s => s.shaderName));
            for (int s = 0; s < expected.shaders.Count; s++)
            {
                ModelShader want = expected.shaders[s], got = actual.shaders[s];
                // The 16-character diffuse name of shader 0 must come back whole.
                Assert.Equal((want.diffMapName, want.normMapName, want.specMapName, want.envMapName), (got.diffMapName, got.normMapName, got.specMapName, got.envMapName));
            }
            Light light = Assert.Single(actual.lights);
            // G and B were never set on the light, so they load as 0.
            Assert.Equal((1f, 2f, 3f, (byte)255, (byte)0, (byte)0, (byte)128), (light.posX, light.posY, light.posZ, light.R, light.G, light.B, light.A));
        }

        [Fact]
        public void ExportedDrawableLoadsBack()
        {
            string path = Path.Combine(Files.NewDir(), "three.wdr");
            ModelFile mdl = Files.MakeDrawable();
            ModelUtil.export(path, mdl, 0);

            ModelFile loaded = new ModelFile();
            ModelUtil.load(path, loaded);

            AssertSameDrawable(mdl.models[0], Assert.Single(loaded.models));
            Assert.True(Files.EndsWithChecksum(path));
        }

        [Fact]
        public void ExportWritesGeometryAndShaderCountsThatDiffer()
        {
            // Three geometries on two shaders (geometry 2 shares the normal-mapped shader 0), and
            // one geometry on three shaders.
            ModelFile shared = Files.MakeDrawable();
            shared.models[0].geometrys[2].shaderIndex = 0;
            shared.models[0].shaders.RemoveAt(2);
            ModelFile spare = Files.MakeDrawable();
            spare.models[0].geometrys.RemoveRange(1, 2);

            foreach (ModelFile mdl in new[] { shared, spare })
            {
                string path = Path.Combine(Files.NewDir(), "model.wdr");
                ModelUtil.export(path, mdl, 0);
                ModelFile loaded = new ModelFile();
                ModelUtil.load(path, loaded);

                ModelEntry model = Assert.Single(loaded.models);
                // Diffuse names identify the shaders in order: "shared" keeps the first two,
                // "spare" keeps all three.
                Assert.Equal(mdl.models[0].shaders.ConvertAll(s => s.diffMapName), model.shaders.ConvertAll(s => s.diffMapName));
                // Vertex 3 of geometry g has posX g + 1 and red 10g + 3, so geometry 2 shows (3,
                // 23) and the pair reveals which source geometry each loaded one came from.
                Assert.Equal(mdl.models[0].geometrys.ConvertAll(g => (g.shaderIndex, g.verts[3].posX, g.verts[3].r)), model.geometrys.ConvertAll(g => (g.shaderIndex, g.verts[3].posX, g.verts[3].r)));
            }
        }

        [Fact]
        public void DictionaryAndFragmentLoadTheirDrawables()
        {
            string dir = Files.NewDir();
            string wdr = Path.Combine(dir, "three.wdr");
            ModelFile mdl = Files.MakeDrawable();
            ModelUtil.export(wdr, mdl, 0);

            uint[] dictionary = new uint[21];
            // Word 4 points at offset 0x40 (word 16) and word 6 at offset 0x50 (word 20), which
            // points at the drawable moved to 0x1000.
            new uint[] { 0x6953A4, 0, 0, 1, 0x50000040, 0x00010001, 0x50000050, 0x00010001 }.CopyTo(dictionary, 0);
            dictionary[16] = 0x1234;
            dictionary[20] = 0x50001000;
            Files.WrapDrawable(wdr, Path.Combine(dir, "three.wdd"), 110, dictionary);
            // The fragment's third word points straight at the moved drawable.
            Files.WrapDrawable(wdr, Path.Combine(dir, "three.wft"), 112, new uint[] { 0x695238, 0, 0x50001000 });

            foreach (string name in new[] { "three.wdd", "three.wft" })
            {
                ModelFile loaded = new ModelFile();
                ModelUtil.load(Path.Combine(dir, name), loaded);
                // Both wrappers must yield the same single drawable as the plain file.
                AssertSameDrawable(mdl.models[0], Assert.Single(loaded.models));
            }
        }
    }
}

using System.IO;
using Model;
using ResourceLib.Common;
using ShadowUtils;
using Xunit;

namespace Tests
{
    public class BoundTests
    {
        [Fact]
        public void ExportedBoundLoadsBackAsCollisionModel()
        {
            string path = Path.Combine(Files.NewDir(), "ground.wbn");
            ModelFile mdl = Files.MakeBound("ground");
            ModelUtil.export(path, mdl, 2);

            // The export computed neighbours and polygon boxes on the model it was given.
            Geometry exported = mdl.models[0].geometrys[0];
            Assert.Equal((0xFFFF, 1, 3), (exported.polys[0].neighBourPolyA, exported.polys[0].neighBourPolyB, exported.polys[0].neighBourPolyC));
            Assert.Equal((0xFFFF, 2, 0), (exported.polys[1].neighBourPolyA, exported.polys[1].neighBourPolyB, exported.polys[1].neighBourPolyC));
            BoundInfo box = exported.polys[0].bounds;
            Assert.Equal((-2f, -1f, -0.5f, 3f, 0.5f, 2f), (box.boundsMinX, box.boundsMinY, box.boundsMinZ, box.boundsMaxX, box.boundsMaxY, box.boundsMaxZ));

            ModelFile loaded = new ModelFile();
            ModelUtil.load(path, loaded);

            ModelEntry model = Assert.Single(loaded.models);
            ModelShader shader = Assert.Single(model.shaders);
            Assert.True(shader.IsCollision);
            Geometry geo = Assert.Single(model.geometrys);
            Assert.Equal(exported.verts.Count, geo.verts.Count);
            for (int i = 0; i < geo.verts.Count; i++)
            {
                // One quantisation step is the largest coordinate over 32767.
                Assert.InRange(geo.verts[i].posX - exported.verts[i].posX, -3f / 32767, 3f / 32767);
                Assert.InRange(geo.verts[i].posY - exported.verts[i].posY, -2f / 32767, 2f / 32767);
                Assert.InRange(geo.verts[i].posZ - exported.verts[i].posZ, -2f / 32767, 2f / 32767);
            }
            Assert.Equal(exported.polys.ConvertAll(p => (p.A, p.B, p.C)), geo.polys.ConvertAll(p => (p.A, p.B, p.C)));
        }

        [Fact]
        public void ExportedBoundDictionaryNamesModelsFromHashList()
        {
            File.WriteAllText(@"\hashes.ini", "[hashes]\n" + ResourceFunctions.genHash("a") + "=a\n");
            string path = Path.Combine(Files.NewDir(), "two.wbd");
            ModelFile mdl = Files.MakeBound("a");
            mdl.models.Add(Files.MakeBound("b").models[0]);
            ModelUtil.export(path, mdl, 3);

            ModelFile loaded = new ModelFile();
            ModelUtil.load(path, loaded);

            Assert.Equal(new[] { "a", "<hash>" + ResourceFunctions.genHash("b") }, loaded.models.ConvertAll(m => m.name));
            Assert.All(loaded.models, m => Assert.Equal(4, Assert.Single(m.geometrys).polys.Count));
        }
    }
}

/*
 * Round-trips collision bounds through ModelUtil.export and ModelUtil.load, using Files to build
 * models and to read, patch and recompress the inflated resource data. ExportGround exports the
 * MakeBound model and returns where its bound sits, so the composite, box and skip cases can
 * rewrite type bytes and pointers in place before loading. Pointers are system-block offsets
 * tagged with 0x50000000 in their top bits. The dictionary test also writes the hash list that
 * load consults to name models.
 */
using System;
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
            // Neighbour A, B, C belong to edges A-B, B-C, C-A: triangle 0 is (0,1,4); edge 0-1 is
            // on no other triangle (0xFFFF), edge 1-4 is shared with triangle 1 (1,2,4) and edge
            // 4-0 with triangle 3 (3,0,4).
            Assert.Equal((0xFFFF, 1, 3), (exported.polys[0].neighBourPolyA, exported.polys[0].neighBourPolyB, exported.polys[0].neighBourPolyC));
            Assert.Equal((0xFFFF, 2, 0), (exported.polys[1].neighBourPolyA, exported.polys[1].neighBourPolyB, exported.polys[1].neighBourPolyC));
            // The box of triangle 0 spans its vertices (-2,-1,-0.5), (3,-1,0) and (0.5,0.5,2).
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
                // The largest magnitudes are 3 on x and 2 on y and z, hence the per-axis
                // tolerances.
                Assert.InRange(geo.verts[i].posY - exported.verts[i].posY, -2f / 32767, 2f / 32767);
                Assert.InRange(geo.verts[i].posZ - exported.verts[i].posZ, -2f / 32767, 2f / 32767);
            }
            // Triangle indices must come back unchanged and in the same order.
            Assert.Equal(exported.polys.ConvertAll(p => (p.A, p.B, p.C)), geo.polys.ConvertAll(p => (p.A, p.B, p.C)));
            Assert.True(Files.EndsWithChecksum(path));
        }

        /// <summary>
        /// ground.wbn exported from MakeBound, with its inflated data, flags and bound position.
        /// </summary>
        private static (string path, uint flags, byte[] data, int bound) ExportGround()
        {
            string path = Path.Combine(Files.NewDir(), "ground.wbn");
            ModelUtil.export(path, Files.MakeBound("ground"), 2);
            (uint _, uint flags, byte[] data) = Files.ReadResource(path);
            // The word at offset 8 holds the pointer to the bound; masking off its top four bits
            // leaves the bound's offset in the data.
            return (path, flags, data, BitConverter.ToInt32(data, 8) & 0x0FFFFFFF);
        }

        [Fact]
        public void CompositeBoundLoadsEveryChild()
        {
            (string path, uint flags, byte[] data, int bound) = ExportGround();
            // With a graphics size of zero the whole inflated data is the system block, so bytes
            // appended at its end are still reachable as system offsets.
            Assert.Equal(0u, ResourceFunctions.decodeSize(flags >> 15));

            // A composite header (type 12) whose child table points twice at the exported bound.
            int composite = data.Length;
            byte[] grown = new byte[composite + 0xB0];
            data.CopyTo(grown, 0);
            grown[composite + 4] = 12;
            // Offset 0x80 of the composite points at its child table at 0xA0, and 0x90 holds the
            // child count, 2.
            BitConverter.GetBytes(0x50000000u | (uint)(composite + 0xA0)).CopyTo(grown, composite + 0x80);
            BitConverter.GetBytes((ushort)2).CopyTo(grown, composite + 0x90);
            // Both table entries point at the same exported bound.
            BitConverter.GetBytes(0x50000000u | (uint)bound).CopyTo(grown, composite + 0xA0);
            BitConverter.GetBytes(0x50000000u | (uint)bound).CopyTo(grown, composite + 0xA4);
            // The root pointer at offset 8 now leads to the composite instead of the bound.
            BitConverter.GetBytes(0x50000000u | (uint)composite).CopyTo(grown, 8);
            // Flags are recomputed for the grown system block with an empty graphics part.
            Files.WriteResource(path, 32, ResourceFunctions.calculateFlags(grown.Length, 0), grown);

            ModelFile loaded = new ModelFile();
            ModelUtil.load(path, loaded);

            ModelEntry model = Assert.Single(loaded.models);
            // Each child becomes its own geometry on its own collision shader, although both
            // children are the same bound.
            Assert.Equal(new[] { 0, 1 }, model.geometrys.ConvertAll(g => g.shaderIndex));
            Assert.All(model.geometrys, g => Assert.Equal(4, g.polys.Count));
            Assert.Equal(2, model.shaders.Count);
            Assert.All(model.shaders, s => Assert.True(s.IsCollision));
        }

        [Fact]
        public void BoxBoundLoadsAsTheBoxItsHeaderSpans()
        {
            (string path, uint flags, byte[] data, int bound) = ExportGround();
            // Only the type byte changes, to 3; the header's extent is left as export wrote it.
            data[bound + 4] = 3;
            Files.WriteResource(path, 32, flags, data);

            ModelFile loaded = new ModelFile();
            ModelUtil.load(path, loaded);

            Geometry box = Assert.Single(Assert.Single(loaded.models).geometrys);
            // A box is rebuilt as eight corners and two triangles per face, twelve in all.
            Assert.Equal(8, box.verts.Count);
            Assert.Equal(12, box.polys.Count);
            BoundInfo corners = BoundInfo.fromVertices(box.verts);
            // The corners match the extent of MakeBound's five vertices: x from -2 to 3, y from -1
            // to 2, z from -0.5 to 2.
            Assert.Equal((-2f, -1f, -0.5f, 3f, 2f, 2f), (corners.boundsMinX, corners.boundsMinY, corners.boundsMinZ, corners.boundsMaxX, corners.boundsMaxY, corners.boundsMaxZ));
        }

        [Fact]
        public void ExportedBoundDictionaryNamesModelsFromHashList()
        {
            // The [hashes] section maps the hash of "a" to its name; "b" is left out so it keeps
            // the "<hash>" fallback.
            File.WriteAllText(@"\hashes.ini", "[hashes]\n" + ResourceFunctions.genHash("a") + "=a\n");
            string path = Path.Combine(Files.NewDir(), "two.wbd");
            ModelFile mdl = Files.MakeBound("a");
            mdl.models.Add(Files.MakeBound("b").models[0]);
            ModelUtil.export(path, mdl, 3);

            ModelFile loaded = new ModelFile();
            ModelUtil.load(path, loaded);

            Assert.Equal(new[] { "a", "<hash>" + ResourceFunctions.genHash("b") }, loaded.models.ConvertAll(m => m.name));
            Assert.All(loaded.models, m => Assert.Equal(4, Assert.Single(m.geometrys).polys.Count));
            Assert.True(Files.EndsWithChecksum(path));

            // A bound of a type with no reader adds no model; the next one keeps its own name.
            (uint _, uint flags, byte[] data) = Files.ReadResource(path);
            // The word at offset 24 points at the table of bound pointers; its first entry gives
            // the offset of bound "a".
            int first = BitConverter.ToInt32(data, BitConverter.ToInt32(data, 24) & 0x0FFFFFFF) & 0x0FFFFFFF;
            // Type 0 has no reader, so bound "a" is dropped without shifting the name given to
            // "b".
            data[first + 4] = 0;
            Files.WriteResource(path, 32, flags, data);
            ModelFile skipped = new ModelFile();
            ModelUtil.load(path, skipped);
            Assert.Equal("<hash>" + ResourceFunctions.genHash("b"), Assert.Single(skipped.models).name);
        }
    }
}

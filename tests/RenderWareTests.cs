/*
 * Loads a generated DFF through ModelUtil.load and checks how RenderWare geometry is split by
 * material. Each material becomes its own Geometry with its own polygons and shaderIndex, while
 * pieces cut from one source geometry share a single vertex list object. The test also checks one
 * vertex's colour, position, normal and uv, the axis-aligned bounds, and a bounding sphere centred
 * on the box. It then rewrites the file with two geometries to check that the split and the
 * indexing carry across geometries.
 */
using System;
using System.IO;
using Model;
using ShadowUtils;
using Xunit;

namespace Tests
{
    public class RenderWareTests
    {
        [Fact]
        public void LoadsDffSplitByMaterial()
        {
            string path = Path.Combine(Files.NewDir(), "quad.dff");
            Files.WriteDff(path);

            ModelFile mdl = new ModelFile();
            ModelUtil.load(path, mdl);

            ModelEntry model = Assert.Single(mdl.models);
            Assert.Equal(2, model.geometrys.Count);
            // Assert.Same checks reference identity, so a vertex edited through one material's
            // geometry changes in the other as well.
            Assert.Same(model.geometrys[0].verts, model.geometrys[1].verts);
            Polygon first = Assert.Single(model.geometrys[0].polys);
            Polygon second = Assert.Single(model.geometrys[1].polys);
            Assert.Equal((0, 1, 2), (first.A, first.B, first.C));
            Assert.Equal((0, 2, 3), (second.A, second.B, second.C));
            Assert.Equal((0, 1), (model.geometrys[0].shaderIndex, model.geometrys[1].shaderIndex));
            // Shaders follow material order, each taking its material's texture name as its
            // diffuse map.
            Assert.Equal(new[] { "tex_a", "tex_b" }, model.shaders.ConvertAll(s => s.diffMapName));

            Vertex green = model.geometrys[0].verts[0], other = model.geometrys[0].verts[3];
            Assert.Equal((0, 255, 0, 255), (green.r, green.g, green.b, green.a));
            Assert.Equal((3, 6, 9, 12), (other.r, other.g, other.b, other.a));
            Assert.Equal((0f, 4f, -1f, 0f, 0f, 1f, 0.75f, 0.25f), (other.posX, other.posY, other.posZ, other.normX, other.normY, other.normZ, other.u, other.v));

            BoundInfo bounds = model.bounds;
            Assert.Equal((0f, 0f, -1f, 2f, 4f, 0f), (bounds.boundsMinX, bounds.boundsMinY, bounds.boundsMinZ, bounds.boundsMaxX, bounds.boundsMaxY, bounds.boundsMaxZ));
            Assert.Equal((1f, 2f, -0.5f), (bounds.sphereX, bounds.sphereY, bounds.sphereZ));
            // The radius is the box's half-diagonal: half extents 1, 2 and 0.5 give sqrt(1 + 4 +
            // 0.25) ≈ 2.29, compared to five decimal places.
            Assert.Equal(MathF.Sqrt(1 + 4 + 0.25f), bounds.sphereW, 5);
            Assert.Equal(bounds.sphereW, model.geometrys[1].boundInfo.sphereW);

            // A second geometry splits its own vertices over its own materials.
            Files.WriteDff(path, 2);
            ModelFile two = new ModelFile();
            ModelUtil.load(path, two);
            ModelEntry both = Assert.Single(two.models);
            // Two geometries of two materials each give four pieces of four vertices and one
            // triangle; shaderIndex keeps counting across the model (0 to 3) rather than
            // restarting per source geometry.
            Assert.Equal(new[] { 4, 4, 4, 4 }, both.geometrys.ConvertAll(g => g.verts.Count));
            Assert.Equal(new[] { 1, 1, 1, 1 }, both.geometrys.ConvertAll(g => g.polys.Count));
            // Pieces 0 and 2 come from different source geometries and so hold different lists; 2
            // and 3 come from the same one and share.
            Assert.NotSame(both.geometrys[0].verts, both.geometrys[2].verts);
            Assert.Same(both.geometrys[2].verts, both.geometrys[3].verts);
            Assert.Equal(new[] { 0, 1, 2, 3 }, both.geometrys.ConvertAll(g => g.shaderIndex));
            Assert.Equal(new[] { "tex_a", "tex_b", "tex_a", "tex_b" }, both.shaders.ConvertAll(s => s.diffMapName));
        }
    }
}

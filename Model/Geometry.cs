using System;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// Vertices, the triangles over them and the index of the shader they are drawn with.
    /// </summary>
    public class Geometry
    {
        public List<Vertex> verts = new List<Vertex>();
        public List<Polygon> polys = new List<Polygon>();
        public int shaderIndex;
        public BoundInfo boundInfo = new BoundInfo();

        public void addVertex()
        {
            verts.Add(new Vertex());
        }

        public void addPolygon(ushort a, ushort b, ushort c)
        {
            Polygon poly = new Polygon();
            poly.A = a;
            poly.B = b;
            poly.C = c;
            polys.Add(poly);
        }

        /// <summary>
        /// Adds the triangle a, b, c and keeps d; the second triangle of a quad is the caller's.
        /// </summary>
        public void addPolygon(ushort a, ushort b, ushort c, ushort d)
        {
            addPolygon(a, b, c);
            polys[polys.Count - 1].D = d;
        }

        public void calculateBounds()
        {
            boundInfo = BoundInfo.fromVertices(verts);
        }

        /// <summary>
        /// Each polygon's box over its three corners.
        /// </summary>
        public void calculatePolyBounds()
        {
            foreach (Polygon poly in polys)
                poly.bounds = BoundInfo.fromVertices(new Vertex[] { verts[poly.A], verts[poly.B], verts[poly.C] });
        }

        /// <summary>
        /// Sets neighBourPolyA, B and C to the other polygon sharing edge AB, BC or CA, and to
        /// 0xFFFF where no other polygon does.
        /// </summary>
        public void FindNeighbourPolys()
        {
            Dictionary<long, List<int>> edges = new Dictionary<long, List<int>>();
            for (int i = 0; i < polys.Count; i++)
            {
                foreach (long edge in polyEdges(polys[i]))
                {
                    if (!edges.ContainsKey(edge))
                        edges[edge] = new List<int>();
                    edges[edge].Add(i);
                }
            }
            for (int i = 0; i < polys.Count; i++)
            {
                ushort[] neighbours = new ushort[3];
                long[] own = polyEdges(polys[i]);
                for (int e = 0; e < 3; e++)
                {
                    neighbours[e] = 0xFFFF;
                    foreach (int other in edges[own[e]])
                    {
                        if (other != i)
                        {
                            neighbours[e] = (ushort)other;
                            break;
                        }
                    }
                }
                polys[i].neighBourPolyA = neighbours[0];
                polys[i].neighBourPolyB = neighbours[1];
                polys[i].neighBourPolyC = neighbours[2];
            }
        }

        private static long[] polyEdges(Polygon poly)
        {
            return new long[] { edgeKey(poly.A, poly.B), edgeKey(poly.B, poly.C), edgeKey(poly.C, poly.A) };
        }

        private static long edgeKey(ushort a, ushort b)
        {
            return ((long)Math.Min(a, b) << 16) | Math.Max(a, b);
        }

        /// <summary>
        /// Per-vertex tangents from positions and UVs, averaged over the triangles that use the
        /// vertex and made perpendicular to its normal; tangW is the handedness, +1 or -1.
        /// </summary>
        public void calculateTangents()
        {
            float[,] tan = new float[verts.Count, 3];
            float[,] bitan = new float[verts.Count, 3];
            foreach (Polygon poly in polys)
            {
                Vertex v0 = verts[poly.A], v1 = verts[poly.B], v2 = verts[poly.C];
                float x1 = v1.posX - v0.posX, y1 = v1.posY - v0.posY, z1 = v1.posZ - v0.posZ;
                float x2 = v2.posX - v0.posX, y2 = v2.posY - v0.posY, z2 = v2.posZ - v0.posZ;
                float s1 = v1.u - v0.u, t1 = v1.v - v0.v;
                float s2 = v2.u - v0.u, t2 = v2.v - v0.v;
                float det = s1 * t2 - s2 * t1;
                if (det == 0)
                    continue;
                float r = 1.0f / det;
                float[] sdir = { (t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r };
                float[] tdir = { (s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r };
                foreach (ushort index in new ushort[] { poly.A, poly.B, poly.C })
                {
                    for (int k = 0; k < 3; k++)
                    {
                        tan[index, k] += sdir[k];
                        bitan[index, k] += tdir[k];
                    }
                }
            }
            for (int i = 0; i < verts.Count; i++)
            {
                Vertex vert = verts[i];
                // Gram-Schmidt: drop the part of the tangent along the normal.
                float dot = vert.normX * tan[i, 0] + vert.normY * tan[i, 1] + vert.normZ * tan[i, 2];
                float tx = tan[i, 0] - vert.normX * dot;
                float ty = tan[i, 1] - vert.normY * dot;
                float tz = tan[i, 2] - vert.normZ * dot;
                float length = (float)Math.Sqrt(tx * tx + ty * ty + tz * tz);
                if (length > 0)
                {
                    tx /= length;
                    ty /= length;
                    tz /= length;
                }
                vert.tangX = tx;
                vert.tangY = ty;
                vert.tangZ = tz;
                // Handedness: whether normal x tangent points along the summed bitangent.
                float cx = vert.normY * tz - vert.normZ * ty;
                float cy = vert.normZ * tx - vert.normX * tz;
                float cz = vert.normX * ty - vert.normY * tx;
                vert.tangW = (cx * bitan[i, 0] + cy * bitan[i, 1] + cz * bitan[i, 2]) < 0 ? -1 : 1;
            }
        }
    }
}

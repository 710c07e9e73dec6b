using System;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// An axis-aligned box and a sphere around the box centre.
    /// </summary>
    public class BoundInfo
    {
        public float boundsMinX, boundsMinY, boundsMinZ;
        public float boundsMaxX, boundsMaxY, boundsMaxZ;
        public float sphereX, sphereY, sphereZ, sphereW;

        /// <summary>
        /// The box over the vertices and the sphere at its centre whose radius reaches the
        /// farthest vertex; all zero where there are no vertices.
        /// </summary>
        public static BoundInfo fromVertices(IEnumerable<Vertex> verts)
        {
            BoundInfo b = new BoundInfo();
            bool first = true;
            foreach (Vertex v in verts)
            {
                if (first || v.posX < b.boundsMinX) b.boundsMinX = v.posX;
                if (first || v.posY < b.boundsMinY) b.boundsMinY = v.posY;
                if (first || v.posZ < b.boundsMinZ) b.boundsMinZ = v.posZ;
                if (first || v.posX > b.boundsMaxX) b.boundsMaxX = v.posX;
                if (first || v.posY > b.boundsMaxY) b.boundsMaxY = v.posY;
                if (first || v.posZ > b.boundsMaxZ) b.boundsMaxZ = v.posZ;
                first = false;
            }
            b.sphereX = (b.boundsMinX + b.boundsMaxX) / 2;
            b.sphereY = (b.boundsMinY + b.boundsMaxY) / 2;
            b.sphereZ = (b.boundsMinZ + b.boundsMaxZ) / 2;
            foreach (Vertex v in verts)
            {
                float dx = v.posX - b.sphereX, dy = v.posY - b.sphereY, dz = v.posZ - b.sphereZ;
                b.sphereW = Math.Max(b.sphereW, (float)Math.Sqrt(dx * dx + dy * dy + dz * dz));
            }
            return b;
        }
    }
}

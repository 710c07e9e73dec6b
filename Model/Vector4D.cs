/*
 * A four-float vector that is an IFileAccess record. The stream constructor hands off to Read, so
 * building a new instance and refilling an existing one both consume the same 16 bytes, in x, y,
 * z, w order.
 */
using System.IO;

namespace Model
{
    public class Vector4D : IFileAccess
    {
        public float x, y, z, w;

        public Vector4D()
        {
        }

        public Vector4D(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public Vector4D(BinaryReader br)
        {
            Read(br);
        }

        /// <summary>
        /// Reads four floats: x, y, z, w.
        /// </summary>
        public void Read(BinaryReader br)
        {
            x = br.ReadSingle();
            y = br.ReadSingle();
            z = br.ReadSingle();
            w = br.ReadSingle();
        }
    }
}

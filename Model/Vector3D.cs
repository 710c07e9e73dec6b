/*
 * A three-float vector, set from given values or read from a stream; unlike Vector4D it does not
 * implement IFileAccess.
 */
using System.IO;

namespace Model
{
    public class Vector3D
    {
        public float x, y, z;

        public Vector3D(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Reads three floats: x, y, z.
        /// </summary>
        public Vector3D(BinaryReader br)
        {
            x = br.ReadSingle();
            y = br.ReadSingle();
            z = br.ReadSingle();
        }
    }
}

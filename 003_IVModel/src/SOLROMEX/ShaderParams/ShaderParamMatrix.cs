/*
 * Holds one matrix shader parameter as four rows and reports its name, type 4 and a size of 64
 * bytes; Read fills the rows from the stream and Write puts them back as floats.
 */
using System.IO;
using Model;

namespace SOLROMEX.ShaderParams
{
    /// <summary>
    /// A matrix parameter: four Vector4D rows, Matrix1 first, 4 x 16 = 64 bytes.
    /// </summary>
    public class ShaderParamMatrix : IShaderParam
    {
        private uint paramName;
        /// <summary>
        /// Fixed at 64: Write emits four rows of four 4-byte floats.
        /// </summary>
        private uint paramSize = 64;
        public Vector4D Matrix1 = new Vector4D();
        public Vector4D Matrix2 = new Vector4D();
        public Vector4D Matrix3 = new Vector4D();
        public Vector4D Matrix4 = new Vector4D();

        public ShaderParamMatrix(uint paramName)
        {
            // The name is kept as given; FragTypeChild builds one with 0.
            this.paramName = paramName;
        }

        public void Read(BinaryReader br)
        {
            Matrix1 = new Vector4D(br);
            Matrix2 = new Vector4D(br);
            Matrix3 = new Vector4D(br);
            Matrix4 = new Vector4D(br);
        }

        /// <summary>
        /// Type 4 is the type byte that Shader.Read turns into a matrix parameter.
        /// </summary>
        public int getType()
        {
            return 4;
        }

        public uint getName()
        {
            return paramName;
        }

        public uint getParamSize()
        {
            return paramSize;
        }

        public void Write(BinaryWriter bw)
        {
            // Rows go out from Matrix1 to Matrix4, the same row order Read takes them in, each as
            // x, y, z, then w.
            foreach (Vector4D row in new Vector4D[] { Matrix1, Matrix2, Matrix3, Matrix4 })
            {
                bw.Write(row.x);
                bw.Write(row.y);
                bw.Write(row.z);
                bw.Write(row.w);
            }
        }
    }
}

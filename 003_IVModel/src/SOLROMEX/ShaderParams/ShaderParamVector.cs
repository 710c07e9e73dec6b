/*
 * Holds one named four-float shader parameter with type code 1. Its value is filled from a reader
 * through Vector4D or set directly, and it is written back as four 32-bit floats in x, y, z, w
 * order.
 */
using IV_Model.ShaderParams;
using System.IO;

namespace SOLROMEX.ShaderParams {
    class ShaderParamVector : IShaderParam {
        private uint paramName;
        /// <summary>
        /// 16 bytes matches the four floats that Write emits.
        /// </summary>
        private uint paramSize = 16;
        public Model.Vector4D vector4D;


        public ShaderParamVector(uint paramName) {
            this.paramName = paramName;
        }


        public void Read(BinaryReader br) {
            vector4D = new Model.Vector4D(br);
        }

        public int getType() {
            return 1;
        }
        public uint getName() {
            return paramName;
        }

        public uint getParamSize() {
            return paramSize;
        }

        public void Write(BinaryWriter bw) {
            bw.Write(((float)vector4D.x));
            bw.Write(((float)vector4D.y));
            bw.Write(((float)vector4D.z));
            bw.Write(((float)vector4D.w));
        }
    }
}

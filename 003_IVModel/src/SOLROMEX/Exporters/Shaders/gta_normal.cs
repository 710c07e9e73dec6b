/*
 * Supplies the fixed parameter set and header values for exporting a material with the gta_normal
 * shader. The constructor builds eight parameters in order. Two of them are textures named from
 * the diffuse and normal map names of the ShaderID-th shader of the first model, and the rest are
 * constants. getParam hands the parameters back by their index in that order, and the getUnk*
 * methods give fixed header numbers for this shader.
 */
using IV_Model;
using Model;
using SOLROMEX.ShaderParams;
using System.Collections.Generic;
using System.Linq;

namespace SOLROMEX.Exporters.Shaders {
    class gta_normal : IShader {
        private List<IShaderParam> shaderParams = new List<IShaderParam>();
        /// <summary>
        /// mdl.models[0].shaders must have an entry at ShaderID, or reading the map names throws.
        /// </summary>
        public gta_normal(ModelFile mdl, int ShaderID) {
            IV_Model.ShaderParams.ShaderParamTexture tex0 = new IV_Model.ShaderParams.ShaderParamTexture(0x2B5170FD);
            tex0.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(tex0);

            ShaderParamVector bumpiness = new ShaderParamVector(0xFC2BC0AA);
            bumpiness.vector4D = new Vector4D(1280, 0, 0, 0);
            shaderParams.Add(bumpiness);

            ShaderParamMatrix view = new ShaderParamMatrix(0xF07391A4);
            view.Matrix1 = new Vector4D(-1, 0, 0, 0);
            view.Matrix2 = new Vector4D(1, 0, 0, 0);
            view.Matrix3 = new Vector4D(0, -1, 0, 0);
            view.Matrix4 = new Vector4D(0, 1, 0, 0);
            shaderParams.Add(view);

            ShaderParamVector specularFactor = new ShaderParamVector(0x166E0FD1);
            specularFactor.vector4D = new Vector4D(60.0f, 0, 0, 0);
            shaderParams.Add(specularFactor);

            ShaderParamVector specularFresnel = new ShaderParamVector(0x484A5EBD);
            specularFresnel.vector4D = new Vector4D(0.5f, 0, 0, 0);
            shaderParams.Add(specularFresnel);

            ShaderParamVector diffuseIntensityMult = new ShaderParamVector(0xF6712B81);
            diffuseIntensityMult.vector4D = new Vector4D(1f, 0, 0, 0);
            shaderParams.Add(diffuseIntensityMult);
            
            ShaderParamVector specularIntensityMult = new ShaderParamVector(0x84153DD7);
            // Same weights as in gta_emissivenight_alpha; they sum to 1.0 (0.2125 + 0.7154 +
            // 0.0721).
            specularIntensityMult.vector4D = new Vector4D(0.2125f, 0.7154f, 0.0721f, 0f);
            shaderParams.Add(specularIntensityMult);

            // The normal map texture is added last, so it sits at index 7 after the seven
            // parameters above.
            IV_Model.ShaderParams.ShaderParamTexture tex1 = new IV_Model.ShaderParams.ShaderParamTexture(0x46B7C64F);
            tex1.textureName = mdl.models[0].shaders[ShaderID].normMapName;
            shaderParams.Add(tex1);
        }

        /// <summary>
        /// These header values differ from the emissive shader's; for example, this one is 2 here
        /// and 0x502 there.
        /// </summary>
        public ushort getUnkShort1() {
            return 2;
        }

        public byte getUnkByte1() {
            return 1;
        }

        public byte getUnkByte2() {
            return 1;
        }

        public ushort getUnkShort2() {
            return 0;
        }

        public ushort getUnkShort3() {
            return 2;
        }

        public uint getUnkInt1() {
            return 0;
        }

        public uint getUnkInt2() {
            return 0;
        }

        public uint getUnkInt3() {
            return 0xE0;
        }

        public uint getUnkInt4() {
            return 0;
        }

        public uint getUnkInt5() {
            return 0;
        }

        public uint getUnkInt6() {
            return 0;
        }

        public uint getUnkInt7() {
            return 0;
        }

        public uint getUnkInt8() {
            return 0;
        }

        public uint getUnkInt9() {
            return 0;
        }

        public uint getUnkInt10() {
            return 0;
        }

        public uint getUnkInt11() {
            return 0x81;
        }

        public uint getUnkInt12() {
            return 0;
        }

        public string getShaderName() {
            return "gta_normal";
        }
        public string getShaderSPS() {
            return "gta_normal.sps";
        }



        /// <summary>
        /// Returns 8, one for each parameter the constructor added.
        /// </summary>
        public uint getParamCount() {
            return (uint)shaderParams.Count();
        }

        /// <summary>
        /// paramID follows the constructor's order, from 0 for the diffuse texture to 7 for the
        /// normal map; other values throw ArgumentOutOfRangeException.
        /// </summary>
        public ShaderParams.IShaderParam getParam(int paramID) {
            return shaderParams[paramID];
        }
    }
}

/*
 * Supplies a fixed parameter set and header values for exporting a material with the
 * gta_emissivenight shader and its alpha SPS file. The constructor builds nine parameters in a
 * fixed order. All of them are constants except one texture, whose name comes from the diffuse map
 * of the ShaderID-th shader of the first model. getParam returns the parameters by their index in
 * that order, and the getUnk* methods return fixed header numbers for this shader.
 */
using IV_Model;
using Model;
using SOLROMEX.ShaderParams;
using System.Collections.Generic;
using System.Linq;

namespace SOLROMEX.Exporters.Shaders {
    class gta_emissivenight_alpha : IShader {
        private List<IShaderParam> shaderParams = new List<IShaderParam>();
        /// <summary>
        /// mdl must have at least one model whose shaders list has an entry at ShaderID, or the
        /// diffuse map lookup throws.
        /// </summary>
        public gta_emissivenight_alpha(ModelFile mdl, int ShaderID) {
            ShaderParamVector alpha = new ShaderParamVector(0xD79BFC1E);
            alpha.vector4D = new Vector4D(1f, 0, 0, 0);
            shaderParams.Add(alpha);
            ShaderParamVector emissiveMult = new ShaderParamVector(0xBA54C190);
            emissiveMult.vector4D = new Vector4D(0f,1f, 0, 0);
            shaderParams.Add(emissiveMult);

            IV_Model.ShaderParams.ShaderParamTexture tex0 = new IV_Model.ShaderParams.ShaderParamTexture(0x2B5170FD);
            tex0.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(tex0);


            ShaderParamVector bumpiness = new ShaderParamVector(0xFC2BC0AA);
            bumpiness.vector4D = new Vector4D(1280,0, 0, 0);
            shaderParams.Add(bumpiness);

            ShaderParamMatrix view = new ShaderParamMatrix(0xF07391A4);
            view.Matrix1 = new Vector4D(-1, 0, 0, 0);
            view.Matrix2 = new Vector4D(1, 0, 0, 0);
            view.Matrix3 = new Vector4D(0, -1, 0, 0);
            view.Matrix4 = new Vector4D(0, 1, 0, 0);
            shaderParams.Add(view);

            ShaderParamVector emissiveFade = new ShaderParamVector(0x104E0B0E);
            emissiveFade.vector4D = new Vector4D(0.002f, 0, 0, 0);
            shaderParams.Add(emissiveFade);

            ShaderParamVector emissiveFadeEnd = new ShaderParamVector(0xA38C0E4A);
            emissiveFadeEnd.vector4D = new Vector4D(0.0004f, 0, 0, 0);
            shaderParams.Add(emissiveFadeEnd);

            ShaderParamVector nightTimeEmissiveMult = new ShaderParamVector(0x5EEBED48);
            nightTimeEmissiveMult.vector4D = new Vector4D(12, 0, 0, 0);
            shaderParams.Add(nightTimeEmissiveMult);

            ShaderParamVector specularIntensityMult = new ShaderParamVector(0x84153DD7);
            // The three weights sum to 1.0 (0.2125 + 0.7154 + 0.0721).
            specularIntensityMult.vector4D = new Vector4D(0.2125f, 0.7154f, 0.0721f, 0f);
            shaderParams.Add(specularIntensityMult);
        }

        public ushort getUnkShort1() {
            return 0x502;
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
            return 0x1B;
        }

        public uint getUnkInt1() {
            return 0;
        }

        public uint getUnkInt2() {
            return 0;
        }

        public uint getUnkInt3() {
            return 0x120;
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
            return 0x54;
        }

        public uint getUnkInt12() {
            return 0;
        }

        /// <summary>
        /// The shader name leaves out the _alpha suffix, which only the SPS file name carries.
        /// </summary>
        public string getShaderName() {
            return "gta_emissivenight";
        }
        public string getShaderSPS() {
            return "gta_emissivenight_alpha.sps";
        }



        /// <summary>
        /// This is the nine parameters added in the constructor. Count() is the LINQ extension,
        /// which for a List returns its Count.
        /// </summary>
        public uint getParamCount() {
            return (uint) shaderParams.Count();
        }

        /// <summary>
        /// paramID follows the constructor's order, from 0 for alpha to 8 for
        /// specularIntensityMult; any other value throws ArgumentOutOfRangeException.
        /// </summary>
        public ShaderParams.IShaderParam getParam(int paramID) {
            return shaderParams[paramID];
        }
    }
}

/*
 * Describes the gta_glass_spec shader to ExportShader with nine parameters. Two of them are
 * textures whose names come from the model's shader entry at ShaderID: the diffuse map and, last
 * in the list, the specular map. All other values, including the header constants and the name and
 * SPS strings, are fixed.
 */
using System;
using ResourceLib.Common;
using System.Collections.Generic;
using SOLROMEX.ShaderParams;
using System.Linq;

namespace SOLROMEX.Exporters.Shaders {
    class gta_glass_spec : IShader {
        List<IShaderParam> shaderParams = new List<IShaderParam>();

        /// <summary>
        /// Requires mdl.models[0] to exist and ShaderID to index its shaders, since both texture
        /// names are read from that entry.
        /// </summary>
        public gta_glass_spec(Model.ModelFile mdl, int ShaderID) {
            ShaderParamVector param1 = new ShaderParamVector(514782960);
            // float.Epsilon is the smallest positive float, so x is nonzero but as close to zero
            // as a float allows.
            param1.vector4D = new Model.Vector4D(float.Epsilon, 0, 0, 0);
            shaderParams.Add(param1);

            IV_Model.ShaderParams.ShaderParamTexture param3 = new IV_Model.ShaderParams.ShaderParamTexture(726757629);
            param3.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(param3);

            ShaderParamVector param4 = new ShaderParamVector(4230725802);
            // Unlike the other shaders' vector with this identifier, y is 1 here.
            param4.vector4D = new Model.Vector4D(1280f, 1, 0, 0);
            shaderParams.Add(param4);

            ShaderParamMatrix param5 = new ShaderParamMatrix(4034105764);
            param5.Matrix1 = new Model.Vector4D(-1, 0, 0, 0);
            param5.Matrix2 = new Model.Vector4D(1, 0, 0, 0);
            param5.Matrix3 = new Model.Vector4D(0, -1f, 0, 0);
            param5.Matrix4 = new Model.Vector4D(0, 1f, 0, 0);
            shaderParams.Add(param5);

            ShaderParamVector param6 = new ShaderParamVector(376311761);
            param6.vector4D = new Model.Vector4D(100, 1, 0, 0);
            shaderParams.Add(param6);

            ShaderParamVector param7 = new ShaderParamVector(1212833469);
            param7.vector4D = new Model.Vector4D(1, 0, 0, 0);
            shaderParams.Add(param7);

            ShaderParamVector param8 = new ShaderParamVector(4279333149);
            param8.vector4D = new Model.Vector4D(1, 0, 0, 0);
            shaderParams.Add(param8);

            ShaderParamVector param9 = new ShaderParamVector(2215984599);
            param9.vector4D = new Model.Vector4D(0.2125f, 0.7154f, 0.0721f, 0);
            shaderParams.Add(param9);

            // The specular texture is appended last, so its offset, type, name and data entries
            // come after all vector and matrix parameters.
            IV_Model.ShaderParams.ShaderParamTexture param11 = new IV_Model.ShaderParams.ShaderParamTexture(1619499462);
            param11.textureName = mdl.models[0].shaders[ShaderID].specMapName;
            shaderParams.Add(param11);
        }

        public ushort getUnkShort1() {
            return 258;
        }

        public byte getUnkByte1() {
            return 0x01;
        }

        /// <summary>
        /// Returns 0xCD here, where gta_default, gta_emissivenight and gta_normal_spec_reflect
        /// return 0x01.
        /// </summary>
        public byte getUnkByte2() {
            return 0xCD;
        }

        public ushort getUnkShort2() {
            return 0;
        }

        public ushort getUnkShort3() {
            return 0x000F;
        }

        public uint getUnkInt1() {
            return 0x00;
        }

        public uint getUnkInt2() {
            return 0x00;
        }

        public uint getUnkInt3() {
            return 0x110;
        }

        public uint getUnkInt4() {
            return 0x00;
        }

        public uint getUnkInt5() {
            return 0x00;
        }

        public uint getUnkInt6() {
            return 0x00;
        }

        public uint getUnkInt7() {
            return 0x00;
        }

        public uint getUnkInt8() {
            return 0x00;
        }

        public uint getUnkInt9() {
            return 0x00;
        }

        public uint getUnkInt10() {
            return 0x00;
        }

        public uint getUnkInt11() {
            return 0x77;
        }

        public uint getUnkInt12() {
            return 0x00;
        }

        public String getShaderName() {
            return "gta_glass_spec";
        }

        public String getShaderSPS() {
            return "gta_glass_spec.sps";
        }

        /// <summary>
        /// Returns 9, giving offset and name tables of 36 bytes each and a 9-byte type table before
        /// padding.
        /// </summary>
        public uint getParamCount() {
            return (uint)shaderParams.Count();
        }

        /// <summary>
        /// Plain list index; a valid paramID runs from 0 to 8.
        /// </summary>
        public IShaderParam getParam(int paramID) {
            return shaderParams[paramID];
        }
    }
}

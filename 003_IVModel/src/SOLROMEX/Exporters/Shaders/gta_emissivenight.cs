/*
 * Describes the gta_emissivenight shader to ExportShader with nine parameters, plus fixed header
 * values and the name and SPS strings. Only the diffuse texture name comes from the model's shader
 * entry at ShaderID. The first five parameters and the last use the same identifiers and values as
 * gta_default, with three single-component vectors between them.
 */
using System;
using ResourceLib.Common;
using System.Collections.Generic;
using SOLROMEX.ShaderParams;
using System.Linq;

namespace SOLROMEX.Exporters.Shaders {
    class gta_emissivenight : IShader {
        List<IShaderParam> shaderParams = new List<IShaderParam>();

        /// <summary>
        /// mdl.models must contain a model and ShaderID must index its shaders, otherwise the
        /// diffuse lookup fails during construction.
        /// </summary>
        public gta_emissivenight(Model.ModelFile mdl, int ShaderID) {
            ShaderParamVector param1 = new ShaderParamVector(3617324062);
            param1.vector4D = new Model.Vector4D(1, 0, 0, 0);
            shaderParams.Add(param1);

            ShaderParamVector param2 = new ShaderParamVector(3126116752);
            param2.vector4D = new Model.Vector4D(0f, 1, 0, 0);
            shaderParams.Add(param2);

            IV_Model.ShaderParams.ShaderParamTexture param3 = new IV_Model.ShaderParams.ShaderParamTexture(726757629);
            param3.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(param3);

            ShaderParamVector param4 = new ShaderParamVector(4230725802);
            param4.vector4D = new Model.Vector4D(1280f, 0, 0, 0);
            shaderParams.Add(param4);

            ShaderParamMatrix param5 = new ShaderParamMatrix(4034105764);
            param5.Matrix1 = new Model.Vector4D(-1, 0, 0, 0);
            param5.Matrix2 = new Model.Vector4D(1, 0, 0, 0);
            param5.Matrix3 = new Model.Vector4D(0, -1f, 0, 0);
            param5.Matrix4 = new Model.Vector4D(0, 1f, 0, 0);
            shaderParams.Add(param5);

            // Three scalar constants, each stored in x with y, z and w left at zero.
            ShaderParamVector param6 = new ShaderParamVector(273550094);
            param6.vector4D = new Model.Vector4D(0.002f, 0, 0, 0);
            shaderParams.Add(param6);

            ShaderParamVector param7 = new ShaderParamVector(2743864906);
            param7.vector4D = new Model.Vector4D(0.0004f, 0, 0, 0);
            shaderParams.Add(param7);

            ShaderParamVector param8 = new ShaderParamVector(1592520008);
            param8.vector4D = new Model.Vector4D(12, 0, 0, 0);
            shaderParams.Add(param8);

            ShaderParamVector param9 = new ShaderParamVector(2215984599);
            param9.vector4D = new Model.Vector4D(0.2125f, 0.7154f, 0.0721f, 0);
            // Insertion order is the order in which ExportShader writes these nine parameters'
            // offsets, types, names and data.
            shaderParams.Add(param9);
        }

        /// <summary>
        /// The header constants differ from gta_default in four getters: this one, getUnkShort3,
        /// getUnkInt3 and getUnkInt11.
        /// </summary>
        public ushort getUnkShort1() {
            return 1026;
        }

        public byte getUnkByte1() {
            return 0x01;
        }

        public byte getUnkByte2() {
            return 0x01;
        }

        public ushort getUnkShort2() {
            return 0;
        }

        public ushort getUnkShort3() {
            return 0x1B;
        }

        public uint getUnkInt1() {
            return 0x00;
        }

        public uint getUnkInt2() {
            return 0x00;
        }

        public uint getUnkInt3() {
            return 0x120;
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
            return 0x1E;
        }

        public uint getUnkInt12() {
            return 0;
        }

        public String getShaderName() {
            return "gta_emissivenight";
        }

        public String getShaderSPS() {
            return "gta_emissivenight.sps";
        }

        /// <summary>
        /// Returns 9, so the offset and name tables are 36 bytes each and the type table 9 bytes
        /// before padding.
        /// </summary>
        public uint getParamCount() {
            return (uint)shaderParams.Count();
        }

        /// <summary>
        /// Indexes the list directly, so an out-of-range paramID throws.
        /// </summary>
        public IShaderParam getParam(int paramID) {
            return shaderParams[paramID];
        }
    }
}

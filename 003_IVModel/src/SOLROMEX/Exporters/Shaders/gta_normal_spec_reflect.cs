/*
 * Describes the gta_normal_spec_reflect shader to ExportShader with fourteen parameters: nine
 * constant vectors, one matrix and four textures. The diffuse texture sits third in the list, and
 * the normal, specular and environment textures come last. All four texture names are read from
 * the model's shader entry at ShaderID. The header values, the name and the SPS string are fixed.
 */
using System;
using ResourceLib.Common;
using System.Collections.Generic;
using SOLROMEX.ShaderParams;
using System.Linq;

namespace SOLROMEX.Exporters.Shaders {
    class gta_normal_spec_reflect : IShader {
        List<IShaderParam> shaderParams = new List<IShaderParam>();

        /// <summary>
        /// mdl.models[0] must exist and ShaderID must index its shaders, since four texture names
        /// are read from that entry.
        /// </summary>
        public gta_normal_spec_reflect(Model.ModelFile mdl, int ShaderID) {
            ShaderParamVector param1 = new ShaderParamVector(3617324062);
            param1.vector4D = new Model.Vector4D(1, 0, 0, 0);
            shaderParams.Add(param1);

            ShaderParamVector param2 = new ShaderParamVector(3126116752);
            param2.vector4D = new Model.Vector4D(0, 1, 0, 0);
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

            // Same identifier as gta_glass_spec's sixth parameter, but with x = 30 and y = 0
            // instead of 100 and 1.
            ShaderParamVector param6 = new ShaderParamVector(376311761);
            param6.vector4D = new Model.Vector4D(30, 0, 0, 0);
            shaderParams.Add(param6);

            ShaderParamVector param7 = new ShaderParamVector(1212833469);
            param7.vector4D = new Model.Vector4D(1, 0, 0, 0);
            shaderParams.Add(param7);

            ShaderParamVector param8 = new ShaderParamVector(4279333149);
            param8.vector4D = new Model.Vector4D(1, 0, 0, 0);
            shaderParams.Add(param8);

            // The variable names do not follow list order. The list runs param1 to param8, then
            // paramC, paramD, param9, paramA, param11 and paramB, and ExportShader writes them in
            // that list order.
            ShaderParamVector paramC = new ShaderParamVector(4134611841);
            paramC.vector4D = new Model.Vector4D(1, 0, 0, 0);
            shaderParams.Add(paramC);

            ShaderParamVector paramD = new ShaderParamVector(1002989215);
            paramD.vector4D = new Model.Vector4D(0.45f, 0, 0, 0);
            shaderParams.Add(paramD);

            ShaderParamVector param9 = new ShaderParamVector(2215984599);
            param9.vector4D = new Model.Vector4D(0.2125f, 0.7154f, 0.0721f, 0);
            shaderParams.Add(param9);

            // The normal, specular and environment textures follow in that order as the last three
            // entries.
            IV_Model.ShaderParams.ShaderParamTexture paramA = new IV_Model.ShaderParams.ShaderParamTexture(1186448975);
            paramA.textureName = mdl.models[0].shaders[ShaderID].normMapName;
            shaderParams.Add(paramA);

            IV_Model.ShaderParams.ShaderParamTexture param11 = new IV_Model.ShaderParams.ShaderParamTexture(1619499462);
            param11.textureName = mdl.models[0].shaders[ShaderID].specMapName;
            shaderParams.Add(param11);

            IV_Model.ShaderParams.ShaderParamTexture paramB = new IV_Model.ShaderParams.ShaderParamTexture(3317411368);
            paramB.textureName = mdl.models[0].shaders[ShaderID].envMapName;
            shaderParams.Add(paramB);
        }

        public ushort getUnkShort1() {
            return 0x02;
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

        /// <summary>
        /// The header constants differ from gta_default only in getUnkShort3 (0x04), getUnkInt3
        /// (0x160) and getUnkInt11 (0x5B).
        /// </summary>
        public ushort getUnkShort3() {
            return 0x04;
        }

        public uint getUnkInt1() {
            return 0x00;
        }

        public uint getUnkInt2() {
            return 0x00;
        }

        public uint getUnkInt3() {
            return 0x160;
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
            return 0x5B;
        }

        public uint getUnkInt12() {
            return 0x00;
        }

        public String getShaderName() {
            return "gta_normal_spec_reflect";
        }

        public String getShaderSPS() {
            return "gta_normal_spec_reflect.sps";
        }

        /// <summary>
        /// Returns 14, giving 56-byte offset and name tables and a 14-byte type table before
        /// padding.
        /// </summary>
        public uint getParamCount() {
            return (uint)shaderParams.Count();
        }

        /// <summary>
        /// paramID must be between 0 and 13; the list indexer throws otherwise.
        /// </summary>
        public IShaderParam getParam(int paramID) {
            return shaderParams[paramID];
        }
    }
}

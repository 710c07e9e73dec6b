/*
 * Describes the gta_glass shader for export as eleven parameters in a fixed order plus constant
 * header values. Three parameters are textures whose names come from the first model's shader at
 * ShaderID: the diffuse, normal and environment maps. The rest are constants. getParamCount and
 * getParam expose the list by position, and the other getters always return the same values.
 */
using IV_Model.ShaderParams;
using Model;
using SOLROMEX.ShaderParams;
using System.Collections.Generic;
using System.Linq;

namespace SOLROMEX.Exporters.Shaders
{
    class gta_glass : IShader
    {
        /// <summary>
        /// Its order sets each param's index for getParam; the three texture entries sit at indices
        /// 1, 9 and 10.
        /// </summary>
        List<IShaderParam> shaderParams = new List<IShaderParam>();

        public gta_glass(ModelFile mdl, int ShaderID)
        {
            ShaderParamVector shp0 = new ShaderParamVector(0x1EAEF6F0);
            shp0.vector4D = new Vector4D(1.40129846E-45f, 0f, 0f, 0f);
            shaderParams.Add(shp0);

            ShaderParamTexture shp1 = new ShaderParamTexture(0x2B5170FD);
            // All three texture lookups index models[0].shaders with ShaderID, so it must be in
            // range for that model.
            shp1.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(shp1);

            ShaderParamVector shp2 = new ShaderParamVector(0xFC2BC0AA);
            // Unlike the same-named parameter in gta_emissive, y is 1 here.
            shp2.vector4D = new Vector4D(1280f, 1f, 0f, 0f);
            shaderParams.Add(shp2);

            ShaderParamMatrix shp3 = new ShaderParamMatrix(0xF07391A4);
            shp3.Matrix1 = new Vector4D(-1f, 0f, 0f, 0f);
            shp3.Matrix2 = new Vector4D(1f, 0f, 0f, 0f);
            shp3.Matrix3 = new Vector4D(0f, -1f, 0f, 0f);
            shp3.Matrix4 = new Vector4D(0f, 1f, 0f, 0f);
            shaderParams.Add(shp3);

            // 0x166E0FD1 also appears in gta_normal_spec, with 60 instead of 100 and y left at 0.
            ShaderParamVector shp4 = new ShaderParamVector(0x166E0FD1);
            shp4.vector4D = new Vector4D(100f, 1f, 0f, 0f);
            shaderParams.Add(shp4);

            ShaderParamVector shp5 = new ShaderParamVector(0x484A5EBD);
            shp5.vector4D = new Vector4D(1f, 0f, 0f, 0f);
            shaderParams.Add(shp5);

            ShaderParamVector shp6 = new ShaderParamVector(0xF6712B81);
            shp6.vector4D = new Vector4D(0.4f, 0f, 0f, 0f);
            shaderParams.Add(shp6);

            ShaderParamVector shp7 = new ShaderParamVector(0x3BC8669F);
            shp7.vector4D = new Vector4D(0.2f, 0f, 0f, 0f);
            shaderParams.Add(shp7);

            ShaderParamVector shp8 = new ShaderParamVector(0x84153DD7);
            shp8.vector4D = new Vector4D(0.2125f, 0.7154f, 0.0721f, 0f);
            shaderParams.Add(shp8);

            ShaderParamTexture shp9 = new ShaderParamTexture(0x46B7C64F);
            // The normal map name uses 0x46B7C64F, the same value gta_normal_spec uses for its
            // normMapName.
            shp9.textureName = mdl.models[0].shaders[ShaderID].normMapName;
            shaderParams.Add(shp9);

            ShaderParamTexture shp10 = new ShaderParamTexture(0xC5BBAE28);
            shp10.textureName = mdl.models[0].shaders[ShaderID].envMapName;
            shaderParams.Add(shp10);
        }

        public ushort getUnkShort1()
        {
            return 0x102;
        }

        public byte getUnkByte1()
        {
            return 0x01;
        }

        public byte getUnkByte2()
        {
            // 0xCD here, where the other shader classes of this document return 0x01.
            return 0xCD;
        }

        public ushort getUnkShort2()
        {
            return 0x0;
        }

        public ushort getUnkShort3()
        {
            // 0xE here; the emissive classes return 0x19 and gta_normal_spec returns 0x03.
            return 0xE;
        }

        public uint getUnkInt1()
        {
            return 0;
        }

        public uint getUnkInt2()
        {
            return 0;
        }

        public uint getUnkInt3()
        {
            return 0x120;
        }

        public uint getUnkInt4()
        {
            return 0;
        }

        public uint getUnkInt5()
        {
            return 0;
        }

        public uint getUnkInt6()
        {
            return 0;
        }

        public uint getUnkInt7()
        {
            return 0;
        }

        public uint getUnkInt8()
        {
            return 0x0;
        }

        public uint getUnkInt9()
        {
            return 0x0;
        }

        public uint getUnkInt10()
        {
            return 0x0;
        }

        public uint getUnkInt11()
        {
            // This differs per class: 0x1A here, and 0x4C, 0x23 and 0x3A in the other three.
            return 0x1A;
        }
        public uint getUnkInt12()
        {
            return 0x0;
        }

        public string getShaderName()
        {
            return "gta_glass";
        }

        public string getShaderSPS()
        {
            return "gta_glass.sps";
        }

        public uint getParamCount()
        {
            return (uint)shaderParams.Count();
        }

        /// <summary>
        /// paramID must be between 0 and 10; any other value throws from the List indexer.
        /// </summary>
        public IShaderParam getParam(int paramID)
        {
            return this.shaderParams[paramID];
        }
    }
}

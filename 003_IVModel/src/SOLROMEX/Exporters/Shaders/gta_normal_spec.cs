/*
 * Describes the gta_normal_spec shader for export as ten parameters in a fixed order plus constant
 * header values. The diffuse, normal and specular texture names come from the first model's shader
 * at ShaderID, and every other parameter is a constant. getParamCount and getParam expose the list
 * by position, and the remaining getters always return the same values.
 */
using IV_Model.ShaderParams;
using Model;
using SOLROMEX.ShaderParams;
using System.Collections.Generic;
using System.Linq;

namespace SOLROMEX.Exporters.Shaders
{
    class gta_normal_spec : IShader
    {
        /// <summary>
        /// The texture entries sit at indices 0, 8 and 9, and getParam returns them by those
        /// indices.
        /// </summary>
        List<IShaderParam> shaderParams = new List<IShaderParam>();

        public gta_normal_spec(ModelFile mdl, int ShaderID)
        {
            // Unlike the other shader classes here, the diffuse texture is the first entry rather
            // than following leading vectors.
            ShaderParamTexture shp0 = new ShaderParamTexture(0x2B5170FD);
            // ShaderID indexes models[0].shaders for all three texture names, so it must be in
            // range there.
            shp0.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(shp0);

            ShaderParamVector shp1 = new ShaderParamVector(0xFC2BC0AA);
            shp1.vector4D = new Vector4D(1280f, 0f, 0f, 0f);
            shaderParams.Add(shp1);

            ShaderParamMatrix shp2 = new ShaderParamMatrix(0xF07391A4);
            shp2.Matrix1 = new Vector4D(-1f, 0f, 0f, 0f);
            shp2.Matrix2 = new Vector4D(1f, 0f, 0f, 0f);
            shp2.Matrix3 = new Vector4D(0f, -1f, 0f, 0f);
            shp2.Matrix4 = new Vector4D(0f, 1f, 0f, 0f);
            shaderParams.Add(shp2);

            ShaderParamVector shp3 = new ShaderParamVector(0x166E0FD1);
            // This is the same parameter as in gta_glass, with x 60 and y 0 instead of 100 and 1.
            shp3.vector4D = new Vector4D(60f, 0, 0, 0);
            shaderParams.Add(shp3);

            ShaderParamVector shp4 = new ShaderParamVector(0x484A5EBD);
            shp4.vector4D = new Vector4D(0.6f, 0f, 0f, 0f);
            shaderParams.Add(shp4);

            // 0xFF11711D appears in no other shader class of this document.
            ShaderParamVector shp5 = new ShaderParamVector(0xFF11711D);
            shp5.vector4D = new Vector4D(1f, 0f, 0f, 0f);
            shaderParams.Add(shp5);

            ShaderParamVector shp6 = new ShaderParamVector(0xF6712B81);
            shp6.vector4D = new Vector4D(1.3f, 0f, 0f, 0f);
            shaderParams.Add(shp6);

            ShaderParamVector shp7 = new ShaderParamVector(0x84153DD7);
            shp7.vector4D = new Vector4D(0.2125f, 0.7154f, 0.0721f, 0f);
            shaderParams.Add(shp7);

            ShaderParamTexture shp8 = new ShaderParamTexture(0x46B7C64F);
            shp8.textureName = mdl.models[0].shaders[ShaderID].normMapName;
            shaderParams.Add(shp8);

            ShaderParamTexture shp9 = new ShaderParamTexture(0x608799C6);
            // Among the shader classes here, only this one reads specMapName.
            shp9.textureName = mdl.models[0].shaders[ShaderID].specMapName;
            shaderParams.Add(shp9);
        }

        public ushort getUnkShort1()
        {
            // 0x02 here, below the 0x102 to 0x502 returned by the other classes.
            return 0x02;
        }

        public byte getUnkByte1()
        {
            return 0x01;
        }

        public byte getUnkByte2()
        {
            return 0x01;
        }

        public ushort getUnkShort2()
        {
            return 0x0;
        }

        public ushort getUnkShort3()
        {
            return 0x03;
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
            // 0x110 here; the other three shader classes return 0x120.
            return 0x110;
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
            // 0x3A here; each shader class returns its own value.
            return 0x3A;
        }
        public uint getUnkInt12()
        {
            return 0x0;
        }

        public string getShaderName()
        {
            return "gta_normal_spec";
        }

        public string getShaderSPS()
        {
            return "gta_normal_spec.sps";
        }

        public uint getParamCount()
        {
            return (uint)shaderParams.Count();
        }

        /// <summary>
        /// paramID must be between 0 and 9; any other value throws from the List indexer.
        /// </summary>
        public IShaderParam getParam(int paramID)
        {
            return this.shaderParams[paramID];
        }
    }
}

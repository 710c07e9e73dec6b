/*
 * Describes the gta_emissive_alpha variant for export as nine parameters in a fixed order plus
 * constant header values. The diffuse texture name comes from the first model's shader at
 * ShaderID, and all other parameters are constants. getParamCount and getParam expose the list by
 * position. Compared with gta_emissive, only the value at index 7, getUnkShort1, getUnkInt11 and
 * the SPS file name differ.
 */
using IV_Model.ShaderParams;
using Model;
using SOLROMEX.ShaderParams;
using System.Collections.Generic;
using System.Linq;

namespace SOLROMEX.Exporters.Shaders
{
    class gta_emissive_alpha : IShader
    {
        /// <summary>
        /// Its order fixes each param's index for getParam, and its size is what getParamCount
        /// reports.
        /// </summary>
        List<IShaderParam> shaderParams = new List<IShaderParam>();

        public gta_emissive_alpha(ModelFile mdl, int ShaderID)
        {
            ShaderParamVector shp0 = new ShaderParamVector(0xD79BFC1E);
            shp0.vector4D = new Vector4D(1f, 0f, 0f, 0f);
            shaderParams.Add(shp0);

            ShaderParamVector shp1 = new ShaderParamVector(0xBA54C190);
            shp1.vector4D = new Vector4D(0f, 1f, 0f, 0f);
            shaderParams.Add(shp1);

            ShaderParamTexture shp2 = new ShaderParamTexture(0x2B5170FD);
            // Only models[0] is read; a ShaderID outside that model's shader list throws here,
            // while the shader object is being built.
            shp2.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(shp2);

            ShaderParamVector shp3 = new ShaderParamVector(0xFC2BC0AA);
            shp3.vector4D = new Vector4D(1280f, 0f, 0f, 0f);
            shaderParams.Add(shp3);

            // These are the same four rows as in the other shader classes of this document.
            ShaderParamMatrix shp4 = new ShaderParamMatrix(0xF07391A4);
            shp4.Matrix1 = new Vector4D(-1f, 0f, 0f, 0f);
            shp4.Matrix2 = new Vector4D(1f, 0f, 0f, 0f);
            shp4.Matrix3 = new Vector4D(0f, -1f, 0f, 0f);
            shp4.Matrix4 = new Vector4D(0f, 1f, 0f, 0f);
            shaderParams.Add(shp4);

            ShaderParamVector shp5 = new ShaderParamVector(0x104E0B0E);
            shp5.vector4D = new Vector4D(0.002f, 0f, 0f, 0f);
            shaderParams.Add(shp5);

            ShaderParamVector shp6 = new ShaderParamVector(0xA38C0E4A);
            shp6.vector4D = new Vector4D(0.0004f, 0f, 0f, 0f);
            shaderParams.Add(shp6);

            ShaderParamVector shp7 = new ShaderParamVector(0x5EEBED48);
            // This is the only parameter value that differs from gta_emissive, which uses 10.
            shp7.vector4D = new Vector4D(12f, 0f, 0f, 0f);
            shaderParams.Add(shp7);

            ShaderParamVector shp8 = new ShaderParamVector(0x84153DD7);
            shp8.vector4D = new Vector4D(0.2125f, 0.7154f, 0.0721f, 0f);
            shaderParams.Add(shp8);
        }

        public ushort getUnkShort1()
        {
            // 0x502 here, compared with 0x402 in gta_emissive.
            return 0x502;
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
            return 0x19;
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
            // 0x23 here, compared with 0x4C in gta_emissive.
            return 0x23;
        }
        public uint getUnkInt12()
        {
            return 0x0;
        }

        /// <summary>
        /// Shared with gta_emissive; getShaderSPS is the value that tells the two apart.
        /// </summary>
        public string getShaderName()
        {
            return "gta_emissive";
        }

        public string getShaderSPS()
        {
            return "gta_emissive_alpha.sps";
        }

        /// <summary>
        /// Count() is the LINQ extension; on this List it gives the list's Count, which is 9.
        /// </summary>
        public uint getParamCount()
        {
            return (uint)shaderParams.Count();
        }

        /// <summary>
        /// paramID must lie between 0 and 8; any other value throws from the List indexer.
        /// </summary>
        public IShaderParam getParam(int paramID)
        {
            return this.shaderParams[paramID];
        }
    }
}

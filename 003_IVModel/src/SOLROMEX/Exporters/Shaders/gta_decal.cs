/*
 * Describes one shader for export: the constructor builds a fixed, ordered list of six parameters,
 * of which only the texture name comes from the model. The other getters return constant values
 * and names. An exporter can use getParamCount and getParam to walk the parameters in the order
 * they were added here.
 */
using System;
using System.Collections.Generic;
using IV_Model.ShaderParams;
using Model;
using SOLROMEX.ShaderParams;
using Int = System.Int32;
using UInt = System.UInt32;
using Str = System.String;

namespace SOLROMEX.Exporters.Shaders
{
    class gta_decal : IShader
    {
        /// <summary>
        /// The order of this list is the order in which getParam hands out the parameters.
        /// </summary>
        private List<SOLROMEX.ShaderParams.IShaderParam> shaderParams = new List<SOLROMEX.ShaderParams.IShaderParam>();

        /// <summary>
        /// ShaderID must be a valid index into the shaders of model 0, since the texture name is
        /// read from there.
        /// </summary>
        public gta_decal(ModelFile mdl, int ShaderID)
        {
            var param1 = new SOLROMEX.ShaderParams.ShaderParamVector(0xD79BFC1E);
            param1.vector4D = new Vector4D(1f, 0f, 0f, 0f);
            shaderParams.Add(param1);


            var param3 = new SOLROMEX.ShaderParams.ShaderParamVector(0xBA54C190);
            param3.vector4D = new Vector4D(0f, 1f, 0f, 0f);
            shaderParams.Add(param3);


            var param6 = new IV_Model.ShaderParams.ShaderParamTexture(0x2B5170FD);
            // Only this parameter depends on the model: it takes the diffuse map name of the
            // chosen shader.
            param6.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(param6);


            var param9 = new SOLROMEX.ShaderParams.ShaderParamVector(0xFC2BC0AA);
            param9.vector4D = new Vector4D(1280f, 0f, 0f, 0f);
            shaderParams.Add(param9);


            var param12 = new SOLROMEX.ShaderParams.ShaderParamMatrix(0xF07391A4);
            param12.Matrix1 = new Vector4D(-1f, 0f, 0f, 0f);
            param12.Matrix2 = new Vector4D(1f, 0f, 0f, 0f);
            param12.Matrix3 = new Vector4D(0f, -1f, 0f, 0f);
            param12.Matrix4 = new Vector4D(0f, 1f, 0f, 0f);
            shaderParams.Add(param12);


            var param15 = new SOLROMEX.ShaderParams.ShaderParamVector(0x84153DD7);
            param15.vector4D = new Vector4D(0.2125f, 0.7154f, 0.0721f, 0f);
            shaderParams.Add(param15);
        }

        /// <summary>
        /// These getters ignore the model and return the same numbers for every instance.
        /// </summary>
        public UInt16 getUnkShort1()
        {
            return 514;
        }

        public Byte getUnkByte1()
        {
            return 1;
        }

        public Byte getUnkByte2()
        {
            return 1;
        }

        public UInt16 getUnkShort2()
        {
            return 0;
        }

        public UInt16 getUnkShort3()
        {
            return 1;
        }

        public UInt getUnkInt1()
        {
            return 0;
        }

        public UInt getUnkInt2()
        {
            return 0;
        }

        public UInt getUnkInt3()
        {
            return 208;
        }

        public UInt getUnkInt4()
        {
            return 0;
        }

        public UInt getUnkInt5()
        {
            return 0;
        }

        public UInt getUnkInt6()
        {
            return 0;
        }

        public UInt getUnkInt7()
        {
            return 0;
        }

        public UInt getUnkInt8()
        {
            return 0;
        }

        public UInt getUnkInt9()
        {
            return 0;
        }

        public UInt getUnkInt10()
        {
            return 0;
        }

        public UInt getUnkInt11()
        {
            return 78;
        }

        public UInt getUnkInt12()
        {
            return 0;
        }

        /// <summary>
        /// The name returned here differs from the .sps file returned by getShaderSPS; both are
        /// fixed strings.
        /// </summary>
        public Str getShaderName()
        {
            return "gta_default";
        }

        public Str getShaderSPS()
        {
            return "gta_decal.sps";
        }

        public UInt getParamCount()
        {
            // Always 6 after construction, since the constructor adds six parameters and nothing
            // else changes the list.
            return (UInt)shaderParams.Count;
        }

        public SOLROMEX.ShaderParams.IShaderParam getParam(Int paramID)
        {
            // paramID runs from 0 to getParamCount() minus 1; any other value makes the list
            // indexer throw ArgumentOutOfRangeException.
            return shaderParams[paramID];
        }
    }
}

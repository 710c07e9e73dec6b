/*
 * Builds the parameter list for a gta_reflect shader from one shader entry of the first model in a
 * ModelFile, and pairs it with constant header values through IShader. The constructor fills the
 * list once, in a fixed order: diffuse texture, a vector, a matrix, two more vectors, then the
 * environment texture. getParamCount and getParam then read that list, so callers see the
 * parameters in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLROMEX.ShaderParams;
using IV_Model.ShaderParams;
using Model;

namespace SOLROMEX.Exporters.Shaders
{
    class gta_reflect : IShader
    {
        /// <summary>
        /// Filled only in the constructor, so its order is the order getParam indexes.
        /// </summary>
        private List<IShaderParam> shaderParams = new List<IShaderParam>();

        /// <summary>
        /// ShaderID indexes the shaders of models[0] only, so an empty models list or an
        /// out-of-range ID throws before any parameter is added.
        /// </summary>
        public gta_reflect(ModelFile mdl, int ShaderID)
        {
            ShaderParamTexture texDiffuseMap = new ShaderParamTexture(726757629);
            texDiffuseMap.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(texDiffuseMap);

            ShaderParamVector paramIntensity = new ShaderParamVector(4230725802);
            paramIntensity.vector4D = new Vector4D(1280, 0, 0, 0);
            shaderParams.Add(paramIntensity);

            ShaderParamMatrix paramMirrorNormalMat = new ShaderParamMatrix(4034105764);
            paramMirrorNormalMat.Matrix1 = new Vector4D(-1,0,0,0);
            paramMirrorNormalMat.Matrix2 = new Vector4D(1,0,0,0);
            paramMirrorNormalMat.Matrix3 = new Vector4D(0,-1,0,0);
            paramMirrorNormalMat.Matrix4 = new Vector4D(0,1,0,0);
            shaderParams.Add(paramMirrorNormalMat);

            ShaderParamVector paramReflectionBlend = new ShaderParamVector(1002989215);
            paramReflectionBlend.vector4D = new Vector4D(0.45f, 0, 0, 0);
            shaderParams.Add(paramReflectionBlend);

            ShaderParamVector vecIntensity = new ShaderParamVector(2215984599);
            // The three weights sum to 1.0 (0.2125 + 0.7154 + 0.0721).
            vecIntensity.vector4D = new Vector4D(0.2125f,0.7154f,0.0721f,0);
            shaderParams.Add(vecIntensity);

            ShaderParamTexture texEnvMap = new ShaderParamTexture(3317411368);
            // Read from the same shader entry as the diffuse map name.
            texEnvMap.textureName = mdl.models[0].shaders[ShaderID].envMapName;
            shaderParams.Add(texEnvMap);
        }

        public UInt16 getUnkShort1() { return 2; }
        public byte getUnkByte1() { return 1; }
        public byte getUnkByte2() { return 1; }
        public UInt16 getUnkShort2() { return 0; }
        public UInt16 getUnkShort3() { return 12; }
        public UInt32 getUnkInt1() { return 0; }
        public UInt32 getUnkInt2() { return 0; }
        public UInt32 getUnkInt3() { return 192; }
        public UInt32 getUnkInt4() { return 0; }
        public UInt32 getUnkInt5() { return 0; }
        public UInt32 getUnkInt6() { return 0; }
        public UInt32 getUnkInt7() { return 0; }
        public UInt32 getUnkInt8() { return 0; }
        public UInt32 getUnkInt9() { return 0; }
        public UInt32 getUnkInt10() { return 0; }
        public UInt32 getUnkInt11() { return 5; }
        public UInt32 getUnkInt12() { return 0; }
        public String getShaderName() { return "gta_reflect"; }
        public String getShaderSPS() { return "gta_reflect.sps"; }
        /// <summary>
        /// Always six after construction, since nothing else adds to or removes from the list.
        /// </summary>
        public UInt32 getParamCount() { return (UInt32)shaderParams.Count(); }
        /// <summary>
        /// Has no bounds check, so a paramID outside 0 to 5 throws from the List indexer.
        /// </summary>
        public IShaderParam getParam(Int32 paramID) { return shaderParams[paramID]; }
    }
}

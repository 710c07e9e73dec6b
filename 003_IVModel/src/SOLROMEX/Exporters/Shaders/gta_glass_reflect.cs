/*
 * Provides one shader's fixed parameter set and header values, taking its texture names from the
 * model. The constructor builds an ordered list of nine parameters, each made with a numeric
 * identifier. getParamCount and getParam expose that list by position, so callers read parameters
 * in the order they were added. Every other getter returns a constant, and the name getters return
 * the shader name and its .sps file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IV_Model.ShaderParams;
using SOLROMEX.ShaderParams;
using Model;

namespace SOLROMEX.Exporters.Shaders
{
    class gta_glass_reflect : IShader{

        /// <summary>
        /// Filled only in the constructor, and its order is the index getParam uses.
        /// </summary>
        System.Collections.Generic.List<IShaderParam> shaderParams = new System.Collections.Generic.List<IShaderParam>();

        /// <summary>
        /// Texture names always come from mdl.models[0].shaders[ShaderID], whatever other models
        /// exist. ShaderID must therefore index the first model's shader list, or the constructor
        /// throws.
        /// </summary>
        public gta_glass_reflect(ModelFile mdl, int ShaderID){
            //unknown param
            ShaderParamVector param1 = new ShaderParamVector(514782960);
            // float.Epsilon is the smallest positive float, so x is just above zero rather than
            // zero.
            param1.vector4D = new Vector4D(float.Epsilon, 0.0f, 0.0f, 0.0f);
            shaderParams.Add(param1);

            //Diffuse
            IV_Model.ShaderParams.ShaderParamTexture paramDiffuse = new IV_Model.ShaderParams.ShaderParamTexture(726757629);
            paramDiffuse.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(paramDiffuse);

            //Reflection color
            ShaderParamVector paramReflectionColor = new ShaderParamVector(4230725802);
            // Unlike gta_spec_reflect, y here is 1.0.
            paramReflectionColor.vector4D = new Vector4D(1280.0f, 1.0f, 0.0f, 0.0f);
            shaderParams.Add(paramReflectionColor);

            //ReflectionCamera
            ShaderParamMatrix paramReflectionCamera = new ShaderParamMatrix(4034105764);
            // The four rows are fixed values, not derived from the model.
            paramReflectionCamera.Matrix1 = new Vector4D(-1.0f, 0.0f, 0.0f, 0.0f);
            paramReflectionCamera.Matrix2 = new Vector4D(1.0f, 0.0f, 0.0f, 0.0f);
            paramReflectionCamera.Matrix3 = new Vector4D(0.0f, -1.0f, 0.0f, 0.0f);
            paramReflectionCamera.Matrix4 = new Vector4D(0.0f, 1.0f, 0.0f, 0.0f);
            shaderParams.Add(paramReflectionCamera);

            //Bumpiness
            ShaderParamVector paramBumpiness = new ShaderParamVector(376311761);
            paramBumpiness.vector4D = new Vector4D(100.0f, 1.0f, 0.0f, 0.0f);
            shaderParams.Add(paramBumpiness);

            //Fresnel multiplier
            ShaderParamVector paramFresnelMultiplier = new ShaderParamVector(1212833469);
            paramFresnelMultiplier.vector4D = new Vector4D(1.0f, 0.0f, 0.0f, 0.0f);
            shaderParams.Add(paramFresnelMultiplier);

            //Fresnel power
            ShaderParamVector paramFresnelPower = new ShaderParamVector(1002989215);
            paramFresnelPower.vector4D = new Vector4D(0.45f, 0.0f, 0.0f, 0.0f);
            shaderParams.Add(paramFresnelPower);

            //Luminance
            ShaderParamVector paramLuminance = new ShaderParamVector(2215984599);
            // The weights add up to 1.0 (0.2125 + 0.7154 + 0.0721).
            paramLuminance.vector4D = new Vector4D(0.2125f, 0.7154f, 0.0721f, 0.0f);
            shaderParams.Add(paramLuminance);

            //environment map
            IV_Model.ShaderParams.ShaderParamTexture paramEnvironment = new IV_Model.ShaderParams.ShaderParamTexture(3317411368);
            paramEnvironment.textureName = mdl.models[0].shaders[ShaderID].envMapName;
            shaderParams.Add(paramEnvironment);
        }

        /// <summary>
        /// These constants are the same for every instance. getUnkShort1, getUnkByte2, getUnkShort3
        /// and getUnkInt11 differ from gta_spec_reflect, and the other getters match.
        /// </summary>
        public ushort getUnkShort1(){
            return 0x0102;
        }

        public byte getUnkByte1(){
            return 0x01;
        }

        public byte getUnkByte2(){
            return 0xCD;
        }

        public ushort getUnkShort2(){
            return 0x0000;
        }

        public ushort getUnkShort3(){
            return 0x0011;
        }

        public uint getUnkInt1(){
            return 0x00000000;
        }

        public uint getUnkInt2(){
            return 0x00000000;
        }

        public uint getUnkInt3(){
            return 0x00000110;
        }

        public uint getUnkInt4(){
            return 0x00000000;
        }

        public uint getUnkInt5(){
            return 0x00000000;
        }

        public uint getUnkInt6(){
            return 0x00000000;
        }

        public uint getUnkInt7(){
            return 0x00000000;
        }

        public uint getUnkInt8(){
            return 0x00000000;
        }

        public uint getUnkInt9(){
            return 0x00000000;
        }

        public uint getUnkInt10(){
            return 0x00000000;
        }

        public uint getUnkInt11(){
            return 0x00000028;
        }

        public uint getUnkInt12(){
            return 0x00000000;
        }

        public string getShaderName(){
            return "gta_glass_reflect";
        }

        public string getShaderSPS(){
            return "gta_glass_reflect.sps";
        }

        /// <summary>
        /// Always 9, because the list is filled only in the constructor.
        /// </summary>
        public uint getParamCount(){
            return (uint) shaderParams.Count();
        }

        /// <summary>
        /// Indices follow the order of addition: 0 is the unnamed vector, 1 the diffuse texture,
        /// and 8 the environment map. An index outside 0 to 8 makes the List indexer throw.
        /// </summary>
        public IShaderParam getParam(int paramID){
            return shaderParams[paramID];
        }
    }
}

/*
 * Provides one shader's fixed parameter set and header values, taking its diffuse, specular and
 * environment texture names from the model. The constructor builds an ordered list of ten
 * parameters, each made with a numeric identifier, and getParamCount and getParam expose that list
 * by position. Compared with gta_glass_reflect there is no leading unnamed vector, and it adds an
 * intensity-mask vector and a specular texture. Every other getter returns a constant.
 */
using System.Linq;
using IV_Model.ShaderParams;
using SOLROMEX.ShaderParams;
using Model;

namespace SOLROMEX.Exporters.Shaders
{
    class gta_spec_reflect : IShader{

        /// <summary>
        /// Filled only in the constructor, and its order is the index getParam uses.
        /// </summary>
        System.Collections.Generic.List<IShaderParam> shaderParams = new System.Collections.Generic.List<IShaderParam>();

        /// <summary>
        /// All three texture names are read from mdl.models[0].shaders[ShaderID], so ShaderID must
        /// index the first model's shader list, or the constructor throws.
        /// </summary>
        public gta_spec_reflect(ModelFile mdl, int ShaderID){
            //Diffuse
            IV_Model.ShaderParams.ShaderParamTexture paramDiffuse = new IV_Model.ShaderParams.ShaderParamTexture(726757629);
            paramDiffuse.textureName = mdl.models[0].shaders[ShaderID].diffMapName;
            shaderParams.Add(paramDiffuse);

            //Reflection color
            ShaderParamVector paramReflectionColor = new ShaderParamVector(4230725802);
            // Unlike gta_glass_reflect, y is 0 here.
            paramReflectionColor.vector4D = new Vector4D(1280.0f, 0.0f, 0.0f, 0.0f);
            shaderParams.Add(paramReflectionColor);

            //ReflectionCamera
            ShaderParamMatrix paramReflectionCamera = new ShaderParamMatrix(4034105764);
            // Fixed rows, the same as in gta_glass_reflect.
            paramReflectionCamera.Matrix1 = new Vector4D(-1.0f,0.0f, 0.0f, 0.0f);
            paramReflectionCamera.Matrix2 = new Vector4D(1.0f, 0.0f, 0.0f, 0.0f);
            paramReflectionCamera.Matrix3 = new Vector4D(0.0f, -1.0f, 0.0f, 0.0f);
            paramReflectionCamera.Matrix4 = new Vector4D(0.0f, 1.0f, 0.0f, 0.0f);
            shaderParams.Add(paramReflectionCamera);

            //Bumpiness x y z
            ShaderParamVector paramBumpiness = new ShaderParamVector(376311761);
            // Bumpiness is 1.0, where gta_glass_reflect uses 100.0 with y set to 1.0.
            paramBumpiness.vector4D = new Vector4D(1.0f, 0.0f, 0.0f, 0.0f);
            shaderParams.Add(paramBumpiness);

            //Fresnel multiplier
            ShaderParamVector paramFresnelMultiplier = new ShaderParamVector(1212833469);
            paramFresnelMultiplier.vector4D = new Vector4D(0.4f, 0.0f, 0.0f, 0.0f);
            shaderParams.Add(paramFresnelMultiplier);


            // Parameter labelled by its variable name; it sits between the Fresnel multiplier and
            // the Fresnel power in the list.
            ShaderParamVector paramReflectionIntensityMask = new ShaderParamVector(4279333149);
            paramReflectionIntensityMask.vector4D = new Vector4D(1.0f, 0.0f, 0.0f, 0.0f);
            shaderParams.Add(paramReflectionIntensityMask);

            //Fresnel power
            ShaderParamVector paramFresnelPower = new ShaderParamVector(1002989215);
            // Fresnel power is 0.1 here, against 0.45 in gta_glass_reflect.
            paramFresnelPower.vector4D = new Vector4D(0.1f, 0.0f, 0.0f, 0.0f);
            shaderParams.Add(paramFresnelPower);

            //Luminance
            ShaderParamVector paramLuminance = new ShaderParamVector(2215984599);
            // The weights add up to 1.0 (0.2125 + 0.7154 + 0.0721).
            paramLuminance.vector4D = new Vector4D(0.2125f, 0.7154f, 0.0721f, 0.0f);
            shaderParams.Add(paramLuminance);

            //specularTexture
            IV_Model.ShaderParams.ShaderParamTexture paramSpecularTexture = new IV_Model.ShaderParams.ShaderParamTexture(1619499462);
            // Only this shader takes specMapName; the specular texture is list index 8, just
            // before the environment map.
            paramSpecularTexture.textureName = mdl.models[0].shaders[ShaderID].specMapName;
            shaderParams.Add(paramSpecularTexture);
            
            //environment map
            IV_Model.ShaderParams.ShaderParamTexture paramEnvironment = new IV_Model.ShaderParams.ShaderParamTexture(3317411368);
            paramEnvironment.textureName = mdl.models[0].shaders[ShaderID].envMapName;
            shaderParams.Add(paramEnvironment);
        }

        /// <summary>
        /// These constants are the same for every instance. getUnkShort1, getUnkByte2, getUnkShort3
        /// and getUnkInt11 are the values that differ from gta_glass_reflect.
        /// </summary>
        public ushort getUnkShort1(){
            return 0x0002;
        }

        public byte getUnkByte1(){
            return 0x01;
        }

        public byte getUnkByte2(){
            return 0x01;
        }

        public ushort getUnkShort2(){
            return 0x0000;
        }

        public ushort getUnkShort3(){
            return 0x000B;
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
            return 0x00000051;
        }

        public uint getUnkInt12(){
            return 0x00000000;
        }

        public string getShaderName(){
            return "gta_spec_reflect";
        }

        public string getShaderSPS(){
            return "gta_spec_reflect.sps";
        }

        /// <summary>
        /// Always 10, because the list is filled only in the constructor.
        /// </summary>
        public uint getParamCount(){
            return (uint) shaderParams.Count();
        }

        /// <summary>
        /// Indices follow the order of addition: 0 is the diffuse texture, 5 the intensity mask,
        /// and 9 the environment map. An index outside 0 to 9 makes the List indexer throw.
        /// </summary>
        public IShaderParam getParam(int paramID){
            return shaderParams[paramID];
        }
    }
}

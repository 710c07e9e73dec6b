using Model;

namespace SOLROMEX.Exporters.Shaders
{
    /// <summary>
    /// The parameter set of gta_spec_reflect without its environment map, its last parameter.
    /// </summary>
    class gta_spec : gta_spec_reflect, IShader
    {
        public gta_spec(ModelFile mdl, int ShaderID) : base(mdl, ShaderID)
        {
        }

        public new string getShaderName()
        {
            return "gta_spec";
        }

        public new string getShaderSPS()
        {
            return "gta_spec.sps";
        }

        public new uint getParamCount()
        {
            return base.getParamCount() - 1;
        }
    }
}

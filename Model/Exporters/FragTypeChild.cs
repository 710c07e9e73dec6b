using IV_Model.Sections;
using SOLROMEX.ShaderParams;

namespace Model.Exporters
{
    /// <summary>
    /// One fragment child of a bound dictionary's block map: its place in the hierarchy, its
    /// matrix, its name and bound, and the shader set it is drawn with.
    /// </summary>
    public class FragTypeChild
    {
        public uint parent;
        public ShaderParamMatrix matrix = new ShaderParamMatrix(0);
        public string name;
        public phBounds bounds;
        public string shaderTemplate;
        public string shaderMaterial;
        public uint shaderCollection;
        public string shaderTexture;
    }
}

namespace Model
{
    /// <summary>
    /// A shader with its texture names, or a collision material with its surface type.
    /// </summary>
    public class ModelShader
    {
        public string shaderName = "";
        public string diffMapName = "";
        public string normMapName = "";
        public string specMapName = "";
        public string envMapName = "";
        public bool IsCollision;
        public byte surfaceType;
    }
}

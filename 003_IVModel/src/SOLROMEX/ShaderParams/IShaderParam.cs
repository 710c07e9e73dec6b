/*
 * Shader parameter that reads and writes itself in binary and reports its type, name and size.
 */
using System.IO;

namespace SOLROMEX.ShaderParams
{
    public interface IShaderParam
    {
        void Read(BinaryReader br);
        int getType();
        uint getName();
        uint getParamSize();
        void Write(BinaryWriter bw);
    }
}

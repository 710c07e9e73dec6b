/*
 * Declares the accessors an exporter can query from a shader: twelve unnamed uint values and
 * several unnamed short and byte values, a name and an SPS string, and a parameter count with
 * indexed access to IShaderParam objects. ParamNames gives fixed 32-bit identifiers for four
 * texture maps.
 */
using SOLROMEX.ShaderParams;

namespace SOLROMEX.Exporters.Shaders
{
    interface IShader
    {
        ushort getUnkShort1();                // a_unk
        byte getUnkByte1();                   // b_unk (8)
        byte getUnkByte2();                   // b_unk (9)
        ushort getUnkShort2();                // a_unk
        ushort getUnkShort3();                // a_unk
        uint getUnkInt1();                    // a_unk 11
        uint getUnkInt2();                    // a_unk 12 (vbs: 0.75f, others: 1.)
        uint getUnkInt3();                    // a_unk 13
        uint getUnkInt4();                    // a_unk 14
        uint getUnkInt5();                    // a_unk 15
        uint getUnkInt6();                    // a_unk 16
        uint getUnkInt7();                    // a_unk 17
        uint getUnkInt8();                    // a_unk 18
        uint getUnkInt9();                    // a_unk 19
        uint getUnkInt10();                   // a_unk 20
        uint getUnkInt11();                   // a_unk 21 (vb: 0.6, electro: 0.1202, others: 1.)
        uint getUnkInt12();                   // a_unk 22
        string getShaderName();
        string getShaderSPS();
        uint getParamCount();
        IShaderParam getParam(int paramID);
    }
    /// <summary>
    /// The values are fixed uint identifiers, the same width as IShaderParam.getName returns.
    /// </summary>
    public enum ParamNames : uint
    {
        DiffuseMap = 0x2B5170FD,
        NormalMap = 0x46B7C64F,
        SpecularMap = 0x608799C6,
        EnvironmentMap = 0xC5BBAE28,
    }
}

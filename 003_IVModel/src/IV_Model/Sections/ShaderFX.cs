/*
 * Reads a Shader header and the pointers and fields that follow it, then resolves the two string
 * pointers to null-terminated names.
 */
using System.IO;
using ResourceLib.Common;

namespace IV_Model.Sections {
    public class ShaderFX : Model.IFileAccess {
        public Shader shader;
        public uint shaderNamePtr, shaderSPSPtr;
        uint unknown1, unknown2, unknown3, unknown4;
        public string shaderName = "";
        public string shaderSPS = "";

        public void Read(BinaryReader br) {
            // Shader returns the reader to the position after its own header, so the pointers
            // below are read directly after it.
            shader = new Shader(br);
            shaderNamePtr = ResourceFunctions.readOffset(br);
            shaderSPSPtr = ResourceFunctions.readOffset(br);
            unknown1 = br.ReadUInt32();
            unknown2 = br.ReadUInt32();
            unknown3 = br.ReadUInt32();
            unknown4 = br.ReadUInt32();

            // A pointer of 1 is treated as absent and leaves the empty default. Each lookup seeks
            // back afterwards so the reader stays just past this record.
            if (shaderNamePtr != 1) {
                long currentPos = br.BaseStream.Position;
                br.BaseStream.Seek(shaderNamePtr, SeekOrigin.Begin);
                shaderName = ResourceFunctions.readNullTerminatedString(br);
                br.BaseStream.Seek(currentPos, SeekOrigin.Begin);
            }

            if (shaderSPSPtr != 1) {
                long currentPos = br.BaseStream.Position;
                br.BaseStream.Seek(shaderSPSPtr, SeekOrigin.Begin);
                shaderSPS = ResourceFunctions.readNullTerminatedString(br);
                br.BaseStream.Seek(currentPos, SeekOrigin.Begin);
            }
        }
    }
}

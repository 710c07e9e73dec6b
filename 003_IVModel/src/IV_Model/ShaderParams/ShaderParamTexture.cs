/*
 * A texture shader parameter that holds a texture name under a 32-bit parameter name. Read loads a
 * fixed header, follows its offset to the name, and returns to where the header ended. Write emits
 * a header whose offset points just past itself, followed by the name, with row padding after
 * each.
 */
using SOLROMEX.ShaderParams;
using System.IO;
using ResourceLib.Common;

namespace IV_Model.ShaderParams
{
    class ShaderParamTexture : IShaderParam
    {
        public uint vTable;
        public uint unknown1;
        public ushort unknown2;
        public ushort unknown3;
        public uint unknown4;
        public uint unknown5;
        public uint textureNameOffset;
        public uint unknown6;
        public string textureName = "";
        uint paramName;
        uint paramSize = 0x20;

        public ShaderParamTexture(uint paramName)
        {
            this.paramName = paramName;
        }

        public void Read(BinaryReader br)
        {
            vTable = br.ReadUInt32();
            unknown1 = br.ReadUInt32();
            unknown2 = br.ReadUInt16();
            unknown3 = br.ReadUInt16();
            unknown4 = br.ReadUInt32();
            unknown5 = br.ReadUInt32();
            textureNameOffset = ResourceFunctions.readOffset(br);
            unknown6 = br.ReadUInt32();

            // Restoring the position lets the caller's next read continue right after this header
            // rather than after the name.
            long back = br.BaseStream.Position;

            br.BaseStream.Seek(textureNameOffset, SeekOrigin.Begin);

            textureName = ResourceFunctions.readNullTerminatedString(br);

            br.BaseStream.Seek(back, SeekOrigin.Begin);
        }

        public int getType()
        {
            return 0;
        }

        public uint getName()
        {
            return paramName;
        }

        public uint getParamSize()
        {
            // Header plus name characters and the zero byte after them, then rounded by calcPadding.
            // For example, a 9-character name gives 0x2A before rounding.
            return ResourceFunctions.calcPadding((uint)(paramSize + textureName.Length + 1));
        }

        public void Write(BinaryWriter bw)
        {
            // Write emits fixed header values and does not reuse the fields that Read loaded.
            bw.Write((uint)0x6B675C);
            bw.Write((uint)0);
            bw.Write((ushort)2);
            bw.Write((ushort)1);
            bw.Write((uint)0);
            bw.Write((uint)0);
            // The 20 bytes already written plus 12 make 0x20 from the header start, which matches
            // paramSize, the header size that getParamSize counts before the name.
            ResourceFunctions.writeOffset(bw, (uint)(bw.BaseStream.Position + 12));
            bw.Write((uint)0);
            ResourceFunctions.addPaddingToRow(bw);
            ResourceFunctions.writeNullTerminatedString(bw, textureName);
            ResourceFunctions.addPaddingToRow(bw);
        }
    }
}

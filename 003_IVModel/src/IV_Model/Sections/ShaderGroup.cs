/*
 * Reads a shader group header: a vtable, the WTDOffset and a pointer collection of ShaderFX. It
 * then skips twelve 32-bit words and two offset/count pairs, walking each offset's table of 32-bit
 * values without storing them.
 */
using System.IO;
using Model;
using ResourceLib.Common;

namespace IV_Model.Sections
{
    public class ShaderGroup : Model.IFileAccess
    {
        public uint VTable;
        public uint WTDOffset;
        public ResourceTypes.PointerCollection<ShaderFX> Shaders;

        public ShaderGroup(BinaryReader br)
        {
            Read(br);
        }

        public void Read(System.IO.BinaryReader br)
        {
            this.VTable = br.ReadUInt32();
            this.WTDOffset = ResourceFunctions.readOffset(br);
            Shaders = new ResourceTypes.PointerCollection<ShaderFX>(br);
            for (int i = 0; i < 12; i++)
            {
                br.ReadUInt32();
            }
            uint offset4 = ResourceFunctions.readOffset(br);
            ushort unknown5 = br.ReadUInt16();
            ushort unknown6 = br.ReadUInt16();
            uint unknOffset = ResourceFunctions.readOffset(br);
            ushort unknown7 = br.ReadUInt16();
            ushort unknown8 = br.ReadUInt16();
            // The position is recorded, but the method ends after the second table, so the reader
            // is left at the end of that table rather than after the header.
            long returnPointer = br.BaseStream.Position;
            br.BaseStream.Seek(offset4, SeekOrigin.Begin);
            for (int i = 0; i < unknown5; i++)
            {
                br.ReadUInt32();
            }
            br.BaseStream.Seek(unknOffset, SeekOrigin.Begin);
            for (int i = 0; i < unknown7; i++)
            {
                br.ReadUInt32();
            }
        }
    }
}

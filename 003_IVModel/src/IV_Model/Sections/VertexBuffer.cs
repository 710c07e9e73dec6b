/*
 * Reads a vertex buffer header field by field in file order, then skips 32 further bytes. The data
 * offsets are kept as numbers, and the vertex data itself is not read here.
 */
using Model;
using ResourceLib.Common;

namespace IV_Model.Sections
{
    public class VertexBuffer : Model.IFileAccess
    {
        public uint vTable;
        public uint vertexCount;
        public uint dOffsetVertexData;
        public uint vertexStride;
        public uint offsetVertexDeclaration;
        public uint unknown2;
        public uint dOffsetVertexData2;
        public uint unknown3;

        public void Read(System.IO.BinaryReader br)
        {
            this.vTable = br.ReadUInt32();
            this.vertexCount = br.ReadUInt32();
            // The two vertex data offsets go through readDataOffset and the declaration offset
            // through readOffset, so keep each field paired with its reader.
            this.dOffsetVertexData = ResourceFunctions.readDataOffset(br);
            this.vertexStride = br.ReadUInt32();
            this.offsetVertexDeclaration = ResourceFunctions.readOffset(br);
            this.unknown2 = br.ReadUInt32();
            this.dOffsetVertexData2 = ResourceFunctions.readDataOffset(br);
            this.unknown3 = br.ReadUInt32();
            br.ReadBytes(32);
            debug();
        }

        public void debug()
        {
        }
    }
}

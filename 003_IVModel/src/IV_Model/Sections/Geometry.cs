/*
 * Reads a geometry header of 32-bit fields from the reader's current position, with the vertex and
 * index buffer offsets resolved through readOffset. It then jumps to those offsets to read a
 * VertexBuffer and an IndexBuffer. After both sub-reads it seeks back to where the header ended,
 * so a caller reading records in sequence continues just past this header rather than past the
 * buffers.
 */
using System.IO;

namespace IV_Model.Sections {
    public class Geometry : Model.IFileAccess {
        public uint vTable;
        public uint unknown1;
        public uint unknown2;
        public uint offsetVertexBuffer;
        public uint unknown3;
        public uint unknown4;
        public uint unknown5;
        public uint offsetIndexBuffer;
        public uint unknown6;
        public uint unknown7;
        public uint unknown8;
        public uint indexCount;
        public uint faceCount;
        public uint vertexCount;
        public uint primitiveType;
        public uint unknown9;
        public uint vertexStride;
        public uint unknown10;
        public uint unknown11;
        public uint unknown12;
        public uint unknown13;
        public IndexBuffer indexBuffer;
        public VertexBuffer vertexBuffer;

        public void Read(BinaryReader br) {
            vTable = br.ReadUInt32();
            unknown1 = br.ReadUInt32();
            unknown2 = br.ReadUInt32();
            offsetVertexBuffer = ResourceLib.Common.ResourceFunctions.readOffset(br);
            unknown3 = br.ReadUInt32();
            unknown4 = br.ReadUInt32();
            unknown5 = br.ReadUInt32();
            offsetIndexBuffer = ResourceLib.Common.ResourceFunctions.readOffset(br);
            unknown6 = br.ReadUInt32();
            unknown7 = br.ReadUInt32();
            unknown8 = br.ReadUInt32();
            indexCount = br.ReadUInt32();
            faceCount = br.ReadUInt32();
            // vertexCount is stored in 16 bits, and the following 16 bits are read and dropped so
            // that primitiveType and the later fields line up.
            vertexCount = br.ReadUInt16();
            br.ReadUInt16();
            primitiveType = br.ReadUInt32();
            unknown9 = br.ReadUInt32();
            vertexStride = br.ReadUInt32();
            unknown10 = br.ReadUInt32();
            unknown11 = br.ReadUInt32();
            unknown12 = br.ReadUInt32();
            unknown13 = br.ReadUInt32();

            // keep is the position right after the header; both buffer seeks below use absolute
            // positions from the start of the stream.
            long keep = br.BaseStream.Position;

            br.BaseStream.Seek(offsetVertexBuffer, SeekOrigin.Begin);
            vertexBuffer = new VertexBuffer();
            vertexBuffer.Read(br);

            br.BaseStream.Seek(offsetIndexBuffer, SeekOrigin.Begin);
            indexBuffer = new IndexBuffer();
            indexBuffer.Read(br);

            br.BaseStream.Seek(keep, SeekOrigin.Begin);
        }
    }
}

/*
 * Reads an index-buffer header and keeps the data offset resolved by readDataOffset, then skips 32
 * bytes; the index data itself is not read here.
 */
using System.IO;

namespace IV_Model.Sections {
    public class IndexBuffer : Model.IFileAccess {
        public uint vTable;
        public uint indexCount;
        public uint dOffsetIndexData;
        public uint unknown1;

        public void Read(BinaryReader br) {
            vTable = br.ReadUInt32();
            indexCount = br.ReadUInt32();
            dOffsetIndexData = ResourceLib.Common.ResourceFunctions.readDataOffset(br);
            unknown1 = br.ReadUInt32();
            br.ReadBytes(32);
        }
    }
}

using System.Collections.Generic;
using System.IO;

namespace ResourceLib.Common.ResourceTypes
{
    /// <summary>
    /// An 8-byte header (pointer, ushort count, ushort size) whose pointer leads to count items
    /// stored one after the other. The stream is left just after the header.
    /// </summary>
    public class SimpleCollection<T> where T : new()
    {
        public uint offset;
        public ushort count;
        public ushort size;
        public List<T> items = new List<T>();

        public SimpleCollection(BinaryReader br)
        {
            offset = ResourceFunctions.readOffset(br);
            count = br.ReadUInt16();
            size = br.ReadUInt16();
            long back = br.BaseStream.Position;

            br.BaseStream.Seek(offset, SeekOrigin.Begin);
            items = new SimpleArray<T>(br, count).items;

            br.BaseStream.Seek(back, SeekOrigin.Begin);
        }
    }
}

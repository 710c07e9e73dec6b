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

        public SimpleCollection(BinaryReader br) : this(br, false)
        {
        }

        /// <summary>
        /// With itemPointers the header's pointer leads to count pointers, one per item.
        /// </summary>
        protected SimpleCollection(BinaryReader br, bool itemPointers)
        {
            offset = ResourceFunctions.readOffset(br);
            count = br.ReadUInt16();
            size = br.ReadUInt16();
            long back = br.BaseStream.Position;

            br.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < count; i++)
            {
                if (itemPointers)
                {
                    br.BaseStream.Seek(offset + i * 4, SeekOrigin.Begin);
                    br.BaseStream.Seek(ResourceFunctions.readOffset(br), SeekOrigin.Begin);
                }
                items.Add(SimpleArray<T>.readItem(br));
            }

            br.BaseStream.Seek(back, SeekOrigin.Begin);
        }
    }
}

using System.Collections.Generic;
using System.IO;

namespace ResourceLib.Common.ResourceTypes
{
    /// <summary>
    /// An 8-byte header (pointer, ushort count, ushort size) whose pointer leads to count
    /// pointers, one per item. The stream is left just after the header.
    /// </summary>
    public class PointerCollection<T> where T : new()
    {
        public uint offset;
        public ushort count;
        public ushort size;
        public List<T> items = new List<T>();

        public PointerCollection(BinaryReader br)
        {
            offset = ResourceFunctions.readOffset(br);
            count = br.ReadUInt16();
            size = br.ReadUInt16();
            long back = br.BaseStream.Position;

            for (int i = 0; i < count; i++)
            {
                br.BaseStream.Seek(offset + i * 4, SeekOrigin.Begin);
                br.BaseStream.Seek(ResourceFunctions.readOffset(br), SeekOrigin.Begin);
                items.Add(SimpleArray<T>.readItem(br));
            }

            br.BaseStream.Seek(back, SeekOrigin.Begin);
        }
    }
}

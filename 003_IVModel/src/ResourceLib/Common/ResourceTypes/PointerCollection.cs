using System.IO;

namespace ResourceLib.Common.ResourceTypes
{
    /// <summary>
    /// An 8-byte header (pointer, ushort count, ushort size) whose pointer leads to count
    /// pointers, one per item. The stream is left just after the header.
    /// </summary>
    public class PointerCollection<T> : SimpleCollection<T> where T : new()
    {
        public PointerCollection(BinaryReader br) : base(br, true)
        {
        }
    }
}

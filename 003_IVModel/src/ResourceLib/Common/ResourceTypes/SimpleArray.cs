using System.Collections.Generic;
using System.IO;
using IV_Model;
using Model;

namespace ResourceLib.Common.ResourceTypes
{
    /// <summary>
    /// count items stored one after the other from where the stream stands.
    /// </summary>
    public class SimpleArray<T> where T : new()
    {
        public List<T> items = new List<T>();

        public SimpleArray(BinaryReader br, uint count)
        {
            for (uint i = 0; i < count; i++)
                items.Add(readItem(br));
        }

        /// <summary>
        /// One item read where the stream stands: a record (IFileAccess) or a drawable
        /// (IResource).
        /// </summary>
        internal static T readItem(BinaryReader br)
        {
            T item = new T();
            if (item is IFileAccess)
                ((IFileAccess)item).Read(br);
            else
                ((IResource)item).read(br);
            return item;
        }
    }
}

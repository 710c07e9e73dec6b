using System.IO;
using ResourceLib.Common;

namespace IV_Model.Common
{
    /// <summary>
    /// The 12-byte file header: magic 0x05435352, resource type, flags that hold both block sizes.
    /// </summary>
    public class ResourceHeader
    {
        public uint magic;
        public uint type;
        public uint flags;

        public void Read(BinaryReader br)
        {
            magic = br.ReadUInt32();
            type = br.ReadUInt32();
            flags = br.ReadUInt32();
        }

        public uint getResType()
        {
            return type;
        }

        /// <summary>
        /// Size of the system block, which the graphics block follows in the inflated data.
        /// </summary>
        public uint getSystemSize()
        {
            return ResourceFunctions.decodeSize(flags & 0x7FFF);
        }

        public uint getGraphicsSize()
        {
            return ResourceFunctions.decodeSize((flags >> 15) & 0x7FFF);
        }
    }
}

using System.IO;
using Model;
using Shadow_RWLib;
using Shadow_RWLib.RW_IPL;

namespace ResourceLib.Common
{
    /// <summary>
    /// Pointers, padding, flags and names as the resource files store them. A pointer into the
    /// system block is its position with 0x50000000 added; one into the graphics block is its
    /// distance from the block's start with 0x60000000 added.
    /// </summary>
    public static class ResourceFunctions
    {
        private const uint SystemPointer = 0x50000000;
        private const uint DataPointer = 0x60000000;
        private const uint PositionMask = 0x0FFFFFFF;

        /// <summary>
        /// The position in the inflated data that a system pointer names; 0 stays 0.
        /// </summary>
        public static uint readOffset(BinaryReader br)
        {
            return br.ReadUInt32() & PositionMask;
        }

        /// <summary>
        /// The distance from the start of the graphics block that a data pointer names.
        /// </summary>
        public static uint readDataOffset(BinaryReader br)
        {
            return br.ReadUInt32() & PositionMask;
        }

        public static void writeOffset(BinaryWriter bw, uint position)
        {
            bw.Write(position | SystemPointer);
        }

        public static void writeDataOffset(BinaryWriter bw, uint position)
        {
            bw.Write(position | DataPointer);
        }

        /// <summary>
        /// Writes a system pointer to position at insertAt; the stream is left just after it.
        /// </summary>
        public static void replaceOffset(BinaryWriter bw, long insertAt, long position)
        {
            bw.BaseStream.Seek(insertAt, SeekOrigin.Begin);
            writeOffset(bw, (uint)position);
        }

        public static void replaceDataOffset(BinaryWriter bw, long insertAt, long position)
        {
            bw.BaseStream.Seek(insertAt, SeekOrigin.Begin);
            writeDataOffset(bw, (uint)position);
        }

        /// <summary>
        /// 0xCD bytes up to the next multiple of 16; none where the stream is already there.
        /// </summary>
        public static void addPaddingToRow(BinaryWriter bw)
        {
            addPaddingTillOffset(bw, calcPadding((uint)bw.BaseStream.Position));
        }

        public static void addZeroPaddingToRow(BinaryWriter bw)
        {
            while (bw.BaseStream.Position % 16 != 0)
                bw.Write((byte)0);
        }

        public static void addPaddingTillOffset(BinaryWriter bw, long offset)
        {
            while (bw.BaseStream.Position < offset)
                bw.Write((byte)0xCD);
        }

        /// <summary>
        /// size rounded up to a multiple of 16.
        /// </summary>
        public static uint calcPadding(uint size)
        {
            return (size + 15) & ~15u;
        }

        /// <summary>
        /// The header's flags word. Each block size is stored as an 11-bit count and a 4-bit
        /// shift, size = count &lt;&lt; (shift + 8): the system block in bits 0-14, the graphics
        /// block in bits 15-29. The smallest shift that fits is taken, so sizes that are
        /// multiples of 4096 come back exactly.
        /// </summary>
        public static uint calculateFlags(int systemSize, int graphicsSize)
        {
            return encodeSize((uint)systemSize) | (encodeSize((uint)graphicsSize) << 15);
        }

        private static uint encodeSize(uint size)
        {
            uint shift = 0;
            while (shift < 15 && ((size + (1u << (int)(shift + 8)) - 1) >> (int)(shift + 8)) > 0x7FF)
                shift++;
            uint count = (size + (1u << (int)(shift + 8)) - 1) >> (int)(shift + 8);
            return count | (shift << 11);
        }

        /// <summary>
        /// The block size that one half of the flags word (see calculateFlags) stands for.
        /// </summary>
        public static uint decodeSize(uint packed)
        {
            return (packed & 0x7FF) << (int)(((packed >> 11) & 0xF) + 8);
        }

        /// <summary>
        /// The name hash, the same one the map placement files use.
        /// </summary>
        public static uint genHash(string name)
        {
            return (uint)RW_IPL_INST.GenHash(name);
        }

        public static string readNullTerminatedString(BinaryReader br)
        {
            return RwFunctions.readNullTerminatedString(br);
        }

        public static void writeNullTerminatedString(BinaryWriter bw, string theString)
        {
            RwFunctions.writeNullTerminatedString(bw, theString);
        }

        /// <summary>
        /// One matrix row from two packed words, each holding two signed 16-bit values (low half
        /// first) scaled by 1/32767.
        /// </summary>
        public static Vector4D calcMatrixTransform(uint first, uint second)
        {
            return new Vector4D((short)(first & 0xFFFF) / 32767f, (short)(first >> 16) / 32767f,
                (short)(second & 0xFFFF) / 32767f, (short)(second >> 16) / 32767f);
        }
    }
}

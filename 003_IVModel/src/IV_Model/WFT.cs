using System.IO;
using Model;
using ResourceLib.Common;

namespace IV_Model
{
    /// <summary>
    /// A fragment. Nothing in the project lays one out beyond its first word, so only the least
    /// is read: 0x00 the first word (0x695238), 0x04 the block-map offset, 0x08 the pointer to
    /// its drawable, which is read and parsed as a WDR.
    /// </summary>
    public class WFT : IResource
    {
        public uint vTable;
        public uint offsetBlockMap;
        public uint drawableOffset;
        public WDR drawable = new WDR();

        public void read(BinaryReader br)
        {
            vTable = br.ReadUInt32();
            offsetBlockMap = ResourceFunctions.readOffset(br);
            drawableOffset = ResourceFunctions.readOffset(br);
            br.BaseStream.Seek(drawableOffset, SeekOrigin.Begin);
            drawable.read(br);
        }

        public void parse(BinaryReader br, ModelFile mdl, Common.ResourceHeader resHeader)
        {
            drawable.parse(br, mdl, resHeader);
        }
    }
}

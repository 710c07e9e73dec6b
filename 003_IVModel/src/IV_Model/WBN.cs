using System.IO;
using IV_Model.Sections;
using Model;
using ResourceLib.Common;

namespace IV_Model
{
    /// <summary>
    /// A single bound as WBNExporter lays it out: the first word, the block-map offset, then the
    /// pointer to the bound.
    /// </summary>
    public class WBN : IResource
    {
        public uint vTable;
        public uint offsetBlockMap;
        public uint boundOffset;
        public phBounds phBound;

        public void read(BinaryReader br)
        {
            vTable = br.ReadUInt32();
            offsetBlockMap = ResourceFunctions.readOffset(br);
            boundOffset = ResourceFunctions.readOffset(br);
            br.BaseStream.Seek(boundOffset, SeekOrigin.Begin);
            phBound = new phBounds(br);
        }

        public void parse(BinaryReader br, ModelFile mdl, Common.ResourceHeader resHeader)
        {
            Parsers.WBNParser.parse(mdl, br, this, resHeader);
        }
    }
}

/*
 * Reads a WDD header: vtable, block map offset, two 32-bit values, a collection of Hash entries
 * and a pointer collection of WDR. parse then runs each WDR's parse in collection order against
 * the same ModelFile and header, so every WDR adds to one model file.
 */
using ResourceLib.Common;
using IV_Model.Sections;
using Model;
using System.IO;

namespace IV_Model
{
    public class WDD : IResource
    {
        public uint vTable;
        public uint offsetBlockMap;
        public uint parentDic;
        public uint usageCount;
        public ResourceTypes.SimpleCollection<Hash> hashes;
        public ResourceTypes.PointerCollection<WDR> wdrs;
        public uint unknown;

        public void read(BinaryReader br)
        {
            this.vTable = br.ReadUInt32();
            this.offsetBlockMap = ResourceFunctions.readOffset(br);
            this.parentDic = br.ReadUInt32();
            this.usageCount = br.ReadUInt32();
            hashes = new ResourceTypes.SimpleCollection<IV_Model.Sections.Hash>(br);
            wdrs = new ResourceTypes.PointerCollection<IV_Model.WDR>(br);
            this.unknown = br.ReadUInt32();
        }

        public void parse(System.IO.BinaryReader br, Model.ModelFile mdl, Common.ResourceHeader res)
        {
            for (int i = 0; i < (int)this.wdrs.items.Count; i++)
            {
                this.wdrs.items[i].parse(br, mdl, res);
            }
        }
    }
}

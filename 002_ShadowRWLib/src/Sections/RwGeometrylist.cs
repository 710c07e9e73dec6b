/*
 * Reads only the 32-bit count from the geometry list data and does not store it.
 */
using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    class RwGeometrylist : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            uint structCount = br.ReadUInt32();
        }
    }
}

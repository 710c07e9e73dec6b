/*
 * Consumes the four 32-bit values of an atomic data section without storing any of them.
 */
using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    class RwAtomic : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            br.ReadUInt32();
            br.ReadUInt32();
            br.ReadUInt32();
            br.ReadUInt32();
        }
    }
}

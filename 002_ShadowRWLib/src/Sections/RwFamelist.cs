/*
 * Skips the frame-list data section whole by reading secSize bytes and discarding them.
 */
using System.IO;

using Model;
using Shadow_RWLib.Sections;

namespace Shadow_RWLib.Sections
{
    class RwFamelist : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            br.ReadBytes((int)secSize);
        }
    }
}

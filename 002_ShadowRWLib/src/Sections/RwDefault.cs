/*
 * Consumes nothing, so DFF.read next parses this section's body as child headers.
 */
using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    class RwDefault : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {

        }
    }
}

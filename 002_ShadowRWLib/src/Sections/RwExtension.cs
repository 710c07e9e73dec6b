/*
 * Consumes nothing, so DFF.read next reads the extension's plugin sections as headers.
 */
using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    class RwExtension : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
        }
    }
}

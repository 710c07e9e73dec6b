/*
 * Skips the sky mipmap value section by reading secSize bytes and discarding them.
 */
using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    class RwSkyMipmapVal : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            br.ReadBytes((int)secSize);
        }
    }
}

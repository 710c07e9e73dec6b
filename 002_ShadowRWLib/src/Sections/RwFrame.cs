/*
 * Reads the section body as secSize characters into a local string that is then discarded.
 */
using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    class RwFrame : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            string name = new string(br.ReadChars((int)secSize));
        }
    }
}

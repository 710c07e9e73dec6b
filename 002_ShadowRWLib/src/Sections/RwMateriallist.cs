/*
 * Reads the material count, then one discarded 32-bit value per material; no shaders are added
 * here.
 */
using System;

using System.IO;
using Model;

namespace Shadow_RWLib.Sections
{
    class RwMateriallist : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            UInt32 matCount = br.ReadUInt32();
            for (int i = 0; i < matCount; i++)
                br.ReadUInt32();
        }
    }
}

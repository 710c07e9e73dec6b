/*
 * Reads the two 16-bit filter and addressing fields of a texture data section and discards both.
 */
using System;

using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    class RwTexture : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {  
            UInt16 filterFlags = br.ReadUInt16();
            UInt16 uvAdress = br.ReadUInt16();
        }
    }
}

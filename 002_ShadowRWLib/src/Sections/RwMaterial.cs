/*
 * Appends one shader per material, then reads 28 bytes of material data into discarded locals.
 * RwString then names the newest shader's diffuse map.
 */
using System;

using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    class RwMaterial : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            // Shaders are added in material order, which RwMaterialSplit relies on when it adds
            // materialIndex to a geometry's shaderIndex.
            mdl.models[0].addShader();

            UInt32 flags = br.ReadUInt32();
            byte colR = br.ReadByte();
            byte colG = br.ReadByte();
            byte colB = br.ReadByte();
            byte colA = br.ReadByte();
            UInt32 unused = br.ReadUInt32();
            UInt32 textured = br.ReadUInt32();
            float ambient = br.ReadSingle();
            float specular = br.ReadSingle();
            float diffuse = br.ReadSingle();
        }
    }
}

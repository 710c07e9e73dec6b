/*
 * Reads a null-terminated name and skips the section's remaining padding bytes. The name becomes
 * the newest shader's diffuse map name only if that name is still empty, so the first string after
 * a material is kept.
 */
using System;

using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    class RwString : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            string str = RwFunctions.readNullTerminatedString(br);
            br.ReadBytes((int)secSize - (str.Length + 1));
            if (mdl.models[0].shaders[mdl.models[0].shaders.Count - 1].diffMapName.Equals(""))
                mdl.models[0].shaders[mdl.models[0].shaders.Count - 1].diffMapName = str;
        }
    }
}

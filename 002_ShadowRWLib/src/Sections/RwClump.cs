using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    public class RwClump : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            // Reads the atomic count, then skips the rest of the body. This assumes secSize is at
            // least 4.
            uint atomicCount = br.ReadUInt32();
            //From RW 3.3 on, light and camera counts follow
            br.ReadBytes((int)secSize - 4);
        }
    }
}

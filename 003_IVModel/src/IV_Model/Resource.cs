/*
 * Loads a compressed resource into a ModelFile. It reads the resource header, zlib-decompresses
 * the rest into memory, and peeks the first uint there, a vtable value, before rewinding. The
 * header type and that value choose the section reader: 32 gives WBN or WBD, 110 gives WDD or WDR,
 * and 112 with a matching vtable gives WFT. read and then parse fill mdl.
 */
using System.IO;
using IV_Model.Common.Compression;
using IV_Model.Sections;
using IV_Model.Common;
using Model;
using IV_Model;

namespace IV_Model
{
    public class Resource : IModelLoading
    {
        public ResourceHeader resHeader;

        public void read(BinaryReader br, ModelFile mdl)
        {
            resHeader = new ResourceHeader();
            IResource ires = null;
            resHeader.Read(br);

            #region Zlib decompress
            Compression_ZLib cz = new Compression_ZLib();
            MemoryStream ms = new MemoryStream();
            cz.Decompress(br.BaseStream, ms);
            br = new BinaryReader(ms);
            br.BaseStream.Seek(0, SeekOrigin.Begin);
            #endregion

            uint vtable = br.ReadUInt32();
            // Rewound so the chosen reader sees the decompressed data from its first byte, vtable
            // included.
            br.BaseStream.Seek(0, SeekOrigin.Begin);

            switch (resHeader.getResType())
            {
                case 32:
                    if (vtable == 0x695328)
                        ires = new WBN();
                    else
                        ires = new WBD();
                    break;
                case 110:
                    if (vtable == 0x6953A4)
                        ires = new WDD();
                    else
                        ires = new WDR();
                    break;
                case 112:
                    if (vtable == 0x695238)
                        ires = new WFT();
                    break;
            }

            ires.read(br);
            ires.parse(br, mdl, resHeader);
        }
    }
}

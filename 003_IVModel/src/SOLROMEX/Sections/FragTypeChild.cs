/*
 * Reads a fragment child entry by discarding a 32-bit value, two floats, another 32-bit value and
 * eight Vector4D values, then follows the next offset and reads a WDR there. Nothing read is kept,
 * and the reader is left wherever that WDR read stops.
 */
using System.IO;
using Model;
using ResourceLib.Common;

namespace SOLROMEX.Sections {
    public class FragTypeChild : IFileAccess {
        public FragTypeChild(BinaryReader br) {
            Read(br);
        }

        public void Read(System.IO.BinaryReader br) {
            br.ReadUInt32();
            br.ReadSingle();
            br.ReadSingle();
            br.ReadUInt32();
            new Vector4D(br);
            new Vector4D(br);
            new Vector4D(br);
            new Vector4D(br);
            new Vector4D(br);
            new Vector4D(br);
            new Vector4D(br);
            new Vector4D(br);

            uint nameOff = ResourceFunctions.readOffset(br);
            br.BaseStream.Seek(nameOff, SeekOrigin.Begin);
            IV_Model.WDR child_wdr = new IV_Model.WDR();
            child_wdr.read(br);
            return;
        }
    }
}

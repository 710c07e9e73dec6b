using System;
using System.IO;
using Model;

namespace IV_Model.Sections
{
    /// <summary>
    /// Fixed-layout entry; skipped spans are still read so the stream ends at the start of the next
    /// entry.
    /// </summary>
    public class _2DFX : IFileAccess
    {
        public Vector3D position;
        public Byte r;
        public Byte g;
        public Byte b;
        public Byte a;
        public UInt32 hash;

        public _2DFX(BinaryReader br)
        {
            Read(br);
        }

        public void Read(BinaryReader br)
        {
            // IV_Model.Sections._2DFX Struct //

            br.ReadUInt32(); // Type (0 - 95)

            position = new Vector3D(br);

            br.ReadBytes(24); // Mixed Data

            // Colour bytes are stored in B, G, R order.
            b = br.ReadByte(); // Color Value
            g = br.ReadByte(); // Color Value
            r = br.ReadByte(); // Color Value
            a = br.ReadByte(); // Light Size?

            br.ReadBytes(36); // Mixed Data

            hash = br.ReadUInt32(); // Token

            br.ReadBytes(24); // Mixed Data
        }
    }
}

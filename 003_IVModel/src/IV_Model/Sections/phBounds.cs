/*
 * Reads a physics bound header and then, chosen by its type byte, the concrete bound stored after
 * it. Types 3, 4, 10 and 12 build phBox, phGeometry, phBVH and phComposite. Any other type leaves
 * phBoundVar null, and reading stops after the header.
 */
using IV_Model.Interfaces;
using System.IO;
using Model;

namespace IV_Model.Sections
{
    public class phBounds
    {
        public byte type;
        public phBound phBoundVar;
        /// <summary>
        /// These are defaults that the constructor always replaces with values from the stream.
        /// </summary>
        public Vector4D max = new Vector4D();
        public Vector4D min = new Vector4D();
        public Vector4D center = new Vector4D();

        /// <summary>
        /// How many bounds this one holds: a composite's children, any other bound 1.
        /// </summary>
        public int boundCount
        {
            get { return phBoundVar is phComposite ? ((phComposite)phBoundVar).children.Count : 1; }
        }

        public phBounds(BinaryReader br)
        {
            // Every header field is read, whether it is kept or not, so that the stream sits at
            // the subtype data when the switch runs.
            uint first = br.ReadUInt32();

            type = br.ReadByte();
            byte unk_Flags = br.ReadByte();

            byte unk = br.ReadByte();
            byte unk_Flags2 = br.ReadByte();

            float radius = br.ReadSingle();
            float volume = br.ReadSingle();

            max = new Vector4D(br);
            min = new Vector4D(br);
            center = new Vector4D(br);

            Vector4D Viv1 = new Vector4D(br);
            Vector4D Viv2 = new Vector4D(br);
            Vector4D Viv3 = new Vector4D(br);
            Vector4D Viv4 = new Vector4D(br);

            switch (type)
            {
                case 3:
                    phBoundVar = new phBox(br);
                    break;
                case 4:
                    phBoundVar = new phGeometry(br);
                    break;
                case 10:
                    phBoundVar = new phBVH(br);
                    break;
                case 12:
                    phBoundVar = new phComposite(br);
                    break;
            }
        }
    }
}

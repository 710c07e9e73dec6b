using System.IO;
using IV_Model.Interfaces;
using Model;

namespace IV_Model.Sections
{
    /// <summary>
    /// Box bound (type 3). Nothing in the project lays out what follows a box's common header,
    /// so it reads nothing more and adds no geometry.
    /// </summary>
    public class phBox : phBound
    {
        public phBox(BinaryReader br)
        {
            Read(br);
        }

        public void Read(BinaryReader br)
        {
        }

        public void Parse(ModelFile mdl, BinaryReader br)
        {
        }
    }
}

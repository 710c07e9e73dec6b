/*
 * Contract for types that read from a BinaryReader and parse into a ModelFile.
 */
using Model;
using System.IO;

namespace IV_Model.Interfaces
{
    public interface phBound
    {
        void Read(BinaryReader br);

        void Parse(ModelFile mdl, BinaryReader br);
    }
}

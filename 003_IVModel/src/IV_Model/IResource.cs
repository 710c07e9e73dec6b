using System.IO;
using Model;

namespace IV_Model
{
    /// <summary>
    /// A resource read from the inflated data, then parsed into a ModelFile.
    /// </summary>
    public interface IResource
    {
        void read(BinaryReader br);

        void parse(BinaryReader br, ModelFile mdl, Common.ResourceHeader resHeader);
    }
}

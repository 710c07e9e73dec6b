using System.IO;
using Model;

namespace IV_Model
{
    /// <summary>
    /// Loads a whole file into a ModelFile.
    /// </summary>
    public interface IModelLoading
    {
        void read(BinaryReader br, ModelFile mdl);
    }
}

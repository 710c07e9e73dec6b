using System.IO;

namespace Model
{
    /// <summary>
    /// A record that reads itself from where the stream stands.
    /// </summary>
    public interface IFileAccess
    {
        void Read(BinaryReader br);
    }
}

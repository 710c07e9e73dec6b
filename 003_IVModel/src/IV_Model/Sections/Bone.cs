using System.IO;
using Model;
using ResourceLib.Common;

namespace IV_Model.Sections
{
    /// <summary>
    /// One bone record as WDRExporter.writeBone lays it out, 228 bytes: the name pointer at 0,
    /// the position at 36, the rotation at 68. The stream is left at the next record.
    /// </summary>
    public class Bone : IFileAccess
    {
        public string name;
        public Vector4D position;
        public Vector4D rotation;

        public void Read(BinaryReader br)
        {
            long start = br.BaseStream.Position;
            uint nameOffset = ResourceFunctions.readOffset(br);
            br.BaseStream.Seek(start + 36, SeekOrigin.Begin);
            position = new Vector4D(br);
            br.BaseStream.Seek(start + 68, SeekOrigin.Begin);
            rotation = new Vector4D(br);
            if (nameOffset != 0)
            {
                br.BaseStream.Seek(nameOffset, SeekOrigin.Begin);
                name = ResourceFunctions.readNullTerminatedString(br);
            }
            br.BaseStream.Seek(start + 228, SeekOrigin.Begin);
        }
    }
}

using System.IO;
using Model;
using ResourceLib.Common.ResourceTypes;

namespace IV_Model.Sections
{
    /// <summary>
    /// A bound dictionary's block map: a pointer collection of fragment entries, then a
    /// renderable model.
    /// </summary>
    public class MeshBlockMap
    {
        public PointerCollection<MeshBlockMapFragment> fragments;
        public RenderableModel renderableModel = new RenderableModel();

        public MeshBlockMap(BinaryReader br)
        {
            fragments = new PointerCollection<MeshBlockMapFragment>(br);
            renderableModel.Read(br);
        }
    }

    /// <summary>
    /// One fragment entry; a negative boundID means the fragment has no bound.
    /// </summary>
    public class MeshBlockMapFragment : IFileAccess
    {
        public uint parent;
        public uint[] PackedQ = new uint[4];
        public uint[] PackedA = new uint[4];
        public uint nameHash;
        public int boundID;

        public void Read(BinaryReader br)
        {
            parent = br.ReadUInt32();
            for (int i = 0; i < 4; i++)
                PackedQ[i] = br.ReadUInt32();
            for (int i = 0; i < 4; i++)
                PackedA[i] = br.ReadUInt32();
            nameHash = br.ReadUInt32();
            boundID = br.ReadInt32();
        }
    }
}

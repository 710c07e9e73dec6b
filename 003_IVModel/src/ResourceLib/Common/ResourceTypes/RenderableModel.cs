using System.Collections.Generic;
using System.IO;
using Model;

namespace ResourceLib.Common.ResourceTypes
{
    /// <summary>
    /// The renderable model after a block map's fragments: header words, floatCount floats, then
    /// geometriesCount geometry records, then its vtable word.
    /// </summary>
    public class RenderableModel : IFileAccess
    {
        public uint type;
        public uint unknown;
        public uint floatCount;
        public uint unknown2, unknown3, unknown4, unknown5, unknown6, unknown7;
        public List<float> floats = new List<float>();
        public uint geometriesCount;
        public List<RenderableModelGeometry> geometries = new List<RenderableModelGeometry>();
        public uint vTable;

        public void Read(BinaryReader br)
        {
            type = br.ReadUInt32();
            unknown = br.ReadUInt32();
            floatCount = br.ReadUInt32();
            unknown2 = br.ReadUInt32();
            unknown3 = br.ReadUInt32();
            unknown4 = br.ReadUInt32();
            unknown5 = br.ReadUInt32();
            unknown6 = br.ReadUInt32();
            unknown7 = br.ReadUInt32();
            for (int i = 0; i < floatCount; i++)
                floats.Add(br.ReadSingle());
            geometriesCount = br.ReadUInt32();
            geometries = new SimpleArray<RenderableModelGeometry>(br, geometriesCount).items;
            vTable = br.ReadUInt32();
        }
    }

    /// <summary>
    /// One geometry of a renderable model: the record a drawable's geometry is.
    /// </summary>
    public class RenderableModelGeometry : IV_Model.Sections.Geometry
    {
    }
}

/*
 * Reads a model record: vtable, geometry pointer collection, two offsets, then four ushorts ending
 * with the geometry count. It then follows the offsets to load the bounding spheres and the
 * per-geometry material indices. The seeks leave the reader after the mappings, not at the end of
 * the record.
 */
using System.IO;
using ResourceLib.Common.ResourceTypes;
using ResourceLib.Common;

namespace IV_Model.Sections
{
    public class ModelData : Model.IFileAccess
    {
        public uint vTable;
        public PointerCollection<Geometry> geometrys;
        public uint boundingSphereInfoOffset;
        public uint materialMappingOffset;
        public ushort unknown1;
        public ushort unknown2;
        public ushort unknown3;
        public ushort geoCount;
        public SimpleArray<Model.Vector4D> boundingSphereInfo;
        public ushort[] materialMappings;

        public void Read(BinaryReader br)
        {
            vTable = br.ReadUInt32();
            geometrys = new PointerCollection<Geometry>(br);
            boundingSphereInfoOffset = ResourceFunctions.readOffset(br);
            materialMappingOffset = ResourceFunctions.readOffset(br);
            unknown1 = br.ReadUInt16();
            unknown2 = br.ReadUInt16();
            unknown3 = br.ReadUInt16();
            geoCount = br.ReadUInt16();

            br.BaseStream.Seek(boundingSphereInfoOffset, SeekOrigin.Begin);
            // Bounding sphere information is data offset

            #region Read Bounding Spheres
            if (geoCount > 1)
            {
                // With more than one geometry a model-wide sphere comes before one sphere per
                // geometry, hence geoCount + 1 entries, the same layout WDRExporter writes.
                boundingSphereInfo = new SimpleArray<Model.Vector4D>(br, (uint)geoCount + 1);
            }
            else
            {
                boundingSphereInfo = new SimpleArray<Model.Vector4D>(br, (uint)geoCount);
            }
            #endregion

            // Data offset
            br.BaseStream.Seek(materialMappingOffset, SeekOrigin.Begin);
            #region Read Material Mapping
            // One shader index per geometry, matching the material mapping table WDRExporter
            // writes; the count comes from the stream, not from geometrys.
            materialMappings = new ushort[geoCount];
            for (int i = 0; i < geoCount; i++)
            {
                materialMappings[i] = br.ReadUInt16();
            }
            #endregion
        }
    }
}

/*
 * Reads a geometry physics bound: header fields, offsets to its polygons, vertices and materials,
 * and a scale and pivot. Parse seeks back into the same stream with those offsets and fills the
 * last model of a ModelFile. It makes one collision shader and one geometry per material, puts
 * every vertex into each geometry, and adds each polygon to the geometry of its material.
 */
using System;
using System.IO;
using ResourceLib.Common;
using Model;
using IV_Model.Interfaces;

namespace IV_Model.Sections
{
    public class phGeometry : phBound
    {
        public UInt32 unkOffset;
        public UInt32 polyOffset;
        public UInt32 vertexOffset;
        public UInt32 vertCount;
        public UInt32 polyCount;
        public UInt32 matOffset;
        public UInt32 matCount;
        public Vector4D scale;
        public Vector4D pivot;

        public phGeometry(BinaryReader br)
        {
            Read(br);
        }

        public void Read(BinaryReader br)
        {
            // IV_Model.Sections.phGeometry Struct //

            br.ReadUInt32(); // Unknown Offset

            unkOffset = ResourceFunctions.readOffset(br); // Unknown Offset

            br.ReadUInt32(); // ?? Data ?? unk

            polyOffset = ResourceFunctions.readOffset(br); // Polygon Offset

            // scale is used by Parse to turn the packed 16-bit vertex components into positions.
            scale = new Vector4D(br); // Bound Scale
            pivot = new Vector4D(br); // Bound Pivot

            vertexOffset = ResourceFunctions.readOffset(br); // Vertex Offset

            br.ReadUInt32(); // Vertex Flag ??

            br.ReadByte(); // Number of Materials
            br.ReadByte(); // Unknown Vertex Offset Shifting
            br.ReadByte(); // Polygon Flag (Type?)
            br.ReadByte(); // ?? Index Count ?? (Always 255 - When Flag = 1, Equal To Polygon Count)
            br.ReadUInt32(); // ?? Index Offset Something ??
            br.ReadUInt32(); // Polygon Bit Count
            br.ReadUInt32(); // Polygon Byte Count
            // vertCount and polyCount set how many records Parse reads at vertexOffset and
            // polyOffset.
            vertCount = br.ReadUInt32(); // Vertex Count
            polyCount = br.ReadUInt32(); // Polygon Count

            matOffset = ResourceFunctions.readOffset(br);
            br.ReadUInt32(); // Unknown Material Data
            matCount = br.ReadUInt32();

            br.ReadUInt32(); // 0x2000 ?? 
            br.ReadUInt32(); // 0x01 ??
            br.ReadUInt32(); // 0x00 ??
            br.ReadUInt32(); // 0x00 ??
            br.ReadUInt32(); // 0x00 ??

            // Materials
            long pos = br.BaseStream.Position; // Save pos
            // The reader is moved to the material table here and not moved back, so the stream
            // position after Read is inside that table, not at the end of the header.
            br.BaseStream.Seek(matOffset, SeekOrigin.Begin);
            for (int i = 0; i < matCount; i++)
            {
                br.ReadUInt32(); // Mat Data
            }
        }

        public void Parse(Model.ModelFile mdl, BinaryReader br)
        {
            // Only the last model is filled; geometry j and shader j are addressed by the material
            // index, so that model should start with no geometries or shaders, as the fresh models
            // made by phComposite do.
            int i = mdl.models.Count - 1;
            br.BaseStream.Seek(matOffset, SeekOrigin.Begin);
            for (int j = 0; j < matCount; j++)
            {
                mdl.models[i].addGeometry();
                // Geometry j uses shader j, giving a one-to-one pairing between materials,
                // geometries and shaders.
                mdl.models[i].geometrys[j].shaderIndex = j;
                mdl.models[i].addShader();
                mdl.models[i].shaders[j].IsCollision = true;

                // Each material record is 4 bytes, and only its first byte, stored as surfaceType,
                // is used.
                byte matIndex = br.ReadByte();
                br.ReadByte(); // PAD
                br.ReadByte(); // PAD
                br.ReadByte(); // PAD

                mdl.models[i].shaders[j].surfaceType = matIndex;
            }

            for (int j = 0; j < matCount; j++)
            {
                // Seeking back to vertexOffset for every material copies the whole vertex list
                // into each geometry, so vertex indices in the polygon records are valid in
                // whichever geometry the polygon lands in.
                br.BaseStream.Seek(vertexOffset, SeekOrigin.Begin);
                for (int k = 0; k < vertCount; k++)
                {
                    mdl.models[i].geometrys[j].addVertex();
                    Int16 vert1 = br.ReadInt16();
                    Int16 vert2 = br.ReadInt16();
                    Int16 vert3 = br.ReadInt16();


                    float vert1float = (float)vert1;
                    float vert2float = (float)vert2;
                    float vert3float = (float)vert3;

                    // A stored component of 100 with scale.x of 0.01 gives posX of 1.0; pivot is
                    // not added.
                    float xVal = vert1float * scale.x;
                    float yVal = vert2float * scale.y;
                    float zVal = vert3float * scale.z;

                    mdl.models[i].geometrys[j].verts[k].posX = xVal;
                    mdl.models[i].geometrys[j].verts[k].posY = yVal;
                    mdl.models[i].geometrys[j].verts[k].posZ = zVal;
                }
            }


            // After the center, each polygon record holds 4 bytes and eight 16-bit values, only
            // five of which are used.
            br.BaseStream.Seek(polyOffset, SeekOrigin.Begin);
            for (int j = 0; j < polyCount; j++)
            {
                Vector3D center = new Vector3D(br);
                Byte matIndex = br.ReadByte();
                br.ReadByte();
                br.ReadByte(); // PAD
                br.ReadByte(); // PAD
                ushort vert1 = br.ReadUInt16();
                ushort vert2 = br.ReadUInt16();
                ushort vert3 = br.ReadUInt16();
                ushort vert4 = br.ReadUInt16();
                ushort unk1 = br.ReadUInt16();
                ushort unk2 = br.ReadUInt16();
                ushort unk3 = br.ReadUInt16();
                ushort checkNull = br.ReadUInt16();
                // The material byte of the polygon picks the geometry; it must be below matCount,
                // or the indexer throws.
                mdl.models[i].geometrys[matIndex].addPolygon(vert1, vert2, vert3, vert4);
                // When vert4 is non-zero or the last value is not 0xFFFF, the polygon also gets a
                // second triangle, vert3, vert4, vert1, covering the other half of a quad.
                if (vert4 != 0 || checkNull != (ushort)(65535))
                {
                    mdl.models[i].geometrys[matIndex].addPolygon(vert3, vert4, vert1);
                }
            }
        }
    }
}

using System;

using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    /// <summary>
    /// Adds one geometry with vertCount vertices to model 0. Its faces are skipped here; the
    /// triangles come later from RwMaterialSplit.
    /// </summary>
    class RwGeometry : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            UInt16 flags = br.ReadUInt16();   //0x0008 - vertex colors, 0x0004 - UV, 0x0010 - has normals
            
            //Low Byte = UV count (up to 8) High Byte = Native Flags (PS2/GC/XBOX)
            UInt16 UVCountWithNativeFlags = br.ReadUInt16();
            
            UInt32 faceCount = br.ReadUInt32();  //How many faces this geometry has
            UInt32 vertCount = br.ReadUInt32();  //How many verts this geometry has

            //Every face takes 8 bytes and every vertex at least 12 bytes further on in the stream
            long remaining = br.BaseStream.Length - br.BaseStream.Position;
            // Checked before any vertex is added, so an absurd count fails early. The longs keep
            // the product from overflowing 32 bits. For example, 10 faces and 4 verts need at
            // least 80 + 48 = 128 bytes.
            if ((long)faceCount * 8 + (long)vertCount * 12 > remaining)
                throw new EndOfStreamException();

            mdl.models[0].addGeometry();
            // Index of the geometry just added. The material split attaches to this same last
            // entry.
            int geo = mdl.models[0].geometrys.Count - 1;
            //Its material split numbers materials from the first one that its material list adds
            mdl.models[0].geometrys[geo].shaderIndex = mdl.models[0].shaders.Count;

            //Add the verts to the current active geometry; the faces come with the material split
            for (int i = 0; i < vertCount; i++)
                mdl.models[0].geometrys[geo].addVertex();

            // Read only to advance the stream; the value is not kept.
            UInt32 extraVertColorCount = br.ReadUInt32();

            //Vertex Colors
            if (RwFunctions.hasFlag(flags, (UInt16)0x0008))
            {
                // 4 bytes per vertex, in R, G, B, A order.
                for (int i = 0; i < vertCount; i++)
                {
                    byte r, g, b, a;
                    r = br.ReadByte(); g = br.ReadByte(); b = br.ReadByte(); a = br.ReadByte();
                    mdl.models[0].geometrys[geo].verts[i].r = r;
                    mdl.models[0].geometrys[geo].verts[i].g = g;
                    mdl.models[0].geometrys[geo].verts[i].b = b;
                    mdl.models[0].geometrys[geo].verts[i].a = a;
                }
            }

            //UV Codords
            if (RwFunctions.hasFlag(flags, (UInt16)0x0004))
            {
                // One u,v pair of floats per vertex, 8 bytes each.
                for (int i = 0; i < vertCount; i++)
                {
                    float u = br.ReadSingle();
                    float v = br.ReadSingle();

                    mdl.models[0].geometrys[geo].verts[i].u = u;
                    mdl.models[0].geometrys[geo].verts[i].v = v;
                }
            }

            //Faces
            for (int i = 0; i < faceCount; i++)
            {
                // Four UInt16 per face, the 8 bytes the size check assumes.
                br.ReadUInt16();
                br.ReadUInt16();
                br.ReadUInt16();
                br.ReadUInt16();
            }

            //Bounding Sphere
            float radius = br.ReadSingle();
            // Read only to advance the stream.
            float centerX = br.ReadSingle();
            float centerY = br.ReadSingle();
            float centerZ = br.ReadSingle();

            // Positions below are read whatever hasPosition says. Whether normals are read depends
            // on flag 0x0010, not hasNormals.
            UInt32 hasPosition = br.ReadUInt32();

            UInt32 hasNormals = br.ReadUInt32();

            //Load the Verts
            for (int i = 0; i < vertCount; i++)
            {
                float x = br.ReadSingle(); float y = br.ReadSingle(); float z = br.ReadSingle();
                mdl.models[0].geometrys[geo].verts[i].posX = x;
                mdl.models[0].geometrys[geo].verts[i].posY = y;
                mdl.models[0].geometrys[geo].verts[i].posZ = z;
            }

            //Normals, if they exist
            if (RwFunctions.hasFlag(flags, (UInt16)0x0010))
            {
                // 12 bytes per vertex, in the same order as the positions.
                for (int i = 0; i < vertCount; i++)
                {
                    float normX = br.ReadSingle();
                    float normY = br.ReadSingle();
                    float normZ = br.ReadSingle();
                    mdl.models[0].geometrys[geo].verts[i].normX = normX;
                    mdl.models[0].geometrys[geo].verts[i].normY = normY;
                    mdl.models[0].geometrys[geo].verts[i].normZ = normZ;
                }
            }
        }
    }
}

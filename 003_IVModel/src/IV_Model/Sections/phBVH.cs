/*
 * Reads a quantized BVH collision bound and turns its polygons into collision geometry. The
 * constructor runs Read at once. Read keeps the header fields Parse needs later (offsets, counts,
 * scale, pivot), follows locOffset to the BVH description, and unquantizes every node and subtree
 * box into offOne. Parse is a second pass over the same reader that seeks back by the stored
 * offsets. It adds one geometry and one collision shader per material, fills in vertices, and
 * sends each polygon to its material's geometry in the last model of the ModelFile.
 */
using IV_Model.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using ResourceLib.Common;
using Model;

namespace IV_Model.Sections
{
    public class phBVH : phBound
    {
        public uint polyOffset;
        public uint vertexOffset;
        public uint vertCount;
        public uint polyCount;
        public uint matOffset;
        public uint matCount;

        /// <summary>
        /// Per-axis factors that Parse applies to stored 16-bit vertex coordinates: position = raw
        /// * scale + pivot. For example, raw x 200 with scale.x 0.01 and pivot.x -3 gives -1.
        /// </summary>
        public Vector4D scale;
        public Vector4D pivot;

        /// <summary>
        /// Read adds two entries per node and per subtree box: the unquantized min corner, then the
        /// max corner.
        /// </summary>
        private List<Vector4D> offOne = new List<Vector4D>();
        private List<Vector4D> offTwo = new List<Vector4D>();

        private Vector4D m_bvhMin;
        private Vector4D m_bvhMax;
        private Vector4D m_bvhQuantization;

        public phBVH(BinaryReader br)
        {
            Read(br);
        }

        public void Read(BinaryReader br)
        {
            // Header fields that are not needed are still read in order, so that each later offset
            // and count is taken from its own position.
            uint unk0x00_1 = br.ReadUInt32();//assume vTable at 0x00 since its a pointer
            uint unk0x04_1 = br.ReadUInt32();
            uint unk0x08_1 = br.ReadUInt32();

            polyOffset = ResourceFunctions.readOffset(br);

            scale = new Vector4D(br);
            pivot = new Vector4D(br);

            vertexOffset = ResourceFunctions.readOffset(br);//0x30

            uint unk0x34_1 = br.ReadUInt32();
            byte flags1 = br.ReadByte();
            byte flags2 = br.ReadByte();
            byte flags3 = br.ReadByte();
            byte flags4 = br.ReadByte();

            uint unk0x3C_1 = br.ReadUInt32();
            uint unk0x40_1 = br.ReadUInt32();
            uint unk0x44_1 = br.ReadUInt32();

            vertCount = br.ReadUInt32();
            polyCount = br.ReadUInt32();

            matOffset = ResourceFunctions.readOffset(br);

            uint unk0x58_1 = br.ReadUInt32();

            matCount = br.ReadUInt32();

            uint unk0x60_1 = br.ReadUInt32();

            uint locOffset = ResourceFunctions.readOffset(br);

            uint unk0x68_1 = br.ReadUInt32();
            uint unk0x6C_1 = br.ReadUInt32();
            uint unk0x70_1 = br.ReadUInt32();

            long GoTo = br.BaseStream.Position;
            br.BaseStream.Seek(matOffset, SeekOrigin.Begin);
            // The material entries, four bytes each, are only stepped over here; Parse reads them
            // again from matOffset.
            for (int i = 0; (long)i < (long)matCount; ++i)
            {
                br.ReadByte();
                br.ReadByte();
                br.ReadByte();
                br.ReadByte();
            } GoTo = br.BaseStream.Position;

            // locOffset leads to a second block holding the node table offset and count, the
            // bounds, the quantization, the root box and the subtree table.
            br.BaseStream.Seek(locOffset, SeekOrigin.Begin);

            uint bvhNodeOffset = ResourceFunctions.readOffset(br);
            uint bvhNodeCount = br.ReadUInt32();

            uint unk0x84 = br.ReadUInt32();
            uint unk0x88 = br.ReadUInt32();

            // These vectors have to be read before either box loop, because unQuantize divides by
            // m_bvhQuantization and adds m_bvhMin.
            m_bvhMin = new Vector4D (br);
            m_bvhMax = new Vector4D (br);
            m_bvhQuantization = new Vector4D (br);

            ushort quantizedBVHRootMinX = br.ReadUInt16(); ;
            ushort quantizedBVHRootMinY = br.ReadUInt16(); ;
            ushort quantizedBVHRootMinZ = br.ReadUInt16(); ;

            ushort quantizedBVHRootMaxX = br.ReadUInt16(); ;
            ushort quantizedBVHRootMaxY = br.ReadUInt16(); ;
            ushort quantizedBVHRootMaxZ = br.ReadUInt16(); ;

            float count2QuantizedBVHRootMaxX = br.ReadSingle();

            uint bvhSTreeOffset = ResourceFunctions.readOffset(br);

            ushort sTreeCount = br.ReadUInt16();
            ushort unksTreeCount = br.ReadUInt16();

            br.BaseStream.Seek(bvhNodeOffset, SeekOrigin.Begin);

            int node_Count = 0;

            string strFF = "#";

            bool isLeaf = true;

            // Each node is 16 bytes: six 16-bit coordinates, a 16-bit value and two bytes. C#
            // evaluates the Vector4D arguments left to right, so the ReadUInt16 calls fill x, y
            // and z in file order.
            for (int i = 0;i < bvhNodeCount; i++)
            {
                Vector4D tmpQuanMin = unQuantize(new Vector4D(br.ReadUInt16(), br.ReadUInt16(), br.ReadUInt16(), 0f));
                Vector4D tmpQuanMax = unQuantize(new Vector4D(br.ReadUInt16(), br.ReadUInt16(), br.ReadUInt16(), 0f));
                
                offOne.Add(tmpQuanMin);
                offOne.Add(tmpQuanMax);
                
                uint unkInt1 = br.ReadUInt16();
                byte unkBits = br.ReadByte();
                node_Count += unkBits;
                
                byte leafBit = br.ReadByte();
                
                // strFF never drops below one character, because a removal only follows a node
                // with nonzero unkBits and the same pass appends '#' again. For example, unkBits
                // 2, 0, 0 leaves "#", then "#", then "##".
                if (unkBits != 0)
                {
                    isLeaf = false;
                }
                else if (!isLeaf)
                {
                    strFF = strFF.Substring(0, strFF.Length - 1);
                    isLeaf = true;
                }

                if (isLeaf)
                {
                    strFF += "#";
                }
            }
            // Subtree entries are also 16 bytes each: six coordinates and two 16-bit values.
            br.BaseStream.Seek(bvhSTreeOffset, SeekOrigin.Begin);

            for(int i = 0; i < sTreeCount; i++)
            {
                Vector4D tmpQuanMin = unQuantize(new Vector4D(br.ReadUInt16(), br.ReadUInt16(), br.ReadUInt16(), 0f));
                Vector4D tmpQuanMax = unQuantize(new Vector4D(br.ReadUInt16(), br.ReadUInt16(), br.ReadUInt16(), 0f));
                
                offOne.Add(tmpQuanMin);
                offOne.Add(tmpQuanMax);
                
                ushort unkInt = br.ReadUInt16();
                ushort unkShort = br.ReadUInt16();
            }
        }

        public void Parse(ModelFile mdl, BinaryReader br)
        {
            // Count - 1 selects the model added just before this call, so the list must hold at
            // least one model.
            int ModelID = mdl.models.Count - 1;

            br.BaseStream.Seek(matOffset, SeekOrigin.Begin);

            // Indexing geometrys and shaders by matCurr right after each add assumes the model had
            // none before, so geometry i pairs with shader i.
            for (int matCurr = 0; matCurr < matCount; matCurr++)
            {
                mdl.models[ModelID].addGeometry();
                mdl.models[ModelID].geometrys[matCurr].shaderIndex =  matCurr;

                mdl.models[ModelID].addShader();
                mdl.models[ModelID].shaders[matCurr].IsCollision = true;

                // Each material is four bytes, and only the first byte is kept, as the shader's
                // surface type.
                byte b1 = br.ReadByte();
                byte b2 = br.ReadByte();
                byte b3 = br.ReadByte();
                byte b4 = br.ReadByte();

                mdl.models[ModelID].shaders[matCurr].surfaceType = b1;
            }

            for (int i = 0; i < matCount; i++)
            {
                // Seeking back for every material gives each geometry the whole vertex list. A
                // polygon's shared indices then work in whichever geometry it lands in, and each
                // new vertex sits at index r.
                br.BaseStream.Seek(vertexOffset, SeekOrigin.Begin);

                for (uint r = 0; r < vertCount; r++)
                {
                    mdl.models[ModelID].geometrys[i].addVertex();

                    Int16 tmpX = br.ReadInt16();
                    Int16 tmpY = br.ReadInt16();
                    Int16 tmpZ = br.ReadInt16();

                    float s16X = Convert.ToSingle(tmpX);
                    float s16Y = Convert.ToSingle(tmpY);
                    float s16Z = Convert.ToSingle(tmpZ);

                    float sX = s16X * this.scale.x + this.pivot.x;
                    float sY = s16Y * this.scale.y + this.pivot.y;
                    float sZ = s16Z * this.scale.z + this.pivot.z;

                    mdl.models[ModelID].geometrys[i].verts[(int)r].posX = sX;
                    mdl.models[ModelID].geometrys[i].verts[(int)r].posY = sY;
                    mdl.models[ModelID].geometrys[i].verts[(int)r].posZ = sZ;
                }
            }
            
            br.BaseStream.Seek(polyOffset, SeekOrigin.Begin);

            for (int q = 0; q < polyCount; q++)
            {
                Vector3D polyNorm = new Vector3D(br);

                byte matID = br.ReadByte();

                // On a little-endian machine the three read bytes become the upper 24 bits of the
                // float, with a zero lowest byte.
                byte[] unkFBytes = new byte[4];

                unkFBytes[0] = 0x00;
                unkFBytes[1] = br.ReadByte();
                unkFBytes[2] = br.ReadByte();
                unkFBytes[3] = br.ReadByte();

                float unkF = BitConverter.ToSingle(unkFBytes, 0);

                UInt16 Index0 = br.ReadUInt16();
                UInt16 Index1 = br.ReadUInt16();
                UInt16 Index2 = br.ReadUInt16();
                UInt16 Index3 = br.ReadUInt16();

                UInt16 polyFG_E0 = br.ReadUInt16();
                UInt16 unk64_FF1 = br.ReadUInt16();
                UInt16 unk05 = br.ReadUInt16();
                UInt16 unkFF = br.ReadUInt16();

                // matID indexes geometrys, so it must be below matCount.
                mdl.models[ModelID].geometrys[matID].addPolygon(Index0, Index1, Index2, Index3);

                // A second polygon from Index2, Index3 and Index0 is added unless Index3 is 0 and
                // unkFF is 0xFFFF. For example, indices 4, 5, 6, 7 with unkFF 0 also add 6, 7, 4.
                if (!(Index3 == 0 && unkFF == 0xFFFF))
                {
                    mdl.models[ModelID].geometrys[matID].addPolygon(Index2, Index3, Index0);
                }
            }
        }

        /// <summary>
        /// Maps a quantized coordinate back as raw / quantization + min on each axis, leaving w
        /// unset. For example, raw 500 with quantization 100 and min -2 gives 500 / 100 - 2 = 3.
        /// </summary>
        private Vector4D unQuantize(Vector4D vIn)
        {
            Vector4D vR = new Vector4D();

            vR.x = vIn.x / m_bvhQuantization.x + m_bvhMin.x;
            vR.y = vIn.y / m_bvhQuantization.y + m_bvhMin.y;
            vR.z = vIn.z / m_bvhQuantization.z + m_bvhMin.z;

            return vR;
        }
    }
}

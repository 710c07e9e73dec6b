/*
 * Builds a binary resource from the first geometry of the first model in a ModelFile and writes it
 * to the given path, deflate-compressed behind a small header. The constructor runs every step in
 * a fixed order. First, preCalcSettings fills in neighbour polys, bounds, the vertex scale and the
 * quantization factors. Next, writeSystemBlock lays out a header and the data sections in a
 * MemoryStream, leaving zero placeholders for section offsets and recording both the placeholder
 * and section positions in fields. Then replaceOffsets patches each placeholder. Finally,
 * compressAndSave reads the whole stream back, compresses it and writes the file.
 */
using System;
using System.Linq;
using System.Text;
using IV_Model.Interfaces;
using ICSharpCode.SharpZipLib.Zip.Compression;
using System.IO;
using Model;
using ResourceLib.Common;

namespace IV_Model.Exporters
{
    /// <summary>
    /// Instances are single-use: all work happens in the constructor, and the writer and offset
    /// fields only carry state between its steps.
    /// </summary>
    public class WBNExporter
    {
        private ModelFile mdl;
        private BinaryWriter bw;
        /// <summary>
        /// Length of the uncompressed stream after padding to a multiple of 4096 bytes; it feeds
        /// the flags word of the file header.
        /// </summary>
        private long systemSize;
        private long graphicSize;
        /// <summary>
        /// Per-axis factor that vertex positions are divided by before being stored as 16-bit
        /// values; it is also written into the bound header.
        /// </summary>
        private Vector4D scale;
        /// <summary>
        /// Per-axis multiplier applied to offsets from the geometry's minimum corner when BVH
        /// bounds are written as shorts.
        /// </summary>
        private Vector4D m_bvhQuantization;
        private string path = "";
        public WBNExporter(ModelFile mdl, string path)
        {
            this.mdl = mdl;
            this.path = path;
            // Everything is assembled in memory first, because offsets are patched after all
            // sections exist and compression needs the finished bytes.
            this.bw = new BinaryWriter(new MemoryStream());

            preCalcSettings();

            writeSystemBlock();

            replaceOffsets();

            compressAndSave();

            // Closing the writer also closes its MemoryStream, so this must come after
            // compressAndSave has read it.
            bw.Close();

        }
        // ---
        private void preCalcSettings()
        {
            // Neighbours must be found before writePolys, which writes the neighbour fields; only
            // model 0 and its geometry 0 are ever handled.
            mdl.models[0].geometrys[0].FindNeighbourPolys();
            // calculateBounds must run before calcScale and calcQuantization, which both read the
            // model bounds.
            mdl.models[0].calculateBounds();
            calcScale(0);
            calcQuantization(0);
            // Per-poly bounds feed the leaf records in writeBVH.
            mdl.models[0].geometrys[0].calculatePolyBounds();
        }
        // ---
        private void calcScale(int geoID)
        {
            float x, y, z;
            x = 0;
            y = 0;
            z = 0;
            // Each axis takes the larger of max/32767 and min/-32768, so both extremes fit a
            // 16-bit range. With maxX 10 and minX -20, test1 is about 0.000305 and test2 about
            // 0.000610, so x is about 0.000610 and -20 maps to -32768.
            float test1 = mdl.models[geoID].bounds.boundsMaxX / (float)short.MaxValue;
            float test2 = mdl.models[geoID].bounds.boundsMinX / (float)short.MinValue;

            if (test1 > test2)
            {
                x = test1;
            }
            else
            {
                x = test2;
            }
            test1 = mdl.models[geoID].bounds.boundsMaxY / (float)short.MaxValue;
            test2 = mdl.models[geoID].bounds.boundsMinY / (float)short.MinValue;

            if (test1 > test2)
            {
                y = test1;
            }
            else
            {
                y = test2;
            }
            test1 = mdl.models[geoID].bounds.boundsMaxZ / (float)short.MaxValue;
            test2 = mdl.models[geoID].bounds.boundsMinZ / (float)short.MinValue;

            if (test1 > test2)
            {
                z = test1;
            }
            else
            {
                z = test2;
            }
            scale = new Vector4D(x, y, z, 0);
        }
        // ---
        private void calcQuantization(int geoID)
        {
            m_bvhQuantization = new Vector4D(0, 0, 0, 0);

            // Maps half the extent onto 32767. For minX -20 and maxX 10 the half extent is 15,
            // giving about 2184.5 per unit; an axis with zero extent divides by zero and yields
            // infinity.
            m_bvhQuantization.x = (float)Int16.MaxValue / ((mdl.models[geoID].bounds.boundsMaxX - mdl.models[geoID].bounds.boundsMinX) / 2);
            m_bvhQuantization.y = (float)Int16.MaxValue / ((mdl.models[geoID].bounds.boundsMaxY - mdl.models[geoID].bounds.boundsMinY) / 2);
            m_bvhQuantization.z = (float)Int16.MaxValue / ((mdl.models[geoID].bounds.boundsMaxZ - mdl.models[geoID].bounds.boundsMinZ) / 2);
        }
        // ---------------
        // System block
        // ---------------
        private void writeSystemBlock()
        {
            bw.Write((uint)0x695328);
            ResourceFunctions.writeOffset(bw, 32);
            ResourceFunctions.writeOffset(bw, 48);

            ResourceFunctions.addPaddingTillOffset(bw, 32); // go to 32 block

            bw.Write((int)0);

            ResourceFunctions.addPaddingToRow(bw);

            // The bound header comes before every data section, so its offset slots can only hold
            // placeholders at this point.
            writePhBound(0);

            bw.Write((uint)0xCDCDCDCD);
            bw.Write((uint)0xCDCDCDCD);
            bw.Write((uint)0xCDCDCDCD);
            bw.Write((uint)0xCDCDCDCD);

            // Section order sets the file layout; each writer records its start position in a
            // field that replaceOffsets later writes into the matching placeholder.
            writePolys(0);
            writeVertex2(0);
            writeBVH(0);
            writeBVHInfo(0);
            writeMaterials(0);
            writeBVHSplits(0);


            // Pads with 0xCD up to the next multiple of 4096. An odd position first gets one byte,
            // then two-byte steps land exactly on the boundary: from 4090, three steps reach 4096.
            // An already aligned position gets nothing.
            while (bw.BaseStream.Position % 4096 != 0)
            {
                if (bw.BaseStream.Position % 2 != 0)
                {
                    bw.Write((byte)0xCD);
                }
                bw.Write((ushort)0xCDCD);
            }
            systemSize = bw.BaseStream.Position;
        }
        private void writeBVH(int modelID)
        {
            // The root record comes first; its minimum corner is measured from itself, so the
            // first three shorts are always zero, while the maximum is the full extent times
            // m_bvhQuantization.
            bvhOffset = bw.BaseStream.Position;

            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization.x));
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization.y));
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization.z));
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization.x));
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization.y));
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization.z));
            // The root stores the poly count with a 0 byte, while each leaf below stores its poly
            // index with a 1 byte; every record is 16 bytes.
            bw.Write((short)mdl.models[modelID].geometrys[0].polys.Count);
            bw.Write((byte)0);
            bw.Write((byte)0xCD);


            for (int i = 0; i < mdl.models[modelID].geometrys[0].polys.Count; i++)
            {
                // Leaf bounds are offsets from the geometry minimum, scaled: a poly min X 3 units
                // above the geometry min with factor 2184.5 stores 6553.
                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMinX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization.x));
                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMinY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization.y));
                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMinZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization.z));

                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMaxX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization.x));
                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMaxY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization.y));
                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMaxZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization.z));

                bw.Write((short)i);
                bw.Write((byte)1);
                bw.Write((byte)0xCD);
            }

            // A trailing 16-byte record closes the list, giving polys+2 records in all, the count
            // writeBVHInfo stores next to polys+1.
            bw.Write((uint)0xCDCDCDCD);
            bw.Write((uint)0xCDCDCDCD);
            bw.Write((uint)0xCDCDCDCD);
            bw.Write((ushort)1);
            bw.Write((byte)0);
            bw.Write((byte)0xCD);
        }
        private void writeBVHInfo(int modelID)
        {
            // The BVH pointer placeholder is this section's first word, so the section and that
            // placeholder share one position.
            bvhInfoOffset = bw.BaseStream.Position;

            bvhInsertOffset = bw.BaseStream.Position; // save insertion point of next offset
            ResourceFunctions.writeOffset(bw, 0); // padding for bvh start offset

            bw.Write((uint)(mdl.models[modelID].geometrys[0].polys.Count + 1));

            bw.Write((uint)(mdl.models[modelID].geometrys[0].polys.Count + 2));

            bw.Write((uint)0xCDCDCDCD);


            // Unscaled float bounds of the geometry come next, then the quantization factors, each
            // triple followed by a fixed fill word; the fourth triple is constant.
            bw.Write(mdl.models[modelID].geometrys[0].boundInfo.boundsMinX);
            bw.Write(mdl.models[modelID].geometrys[0].boundInfo.boundsMinY);
            bw.Write(mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ);

            bw.Write((int)0x7F800001);

            bw.Write(mdl.models[modelID].geometrys[0].boundInfo.boundsMaxX);
            bw.Write(mdl.models[modelID].geometrys[0].boundInfo.boundsMaxY);
            bw.Write(mdl.models[modelID].geometrys[0].boundInfo.boundsMaxZ);

            bw.Write((int)0x7F800001);

            bw.Write((float)m_bvhQuantization.x);
            bw.Write((float)m_bvhQuantization.y);
            bw.Write((float)m_bvhQuantization.z);

            bw.Write((int)0x7F800001);

            bw.Write((float)0.00024194695);
            bw.Write((float)0.00013971576);
            bw.Write((float)0.00000018732838);

            bw.Write((int)0x7F800001);

            // Second placeholder, later patched with the position of the writeBVHSplits record.
            bvhSplitInsertOffset = bw.BaseStream.Position; // save insertion point of next offset
            ResourceFunctions.writeOffset(bw, 0); // padding for bvhsplit start offset

            bw.Write((ushort)1);
            bw.Write((ushort)1);

            bw.Write((uint)0xCDCDCDCD);
            bw.Write((uint)0xCDCDCDCD);

        }
        private void writeBVHSplits(int modelID)
        {
            // A single record covering the whole geometry, quantized like the BVH root and
            // followed by 0 and polys+1.
            bvhSplitOffset = bw.BaseStream.Position;

            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization.x));
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization.y));
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization.z));

            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization.x));
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization.y));
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization.z));

            bw.Write((ushort)0);

            bw.Write((ushort)(mdl.models[modelID].geometrys[0].polys.Count + 1));

        }
        private void writeMaterials(int modelID)
        {
            // Four fixed bytes form the only material entry, followed by padding to the row
            // boundary.
            materialOffset = bw.BaseStream.Position;
            
            bw.Write((byte)3);
            bw.Write((byte)17);
            bw.Write((byte)0);
            bw.Write((byte)0);

            ResourceFunctions.addPaddingToRow(bw);
        }
        private long materialOffset;
        private long materialInsertOffset;
        // ---

        private void writePolys(int modelID)
        {
            // Each poly writes its normal, a four-byte slot, its three indices with a zero pad,
            // and the three neighbour values from FindNeighbourPolys with a 0xFFFF pad.
            faceOffset = bw.BaseStream.Position;

            for (int i = 0; i < mdl.models[modelID].geometrys[0].polys.Count; i++)
            {
                bw.Write((float)mdl.models[modelID].geometrys[0].polys[i].normX);
                bw.Write((float)mdl.models[modelID].geometrys[0].polys[i].normY);
                bw.Write((float)mdl.models[modelID].geometrys[0].polys[i].normZ);
                // The slot holds bytes 1 to 3 from BitConverter for normLength behind a zero byte,
                // so the first byte of that value is replaced by zero.
                bw.Write((byte)0);
                byte[] tempBytes = BitConverter.GetBytes(mdl.models[modelID].geometrys[0].polys[i].normLength);
                bw.Write(tempBytes[1]);
                bw.Write(tempBytes[2]);
                bw.Write(tempBytes[3]);
                
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].A);
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].B);
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].C);
                bw.Write((ushort)0);
                
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].neighBourPolyA);
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].neighBourPolyB);
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].neighBourPolyC);
                bw.Write((ushort)0xFFFF);
            }

            ResourceFunctions.addPaddingToRow(bw);
        }
        private void writeVertex(int modelID)
        {
            vertexOffset = bw.BaseStream.Position;

            for (int i = 0; i < mdl.models[modelID].geometrys[0].verts.Count; i++)
            {
                bw.Write((ushort)(mdl.models[modelID].geometrys[0].verts[i].posX / scale.x));
                bw.Write((ushort)(mdl.models[modelID].geometrys[0].verts[i].posY / scale.y));
                bw.Write((ushort)(mdl.models[modelID].geometrys[0].verts[i].posZ / scale.z));

            }
            ResourceFunctions.addPaddingToRow(bw);
        }
        private long vertexInsertOffset;
        private long vertexOffset;


        private long faceInsertOffset;
        private long faceOffset;


        private void writeVertex2(int modelID)
        {
            // Each vertex becomes three ushorts, each position divided by scale: posX 10 with
            // scale.x 20/32768 stores 16384.
            vertex2Offset = bw.BaseStream.Position;

            for (int i = 0; i < mdl.models[modelID].geometrys[0].verts.Count; i++)
            {
                bw.Write((ushort)(mdl.models[modelID].geometrys[0].verts[i].posX / scale.x));
                bw.Write((ushort)(mdl.models[modelID].geometrys[0].verts[i].posY / scale.y));
                bw.Write((ushort)(mdl.models[modelID].geometrys[0].verts[i].posZ / scale.z));

            }
            ResourceFunctions.addPaddingToRow(bw);
        }
        private long vertex2InsertOffset;
        private long vertex2Offset;
        // ---
        private void writePhBound(int modelID)
        {
            // Fixed leading values and constants come first; the model bounds follow as max, min
            // and sphere triples, each padded to 16 bytes with a fill word.
            bw.Write((uint)0x69C19C);

            bw.Write((byte)10);
            bw.Write((byte)1);
            bw.Write((byte)1);
            bw.Write((byte)0);

            bw.Write((float)3.35922);
            bw.Write((float)3.3612323);
            
            bw.Write((float)mdl.models[modelID].bounds.boundsMaxX);
            bw.Write((float)mdl.models[modelID].bounds.boundsMaxY);
            bw.Write((float)mdl.models[modelID].bounds.boundsMaxZ);
            bw.Write((int)0x7F800001);

            bw.Write((float)mdl.models[modelID].bounds.boundsMinX);
            bw.Write((float)mdl.models[modelID].bounds.boundsMinY);
            bw.Write((float)mdl.models[modelID].bounds.boundsMinZ);
            bw.Write((int)0x7F800001);

            bw.Write((float)mdl.models[modelID].bounds.sphereX);
            bw.Write((float)mdl.models[modelID].bounds.sphereY);
            bw.Write((float)mdl.models[modelID].bounds.sphereZ);
            bw.Write((int)0x7F800001);

            bw.Write((float)0);
            bw.Write((float)0);
            bw.Write((float)0);

            bw.Write((int)0x7F800001);

            bw.Write((uint)0xB8EAC443);
            bw.Write((uint)0);
            bw.Write((uint)0x3B03C4C4);

            bw.Write((int)0x7F800001);

            bw.Write((uint)0xFF7FFFFF);
            bw.Write((uint)0xFF7FFFFF);
            bw.Write((uint)0xFF7FFFFF);
            bw.Write((uint)0xFF7FFFFF);

            bw.Write((uint)0x3BA3D70A);
            bw.Write((uint)0x3BA3D70A);
            bw.Write((uint)0x3BA3D70A);

            bw.Write((uint)1);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            // This header holds four placeholders, for polys, verts, materials and BVH info,
            // because those sections are written after it.
            faceInsertOffset = bw.BaseStream.Position; // save insertion point of next offset
            ResourceFunctions.writeOffset(bw, 0); // padding for polys offset

            // This is the same scale that writeVertex2 divides positions by.
            bw.Write((float)scale.x);
            bw.Write((float)scale.y);
            bw.Write((float)scale.z);

            bw.Write((int)0x7F800001);

            bw.Write((float)0);
            bw.Write((float)0);
            bw.Write((float)0);

            bw.Write((int)0x7F800001);

            vertex2InsertOffset = bw.BaseStream.Position; // save insertion point of next offset
            ResourceFunctions.writeOffset(bw, 0); // padding for verts offset

            bw.Write((uint)0);
            bw.Write((byte)1);

            bw.Write((byte)0xCD);
            bw.Write((byte)0xCD);
            bw.Write((byte)0xCD);

            bw.Write((uint)0xFFFFFFFF);

            bw.Write((uint)0);
            bw.Write((uint)0);

            // Vertex and poly counts of geometry 0, matching the record counts written by
            // writeVertex2 and writePolys.
            bw.Write((uint)mdl.models[modelID].geometrys[0].verts.Count);
            bw.Write((uint)mdl.models[modelID].geometrys[0].polys.Count);

            materialInsertOffset = bw.BaseStream.Position; // save insertion point of next offset
            ResourceFunctions.writeOffset(bw, 0); // padding for materials offset

            bw.Write((uint)0);
            bw.Write((uint)1);
            bw.Write((uint)0);

            bvhInfoInsertOffset = bw.BaseStream.Position; // save insertion point of bvh info offset
            ResourceFunctions.writeOffset(bw, 0); // padding for bvh info offset

            bw.Write((int)0);
            bw.Write((int)0);
            bw.Write((int)0);

        }
        // ---
        // ---------------
        // Finalize Things
        // ---------------
        private void replaceOffsets()
        {
            // Each call writes a section start into its placeholder; all six positions must
            // already be recorded, which is why this runs after writeSystemBlock.
            ResourceFunctions.replaceOffset(bw, faceInsertOffset, faceOffset);
            ResourceFunctions.replaceOffset(bw, vertex2InsertOffset, vertex2Offset);
            ResourceFunctions.replaceOffset(bw, materialInsertOffset, materialOffset);
            ResourceFunctions.replaceOffset(bw, bvhInfoInsertOffset, bvhInfoOffset);
            ResourceFunctions.replaceOffset(bw, bvhInsertOffset, bvhOffset);
            ResourceFunctions.replaceOffset(bw, bvhSplitInsertOffset, bvhSplitOffset);
        }
        private long bvhInfoInsertOffset;
        private long bvhInfoOffset;

        private long bvhInsertOffset;
        private long bvhOffset;

        private long bvhSplitOffset;
        private long bvhSplitInsertOffset;
        // ---
        private void compressAndSave()
        {
            // FileMode.Create replaces any existing file at path.
            BinaryWriter finalBw = new BinaryWriter(new FileStream(path, FileMode.Create));

            finalBw.Write((int)0x05435352);
            finalBw.Write((int)32);
            // Flags word derived from the two section sizes by ResourceFunctions.
            finalBw.Write(ResourceFunctions.calculateFlags((int)systemSize, (int)graphicSize));
            // These two fixed bytes sit where compress removed the deflater's own first two bytes.
            finalBw.Write((ushort)0xDA78);
            
            byte[] tempBytes = compress(bw.BaseStream);
            finalBw.Flush();
            
            for (int i = 0; i < tempBytes.Length; i++)
            {
                finalBw.Write(tempBytes[i]);
            }
            
            finalBw.Close();
        }
        // ---
        public byte[] compress(System.IO.Stream source)
        {
            // Rewinds because the writer's position is wherever the last write or patch left it,
            // then reads the whole stream into memory.
            source.Seek(0, System.IO.SeekOrigin.Begin);
            byte[] uncompressed = new byte[source.Length];
            source.Read(uncompressed, 0, uncompressed.Length);

            byte[] temp = new byte[source.Length + 50];
            // Uses compression level 1; false makes SharpZipLib emit the zlib header and trailer
            // around the deflate data.
            Deflater def = new Deflater(1, false);

            def.SetInput(uncompressed, 0, uncompressed.Length);
            def.Finish();
            // A single Deflate call fills temp, and TotalOut gives how many of its bytes are
            // valid.
            def.Deflate(temp);
            long size = def.TotalOut;
            def.Reset();

            byte[] ret = new byte[size - 2];

            // Copying from index 2 drops that header; the trailing checksum ends the result.
            for (int i = 2; i < size; i++)
            {
                ret[i - 2] = temp[i];
            }
            return ret;
        }
        // ---
    }
}

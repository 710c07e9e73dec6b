/*
 * Writes the models of a ModelFile into a binary block in memory, then compresses it with zlib and
 * saves it to a file behind a short header. The constructor runs a fixed sequence: size the
 * per-model arrays, work out each model's scale and quantization factors, write the whole block,
 * patch pointers that pointed forward, then compress and save. A pointer whose target is not yet
 * written goes out as a zero offset, and its stream position is kept in an InsertOffset field. The
 * target's start goes in the matching Offset field, and replaceOffsets pairs the two once every
 * section exists. Every per-model section reads only the first geometry of each model.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip.Compression;
using Model;
using SOLROMEX.Exporters.Shaders;

namespace IV_Model.Exporters{
    /// <summary>
    /// All work happens inside the constructor. The in-memory writer is closed before the
    /// constructor returns, so an instance has no further use once it is built.
    /// </summary>
    public class WBDExporter{
        Model.ModelFile mdl;
        /// <summary>
        /// Holds the uncompressed block. Every recorded position is an offset into this stream, and
        /// compress rewinds it and reads it in full.
        /// </summary>
        BinaryWriter bw;

        /// <summary>
        /// Set to the stream length after the final padding, so it is a multiple of 4096. It is
        /// passed to calculateFlags as an int.
        /// </summary>
        long systemSize;
        /// <summary>
        /// Nothing in this class assigns it, so calculateFlags receives 0 for it.
        /// </summary>
        long graphicSize;
        /// <summary>
        /// Per-model step for each axis, from calcScale. Vertex coordinates are written as position
        /// divided by this value, and writePhBound also stores it in the bound.
        /// </summary>
        Vector4D[] scale;
        /// <summary>
        /// Per-model factor for each axis, from calcQuantization. Multiplying a distance from the
        /// geometry minimum by it gives the 16-bit BVH coordinates.
        /// </summary>
        Vector4D[] m_bvhQuantization;

        /// <summary>
        /// hashInsertOffset and phBoundInsertOffset are where the header wrote its two table
        /// pointers as zero. hashOffset and phBoundOffset are where those tables actually begin.
        /// </summary>
        long hashInsertOffset;
        long hashOffset;
        long phBoundInsertOffset;
        long phBoundOffset;

        /// <summary>
        /// Each per-model pair follows the same scheme, indexed by model. The InsertOffset entry is
        /// the position of a zero pointer inside that model's bound or BVH info. The Offset entry
        /// is the start of the section that pointer must reach.
        /// </summary>
        long[] vertexInsertOffset;
        long[] vertexOffset;

        long[] faceInsertOffset;
        long[] faceOffset;

        /// <summary>
        /// The bound's vertex pointer is patched to point at this list, written by writeVertex2.
        /// </summary>
        long[] vertex2InsertOffset;
        long[] vertex2Offset;

        long[] materialInsertOffset;
        long[] materialOffset;

        long[] bvhInfoInsertOffset;
        long[] bvhInfoOffset;

        /// <summary>
        /// writeBVHInfo sets bvhInsertOffset to the same position as bvhInfoOffset, so the BVH
        /// pointer is the first field of the info block.
        /// </summary>
        long[] bvhInsertOffset;
        long[] bvhOffset;

        long[] bvhSplitOffset;
        long[] bvhSplitInsertOffset;

        /// <summary>
        /// phBoundsOffsets holds the start of each model's bound and feeds the pointer table.
        /// phBoundsInsertOffsets is only allocated.
        /// </summary>
        long[] phBoundsInsertOffsets;
        long[] phBoundsOffsets;
        string path = "";

        /// <summary>
        /// The order of calls matters. The arrays must exist before preCalcSettings fills scale and
        /// quantization, and those must be ready before any section uses them. All positions must
        /// be recorded before replaceOffsets, and patching must finish before compressAndSave reads
        /// the stream.
        /// </summary>
        public WBDExporter(Model.ModelFile mdl, string path){
            this.mdl = mdl;
            this.path = path;
            bw = new BinaryWriter(new MemoryStream());
            initArrayOffsets();
            preCalcSettings();
            writeSystemBlock();
            replaceOffsets();
            compressAndSave();
            bw.Close();
        }

        /// <summary>
        /// Runs for every model before anything is written. calcScale and calcQuantization read
        /// mdl.models[i].bounds, so calculateBounds is called ahead of them.
        /// </summary>
        private void preCalcSettings(){
            for (int i = 0; i < mdl.models.Count; i++){
                mdl.models[i].geometrys[0].FindNeighbourPolys();
                mdl.models[i].calculateBounds();
                calcScale(i);
                calcQuantization(i);
                mdl.models[i].geometrys[0].calculatePolyBounds();
            }
        }

        /// <summary>
        /// Chooses for each axis the smallest step at which both the maximum bound, divided by
        /// 32767, and the minimum bound, divided by -32768, fit into 16 bits.
        /// </summary>
        private void calcScale(int geoID){
           float x;
           float y;
           float z = 0;

            var diffX = mdl.models[geoID].bounds.boundsMaxX / 32767;
            var diffX2 = mdl.models[geoID].bounds.boundsMinX / (-32768);
            // Worked example: boundsMaxX 10 and boundsMinX -20 give diffX ≈ 0.000305 and diffX2 ≈
            // 0.000610, so x ≈ 0.000610, and -20 divided by x is about -32768. With a positive
            // minimum, diffX2 is negative and the ratio based on the maximum wins.
            if (diffX > diffX2){
                x = diffX;
            } else{
                x = diffX2;
            }

            var diffY = mdl.models[geoID].bounds.boundsMaxY / 32767;
            var diffY2 = mdl.models[geoID].bounds.boundsMinY / (-32768);
            if (diffY > diffY2){
                y = diffY;
            } else{
                y = diffY2;
            }

            var diffZ = mdl.models[geoID].bounds.boundsMaxZ / 32767;
            var diffZ2 = mdl.models[geoID].bounds.boundsMinZ / (-32768);
            if (diffZ > (diffZ2)){
                z = diffZ;
            } else{
                z = diffZ2;
            }
             
            // w is always 0.
            scale[geoID] = new Vector4D(x, y, z, 0.0f);
        }

        /// <summary>
        /// Maps half of the model's extent on each axis to 32767. For example, max 10 and min -20
        /// give a half-extent of 15, so the factor is 32767 / 15 ≈ 2184.5.
        /// </summary>
        private void calcQuantization(int geoID){
            m_bvhQuantization[geoID] = new Vector4D(0.0f, 0.0f, 0.0f, 0.0f);
            m_bvhQuantization[geoID].x = 32767.0f / ((mdl.models[geoID].bounds.boundsMaxX - mdl.models[geoID].bounds.boundsMinX)/2);
            m_bvhQuantization[geoID].y = 32767.0f / ((mdl.models[geoID].bounds.boundsMaxY - mdl.models[geoID].bounds.boundsMinY)/2);
            m_bvhQuantization[geoID].z = 32767.0f / ((mdl.models[geoID].bounds.boundsMaxZ - mdl.models[geoID].bounds.boundsMinZ)/2);
        }

        /// <summary>
        /// Every array is sized to the model count and indexed by the model's position in
        /// mdl.models. Nothing else may use these arrays before this runs.
        /// </summary>
        private void initArrayOffsets(){
            phBoundsOffsets = new long[mdl.models.Count];
            phBoundsInsertOffsets = new long[mdl.models.Count];

            vertexInsertOffset = new long[mdl.models.Count];
            vertexOffset = new long[mdl.models.Count];

            faceInsertOffset = new long[mdl.models.Count];
            faceOffset = new long[mdl.models.Count];

            vertex2InsertOffset = new long[mdl.models.Count];
            vertex2Offset = new long[mdl.models.Count];

            materialInsertOffset = new long[mdl.models.Count];
            materialOffset = new long[mdl.models.Count];

            bvhInfoInsertOffset = new long[mdl.models.Count];
            bvhInfoOffset = new long[mdl.models.Count];

            bvhInsertOffset = new long[mdl.models.Count];
            bvhOffset = new long[mdl.models.Count];

            bvhSplitInsertOffset = new long[mdl.models.Count];
            bvhSplitOffset = new long[mdl.models.Count];

            scale = new Vector4D[mdl.models.Count];
            m_bvhQuantization = new Vector4D[mdl.models.Count];
        }

        /// <summary>
        /// Layout: a header, then zero pointers to the hash table and the bound-pointer table with
        /// their counts, padding to 560, one run of sections per model, the hash table, the pointer
        /// table, and 0xCD padding up to a 4 KB boundary.
        /// </summary>
        private void writeSystemBlock(){
            //BlockHeader
            bw.Write((uint)6902624);
            ResourceLib.Common.ResourceFunctions.writeOffset(bw, 32);
            bw.Write((uint)0);
            bw.Write((uint)1);

            //LocalHashTable
            hashInsertOffset = bw.BaseStream.Position;
            // The position of this zero pointer was just saved in hashInsertOffset; replaceOffsets
            // later fills in the start of the hash table.
            ResourceLib.Common.ResourceFunctions.writeOffset(bw, 0);
            // Model count written twice as ushorts, here and for the pointer array below.
            bw.Write((ushort)mdl.models.Count);
            bw.Write((ushort)mdl.models.Count);

            //LocalPtrArray
            phBoundInsertOffset = bw.BaseStream.Position;
            // Saved in phBoundInsertOffset and later patched to the start of the pointer table
            // that writePhBoundsOffsets writes.
            ResourceLib.Common.ResourceFunctions.writeOffset(bw, 0);

            bw.Write((ushort)mdl.models.Count);
            bw.Write((ushort)mdl.models.Count);

            bw.Write((uint)0); //unknown
            // Pads with the helper up to absolute position 32 + 528 = 560, where the first bound
            // begins.
            ResourceLib.Common.ResourceFunctions.addPaddingTillOffset(bw, 32 + 528);

            //save all phBound offsets
            for (int i = 0; i < mdl.models.Count; i++){
                // Kept so that writePhBoundsOffsets can emit this model's bound start into the
                // pointer table.
                phBoundsOffsets[i] = (bw.BaseStream.Position);
                writePhBound(i);

                // Sixteen 0xCD bytes separate the bound from its polygon section.
                bw.Write((uint)0xCDCDCDCD);
                bw.Write((uint)0xCDCDCDCD);
                bw.Write((uint)0xCDCDCDCD);
                bw.Write((uint)0xCDCDCDCD);
             
                // Each writer records its own start. The bound just written holds zero pointers to
                // these sections, and replaceOffsets fills them only after the loop, so the order
                // between sections does not affect the patching.
                writePolys(i);
                writeVertex2(i);
                writeBVH(i);
                writeBVHInfo(i);
                writeMaterials(i);
                writeBVHSplits(i);
            }
            
            //write hashes
            writeHashes();

            //write phBoundOffsets
            writePhBoundsOffsets();

            // add padding untill 4kb
            while (bw.BaseStream.Position % 4096 != 0){
                // Aligns to an even position first so the ushort writes can land exactly on the
                // boundary. From 4093: one byte gives 4094, one ushort gives 4096, and the loop
                // stops.
                if (bw.BaseStream.Position%2==1){
                   bw.Write((byte)205);
                }
                // 205 is 0xCD, so the value written is 0xCDCD.
                bw.Write((ushort)(205+(205<<8)));
            }
            // Recorded after padding, so the size covers the filler bytes.
            systemSize = bw.BaseStream.Position;
        }

        /// <summary>
        /// Writes a root box followed by one 16-byte box per polygon, all quantized relative to the
        /// geometry minimum. In the minimum row each bound is subtracted from itself, so those
        /// three shorts are always 0. The maximum row is extent × factor.
        /// </summary>
        private void writeBVH(int modelID){
            bvhOffset[modelID] = (bw.BaseStream.Position);
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX)*m_bvhQuantization[modelID].x)); //BoundsMinX
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY)*m_bvhQuantization[modelID].y)); //BoundsMinY
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ)*m_bvhQuantization[modelID].z)); //BoundsMinZ

            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization[modelID].x)); //BoundsMaxX
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization[modelID].y)); //BoundsMaxY
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization[modelID].z)); //BoundsMaxZ

            // One block per polygon, so the block count equals the polygon count.
            short blockCount = (short)mdl.models[modelID].geometrys[0].polys.Count;
            bw.Write(blockCount); //blockcount

            //padding
            bw.Write(((byte)0));
            bw.Write((byte)205);//padding 

            //AABB blocks
            for (int i = 0; i < mdl.models[modelID].geometrys[0].polys.Count; i++){
                // Example: a polygon minimum 5 units above the geometry minimum, with factor
                // 2184.5, gives 10922.5, which the cast truncates to 10922.
                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMinX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization[modelID].x));
                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMinY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization[modelID].y));
                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMinZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization[modelID].z));

                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMaxX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization[modelID].x));
                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMaxY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization[modelID].y));
                bw.Write((short)((mdl.models[modelID].geometrys[0].polys[i].bounds.boundsMaxZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization[modelID].z));

                // Blocks are written in polygon order, so block i names polygon i, with a count of
                // 1.
                bw.Write((short)i); //polyid
                bw.Write(((byte)1));//count
                //padding
                bw.Write((byte)205);
            }

            // A fixed 16-byte trailer follows the blocks.
            bw.Write((uint)0xCDCDCDCD);
            bw.Write((uint)0xCDCDCDCD);
            bw.Write((uint)0xCDCDCDCD);

            bw.Write((ushort)1);
            bw.Write((byte)0);
            bw.Write((byte)205);
        }

        /// <summary>
        /// Begins the BVH info. Its first field is the BVH pointer, the next two fields are derived
        /// from the polygon count, and the unquantized bounds and quantization factors follow.
        /// </summary>
        private void writeBVHInfo(int modelID){
            bvhInfoOffset[modelID] = (bw.BaseStream.Position);
            bvhInsertOffset[modelID] = (bw.BaseStream.Position);
            ResourceLib.Common.ResourceFunctions.writeOffset(bw, 0);//bvh offset
            
            // With 100 polygons this writes 101, and the next line writes 102.
            bw.Write((uint)(mdl.models[modelID].geometrys[0].polys.Count+1));//unknown int FirstChild
            bw.Write((uint)(mdl.models[modelID].geometrys[0].polys.Count + 2));//bvh maxentrycount
            bw.Write((uint)0xCDCDCDCD);//unknown

            // Geometry bounds as raw floats. Each three-float row is padded to 16 bytes with the
            // same fixed int.
            bw.Write((float)mdl.models[modelID].geometrys[0].boundInfo.boundsMinX);
            bw.Write((float)mdl.models[modelID].geometrys[0].boundInfo.boundsMinY);
            bw.Write((float)mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ);
            bw.Write(0x7F800001);

            bw.Write((float)mdl.models[modelID].geometrys[0].boundInfo.boundsMaxX);
            bw.Write((float)mdl.models[modelID].geometrys[0].boundInfo.boundsMaxY);
            bw.Write((float)mdl.models[modelID].geometrys[0].boundInfo.boundsMaxZ);
            bw.Write(0x7F800001);

            // The same per-axis factors that writeBVH and writeBVHSplits multiplied by.
            bw.Write(m_bvhQuantization[modelID].x);
            bw.Write(m_bvhQuantization[modelID].y);
            bw.Write(m_bvhQuantization[modelID].z);
            bw.Write(0x7F800001);

            // Fixed constants, not taken from the model.
            bw.Write((float)0.0002419469519379735f);
            bw.Write((float)0.0001397157596284524f);
            bw.Write((float)0.0000001873283818278427f);
            bw.Write(0x7F800001);

            // Patched to the start of this model's writeBVHSplits output.
            bvhSplitInsertOffset[modelID] = bw.BaseStream.Position;
            ResourceLib.Common.ResourceFunctions.writeOffset(bw, 0); //nullptr by default (null)
            bw.Write((ushort)1);//unknown
            bw.Write((ushort)1);//unknown
            bw.Write((uint)0xCDCDCDCD);//unknown
            bw.Write((uint)0xCDCDCDCD);//unknown
        }

        /// <summary>
        /// Repeats writeBVH's root box, with minimum 0 and maximum extent × factor, then 0 and the
        /// polygon count plus 1. For 100 polygons that is 101, the same value as the first count in
        /// the BVH info.
        /// </summary>
        private void writeBVHSplits(int modelID){
            bvhSplitOffset[modelID] = bw.BaseStream.Position;
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization[modelID].x)); //BoundsMinX
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization[modelID].y)); //BoundsMinY
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization[modelID].z)); //BoundsMinZ

            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxX - mdl.models[modelID].geometrys[0].boundInfo.boundsMinX) * m_bvhQuantization[modelID].x)); //BoundsMaxX
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxY - mdl.models[modelID].geometrys[0].boundInfo.boundsMinY) * m_bvhQuantization[modelID].y)); //BoundsMaxY
            bw.Write((short)((mdl.models[modelID].geometrys[0].boundInfo.boundsMaxZ - mdl.models[modelID].geometrys[0].boundInfo.boundsMinZ) * m_bvhQuantization[modelID].z)); //BoundsMaxZ

            bw.Write((ushort)0);
            bw.Write((ushort)(mdl.models[modelID].geometrys[0].polys.Count+1));
        }

        /// <summary>
        /// One pointer per model in model order, using bound starts cast to uint. Entry i therefore
        /// pairs with hash i from writeHashes.
        /// </summary>
        private void writePhBoundsOffsets(){
            phBoundOffset = bw.BaseStream.Position;
            for (int i = 0; i < mdl.models.Count; i++){
                ResourceLib.Common.ResourceFunctions.writeOffset(bw, (uint) phBoundsOffsets[i]);
            }
            ResourceLib.Common.ResourceFunctions.addPaddingToRow(bw);
        }

        /// <summary>
        /// One 32-bit hash of each model name, in model order, then padding to a row through the
        /// helper.
        /// </summary>
        private void writeHashes(){
            hashOffset = bw.BaseStream.Position;
            for (int i = 0; i < mdl.models.Count; i++){
                bw.Write((uint) ResourceLib.Common.ResourceFunctions.genHash(mdl.models[i].name));
            }
            ResourceLib.Common.ResourceFunctions.addPaddingToRow(bw);
        }

        /// <summary>
        /// Every model gets the same single 4-byte material entry, whatever its polygons are.
        /// </summary>
        private void writeMaterials(int modelID){
            materialOffset[modelID] = bw.BaseStream.Position;

            bw.Write(((byte)3)); //noise map
            bw.Write(((byte)17)); //surface material
            bw.Write(((byte)0));//unknown material
            bw.Write(((byte)0));//unknown material

            ResourceLib.Common.ResourceFunctions.addPaddingToRow(bw);
        }

        /// <summary>
        /// Per polygon: the normal as three floats, 4 bytes derived from normLength, vertex indices
        /// A, B and C, a zero ushort, three neighbour polygon indices, then 0xFFFF.
        /// </summary>
        private void writePolys(int modelID){
            faceOffset[modelID] = bw.BaseStream.Position;
            for (int i = 0; i < mdl.models[modelID].geometrys[0].polys.Count; i++){
                bw.Write((float) mdl.models[modelID].geometrys[0].polys[i].normX);
                bw.Write((float) mdl.models[modelID].geometrys[0].polys[i].normY);
                bw.Write((float) mdl.models[modelID].geometrys[0].polys[i].normZ);

                bw.Write((byte) 0); //1empty byte since its a short.
                // BitConverter uses the machine's byte order. Only bytes 1 to 3 follow the zero
                // byte, so byte 0 of that representation is dropped.
                var lenBytes = BitConverter.GetBytes(mdl.models[modelID].geometrys[0].polys[i].normLength);
                bw.Write(lenBytes[1]);
                bw.Write(lenBytes[2]);
                bw.Write(lenBytes[3]);

                bw.Write(mdl.models[modelID].geometrys[0].polys[i].A);
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].B);
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].C);

              
                bw.Write((ushort)0);//flag?

                // These values are filled when preCalcSettings calls FindNeighbourPolys on this
                // geometry before any write.
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].neighBourPolyA);
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].neighBourPolyB);
                bw.Write(mdl.models[modelID].geometrys[0].polys[i].neighBourPolyC);

                bw.Write((ushort)0xFFFF);
            }
            ResourceLib.Common.ResourceFunctions.addPaddingToRow(bw);
        }

        private void writeVertex(int modelID){
            vertexOffset[modelID] = bw.BaseStream.Position;
            for (int i = 0; i < mdl.models[modelID].geometrys[0].verts.Count; i++){
                bw.Write((ushort) (mdl.models[modelID].geometrys[0].verts[i].posX/scale[modelID].x));
                bw.Write((ushort) (mdl.models[modelID].geometrys[0].verts[i].posY / scale[modelID].y));
                bw.Write((ushort) (mdl.models[modelID].geometrys[0].verts[i].posZ / scale[modelID].z));
            }
            ResourceLib.Common.ResourceFunctions.addPaddingToRow(bw);
        }

        /// <summary>
        /// Writes three ushorts per vertex, position divided by scale. With scale 20/32768 ≈
        /// 0.00061035, posX 5 becomes 8192. The list is then padded to a row.
        /// </summary>
        private void writeVertex2(int modelID){
            vertex2Offset[modelID] = bw.BaseStream.Position;
            for (int i = 0; i < mdl.models[modelID].geometrys[0].verts.Count; i++){
                bw.Write((ushort)(mdl.models[modelID].geometrys[0].verts[i].posX / scale[modelID].x));
                bw.Write((ushort)(mdl.models[modelID].geometrys[0].verts[i].posY / scale[modelID].y));
                bw.Write((ushort)(mdl.models[modelID].geometrys[0].verts[i].posZ / scale[modelID].z));
            }
            ResourceLib.Common.ResourceFunctions.addPaddingToRow(bw);
        }

        /// <summary>
        /// Writes a fixed header and type bytes, then bounds with the maximum row before the
        /// minimum row, the sphere centre, and fixed rows. Zero pointers follow, to polygons,
        /// vertices, materials and BVH info, each position saved for replaceOffsets.
        /// </summary>
        private void writePhBound(int modelID){
            bw.Write((uint) 6925044); //Header

            bw.Write((byte)10);   // ISphere
            bw.Write((byte)1);   // OBB
            bw.Write((byte)1);   // AABB
            bw.Write((byte)0);   // Unset

            bw.Write((float)3.35922);//r4 volume
            bw.Write((float)3.3612323);//r4 margin

            bw.Write(mdl.models[modelID].bounds.boundsMaxX);
            bw.Write(mdl.models[modelID].bounds.boundsMaxY);
            bw.Write(mdl.models[modelID].bounds.boundsMaxZ);
            bw.Write((int)0x7F800001);

            bw.Write(mdl.models[modelID].bounds.boundsMinX);
            bw.Write(mdl.models[modelID].bounds.boundsMinY);
            bw.Write(mdl.models[modelID].bounds.boundsMinZ);
            bw.Write((int)0x7F800001);

            bw.Write(mdl.models[modelID].bounds.sphereX);
            bw.Write(mdl.models[modelID].bounds.sphereY);
            bw.Write(mdl.models[modelID].bounds.sphereZ);
            bw.Write((int)0x7F800001);

            bw.Write(0f);
            bw.Write(0f);
            bw.Write(0f);
            bw.Write((int)0x7F800001);

            bw.Write((uint)0xB8EAC443);
            bw.Write((uint)0x00000000);
            bw.Write((uint)0x3B03C4C4);
            bw.Write((int)0x7F800001);

            //materialFlagSetHigh
            bw.Write((uint)0xFF7FFFFF);
            bw.Write((uint)0xFF7FFFFF);
            bw.Write((uint)0xFF7FFFFF);
            bw.Write((uint)0xFF7FFFFF);

            //materialFlagSetLow
            bw.Write((uint)0x3BA3D70A);
            bw.Write((uint)0x3BA3D70A);
            bw.Write((uint)0x3BA3D70A);

            // Only geometrys[0] is written, so the geometry count is always 1.
            bw.Write(((uint)1)); //geo Count
            bw.Write(((uint)0));//unknown
            bw.Write(((uint)0));//unknown
            bw.Write(((uint)0));//unknown

            // Patched to faceOffset[modelID], the start of writePolys' output.
            faceInsertOffset[modelID] = bw.BaseStream.Position;
            ResourceLib.Common.ResourceFunctions.writeOffset(bw, 0); //Poly offset

            // The step that vertex positions were divided by, so the shorts can be scaled back.
            bw.Write(scale[modelID].x);
            bw.Write(scale[modelID].y);
            bw.Write(scale[modelID].z);
            bw.Write((int)0x7F800001);

            bw.Write((float) 0);
            bw.Write((float) 0);
            bw.Write((float) 0);
            bw.Write((int) 0x7F800001);

            // Patched to the start of writeVertex2's output.
            vertex2InsertOffset[modelID] = bw.BaseStream.Position;
            ResourceLib.Common.ResourceFunctions.writeOffset(bw, 0);
            bw.Write(((uint) 0));//unknown
            bw.Write(((byte) 1));//unknown
            bw.Write(((byte)205));//CDCD padding
            bw.Write(((byte)205));//CDCD padding
            bw.Write(((byte)205));//CDCD padding
            bw.Write((uint) 0xFFFFFFFF);//unknown
            bw.Write((uint) 0x00000000);//unknown
            bw.Write((uint) 0x00000000);//unknown

            // These counts size the vertex and polygon sections that the pointers above refer to.
            bw.Write((uint) mdl.models[modelID].geometrys[0].verts.Count); //vertexCount
            bw.Write((uint) mdl.models[modelID].geometrys[0].polys.Count); //facecount

            // Patched to the start of writeMaterials' output.
            materialInsertOffset[modelID] = bw.BaseStream.Position;
            ResourceLib.Common.ResourceFunctions.writeOffset(bw, 0); //material offset
            bw.Write(((uint)0)); //subblockoffset materials
            bw.Write(((uint)1)); //subblockoffset materials
            bw.Write(((uint)0)); //unknown

            // Patched to bvhInfoOffset, the start of writeBVHInfo's output.
            bvhInfoInsertOffset[modelID] = bw.BaseStream.Position;
            ResourceLib.Common.ResourceFunctions.writeOffset(bw, 0); //BVH info offset
            bw.Write(((uint)0)); //unknown
            bw.Write(((uint)0)); //unknown
            bw.Write(((uint)0)); //unknown
        }

        /// <summary>
        /// Passes each saved placeholder position, with the section start it must hold, to
        /// replaceOffset. It runs only after writeSystemBlock, when every Offset value has been
        /// set.
        /// </summary>
        private void replaceOffsets(){
            ResourceLib.Common.ResourceFunctions.replaceOffset(bw, hashInsertOffset, hashOffset);
            ResourceLib.Common.ResourceFunctions.replaceOffset(bw, phBoundInsertOffset, phBoundOffset);

            // Six pointers per model: polygons, vertices, materials, BVH info, BVH (the first
            // field of the BVH info) and BVH splits.
            for (int i = 0; i < mdl.models.Count; i++){
                //bvh offsets recalculation
                ResourceLib.Common.ResourceFunctions.replaceOffset(bw, faceInsertOffset[i], faceOffset[i]);
                ResourceLib.Common.ResourceFunctions.replaceOffset(bw, vertex2InsertOffset[i], vertex2Offset[i]);
                ResourceLib.Common.ResourceFunctions.replaceOffset(bw, materialInsertOffset[i], materialOffset[i]);
                ResourceLib.Common.ResourceFunctions.replaceOffset(bw, bvhInfoInsertOffset[i], bvhInfoOffset[i]);
                ResourceLib.Common.ResourceFunctions.replaceOffset(bw, bvhInsertOffset[i], bvhOffset[i]);
                ResourceLib.Common.ResourceFunctions.replaceOffset(bw, bvhSplitInsertOffset[i], bvhSplitOffset[i]);
            }
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file at path. The output is three ints, with
        /// flags computed from systemSize and graphicSize, then a fixed ushort, then the compressed
        /// bytes.
        /// </summary>
        private void compressAndSave(){
            BinaryWriter fs = new BinaryWriter(new FileStream(path, FileMode.Create));
            fs.Write(0x05435352);
            fs.Write(0x20);
            fs.Write(ResourceLib.Common.ResourceFunctions.calculateFlags((int) systemSize,(int) graphicSize));
            // Written just before the compressed bytes, which begin after compress drops its first
            // two.
            fs.Write((ushort) 0xDA78);
            // Reads the whole in-memory stream from position 0, so the offsets must already be
            // patched.
            var data = compress(bw.BaseStream);
            fs.Flush();
            for (int i = 0; i < data.Length; i++){
                fs.Write(data[i]);
            }
            fs.Close();
        }

        /// <summary>
        /// Reads the stream in full, deflates it at level 1 with the zlib wrapper, and returns the
        /// bytes that follow the first two. The trailing zlib footer is kept.
        /// </summary>
        public byte[] compress(Stream source){
            source.Seek(0, SeekOrigin.Begin);
            var data = new byte[source.Length];
            source.Read(data, 0, data.Length);
            // The output buffer is the input length plus 50 bytes, and a single Deflate call fills
            // it.
            byte[] compressData = new byte[source.Length + 50];
            var deflater = new Deflater(1, false);
            deflater.SetInput(data, 0, data.Length);
            deflater.Finish();
            deflater.Deflate(compressData);
            // TotalOut is the number of bytes that Deflate produced, so the copy below covers
            // exactly those.
            var size = deflater.TotalOut;
            deflater.Reset();
            var shortData = new byte[size - 2];
            // Drops the first 2 bytes, the zlib header emitted because the Deflater is created
            // with noZlibHeaderOrFooter=false.
            for (int i = 2; i < size; i++){
                shortData[i - 2] = compressData[i];
            }
            return shortData;
        }
    }
}

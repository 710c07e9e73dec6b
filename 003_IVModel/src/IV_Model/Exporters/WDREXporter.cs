/*
 * Turns the first model of a ModelFile into a compressed resource file, all from the constructor.
 * It first writes a system block of headers, shader records, geometry and buffer descriptors and
 * pointer tables, then a graphics block of raw vertex and index data, and finally the compressed
 * result on disk. A pointer whose target is not yet written goes out as a zero placeholder, and
 * its position is kept in an ...InsertOffset field. The target's position is kept in the matching
 * ...Offset field once that data is written. replaceOffsets joins each pair after both blocks
 * exist, so it must run last before saving. Only models[0] is ever read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ResourceLib.Common;
using SOLROMEX.Exporters.Shaders;

namespace IV_Model.Exporters
{
    public class WDRExporter
    {
        // Main reference
        public Model.ModelFile mdl;
        /// <summary>
        /// Writes into an in-memory stream so that earlier placeholders can be patched and the
        /// whole image compressed before anything reaches disk.
        /// </summary>
        public BinaryWriter bw;

        // Output path
        private string path = "";

        // Variables for offsets
        private long systemSize, graphicsSize;
        /// <summary>
        /// Start position of each shader record, indexed like models[0].shaders and copied into the
        /// shader collection table.
        /// </summary>
        private long[] shaderOffsets;
        /// <summary>
        /// Start of the bounding-sphere list. It is recorded before writeModel runs because
        /// writeModel writes it as a direct pointer rather than a placeholder.
        /// </summary>
        private long unknownVectorOffset;
        /// <summary>
        /// Each Insert/Offset pair holds two positions: where the zero placeholder sits and where
        /// the data it must point to begins. replaceOffsets joins them.
        /// </summary>
        private long shaderGroupInsertOffset, shaderGroupOffset;
        private long modelCollectionInsertOffset, modelCollectionOffset;
        private long lightsInsertOffset, lightsOffset;
        private long shaderCollectionInsertOffset, shaderCollectionOffset;
        private long vertexDeclFlagsInsertOffset, vertexDeclFlagsOffset;
        private long data3InsertOffset, data3Offset;
        private long geometryColInsertOffset, geometryColOffset;
        private long materialMappingInsertOffset, materialMappingOffset;
        private long modelColInsertOffset, modelColOffset;

        private long[] textureInsertOffsets, textureOffsets;
        private long[] vertexDeclInsertOffsets, vertexDeclOffsets;
        /// <summary>
        /// Two placeholder positions per geometry in its vertex buffer header, both patched with
        /// the same vertex data offset.
        /// </summary>
        private long[][] vertexInsertOffsets;
        /// <summary>
        /// Vertex and index data offsets are relative to the start of the graphics block
        /// (systemSize), unlike the absolute positions used for system block pointers.
        /// </summary>
        private long[] vertexOffsets;
        private long[] indexInsertOffsets, indexOffsets;
        private long[] vertexBufferInsertOffsets, vertexBufferOffsets;
        private long[] indexBufferInsertOffsets, indexBufferOffsets;

        /// <summary>
        /// Appended in write order, so entry i belongs to geometry i because writeGeometry is
        /// called in geometry order; modelOffset gets its single entry from writeModel.
        /// </summary>
        private List<long> geometryOffset = new List<long>();
        private List<long> modelOffset = new List<long>();

        // Class contructor
        public WDRExporter(Model.ModelFile mdl, string path)
        {
            this.path = path;
            this.mdl = mdl;
            // The call order below is required. The arrays must exist before any writer indexes
            // them, and both blocks must be written before replaceOffsets can patch them.
            // compressAndSave then reads the finished stream, and closing bw afterwards also
            // closes the memory stream.
            bw = new BinaryWriter(new MemoryStream());

            // Init offset arrays
            initArrayOffsets();

            // Write System Block
            writeSystemBlock();

            // Write Graphics Block
            writeGraphicsBlock();

            // Replace Offsets
            replaceOffsets();

            // Save to Disk
            compressAndSave();

            // Close bw
            bw.Close();
        }
        /// <summary>
        /// Sizes every per-shader and per-geometry array from models[0], so models must hold at
        /// least one entry and every writer must stay within these counts.
        /// </summary>
        private void initArrayOffsets()
        {
            // Initialize all arrays for exporting
            textureInsertOffsets = new long[mdl.models[0].shaders.Count];
            textureOffsets = new long[mdl.models[0].shaders.Count];

            // One vertex declaration per geometry, indexed by geometry in writeVertexBuffer and
            // replaceOffsets.
            vertexDeclInsertOffsets = new long[mdl.models[0].geometrys.Count];
            vertexDeclOffsets = new long[mdl.models[0].geometrys.Count];

            shaderOffsets = new long[mdl.models[0].shaders.Count];
            // Jagged array: each geometry gets two slots, one for each of the two vertex data
            // placeholders in its vertex buffer header.
            vertexInsertOffsets = new long[mdl.models[0].geometrys.Count][];
            for (int i = 0; i < vertexInsertOffsets.Length; i++)
            {
                vertexInsertOffsets[i] = new long[2];
            }
            vertexOffsets = new long[mdl.models[0].geometrys.Count];

           indexInsertOffsets = new long[mdl.models[0].geometrys.Count];
           indexOffsets = new long[mdl.models[0].geometrys.Count];

           vertexBufferInsertOffsets = new long[mdl.models[0].geometrys.Count];
           vertexBufferOffsets = new long[mdl.models[0].geometrys.Count];

           indexBufferInsertOffsets = new long[mdl.models[0].geometrys.Count];
           indexBufferOffsets = new long[mdl.models[0].geometrys.Count];
        }
        /// <summary>
        /// Writes the whole system block in a fixed sequence. Each section records its own start
        /// before writing, and later sections use positions taken by earlier ones, so the order of
        /// calls here must be kept.
        /// </summary>
        private void writeSystemBlock()
        {
            writeHeader();

            write2DFX();

            writeShaderGroup();

            // Write shaders
            for (int i = 0; i < mdl.models[0].shaders.Count; i++)
            {
                // Recorded before the shader is written so the shader collection can point at its
                // start.
                shaderOffsets[i] = bw.BaseStream.Position;

                #region Shader folder check
                // Picks one of seven shader classes from which of the normal, specular and
                // environment map names are non-empty. A normal map without a specular map selects
                // gta_normal whether or not an environment map is set; for example, normal and
                // environment set with specular empty gives gta_normal.
                if (mdl.models[0].shaders[i].normMapName != "")
                {
                    if (mdl.models[0].shaders[i].specMapName != "")
                    {
                        if (mdl.models[0].shaders[i].envMapName != "")
                        {
                            //N_S_R
                            ExportShader.exportShader(bw, new gta_normal_spec_reflect(mdl, i));
                        }
                        else
                        {
                            //N_S
                            ExportShader.exportShader(bw, new gta_normal_spec(mdl, i));
                        }
                    }
                    else
                    {
                        // N
                        ExportShader.exportShader(bw, new gta_normal(mdl, i));
                    }
                }
                else if (mdl.models[0].shaders[i].specMapName != "")
                {
                    if (mdl.models[0].shaders[i].envMapName != "")
                    {
                        // S_R
                        ExportShader.exportShader(bw, new gta_spec_reflect(mdl, i));
                    }
                    else
                    {
                        // S
                        ExportShader.exportShader(bw, new gta_spec(mdl, i));
                    }
                }
                else if (mdl.models[0].shaders[i].envMapName != "")
                {
                    // R
                    ExportShader.exportShader(bw, new gta_reflect(mdl, i));
                }
                else
                {
                    // D
                    ExportShader.exportShader(bw, new gta_default(mdl, i));
                }
                #endregion

            }

            // Write geometries to system block
            for (int i = 0; i < mdl.models[0].geometrys.Count; i++)
            {
                // Each pass fills per-geometry position arrays that replaceOffsets later pairs by
                // index. All geometry records come first, then all vertex buffer headers, then all
                // index buffer headers.
                writeGeometry(i);
            }

            // Write Vertex Buffers to system block
            for (int i = 0; i < mdl.models[0].geometrys.Count; i++)
            {
                writeVertexBuffer(i);
            }

            // Write Index Buffers to system block
            for (int i = 0; i < mdl.models[0].geometrys.Count; i++)
            {
                writeIndexBuffer(i);
            }

            // Captured before writeModel, which emits this position directly. With two or more
            // geometries the list is one model-wide sphere followed by one sphere per geometry;
            // otherwise only the per-geometry spheres are written. ModelData.Read expects the same
            // geoCount + 1 or geoCount entries; for example, three geometries give four entries.
            unknownVectorOffset = bw.BaseStream.Position;
          
            // Write unknown coords
            if (mdl.models[0].geometrys.Count > 1)
            {
                bw.Write(mdl.models[0].bounds.sphereX);
                bw.Write(mdl.models[0].bounds.sphereY);
                bw.Write(mdl.models[0].bounds.sphereZ);
                bw.Write(mdl.models[0].bounds.sphereW);
            }
            for (int i = 0; i < mdl.models[0].geometrys.Count; i++)
			{
                bw.Write(mdl.models[0].geometrys[i].boundInfo.sphereX);
                bw.Write(mdl.models[0].geometrys[i].boundInfo.sphereY);
                bw.Write(mdl.models[0].geometrys[i].boundInfo.sphereZ);
                bw.Write(mdl.models[0].geometrys[i].boundInfo.sphereW);
			}

            writeModel();
           
            // Write vertex declaration
            for (int i = 0; i < mdl.models[0].geometrys.Count; i++)
            {
                vertexDeclOffsets[i] = bw.BaseStream.Position;
                // Its content depends on whether the geometry's shader has a normal map, matching
                // the 36- or 52-byte stride written in that geometry's buffer headers.
                writeShaderStuff(i);
            }

            // Write Geometry Collection
            geometryColOffset = bw.BaseStream.Position;
            for (int i = 0; i < mdl.models[0].geometrys.Count; i++)
            {
                // Written directly because every geometry record already exists; geometryOffset[i]
                // lines up with geometry i.
                ResourceFunctions.writeOffset(bw, (uint)geometryOffset[i]);
            }
            ResourceFunctions.addPaddingToRow(bw);


            #region ModelCollection
            // Two levels of indirection. The header's model collection pointer is patched to this
            // position, and the entry here (a placeholder plus the ushort 1 twice) is patched to
            // point at the model pointer table written further down. That table in turn points at
            // the model record. Both recorded positions name the same spot.
            modelCollectionOffset = bw.BaseStream.Position;
            modelColInsertOffset = bw.BaseStream.Position;
            ResourceFunctions.writeOffset(bw, 0x0);
            bw.Write((ushort)1);
            bw.Write((ushort)1);
            ResourceFunctions.addPaddingToRow(bw);
            #endregion

            #region Data3Block
            data3Offset = bw.BaseStream.Position;
            // One uint of 1 per shader; the data3 placeholder from writeShaderGroup is patched to
            // this position.
            for (int i = 0; i < mdl.models[0].shaders.Count; i++)
            {
                bw.Write((uint)1);
            }
            ResourceFunctions.addPaddingToRow(bw);
            #endregion

            #region VertexDeclFlags
            vertexDeclFlagsOffset = bw.BaseStream.Position;
            // Writes two uints per shader: 0x4059 when the shader has a normal map and 0x59
            // otherwise, followed by 0x59. The first value equals the one writeShaderStuff writes
            // for a geometry using that shader (16473 = 0x4059, 89 = 0x59).
            for (int i = 0; i < mdl.models[0].shaders.Count; i++)
            {
                if (mdl.models[0].shaders[i].normMapName == "")
                {
                    bw.Write((uint)0x59);
                }
                else
                {
                    bw.Write((uint)0x4059);
                }
                bw.Write((uint)0x59);
            }
            ResourceFunctions.addPaddingToRow(bw);
            #endregion

            #region ShaderCollection
            shaderCollectionOffset = bw.BaseStream.Position;
            // Direct pointers to each shader record, in shader order.
            for (int i = 0; i < mdl.models[0].shaders.Count; i++)
            {
                ResourceFunctions.writeOffset(bw, (uint)shaderOffsets[i]);
            }
               ResourceFunctions.addPaddingToRow(bw);
            #endregion

            #region MaterialMapping
            materialMappingOffset = bw.BaseStream.Position;
            // One ushort per geometry giving its shader index; ModelData.Read loads these back as
            // materialMappings.
            for (int i = 0; i < mdl.models[0].geometrys.Count; i++)
            {
                bw.Write((ushort)mdl.models[0].geometrys[i].shaderIndex);
            }
            ResourceFunctions.addPaddingToRow(bw);
            #endregion

            #region ModelCollection
            modelColOffset = bw.BaseStream.Position;
            // Only one model is written, so the table has a single entry taken from
            // modelOffset[0].
            for (int i = 0; i < 1; i++)
            {
                ResourceFunctions.writeOffset(bw, (uint)modelOffset[i]);
            }
            ResourceFunctions.addPaddingToRow(bw);
            #endregion

            // Pad system block to 4096 bytes
            while (bw.BaseStream.Position % 0x1000 != 0)
            {
                // At an odd position one 0xCD byte goes first so the two-byte fills land on even
                // positions. Once the loop ends the position is a multiple of 0x1000, and
                // systemSize marks where the graphics block starts.
                if (bw.BaseStream.Position % 2 != 0)
                    bw.Write((byte)0xCD);
                bw.Write((ushort)0xCDCD);
            }
            systemSize = bw.BaseStream.Position;


        }
        /// <summary>
        /// Writes a skeleton header from constants in which only the bone count varies; it appears
        /// once as a uint and twice as a ushort.
        /// </summary>
        private void writeSkeleton()
        {
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)mdl.models[0].skeleton.bones.Count);
            bw.Write((uint)0);
            bw.Write((uint)10);
            bw.Write((uint)0); //Bone offset
            bw.Write((ushort)mdl.models[0].skeleton.bones.Count);
            bw.Write((ushort)mdl.models[0].skeleton.bones.Count);
            bw.Write((uint)1);
            bw.Write((uint)0x34CB12BA);
            bw.Write((uint)0);
            bw.Write((uint)0x6B2778);
            bw.Write((uint)0);
            bw.Write((uint)0);
        }
        /// <summary>
        /// Writes one bone record from the bone's position and rotation. Each vector is three
        /// values plus the 32-bit 0x7F800001, an int literal, so each takes 16 bytes. The last bone
        /// in the list gets a zero next-sibling field, and every other bone gets a pointer 224
        /// bytes past its own start.
        /// </summary>
        private void writeBone(int boneID)
        {

            #region Writing Bone

            long curPos = bw.BaseStream.Position;
            bw.Write((uint)0);
            bw.Write((ushort)0);
            bw.Write((ushort)8);
            bw.Write((uint)0);
            if (boneID == mdl.models[0].skeleton.bones.Count - 1) // Next Sibling
            {
                bw.Write((uint)0);
            }
            else
            {
                ResourceFunctions.writeOffset(bw, (uint)(curPos + 224));
            }
            bw.Write((uint)0); // Parent Offset
            bw.Write((uint)0);
            bw.Write((ushort)0);
            bw.Write((ushort)0);
            bw.Write((ushort)0);
            bw.Write((ushort)0);
            bw.Write((uint)0);
            #region Translation Part 1
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].posX);
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].posY);
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].posZ);
            bw.Write(0x7F800001);
            #endregion
            #region Translation Part 2???
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].rotX);
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].rotY);
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].rotZ);
            bw.Write(0x7F800001);
            #endregion
            #region Rotation
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].rotX);
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].rotY);
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].rotZ);
            bw.Write(0x7F800001);
            #endregion
            #region Scale
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write(0x7F800001);
            #endregion
            #region Translation Result
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].posX);
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].posY);
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].posZ);
            bw.Write(0x7F800001);
            #endregion
            #region Rotation Result
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].rotX);
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].rotY);
            bw.Write((float)mdl.models[0].skeleton.bones[boneID].rotZ);
            bw.Write(0x7F800001);
            #endregion
            #region Unused Components
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write(0x7F800001);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write(0x7F800001);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write(0x7F800001);
            #endregion
            #region Translation Min
            // The limits are the fixed values -π and π on every axis, not taken from the bone.
            bw.Write((float)-Math.PI); // -PI
            bw.Write((float)-Math.PI); // -PI
            bw.Write((float)-Math.PI); // -PI
            bw.Write(0x7F800001);
            #endregion
            #region Translation Max
            bw.Write((float)Math.PI); // PI
            bw.Write((float)Math.PI); // PI
            bw.Write((float)Math.PI); // PI
            bw.Write(0x7F800001);
            #endregion
            #region Unused Components
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            #endregion

            #endregion
        }
        /// <summary>
        /// Writes one vertex declaration for geometry geo. Without a normal map on its shader it
        /// writes 89, the ushort 36 and the byte 4; with one it writes 16473, the ushort 52 and the
        /// byte 5. The 36 or 52 matches the vertex size writeBlock produces for that geometry.
        /// </summary>
        public void writeShaderStuff(int geo)
        {
            if (mdl.models[0].shaders[mdl.models[0].geometrys[geo].shaderIndex].normMapName == "")
            {
                bw.Write((uint)89);
                bw.Write((ushort)36);
                bw.Write((byte)0);
                bw.Write((byte)4);
                bw.Write((uint)1436117398);
                bw.Write((uint)1733645653);
            }
            else
            {
                bw.Write((uint)16473);
                bw.Write((ushort)52);
                bw.Write((byte)0);
                bw.Write((byte)5);
                bw.Write((uint)1436117398);
                bw.Write((uint)1733645653);
            }
        }
        /// <summary>
        /// Writes the single model record: placeholders for the geometry collection and material
        /// mapping pointers, and the geometry count twice. It also writes a direct pointer to the
        /// bounding-sphere list, which is why unknownVectorOffset must already be set.
        /// </summary>
        public void writeModel()
        {
            // Write Model
            modelOffset.Add(bw.BaseStream.Position);
            bw.Write(0x6B0234);
            geometryColInsertOffset = bw.BaseStream.Position;
            ResourceFunctions.writeOffset(bw, 0x0);
            bw.Write((ushort)mdl.models[0].geometrys.Count);
            bw.Write((ushort)mdl.models[0].geometrys.Count);
            ResourceFunctions.writeOffset(bw, (uint)unknownVectorOffset);
            materialMappingInsertOffset = bw.BaseStream.Position;
            ResourceFunctions.writeOffset(bw, 0x0);
            bw.Write((ushort)0);
            bw.Write((ushort)0xCD);
            bw.Write((ushort)0);
            bw.Write((ushort)mdl.models[0].geometrys.Count);
            ResourceFunctions.addPaddingToRow(bw);
        }
        /// <summary>
        /// The index count is three per polygon, so 10 polygons give 30. The data pointer is a
        /// placeholder that replaceDataOffset later fills with the index data's graphics-relative
        /// offset, and 32 bytes of 0xCD end the record.
        /// </summary>
        public void writeIndexBuffer(int geo)
        {
            indexBufferOffsets[geo] = bw.BaseStream.Position;
            bw.Write(0x6BB870);
            bw.Write((uint)(mdl.models[0].geometrys[geo].polys.Count * 3));
            indexInsertOffsets[geo] = bw.BaseStream.Position;

            ResourceFunctions.writeDataOffset(bw, 0x0);
            bw.Write((uint)0x0);
            for (int i = 0; i < 32; i++)
            {
                bw.Write((byte)0xCD);
            }
        }
        /// <summary>
        /// The vertex count is cast to ushort, so counts above 65535 wrap. Two vertex data
        /// placeholders and one declaration placeholder are recorded, with a stride of 36 or 52
        /// written between them depending on the shader's normal map, matching writeBlock.
        /// </summary>
        public void writeVertexBuffer(int geo)
        {
            vertexBufferOffsets[geo] = bw.BaseStream.Position;
            bw.Write(0x6BBAD8);
            bw.Write((ushort)mdl.models[0].geometrys[geo].verts.Count);
            bw.Write((ushort)0);
            // First of the two vertex data slots. The second is taken after the declaration
            // placeholder, and both receive the same offset.
            vertexInsertOffsets[geo][0] = bw.BaseStream.Position;
            bw.Write((uint)0);
            if (mdl.models[0].shaders[mdl.models[0].geometrys[geo].shaderIndex].normMapName == "")
                bw.Write((uint)36);
            else
                bw.Write((uint)52);
            vertexDeclInsertOffsets[geo] = bw.BaseStream.Position;
            bw.Write((uint)0);
            bw.Write((uint)0);
            vertexInsertOffsets[geo][1] = bw.BaseStream.Position;
            bw.Write((uint)0);
            bw.Write((uint)0);
            for (int i = 0; i < 32; i++)
            {
                bw.Write((byte)0xCD);
            }
        }
        /// <summary>
        /// Records placeholders for the shader collection, vertex declaration flags and data3
        /// tables, each followed by the shader count twice. All three are patched once
        /// writeSystemBlock has written those tables.
        /// </summary>
        public void writeShaderGroup()
        {
            // Write Shader group
            shaderGroupOffset = bw.BaseStream.Position;
            bw.Write(0x6B1644);
            bw.Write((uint)0); // Group Flags
            shaderCollectionInsertOffset = bw.BaseStream.Position;
            bw.Write((uint)0); // pointer to shader collection
            bw.Write((ushort)mdl.models[0].shaders.Count);
            bw.Write((ushort)mdl.models[0].shaders.Count);

            for (int i = 0; i < 12; i++) { bw.Write((uint)0); }

            vertexDeclFlagsInsertOffset = bw.BaseStream.Position;

            bw.Write((uint)0);
            bw.Write((ushort)mdl.models[0].shaders.Count);
            bw.Write((ushort)mdl.models[0].shaders.Count);

            data3InsertOffset = bw.BaseStream.Position;

            bw.Write((uint)0);
            bw.Write((ushort)mdl.models[0].shaders.Count);
            bw.Write((ushort)mdl.models[0].shaders.Count);
        }
        /// <summary>
        /// The vertex and index buffer pointers are placeholders because those headers are written
        /// after all geometries. Example: 10 triangles and 8 vertices with a normal-mapped shader
        /// give 30 indices, 10 polygons, 8 vertices, the ushort 3 and the stride 52.
        /// </summary>
        public void writeGeometry(int geo)
        {
            // Write geometry
            geometryOffset.Add(bw.BaseStream.Position);
            bw.Write(0x6B48F4);
            bw.Write((uint)0);
            bw.Write((uint)0);
            vertexBufferInsertOffsets[geo] = bw.BaseStream.Position;
            bw.Write((uint)0x0); // vertex buffer offset
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            indexBufferInsertOffsets[geo] = bw.BaseStream.Position;
            bw.Write((uint)0x0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)(mdl.models[0].geometrys[geo].polys.Count * 3));
            bw.Write((uint)mdl.models[0].geometrys[geo].polys.Count);
            bw.Write((ushort)mdl.models[0].geometrys[geo].verts.Count);
            bw.Write((ushort)3);
            bw.Write((uint)0); // 0x0
            if (mdl.models[0].shaders[mdl.models[0].geometrys[geo].shaderIndex].normMapName == "")
                bw.Write((uint)36); //0x24
            else
                bw.Write((uint)52); // 0x34
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            ResourceFunctions.addPaddingToRow(bw);
        }
        /// <summary>
        /// Leaves placeholders for the shader group, model collection and light data pointers. Each
        /// bounds vector is three values plus the 32-bit 0x7F800001, an int literal, so it writes
        /// four bytes.
        /// </summary>
        private void writeHeader()
        {

            // Write file header
            bw.Write(0x695254); // Model type
            ResourceFunctions.writeOffset(bw, 0x90); // Offset to data block
            shaderGroupInsertOffset = bw.BaseStream.Position;
            bw.Write((uint)0); // Pointer to shader group
            bw.Write((uint)0);

            bw.Write(mdl.models[0].bounds.sphereX);
            bw.Write(mdl.models[0].bounds.sphereY);
            bw.Write(mdl.models[0].bounds.sphereZ);
            bw.Write(0x7F800001);

            bw.Write(mdl.models[0].bounds.boundsMinX);
            bw.Write(mdl.models[0].bounds.boundsMinY);
            bw.Write(mdl.models[0].bounds.boundsMinZ);
            bw.Write(0x7F800001);

            bw.Write(mdl.models[0].bounds.boundsMaxX);
            bw.Write(mdl.models[0].bounds.boundsMaxY);
            bw.Write(mdl.models[0].bounds.boundsMaxZ);
            bw.Write(0x7F800001);

            modelCollectionInsertOffset = bw.BaseStream.Position;
            ResourceFunctions.writeOffset(bw, 0);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0);

            bw.Write((float)9999);
            bw.Write((float)9999);
            bw.Write((float)9999);
            bw.Write((float)9999);

            bw.Write((uint)1);
            bw.Write(0xFFFFFFFF);
            bw.Write(0xFFFFFFFF);
            bw.Write(0xFFFFFFFF);
            bw.Write((float)9.437237);
            bw.Write((uint)0);
            bw.Write((uint)0);
            bw.Write((uint)0x0);
            lightsInsertOffset = bw.BaseStream.Position;
            bw.Write((uint)0x0); //Pointer to graphics light data
            bw.Write((ushort)mdl.models[0].lights.Count); //Light num
            bw.Write((ushort)mdl.models[0].lights.Count); //Same as above
            ResourceFunctions.addPaddingToRow(bw);
            bw.Write((uint)0);
            ResourceFunctions.addPaddingToRow(bw);
        }
        private void write2DFX()
        {
            // Taken even when there are no lights, but replaceOffsets patches the light pointer
            // only when at least one light exists. Each light record is constants apart from its
            // position and colour.
            lightsOffset = bw.BaseStream.Position;
            // Write 2DFX Data
            for (int i = 0; i < mdl.models[0].lights.Count; i++)
            {
                bw.Write(0x69514C); //DrawLightSphere

                bw.Write((float)mdl.models[0].lights[i].posX);
                bw.Write((float)mdl.models[0].lights[i].posY);
                bw.Write((float)mdl.models[0].lights[i].posZ);
                bw.Write((uint)0);
                bw.Write((uint)0);

                bw.Write((float)-1);
                bw.Write((float)-0.642787);
                bw.Write((float)0.766045);
                bw.Write((float)0);

                // Colour bytes are stored in B, G, R, A order, as _2DFX reads them.
                bw.Write(mdl.models[0].lights[i].B);
                bw.Write(mdl.models[0].lights[i].G);
                bw.Write(mdl.models[0].lights[i].R);
                bw.Write(mdl.models[0].lights[i].A);

                bw.Write((float)100);
                bw.Write((float)1);
                bw.Write((float)1);
                bw.Write((float)5);
                bw.Write((float)12);
                bw.Write((float)0);
                bw.Write((float)50);
                bw.Write((float)28);
                bw.Write((uint)0x40);
                bw.Write(0xBE354691);
                bw.Write((uint)0x0);
                bw.Write((uint)0x1000000);
                bw.Write((float)1);
                bw.Write((float)-1);
                bw.Write((float)-1);
                bw.Write((float)0);
            }
            ResourceFunctions.addPaddingToRow(bw);
        }
        /// <summary>
        /// Describes the graphics data as two blocks per geometry, each tagged with the geometry
        /// index as strip and type 1 (vertices) or 2 (indices), and returns them sorted by size.
        /// Vertex size is the vertex count times 36, or times 52 when the shader has a normal map;
        /// the extra 16 bytes are the four tangent floats writeBlock adds. Index size is the
        /// polygon count times 6. Example: 100 normal-mapped vertices give 5200 bytes.
        /// </summary>
        public List<BlockInfo> createBlocks()
        {
            List<BlockInfo> blocks = new List<BlockInfo>();

            for (int i = 0; i < mdl.models[0].geometrys.Count; i++)
            {
                // Determine Vertex Size
                int vertSize = 36;
                if (mdl.models[0].shaders[mdl.models[0].geometrys[i].shaderIndex].normMapName == "")
                    vertSize = 36;
                else
                    vertSize = 52;

                // Build vertex buffer block
                BlockInfo tmp = new BlockInfo(i);
                tmp.setStrip(i);
                tmp.setType(1); // Vertex
                tmp.setSize(mdl.models[0].geometrys[i].verts.Count * vertSize);
                blocks.Add(tmp);

                // Build index buffer block
                tmp = new BlockInfo((i + 1) * 2 - 1);
                tmp.setStrip(i);
                tmp.setType(2); // Index
                tmp.setSize(mdl.models[0].geometrys[i].polys.Count * 6);
                blocks.Add(tmp);
            }

            blocks = sortBlocks(blocks);

            return blocks;
        }
        /// <summary>
        /// Bubble sort into ascending size. A swap removes both neighbours and reinserts tmp then
        /// tmp2 at the same index, which leaves tmp2 first and so exchanges them; blocks of equal
        /// size keep their order.
        /// </summary>
        public List<BlockInfo> sortBlocks(List<BlockInfo> blocks)
        {
            BlockInfo tmp, tmp2;
            tmp = new BlockInfo(-1);
            tmp2 = new BlockInfo(-1);
            for (int i = blocks.Count - 1; i >= 0; i--)
            {
                for (int j = 0; j <= i - 1; j++)
                {
                    if (blocks[j].size > blocks[j + 1].size)
                    {
                        tmp = blocks[j];
                        tmp2 = blocks[j + 1];
                        blocks.RemoveAt(j + 1);
                        blocks.RemoveAt(j);
                        blocks.Insert(j, tmp);
                        blocks.Insert(j, tmp2);
                    }
                }
            }
            return blocks;
        }
        /// <summary>
        /// Packs blocks into groups, largest first. It takes the last (largest) remaining block
        /// and, if that block is under 0x4000 bytes, adds smaller blocks from the end downward
        /// while the running total stays below 0x4000. Each group is written and then padded.
        /// Example: sizes 0x100, 0x2000, 0x3000 and 0x5000 give 0x5000 alone, then 0x3000 with
        /// 0x100 (adding 0x2000 would reach 0x5000), then 0x2000 alone.
        /// </summary>
        private void makeLayout()
        {

            List<BlockInfo> blocks = createBlocks();
            int curBlock = blocks.Count - 1;
            List<int> newBlocks = new List<int>();
            int curBlockSize = 0;

            while (curBlock >= 0)
            {
                curBlockSize = blocks[curBlock].size;
                newBlocks.Add(curBlock);
                if (blocks[curBlock].size < 0x4000)
                {
                    for (int i = curBlock - 1; i >= 0; i--)
                    {
                        if (curBlockSize + blocks[i].size < 0x4000)
                        {
                            newBlocks.Add(i);
                            curBlockSize += blocks[i].size;
                        }
                    }
                }
                // Indices in newBlocks are in descending order, so removing each one after writing
                // it never shifts an index still waiting to be removed.
                for (int i = 0; i < newBlocks.Count; i++)
                {
                    writeBlock(blocks[newBlocks[i]]);
                    blocks.RemoveAt(newBlocks[i]);
                    // Reset to the new last index, so the outer loop continues with the largest
                    // remaining block and stops once the list is empty.
                    curBlock = blocks.Count - 1;
                    ResourceFunctions.addPaddingToRow(bw);
                }
                newBlocks.Clear();
                writeGraphicsPadding();
                curBlockSize = 0;
            }
        }
        /// <summary>
        /// Fills with 0xCDCD until the distance from systemSize is a multiple of 0x10000. Example:
        /// with systemSize 0x3000 and position 0x3400 it fills up to 0x13000.
        /// </summary>
        public void writeGraphicsPadding()
        {
            if ((bw.BaseStream.Position - systemSize) % 0x10000 != 0)
            {
                while ((bw.BaseStream.Position - systemSize) % 0x10000 != 0)
                {
                    bw.Write((ushort)0xCDCD);
                }
            }
        }
        /// <summary>
        /// Writes the raw data for one block and records its start relative to systemSize, which
        /// replaceDataOffset later stores into the buffer headers. A vertex is its position,
        /// normal, the r, g, b and a values and UV, plus a four-float tangent when the shader has a
        /// normal map. Index data is each polygon's A, B and C. The block ends on a 16-byte
        /// boundary.
        /// </summary>
        private void writeBlock(BlockInfo block)
        {
            Model.Geometry tmp = mdl.models[0].geometrys[block.getStrip()];
            if (block.getType() == 1)
            {
                vertexOffsets[block.getStrip()] = bw.BaseStream.Position - systemSize;
                for (int i = 0; i < tmp.verts.Count; i++)
                {
                    Model.Vertex vert = tmp.verts[i];
                    bw.Write((float)vert.posX);
                    bw.Write((float)vert.posY);
                    bw.Write((float)vert.posZ);

                    bw.Write((float)vert.normX);
                    bw.Write((float)vert.normY);
                    bw.Write((float)vert.normZ);

                    bw.Write(vert.r);
                    bw.Write(vert.g);
                    bw.Write(vert.b);
                    bw.Write(vert.a);

                    bw.Write((float)vert.u);
                    bw.Write((float)vert.v);

                    // Checked for every vertex, but the shader is chosen per geometry, so all
                    // vertices in a block have the same size.
                    if (mdl.models[0].shaders[mdl.models[0].geometrys[block.getStrip()].shaderIndex].normMapName != "")
                    {
                        bw.Write((float)vert.tangX);
                        bw.Write((float)vert.tangY);
                        bw.Write((float)vert.tangZ);
                        bw.Write((float)vert.tangW);
                    }
                }
            }
            else
            {
                indexOffsets[block.getStrip()] = bw.BaseStream.Position - systemSize;
                for (int i = 0; i < tmp.polys.Count; i++)
                {
                    Model.Polygon poly = tmp.polys[i];
                    bw.Write(poly.A); bw.Write(poly.B); bw.Write(poly.C);
                }
            }
            if (bw.BaseStream.Position % 16 != 0)
            {
                while (bw.BaseStream.Position % 16 != 0)
                {
                    bw.Write((ushort)0xCDCD);
                }
            }
        }
        /// <summary>
        /// graphicsSize is measured from systemSize after the stream end is aligned to 0x1000;
        /// compressAndSave passes both sizes to calculateFlags.
        /// </summary>
        private void writeGraphicsBlock()
        {
            makeLayout();
            while (bw.BaseStream.Position % 0x1000 != 0)
            {
                bw.Write((ushort)0xCDCD);
            }
            graphicsSize = bw.BaseStream.Position - systemSize;
        }
        /// <summary>
        /// Runs only after both blocks, since it needs every target position. Vertex and index data
        /// pointers use replaceDataOffset with graphics-relative offsets; all other pointers use
        /// replaceOffset with absolute stream positions. The flush puts the patched bytes in the
        /// stream before compressAndSave reads it.
        /// </summary>
        private void replaceOffsets()
        {
            ResourceFunctions.replaceOffset(bw, shaderGroupInsertOffset, shaderGroupOffset);
            ResourceFunctions.replaceOffset(bw, modelCollectionInsertOffset, modelCollectionOffset);
            ResourceFunctions.replaceOffset(bw, shaderCollectionInsertOffset, shaderCollectionOffset);
            ResourceFunctions.replaceOffset(bw, vertexDeclFlagsInsertOffset, vertexDeclFlagsOffset);
            ResourceFunctions.replaceOffset(bw, data3InsertOffset, data3Offset);
            ResourceFunctions.replaceOffset(bw, geometryColInsertOffset, geometryColOffset);
            ResourceFunctions.replaceOffset(bw, materialMappingInsertOffset, materialMappingOffset);
            ResourceFunctions.replaceOffset(bw, modelColInsertOffset, modelColOffset);

            for (int i = 0; i < mdl.models[0].geometrys.Count; i++)
            {
                ResourceFunctions.replaceOffset(bw, vertexBufferInsertOffsets[i], vertexBufferOffsets[i]);
                ResourceFunctions.replaceOffset(bw, indexBufferInsertOffsets[i], indexBufferOffsets[i]);
                ResourceFunctions.replaceOffset(bw, vertexDeclInsertOffsets[i], vertexDeclOffsets[i]);
                ResourceFunctions.replaceDataOffset(bw, vertexInsertOffsets[i][0], vertexOffsets[i]);
                ResourceFunctions.replaceDataOffset(bw, vertexInsertOffsets[i][1], vertexOffsets[i]);
                ResourceFunctions.replaceDataOffset(bw, indexInsertOffsets[i], indexOffsets[i]);
            }

            // Without lights the pointer keeps the zero that writeHeader wrote.
            if (mdl.models[0].lights.Count > 0)
                ResourceFunctions.replaceOffset(bw, lightsInsertOffset, lightsOffset);
            bw.Flush();
        }
        /// <summary>
        /// Writes a short header of two ints, the calculateFlags value and the ushort 0xDA78, then
        /// the compressed system and graphics blocks; FileMode.Create replaces any existing file.
        /// The 110 is the value Resource.read switches to its WDD/WDR case.
        /// </summary>
        private void compressAndSave()
        {
            BinaryWriter wr = new BinaryWriter(new FileStream(path, FileMode.Create));
            wr.Write((int)0x5435352);
            wr.Write((int)110);
            wr.Write(ResourceFunctions.calculateFlags((int)systemSize, (int)graphicsSize));
            wr.Write((ushort)0xDA78);
            byte[] rcmp = compress(bw.BaseStream);
            wr.Flush();
            for (int i = 0; i < rcmp.Length; i++)
            { wr.Write((byte)rcmp[i]); }
            wr.Close();
        }
        /// <summary>
        /// Reads the whole stream from position 0 and deflates it in one call at level 1. With
        /// noWrap false the Deflater emits a two-byte zlib header, and that header is dropped so
        /// only the rest of the output is returned; 500 output bytes give 498.
        /// </summary>
        public byte[] compress(Stream source)
        {
            source.Seek(0, SeekOrigin.Begin);
            byte[] buffer = new byte[source.Length];
            source.Read(buffer, 0, buffer.Length);
            byte[] bufferCmp = new byte[source.Length + 50];

            ICSharpCode.SharpZipLib.Zip.Compression.Deflater compressor = new ICSharpCode.SharpZipLib.Zip.Compression.Deflater(1, false);
            compressor.SetInput(buffer, 0, buffer.Length);
            compressor.Finish();
            compressor.Deflate(bufferCmp);
            long lengthCmp = compressor.TotalOut;
            compressor.Reset();
            byte[] temp = new byte[lengthCmp - 2];
            for (int i = 2; i < lengthCmp; i++)
            {
                temp[i - 2] = bufferCmp[i];
            }
            return temp;
        }
    }
}

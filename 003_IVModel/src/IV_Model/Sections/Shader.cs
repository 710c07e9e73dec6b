/*
 * Parses a shader header and its parameter tables. After the fixed fields it follows three offsets
 * to a table of parameter pointers, a table of one-byte type codes and a table of 32-bit name
 * values, each with ShaderParamCount entries in the same index order. It then visits each pointer,
 * builds a parameter of the type its code selects, and reads that parameter's value at that
 * position. Finally it seeks back to just past the header. The constructor runs Read at once, so
 * creating a Shader consumes the header from the reader's current position.
 */
using System.Collections.Generic;
using System.IO;
using IV_Model.ShaderParams;
using ResourceLib.Common;
using SOLROMEX.ShaderParams;

namespace IV_Model.Sections {
    public class Shader : Model.IFileAccess {


        public uint vtable, blockMapAdress;
        ushort unknown1;
        byte unknown2;
        byte unknown3;
        ushort unknown4, unknown5;
        uint unknown6;
        public uint shaderParamOffsetsOffset;
        uint unknown7;
        public uint ShaderParamCount;
        uint unknown8;
        public uint shaderParamTypesOffset;
        public uint Hash;
        public uint unknown9, unknown10;
        public uint shaderParamNamesOffset;
        uint unknown11, unknown12, unknown13;

        public uint[] shaderParamOffset;
        public byte[] shaderParamType;
        public uint[] shaderParamName;
        public List<IShaderParam> shaderParams = new List<IShaderParam>();


        public Shader(BinaryReader br) {
            Read(br);
        }

        public void Read(BinaryReader br) {
            vtable = br.ReadUInt32();
            // blockMapAdress and the three table offsets pass through readOffset; the other fields
            // are stored exactly as read.
            blockMapAdress = ResourceFunctions.readOffset(br);
            unknown1 = br.ReadUInt16();
            unknown2 = br.ReadByte();
            unknown3 = br.ReadByte();
            unknown4 = br.ReadUInt16();
            unknown5 = br.ReadUInt16();
            unknown6 = br.ReadUInt32();
            shaderParamOffsetsOffset = ResourceFunctions.readOffset(br);
            unknown7 = br.ReadUInt32();
            ShaderParamCount = br.ReadUInt32();
            unknown8 = br.ReadUInt32();
            shaderParamTypesOffset = ResourceFunctions.readOffset(br);
            Hash = br.ReadUInt32();
            unknown9 = br.ReadUInt32();
            unknown10 = br.ReadUInt32();
            shaderParamNamesOffset = ResourceFunctions.readOffset(br);
            unknown11 = br.ReadUInt32();
            unknown12 = br.ReadUInt32();
            unknown13 = br.ReadUInt32();

            long currentPos = br.BaseStream.Position;

            // Rejects a count above one entry per 4 bytes of stream. For example, a 4096-byte
            // stream allows at most 1024 parameters, so a corrupt count fails here before large
            // arrays are allocated.
            if (ShaderParamCount > br.BaseStream.Length / 4) {
                throw new InvalidDataException("Shader parameter count exceeds resource size.");
            }

            br.BaseStream.Seek(shaderParamOffsetsOffset, SeekOrigin.Begin);
            shaderParamOffset = new uint[ShaderParamCount];
            for (int i = 0; i < ShaderParamCount; i++) {
                shaderParamOffset[i] = ResourceFunctions.readOffset(br);
            }

            br.BaseStream.Seek(shaderParamOffsetsOffset, SeekOrigin.Begin);
            shaderParamOffset = new uint[ShaderParamCount];
            for (int i = 0; i < ShaderParamCount; i++) {
                shaderParamOffset[i] = ResourceFunctions.readOffset(br);
            }

            br.BaseStream.Seek(shaderParamTypesOffset, SeekOrigin.Begin);
            shaderParamType = new byte[ShaderParamCount];
            for (int i = 0; i < ShaderParamCount; i++) {
                shaderParamType[i] = br.ReadByte();
            }

            br.BaseStream.Seek(shaderParamNamesOffset, SeekOrigin.Begin);
            shaderParamName = new uint[ShaderParamCount];
            for (int i = 0; i < ShaderParamCount; i++) {
                shaderParamName[i] = br.ReadUInt32();
            }


            for (int i = 0; i < ShaderParamCount; i++) {
                // Pointers of 0 or 1 are skipped, so shaderParams can be shorter than
                // ShaderParamCount, and its indexes then no longer match the table indexes.
                if (shaderParamOffset[i] != 1 && shaderParamOffset[i] != 0) {
                    br.BaseStream.Seek(shaderParamOffset[i], SeekOrigin.Begin);
                    IShaderParam shaderParam;
                    // Type 0 gives a texture, 1 a vector and 4 a matrix; any other code is also
                    // read as a texture.
                    switch (shaderParamType[i]) {
                        case 0x0: {
                                shaderParam = new ShaderParamTexture(shaderParamName[i]);
                                break;
                            }
                        case 0x1: {
                                shaderParam = new ShaderParamVector(shaderParamName[i]);
                                break;
                            }
                        case 0x4: {
                                shaderParam = new ShaderParamMatrix(shaderParamName[i]);

                                break;
                            }
                        default: {
                                shaderParam = new ShaderParamTexture(shaderParamName[i]);
                                break;
                            }
                    }
                    shaderParam.Read(br);
                    shaderParams.Add(shaderParam);
                }
            }
            // Restores the position after the header so the caller, such as ShaderFX, goes on
            // reading the fields that follow it.
            br.BaseStream.Seek(currentPos, SeekOrigin.Begin);
        }
    }
}

/*
 * Reads a skeleton header from a resource stream and then its bone table. The constructor does all
 * of this at once through read. Header fields are read in file order, with offsets taken through
 * ResourceFunctions.readOffset. A seek to the bone table then builds boneCount Bone entries from
 * that position.
 */
using ResourceLib.Common;
using ResourceLib.Common.ResourceTypes;
using System.IO;

namespace IV_Model.Sections
{
    public class Skeleton
    {
        //Skeleton
        public uint bonesOffset;
        public uint unknownIntsOffset;
        public uint transforms1Offset;
        public uint transforms2Offset;
        public uint transforms3Offset;
        public ushort boneCount;
        public ushort unknown1;
        public uint unknown2;
        public uint unknown3;
        public uint boneIDMappingOffset;
        public uint[] boneID;
        public uint[] boneType;
        public uint unknown4;
        public uint unknownHash;
        public uint unknown5;

        public SimpleArray<Bone> bones;

        public Skeleton(BinaryReader br)
        {

            read(br);
        }

        public void read(BinaryReader br)
        {
            bonesOffset = ResourceFunctions.readOffset(br);
            unknownIntsOffset = ResourceFunctions.readOffset(br);
            transforms1Offset = ResourceFunctions.readOffset(br);
            transforms2Offset = ResourceFunctions.readOffset(br);
            transforms3Offset = ResourceFunctions.readOffset(br);

            boneCount = br.ReadUInt16();
            unknown1 = br.ReadUInt16();

            unknown2 = br.ReadUInt32();
            unknown3 = br.ReadUInt32();

            boneIDMappingOffset = ResourceFunctions.readOffset(br);

            // Two 16-bit values are read and dropped here so that unknown4 and the fields after it
            // stay aligned.
            br.ReadUInt16();
            br.ReadUInt16();

            unknown4 = br.ReadUInt32();
            unknownHash = br.ReadUInt32();
            unknown5 = br.ReadUInt32();

            // The seek is absolute from the start of the stream, so bonesOffset is used directly
            // as a stream position.
            br.BaseStream.Seek(bonesOffset, SeekOrigin.Begin);

            bones = new SimpleArray<Bone>(br, boneCount);
        }
    }
}

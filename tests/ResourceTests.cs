/*
 * Round-trips resource helpers through memory streams. Offsets written with writeOffset,
 * writeDataOffset and replaceOffset must read back unchanged with readOffset and readDataOffset.
 * calculateFlags must pack system and graphics block sizes so that ResourceHeader.Read recovers
 * both exactly.
 */
using System.IO;
using IV_Model.Common;
using ResourceLib.Common;
using Xunit;

namespace Tests
{
    public class ResourceTests
    {
        [Fact]
        public void PointersReadBackWhatWasWritten()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            ResourceFunctions.writeOffset(bw, 0);
            ResourceFunctions.writeOffset(bw, 0);
            ResourceFunctions.writeDataOffset(bw, 0x10230);
            ResourceFunctions.replaceOffset(bw, 4, 0x1A40);
            // replaceOffset leaves the position just past the four bytes it patched at offset 4,
            // not at the end, so the stream is sought to the end before more is written.
            Assert.Equal(8, ms.Position);
            ms.Seek(0, SeekOrigin.End);
            // The 12 bytes written so far get four 0xCD bytes, which brings the stream to 16.
            ResourceFunctions.addPaddingToRow(bw);

            BinaryReader br = new BinaryReader(new MemoryStream(ms.ToArray()));
            Assert.Equal(0u, ResourceFunctions.readOffset(br));
            Assert.Equal(0x1A40u, ResourceFunctions.readOffset(br));
            Assert.Equal(0x10230u, ResourceFunctions.readDataOffset(br));
            Assert.Equal(new byte[] { 0xCD, 0xCD, 0xCD, 0xCD }, br.ReadBytes(4));
            Assert.Equal(16, br.BaseStream.Length);
        }

        [Theory]
        [InlineData(0x1000, 0x10000)]
        [InlineData(0x7FF000, 0)]
        [InlineData(0x1234000, 0x3000000)]
        public void FlagsGiveBothBlockSizesBack(int systemSize, int graphicsSize)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            // The first int only fills the header's leading field; 110 is the type that getResType
            // must return.
            bw.Write(0x05435352);
            bw.Write(110);
            bw.Write(ResourceFunctions.calculateFlags(systemSize, graphicsSize));

            ResourceHeader header = new ResourceHeader();
            header.Read(new BinaryReader(new MemoryStream(ms.ToArray())));

            Assert.Equal(110u, header.getResType());
            Assert.Equal((uint)systemSize, header.getSystemSize());
            // The cases include a zero graphics size and sizes far apart, and each must come back
            // exact.
            Assert.Equal((uint)graphicsSize, header.getGraphicsSize());
        }
    }
}

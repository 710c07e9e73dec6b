/*
 * Serialises one IShader. It writes a header of values taken from the shader, its name hash and
 * two relative offsets, then the name and SPS strings. Three parameter tables follow (data
 * offsets, one type byte each, and names), then each parameter's own data. Three header slots are
 * written as zero and patched once the matching table's position is known, so the header and
 * tables must be written in exactly this order.
 */
using System.IO;
using ResourceLib.Common;

namespace SOLROMEX.Exporters.Shaders {
    class ExportShader {
        /// <summary>
        /// Positions of the three zero placeholders, each set and consumed within a single
        /// exportShader call.
        /// </summary>
        private static long shaderParamOffsetInsert;
        private static long shaderParamTypeInsert;
        private static long shaderParamNameInsert;

        public static void exportShader(BinaryWriter bw, IShader shader) {
            bw.Write((uint)7021116);
            bw.Write((uint)0);
            bw.Write(shader.getUnkShort1());
            bw.Write(shader.getUnkByte1());
            bw.Write(shader.getUnkByte2());
            bw.Write(shader.getUnkShort2());
            bw.Write(shader.getUnkShort3());
            bw.Write(shader.getUnkInt1());
            shaderParamOffsetInsert = bw.BaseStream.Position;
            bw.Write((uint)0);
            bw.Write(shader.getUnkInt2());
            bw.Write(shader.getParamCount());
            bw.Write(shader.getUnkInt3());
            shaderParamTypeInsert = bw.BaseStream.Position;
            bw.Write((uint)0);
            bw.Write((uint)ResourceFunctions.genHash(shader.getShaderName()));
            bw.Write(shader.getUnkInt4());
            bw.Write(shader.getUnkInt5());
            shaderParamNameInsert = bw.BaseStream.Position;
            bw.Write((uint)0);
            bw.Write(shader.getUnkInt6());
            bw.Write(shader.getUnkInt7());
            bw.Write(shader.getUnkInt8());
            // Both offsets are computed from the current position, so adding or moving any write
            // between here and the strings changes where they must point.
            ResourceFunctions.writeOffset(bw, (uint)(bw.BaseStream.Position + 28));
            ResourceFunctions.writeOffset(bw, (uint)(bw.BaseStream.Position + 40));
            bw.Write(shader.getUnkInt9());
            bw.Write(shader.getUnkInt10());
            bw.Write(shader.getUnkInt11());
            bw.Write(shader.getUnkInt12());
            ResourceFunctions.addPaddingToRow(bw);
            ResourceFunctions.writeNullTerminatedString(bw, shader.getShaderName());
            ResourceFunctions.addPaddingToRow(bw);
            ResourceFunctions.writeNullTerminatedString(bw, shader.getShaderSPS());
            ResourceFunctions.addPaddingToRow(bw);

            // Padded size of the three tables: with 6 params, the offset and name tables hold 24
            // bytes each and the type table 6 bytes, before padding.
            uint tablesSize = ResourceFunctions.calcPadding(shader.getParamCount() * 4)
                + ResourceFunctions.calcPadding(shader.getParamCount())
                + ResourceFunctions.calcPadding(shader.getParamCount() * 4);

            ResourceFunctions.replaceOffset(bw, shaderParamOffsetInsert, bw.BaseStream.Position);
            // Returns to the end after the patch so the next table is appended.
            bw.BaseStream.Seek(0, SeekOrigin.End);
            // Parameter data starts right after all three tables, and each offset advances by the
            // previous parameter's size; if the first is 16 bytes, the second offset is 16 past
            // the first.
            uint paramDataOffset = (uint)bw.BaseStream.Position + tablesSize;
            for (int i = 0; i < shader.getParamCount(); i++) {
                ResourceFunctions.writeOffset(bw, paramDataOffset);
                paramDataOffset += shader.getParam(i).getParamSize();
            }
            ResourceFunctions.addZeroPaddingToRow(bw);

            ResourceFunctions.replaceOffset(bw, shaderParamTypeInsert, bw.BaseStream.Position);
            bw.BaseStream.Seek(0, SeekOrigin.End);
            for (int i = 0; i < shader.getParamCount(); i++) {
                bw.Write((byte)shader.getParam(i).getType());
            }
            ResourceFunctions.addZeroPaddingToRow(bw);

            ResourceFunctions.replaceOffset(bw, shaderParamNameInsert, bw.BaseStream.Position);
            bw.BaseStream.Seek(0, SeekOrigin.End);
            for (int i = 0; i < shader.getParamCount(); i++) {
                bw.Write(shader.getParam(i).getName());
            }
            ResourceFunctions.addZeroPaddingToRow(bw);

            // Data is written in the same order the offsets were computed, so each Write must emit
            // exactly getParamSize bytes.
            for (int i = 0; i < shader.getParamCount(); i++) {
                shader.getParam(i).Write(bw);
            }
        }
    }
}

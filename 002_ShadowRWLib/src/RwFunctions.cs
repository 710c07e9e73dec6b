/*
 * Shared helpers for section readers: bit-flag tests for 16- and 32-bit masks, and reading and
 * writing of null-terminated strings.
 */
using System;

using System.IO;

namespace Shadow_RWLib
{
    public static class RwFunctions
    {
        /// <summary>
        /// Returns true only when every bit of flag is set, so hasFlag(0x000C, 0x0008) is true but
        /// hasFlag(0x0008, 0x000C) is false; a zero flag always passes.
        /// </summary>
        public static bool hasFlag(UInt32 flags, UInt32 flag)
        {
            UInt32 result = flags & flag;
            if (result == flag)
                return true;
            else
                return false;
        }

        public static bool hasFlag(UInt16 flags, UInt16 flag)
        {
            int result = flags & flag;
            if (result == flag)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps each byte straight to a char code from 0 to 255 and consumes the terminator.
        /// </summary>
        public static string readNullTerminatedString(BinaryReader br)
        {
            string str = "";
            byte x = br.ReadByte();
            while (x != 0)
            {
                str += (char)x;
                x = br.ReadByte();
            }
            return str;
        }

        public static void writeNullTerminatedString(BinaryWriter bw, string theString)
        {
            for(int i = 0; i < theString.Length; i++)
                bw.Write(theString[i]);
            bw.Write((byte)0x00);
        }
    }
}

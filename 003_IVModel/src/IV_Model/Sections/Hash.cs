/*
 * Holds one 32-bit value read from a stream; Read fills only hash, never hashString.
 */
using System;
using System.IO;
using Model;

namespace IV_Model.Sections
{
    public class Hash : IFileAccess
    {
        public UInt32 hash;
        public string hashString;

        public void Read(BinaryReader br)
        {
            hash = br.ReadUInt32();
        }
    }
}

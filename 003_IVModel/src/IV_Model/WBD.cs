/*
 * Reads the WBD header into two lists that WBDParser later indexes. The names list is resolved
 * from 32-bit hashes through the hashes section of hashes.ini. The boundsList list holds one
 * phBounds per entry in a pointer table. Both tables are reached by seeking to an offset and then
 * returning, so the header itself is consumed in order, and parse then hands the filled object to
 * WBDParser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Model;
using IV_Model.Sections;
using ResourceLib.Common;
using IV_Model.Common;
using System.IO;
using Nini.Config;

namespace IV_Model {
    public class WBD : IResource {
        public List<String> names = new List<String>();
        public List<phBounds> boundsList = new List<phBounds>();

        public void read(BinaryReader br) {
            uint unknown = br.ReadUInt32();
            uint unknown2 = br.ReadUInt32();
            uint unknown3 = br.ReadUInt32();
            uint unknown4 = br.ReadUInt32();
            uint unknownOffset = ResourceFunctions.readOffset(br);
            ushort unknown6 = br.ReadUInt16();
            ushort unknown7 = br.ReadUInt16();

            /*
             * Hashlist
             */
            IniConfigSource hashlist = new IniConfigSource(@"\hashes.ini");

            // Saving and restoring the position lets the bounds offset, which follows the name
            // count fields, be read next in sequence.
            long BasePosition = br.BaseStream.Position;
            br.BaseStream.Seek(unknownOffset, SeekOrigin.Begin);
            for (int i = 0; i < unknown6; i++) {
                String key = br.ReadUInt32().ToString();
                String name = hashlist.Configs["hashes"].GetString(key);
                // A hash missing from the ini keeps its decimal value as the name, so 1234 becomes
                // <hash>1234.
                if (name == null) {
                    name = "<hash>" + key;
                }
                this.names.Add(name);
            }
            br.BaseStream.Seek(BasePosition, SeekOrigin.Begin);

            /*
             * Bounds
             */
            uint unknownOffset2 = ResourceFunctions.readOffset(br);
            ushort unknown8 = br.ReadUInt16();
            ushort unknown9 = br.ReadUInt16();
            BasePosition = br.BaseStream.Position;
            br.BaseStream.Seek(unknownOffset2, SeekOrigin.Begin);
            for (int i = 0; i < unknown8; i++) {
                uint offset = ResourceFunctions.readOffset(br);
                // Each table entry points to a phBounds; jumping back afterwards puts the reader
                // on the next pointer.
                long tmp = br.BaseStream.Position;
                br.BaseStream.Seek(offset, SeekOrigin.Begin);
                this.boundsList.Add(new phBounds(br));
                br.BaseStream.Seek(tmp, SeekOrigin.Begin);
            }
            br.BaseStream.Seek(BasePosition, SeekOrigin.Begin);
        }

        public void parse(BinaryReader br, Model.ModelFile mdl, ResourceHeader resHead) {
            IV_Model.Parsers.WBDParser.parse(mdl, br, this, resHead);
        }
    }
}

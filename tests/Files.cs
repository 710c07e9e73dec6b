using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ICSharpCode.SharpZipLib.Checksum;
using Model;

namespace Tests
{
    /// <summary>
    /// Makes the input files the tests load: RenderWare sections, resources and models.
    /// </summary>
    static class Files
    {
        public static string NewDir()
        {
            return Directory.CreateTempSubdirectory("shadowlib").FullName;
        }

        public static byte[] Bytes(Action<BinaryWriter> write)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            write(bw);
            bw.Flush();
            return ms.ToArray();
        }

        /// <summary>
        /// A RenderWare section: type, size, version (3.6), then the parts.
        /// </summary>
        public static byte[] Section(uint type, params byte[][] parts)
        {
            byte[] body = parts.SelectMany(p => p).ToArray();
            return Bytes(bw => { bw.Write(type); bw.Write(body.Length); bw.Write(0x1803FFFF); bw.Write(body); });
        }

        public static byte[] Struct(Action<BinaryWriter> write)
        {
            return Section(1, Bytes(write));
        }

        public static readonly float[][] DffPositions = { new[] { 0f, 0f, 0f }, new[] { 2f, 0f, 0f }, new[] { 2f, 4f, 0f }, new[] { 0f, 4f, -1f } };

        /// <summary>
        /// A clump with one geometry of four vertices (vertex 0 green, vertex i > 0 coloured
        /// r = i, g = 2i, b = 3i, a = 4i; u = i / 4, v = 1 - i / 4; normals +z), two materials
        /// textured "tex_a" and "tex_b", and a material split of two triangles, (0,1,2) with
        /// material 0 and (0,2,3) with material 1; with geometries 2, that geometry twice, each with
        /// its own two materials.
        /// </summary>
        public static void WriteDff(string path, uint geometries = 1)
        {
            byte[] geometryStruct = Struct(bw =>
            {
                bw.Write((ushort)(0x02 | 0x04 | 0x08 | 0x10));
                bw.Write((byte)1);
                bw.Write((byte)0);
                bw.Write(2u);
                bw.Write(4u);
                bw.Write(1u);
                for (int i = 0; i < 4; i++)
                {
                    if (i == 0)
                        bw.Write(new byte[] { 0, 255, 0, 255 });
                    else
                        bw.Write(new byte[] { (byte)i, (byte)(2 * i), (byte)(3 * i), (byte)(4 * i) });
                }
                for (int i = 0; i < 4; i++)
                {
                    bw.Write(i / 4f);
                    bw.Write(1 - i / 4f);
                }
                foreach (ushort[] face in new[] { new ushort[] { 1, 0, 0, 2 }, new ushort[] { 2, 0, 1, 3 } })
                    foreach (ushort index in face)
                        bw.Write(index);
                foreach (float f in new[] { 3f, 1f, 2f, 0f })
                    bw.Write(f);
                bw.Write(1u);
                bw.Write(1u);
                foreach (float[] p in DffPositions)
                    foreach (float f in p)
                        bw.Write(f);
                for (int i = 0; i < 4; i++)
                {
                    bw.Write(0f);
                    bw.Write(0f);
                    bw.Write(1f);
                }
            });
            byte[] split = Section(0x50E, Bytes(bw =>
            {
                foreach (uint word in new uint[] { 0, 2, 6, 3, 0, 0, 1, 2, 3, 1, 0, 2, 3 })
                    bw.Write(word);
            }));
            byte[] geometry = Section(0x0F, geometryStruct,
                Section(0x08, Struct(bw => { bw.Write(2u); bw.Write(-1); bw.Write(-1); }), Material("tex_a"), Material("tex_b")),
                Section(0x03, split));
            byte[] frames = Section(0x0E, Struct(bw => { bw.Write(1u); bw.Write(new byte[56]); }),
                Section(0x03, Section(0x0253F2FE, Bytes(bw => bw.Write("root".ToCharArray())))));
            byte[] atomic = Section(0x14, Struct(bw => bw.Write(new byte[16])), Section(0x03));
            byte[] clump = Section(0x10, Struct(bw => { bw.Write(1u); bw.Write(0u); bw.Write(0u); }), frames,
                Section(0x1A, new[] { Struct(bw => bw.Write(geometries)) }.Concat(Enumerable.Repeat(geometry, (int)geometries)).ToArray()), atomic, Section(0x03));
            File.WriteAllBytes(path, clump);
        }

        private static byte[] Material(string texture)
        {
            return Section(0x07, Struct(bw => { bw.Write(0u); bw.Write(0xFFFFFFFFu); bw.Write(0u); bw.Write(1u); bw.Write(new byte[12]); }),
                Section(0x06, Struct(bw => bw.Write(0x1106u)), Section(0x02, Bytes(bw => { bw.Write(texture.ToCharArray()); bw.Write(new byte[8 - texture.Length]); })),
                    Section(0x02, new byte[4]), Section(0x03)),
                Section(0x03));
        }

        /// <summary>
        /// A model of three geometries, each a quad (two triangles) with its own shader:
        /// diffuse and normal maps (a 16-character diffuse name, whose zero byte starts a new row),
        /// diffuse only, diffuse and specular maps; and a red light.
        /// </summary>
        public static ModelFile MakeDrawable()
        {
            ModelFile mdl = new ModelFile();
            mdl.addModel();
            ModelEntry model = mdl.models[0];
            string[][] maps = { new[] { "sixteen_chars_d0", "n0", "" }, new[] { "d1", "", "" }, new[] { "d2", "", "s2" } };
            for (int g = 0; g < 3; g++)
            {
                model.addGeometry();
                Geometry geo = model.geometrys[g];
                geo.shaderIndex = g;
                for (int i = 0; i < 4; i++)
                {
                    geo.addVertex();
                    Vertex v = geo.verts[i];
                    v.posX = g + i % 2;
                    v.posY = i / 2 - 0.5f;
                    v.posZ = g * 0.5f;
                    v.normZ = 1;
                    v.r = (byte)(10 * g + i);
                    v.g = 100;
                    v.b = 200;
                    v.a = 255;
                    v.u = i % 2;
                    v.v = i / 2;
                }
                geo.addPolygon(0, 1, 2);
                geo.addPolygon(2, 1, 3);
                geo.calculateBounds();
                model.addShader();
                model.shaders[g].diffMapName = maps[g][0];
                model.shaders[g].normMapName = maps[g][1];
                model.shaders[g].specMapName = maps[g][2];
            }
            model.calculateBounds();
            model.add2DFX();
            model.lights[0].posX = 1;
            model.lights[0].posY = 2;
            model.lights[0].posZ = 3;
            model.lights[0].R = 255;
            model.lights[0].A = 128;
            return mdl;
        }

        /// <summary>
        /// A model whose geometry 0 holds four triangles over five vertices on both sides of the
        /// origin.
        /// </summary>
        public static ModelFile MakeBound(string name)
        {
            ModelFile mdl = new ModelFile();
            mdl.addModel();
            mdl.models[0].name = name;
            mdl.models[0].addGeometry();
            Geometry geo = mdl.models[0].geometrys[0];
            float[][] positions = { new[] { -2f, -1f, -0.5f }, new[] { 3f, -1f, 0f }, new[] { 3f, 2f, 0.5f }, new[] { -2f, 2f, 1f }, new[] { 0.5f, 0.5f, 2f } };
            foreach (float[] p in positions)
            {
                geo.addVertex();
                geo.verts[geo.verts.Count - 1].posX = p[0];
                geo.verts[geo.verts.Count - 1].posY = p[1];
                geo.verts[geo.verts.Count - 1].posZ = p[2];
            }
            geo.addPolygon(0, 1, 4);
            geo.addPolygon(1, 2, 4);
            geo.addPolygon(2, 3, 4);
            geo.addPolygon(3, 0, 4);
            return mdl;
        }

        /// <summary>
        /// The 12-byte header and the inflated data of a resource file.
        /// </summary>
        public static (uint type, uint flags, byte[] data) ReadResource(string path)
        {
            using (BinaryReader br = new BinaryReader(File.OpenRead(path)))
            {
                br.ReadUInt32();
                uint type = br.ReadUInt32();
                uint flags = br.ReadUInt32();
                MemoryStream data = new MemoryStream();
                using (ZLibStream z = new ZLibStream(br.BaseStream, CompressionMode.Decompress))
                    z.CopyTo(data);
                return (type, flags, data.ToArray());
            }
        }

        /// <summary>
        /// Whether the resource file ends with the zlib checksum of its inflated data.
        /// </summary>
        public static bool EndsWithChecksum(string path)
        {
            byte[] file = File.ReadAllBytes(path);
            Adler32 adler = new Adler32();
            adler.Update(ReadResource(path).data);
            return (uint)adler.Value == BinaryPrimitives.ReadUInt32BigEndian(file.AsSpan(file.Length - 4));
        }

        public static void WriteResource(string path, uint type, uint flags, byte[] data)
        {
            using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
            {
                bw.Write(0x05435352u);
                bw.Write(type);
                bw.Write(flags);
                bw.Flush();
                using (ZLibStream z = new ZLibStream(bw.BaseStream, CompressionLevel.Fastest, true))
                    z.Write(data);
            }
        }

        /// <summary>
        /// The drawable file at wdrPath wrapped in another resource: header gives the first words
        /// of the new system block, and the drawable moves one page on (to 0x1000), its system
        /// pointers with it.
        /// </summary>
        public static void WrapDrawable(string wdrPath, string path, uint type, uint[] header)
        {
            (uint _, uint flags, byte[] data) = ReadResource(wdrPath);
            uint systemSize = ResourceLib.Common.ResourceFunctions.decodeSize(flags & 0x7FFF);
            byte[] wrapped = new byte[data.Length + 0x1000];
            Array.Copy(data, 0, wrapped, 0x1000, data.Length);
            for (int i = 0x1000; i < 0x1000 + systemSize; i += 4)
            {
                uint word = BitConverter.ToUInt32(wrapped, i);
                if (word >= 0x50000000 && word < 0x50000000 + systemSize)
                    BitConverter.GetBytes(word + 0x1000).CopyTo(wrapped, i);
            }
            for (int i = 0; i < header.Length; i++)
                BitConverter.GetBytes(header[i]).CopyTo(wrapped, i * 4);
            WriteResource(path, type, ResourceLib.Common.ResourceFunctions.calculateFlags((int)systemSize + 0x1000, data.Length - (int)systemSize), wrapped);
        }
    }
}

/*
 * Converts 3D model data between file formats through a shared ModelFile that each reader fills
 * and each writer reads. load peeks at the first four bytes of a binary model to pick one of two
 * readers, then rewinds so that reader starts at offset 0. export passes a filled ModelFile to one
 * of three writer classes, chosen by a numeric type. loadAndWriteSLM reads a model and writes a
 * binary .slm beside it, and loadSLMAndWriteModel reads that .slm back, deletes it, and exports to
 * the requested format. save and loadSLM write and read a comma-separated text form, and the two
 * string helpers at the end carry every name in the binary form.
 */
using Model;
using Shadow_RWLib;
using IV_Model;
using IV_Model.Exporters;
using System;
using System.Globalization;
using System.IO;

namespace ShadowUtils
{
    /// <summary>
    /// Holds no fields, so every call works only on the ModelFile and the paths it is given.
    /// </summary>
    public static class ModelUtil
    {
        /// <summary>
        /// FileMode.Open throws if the file does not exist. The using declaration disposes the
        /// reader when this method returns.
        /// </summary>
        public static void load(string path, ModelFile mdl)
        {
            using BinaryReader br = new BinaryReader(new FileStream(path, FileMode.Open));
            load(br, mdl);
        }

        /// <summary>
        /// The stream behind br must be seekable, because the method rewinds it to offset 0 after
        /// reading the header.
        /// </summary>
        public static void load(BinaryReader br, ModelFile mdl)
        {
            // These four bytes are read as a little-endian uint only to choose a reader; a file
            // shorter than four bytes throws here.
            uint version = br.ReadUInt32();
            // Both readers are handed the stream from its start; without this seek they would
            // begin four bytes into the file.
            br.BaseStream.Seek(0, SeekOrigin.Begin);

            switch (version)
            {
                // Only this exact header value selects the Resource reader.
                case 0x05435352:
                    IV_Model.Resource res = new IV_Model.Resource();
                    res.read(br, mdl);
                    break;

                // Every other header goes to the DFF reader, so this method has no path that
                // rejects an unknown file.
                default:
                    DFF dff = new DFF();
                    dff.read(br, mdl);
                    break;
            }

            // The reader is closed here; the path overload and loadAndWriteSLM also dispose of the
            // stream they open, so it is closed when a reader throws.
            br.Close();
        }

        /// <summary>
        /// For type 0, 2 or 3, an exporter is constructed with mdl and path and not kept. Any other
        /// value writes nothing.
        /// </summary>
        public static void export(string path, ModelFile mdl, uint type)
        {
            switch (type)
            {
                case 0:
                    new WDRExporter(mdl, path);
                    break;
                case 2:
                    new WBNExporter(mdl, path);
                    break;
                case 3:
                    new WBDExporter(mdl, path);
                    break;
                // Cases 1 and 4 share the default branch, so they do nothing.
                case 1:
                case 4:
                default:
                    break;
            }
        }

        /// <summary>
        /// The output .slm uses the same base name as the source model. mdl starts empty, so load
        /// fills models from index 0.
        /// </summary>
        public static void loadAndWriteSLM(string path)
        {
            ModelFile mdl = new ModelFile();
            using BinaryReader br = new BinaryReader(new FileStream(path, FileMode.Open));
            load(br, mdl);

            // Drops the last four characters, which assumes a dot and a three-letter extension:
            // "car.dff" becomes "car", then "car.slm". The result is assigned to both newPath and
            // path. A path shorter than four characters throws ArgumentOutOfRangeException.
            string newPath = path.Substring(0, path.Length - 4); path = newPath += ".slm";
            exportBinarySLM(path, mdl);
        }

        /// <summary>
        /// Reads the binary .slm that sits beside path, then exports to path itself in the format
        /// chosen by type. importBinarySLM deletes the .slm after reading it, so a second call on
        /// the same path finds no file.
        /// </summary>
        public static void loadSLMAndWriteModel(string path, uint type)
        {
            ModelFile mdl = new ModelFile();
            importBinarySLM(path, mdl);
            export(path, mdl, type);
        }

        /// <summary>
        /// Swaps the last three characters for "slm": "car.wdr" becomes "car.slm". mdl should start
        /// empty, because models[i] is indexed on the assumption that addModel appends at index i.
        /// </summary>
        public static void importBinarySLM(string path, ModelFile mdl)
        {
            string tempPath = path.Substring(0, path.Length - 3) + "slm";
            using BinaryReader br = new BinaryReader(new FileStream(tempPath, FileMode.Open));

            // A single byte, so 0 to 255 models.
            int numModels = br.ReadByte();
            for (int i = 0; i < numModels; i++)
            {
                mdl.addModel();
                string modName = readNullTerminatedString(br);
                // A 16-bit signed count: stored values above 32767 come back negative, and the
                // loop then runs zero times.
                int numGeometries = br.ReadInt16();
                mdl.models[i].name = modName;

                for (int j = 0; j < numGeometries; j++)
                {
                    mdl.models[i].addGeometry();
                    // Each vertex record after this header is eight floats and four colour bytes,
                    // 36 bytes in all.
                    int numGeoVerts = br.ReadInt32();
                    int numGeoPolys = br.ReadInt32();
                    int shaderIndex = br.ReadInt16();

                    for (int k = 0; k < numGeoVerts; k++)
                    {
                        float posX = br.ReadSingle();
                        float posY = br.ReadSingle();
                        float posZ = br.ReadSingle();
                        float normX = br.ReadSingle();
                        float normY = br.ReadSingle();
                        float normZ = br.ReadSingle();
                        float u = br.ReadSingle();
                        float v = br.ReadSingle();
                        byte r = br.ReadByte();
                        byte g = br.ReadByte();
                        byte b = br.ReadByte();
                        byte a = br.ReadByte();
                        // addVertex appends, so index k addresses the vertex just added.
                        mdl.models[i].geometrys[j].addVertex();
                        mdl.models[i].geometrys[j].verts[k].posX = posX;
                        mdl.models[i].geometrys[j].verts[k].posY = posY;
                        mdl.models[i].geometrys[j].verts[k].posZ = posZ;
                        mdl.models[i].geometrys[j].verts[k].normX = normX;
                        mdl.models[i].geometrys[j].verts[k].normY = normY;
                        mdl.models[i].geometrys[j].verts[k].normZ = normZ;
                        mdl.models[i].geometrys[j].verts[k].u = u;
                        mdl.models[i].geometrys[j].verts[k].v = v;
                        mdl.models[i].geometrys[j].verts[k].r = r;
                        mdl.models[i].geometrys[j].verts[k].g = g;
                        mdl.models[i].geometrys[j].verts[k].b = b;
                        mdl.models[i].geometrys[j].verts[k].a = a;
                    }

                    mdl.models[i].geometrys[j].shaderIndex = shaderIndex;
                    // Runs once every vertex of this geometry has been stored and before any
                    // polygon is read.
                    mdl.models[i].geometrys[j].calculateBounds();

                    // Each polygon record is one marker byte, three 16-bit indices and four
                    // floats, 23 bytes in all.
                    for (int k = 0; k < numGeoPolys; k++)
                    {
                        byte triangleStrip = br.ReadByte(); // to keep things easy, I'm always assuming it's 1
                        // Read as signed and cast back to unsigned. Stored bytes FF FF read as -1,
                        // and the cast turns that into 65535, so the full unsigned index range
                        // survives.
                        ushort a = (ushort)br.ReadInt16();
                        ushort b = (ushort)br.ReadInt16();
                        ushort c = (ushort)br.ReadInt16();
                        float normX = br.ReadSingle();
                        float normY = br.ReadSingle();
                        float normZ = br.ReadSingle();
                        float normLength = br.ReadSingle();
                        // addPolygon appends, so polys[k] is the polygon just created, and its
                        // normal fields are set afterwards.
                        mdl.models[i].geometrys[j].addPolygon(a, b, c);
                        mdl.models[i].geometrys[j].polys[k].normX = normX;
                        mdl.models[i].geometrys[j].polys[k].normY = normY;
                        mdl.models[i].geometrys[j].polys[k].normZ = normZ;
                        mdl.models[i].geometrys[j].polys[k].normLength = normLength;
                    }

                    // Tangents are computed only after both the vertices and the polygons of this
                    // geometry exist. The model bounds are recomputed after each geometry, so they
                    // cover every geometry read so far.
                    mdl.models[i].geometrys[j].calculateTangents();
                    mdl.models[i].calculateBounds();
                }

                // Each shader is five null-terminated strings, read in the same fixed order in
                // which exportBinarySLM writes them.
                int numShaders = br.ReadByte();
                for (int j = 0; j < numShaders; j++)
                {
                    mdl.models[i].addShader();
                    mdl.models[i].shaders[j].shaderName = readNullTerminatedString(br);
                    mdl.models[i].shaders[j].diffMapName = readNullTerminatedString(br);
                    mdl.models[i].shaders[j].normMapName = readNullTerminatedString(br);
                    mdl.models[i].shaders[j].specMapName = readNullTerminatedString(br);
                    mdl.models[i].shaders[j].envMapName = readNullTerminatedString(br);
                }

                // The loop body is empty, so the stream stays at the light count whatever numBones
                // is.
                int numBones = br.ReadByte();
                for (int j = 0; j < numBones; j++)
                {
                }

                // Each light record is a type byte, three position floats and four colour bytes,
                // 17 bytes in all. The type byte is consumed only to keep the stream aligned.
                int numLights = br.ReadByte();
                for (int j = 0; j < numLights; j++)
                {
                    mdl.models[i].add2DFX();
                    byte type = br.ReadByte();
                    mdl.models[i].lights[j].posX = br.ReadSingle();
                    mdl.models[i].lights[j].posY = br.ReadSingle();
                    mdl.models[i].lights[j].posZ = br.ReadSingle();
                    mdl.models[i].lights[j].R = br.ReadByte();
                    mdl.models[i].lights[j].G = br.ReadByte();
                    mdl.models[i].lights[j].B = br.ReadByte();
                    mdl.models[i].lights[j].A = br.ReadByte();
                }
            }
            // Closed before the delete, because the file is held open through br until then.
            br.Close();
            File.Delete(tempPath);
        }

        /// <summary>
        /// FileMode.Create replaces any existing file at path.
        /// </summary>
        public static void exportBinarySLM(string path, ModelFile mdl)
        {
            BinaryWriter bw = new BinaryWriter(new FileStream(path, FileMode.Create));
            // Counts are narrowed to fit the field widths, so a Count of 40000 cast to short
            // becomes -25536.
            bw.Write((short)mdl.models.Count);
            for (int i = 0; i < mdl.models.Count; i++)
            {
                // model name
                if (mdl.models[i].name.Equals(""))
                {
                    // A nameless model takes the file name without ".slm": "C:\out\car.slm" splits
                    // to "car.slm", which becomes "car". Only backslashes split the path, and
                    // Replace removes every ".slm" in the name.
                    string[] split = path.Split('\\');
                    string name = split[split.Length - 1];
                    name = name.Replace(".slm", "");
                    writeNullTerminatedString(bw, name);
                }
                else { writeNullTerminatedString(bw, mdl.models[i].name); }

                // model geometry
                bw.Write((short)mdl.models[i].geometrys.Count);
                for (int j = 0; j < mdl.models[i].geometrys.Count; j++)
                {
                    // Each geometry header holds the vertex count, polygon count and shader index,
                    // each as a 16-bit value.
                    bw.Write((short)mdl.models[i].geometrys[j].verts.Count);
                    bw.Write((short)mdl.models[i].geometrys[j].polys.Count);
                    bw.Write((short)mdl.models[i].geometrys[j].shaderIndex);
                    // Vertex fields are written in the order importBinarySLM reads them: position,
                    // normal, uv, then the r, g, b and a bytes.
                    for (int k = 0; k < mdl.models[i].geometrys[j].verts.Count; k++)
                    {
                        bw.Write(mdl.models[i].geometrys[j].verts[k].posX);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].posY);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].posZ);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].normX);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].normY);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].normZ);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].u);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].v);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].r);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].g);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].b);
                        bw.Write(mdl.models[i].geometrys[j].verts[k].a);
                    }
                    for (int k = 0; k < mdl.models[i].geometrys[j].polys.Count; k++)
                    {
                        // Every polygon is written with marker 1. An index of 65535 cast to short
                        // becomes -1, which keeps the same two bytes.
                        bw.Write((byte)1);
                        bw.Write((short)mdl.models[i].geometrys[j].polys[k].A);
                        bw.Write((short)mdl.models[i].geometrys[j].polys[k].B);
                        bw.Write((short)mdl.models[i].geometrys[j].polys[k].C);
                    }
                }

                // shaders
                bw.Write((byte)mdl.models[i].shaders.Count);
                // Each shader entry starts with a kind byte. Kind 1 is followed by five strings
                // and kind 2 by surfaceType.
                for (int j = 0; j < mdl.models[i].shaders.Count; j++)
                {
                    if (!mdl.models[i].shaders[j].IsCollision)
                    {
                        bw.Write((byte)1); // 1 = Shader
                        writeNullTerminatedString(bw, mdl.models[i].shaders[j].shaderName);

                        writeNullTerminatedString(bw, mdl.models[i].shaders[j].diffMapName);
                        writeNullTerminatedString(bw, mdl.models[i].shaders[j].normMapName);
                        writeNullTerminatedString(bw, mdl.models[i].shaders[j].specMapName);
                        writeNullTerminatedString(bw, mdl.models[i].shaders[j].envMapName);
                    }
                    else
                    {
                        bw.Write((byte)2); // 2 = Collision
                        bw.Write(mdl.models[i].shaders[j].surfaceType);
                    }
                }

                /* lights */
                bw.Write((byte)mdl.models[i].lights.Count);
                // Each light is a marker byte 1 and its position as three floats, followed by R,
                // G, B and A in the overloads their own types select.
                for (int j = 0; j < mdl.models[i].lights.Count; j++)
                {
                    bw.Write((byte)1);
                    bw.Write((float)mdl.models[i].lights[j].posX);
                    bw.Write((float)mdl.models[i].lights[j].posY);
                    bw.Write((float)mdl.models[i].lights[j].posZ);
                    bw.Write(mdl.models[i].lights[j].R);
                    bw.Write(mdl.models[i].lights[j].G);
                    bw.Write(mdl.models[i].lights[j].B);
                    bw.Write(mdl.models[i].lights[j].A);
                }

                // skeleton
                bw.Write((uint)mdl.models[i].skeleton.bones.Count);
                // Each bone is a marker byte, its name, three position floats and three rotation
                // floats.
                for (int j = 0; j < mdl.models[i].skeleton.bones.Count; j++)
                {
                    bw.Write((byte)1);
                    // A null name is swapped for "test", because writeNullTerminatedString reads
                    // theString.Length and would throw on null.
                    if (mdl.models[i].skeleton.bones[j].name == null)
                        writeNullTerminatedString(bw, "test");
                    else
                        writeNullTerminatedString(bw, mdl.models[i].skeleton.bones[j].name);

                    bw.Write((float)mdl.models[i].skeleton.bones[j].posX);
                    bw.Write((float)mdl.models[i].skeleton.bones[j].posY);
                    bw.Write((float)mdl.models[i].skeleton.bones[j].posZ);
                    bw.Write((float)mdl.models[i].skeleton.bones[j].rotX);
                    bw.Write((float)mdl.models[i].skeleton.bones[j].rotY);
                    bw.Write((float)mdl.models[i].skeleton.bones[j].rotZ);
                }
            }
            // Close flushes the buffered bytes into the file.
            bw.Close();
        }

        /// <summary>
        /// Writes the text form only when path ends with ".slm", a case-sensitive match. Any other
        /// path returns without writing anything.
        /// </summary>
        public static void save(string path, uint type, ModelFile mdl)
        {
            if (path.EndsWith(".slm"))
            {
                // StreamWriter overwrites any existing file at path.
                TextWriter twriter = new StreamWriter(path);
                twriter.WriteLine(mdl.models.Count);
                string[] split = path.Split('\\');
                string justName = split[split.Length - 1];
                // Strips ".slm" for nameless models: "C:\out\car.slm" splits to "car.slm", which
                // becomes "car".
                justName = justName.Substring(0, justName.Length - 4);
                for (int i = 0; i < mdl.models.Count; i++)
                {
                    if (mdl.models[i].name.Equals(""))
                        twriter.WriteLine(justName);
                    else
                        twriter.WriteLine(mdl.models[i].name);

                    twriter.WriteLine(mdl.models[i].geometrys.Count);
                    for (int j = 0; j < mdl.models[i].geometrys.Count; j++)
                    {
                        twriter.WriteLine(mdl.models[i].geometrys[j].verts.Count);
                        twriter.WriteLine(mdl.models[i].geometrys[j].polys.Count);
                        twriter.WriteLine(mdl.models[i].geometrys[j].shaderIndex);
                        for (int k = 0; k < mdl.models[i].geometrys[j].verts.Count; k++)
                        {
                            // Each vertex line holds twelve comma-separated fields in the order
                            // loadSLM expects. For example:
                            // "1.5,0,2,0,1,0,0.25,0.5,255,255,255,255". The colour bytes are
                            // integers, so they need no culture.
                            string vert = "";
                            // Numbers are turned into text with the invariant culture, so the
                            // decimal separator is always "." and never the field separator.
                            vert = mdl.models[i].geometrys[j].verts[k].posX.ToString(CultureInfo.InvariantCulture) + "," + mdl.models[i].geometrys[j].verts[k].posY.ToString(CultureInfo.InvariantCulture) + "," + mdl.models[i].geometrys[j].verts[k].posZ.ToString(CultureInfo.InvariantCulture);
                            vert += "," + mdl.models[i].geometrys[j].verts[k].normX.ToString(CultureInfo.InvariantCulture) + "," + mdl.models[i].geometrys[j].verts[k].normY.ToString(CultureInfo.InvariantCulture) + "," + mdl.models[i].geometrys[j].verts[k].normZ.ToString(CultureInfo.InvariantCulture);
                            vert += "," + mdl.models[i].geometrys[j].verts[k].u.ToString(CultureInfo.InvariantCulture) + "," + mdl.models[i].geometrys[j].verts[k].v.ToString(CultureInfo.InvariantCulture);
                            vert += "," + mdl.models[i].geometrys[j].verts[k].r + "," + mdl.models[i].geometrys[j].verts[k].g + "," + mdl.models[i].geometrys[j].verts[k].b + "," + mdl.models[i].geometrys[j].verts[k].a;
                            twriter.WriteLine(vert);
                        }
                        for (int k = 0; k < mdl.models[i].geometrys[j].polys.Count; k++)
                        {
                            // A leading 1 marks a triangle, as loadSLM reads it, then the vertex
                            // indices. For example, A=0, B=1, C=2 gives "1,0,1,2".
                            twriter.WriteLine("1," + mdl.models[i].geometrys[j].polys[k].A + "," + mdl.models[i].geometrys[j].polys[k].B + "," + mdl.models[i].geometrys[j].polys[k].C);
                        }
                    }
                    // Each shader line is a leading 1 followed by four names; envMapName is not
                    // written.
                    twriter.WriteLine(mdl.models[i].shaders.Count);
                    for (int j = 0; j < mdl.models[i].shaders.Count; j++)
                    {
                        twriter.WriteLine("1," + mdl.models[i].shaders[j].shaderName + "," + mdl.models[i].shaders[j].diffMapName + "," + mdl.models[i].shaders[j].normMapName + "," + mdl.models[i].shaders[j].specMapName);
                    }
                    // Each bone line is the name followed by six invariant-culture numbers.
                    twriter.WriteLine(mdl.models[i].skeleton.bones.Count);
                    for (int j = 0; j < mdl.models[i].skeleton.bones.Count; j++)
                    {
                        string boneline = mdl.models[i].skeleton.bones[j].name + ",";
                        boneline += mdl.models[i].skeleton.bones[j].posX.ToString(CultureInfo.InvariantCulture) + ",";
                        boneline += mdl.models[i].skeleton.bones[j].posY.ToString(CultureInfo.InvariantCulture) + ",";
                        boneline += mdl.models[i].skeleton.bones[j].posZ.ToString(CultureInfo.InvariantCulture) + ",";
                        boneline += mdl.models[i].skeleton.bones[j].rotX.ToString(CultureInfo.InvariantCulture) + ",";
                        boneline += mdl.models[i].skeleton.bones[j].rotY.ToString(CultureInfo.InvariantCulture) + ",";
                        boneline += mdl.models[i].skeleton.bones[j].rotZ.ToString(CultureInfo.InvariantCulture);
                        twriter.WriteLine(boneline);
                    }
                    // Light lines carry only the position, and their fields are separated by ", "
                    // rather than ",".
                    twriter.WriteLine(mdl.models[i].lights.Count);
                    for (int j = 0; j < mdl.models[i].lights.Count; j++)
                    {
                        string light = mdl.models[i].lights[j].posX.ToString(CultureInfo.InvariantCulture) + ", ";
                        light += mdl.models[i].lights[j].posY.ToString(CultureInfo.InvariantCulture) + ", ";
                        light += mdl.models[i].lights[j].posZ.ToString(CultureInfo.InvariantCulture);
                        twriter.WriteLine(light);
                    }
                }
                // Close flushes the text to disk.
                twriter.Close();
            }
        }

        /// <summary>
        /// Reads exactly what save writes and in the same order: the model count, then for each
        /// model its name, geometries, shaders, bones and lights. Each section is preceded by its
        /// own count line. A non-numeric count line makes Convert.ToInt32 throw FormatException.
        /// mdl should start empty so that models[i] matches index i.
        /// </summary>
        public static void loadSLM(string path, ModelFile mdl)
        {
            TextReader treader = new StreamReader(path);
            int numModels = Convert.ToInt32(treader.ReadLine());
            for (int i = 0; i < numModels; i++)
            {
                mdl.addModel();
                string modName = treader.ReadLine();
                int numGeometries = Convert.ToInt32(treader.ReadLine());
                mdl.models[i].name = modName;
                for (int j = 0; j < numGeometries; j++)
                {
                    mdl.models[i].addGeometry();
                    int numGeoVerts = Convert.ToInt32(treader.ReadLine());
                    int numGeoPolys = Convert.ToInt32(treader.ReadLine());
                    int shaderIndex = Convert.ToInt32(treader.ReadLine());
                    for (int k = 0; k < numGeoVerts; k++)
                    {
                        string line = treader.ReadLine();
                        string[] split = line.Split(',');
                        // A fixed "." decimal separator makes parsing independent of the machine
                        // culture, matching the invariant output of save.
                        System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
                        provider.NumberDecimalSeparator = ".";
                        float posX = float.Parse(split[0], provider);
                        float posY = float.Parse(split[1], provider);
                        float posZ = float.Parse(split[2], provider);
                        float normX = float.Parse(split[3], provider);
                        float normY = float.Parse(split[4], provider);
                        float normZ = float.Parse(split[5], provider);
                        float u = float.Parse(split[6], provider);
                        float v = float.Parse(split[7], provider);
                        // Colour fields are plain integers; Convert.ToByte throws
                        // OverflowException above 255.
                        byte r = Convert.ToByte(split[8]);
                        byte g = Convert.ToByte(split[9]);
                        byte b = Convert.ToByte(split[10]);
                        byte a = Convert.ToByte(split[11]);
                        mdl.models[i].geometrys[j].addVertex();
                        mdl.models[i].geometrys[j].verts[k].posX = posX;
                        mdl.models[i].geometrys[j].verts[k].posY = posY;
                        mdl.models[i].geometrys[j].verts[k].posZ = posZ;
                        mdl.models[i].geometrys[j].verts[k].normX = normX;
                        mdl.models[i].geometrys[j].verts[k].normY = normY;
                        mdl.models[i].geometrys[j].verts[k].normZ = normZ;
                        mdl.models[i].geometrys[j].verts[k].u = u;
                        mdl.models[i].geometrys[j].verts[k].v = v;
                        mdl.models[i].geometrys[j].verts[k].r = r;
                        mdl.models[i].geometrys[j].verts[k].g = g;
                        mdl.models[i].geometrys[j].verts[k].b = b;
                        mdl.models[i].geometrys[j].verts[k].a = a;
                    }
                    mdl.models[i].geometrys[j].shaderIndex = shaderIndex;
                    // Vertex bounds are computed before the polygons of this geometry are read.
                    mdl.models[i].geometrys[j].calculateBounds();
                    for (int k = 0; k < numGeoPolys; k++)
                    {
                        string line = treader.ReadLine();
                        string[] split = line.Split(',');
                        // Field 0 marks the kind, and fields 1 to 3 are the first three indices. A
                        // line of kind 2 has ten fields, for example "2,0,1,2,3,4,5,6,7,0": a
                        // fourth index, four neighbour polygon indices and a tenth field. Any
                        // other marker, including the 1 that save writes, makes a triangle.
                        ushort a = Convert.ToUInt16(split[1]);
                        ushort b = Convert.ToUInt16(split[2]);
                        ushort c = Convert.ToUInt16(split[3]);
                        if (Convert.ToUInt32(split[0]) == 2)
                        {
                            ushort d = Convert.ToUInt16(split[4]);
                            ushort an = Convert.ToUInt16(split[5]);
                            ushort bn = Convert.ToUInt16(split[6]);
                            ushort cn = Convert.ToUInt16(split[7]);
                            ushort dn = Convert.ToUInt16(split[8]);
                            ushort alpha = Convert.ToUInt16(split[9]);
                            mdl.models[i].geometrys[j].addPolygon(a, b, c, d);
                            mdl.models[i].geometrys[j].polys[k].neighBourPolyA = an;
                            mdl.models[i].geometrys[j].polys[k].neighBourPolyB = bn;
                            mdl.models[i].geometrys[j].polys[k].neighBourPolyC = cn;
                            mdl.models[i].geometrys[j].polys[k].neighBourPolyD = dn;
                        }
                        else
                        {
                            mdl.models[i].geometrys[j].addPolygon(a, b, c);
                        }
                    }
                    // Model bounds are recomputed after each geometry, so they cover everything
                    // read so far.
                    mdl.models[i].calculateBounds();
                }
                int numShaders = Convert.ToInt32(treader.ReadLine());
                for (int j = 0; j < numShaders; j++)
                {
                    string line = treader.ReadLine();
                    string[] split = line.Split(',');
                    mdl.models[i].addShader();
                    // split[0] is the leading "1" marker, so the names start at index 1.
                    mdl.models[i].shaders[j].shaderName = split[1];
                    mdl.models[i].shaders[j].diffMapName = split[2];
                    mdl.models[i].shaders[j].normMapName = split[3];
                    mdl.models[i].shaders[j].specMapName = split[4];
                }
                int numBones = Convert.ToInt32(treader.ReadLine());
                for (int j = 0; j < numBones; j++)
                {
                    // Each bone line is read and discarded, which moves the reader on to the light
                    // count line.
                    string line = treader.ReadLine();
                }
                int numLights = Convert.ToInt32(treader.ReadLine());
                for (int j = 0; j < numLights; j++)
                {
                    // The ", " separator leaves a leading space on fields 1 and 2; float.Parse
                    // with its default number style accepts leading white space.
                    string[] split = treader.ReadLine().Split(',');
                    mdl.models[i].add2DFX();
                    mdl.models[i].lights[j].posX = float.Parse(split[0], CultureInfo.InvariantCulture);
                    mdl.models[i].lights[j].posY = float.Parse(split[1], CultureInfo.InvariantCulture);
                    mdl.models[i].lights[j].posZ = float.Parse(split[2], CultureInfo.InvariantCulture);
                }
            }
            // Closes the underlying file.
            treader.Close();
        }
        /// <summary>
        /// For example, "ab" is written as the bytes 97, 98, 0. A null theString throws when its
        /// Length is read.
        /// </summary>
        public static void writeNullTerminatedString(BinaryWriter bw, string theString)
        {
            for (int i = 0; i < theString.Length; i++)
            {
                // One byte per character, which matches the byte-per-char reader below.
                bw.Write((byte)theString[i]);
            }
            bw.Write((byte)0);
        }
        /// <summary>
        /// Each byte becomes the char with the same code until a 0 byte ends the string. A leading
        /// 0 gives an empty string. If the stream ends before a terminator, ReadByte throws
        /// EndOfStreamException.
        /// </summary>
        public static string readNullTerminatedString(BinaryReader br)
        {
            string returnString = "";
            byte current = br.ReadByte();
            while (current != 0)
            {
                returnString += (char)current;
                current = br.ReadByte();
            }
            return returnString;
        }
    }
}

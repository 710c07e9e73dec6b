/*
 * Reads a drawable from the inflated resource data and turns it into one model of a ModelFile.
 * read takes the header pointers, then follows each one to fill the shader group, the skeleton
 * where there is one, the model collection and the lights. parse uses only what read left in those
 * fields, so read must come first. Every seek is absolute, so br must stand over the inflated data
 * with the system block at 0. parse finds the vertex and index data in the graphics block that
 * follows the system block.
 */
using System.Collections.Generic;
using System.IO;
using IV_Model.Sections;
using IV_Model.ShaderParams;
using Model;
using ResourceLib.Common;
using ResourceLib.Common.ResourceTypes;
using SOLROMEX.Exporters.Shaders;
using SOLROMEX.ShaderParams;

namespace IV_Model
{
    /// <summary>
    /// Reads a drawable as WDRExporter lays it out: the shader group pointer at 0x08, the skeleton
    /// pointer at 0x0C, the pointer to the model collection at 0x40, the lights pointer and count
    /// at 0x80. Vertex and index data lie in the graphics block, after the system block.
    /// </summary>
    public class WDR : IResource
    {
        public uint vTable;
        public uint offsetBlockMap;
        public uint shaderGroupOffset;
        public uint skeletonOffset;
        public uint modelCollectionOffset;
        public uint lightsOffset;
        public ushort lightCount;

        public ShaderGroup shaderGroup;
        public Skeleton skeleton;
        public PointerCollection<ModelData> models;
        public List<_2DFX> lights = new List<_2DFX>();

        public void read(BinaryReader br)
        {
            // Kept so the fields at 0x40 and 0x80 are found from where this drawable begins and
            // not from 0; WFT calls read after seeking to its drawable's pointer, which need not
            // be 0.
            long start = br.BaseStream.Position;
            vTable = br.ReadUInt32();
            offsetBlockMap = ResourceFunctions.readOffset(br);
            shaderGroupOffset = ResourceFunctions.readOffset(br);
            skeletonOffset = ResourceFunctions.readOffset(br);
            br.BaseStream.Seek(start + 0x40, SeekOrigin.Begin);
            modelCollectionOffset = ResourceFunctions.readOffset(br);
            br.BaseStream.Seek(start + 0x80, SeekOrigin.Begin);
            lightsOffset = ResourceFunctions.readOffset(br);
            lightCount = br.ReadUInt16();

            br.BaseStream.Seek(shaderGroupOffset, SeekOrigin.Begin);
            shaderGroup = new ShaderGroup(br);

            // A skeleton pointer of 0 means no skeleton: the field stays null, and parse then adds
            // no bones.
            if (skeletonOffset != 0)
            {
                br.BaseStream.Seek(skeletonOffset, SeekOrigin.Begin);
                skeleton = new Skeleton(br);
            }

            // Only the collection header is read in place; each item is reached through its own
            // pointer in the table that the header points to.
            br.BaseStream.Seek(modelCollectionOffset, SeekOrigin.Begin);
            models = new PointerCollection<ModelData>(br);

            br.BaseStream.Seek(lightsOffset, SeekOrigin.Begin);
            // Light records lie one after another from lightsOffset; with a count of 0 nothing is
            // read.
            for (int i = 0; i < lightCount; i++)
                lights.Add(new _2DFX(br));
        }

        /// <summary>
        /// Adds one model holding every geometry of the drawable, its shaders, lights and bones.
        /// </summary>
        public void parse(BinaryReader br, ModelFile mdl, Common.ResourceHeader resHeader)
        {
            mdl.addModel();
            ModelEntry model = mdl.models[mdl.models.Count - 1];
            // The graphics block follows the system block, so its data offsets are counted from
            // the system size; a system size of 0x2000 and a vertex offset of 0x100 put the first
            // vertex at 0x2100.
            long graphicsStart = resHeader.getSystemSize();

            foreach (ModelData modelData in models.items)
            {
                for (int i = 0; i < modelData.geometrys.items.Count; i++)
                {
                    Sections.Geometry section = modelData.geometrys.items[i];
                    model.addGeometry();
                    Model.Geometry geo = model.geometrys[model.geometrys.Count - 1];
                    // materialMappings runs in step with this geometry list and indexes the
                    // shaders that the loop further down adds in shader-group order.
                    geo.shaderIndex = modelData.materialMappings[i];

                    // 36-byte vertices: position, normal, colour r, g, b, a, uv; 52-byte ones
                    // add a tangent.
                    VertexBuffer vb = section.vertexBuffer;
                    for (int k = 0; k < vb.vertexCount; k++)
                    {
                        // Each vertex is found by its stride, so any bytes past the fields read
                        // here are skipped; with stride 36, vertex k = 2 starts 72 bytes past the
                        // vertex offset.
                        br.BaseStream.Seek(graphicsStart + vb.dOffsetVertexData + k * vb.vertexStride, SeekOrigin.Begin);
                        geo.addVertex();
                        Vertex vert = geo.verts[k];
                        vert.posX = br.ReadSingle(); vert.posY = br.ReadSingle(); vert.posZ = br.ReadSingle();
                        vert.normX = br.ReadSingle(); vert.normY = br.ReadSingle(); vert.normZ = br.ReadSingle();
                        vert.r = br.ReadByte(); vert.g = br.ReadByte(); vert.b = br.ReadByte(); vert.a = br.ReadByte();
                        vert.u = br.ReadSingle(); vert.v = br.ReadSingle();
                        // Shorter strides leave the tangent fields as the new Vertex has them.
                        if (vb.vertexStride >= 52)
                        {
                            vert.tangX = br.ReadSingle(); vert.tangY = br.ReadSingle();
                            vert.tangZ = br.ReadSingle(); vert.tangW = br.ReadSingle();
                        }
                    }

                    br.BaseStream.Seek(graphicsStart + section.indexBuffer.dOffsetIndexData, SeekOrigin.Begin);
                    // Three 16-bit indices per triangle; the integer division drops a trailing 1
                    // or 2 indices, so 100 indices give 33 triangles.
                    for (int k = 0; k < section.indexBuffer.indexCount / 3; k++)
                        geo.addPolygon(br.ReadUInt16(), br.ReadUInt16(), br.ReadUInt16());
                    // Bounds are taken only after every vertex of this geometry is in place.
                    geo.calculateBounds();
                }
            }

            foreach (ShaderFX shaderFX in shaderGroup.Shaders.items)
            {
                model.addShader();
                ModelShader shader = model.shaders[model.shaders.Count - 1];
                shader.shaderName = shaderFX.shaderName;
                foreach (IShaderParam param in shaderFX.shader.shaderParams)
                {
                    ShaderParamTexture texture = param as ShaderParamTexture;
                    // Only texture parameters name maps; every other kind is skipped.
                    if (texture == null)
                        continue;
                    // Names outside these four cases leave the shader's map names unset.
                    switch ((ParamNames)texture.getName())
                    {
                        case ParamNames.DiffuseMap: shader.diffMapName = texture.textureName; break;
                        case ParamNames.NormalMap: shader.normMapName = texture.textureName; break;
                        case ParamNames.SpecularMap: shader.specMapName = texture.textureName; break;
                        case ParamNames.EnvironmentMap: shader.envMapName = texture.textureName; break;
                    }
                }
            }

            foreach (_2DFX fx in lights)
            {
                model.add2DFX();
                // Only the position's x, y and z and the four colour values are carried over.
                Light light = model.lights[model.lights.Count - 1];
                light.posX = fx.position.x;
                light.posY = fx.position.y;
                light.posZ = fx.position.z;
                light.R = fx.r;
                light.G = fx.g;
                light.B = fx.b;
                light.A = fx.a;
            }

            if (skeleton != null)
            {
                // Position and rotation carry only x, y and z; the w of each is dropped.
                foreach (Bone bone in skeleton.bones.items)
                {
                    ModelBone modelBone = new ModelBone();
                    modelBone.name = bone.name;
                    modelBone.posX = bone.position.x;
                    modelBone.posY = bone.position.y;
                    modelBone.posZ = bone.position.z;
                    modelBone.rotX = bone.rotation.x;
                    modelBone.rotY = bone.rotation.y;
                    modelBone.rotZ = bone.rotation.z;
                    model.skeleton.bones.Add(modelBone);
                }
            }

            // Called last, once every geometry has been added.
            model.calculateBounds();
        }
    }
}

/*
 * Reads a composite physics bound: a header, then a table of offsets, each pointing at one child
 * bound. Parse turns every child that carries a bound object into collision geometry and shaders
 * on the last model of a ModelFile. Each child's result is merged into that model so that shader
 * indices stay valid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ResourceLib.Common;
using Model;
using IV_Model.Interfaces;

namespace IV_Model.Sections
{
    public class phComposite : phBound
    {
        public UInt32 unkOffset;
        public UInt32 polyOffset;
        public UInt32 vertexOffset;
        public UInt32 vertCount;
        public UInt32 polyCount;
        public UInt16 childCount;
        public Vector4D scale;
        public Vector4D pivot;
        public List<phBounds> children = new List<phBounds>();

        public phComposite(BinaryReader br)
        {
            Read(br);
        }

        public void Read(BinaryReader br)
        {
            // IV_Model.Sections.phComposite Struct //

            UInt32 childOffset = ResourceFunctions.readOffset(br); // Child Offset

            unkOffset = ResourceFunctions.readOffset(br); // Unk Offset
            unkOffset = ResourceFunctions.readOffset(br); // Unk Offset
            unkOffset = ResourceFunctions.readOffset(br); // Unk Offset

            childCount = br.ReadUInt16(); // Child Count
            br.ReadUInt16(); // PAD

            // The children sit elsewhere in the stream, so the position just after the header is
            // kept and restored once the table has been walked.
            long pos = br.BaseStream.Position; // Save pos

            br.BaseStream.Seek(childOffset, SeekOrigin.Begin);

            for (int i = 0; i < childCount; i++)
            {
                // Each table entry is an offset to one child; block_pos remembers the next entry
                // so the loop can come back after jumping to the child.
                UInt32 thisOffset = ResourceFunctions.readOffset(br);
                long block_pos = br.BaseStream.Position;

                br.BaseStream.Seek(thisOffset, SeekOrigin.Begin);

                children.Add(new phBounds(br));

                br.BaseStream.Seek(block_pos, SeekOrigin.Begin);
            }

            // Leaves the reader just after the header, as if the children had been read in place.
            br.BaseStream.Seek(pos, SeekOrigin.Begin);
        }

        public void Parse(Model.ModelFile mdl, BinaryReader br)
        {
            // The merge target is the most recently added model, so the caller must have added a
            // model before calling Parse.
            ModelEntry model = mdl.models[mdl.models.Count - 1];
            for (int i = 0; i < children.Count; i++)
            {
                // Children whose bound type produced no object add nothing to the model.
                if (children[i].phBoundVar == null)
                    continue;

                // A child indexes geometries and shaders from 0, so it parses into a model of its
                // own, and what it made moves across after what the model already holds.
                ModelFile child = new ModelFile();
                child.addModel();
                children[i].phBoundVar.Parse(child, br);
                foreach (Model.Geometry geometry in child.models[0].geometrys)
                {
                    // Shifts the child's indices past the shaders already there; with 3 existing
                    // shaders, a child geometry using shader 1 ends up using shader 4, the 2nd of
                    // the child's shaders appended next.
                    geometry.shaderIndex += model.shaders.Count;
                    model.geometrys.Add(geometry);
                }
                model.shaders.AddRange(child.models[0].shaders);
            }
        }
    }
}

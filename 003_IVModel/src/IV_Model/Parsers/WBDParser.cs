/*
 * Turns the block map of a WBD resource into model data. A MeshBlockMap is read from the reader's
 * current position, and each of its fragments becomes a FragTypeChild appended to the first model.
 * One RenderableModel wrapping the map's geometries is then appended to the file's renderable
 * models. Fragment names and bounds are looked up by index in the names and boundsList lists that
 * WBD.read fills, so read must run before this method, and mdl.models must already hold at least
 * one model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ResourceLib.Common;
using Model;
using IV_Model.Sections;
using IV_Model;

namespace IV_Model.Parsers
{
    partial class WBDParser
    {
        public static void parseBlockMap(Model.ModelFile mdl, System.IO.BinaryReader br, IV_Model.WBD wbd, Common.ResourceHeader res)
        {
            MeshBlockMap mbm = new MeshBlockMap(br);

            for (int i = 0; i < mbm.fragments.items.Count; i++)
            {
                Model.Exporters.FragTypeChild ftch = new Model.Exporters.FragTypeChild();
                ftch.parent = mbm.fragments.items[i].parent;
                // Each matrix row combines one pair of packed values: rows 1 and 2 use PackedQ
                // entries 0/2 and 1/3, and rows 3 and 4 use the same pairing of PackedA.
                ftch.matrix.Matrix1 = ResourceFunctions.calcMatrixTransform(mbm.fragments.items[i].PackedQ[0], mbm.fragments.items[i].PackedQ[2]);
                ftch.matrix.Matrix2 = ResourceFunctions.calcMatrixTransform(mbm.fragments.items[i].PackedQ[1], mbm.fragments.items[i].PackedQ[3]);
                ftch.matrix.Matrix3 = ResourceFunctions.calcMatrixTransform(mbm.fragments.items[i].PackedA[0], mbm.fragments.items[i].PackedA[2]);
                ftch.matrix.Matrix4 = ResourceFunctions.calcMatrixTransform(mbm.fragments.items[i].PackedA[1], mbm.fragments.items[i].PackedA[3]);

                // An index past the end of names gets a generated name instead, so with three
                // names, a fragment at i = 4 whose nameHash is 7 is named child_placeholder_4.
                if (mbm.fragments.items[i].nameHash < wbd.names.Count)
                {
                    ftch.name = wbd.names[(int)mbm.fragments.items[i].nameHash];
                }
                else
                {
                    ftch.name = "child_placeholder_" + i;
                }

                // A boundID that is negative once cast to int means the fragment gets no bounds.
                if ((int)mbm.fragments.items[i].boundID > -1) {
                    ftch.bounds = wbd.boundsList[(int)mbm.fragments.items[i].boundID];
                }
                else
                {
                    ftch.bounds = null;
                }
                // Bounds with boundCount above 1 get the rootmap lod1 set, bounds with 1 or fewer
                // get the rootlod1_crp set, and fragments without bounds keep the rootmap lod1
                // template with the default_nocull_noshadow_mrt texture.
                if (mbm.fragments.items[i].boundID >= 0)
                {
                    if (wbd.boundsList[(int)mbm.fragments.items[i].boundID].boundCount > 1)
                    {
                        ftch.shaderTemplate = "MAP_rootmap_lod1";
                        ftch.shaderMaterial = "MAP_rootmap_lod1";
                        ftch.shaderCollection = 3131609789;
                        ftch.shaderTexture = "MAP_lod1_mrt";
                    }
                    else
                    {
                        ftch.shaderTemplate = "MAP_rootlod1_crp";
                        ftch.shaderMaterial = "MAP_rootlod1_crp";
                        ftch.shaderCollection = 3864990809;
                        ftch.shaderTexture = "MAP_lod2_reflect";
                    }
                }
                else
                {
                    ftch.shaderTemplate = "MAP_rootmap_lod1";
                    ftch.shaderMaterial = "MAP_rootmap_lod1";
                    ftch.shaderCollection = 3131609789;
                    ftch.shaderTexture = "default_nocull_noshadow_mrt";
                }

                mdl.models[0].fragments.Add(ftch);
            }
            // The header values and the nine floats below are fixed and do not depend on the block
            // map that was read.
            ResourceLib.Common.ResourceTypes.RenderableModel rend = new ResourceLib.Common.ResourceTypes.RenderableModel();
            rend.type = 0x0F;
            rend.unknown = 0x00;
            rend.floatCount = 0x0A;
            rend.unknown2 = 0x00;
            rend.unknown3 = 0x00;
            rend.unknown4 = 0x00;
            rend.unknown5 = 0x00;
            rend.unknown6 = 0x0B;
            rend.unknown7 = 0x0B;
            rend.floats = new System.Collections.Generic.List<float>();
            rend.floats.Add(1.0f);
            rend.floats.Add(-1.0f);
            rend.floats.Add(1.0f);
            rend.floats.Add(0.0f);
            rend.floats.Add(0.0f);
            rend.floats.Add(0.0f);
            rend.floats.Add(32767.0f);
            rend.floats.Add(32767.0f);
            rend.floats.Add(32767.0f);
            foreach (ResourceLib.Common.ResourceTypes.RenderableModelGeometry rmg in mbm.renderableModel.geometries)
            {
                ResourceLib.Common.ResourceTypes.RenderableModelGeometry lod = new ResourceLib.Common.ResourceTypes.RenderableModelGeometry();
                lod = rmg;
                rend.geometries.Add(lod);
            }
            // The count is taken after the loop, so it matches the geometries actually added.
            rend.geometriesCount = (uint)rend.geometries.Count();
            rend.vTable = 0x3EBF9AD0;
            mdl.renderableModels.Add(rend);
        }
    }
}

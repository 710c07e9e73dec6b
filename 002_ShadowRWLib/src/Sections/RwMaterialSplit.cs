/*
 * Converts a material split into faces of the geometry read last. Its first split fills that
 * geometry, and each later split appends a new geometry that is given the same verts, so one
 * vertex set is divided by material. A split's shaderIndex is the first geometry's starting shader
 * plus its material index. A faceType of 1 means triangle strips, decoded with a sliding window;
 * any other value means a plain list of index triples.
 */
using System;

using System.IO;

using Model;

namespace Shadow_RWLib.Sections
{
    class RwMaterialSplit : IrwSection
    {
        public void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize)
        {
            uint faceType = br.ReadUInt32();
            uint splitCount = br.ReadUInt32();

            //Unknown
            br.ReadUInt32();

            //The split belongs to the geometry read last
            int first = mdl.models[0].geometrys.Count - 1;
            // Read once, before any geometries are added, because every split's material index is
            // relative to this base.
            int firstShader = mdl.models[0].geometrys[first].shaderIndex;

            for (int i = 0; i < splitCount; i++)
            {
                if (i > 0)
                {
                    mdl.models[0].addGeometry();
                    mdl.models[0].geometrys[first + i].verts = mdl.models[0].geometrys[first].verts;
                }

                uint faceCount = br.ReadUInt32();
                uint materialIndex = br.ReadUInt32();
                // With the base at 4 and a materialIndex of 1, this split uses shader 5.
                mdl.models[0].geometrys[first + i].shaderIndex = firstShader + (int)materialIndex;

                // Declared inside the loop, so every split's strip starts with an empty window.
                int v1 = -1, v2 = -1, v3 = -1;
                int v5 = -1;
                int okayFaces = 0;
                int badFaces = 0;

                if (faceType != 1)
                {                    
                    // In list mode faceCount counts indices, so 6 indices give two triangles.
                    for (int j = 0; j < faceCount / 3; j++)
                    {
                        v1 = (int)br.ReadUInt32();
                        v2 = (int)br.ReadUInt32();
                        v3 = (int)br.ReadUInt32();
                        mdl.models[0].geometrys[first + i].addPolygon((UInt16)v1, (UInt16)v2, (UInt16)v3);
                    }
                }
                else
                {
                    for (int j = 0; j < faceCount; j++)
                    {
                        v5 = (int)br.ReadUInt32();
                        v1 = v2;
                        v2 = v3;
                        v3 = v5;

                        // The first two indices of a strip only fill the window; triangles begin
                        // at the third index.
                        if (v1 != -1)
                        {
                            // A window that repeats any index is degenerate. It adds no triangle
                            // but still counts as a strip position.
                            if (v1 != v2 && v1 != v3 && v2 != v3)
                            {
                                // Winding flips when okayFaces plus badFaces is odd, that is, at
                                // every odd strip position. For example, strip 0,1,2,3 yields
                                // (0,1,2) and then (2,1,3), so both triangles keep the same
                                // facing.
                                if (badFaces % 2 == 0)
                                {
                                    if (okayFaces % 2 == 0)
                                    {
                                        mdl.models[0].geometrys[first + i].addPolygon((UInt16)v1, (UInt16)v2, (UInt16)v3);
                                    }
                                    else
                                    {
                                        mdl.models[0].geometrys[first + i].addPolygon((UInt16)v2, (UInt16)v1, (UInt16)v3);
                                    }
                                }
                                else
                                {
                                    if (okayFaces % 2 != 0)
                                    {
                                        mdl.models[0].geometrys[first + i].addPolygon((UInt16)v1, (UInt16)v2, (UInt16)v3);
                                    }
                                    else
                                    {
                                        mdl.models[0].geometrys[first + i].addPolygon((UInt16)v2, (UInt16)v1, (UInt16)v3);
                                    }
                                }
                                okayFaces++;
                            }
                            else
                            {
                                badFaces++;
                            }
                        }
                    }
                }
            }
        }
    }
}

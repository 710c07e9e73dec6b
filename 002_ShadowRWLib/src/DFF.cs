using System;
using System.Collections.Generic;

using System.IO;

using Model;
using Shadow_RWLib.Sections;

namespace Shadow_RWLib
{
    /// <summary>
    /// Reads a stream of sections, each with a 12-byte header (type, size, version), and hands each
    /// one to the reader chosen for its type.
    /// </summary>
    public class DFF
    {
        #region RenderWare Section Constants
        const UInt32 rwDATA = 0x00000001;    //Section data only. Used by rwEXTENSION, etc. Group ID?
        const UInt32 rwSTRING = 0x00000002;  //Text string
        const UInt32 rwEXTENSION = 0x00000003;  //Plugin-specific
        const UInt32 rwTEXTURE = 0x00000006;  //Texture
        const UInt32 rwMATERIAL = 0x00000007;  //Material Data (Shader surfaces?)
        const UInt32 rwMATERIALLIST = 0x00000008; //List of Material Data (Shader surfaces?)
        const UInt32 rwFRAMELIST = 0x0000000E; //Huge chunk of data holding all frames
        const UInt32 rwGEOMETRY = 0x0000000F; //Geometry Data
        const UInt32 rwCLUMP = 0x00000010; //Clump
        const UInt32 rwATOMIC = 0x00000014; //Atomic, The general mesh object
        const UInt32 rwTEXNAT = 0x00000015; //Texture Natives, top of a texture tree
        const UInt32 rwTEXDIC = 0x00000016; //Texture Dictionary?
        const UInt32 rwGEOMETRYLIST = 0x0000001A; //List of Geometries
        const UInt32 rwRTR = 0x0000001F; //RTR (Right To Replace)

        const UInt32 rwMORPH_PLG = 0x00000105; //Morph PLG
        const UInt32 rwSkyMipmapVal = 0x00000110; //Sky Mipmap Value
        const UInt32 rwSKIN_PLG = 0x00000116; //Skin PLG (2nd: FACEFXJAW)
        const UInt32 rwHANIM_PLG = 0x0000011E;  //HANIM PLG
        const UInt32 rwMATEFFECTS_PLG = 0x00000120; //Material Effects PLG
        const UInt32 rwMATERIALSPLIT = 0x0000050E; //Material Split
        const UInt32 rw2DFX = 0x0253F2F8;  //2D Effects
        const UInt32 rwNVC = 0x0253F2F9; //Night Vertex Colors
        const UInt32 rwMeshExtension = 0x0253F2FD;  //MeshExtension (not really used on the PC, but is on PS2)
        const UInt32 rwFRAME = 0x0253F2FE; //Frame Handling
        #endregion
        #region Read Methods
        /// <summary>
        /// Adds one model, but every section writes into mdl.models[0].
        /// </summary>
        public void read(BinaryReader br, ModelFile mdl)
        {
            mdl.addModel();

            UInt32 lastType = 0x00, theType = 0x00, theSize = 0x00, sectionVersion = 0x00;
            IrwSection curSection;

            // Stops once fewer than 12 bytes remain, so a partial header at the end is ignored
            // instead of throwing.
            while (br.BaseStream.Position + 12 <= br.BaseStream.Length)
            {
                theType = br.ReadUInt32();
                theSize = br.ReadUInt32();
                sectionVersion = br.ReadUInt32();

                // A zero type ends parsing even if more bytes follow.
                if (theType == 0x00)
                    break;

                //Default placeholder
                curSection = new RwDefault();

                // A rwDATA struct has no meaning of its own, so its reader is picked from the type
                // of the header read just before it.
                switch (theType)
                {
                    #region Sections

                    case rwDATA:
                        switch (lastType)
                        {
                            case rwCLUMP: curSection = new RwClump(); break;
                            case rwFRAMELIST: curSection = new RwFamelist(); break;
                            case rwGEOMETRYLIST: curSection = new RwGeometrylist(); break;
                            case rwGEOMETRY: curSection = new RwGeometry(); break;
                            case rwMATERIALLIST: curSection = new RwMateriallist(); break;
                            case rwMATERIAL: curSection = new RwMaterial(); break;
                            case rwTEXTURE: curSection = new RwTexture(); break;
                            case rwATOMIC: curSection = new RwAtomic(); break;
                        }
                        break;
                    case rwSTRING: curSection = new RwString(); break;
                    case rwHANIM_PLG: curSection = new RwHAnim_PLG(); break;
                    case rwSKIN_PLG: curSection = new RwSkin_PLG(); break;
                    case rwRTR: curSection = new RwRTR(); break;
                    case rwSkyMipmapVal: curSection = new RwSkyMipmapVal(); break;
                    case rwMORPH_PLG: curSection = new RwMorph_PLG(); break;
                    case rwEXTENSION: curSection = new RwExtension(); break;
                    case rwMATEFFECTS_PLG: curSection = new RwMatEffects_PLG(); break;
                    case rwMATERIALSPLIT: curSection = new RwMaterialSplit(); break;
                    case rwMeshExtension: curSection = new RwMeshExtension(); break;
                    case rw2DFX: curSection = new Rw2DFX(); break;
                    case rwNVC: curSection = new RwNVC(); break;
                    case rwFRAME: curSection = new RwFrame(); break;

                    #endregion
                    #region Skipping Plugins
                    // Unlisted types, containers such as clump and geometry among them, get
                    // RwDefault. It reads nothing, so the next header read is the container's
                    // first child.
                    default: break;

                    #endregion
                }

                //Loads the current section
                curSection.read(br, mdl, sectionVersion, theSize);

                // This must be set after the read so that a following rwDATA is matched to the
                // header just before it.
                lastType = theType;
            }

            // Bounds are computed only after the loop because material splits add geometries late
            // in the stream.
            mdl.models[0].calculateBounds();
            for (int i = 0; i < mdl.models[0].geometrys.Count; i++)
                mdl.models[0].geometrys[i].calculateBounds();
        }
        #endregion
    }
}

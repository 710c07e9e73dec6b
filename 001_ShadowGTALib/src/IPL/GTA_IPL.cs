using System.Collections.Generic;
using Model;

namespace Shadow_GTALib.IPL
{
    public class GTA_IPL
    {
        //The main class for handling IPL files. GTA IPL files come in a number of sections designated by keywords in the file. The main ones are
        //"INST,CULL,GRGE,CARS,STRBIG", however there are others that can be included such as "LODCULL and ZONE". Sections are split into their own classes for parsing, and then added into the main .IPL class

        public string fileName = "";

        /// <summary>
        /// Each list keeps one section's entries in file order and starts empty, so a missing
        /// section reads as zero items.
        /// </summary>
        public List<GTA_IPL_INST> IPL_INST = new List<GTA_IPL_INST>();
        public List<GTA_IPL_GRGE> IPL_GRGE = new List<GTA_IPL_GRGE>();
        public List<GTA_IPL_CARS> IPL_CARS = new List<GTA_IPL_CARS>();
        public List<GTA_IPL_CULL> IPL_CULL = new List<GTA_IPL_CULL>();
        public List<GTA_IPL_STRBIG> IPL_STRBIG = new List<GTA_IPL_STRBIG>();
        public List<GTA_IPL_LODCULL> IPL_LODCULL = new List<GTA_IPL_LODCULL>();
        public List<GTA_IPL_ZONE> IPL_ZONE = new List<GTA_IPL_ZONE>();
        public List<GTA_IPL_BLOK> IPL_BLOK = new List<GTA_IPL_BLOK>();





        /// <summary>
        /// Only INST and CULL entries have an Add; other lists are filled through their public
        /// fields.
        /// </summary>
        public void Add(GTA_IPL_INST inst)
        {
            this.IPL_INST.Add(inst);
            return;
        }
        public void Add(GTA_IPL_CULL cull)
        {
            this.IPL_CULL.Add(cull);
            return;
        }
    }
}

/*
 * Feeds a WBN's concrete collision bound, if it has one, into a newly added model.
 */
using IV_Model.Interfaces;
using IV_Model.Sections;
using Model;
using System.IO;

namespace IV_Model.Parsers
{
    public static class WBNParser
    {
        public static void parse(ModelFile mdl, BinaryReader br, WBN wbn, Common.ResourceHeader resHeader)
        {
            if(wbn.phBound.phBoundVar != null)
            {
                // phBVH.Parse fills the last model in the list, so this add has to come before the
                // parse.
                mdl.addModel();

                wbn.phBound.phBoundVar.Parse(mdl, br);
            }
        }
    }
}

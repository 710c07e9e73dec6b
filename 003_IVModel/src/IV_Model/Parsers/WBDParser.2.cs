/*
 * Adds one model to the ModelFile for each WBD bounds entry whose phBoundVar is set, names it from
 * the same index of names, then lets that bound parse from the reader.
 */
using IV_Model.Sections;
using Model;
using System.IO;

namespace IV_Model.Parsers {
    public static partial class WBDParser {
        public static void parse(ModelFile mdl, BinaryReader br, WBD wbd, Common.ResourceHeader resHeader) {

            for (int i = 0; i < wbd.boundsList.Count; i++) {
                if (wbd.boundsList[i].phBoundVar != null) {
                    mdl.addModel();
                    mdl.models[mdl.models.Count - 1].name = wbd.names[i];
                    wbd.boundsList[i].phBoundVar.Parse(mdl, br);
                }

            }
        }
    }
}

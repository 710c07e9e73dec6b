/*
 * Parses a plain-text placement file into a GTA_IPL using the same section scheme as the
 * definition reader. Outside a section, a trimmed inst, cull, pick or path line opens one, and
 * "end" closes it. Inst records go through RW_IPL_INST.Load and cull records through
 * RW_IPL_CULL.Load, and both are added to the result. Pick and path records are read and dropped.
 */
using System;

using System.IO;

using Model;
using Shadow_GTALib.IPL;

namespace Shadow_RWLib.RW_IPL
{
    public class RW_IPL
    {
        public static GTA_IPL Load(string fileName)
        {
            GTA_IPL retVal = new GTA_IPL();
            retVal.fileName = fileName;
            IPLMode mode = IPLMode.Null;
            string line = "";

            using StreamReader sr = new StreamReader(fileName);
            while ((line = sr.ReadLine()) != null)
            {
                // Blank lines and lines starting with '#' are skipped in every mode, including
                // inside a section.
                if (!line.StartsWith("#") && !line.Trim().Equals(""))
                {
                    if (mode == IPLMode.Null)
                    {
                        // A keyword not in this list leaves mode Null, so the lines after it are
                        // only checked as possible keywords and never parsed as records.
                        switch (line.Trim())
                        {
                            case "inst": mode = IPLMode.inst; break;
                            case "cull": mode = IPLMode.cull; break;
                            case "pick": mode = IPLMode.pick; break;
                            case "path": mode = IPLMode.path; break;
                        }
                    }
                    else if (line.Trim().Equals("end"))
                    {
                        mode = IPLMode.Null;
                    }
                    else
                    {
                        line = line.Replace(" ", "");
                        switch (mode)
                        {
                            case IPLMode.inst:
                                retVal.Add(RW_IPL_INST.Load(line));
                                break;
                            case IPLMode.cull:
                                retVal.Add(RW_IPL_CULL.Load(line));
                                break;
                            case IPLMode.pick:
                                break;
                            case IPLMode.path:
                                break;
                        }
                    }

                }
            }

            sr.Close();

            return retVal;
        }

        public static void Save(string fileName)
        {

        }

        enum IPLMode { Null, inst, cull, pick, path }
    }
}

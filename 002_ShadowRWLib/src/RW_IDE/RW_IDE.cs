/*
 * Parses a plain-text object definition file into a GTA_IDE by tracking which section the reader
 * is in. Outside a section, a trimmed line naming objs, tobj, path or 2dfx opens that section.
 * Inside one, a trimmed "end" closes it and every other line is a record. Only objs records reach
 * RW_IDE_OBJS.Load and GTA_IDE.Add; records of the other three sections are read and dropped.
 */
using System;

using System.IO;

using Model;
using Shadow_GTALib.IDE;

namespace Shadow_RWLib.RW_IDE
{
    public class RW_IDE
    {
        public static GTA_IDE Load(string fileName)
        {
            GTA_IDE retVal = new GTA_IDE();
            retVal.fileName = fileName;
            IDEMode mode = IDEMode.Null;
            string line = "";

            using StreamReader sr = new StreamReader(fileName);
            while ((line = sr.ReadLine()) != null)
            {
                // Only lines whose very first character is '#' count as comments, so an indented
                // '#' line inside a section is treated as a record.
                if (!line.StartsWith("#") && !line.Trim().Equals(""))
                {
                    if (mode == IDEMode.Null)
                    {
                        switch (line.Trim())
                        {
                            case "objs": mode = IDEMode.objs; break;
                            case "tobj": mode = IDEMode.tobj; break;
                            case "path": mode = IDEMode.path; break;
                            case "2dfx": mode = IDEMode._2dfx; break;
                        }
                    }
                    else if (line.Trim().Equals("end"))
                    {
                        mode = IDEMode.Null;
                    }
                    else
                    {
                        // Stripping spaces turns "1, box, tex, 1, 100, 0" into plain
                        // comma-separated fields for Split.
                        line = line.Replace(" ", "");
                        switch (mode)
                        {
                            case IDEMode.objs:
                                retVal.Add(RW_IDE_OBJS.Load(line));
                                break;
                            case IDEMode.tobj:
                                break;
                            case IDEMode.path:
                                break;
                            case IDEMode._2dfx:
                                break;
                        }
                    }

                }
            }

            sr.Close();

            return retVal;
        }

        enum IDEMode { Null, objs, tobj, path, _2dfx }
    }
}

/*
 * Maps one space-free objs record to a GTA_IDE_OBJS. Fields 0, 1, 2, 4 and 5 give the ID, model
 * name, texture library, draw distance and flags, and field 3 is skipped.
 */
using System;


using Model;
using Shadow_GTALib;
using Shadow_GTALib.IDE;

namespace Shadow_RWLib.RW_IDE
{
    class RW_IDE_OBJS
    {
        public static GTA_IDE_OBJS Load(String line)
        {
            GTA_IDE_OBJS objs = new GTA_IDE_OBJS();

            string[] s = line.Split(',');
            objs.ModelID = int.Parse(s[0]);
            objs.ModelName = s[1];
            objs.TexLibName = s[2];
            objs.DrawDistance = int.Parse(s[4]);
            objs.Flags = int.Parse(s[5]);

            return objs;
        }
    }
}

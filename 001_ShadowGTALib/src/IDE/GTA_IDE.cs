/*
 * Groups GTA_IDE_OBJS entries under a file name; Add appends each entry to the public IDE_OBJS
 * list, which keeps insertion order and duplicates.
 */
using System.Collections.Generic;

namespace Shadow_GTALib.IDE
{
    public class GTA_IDE
    {
        public string fileName;
        public List<GTA_IDE_OBJS> IDE_OBJS = new List<GTA_IDE_OBJS>();        

        public void Add(GTA_IDE_OBJS objs)
        {
            this.IDE_OBJS.Add(objs);
            return;
        }
    }
}

/*
 * Converts one space-free cull record of eleven comma-separated fields into a GTA_IPL_CULL. Fields
 * 0–2, 3–5 and 6–8 become the center, lower-left and upper-right vectors, and fields 9 and 10 are
 * parsed as integers.
 */
using System;
using System.Globalization;


using Model;
using Shadow_GTALib.IPL;

namespace Shadow_RWLib.RW_IPL
{
    class RW_IPL_CULL
    {
        public static GTA_IPL_CULL Load(String line)
        {
            GTA_IPL_CULL cull = new GTA_IPL_CULL();

            string[] s = line.Split(',');
            // Invariant culture makes '.' the decimal separator whatever the machine's locale; the
            // integer fields use the current culture.
            cull.Center = new Vector3D(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture), float.Parse(s[2], CultureInfo.InvariantCulture));
            cull.LowerLeft = new Vector3D(float.Parse(s[3], CultureInfo.InvariantCulture), float.Parse(s[4], CultureInfo.InvariantCulture), float.Parse(s[5], CultureInfo.InvariantCulture));
            cull.UpperRight = new Vector3D(float.Parse(s[6], CultureInfo.InvariantCulture), float.Parse(s[7], CultureInfo.InvariantCulture), float.Parse(s[8], CultureInfo.InvariantCulture));
            cull.Flags = int.Parse(s[9]);
            cull.Unknown = int.Parse(s[10]);

            return cull;
        }

        public static void Save(GTA_IPL_CULL cull)
        {

        }
    }
}

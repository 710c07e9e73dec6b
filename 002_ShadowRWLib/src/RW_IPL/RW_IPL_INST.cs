/*
 * Converts one space-free inst record into a GTA_IPL_INST and derives a 32-bit hash of its model
 * name with GenHash. The 13 fields are the ID, name, interior, position (3 floats), scale (3
 * floats) and a 4-float rotation.
 */
using System;
using System.Globalization;


using Model;
using Shadow_GTALib.IPL;

namespace Shadow_RWLib.RW_IPL
{
    class RW_IPL_INST
    {
        public static GTA_IPL_INST Load(String line)
        {
            GTA_IPL_INST inst = new GTA_IPL_INST();

            string[] s = line.Split(',');
            inst.ModelID = int.Parse(s[0]);
            inst.ModelName = s[1];
            inst.ModelHash = (uint)GenHash(inst.ModelName);
            inst.Interior = int.Parse(s[2]);
            inst.Position = new Vector3D(float.Parse(s[3], CultureInfo.InvariantCulture), float.Parse(s[4], CultureInfo.InvariantCulture), float.Parse(s[5], CultureInfo.InvariantCulture));
            inst.Scale = new Vector3D(float.Parse(s[6], CultureInfo.InvariantCulture), float.Parse(s[7], CultureInfo.InvariantCulture), float.Parse(s[8], CultureInfo.InvariantCulture));
            inst.Rotation = new Vector4D(float.Parse(s[9], CultureInfo.InvariantCulture), float.Parse(s[10], CultureInfo.InvariantCulture), float.Parse(s[11], CultureInfo.InvariantCulture), float.Parse(s[12], CultureInfo.InvariantCulture));

            return inst;
        }

        public static void Save(GTA_IPL_INST inst)
        {

        }

        /// <summary>
        /// Case-insensitive name hash. An optional leading quote is skipped, a closing quote ends
        /// the name, and backslashes count as slashes, so a quoted Foo\Bar and an unquoted foo/bar
        /// hash alike. The per-character and final shift steps match the one-at-a-time hash, and
        /// results 0 and 1 are raised to 2 and 3. An empty string throws at the first index check.
        /// </summary>
        internal static long GenHash(String str)
        {
            UInt32 rs = 0;
            int i = 0;
            bool usingQuotes = false;

            if (str[i] == '\"')
            {
                usingQuotes = true;
                i++;
            }

            str = str.ToLower();
            for (; i < str.Length; i++)
            {
                char c = str[i];

                if (usingQuotes && c == '\"')
                    break;

                if (c == '\\')
                    c = '/';
                
                UInt32 tmp = (UInt32)c;

                tmp += rs;
                rs = tmp << 10;

                tmp += rs;
                rs = tmp >> 6;
                rs ^= tmp;
            }

            UInt32 n = rs << 3;
            UInt32 m = rs+n;

            UInt32 nn = m >> 11;
            n = (nn ^ m);

            m = n << 15;
            rs = (m + n);

            if (rs < 2)
                rs += 2;

            return rs;
        }
    }
}

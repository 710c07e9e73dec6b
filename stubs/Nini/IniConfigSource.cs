// Stand-in for the Nini configuration library, which no package registry serves: only the members
// that WBD calls (IniConfigSource(path), Configs[section], GetString(key)). The file is parsed by
// Microsoft.Extensions.Configuration.Ini.
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Configuration.Ini;

namespace Nini.Config
{
    /// <summary>
    /// An .ini file read whole when it is opened; a missing file throws FileNotFoundException.
    /// </summary>
    public class IniConfigSource
    {
        public ConfigCollection Configs { get; }

        public IniConfigSource(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                Configs = new ConfigCollection(IniStreamConfigurationProvider.Read(stream));
            }
        }
    }

    public class ConfigCollection
    {
        private readonly IDictionary<string, string> values;

        internal ConfigCollection(IDictionary<string, string> values)
        {
            this.values = values;
        }

        public IniConfig this[string sectionName]
        {
            get { return new IniConfig(values, sectionName); }
        }
    }

    public class IniConfig
    {
        private readonly IDictionary<string, string> values;
        private readonly string sectionName;

        internal IniConfig(IDictionary<string, string> values, string sectionName)
        {
            this.values = values;
            this.sectionName = sectionName;
        }

        /// <summary>
        /// The value of the key in this section, or null where the section has no such key.
        /// </summary>
        public string GetString(string key)
        {
            string value;
            return values.TryGetValue(sectionName + ":" + key, out value) ? value : null;
        }
    }
}

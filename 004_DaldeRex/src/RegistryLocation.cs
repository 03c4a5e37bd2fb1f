/*
 * Holds the three parts needed to read one registry value: the hive, the subkey path under it and
 * the value name. ZalvaTra reads these to find the path of its settings file.
 */
using Microsoft.Win32;

namespace DaldeRex
{
    internal class RegistryLocation
    {
        private RegistryHive hive;
        private string path;
        /// <summary>
        /// Holds the name of the registry value read under Path, not the value's data.
        /// </summary>
        private string value;

        internal RegistryLocation(RegistryHive hive, string path, string value)
        {
            this.Hive = hive;
            this.Path = path;
            this.Value = value;
        }

        public Microsoft.Win32.RegistryHive Hive
        {
            get
            {
                return hive;
            }
            set
            {
                hive = value;
            }
        }

        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }
        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
    }
}

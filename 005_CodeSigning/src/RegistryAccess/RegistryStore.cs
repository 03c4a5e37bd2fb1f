/*
 * Reads and writes settings in the registry, picking each key path and value name from an integer
 * setting id through RegistryPaths. Integer settings live under the current-user hive and are both
 * read and written, while string settings are read only, from the local-machine hive. No failure
 * reaches the caller: missing keys and exceptions are logged, and the caller gets 0, an empty
 * string, or a write that did nothing.
 */
namespace RegistryAccess
{
    using SessionChannels;
    using GBH5GAejl7S7UhAaQf;
    using gXCU8QhIIJCSIqYMp5;
    using Microsoft.Win32;
    using R3HLWscFjtJZeORSZOr;
    using rtfbIvUr3omYjq4AWS;
    using System;
    using W9t0rO5DIqjjTST54C;

    internal class RegistryStore
    {
        public static int ReadRegistryValue(int settingId)
        {
            int num;
            try
            {
                // CreateSubKey opens the key or creates it, so even a read can leave a new, empty
                // key under the current user.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPaths.dON8EsUoWY(settingId)))
                {
                    if (key == null)
                    {
                        Logger.eO8YSpHYG4().MCmY8Gvmqk(StringTable.YhgIME8KwW(21294) + settingId, StringTable.YhgIME8KwW(21366), LogLevel.Info, false);
                        return 0;
                    }
                    key.GetAccessControl();
                    string name = RegistryPaths.mHb8CTQB8H(settingId);
                    // A missing value makes GetValue return null, and a value of any other type
                    // fails the cast; the resulting exception goes to the catch below, which
                    // returns 0.
                    num = (int)key.GetValue(name);
                }
            }
            catch (Exception exception)
            {
                Logger.eO8YSpHYG4().MCmY8Gvmqk(StringTable.YhgIME8KwW(21386) + exception.Message + settingId, StringTable.YhgIME8KwW(21366), LogLevel.Info, false);
                return 0;
            }
            return num;
        }

        public static string ReadRegistryString(int settingId)
        {
            string str2;
            try
            {
                // OpenSubKey opens the key read-only and returns null when the key is absent,
                // which gives the "" path below.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryPaths.pxJ81Vs2Zm(settingId)))
                {
                    if (key == null)
                    {
                        Logger.eO8YSpHYG4().MCmY8Gvmqk(StringTable.YhgIME8KwW(21442) + settingId, StringTable.YhgIME8KwW(21366), LogLevel.Info, false);
                        return "";
                    }
                    key.GetAccessControl();
                    string name = RegistryPaths.R6Z8dM1ZsJ(settingId);
                    // A missing value turns into null here, not "", because casting null to string
                    // is allowed, so callers of a present key can still get null back.
                    str2 = (string)key.GetValue(name);
                }
            }
            catch (Exception exception)
            {
                Logger.eO8YSpHYG4().MCmY8Gvmqk(StringTable.YhgIME8KwW(21520) + exception.Message + StringTable.YhgIME8KwW(21554) + settingId, StringTable.YhgIME8KwW(21366), LogLevel.Info, false);
                return "";
            }
            return str2;
        }

        /// <summary>
        /// Uses the same current-user key and value name as ReadRegistryValue, so a value written
        /// here is the one that method reads back.
        /// </summary>
        public static void WriteRegistryValue(int settingId, int value)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPaths.dON8EsUoWY(settingId)))
                {
                    if (key == null)
                    {
                        Logger.eO8YSpHYG4().MCmY8Gvmqk(StringTable.YhgIME8KwW(21294) + settingId, StringTable.YhgIME8KwW(21366), LogLevel.Info, false);
                        return;
                    }
                    key.GetAccessControl();
                    string name = RegistryPaths.mHb8CTQB8H(settingId);
                    // A boxed int is stored as a DWORD value.
                    key.SetValue(name, value);
                }
            }
            catch (Exception exception)
            {
                Logger.eO8YSpHYG4().MCmY8Gvmqk(StringTable.YhgIME8KwW(21386) + exception.Message + settingId, StringTable.YhgIME8KwW(21366), LogLevel.Info, false);
            }
        }
    }
}

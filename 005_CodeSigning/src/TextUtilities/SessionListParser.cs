/*
 * Turns a semicolon-separated string setting, read from the local-machine registry through
 * RegistryStore, into a SessionList. It also has a helper that returns the last
 * separator-delimited piece of a path.
 */
namespace TextUtilities
{
    using SessionChannels;
    using GBH5GAejl7S7UhAaQf;
    using pjMvWpXHcPn89rob6l;
    using R3HLWscFjtJZeORSZOr;
    using Starnab14asQb779gQ;
    using System;
    using W9t0rO5DIqjjTST54C;
    using RegistryAccess;

    internal class SessionListParser
    {
        /// <summary>
        /// Replaces one table string with another, then splits on the second one. A path that ends
        /// in the separator therefore gives an empty last segment.
        /// </summary>
        internal static string GetLastSegment(string path)
        {
            string[] strArray = path.Trim().Replace(StringTable.YhgIME8KwW(21592), StringTable.YhgIME8KwW(21600)).Split(new string[] { StringTable.YhgIME8KwW(21600) }, StringSplitOptions.None);
            return strArray[strArray.Length - 1];
        }

        internal static SessionList LoadSessionList(int settingId)
        {
            try
            {
                // Trace: "a;b;" splits into a, b and an empty piece, and the loop adds a and b.
                // "a" with no semicolon gives one piece and adds nothing, because the final piece
                // is always skipped.
                string[] strArray = StringHelper.xl3tCf72Ru(RegistryStore.ReadRegistryString(settingId)).Split(new char[] { ';' });
                SessionList list = new SessionList();
                if (strArray.Length != 0)
                {
                    for (int i = 0; i < (strArray.Length - 1); i++)
                    {
                        list.vH7oPNLluI.Add(strArray[i]);
                    }
                }
                return list;
            }
            catch (Exception exception)
            {
                Logger.eO8YSpHYG4().uV7YWmFNY8(StringTable.YhgIME8KwW(21610) + exception.Message + StringTable.YhgIME8KwW(21554) + settingId, LogLevel.Info);
                return null;
            }
        }
    }
}

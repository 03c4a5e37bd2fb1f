/*
 * Chooses how incoming jobs are delivered, as folder redirection, scan drive or clipboard. It does
 * this by checking for fixed directories and reading one setting from an XML file, then records
 * the choice in the static currentProtocol. The constructor copies that static value into
 * GetCurrent when it runs, so GetProtocolMethodPath or Old must run first. Later probes do not
 * update instances that already exist. Clipboard is the result whenever no other condition
 * matches.
 */
namespace TSScanMac
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Xml;

    public class ProtocolSetup
    {
        // Fields
        public static string Clipboard;
        public static string Error;
        public static string FolderRedirection;
        /// <summary>
        /// Until a probe runs, currentProtocol holds the enum default 0, which is
        /// FolderRedirection, so an instance built early reports that value.
        /// </summary>
        public Protocol GetCurrent;
        private static Protocol currentProtocol;

        // Methods
        static ProtocolSetup()
        {
            Clipboard = StringResources.StringResources.GetString(452);
            Error = StringResources.StringResources.GetString(4994);
            FolderRedirection = StringResources.StringResources.GetString(1740);
        }

        public ProtocolSetup()
        {
            this.GetCurrent = currentProtocol;
        }

        public static Protocol GetProtocolMethodForIncomingJob(string data)
        {
            // Input that contains the marker maps to FolderRedirection, and any other input,
            // including an empty string, maps to Clipboard; a null argument throws from Contains.
            if (data.Contains(StringResources.StringResources.GetString(4174)))
            {
                return Protocol.FolderRedirection;
            }
            return Protocol.Clipboard;
        }

        public static string GetProtocolMethodPath()
        {
            string path = "";
            string settingsFile = "";
            // The scan-drive check runs first but is used only when no settings-file branch
            // returns.
            bool flag = Directory.Exists(StringResources.StringResources.GetString(4220));
            // The first directory takes priority, and the second is checked only when the first is
            // missing. Each branch pairs its directory with its own settings file.
            if (Directory.Exists(StringResources.StringResources.GetString(1740)))
            {
                path = StringResources.StringResources.GetString(1740);
                settingsFile = StringResources.StringResources.GetString(4268);
                LogHub.GetInstance().Log(StringResources.StringResources.GetString(4366) + path + StringResources.StringResources.GetString(4414), LogLevel.LogLevel.Info, true);
            }
            else if (Directory.Exists(StringResources.StringResources.GetString(4444)))
            {
                path = StringResources.StringResources.GetString(4444);
                settingsFile = StringResources.StringResources.GetString(4506);
                LogHub.GetInstance().Log(StringResources.StringResources.GetString(4366) + path + StringResources.StringResources.GetString(4618), LogLevel.LogLevel.Info, true);
            }
            // If a directory exists but its settings file does not, control falls through to the
            // scan-drive check.
            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(settingsFile))
            {
                LogHub.GetInstance().Log(StringResources.StringResources.GetString(4640), LogLevel.LogLevel.Info, true);
                string str4 = ReadProtocolSetting(settingsFile);
                if (str4 == StringResources.StringResources.GetString(706))
                {
                    LogHub.GetInstance().Log(StringResources.StringResources.GetString(4674), LogLevel.LogLevel.Info, true);
                    currentProtocol = Protocol.FolderRedirection;
                    // Returns the directory that was found. Old returns the FolderRedirection
                    // field instead, which holds the same string as the first directory.
                    return path;
                }
                LogHub.GetInstance().Log(StringResources.StringResources.GetString(4760), LogLevel.LogLevel.Info, true);
                currentProtocol = Protocol.Clipboard;
                return Clipboard;
            }
            if (flag)
            {
                LogHub.GetInstance().Log(StringResources.StringResources.GetString(4830), LogLevel.LogLevel.Info, true);
                currentProtocol = Protocol.ScanDrive;
                return StringResources.StringResources.GetString(4220);
            }
            LogHub.GetInstance().Log(StringResources.StringResources.GetString(4900), LogLevel.LogLevel.Info, true);
            currentProtocol = Protocol.Clipboard;
            return Clipboard;
        }

        /// <summary>
        /// Makes the same choice as GetProtocolMethodPath, but looks only at the first directory
        /// and its settings file and writes no log entries.
        /// </summary>
        public static string Old()
        {
            bool flag = Directory.Exists(StringResources.StringResources.GetString(4220));
            if (Directory.Exists(StringResources.StringResources.GetString(1740)))
            {
                string path = StringResources.StringResources.GetString(4268);
                if (File.Exists(path))
                {
                    if (ReadProtocolSetting(path) == StringResources.StringResources.GetString(706))
                    {
                        currentProtocol = Protocol.FolderRedirection;
                        return FolderRedirection;
                    }
                    currentProtocol = Protocol.Clipboard;
                    return Clipboard;
                }
            }
            if (flag)
            {
                currentProtocol = Protocol.ScanDrive;
                return StringResources.StringResources.GetString(4220);
            }
            currentProtocol = Protocol.Clipboard;
            return Clipboard;
        }

        private static string ReadProtocolSetting(string filePath)
        {
            XmlDataDocument document = new XmlDataDocument();
            // With no resolver, the document does not fetch external DTDs or entities while
            // loading.
            document.XmlResolver = null;
            using (FileStream inStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                document.Load(inStream);
            }
            XmlNodeList list = document.GetElementsByTagName(StringResources.StringResources.GetString(4974));
            int i = 0;
            // The loop body returns on its first pass, so it acts as an if: only the first
            // matching element is read.
            while (i < list.Count)
            {
                XmlNode node = list[0].ChildNodes[0];
                Console.WriteLine(node?.InnerText);
                // Callers compare this text exactly against one string, with no trimming and no
                // case folding.
                return node?.InnerText ?? "";
            }
            // An empty result, as from an empty element, makes callers pick the clipboard.
            return "";
        }

        // Nested Types
        public enum Protocol
        {
            [Description("Protocol Type")]
            FolderRedirection,
            /// <summary>
            /// Only FolderRedirection, Clipboard and ScanDrive are assigned by this class; the
            /// other members are not set here.
            /// </summary>
            FolderRedirectionMicrosoft,
            FolderReirectionParallels,
            Clipboard,
            ScanDrive,
            Error
        }
    }
}

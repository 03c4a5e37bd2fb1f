/*
 * Appends timestamped lines to per-user log files kept under a folder in the roaming application
 * data directory. The settings file is read once, when the lazily created single instance is
 * built; it supplies the minimum level, how many files to rotate through and their size limit in
 * MiB. Each Log call first checks a flag in the current user's registry, then picks a file with
 * room or recycles the oldest one, and appends one line. Failures are written to the console and
 * never thrown to callers.
 */
using System;
using System.IO;
using System.Security.Principal;
using DaldeRex;
using Microsoft.Win32;
using System.Diagnostics;

namespace Logging
{
    /// <summary>
    /// The numeric order matters because Log compares levels with &gt;=, so a higher value is more
    /// severe.
    /// </summary>
    internal enum LogLevel
    {
        INFO = 1,
        MEDIUM = 2,
        ERROR = 3,
        UNKNOWN = 4,
    }

    class Logger
    {
        /// <summary>
        /// These limits are static but are overwritten by LoadConfiguration when the instance is
        /// built, so they hold defaults until Instance is first read.
        /// </summary>
        private static LogLevel ConfiguredLogLevel = LogLevel.INFO;
        private static int MaxLogFiles = 3;
        /// <summary>
        /// In MiB; GetLogFileName multiplies it by 1024 * 1024.
        /// </summary>
        private static ulong MaxFileSize = 1;

        private static Logger instance;
        public static Logger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Logger();
                }
                return instance;
            }
        }
        private Logger()
        {
            try
            {
                LoadConfiguration();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message.ToString());
            }
        }
        private string GetAppDataDirectory()
        {
            string AppDataCommonDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The subfolder is created on first use, so later path building can assume it exists.
            string AppDataClientDirectory = AppDataCommonDirectory + @"\TSScan Client";
            if (!Directory.Exists(AppDataClientDirectory))
            {
                Directory.CreateDirectory(AppDataClientDirectory);
            }
            return AppDataClientDirectory;
        }
        private string GetLoggerDirectory()
        {
            string AppDataClientDirectory = GetAppDataDirectory();
            string LogsDirectory = AppDataClientDirectory + @"\logs";
            if (!Directory.Exists(LogsDirectory))
            {
                Directory.CreateDirectory(LogsDirectory);
            }
            return LogsDirectory;
        }
        public string GetLogFileName()
        {
            string LogsDirectory = GetLoggerDirectory();
            string TSUsername = WindowsIdentity.GetCurrent().Name;
            TSUsername = TSUsername.Replace(@"\", ".");
            string LogFileName = LogsDirectory + @"\" + TSUsername + "-" + "0" + ".log";
            int i = 0;
            // With MaxLogFiles 3 and MaxFileSize 1, if "-0" holds 2 MiB and "-1" holds 500 KB, the
            // loop stops at i = 1 and returns the "-1" file. If MaxLogFiles is zero or less, the
            // loop never runs and the "-0" name is returned.
            for (; i < MaxLogFiles; i++)
            {
                LogFileName = LogsDirectory + @"\" + TSUsername + "-" + i + ".log";
                FileInfo FI = new FileInfo(LogFileName);
                if (File.Exists(LogFileName) && (ulong) FI.Length < MaxFileSize * 1024 * 1024)
                {
                    break;
                }
                if (!File.Exists(LogFileName))
                {
                    break;
                }
                // All files are full: the oldest matching file is deleted and its name returned,
                // so Log recreates it empty. If the delete fails, appending goes on to the full
                // file.
                if (i + 1 == MaxLogFiles)
                {
                    LogFileName = GetOldestFile(LogsDirectory, TSUsername + "-*.log");
                    try
                    {
                        File.Delete(LogFileName);
                    }
                    catch (Exception)
                    {
                    }

                    break;
                }
            }
            return LogFileName;
        }
        private string GetOldestFile(string LogsDirectory, string pattern)
        {
            // Returned when listing or sorting throws, for example when no file matches and
            // files[0] is out of range.
            string OldestFile = LogsDirectory + @"\user-" + 0 + ".log";
            try
            {
                string[] files = Directory.GetFiles(LogsDirectory, pattern);
                DateTime[] times = new DateTime[files.Length];
                for (int i = 0; i < files.Length; i++)
                    times[i] = new FileInfo(files[i]).LastWriteTime;
                // Sorts the write times ascending and reorders the file names to match, so
                // files[0] is the least recently written.
                Array.Sort(times, files);
                OldestFile = files[0];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message.ToString());
            }
            return OldestFile;
        }
        private void LoadConfiguration()
        {
            try
            {
                string LogConfigurationFile = GetAppDataDirectory() + @"\LoggerSetting.ini";
                // On first run an empty file is created and filled with the current defaults
                // (INFO, 3, 1).
                if (!File.Exists(LogConfigurationFile))
                {
                    FileStream FS = File.Create(LogConfigurationFile);
                    FS.Close();

                    IniFile LogIni = new IniFile(LogConfigurationFile);
                    LogIni.IniWriteValue("Log", "Level", LogLevelToString(ConfiguredLogLevel));
                    LogIni.IniWriteValue("Log", "MaxLogFiles", MaxLogFiles.ToString());
                    LogIni.IniWriteValue("Log", "MaxFileSize", MaxFileSize.ToString());
                }
                else
                {
                    IniFile LogIni = new IniFile(LogConfigurationFile);
                    string sLogLevel = LogIni.IniReadValue("Log", "Level");
                    // Values are assigned in order, so if a later parse throws, the earlier ones
                    // stay updated and the rest keep their defaults.
                    ConfiguredLogLevel = LogLevelFromString(sLogLevel);
                    MaxLogFiles = int.Parse(LogIni.IniReadValue("Log", "MaxLogFiles"));
                    MaxFileSize = (ulong) int.Parse(LogIni.IniReadValue("Log", "MaxFileSize"));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message.ToString());
            }
        }

        private LogLevel LogLevelFromString(string sLogLevel)
        {
            switch (sLogLevel)
            {
                case "INFO":
                    return LogLevel.INFO;

                case "MEDIUM":
                    return LogLevel.MEDIUM;

                case "ERROR":
                    return LogLevel.ERROR;

            }
            // An unrecognised or missing setting yields UNKNOWN, the highest level, so only
            // messages logged at UNKNOWN pass the filter in Log.
            return LogLevel.UNKNOWN;
        }

        private string LogLevelToString(LogLevel LogLevel)
        {
            switch (LogLevel)
            {
                case LogLevel.INFO:
                    return "INFO";

                case LogLevel.MEDIUM:
                    return "MEDIUM";

                case LogLevel.ERROR:
                    return "ERROR";
            }
            return "UNKNOWN";
        }
        private string GetAppPID()
        {
            Process p = System.Diagnostics.Process.GetCurrentProcess();
            return p.Id.ToString();
        }
        private bool IsLoggingEnabled()
        {
            try
            {
                RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(@"Software\QuaroRio\TSScan", true);
                if (RegKey != null)
                {
                    // The key is opened writable: a missing value is null, logging stays off and
                    // the default below is written.
                    object LoggingEnabled = RegKey.GetValue("LoggingEnabled");
                    // Only a value whose text is "True", ignoring case, enables logging; any other
                    // text leaves it off.
                    if (LoggingEnabled != null && LoggingEnabled.ToString().Equals("True", StringComparison.CurrentCultureIgnoreCase))
                    {
                        RegKey.Close();
                        return true;
                    }
                    if (LoggingEnabled == null)
                    {
                        RegKey.SetValue("LoggingEnabled", "False");
                    }
                }
                else
                {
                    // A missing key is created with logging off.
                    RegKey = Registry.CurrentUser.CreateSubKey(@"Software\QuaroRio\TSScan");
                    RegKey.SetValue("LoggingEnabled", "False");
                }
                RegKey.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message.ToString());
            }
            return false;
        }
        public void Log(LogLevel LogLevel, string message)
        {
            try
            {
                // The registry is read on every call, so logging can be switched on or off while
                // the process runs.
                if (!IsLoggingEnabled())
                    return;
                if (LogLevel >= ConfiguredLogLevel)
                {
                    DateTime dateTime = DateTime.Now;
                    String LogFile = GetLogFileName();
                    if (!File.Exists(LogFile))
                    {
                        FileStream FS = File.Create(LogFile);
                        FS.Close();
                    }
                    StreamWriter sw = File.AppendText(LogFile);
                    // "{0,-8}" left-aligns into eight characters, so "[INFO]" becomes "[INFO]  ",
                    // and a line reads like "05/03/2024 14:02:11 [1234]  [INFO]  -> message".
                    string LogLevelStr = string.Format("{0,-8}", "[" + LogLevelToString(LogLevel) + "]");
                    string AppPIDStr = string.Format("{0,-8}", "[" + GetAppPID() + "]");
                    sw.WriteLine(dateTime.ToString("dd/MM/yyyy HH:mm:ss") + " " + AppPIDStr + LogLevelStr + "-> " + message);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message.ToString());
            }
        }
    }
}

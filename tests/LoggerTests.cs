using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Logging;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test gives the logger its own application data folder and a fresh AppDomain.
    /// </summary>
    public class LoggerTests
    {
        private readonly string appData = Isolated.NewDirectory();

        public LoggerTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
        }

        private string ClientFolder
        {
            get { return Path.Combine(appData, "TSScan Client"); }
        }

        private string LogFile(int index)
        {
            return Path.Combine(ClientFolder, "logs", Isolated.User + "-" + index + ".log");
        }

        private static void SetLoggingEnabled(string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\QuaroRio\TSScan"))
            {
                if (value == null)
                    key.DeleteValue("LoggingEnabled", false);
                else
                    key.SetValue("LoggingEnabled", value);
            }
        }

        private void WriteSettings(string level, int maxLogFiles, int maxFileSize)
        {
            Directory.CreateDirectory(ClientFolder);
            File.WriteAllLines(Path.Combine(ClientFolder, "LoggerSetting.ini"),
                new[] { "[Log]", "Level=" + level, "MaxLogFiles=" + maxLogFiles, "MaxFileSize=" + maxFileSize });
        }

        private static void LogInfoAndError()
        {
            Logger.Instance.Log(LogLevel.INFO, "info");
            Logger.Instance.Log(LogLevel.ERROR, "error");
        }

        private static void LogArgument()
        {
            Logger.Instance.Log(LogLevel.INFO, (string)Isolated.Argument);
        }

        [Fact]
        public void EnabledLogAppendsOneLineAndFirstRunWritesDefaults()
        {
            SetLoggingEnabled("True");

            Isolated.Run(LogArgument, "scan started");

            string line = File.ReadAllLines(LogFile(0)).Single();
            Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d \[" + System.Diagnostics.Process.GetCurrentProcess().Id + @"\] *\[INFO\]  -> scan started$", line);
            DateTime stamp = DateTime.ParseExact(line.Substring(0, 19), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.InRange(stamp, DateTime.Now.AddMinutes(-1), DateTime.Now);
            Assert.Equal(new[] { "[Log]", "Level=INFO", "MaxLogFiles=3", "MaxFileSize=1" }, File.ReadAllLines(Path.Combine(ClientFolder, "LoggerSetting.ini")));
        }

        [Fact]
        public void DisabledOrUnsetLoggingWritesNothingAndUnsetBecomesFalse()
        {
            SetLoggingEnabled("False");
            Isolated.Run(LogArgument, "off");
            SetLoggingEnabled(null);
            Isolated.Run(LogArgument, "unset");

            Assert.False(File.Exists(LogFile(0)));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\QuaroRio\TSScan"))
                Assert.Equal("False", key.GetValue("LoggingEnabled"));
        }

        [Fact]
        public void ConfiguredLevelDropsLowerLevels()
        {
            SetLoggingEnabled("True");
            WriteSettings("ERROR", 3, 1);

            Isolated.Run(LogInfoAndError);

            Assert.EndsWith("-> error", File.ReadAllLines(LogFile(0)).Single());
        }

        [Fact]
        public void FullFileMovesToNextIndexAndWhenAllAreFullTheOldestIsReused()
        {
            SetLoggingEnabled("True");
            WriteSettings("INFO", 2, 1);
            Directory.CreateDirectory(Path.GetDirectoryName(LogFile(0)));
            File.WriteAllText(LogFile(0), new string('x', 1024 * 1024));

            Isolated.Run(LogArgument, "second");
            Assert.EndsWith("-> second", File.ReadAllLines(LogFile(1)).Single());

            File.AppendAllText(LogFile(1), new string('x', 1024 * 1024));
            File.SetLastWriteTime(LogFile(0), DateTime.Now.AddHours(-1));
            Isolated.Run(LogArgument, "third");

            Assert.EndsWith("-> third", File.ReadAllLines(LogFile(0)).Single());
            Assert.Equal(2, File.ReadAllLines(LogFile(1)).Length);
        }
    }
}

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using DaldeRex;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test writes its own settings INI, names it in the registry, and runs the logger in a fresh AppDomain.
    /// </summary>
    public class ZalvaTraTests
    {
        private const string SettingsKey = @"Software\Tests\ZalvaTra";

        private static string WriteSettings(params string[] lines)
        {
            string folder = Isolated.NewDirectory();
            string path = Path.Combine(folder, "settings.ini");
            File.WriteAllLines(path, new[] { "[Log]", "Enabled=True", "Folder=" + folder }.Concat(lines));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                key.SetValue("SettingsPath", path);
            return folder;
        }

        private static void UseRegistrySettings()
        {
            ZalvaTra.Instance.RegistryKeyToSettingsPath = new RegistryLocation(RegistryHive.CurrentUser, SettingsKey, "SettingsPath");
        }

        private static void WriteAndDebug()
        {
            UseRegistrySettings();
            ZalvaTra.Instance.Write("secret entry");
            ZalvaTra.Instance.Debug("plain entry");
        }

        private static void DebugEntry()
        {
            UseRegistrySettings();
            ZalvaTra.Instance.Debug("entry");
            Isolated.Result = ZalvaTra.Instance.Settings.MaxFileSize;
        }

        private static void WriteSystemInfoInDebug()
        {
            UseRegistrySettings();
            ZalvaTra.Instance.Settings.IsDebug = true;
            ZalvaTra.Instance.WriteSystemInfo(LogLevel.INFO);
        }

        private static void WriteLongEntry()
        {
            UseRegistrySettings();
            ZalvaTra.Instance.Write(new string('x', 700));
        }

        private static void WriteWithEmptyModuleLists()
        {
            UseRegistrySettings();
            ZalvaTra.Instance.Settings.IncludedModules = "";
            ZalvaTra.Instance.Settings.ExcludedModules = "";
            ZalvaTra.Instance.Debug("default module");
            ZalvaTra.Instance.Write("named module", "scan", LogLevel.INFO, true);
        }

        private static void WriteToModules()
        {
            UseRegistrySettings();
            ZalvaTra.Instance.Write("low", "scan", LogLevel.INFO, true);
            ZalvaTra.Instance.Write("kept", "scan", LogLevel.MEDIUM, true);
            ZalvaTra.Instance.Write("excluded", "print", LogLevel.ERROR, true);
            ZalvaTra.Instance.Write("not included", "mail", LogLevel.ERROR, true);
        }

        [Fact]
        public void WriteEncryptsAndDebugWritesPlainText()
        {
            string folder = WriteSettings();

            Isolated.Run(WriteAndDebug);

            string line = File.ReadAllLines(Path.Combine(folder, Isolated.User + "-0.dbg.log")).Single();
            Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d\.\d{4} \[" + Process.GetCurrentProcess().Id + @"\] *\[INFO\]  \[\] -> plain entry$", line);
            DateTime stamp = DateTime.ParseExact(line.Substring(0, 24), "dd/MM/yyyy HH:mm:ss.ffff", CultureInfo.InvariantCulture);
            Assert.InRange(stamp, DateTime.Now.AddMinutes(-1), DateTime.Now);
            string encrypted = File.ReadAllLines(Path.Combine(folder, Isolated.User + "-0.log")).Single();
            Assert.Equal(640, Convert.FromBase64String(encrypted).Length);
        }

        [Fact]
        public void EntryLongerThanTheKeyIsEncryptedInPieces()
        {
            string folder = WriteSettings();

            Isolated.Run(WriteLongEntry);

            string[] lines = File.ReadAllLines(Path.Combine(folder, Isolated.User + "-0.log"));
            Assert.Equal(2, lines.Length);
            Assert.All(lines, line => Assert.Equal(640, Convert.FromBase64String(line).Length));
        }

        [Fact]
        public void ValueThatDoesNotParseKeepsItsDefaultAndTheRestIsRead()
        {
            string folder = WriteSettings("MaxFileSize=5MB");

            object maxFileSize = Isolated.Run(DebugEntry);

            Assert.True(File.Exists(Path.Combine(folder, Isolated.User + "-0.dbg.log")));
            Assert.Equal(5, maxFileSize);
        }

        [Fact]
        public void SettingsBesideTheAssemblyComeBeforeTheRegistry()
        {
            string registryFolder = WriteSettings();
            string besideFolder = Isolated.NewDirectory();
            string beside = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tw2016log.ini");
            File.WriteAllLines(beside, new[] { "[Log]", "Enabled=True", "Folder=" + besideFolder });
            try
            {
                Isolated.Run(DebugEntry);
            }
            finally
            {
                File.Delete(beside);
            }

            Assert.True(File.Exists(Path.Combine(besideFolder, Isolated.User + "-0.dbg.log")));
            Assert.Empty(Directory.GetFiles(registryFolder, "*.log"));
        }

        [Fact]
        public void WriteSystemInfoWritesItsLinesBetweenMarkers()
        {
            string folder = WriteSettings();

            Isolated.Run(WriteSystemInfoInDebug);

            string[] lines = File.ReadAllLines(Path.Combine(folder, Isolated.User + "-0.dbg.log"));
            Assert.Equal(ZalvaTra.GetSystemInfo().Count + 2, lines.Length);
            Assert.EndsWith("-> Helper.WriteSystemInfo start", lines.First());
            Assert.Contains(lines, line => line.Contains("-> OSVersion="));
            Assert.EndsWith("-> Helper.WriteSystemInfo end", lines.Last());
        }

        [Fact]
        public void LevelAndModuleListsFilterEntries()
        {
            string folder = WriteSettings("Level=MEDIUM", "IncludedModules=scan,print", "ExcludedModules=print");

            Isolated.Run(WriteToModules);

            Assert.EndsWith("[scan] -> kept", File.ReadAllLines(Path.Combine(folder, Isolated.User + "-0.dbg.log")).Single());
        }

        [Fact]
        public void EmptyModuleListsFilterNothing()
        {
            string folder = WriteSettings();

            Isolated.Run(WriteWithEmptyModuleLists);

            string[] lines = File.ReadAllLines(Path.Combine(folder, Isolated.User + "-0.dbg.log"));
            Assert.EndsWith("[] -> default module", lines[0]);
            Assert.EndsWith("[scan] -> named module", lines[1]);
        }

        [Fact]
        public void FullFileRotatesOrIsEmptiedInSingleFileMode()
        {
            string rotating = WriteSettings("MaxFileNumber=2", "MaxFileSize=1");
            File.WriteAllText(Path.Combine(rotating, Isolated.User + "-0.dbg.log"), new string('x', 1024 * 1024));
            Isolated.Run(DebugEntry);
            string single = WriteSettings("MaxFileNumber=1", "MaxFileSize=1", "FileName=scanner");
            File.WriteAllText(Path.Combine(single, "scanner.dbg.log"), new string('x', 1024 * 1024));
            Isolated.Run(DebugEntry);

            Assert.EndsWith("-> entry", File.ReadAllLines(Path.Combine(rotating, Isolated.User + "-1.dbg.log")).Single());
            Assert.EndsWith("-> entry", File.ReadAllLines(Path.Combine(single, "scanner.dbg.log")).Single());
        }

        [Fact]
        public void FolderVariablesAreExpandedAndTotalSizeIsCapped()
        {
            string folder = WriteSettings("MaxFileNumber=3", "MaxFileSize=1000");
            string expanded = Isolated.NewDirectory();
            Environment.SetEnvironmentVariable("ZALVATRA_TEST_FOLDER", expanded);
            string settings = Path.Combine(folder, "settings.ini");
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("Folder=" + folder, "Folder=%ZALVATRA_TEST_FOLDER%"));

            object maxFileSize = Isolated.Run(DebugEntry);

            Assert.True(File.Exists(Path.Combine(expanded, Isolated.User + "-0.dbg.log")));
            Assert.Equal(666, maxFileSize);
        }
    }
}

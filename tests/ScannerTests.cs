using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SettingsSnapshot;
using TwainNativeBridge;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs on the stand-in scanner library that the build puts beside the 006 assembly.
    /// </summary>
    public class ScannerTests
    {
        private static readonly string Library = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "twain_32", "twain_32.dll");

        private static readonly FieldInfo[] Fields = typeof(SettingsState).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);

        [Fact]
        public void SavedSettingsLoadBackFieldByField()
        {
            foreach (FieldInfo field in Fields)
            {
                var saved = new SettingsState();
                field.SetValue(saved, field.FieldType == typeof(int) ? (object)42 : true);
                saved.SaveToSettings(false);
                var loaded = new SettingsState();
                loaded.LoadFromSettings();

                Assert.All(Fields, other => Assert.Equal(other.GetValue(saved), other.GetValue(loaded)));
            }
        }

        [Fact]
        public void WithoutTheLibraryEverySettingIsFalseOrZero()
        {
            new SettingsState { LoggingEnabled = true, WaitSeconds = 5 }.SaveToSettings(false);
            string folder = Path.GetDirectoryName(Library);
            var loaded = new SettingsState();
            Directory.Move(folder, folder + ".away");
            try
            {
                loaded.LoadFromSettings();
            }
            finally
            {
                Directory.Move(folder + ".away", folder);
            }

            Assert.All(Fields, field => Assert.Equal(Activator.CreateInstance(field.FieldType), field.GetValue(loaded)));
        }

        /// <summary>
        /// Calls ConfirmTerminateProcesses, answering each message box it shows with the given button.
        /// </summary>
        private static bool ConfirmAnswering(DialogResult answer, List<Form> shown)
        {
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.Modal && !shown.Contains(form)).ToList())
                    {
                        shown.Add(box);
                        box.DialogResult = answer;
                    }
                };
                timer.Start();
                return TwainLibrary.ConfirmTerminateProcesses();
            }
        }

        private static Process HoldLibrary()
        {
            var start = new ProcessStartInfo("sleep", "60") { UseShellExecute = false };
            start.EnvironmentVariables["LD_PRELOAD"] = Library;
            Process holder = Process.Start(start);
            for (int i = 0; i < 50 && !File.ReadAllText("/proc/" + holder.Id + "/maps").Contains("twain_32.dll"); i++)
                Thread.Sleep(100);
            return holder;
        }

        [Fact]
        public void NothingHoldsTheLibrarySoNothingIsAsked()
        {
            var shown = new List<Form>();

            Assert.False(ConfirmAnswering(DialogResult.Yes, shown));
            Assert.Empty(shown);
        }

        [Fact]
        public void HoldersOfOneNameAreListedKeptOnNoAndEndedOnYes()
        {
            Process first = HoldLibrary(), second = HoldLibrary();
            try
            {
                Assert.Contains(TwainLibrary.GetRunningProcesses()["sleep"], new[] { first.Id.ToString(), second.Id.ToString() });

                var declined = new List<Form>();
                Assert.True(ConfirmAnswering(DialogResult.No, declined));
                Assert.Single(declined);
                Assert.False(first.HasExited || second.HasExited);

                var accepted = new List<Form>();
                Assert.False(ConfirmAnswering(DialogResult.Yes, accepted));
                Assert.Equal(3, accepted.Count);
                Assert.True(first.WaitForExit(5000) && second.WaitForExit(5000));
            }
            finally
            {
                foreach (Process holder in new[] { first, second }.Where(p => !p.HasExited))
                    holder.Kill();
            }
        }
    }
}

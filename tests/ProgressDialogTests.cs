using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.CSharp;
using TSScanMac;
using TWUIFramework.Controls;
using Xunit;

namespace Tests
{
    public class ProgressDialogTests
    {
        [Fact]
        public void LoadStartsTheMarqueeAndBtnUiClosesWithIsWin()
        {
            var dialog = new ProgressDialog();
            dialog.Show();
            var bar = (TwProgressBar)typeof(ProgressDialog).GetField("progressBar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);

            Assert.Equal(ProgressBarStyle.Marquee, bar.Style);
            dialog.btnUI.PerformClick();

            Assert.True(dialog.IsWin);
            Assert.True(dialog.IsDisposed);
        }

        [Fact]
        public void ClosingOtherwiseLeavesIsWinFalse()
        {
            var dialog = new ProgressDialog();
            dialog.Show();

            dialog.Close();

            Assert.False(dialog.IsWin);
        }

        [Fact]
        public void BtnCancelEndsTheWholeProcess()
        {
            string folder = System.AppDomain.CurrentDomain.BaseDirectory;
            string program = Path.Combine(Isolated.NewDirectory(), "Cancel.exe");
            var options = new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll", Path.Combine(folder, "TSScanMac.dll"), Path.Combine(folder, "TWUIFramework.dll") }, program) { GenerateExecutable = true };
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "class Cancel { static void Main() { var d = new TSScanMac.ProgressDialog(); d.Show(); d.btnCancel.PerformClick(); System.Console.Write(\"still running\"); } }");
            Assert.Empty(compiled.Errors);
            var start = new ProcessStartInfo("mono", "\"" + program + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["MONO_PATH"] = folder;

            using (Process child = Process.Start(start))
            {
                string output = child.StandardOutput.ReadToEnd();
                child.WaitForExit();

                Assert.Equal("", output);
                Assert.NotEqual(0, child.ExitCode);
            }
        }
    }
}

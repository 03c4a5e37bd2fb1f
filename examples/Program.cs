using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using DaldeRex;
using ModuleResolver;
using SettingsSnapshot;
using TSScan3UI;
using TSScanMac;
using TwainNativeBridge;
using TWUIFramework.Data;

namespace Examples
{
    /// <summary>
    /// One short example a part, chosen by name: Examples.exe NAME [ARGS...]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string[] rest = args.Skip(1).ToArray();
            switch (args.FirstOrDefault())
            {
                case "inifile": IniFile(rest); break;
                case "logging": Logging(rest); break;
                case "zalvatra": ZalvaTraLog(rest); break;
                case "image": ImageSizes(rest); break;
                case "typeresolver": TypeName(rest); break;
                case "scanner": Scanner(rest); break;
                case "selectsource": SelectSource(rest); break;
                case "progress": Progress(); break;
                default:
                    Console.Error.WriteLine("usage: Examples.exe inifile|logging|zalvatra|image|typeresolver|scanner|selectsource|progress [ARGS...]");
                    return 1;
            }
            return 0;
        }

        // inifile <file> <section> <key> [value]
        private static void IniFile(string[] args)
        {
            var ini = new App.IniFiles.IniFile(args[0]);
            if (args.Length > 3)
                ini.WriteValue(args[1], args[2], args[3]);
            Console.WriteLine(ini.ReadValue(args[1], args[2]));
        }

        // logging <message>...
        private static void Logging(string[] args)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\QuaroRio\TSScan"))
                key.SetValue("LoggingEnabled", "True");
            foreach (string message in args)
                global::Logging.Logger.Instance.Log(global::Logging.LogLevel.INFO, message);
            Console.WriteLine(global::Logging.Logger.Instance.GetLogFileName());
        }

        // zalvatra <settings.ini> <message>...
        private static void ZalvaTraLog(string[] args)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Examples"))
                key.SetValue("ZalvaTraSettings", Path.GetFullPath(args[0]));
            ZalvaTra.Instance.RegistryKeyToSettingsPath = new RegistryLocation(RegistryHive.CurrentUser, @"Software\Examples", "ZalvaTraSettings");
            foreach (string message in args.Skip(1))
            {
                ZalvaTra.Instance.Write(message);
                ZalvaTra.Instance.Debug(message);
            }
            string folder = ZalvaTra.Instance.Settings.LogFolder;
            Console.WriteLine(string.IsNullOrEmpty(folder) ? AppDomain.CurrentDomain.BaseDirectory : folder);
        }

        // image <image file>
        private static void ImageSizes(string[] args)
        {
            using (Image image = Image.FromFile(args[0]))
            using (Image thumbnail = image.GetThumbnailImage(image.Width / 4 + 1, image.Height / 4 + 1, null, IntPtr.Zero))
            {
                var fromImage = new TwImage(image, thumbnail, args[0], 0);
                Console.WriteLine("original: " + fromImage.GetBitmap().Size);
                Console.WriteLine("preview: " + fromImage.GetPreviewImage().Size);
                Bitmap page = new TwImage((byte[])null, thumbnail, args[0], 0).GetBitmap();
                Console.WriteLine("page from file: " + (page == null ? "none" : page.Size.ToString()));
            }
        }

        // typeresolver <token, hex>
        private static void TypeName(string[] args)
        {
            RuntimeTypeHandle handle = TypeResolver.GetTypeHandleFromToken(Convert.ToInt32(args[0], 16));
            Console.WriteLine(Type.GetTypeFromHandle(handle).FullName);
        }

        // scanner [Field=value ...]
        private static void Scanner(string[] args)
        {
            var state = new SettingsState();
            state.LoadFromSettings();
            PrintFields(state);
            foreach (string arg in args)
            {
                string[] pair = arg.Split('=');
                FieldInfo field = typeof(SettingsState).GetField(pair[0], BindingFlags.Instance | BindingFlags.NonPublic);
                field.SetValue(state, Convert.ChangeType(pair[1], field.FieldType));
            }
            if (TwainLibrary.ConfirmTerminateProcesses())
                Console.WriteLine("not saved: processes still hold the scanner library");
            else
                state.SaveToSettings(false);
            state.LoadFromSettings();
            PrintFields(state);
        }

        private static void PrintFields(SettingsState state)
        {
            foreach (FieldInfo field in typeof(SettingsState).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                Console.Write(field.Name + "=" + field.GetValue(state) + " ");
            Console.WriteLine();
        }

        // selectsource <default> <source>...
        private static void SelectSource(string[] args)
        {
            var dialog = new TSScan3SelectSource { DefaultSource = args[0], SourceList = args.Skip(1).ToArray() };
            dialog.ShowDialog();
            Console.WriteLine("SelectedSourceIndex=" + dialog.SelectedSourceIndex);
        }

        // progress
        private static void Progress()
        {
            var dialog = new ProgressDialog();
            dialog.ShowDialog();
            Console.WriteLine("IsWin=" + dialog.IsWin);
        }
    }
}

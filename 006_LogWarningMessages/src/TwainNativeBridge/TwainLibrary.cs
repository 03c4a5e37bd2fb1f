/*
 * Calls into twain_32.dll in the twain_32 folder beside the executing assembly to read and save
 * scanner settings and to list and end running processes. Each native call loads the library,
 * looks up one exported function by name, invokes it through a delegate, copies any result into
 * managed data and frees the library, so no handle is kept between calls. When LoadLibrary returns
 * 0 the operation returns an empty or default result or does nothing. ConfirmTerminateProcesses
 * ties listing, a Yes/No prompt and termination together.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TWUIFramework.Forms;
using NativeInterop;

namespace TwainNativeBridge
{
	internal class TwainLibrary
	{
		[DllImport("kernel32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool FreeLibrary(int hModule);

		/// <summary>
		/// Returns the module handle as an int; the callers treat 0 as a failed load.
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
		private static extern IntPtr GetProcAddress(int hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);

		internal static Dictionary<string, string> GetRunningProcesses()
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			int num = LoadLibrary(TwainLibrary.LibraryPath);
			Dictionary<string, string> result2;
			if (num != 0)
			{
				IntPtr procAddress = GetProcAddress(num, "GetRunningProcesses");
				object obj = Marshal.GetDelegateForFunctionPointer(procAddress, typeof(GetRunningProcessesDelegate)).DynamicInvoke(new object[0]);
				// The native function returns a pointer to a UTF-16 string, which is copied into a
				// managed string before FreeLibrary unloads the module.
				string text = Marshal.PtrToStringUni((IntPtr)obj);
				FreeLibrary(num);
				result2 = ParseProcessList(text);
			}
			else
			{
				result2 = result;
			}
			return result2;
		}

		/// <summary>
		/// CodeBase is a file URI; UriBuilder.Path yields its escaped path, which is unescaped (for
		/// example %20 back to a space) before the folder is taken.
		/// </summary>
		private static string AssemblyDirectory
		{
			get
			{
				string codeBase = Assembly.GetExecutingAssembly().CodeBase;
				UriBuilder uriBuilder = new UriBuilder(codeBase);
				string path = Uri.UnescapeDataString(uriBuilder.Path);
				return Path.GetDirectoryName(path);
			}
		}

		/// <summary>
		/// Expects entries of the form name#ID#value separated by ';'. For
		/// "a.exe#ID#12;b.exe#ID#34;" the split gives two entries and a trailing empty one, which
		/// is skipped; "#ID#" is found at index 5, so the key is "a.exe" and the value starts at 5
		/// + 4, giving "12".
		/// </summary>
		private static Dictionary<string, string> ParseProcessList(string text)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			if (text != null && text.Length > 0)
			{
				string[] array = text.Split(new char[]
				{
					';'
				});
				foreach (string text2 in array)
				{
					if (text2.Length != 0)
					{
						int num = text2.IndexOf("#ID#");
						string text3 = text2.Substring(0, num);
						string value = text2.Substring(num + 4);
						// A repeated name keeps one entry, with the last pid; an entry without
						// "#ID#" makes Substring throw.
						result[text3] = value;
					}
				}
			}
			return result;
		}

		internal static ScanOptions GetSettings()
		{
			int num = LoadLibrary(TwainLibrary.LibraryPath);
			ScanOptions result;
			if (num != 0)
			{
				IntPtr procAddress = GetProcAddress(num, "GetSettings");
				IntPtr ptr = (IntPtr)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(GetSettingsDelegate)).DynamicInvoke(new object[0]);
				// The native structure is copied into a managed ScanOptions before the library is
				// freed; without a loaded library the result is all false with WaitSeconds 0.
				ScanOptions result2 = (ScanOptions)Marshal.PtrToStructure(ptr, typeof(ScanOptions));
				FreeLibrary(num);
				result = result2;
			}
			else
			{
				result = default(ScanOptions);
			}
			return result;
		}

		private static void TerminateProcesses()
		{
			int num = LoadLibrary(TwainLibrary.LibraryPath);
			if (num != 0)
			{
				IntPtr procAddress = GetProcAddress(num, "TerminateProcesses");
				Delegate delegateForFunctionPointer = Marshal.GetDelegateForFunctionPointer(procAddress, typeof(TerminateProcessesDelegate));
				// The callback delegate is held in static fields so it stays reachable while
				// native code may invoke it, and one instance is reused across calls.
				if (TwainLibrary.cachedNotifier == null)
				{
					TwainLibrary.cachedNotifier = new ProcessTerminationNotifier(NotifyProcessTerminating);
				}
				TwainLibrary.notifierCallback = TwainLibrary.cachedNotifier;
				delegateForFunctionPointer.DynamicInvoke(new object[]
				{
					TwainLibrary.notifierCallback
				});
				FreeLibrary(num);
			}
		}

		internal static void SaveSettings(bool prompt, ScanOptions settings)
		{
			int num = LoadLibrary(TwainLibrary.LibraryPath);
			if (num != 0)
			{
				IntPtr procAddress = GetProcAddress(num, "SaveSettings");
				Delegate delegateForFunctionPointer = Marshal.GetDelegateForFunctionPointer(procAddress, typeof(SaveSettingsDelegate));
				// The buffer is sized from the packed ScanOptions layout; StructureToPtr with
				// false means no earlier contents are released first. It is freed after the call.
				IntPtr intPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(ScanOptions)));
				Marshal.StructureToPtr(settings, intPtr, false);
				delegateForFunctionPointer.DynamicInvoke(new object[]
				{
					prompt,
					intPtr
				});
				Marshal.FreeCoTaskMem(intPtr);
				FreeLibrary(num);
			}
		}

		/// <summary>
		/// Returns true only when processes were found and the user answered No; it returns false
		/// when the list is empty, the library could not be loaded, or termination was run.
		/// </summary>
		internal static bool ConfirmTerminateProcesses()
		{
			bool result;
			Dictionary<string, string> processes = GetRunningProcesses();
			if (processes.Count > 0)
			{
				string text = "These processes need to be closed:";
				foreach (string text2 in processes.Keys)
				{
					text += "\n\t- ";
					text += text2;
				}
				text += "\n\nDo you want to terminate them all?";
				DialogResult dialogResult = TwMessageBox.Show(text, "TSScan Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
				if (dialogResult == DialogResult.Yes)
				{
					TerminateProcesses();
					result = false;
				}
				else
				{
					result = true;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Handed to the native TerminateProcesses as the callback; shows a message each time the
		/// native side reports a process name.
		/// </summary>
		private static void NotifyProcessTerminating(string name)
		{
			TwMessageBox.Show("Terminating " + name + "\nSave your work!", "TSScan Settings", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Computed once, when the type is first used, from the folder of the executing assembly.
		/// </summary>
		private static readonly string LibraryPath = AssemblyDirectory + "\\twain_32\\twain_32.dll";

		private static ProcessTerminationNotifier notifierCallback;

		private static ProcessTerminationNotifier cachedNotifier;

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void ProcessTerminationNotifier([MarshalAs(UnmanagedType.LPWStr)] string name);

		private delegate IntPtr GetRunningProcessesDelegate();

		private delegate IntPtr GetSettingsDelegate();

		private delegate void SaveSettingsDelegate(bool prompt, IntPtr settings);

		private delegate void TerminateProcessesDelegate(ProcessTerminationNotifier callback);
	}
}

/*
 * Mirrors a native settings record for copying to and from unmanaged memory; with Pack = 1 the
 * eight one-byte bools and the four-byte int lie back to back, 12 bytes in all, with WaitSeconds
 * at offset 8.
 */
using System.Runtime.InteropServices;

namespace NativeInterop
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct ScanOptions
	{
		[MarshalAs(UnmanagedType.I1)]
		public bool LoggingEnabled;

		[MarshalAs(UnmanagedType.I1)]
		public bool ShowConfirmation;

		[MarshalAs(UnmanagedType.I1)]
		public bool SkipSourceSelection;

		[MarshalAs(UnmanagedType.I1)]
		public bool ApplyToAllUsers;

		[MarshalAs(UnmanagedType.I1)]
		public bool RememberChoice;

		[MarshalAs(UnmanagedType.I1)]
		public bool UseDefaultSource;

		[MarshalAs(UnmanagedType.I1)]
		public bool DetectAutomatically;

		[MarshalAs(UnmanagedType.I1)]
		public bool ShowProgressDialog;

		[MarshalAs(UnmanagedType.I4)]
		public int WaitSeconds;
	}
}

using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using TSscanList;

namespace VirtualChannelBridge
{
	internal class VirtualChannelInterop
	{
		private static int lastQueryLength;

		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelOpen", SetLastError = true)]
		public static extern IntPtr VirtualChannelOpen(IntPtr serverHandle, int sessionId, [MarshalAs(UnmanagedType.LPStr)] string channelName);

		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelQuery", SetLastError = true)]
		public static extern bool VirtualChannelQuery(IntPtr channelHandle, WtsVirtualClass virtualClass, out IntPtr buffer, out int bytesReturned);

		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelWrite", SetLastError = true)]
		internal static extern bool VirtualChannelWrite(IntPtr channelHandle, byte[] buffer, int length, out int bytesWritten);

		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelRead", SetLastError = true)]
		public static extern bool VirtualChannelRead(IntPtr channelHandle, int timeout, byte[] buffer, int bufferSize, out int bytesRead);

		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelClose")]
		public static extern bool VirtualChannelClose(IntPtr channelHandle);

		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_FreeMemory")]
		public static extern void FreeMemory(IntPtr memory);

		public static Stream OpenChannelStream(IntPtr channelHandle)
		{
			int bytesReturned;
			IntPtr buffer;
			bool queried = VirtualChannelQuery(channelHandle, WtsVirtualClass.WTSVirtualFileHandle, out buffer, out bytesReturned);
			lastQueryLength = bytesReturned;
			if (!queried)
			{
				throw new Win32Exception();
			}
			SafeFileHandle fileHandle = new SafeFileHandle(Marshal.ReadIntPtr(buffer), ownsHandle: true);
			FreeMemory(buffer);
			return new FileStream(fileHandle, FileAccess.ReadWrite, 16, isAsync: true);
		}
	}
}

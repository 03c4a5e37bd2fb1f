/*
 * Finds out whether the current process runs in a remote-protocol session and sends every
 * virtual-channel operation to either NativeChannelApi or LegacyChannelApi based on that answer.
 * The answer is worked out once and kept in remoteSessionState. After that, every open, query,
 * read, write, readiness check, free and stream request takes the same branch for the life of the
 * process. OpenChannel also refuses to open anything when IsWindows8RdpSession finds a matching
 * client on OS version 6.2. ForceRemoteSession only matters if it is set before the first call
 * that fills the cache.
 */
namespace SessionChannels
{
    using ModuleResolver;
    using GBH5GAejl7S7UhAaQf;
    using gXCU8QhIIJCSIqYMp5;
    using R3HLWscFjtJZeORSZOr;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using W9t0rO5DIqjjTST54C;
    using yxL9RpG5iTj6oOrbUB;

    internal partial class RdpSessionChannel
    {
        /// <summary>
        /// Tri-state cache for IsRemoteSessionCached: -1 means not yet decided, 0 means the legacy
        /// API, 1 means the native API.
        /// </summary>
        private static short remoteSessionState = -1;
        private static bool forceRemoteSession;
        /// <summary>
        /// Serialises only the native-path reads in ReadChannelLocked; legacy reads take no lock.
        /// </summary>
        private static object readLock = new object();

        /// <summary>
        /// CharSet.None marshals as ANSI, so the string buffers this returns are read with
        /// PtrToStringAnsi; each buffer is passed to LegacyChannelApi.is1qgxJ9F once its value has
        /// been copied out.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint="WTSQuerySessionInformation", CharSet=CharSet.None, ExactSpelling=false, SetLastError=false, PreserveSig=true, CallingConvention=CallingConvention.Winapi, BestFitMapping=true)]
        private static extern bool QuerySessionInformation(IntPtr server, int sessionId, WtsInfoClass infoClass, out IntPtr buffer, out int bytesReturned);
        /// <summary>
        /// Version must be 1; a nonzero return means the session array pointer and count were
        /// filled.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint="WTSEnumerateSessions", CharSet=CharSet.None, ExactSpelling=false, SetLastError=false, PreserveSig=true, CallingConvention=CallingConvention.StdCall, BestFitMapping=true)]
        private static extern int EnumerateSessions(IntPtr server, [MarshalAs(UnmanagedType.U4)] int reserved, [MarshalAs(UnmanagedType.U4)] int version, ref IntPtr sessionInfo, [MarshalAs(UnmanagedType.U4)] ref int count);
        [DllImport("Wtsapi32.dll", EntryPoint="WTSVirtualChannelOpenEx", CharSet=CharSet.None, ExactSpelling=false, SetLastError=true, PreserveSig=true, CallingConvention=CallingConvention.StdCall, BestFitMapping=true)]
        public static extern IntPtr OpenVirtualChannelEx(int sessionId, [MarshalAs(UnmanagedType.LPStr)] string channelName, int flags);
        [DllImport("vdp_rdpvcbridge.dll", EntryPoint="VDP_IsPCoIPSession", CharSet=CharSet.None, ExactSpelling=false, SetLastError=true, PreserveSig=true, CallingConvention=CallingConvention.StdCall, BestFitMapping=true)]
        private static extern bool IsPCoIPSession(int sessionId);
        [DllImport("wfapi.dll", EntryPoint="WFVirtualChannelRead", CharSet=CharSet.None, ExactSpelling=false, SetLastError=true, PreserveSig=true, CallingConvention=CallingConvention.StdCall, BestFitMapping=true)]
        internal static extern bool ReadVirtualChannel(IntPtr channel, int timeout, byte[] buffer, int bufferSize, ref int bytesRead);
        [DllImport("wfapi.dll", EntryPoint="WFVirtualChannelWrite", CharSet=CharSet.None, ExactSpelling=false, SetLastError=true, PreserveSig=true, CallingConvention=CallingConvention.StdCall, BestFitMapping=true)]
        internal static extern bool WriteVirtualChannel(IntPtr channel, byte[] buffer, int length, ref int bytesWritten);
        [DllImport("wfapi.dll", EntryPoint="WFVirtualChannelOpen", CharSet=CharSet.None, ExactSpelling=false, SetLastError=true, PreserveSig=true, CallingConvention=CallingConvention.StdCall, BestFitMapping=true)]
        public static extern IntPtr OpenVirtualChannel(IntPtr server, int sessionId, string channelName);

        /// <summary>
        /// Checked only inside IsRemoteProtocolSession, after a successful station-name query, so
        /// it cannot force a remote answer when that query fails. Setting it after the cache is
        /// filled has no effect on dispatch.
        /// </summary>
        public static bool ForceRemoteSession
        {
            get
            {
                return forceRemoteSession;
            }
            set
            {
                forceRemoteSession = value;
            }
        }

        /// <summary>
        /// Returns true only on OS version 6.2 when the client details for sessionId match one of
        /// two patterns. Every other OS version returns false without any native call.
        /// </summary>
        public static bool IsWindows8RdpSession(int sessionId)
        {
            try
            {
                // Major 6, minor 2 is the Windows 8 / Server 2012 kernel version.
                if ((Environment.OSVersion.Version.Major == 6) && (Environment.OSVersion.Version.Minor == 2))
                {
                    IntPtr sessions = IntPtr.Zero;
                    IntPtr buildNumberPtr = IntPtr.Zero;
                    IntPtr productIdPtr = IntPtr.Zero;
                    IntPtr clientDirectoryPtr = IntPtr.Zero;
                    int count = 0;
                    int result = EnumerateSessions(IntPtr.Zero, 0, 1, ref sessions, ref count);
                    // Marshalled size of the type resolved from the metadata token, used as the
                    // stride for walking the enumerated session array.
                    int size = Marshal.SizeOf(Type.GetTypeFromHandle(TypeResolver.GetTypeHandleFromToken(0x200000b)));
                    long current = (long) sessions;
                    int bytesReturned = 0;
                    // Only the first record is read from the enumeration. The three client queries
                    // below use the sessionId argument, not the enumerated entries.
                    if (result != 0)
                    {
                        WtsSessionInfo info = (WtsSessionInfo) Marshal.PtrToStructure((IntPtr) current, Type.GetTypeFromHandle(TypeResolver.GetTypeHandleFromToken(0x200000b)));
                        current = current + size;
                        QuerySessionInformation(IntPtr.Zero, sessionId, WtsInfoClass.WTSClientBuildNumber, out buildNumberPtr, out bytesReturned);
                        QuerySessionInformation(IntPtr.Zero, sessionId, WtsInfoClass.WTSClientDirectory, out clientDirectoryPtr, out bytesReturned);
                        QuerySessionInformation(IntPtr.Zero, sessionId, WtsInfoClass.WTSClientProductId, out productIdPtr, out bytesReturned);
                        // The build number is read as a 32-bit value and the product id as a
                        // 16-bit value, which matches the sizes WTS returns for these two classes.
                        int buildNumber = Marshal.ReadInt32(buildNumberPtr);
                        int productId = Marshal.ReadInt16(productIdPtr);
                        string clientDirectory = Marshal.PtrToStringAnsi(clientDirectoryPtr).Trim();
                        // These buffers are released only after their values have been copied into
                        // managed locals; reading them afterwards would touch freed memory.
                        LegacyChannelApi.is1qgxJ9F(buildNumberPtr);
                        LegacyChannelApi.is1qgxJ9F(clientDirectoryPtr);
                        LegacyChannelApi.is1qgxJ9F(productIdPtr);
                        Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(4826) + buildNumber + StringTable.YhgIME8KwW(4868) + clientDirectory + StringTable.YhgIME8KwW(4910) + productId, LogLevel.Info, true);
                        // The session array is released through FreeChannelHandle, which calls
                        // IsRemoteSessionCached, so this check can be the call that fills the
                        // remote-session cache.
                        FreeChannelHandle(sessions);
                        // Example: productId 1, an empty directory and build 0 returns true;
                        // productId 1, an empty directory and build 70000 also returns true; build
                        // 5000 falls through to the directory check.
                        if (((productId == 1) && clientDirectory.Trim().Equals("")) && ((buildNumber == 0) || (buildNumber > 66000)))
                        {
                            return true;
                        }
                        if (clientDirectory.ToUpper().Equals(StringTable.YhgIME8KwW(4952)))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(4968) + exception.Message, LogLevel.Info, true);
                Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(4990) + exception.StackTrace, LogLevel.Info, true);
            }
            return false;
        }

        /// <summary>
        /// The sessionId argument is ignored; the decision always comes from the current process's
        /// session, and only the first call queries it.
        /// </summary>
        public static bool IsRemoteSessionCached(int sessionId)
        {
            if (remoteSessionState < 0)
            {
                try
                {
                    // Trace: if the first query says remote, the cache becomes 1 and the method
                    // returns true. Otherwise the query runs a second time, and that second result
                    // sets the cache and is returned.
                    if (!IsRemoteProtocolSession(Process.GetCurrentProcess().SessionId))
                    {
                        bool isRemote = IsRemoteProtocolSession(Process.GetCurrentProcess().SessionId);
                        if (isRemote)
                        {
                            remoteSessionState = 1;
                        }
                        else
                        {
                            remoteSessionState = 0;
                        }
                        return isRemote;
                    }
                    remoteSessionState = 1;
                    return true;
                }
                catch (Exception)
                {
                    // An exception caches "not remote" for good, so later calls never retry.
                    remoteSessionState = 0;
                    return false;
                }
            }
            if (remoteSessionState == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Guards run in order: StringTable.eN0ozGDWLC(0), then the version-6.2 client check, and
        /// either one returns IntPtr.Zero. After that the cached remote flag picks the native or
        /// the legacy path.
        /// </summary>
        public static IntPtr OpenChannel(IntPtr server, int sessionId, [MarshalAs(UnmanagedType.LPStr)] string channelName)
        {
            if (StringTable.eN0ozGDWLC(0))
            {
                return IntPtr.Zero;
            }
            if (IsWindows8RdpSession(Process.GetCurrentProcess().SessionId))
            {
                return IntPtr.Zero;
            }
            if (IsRemoteSessionCached(Process.GetCurrentProcess().SessionId))
            {
                Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5098) + channelName + StringTable.YhgIME8KwW(5142), LogLevel.Info, true);
                // The new handle is probed with a zero-length read, and it is returned only if
                // that read reports success. Otherwise the caller gets IntPtr.Zero, even though a
                // handle was obtained.
                IntPtr nativeChannel = NativeChannelApi.n2icAmbxI(server, sessionId, channelName);
                int nativeBytes = 0;
                byte[] nativeBuffer = new byte[0];
                if (NativeChannelApi.c1VOXxvNN(nativeChannel, nativeBuffer, 0, out nativeBytes))
                {
                    Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5098) + channelName + StringTable.YhgIME8KwW(5150) + nativeChannel.ToString(), LogLevel.Info, true);
                    return nativeChannel;
                }
                Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5176) + channelName + StringTable.YhgIME8KwW(5142), LogLevel.Info, true);
                return IntPtr.Zero;
            }
            Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5216) + channelName + StringTable.YhgIME8KwW(5142), LogLevel.Info, true);
            // Legacy path with the same zero-length read probe as the native branch.
            IntPtr legacyChannel = LegacyChannelApi.MpMphuIs4(server, sessionId, channelName);
            int legacyBytes = 0;
            byte[] legacyBuffer = new byte[0];
            if (LegacyChannelApi.ADOZipisv(legacyChannel, legacyBuffer, 0, out legacyBytes))
            {
                Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5216) + channelName + StringTable.YhgIME8KwW(5150) + legacyChannel.ToString(), LogLevel.Info, true);
                return legacyChannel;
            }
            Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5248) + channelName + StringTable.YhgIME8KwW(5142), LogLevel.Info, true);
            return IntPtr.Zero;
        }

        public static bool QueryVirtualChannel(IntPtr channel, TSscanList.WtsVirtualClass virtualClass, out IntPtr buffer, out int bytesReturned)
        {
            if (IsRemoteSessionCached(Process.GetCurrentProcess().SessionId))
            {
                return NativeChannelApi.ERMiJB3Gh(channel, virtualClass, out buffer, out bytesReturned);
            }
            return LegacyChannelApi.BxqdvfnHr(channel, virtualClass, out buffer, out bytesReturned);
        }

        /// <summary>
        /// On the native path the read runs under readLock, and the flag is returned from inside
        /// the lock. On the legacy path the read runs without a lock.
        /// </summary>
        public static bool ReadChannelLocked(IntPtr channel, byte[] buffer, int length, out int bytesRead)
        {
            if (IsRemoteSessionCached(Process.GetCurrentProcess().SessionId))
            {
                bool flag = false;
                object lockObject = readLock;
                lock (lockObject)
                {
                    flag = NativeChannelApi.c1VOXxvNN(channel, buffer, length, out bytesRead);
                    Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5276) + flag, LogLevel.Info, true);
                    return flag;
                }
            }
            bool flag2 = LegacyChannelApi.ADOZipisv(channel, buffer, length, out bytesRead);
            Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5344) + flag2, LogLevel.Info, true);
            return flag2;
        }

        public static bool WriteChannel(IntPtr channel, int timeout, byte[] buffer, int length, out int bytesWritten)
        {
            if (IsRemoteSessionCached(Process.GetCurrentProcess().SessionId))
            {
                return NativeChannelApi.c2RE4Bpcp(channel, timeout, buffer, length, out bytesWritten);
            }
            return LegacyChannelApi.wRRUq1gFO(channel, timeout, buffer, length, out bytesWritten);
        }

        public static bool IsChannelReady(IntPtr channel)
        {
            if (IsRemoteSessionCached(Process.GetCurrentProcess().SessionId))
            {
                Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5414) + channel.ToString() + StringTable.YhgIME8KwW(5142), LogLevel.Info, true);
                return NativeChannelApi.LkdCcvUMO(channel);
            }
            Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5458) + channel.ToString() + StringTable.YhgIME8KwW(5142), LogLevel.Info, true);
            return LegacyChannelApi.qEZ4Qp7dp(channel);
        }

        /// <summary>
        /// Also used by IsWindows8RdpSession to release the WTS session array, so that memory is
        /// freed through whichever API the cache selects.
        /// </summary>
        public static void FreeChannelHandle(IntPtr handle)
        {
            if (IsRemoteSessionCached(Process.GetCurrentProcess().SessionId))
            {
                NativeChannelApi.Qrh6ZZhBF(handle);
            }
            else
            {
                LegacyChannelApi.is1qgxJ9F(handle);
            }
        }

        public static Stream GetChannelStream(IntPtr channel)
        {
            if (IsRemoteSessionCached(Process.GetCurrentProcess().SessionId))
            {
                return NativeChannelApi.E8HvLlMyG(channel);
            }
            return LegacyChannelApi.YXWSSHWeZ(channel);
        }

        /// <summary>
        /// Queries the WinStation name for sessionId. It needs the query to succeed and return more
        /// than one byte, because a single byte is only a terminator, meaning an empty name. The
        /// session counts as remote when the lower-cased name starts with the table prefix or
        /// ForceRemoteSession is set; every other outcome, exceptions included, is false.
        /// </summary>
        public static bool IsRemoteProtocolSession(int sessionId)
        {
            try
            {
                IntPtr buffer;
                int bytesReturned;
                string text = "";
                if (QuerySessionInformation(IntPtr.Zero, sessionId, WtsInfoClass.WTSWinStationName, out buffer, out bytesReturned) && (bytesReturned > 1))
                {
                    text = Marshal.PtrToStringAnsi(buffer);
                    LegacyChannelApi.is1qgxJ9F(buffer);
                    if (text == null)
                    {
                        return false;
                    }
                    if (text.ToLower().StartsWith(StringTable.YhgIME8KwW(5016)) || ForceRemoteSession)
                    {
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.eO8YSpHYG4().DfOYt4XXgP(StringTable.YhgIME8KwW(5040) + exception, LogLevel.Info, true);
            }
            return false;
        }

        /// <summary>
        /// Mirrors the WTS_SESSION_INFO layout: session id, ANSI station-name pointer, then
        /// connection state.
        /// </summary>
        private struct WtsSessionInfo
        {
            public int SessionId;
            [MarshalAs(UnmanagedType.LPStr)]
            public string WinStationName;
            public SessionState State;
        }
    }
}

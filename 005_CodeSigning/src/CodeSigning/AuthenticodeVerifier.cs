/*
 * Checks a file's Authenticode signature through the native WinVerifyTrust call in wintrust.dll,
 * and loads certificates from files. VerifyFileSignature builds a WinTrustData for the path and
 * parses the stored action text into a Guid. It passes both with a -1 window handle and returns
 * the native result as TrustResult. The marshalled classes hold unmanaged copies of their data and
 * free them in finalizers.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Wv1DhRbwEBnuHhX1sD;

namespace CodeSigning
{
    internal static partial class AuthenticodeVerifier
	{
		/// <summary>
		/// Parsed on every VerifyFileSignature call, so text not in Guid format makes the Guid
		/// constructor throw there.
		/// </summary>
		private static readonly string VerifyActionId = kxNQZQryt0YCjZyj7wn.RAfFXiruVaXimaGofRj.K5KyuKwqyI(9486);

		/// <summary>
		/// A -1 window handle tells WinVerifyTrust that no interactive user is present.
		/// </summary>
		private static readonly IntPtr InvalidHandleValue = new IntPtr(-1);

		[DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", ExactSpelling = true, CharSet = CharSet.Unicode)]
		private static extern TrustResult WinVerifyTrust([In] IntPtr windowHandle, [In][MarshalAs(UnmanagedType.LPStruct)] Guid actionId, [In] AuthenticodeVerifier.WinTrustData data);

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private partial class WinTrustData
		{
			/// <summary>
			/// The native code reads these fields in this exact order and size, because the class
			/// has sequential layout.
			/// </summary>
			private uint structSize;

			private IntPtr policyCallbackData;

			private IntPtr sipClientData;

			private UiChoiceOption uiChoice;

			private RevocationCheckOption revocationChecks;

			private UnionChoiceOption unionChoice;

			private readonly IntPtr fileInfoPtr;

			private StateActionOption stateAction;

			private IntPtr stateData;

			private string urlReference;

			private ProviderFlagOption providerFlags;

			private UiContextOption uiContext;

			~WinTrustData()
			{
				// The unmanaged block at fileInfoPtr belongs to this instance and is freed when it
				// is collected.
				Marshal.FreeCoTaskMem(fileInfoPtr);
			}
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private class WinTrustFileInfo
		{
			private uint structSize;

			private readonly IntPtr filePath;

			private IntPtr fileHandle;

			private IntPtr knownSubject;

			public WinTrustFileInfo(string t)
			{
				structSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
				fileHandle = IntPtr.Zero;
				knownSubject = IntPtr.Zero;
				// The path is copied into unmanaged memory, which the finalizer frees.
				filePath = Marshal.StringToCoTaskMemAuto(t);
			}

			~WinTrustFileInfo()
			{
				Marshal.FreeCoTaskMem(filePath);
			}
		}

		internal static X509Certificate2 LoadCertificate(string t)
		{
			return new X509Certificate2(t);
		}

		internal static TrustResult VerifyFileSignature(string t)
		{
			AuthenticodeVerifier.WinTrustData u = new AuthenticodeVerifier.WinTrustData(t);
			Guid p = new Guid(AuthenticodeVerifier.VerifyActionId);
			return AuthenticodeVerifier.WinVerifyTrust(AuthenticodeVerifier.InvalidHandleValue, p, u);
		}
	}
}

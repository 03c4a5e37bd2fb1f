/*
 * Maps a small integer license type (1 to 5) to the strings, paths and messages used for that
 * type, and exposes shared feature lists and constants. Most lookups are chains of equality tests
 * that return a string from Protection.StringDecoder.GetString, or the empty string for a type
 * they do not handle. GetTypeSuffix is the common building block: the folder path, the setting
 * reader, the file-existence checks and the resource-based Format methods all start from it.
 * Feature names and lists are static fields that the static constructor fills in, and only when
 * Protection.StringDecoder.IsActive(56) is true.
 */
using System;
using System.IO;

namespace Licensing
{
	/// <summary>
	/// Static lookup members plus an instance constructor; an instance carries no state of its own.
	/// </summary>
	internal class KeyMaterialProvider
	{
		/// <summary>
		/// Handles types 1 to 5. Any other value, including 0 or a negative number, falls through
		/// to the empty string, so callers should treat "" as an unknown type.
		/// </summary>
		public static string GetLicenseKeyName(int t)
		{
			// Type 1 is tested before 3 and 2. The order does not change the result because the
			// tests are mutually exclusive.
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(11252);
			}
			else
			{
				bool flag2 = t == 3;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(19286);
				}
				else
				{
					bool flag3 = t == 2;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(19310);
					}
					else
					{
						bool flag4 = t == 4;
						if (flag4)
						{
							result = Protection.StringDecoder.GetString(19334);
						}
						else
						{
							bool flag5 = t == 5;
							if (flag5)
							{
								result = Protection.StringDecoder.GetString(19358);
							}
							else
							{
								// The fallback for every type outside 1 to 5.
								result = "";
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same shape and type coverage as GetLicenseKeyName, with its own table indices. For
		/// example, t = 2 returns GetString(19404), and t = 6 returns "".
		/// </summary>
		public static string GetLicenseFileName(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(11276);
			}
			else
			{
				bool flag2 = t == 3;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(19382);
				}
				else
				{
					bool flag3 = t == 2;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(19404);
					}
					else
					{
						bool flag4 = t == 4;
						if (flag4)
						{
							result = Protection.StringDecoder.GetString(19426);
						}
						else
						{
							bool flag5 = t == 5;
							if (flag5)
							{
								result = Protection.StringDecoder.GetString(19448);
							}
							else
							{
								result = "";
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Covers the same five types as the two lookups above, with a separate index per type.
		/// </summary>
		public static string GetLicenseDescription(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(11298);
			}
			else
			{
				bool flag2 = t == 3;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(19470);
				}
				else
				{
					bool flag3 = t == 2;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(19506);
					}
					else
					{
						bool flag4 = t == 4;
						if (flag4)
						{
							result = Protection.StringDecoder.GetString(19542);
						}
						else
						{
							bool flag5 = t == 5;
							if (flag5)
							{
								result = Protection.StringDecoder.GetString(19578);
							}
							else
							{
								result = "";
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Joins the value of one environment variable, the same for all four types, with a
		/// type-specific tail. Only types 1 to 4 are handled; type 5 returns "". If the variable is
		/// unset, GetEnvironmentVariable returns null, and C# string concatenation treats null as
		/// empty, so the result is just the tail.
		/// </summary>
		public static string GetEnvironmentLicensePath(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Environment.GetEnvironmentVariable(Protection.StringDecoder.GetString(19614)) + Protection.StringDecoder.GetString(19630);
			}
			else
			{
				bool flag2 = t == 3;
				if (flag2)
				{
					result = Environment.GetEnvironmentVariable(Protection.StringDecoder.GetString(19614)) + Protection.StringDecoder.GetString(19654);
				}
				else
				{
					bool flag3 = t == 2;
					if (flag3)
					{
						result = Environment.GetEnvironmentVariable(Protection.StringDecoder.GetString(19614)) + Protection.StringDecoder.GetString(19678);
					}
					else
					{
						bool flag4 = t == 4;
						if (flag4)
						{
							result = Environment.GetEnvironmentVariable(Protection.StringDecoder.GetString(19614)) + Protection.StringDecoder.GetString(19702);
						}
						else
						{
							result = "";
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Works like GetEnvironmentLicensePath but with a second set of tails, and it covers type
		/// 5 as well.
		/// </summary>
		internal static string GetLegacyEnvironmentPath(int t)
		{
			// When IsActive(52) is true, the checks for types 1 and 3 are skipped. The OR below
			// then forces the type-2 path for every t, so t = 1, 4 or 99 all return the
			// GetString(19818) tail.
			bool flag = Protection.StringDecoder.IsActive(52);
			if (!flag)
			{
				bool flag2 = t == 1;
				if (flag2)
				{
					return Environment.GetEnvironmentVariable(Protection.StringDecoder.GetString(19614)) + Protection.StringDecoder.GetString(19726);
				}
				bool flag3 = t == 3;
				if (flag3)
				{
					return Environment.GetEnvironmentVariable(Protection.StringDecoder.GetString(19614)) + Protection.StringDecoder.GetString(19772);
				}
			}
			// Without the flag, this branch is reached only for t = 2. Types 1 and 3 have already
			// returned above.
			bool flag4 = flag || t == 2;
			if (flag4)
			{
				return Environment.GetEnvironmentVariable(Protection.StringDecoder.GetString(19614)) + Protection.StringDecoder.GetString(19818);
			}
			bool flag5 = t == 4;
			string result;
			if (flag5)
			{
				result = Environment.GetEnvironmentVariable(Protection.StringDecoder.GetString(19614)) + Protection.StringDecoder.GetString(19864);
			}
			else
			{
				bool flag6 = t == 5;
				if (flag6)
				{
					result = Environment.GetEnvironmentVariable(Protection.StringDecoder.GetString(19614)) + Protection.StringDecoder.GetString(19910);
				}
				else
				{
					// Reached only when the flag is false and t is not 1 to 5.
					result = "";
				}
			}
			return result;
		}

		/// <summary>
		/// Reads a one-line setting from a file inside the type's license folder. It falls back to
		/// u when nothing usable is found.
		/// </summary>
		internal static string ReadLicenseSetting(int t, string u = "")
		{
			// The folder comes from GetLicenseFolderPath, so the file location follows that
			// method's rules: the environment base or Program Files, plus the per-type suffix.
			string path = KeyMaterialProvider.GetLicenseFolderPath(t) + Protection.StringDecoder.GetString(19956);
			string text = "";
			try
			{
				bool flag = File.Exists(path);
				if (flag)
				{
					// Trim means a file holding only whitespace ends up empty and therefore yields
					// the fallback u.
					text = File.ReadAllText(path).Trim();
				}
			}
			catch (Exception)
			{
			}
			// Covers three cases alike: a missing file, an unreadable file (the exception is
			// swallowed above), and an empty or whitespace-only file. With the default u, all
			// three return "".
			bool flag2 = string.IsNullOrEmpty(text);
			if (flag2)
			{
				text = u;
			}
			return text;
		}

		/// <summary>
		/// Chooses between two product-code tables by host kind. A non-terminal-server machine gets
		/// GetLegacyProductCode and a terminal server gets GetTerminalProductCode, for the same t.
		/// </summary>
		public static string GetLicensePathForPlatform(int t)
		{
			bool flag = !TerminalServerDetector.IsTerminalServer();
			string result;
			if (flag)
			{
				result = KeyMaterialProvider.GetLegacyProductCode(t);
			}
			else
			{
				result = KeyMaterialProvider.GetTerminalProductCode(t);
			}
			return result;
		}

		/// <summary>
		/// Handles types 1, 2, 4 and 5. Type 3 has no entry and returns "", as in the other
		/// product-code tables below.
		/// </summary>
		public static string GetProductCode(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(19986);
			}
			else
			{
				bool flag2 = t == 2;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(20024);
				}
				else
				{
					bool flag3 = t == 4;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(20060);
					}
					else
					{
						bool flag4 = t == 5;
						if (flag4)
						{
							result = Protection.StringDecoder.GetString(20100);
						}
						else
						{
							result = "";
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// One of the two tables chosen by GetLicensePathForPlatform. It has the same type coverage
		/// as GetProductCode.
		/// </summary>
		public static string GetLegacyProductCode(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(20140);
			}
			else
			{
				bool flag2 = t == 2;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(20210);
				}
				else
				{
					bool flag3 = t == 4;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(20288);
					}
					else
					{
						bool flag4 = t == 5;
						if (flag4)
						{
							result = Protection.StringDecoder.GetString(20370);
						}
						else
						{
							result = "";
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The terminal-server counterpart of GetLegacyProductCode, with identical type coverage
		/// (1, 2, 4, 5).
		/// </summary>
		public static string GetTerminalProductCode(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(20452);
			}
			else
			{
				bool flag2 = t == 2;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(20546);
				}
				else
				{
					bool flag3 = t == 4;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(20648);
					}
					else
					{
						bool flag4 = t == 5;
						if (flag4)
						{
							result = Protection.StringDecoder.GetString(20754);
						}
						else
						{
							result = "";
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Short per-type string for types 1, 2, 4 and 5. Type 3 and unknown values give "".
		/// </summary>
		public static string GetProductAbbreviation(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(20860);
			}
			else
			{
				bool flag2 = t == 2;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(20880);
				}
				else
				{
					bool flag3 = t == 4;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(20900);
					}
					else
					{
						bool flag4 = t == 5;
						if (flag4)
						{
							result = Protection.StringDecoder.GetString(20920);
						}
						else
						{
							result = "";
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Only types 1, 2 and 4 have an entry. Types 3 and 5 return "".
		/// </summary>
		public static string GetShortEditionName(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(20940);
			}
			else
			{
				bool flag2 = t == 2;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(20956);
				}
				else
				{
					bool flag3 = t == 4;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(20968);
					}
					else
					{
						result = "";
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Covers only types 1 and 2. It uses the same table indices (20984 and 3246) that
		/// GetTypeSuffix uses for those types, so for t = 1 or 2 the two methods return equal
		/// strings.
		/// </summary>
		public static string GetBasicEditionName(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(20984);
			}
			else
			{
				bool flag2 = t == 2;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(3246);
				}
				else
				{
					result = "";
				}
			}
			return result;
		}

		/// <summary>
		/// Entries exist for types 1, 2 and 4. Everything else, including 5, returns "".
		/// </summary>
		public static string GetTrialEditionName(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(21002);
			}
			else
			{
				bool flag2 = t == 2;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(21018);
				}
				else
				{
					bool flag3 = t == 4;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(21036);
					}
					else
					{
						result = "";
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Written as a nested inequality chain rather than a switch, but it acts as one. Types 1
		/// to 5 each map to one string, and any other value leaves result at its initial "". Every
		/// Format method and GetLicenseFolderPath rely on this suffix.
		/// </summary>
		public static string GetTypeSuffix(int t)
		{
			string result = "";
			int num = t;
			if (num != 1)
			{
				if (num != 2)
				{
					if (num != 3)
					{
						if (num != 4)
						{
							if (num == 5)
							{
								result = Protection.StringDecoder.GetString(21104);
							}
						}
						else
						{
							result = Protection.StringDecoder.GetString(21076);
						}
					}
					else
					{
						result = Protection.StringDecoder.GetString(21050);
					}
				}
				else
				{
					result = Protection.StringDecoder.GetString(3246);
				}
			}
			else
			{
				result = Protection.StringDecoder.GetString(20984);
			}
			return result;
		}

		/// <summary>
		/// Builds the license folder for a type from three parts: a base directory, the type
		/// suffix, and (for some types) an extra piece, joined through the format string at
		/// GetString(21142).
		/// </summary>
		public static string GetLicenseFolderPath(int t)
		{
			// The base comes from an environment variable. Only a null result (the variable is
			// unset) triggers the Program Files fallback below. A variable set to an empty string
			// is used as is.
			string text = Environment.GetEnvironmentVariable(Protection.StringDecoder.GetString(6502));
			string text2 = KeyMaterialProvider.GetTypeSuffix(t);
			// Types 1, 2 and 4 get the extra GetString(21124) piece appended. Types 3 and 5 use
			// the bare suffix. For example, t = 4 formats with GetTypeSuffix(4) +
			// GetString(21124), while t = 5 formats with GetTypeSuffix(5) alone.
			bool flag = t == 1 || t == 2 || t == 4;
			if (flag)
			{
				text2 += Protection.StringDecoder.GetString(21124);
			}
			string result;
			if (text == null)
			{
				// Fallback when the variable is unset: the platform's Program Files folder is used
				// as the base instead.
				result = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).ToString() + string.Format(Protection.StringDecoder.GetString(21142), text2);
			}
			else
			{
				result = text + string.Format(Protection.StringDecoder.GetString(21142), text2);
			}
			return result;
		}

		/// <summary>
		/// Note the argument order. The template receives the type suffix as {0} and the caller's
		/// text t as {1}.
		/// </summary>
		public static string FormatLicenseMessage(string t, int u)
		{
			string text = KeyMaterialProvider.GetTypeSuffix(u);
			return string.Format(App.Resources.StringTable.EncodedText01, text, t);
		}

		/// <summary>
		/// Each of these small Format methods fills a single {0} placeholder in a resource string
		/// with GetTypeSuffix(t). An unhandled type therefore leaves that placeholder empty rather
		/// than throwing.
		/// </summary>
		public static string FormatLicenseWarning(int t)
		{
			string value = KeyMaterialProvider.GetTypeSuffix(t);
			return string.Format(App.Resources.StringTable.EncodedText02, value);
		}

		public static string FormatLicenseError(int t)
		{
			string value = KeyMaterialProvider.GetTypeSuffix(t);
			return string.Format(App.Resources.StringTable.EncodedText03, value);
		}

		/// <summary>
		/// Picks wording by count. 0 and 1 use fixed texts. Every other value, including negative
		/// numbers, goes through the EncodedText06 template with the number, for example t = 3
		/// fills {0} with 3.
		/// </summary>
		public static string FormatCountLabel(int t)
		{
			bool flag = t == 0;
			string result;
			if (flag)
			{
				result = App.Resources.StringTable.EncodedText04;
			}
			else
			{
				bool flag2 = t == 1;
				if (flag2)
				{
					result = App.Resources.StringTable.EncodedText05;
				}
				else
				{
					result = string.Format(App.Resources.StringTable.EncodedText06, t);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the same string for types 1, 2, 4 and 5, and "" for type 3 and unknown values.
		/// Only membership in that set changes the result.
		/// </summary>
		public static string GetSharedLabel(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(10160);
			}
			else
			{
				bool flag2 = t == 2;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(10160);
				}
				else
				{
					bool flag3 = t == 4;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(10160);
					}
					else
					{
						bool flag4 = t == 5;
						if (flag4)
						{
							result = Protection.StringDecoder.GetString(10160);
						}
						else
						{
							result = "";
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Per-type title for types 1, 2, 4 and 5. Type 3 and unknown values yield "".
		/// </summary>
		public static string GetLicenseTitle(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = Protection.StringDecoder.GetString(21184);
			}
			else
			{
				bool flag2 = t == 2;
				if (flag2)
				{
					result = Protection.StringDecoder.GetString(21250);
				}
				else
				{
					bool flag3 = t == 4;
					if (flag3)
					{
						result = Protection.StringDecoder.GetString(21314);
					}
					else
					{
						bool flag4 = t == 5;
						if (flag4)
						{
							result = Protection.StringDecoder.GetString(21382);
						}
						else
						{
							result = "";
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The next three methods follow the same single-placeholder pattern, each with its own
		/// resource template.
		/// </summary>
		public static string FormatExpiryMessage(int t)
		{
			string text = KeyMaterialProvider.GetTypeSuffix(t);
			return string.Format(App.Resources.StringTable.EncodedText07, text);
		}

		public static string FormatActivationMessage(int t)
		{
			string value = KeyMaterialProvider.GetTypeSuffix(t);
			return string.Format(App.Resources.StringTable.EncodedText08, value);
		}

		public static string FormatRenewalMessage(int t)
		{
			string value = KeyMaterialProvider.GetTypeSuffix(t);
			return string.Format(App.Resources.StringTable.EncodedText09, value);
		}

		/// <summary>
		/// The third argument v selects the suffix, not t. When t is 1, the EncodedText10 template
		/// gets (u, suffix). For any other t it gets (u, t, suffix), so t is printed only in that
		/// branch. For example, t = 3, u = 2, v = 4 passes (2, 3, GetTypeSuffix(4)).
		/// </summary>
		public static string FormatUsageMessage(int t, int u, int v)
		{
			string value = KeyMaterialProvider.GetTypeSuffix(v);
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = string.Format(App.Resources.StringTable.EncodedText10, u, value);
			}
			else
			{
				result = string.Format(App.Resources.StringTable.EncodedText11, new object[]
				{
					u,
					t,
					value
				});
			}
			return result;
		}

		/// <summary>
		/// Adds the extra GetString(21124) piece for types 1, 2 and 4, the same set used by
		/// GetLicenseFolderPath. The two if blocks are mutually exclusive, so the piece is appended
		/// at most once.
		/// </summary>
		public static string FormatInstallMessage(int t)
		{
			string text = KeyMaterialProvider.GetTypeSuffix(t);
			bool flag = t == 1 || t == 2;
			if (flag)
			{
				text += Protection.StringDecoder.GetString(21124);
			}
			bool flag2 = t == 4;
			if (flag2)
			{
				text += Protection.StringDecoder.GetString(21124);
			}
			return string.Format(App.Resources.StringTable.EncodedText12, text);
		}

		/// <summary>
		/// Unlike most lookups here, an unmatched type does not give "". Type 3 and any unknown
		/// value fall back to EncodedText13. Each of types 1, 2, 4 and 5 reads a name from a
		/// different resource holder.
		/// </summary>
		public static string GetExternalProductName(int t)
		{
			bool flag = t == 1;
			string result;
			if (flag)
			{
				result = ResourceStrings.LookupStrings.LookupValue;
			}
			else
			{
				bool flag2 = t == 2;
				if (flag2)
				{
					result = ServerProductNames.ProductName;
				}
				else
				{
					bool flag3 = t == 4;
					if (flag3)
					{
						result = TerminalProductNames.ProductName;
					}
					else
					{
						bool flag4 = t == 5;
						if (flag4)
						{
							result = MessageStrings.LabelStrings.Label;
						}
						else
						{
							result = App.Resources.StringTable.EncodedText13;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The Upgrade, Purchase and Support messages share one rule: types 1, 2 and 4 get the
		/// extra piece appended to the suffix before it fills {0} of their template.
		/// </summary>
		public static string FormatUpgradeMessage(int t)
		{
			string text = KeyMaterialProvider.GetTypeSuffix(t);
			bool flag = t == 1 || t == 2 || t == 4;
			if (flag)
			{
				text += Protection.StringDecoder.GetString(21124);
			}
			return string.Format(App.Resources.StringTable.EncodedText15, text);
		}

		public static string FormatPurchaseMessage(int t)
		{
			string text = KeyMaterialProvider.GetTypeSuffix(t);
			bool flag = t == 1 || t == 2 || t == 4;
			if (flag)
			{
				text += Protection.StringDecoder.GetString(21124);
			}
			return string.Format(App.Resources.StringTable.EncodedText16, text);
		}

		public static string FormatSupportMessage(int t)
		{
			string text = KeyMaterialProvider.GetTypeSuffix(t);
			bool flag = t == 1 || t == 2 || t == 4;
			if (flag)
			{
				text += Protection.StringDecoder.GetString(21124);
			}
			return string.Format(App.Resources.StringTable.EncodedText17, text);
		}

		/// <summary>
		/// Only types 1, 2, 4 and 5 are checked on disk. Type 3 and unknown values return false
		/// without building a path. File.Exists returns false instead of throwing for missing or
		/// malformed paths.
		/// </summary>
		public static bool LicenseFileExists(int t)
		{
			bool flag = t == 1 || t == 2 || t == 4 || t == 5;
			bool result;
			if (flag)
			{
				result = File.Exists(KeyMaterialProvider.GetLicenseFolderPath(t) + Protection.StringDecoder.GetString(21456));
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Same rule as LicenseFileExists, but it looks for a different file name
		/// (GetString(21474)) in the same per-type folder.
		/// </summary>
		public static bool ActivationFileExists(int t)
		{
			bool flag = t == 1 || t == 2 || t == 4 || t == 5;
			bool result;
			if (flag)
			{
				result = File.Exists(KeyMaterialProvider.GetLicenseFolderPath(t) + Protection.StringDecoder.GetString(21474));
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The Contact and Help messages below use the plain suffix with no extra piece, even for
		/// types 1, 2 and 4.
		/// </summary>
		public static string FormatContactMessage(int t)
		{
			string value = KeyMaterialProvider.GetTypeSuffix(t);
			return string.Format(App.Resources.StringTable.EncodedText19, value);
		}

		public static string FormatHelpMessage(int t)
		{
			string value = KeyMaterialProvider.GetTypeSuffix(t);
			return string.Format(App.Resources.StringTable.EncodedText20, value);
		}

		/// <summary>
		/// Each instance construction calls Bootstrapper.Initialize. The static members do not need
		/// an instance.
		/// </summary>
		public KeyMaterialProvider()
		{
			Bootstrapper.Initialize();
		}

		/// <summary>
		/// Runs once, before the first use of any static member. Every static field is assigned
		/// only inside the IsActive(56) branch. If that check is false, the strings and arrays stay
		/// null and the ints stay 0, so callers must allow for null values.
		/// </summary>
		static KeyMaterialProvider()
		{
			bool flag = Protection.StringDecoder.IsActive(56);
			if (flag)
			{
				Bootstrapper.Initialize();
				KeyMaterialProvider.ServerLicenseKey = Protection.StringDecoder.GetString(21500);
				KeyMaterialProvider.DesktopLicenseKey = Protection.StringDecoder.GetString(21512);
				KeyMaterialProvider.DefaultLicenseType = 2;
				KeyMaterialProvider.FirstFeatureName = Protection.StringDecoder.GetString(21524);
				KeyMaterialProvider.RepeatedFeatureName = Protection.StringDecoder.GetString(21542);
				KeyMaterialProvider.NinthFeatureName = Protection.StringDecoder.GetString(21564);
				KeyMaterialProvider.TenthFeatureName = Protection.StringDecoder.GetString(21586);
				KeyMaterialProvider.ThirdFeatureName = Protection.StringDecoder.GetString(21608);
				KeyMaterialProvider.SeventhFeatureName = Protection.StringDecoder.GetString(21644);
				KeyMaterialProvider.FifthFeatureName = Protection.StringDecoder.GetString(21676);
				KeyMaterialProvider.FourthFeatureName = Protection.StringDecoder.GetString(21702);
				KeyMaterialProvider.SixthFeatureName = Protection.StringDecoder.GetString(21716);
				KeyMaterialProvider.ServerOnlyFeatureName = Protection.StringDecoder.GetString(21738);
				KeyMaterialProvider.DesktopOnlyFeatureName = Protection.StringDecoder.GetString(21754);
				KeyMaterialProvider.ExtraFeatureName = Protection.StringDecoder.GetString(21772);
				KeyMaterialProvider.ExtraFeatureTwoName = Protection.StringDecoder.GetString(21790);
				KeyMaterialProvider.ExtraFeatureThreeName = Protection.StringDecoder.GetString(21802);
				KeyMaterialProvider.ExtraFeatureFourName = Protection.StringDecoder.GetString(21826);
				KeyMaterialProvider.ExtraFeatureFiveName = Protection.StringDecoder.GetString(21846);
				KeyMaterialProvider.ExtraFeatureSixName = Protection.StringDecoder.GetString(21890);
				// The value is taken as it stands; nothing in this class reads BuildNumber.
				KeyMaterialProvider.BuildNumber = 101978;
				KeyMaterialProvider.DefaultSuffix = Protection.StringDecoder.GetString(21910);
				// Uses the same index as ServerOnlyFeatureName, so the two fields hold equal
				// strings. FallbackProductName likewise equals DesktopOnlyFeatureName.
				KeyMaterialProvider.DefaultProductName = Protection.StringDecoder.GetString(21738);
				KeyMaterialProvider.FallbackProductName = Protection.StringDecoder.GetString(21754);
				KeyMaterialProvider.DefaultDescription = Protection.StringDecoder.GetString(21954);
				// Ten entries, with RepeatedFeatureName at positions 1 and 7. A lookup by value
				// finds it at index 1, and the array length counts it twice.
				KeyMaterialProvider.AllFeatures = new string[]
				{
					KeyMaterialProvider.FirstFeatureName,
					KeyMaterialProvider.RepeatedFeatureName,
					KeyMaterialProvider.FifthFeatureName,
					KeyMaterialProvider.FourthFeatureName,
					KeyMaterialProvider.ThirdFeatureName,
					KeyMaterialProvider.SixthFeatureName,
					KeyMaterialProvider.SeventhFeatureName,
					KeyMaterialProvider.RepeatedFeatureName,
					KeyMaterialProvider.NinthFeatureName,
					KeyMaterialProvider.TenthFeatureName
				};
				// Five entries. Four are shared with AllFeatures, and ServerOnlyFeatureName
				// appears only here.
				KeyMaterialProvider.ServerFeatures = new string[]
				{
					KeyMaterialProvider.RepeatedFeatureName,
					KeyMaterialProvider.SixthFeatureName,
					KeyMaterialProvider.SeventhFeatureName,
					KeyMaterialProvider.TenthFeatureName,
					KeyMaterialProvider.ServerOnlyFeatureName
				};
				// Seven entries mixing two names from AllFeatures with the desktop-only and extra
				// feature names.
				KeyMaterialProvider.DesktopFeatures = new string[]
				{
					KeyMaterialProvider.FirstFeatureName,
					KeyMaterialProvider.ThirdFeatureName,
					KeyMaterialProvider.DesktopOnlyFeatureName,
					KeyMaterialProvider.ExtraFeatureThreeName,
					KeyMaterialProvider.ExtraFeatureSixName,
					KeyMaterialProvider.ExtraFeatureFourName,
					KeyMaterialProvider.ExtraFeatureFiveName
				};
				// Holds the same values 1 to 5 as the LicenseType constants and the t values the
				// lookups accept.
				KeyMaterialProvider.SequenceNumbers = new int[]
				{
					1,
					2,
					3,
					4,
					5
				};
			}
		}

		/// <summary>
		/// Like the other static readonly fields, this is set only in the static constructor and
		/// stays null when IsActive(56) is false.
		/// </summary>
		public static readonly string ServerLicenseKey;

		public static readonly string DesktopLicenseKey;

		/// <summary>
		/// Set to 2 when initialised, otherwise left at 0, which none of the lookups above map to a
		/// value.
		/// </summary>
		public static readonly int DefaultLicenseType;

		public static readonly string FirstFeatureName;

		public static readonly string RepeatedFeatureName;

		public static readonly string NinthFeatureName;

		public static readonly string TenthFeatureName;

		public static readonly string ThirdFeatureName;

		public static readonly string SeventhFeatureName;

		public static readonly string FifthFeatureName;

		public static readonly string FourthFeatureName;

		public static readonly string SixthFeatureName;

		public static readonly string ServerOnlyFeatureName;

		public static readonly string DesktopOnlyFeatureName;

		public static readonly string ExtraFeatureName;

		public static readonly string ExtraFeatureTwoName;

		public static readonly string ExtraFeatureThreeName;

		public static readonly string ExtraFeatureFourName;

		public static readonly string ExtraFeatureFiveName;

		public static readonly string ExtraFeatureSixName;

		public static readonly int BuildNumber;

		/// <summary>
		/// The nonzero flag values are distinct powers of two, so they can be combined with bitwise
		/// OR and tested separately.
		/// </summary>
		public const int LicenseFlagNone = 0;

		public const int LicenseFlagFour = 4;

		public const int LicenseFlagEight = 8;

		public const int LicenseFlagSixteen = 16;

		public const int LicenseFlagThirtyTwo = 32;

		public const int LicenseFlagOneTwentyEight = 128;

		public static readonly string DefaultSuffix;

		/// <summary>
		/// Public constants like these are copied into calling assemblies at compile time. Changing
		/// a value requires recompiling those callers.
		/// </summary>
		public const string KindZeroCode = "0";

		public const string KindOneCode = "1";

		public const string KindTwoCode = "2";

		public const string KindThreeCode = "3";

		public const string KindFourCode = "4";

		public static readonly string DefaultProductName;

		public const int SentinelNumber = 9999;

		public static readonly string FallbackProductName;

		public const string TypeKeyName = "Type";

		public const string ServerName = "Server";

		public const string DesktopName = "Desktop";

		public const string TypeLabel = "Type";

		/// <summary>
		/// A fixed English literal, unlike the messages above, which come from the resource string
		/// table.
		/// </summary>
		public const string DesktopLicenseWarning = "This is a Desktop license. To execute PDFWorkFlow on terminal server you need Server license.";

		public static readonly string DefaultDescription;

		/// <summary>
		/// This array and the two below are mutable public static arrays. Any element written by
		/// one caller is seen by every other caller.
		/// </summary>
		public static string[] AllFeatures;

		public static string[] ServerFeatures;

		public static string[] DesktopFeatures;

		/// <summary>
		/// These five constants are the t values the lookup methods branch on. Adding a sixth would
		/// need a new branch in each method.
		/// </summary>
		public const int LicenseTypeOne = 1;

		public const int LicenseTypeTwo = 2;

		public const int LicenseTypeThree = 3;

		public const int LicenseTypeFour = 4;

		public const int LicenseTypeFive = 5;

		public const int TimeoutLimit = 1000;

		public const bool StrictMode = false;

		/// <summary>
		/// Not readonly, so the reference and its contents can both be replaced at run time.
		/// </summary>
		public static int[] SequenceNumbers;
	}
}

/*
 * Holds fixed English message strings as static fields for warnings and confirmation prompts about
 * logging and settings that apply to all users.
 */
namespace LogWarningMessages
{
	internal class LoggingWarnings
	{
		public LoggingWarnings()
		{
		}

		internal static string LoggingWarningText = "Logging will reduce performance and could cause occasional instability!";

		internal static string SettingsTitle = "TSScan Settings";

		internal static string ContinueConfirmation = "Are you sure you want to continue?";

		internal static string ServerSettingNotice = "This setting will apply to all users on this server.";
	}
}

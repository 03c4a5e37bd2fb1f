/*
 * Keeps an editable managed copy of the scanner settings: LoadFromSettings fills the fields from
 * the native library, callers change the fields in between, and SaveToSettings writes them all
 * back in one native call.
 */
using TwainNativeBridge;
using NativeInterop;

namespace SettingsSnapshot
{
	internal class SettingsState
	{
		internal bool LoggingEnabled;

		internal bool SkipSourceSelection;

		internal bool ApplyToAllUsers;

		internal bool RememberChoice;

		internal bool UseDefaultSource;

		internal bool DetectAutomatically;

		internal int WaitSeconds;

		internal bool ShowConfirmation;

		internal bool ShowProgressDialog;

		internal SettingsState()
		{
		}

		internal void LoadFromSettings()
		{
			// When the native library cannot be loaded GetSettings returns a default struct, so
			// every flag becomes false and WaitSeconds 0.
			ScanOptions settings = TwainLibrary.GetSettings();
			LoggingEnabled = settings.LoggingEnabled;
			ShowConfirmation = settings.ShowConfirmation;
			SkipSourceSelection = settings.SkipSourceSelection;
			ApplyToAllUsers = settings.ApplyToAllUsers;
			RememberChoice = settings.RememberChoice;
			UseDefaultSource = settings.UseDefaultSource;
			DetectAutomatically = settings.DetectAutomatically;
			WaitSeconds = settings.WaitSeconds;
			ShowProgressDialog = settings.ShowProgressDialog;
		}

		internal void SaveToSettings(bool prompt)
		{
			// A fresh struct is filled from every field, so if LoadFromSettings was never called
			// the untouched fields are saved as false or 0; prompt is passed to the native call
			// unchanged.
			ScanOptions set = default(ScanOptions);
			set.LoggingEnabled = LoggingEnabled;
			set.ShowConfirmation = ShowConfirmation;
			set.SkipSourceSelection = SkipSourceSelection;
			set.ApplyToAllUsers = ApplyToAllUsers;
			set.RememberChoice = RememberChoice;
			set.UseDefaultSource = UseDefaultSource;
			set.DetectAutomatically = DetectAutomatically;
			set.WaitSeconds = WaitSeconds;
			set.ShowProgressDialog = ShowProgressDialog;
			TwainLibrary.SaveSettings(prompt, set);
		}
	}
}

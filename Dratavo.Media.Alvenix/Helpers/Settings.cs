/*
 * Exposes a single string setting, GeneralSettings, stored through the settings plugin under
 * "settings_key". Reads return an empty string when nothing has been saved, and writes overwrite
 * the stored value.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Dratavo.Media.Alvenix.Helpers
{
    public static class Settings
    {
        private const string SettingsKey = "settings_key";
        static readonly string SettingsDefault = string.Empty;

        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        public static string GeneralSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }
    }
}

using Dratavo.Media.Alvenix.Models;

namespace Dratavo.Media.Alvenix
{
    /// <summary>
    /// Configuration values for the assets and generated versions of those assets
    /// </summary>
    public static class AlvenixAssetsConfig
    {
        public static Fifa17Mapping Assets2017 { get; set; }

        /// <summary>
        /// Looks the value up in the mapping's dictionary by key, so Assets2017 must be loaded
        /// first, and a value with no entry throws KeyNotFoundException.
        /// </summary>
        public static string GetWorkRateFromDbValue(int value)
        {
            return Assets2017.WorkRateStrings[value];
        }

    }
    public class WorkRateStrings
    {
        public WorkRateStrings() { }
        public static string[] WorkRates = new string[] { "Medium", "Low", "High" };
    }

}

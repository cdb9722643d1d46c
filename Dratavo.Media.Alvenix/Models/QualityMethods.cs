namespace Dratavo.Media.Alvenix.Models
{
    public static class QualityMethods
    {
        /// <summary>
        /// The thresholds must match the Gold, Silver and Bronze ranges in
        /// AlvenixFilters.LevelOptions. 75 and up is Gold, 65 to 74 is Silver, and anything lower,
        /// including negatives, is Bronze.
        /// </summary>
        public static Quality GetQuality(this int value)
        {
            if (value >= 75)
            {
                return Quality.Gold;
            }
            else if (value >= 65)
            {
                return Quality.Silver;
            }
            else
            {
                return Quality.Bronze;
            }
        }

        /// <summary>
        /// Any value other than Gold or Silver maps to "bronze".
        /// </summary>
        public static string GetQualityString(this Quality quality)
        {
            if (quality == Quality.Gold)
            {
                return "gold";
            }
            else if (quality == Quality.Silver)
            {
                return "silver";
            }
            else
            {
                return "bronze";
            }
        }
    }
}

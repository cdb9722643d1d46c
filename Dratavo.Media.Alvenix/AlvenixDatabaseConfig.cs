/*
 * Holds the Alvenix database settings as one shared instance, which registers itself with Library
 * the first time the class is used. The download address embeds CurrentDatabaseVersion, so it
 * should be read after that version is set. The update address keeps a {0} slot for a version to
 * be formatted in.
 */
using Dratavo.Media.Common;
using Dratavo.Media.GameDatabase.Common;

namespace Dratavo.Media.Alvenix
{
    public class AlvenixDatabaseConfig : BaseConfiguration, IDatabaseConfiguration
    {
        public static readonly AlvenixDatabaseConfig Instance;

        static AlvenixDatabaseConfig()
        {
            Instance = new AlvenixDatabaseConfig();
            Library.Initialize(Instance);
        }

        private AlvenixDatabaseConfig()
        {
            // Starts empty, so until a version is set the download address ends with an empty
            // version segment.
            this.CurrentDatabaseVersion = string.Empty;
        }

        public string DatabaseDownloadUrl => $"https://api.example/api/17/database/{this.CurrentDatabaseVersion}/";

        public string CurrentDatabaseVersion { get; set; }

        public string DatabaseName => "Alvenix.db3";

        public bool UsePost => false;

        public string DatabaseUpdateUrl => "https://api.example/api/17/database/update-available/?CurrentVersion={0}";

        public override string Title => "Alvenix";

        public override string Game => "FIFA 17";

        public override string GameTitle => "FIFA 17";

        public override int[] ToolbarColorRgb => null;

        public override string TrackingId => "UA-XXXXXXXX-X";
    }
}

/*
 * Prepares the local game database on a background task. On first run it copies the packaged db3
 * file into local storage and records it as LOCAL_DATABASE_VERSION. On every run it then asks
 * DatabaseUtils to update the file from the network and stores the version it returns. The version
 * stored under CurrentDatabaseVersion chooses the path, with 0 meaning never set up. Progress and
 * status go out through static delegate fields. Afterwards the filters are initialised and
 * DatabaseUpdateCompleted is raised, whatever the outcome.
 */
using Dratavo.Media.Common;
using Dratavo.Media.GameDatabase.Common;
using PCLStorage;
using Plugin.Connectivity;
using Plugin.Settings;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;

namespace Dratavo.Media.Alvenix.Helpers
{
    public static class DatabaseHelper
    {
        private const string CURRENT_DATABASE_VERSION_KEY = "CurrentDatabaseVersion";
        /// <summary>
        /// This version is stored once the packaged file is copied, and it is then sent as the
        /// current version in the first update request.
        /// </summary>
        private const int LOCAL_DATABASE_VERSION = 300;

        public delegate void ProgressUpdateEvent(float progress);
        public delegate void StatusUpdateEvent(string status);


        /// <summary>
        /// These are public delegate fields rather than events, so assigning one with = replaces
        /// every earlier subscriber, and any code can invoke them.
        /// </summary>
        public static ProgressUpdateEvent ProgressUpdated;
        public static StatusUpdateEvent StatusUpdated;

        static void UpdateProgress(float progress)
        {
            // The delegate is copied to a local first, so a subscriber removed on another thread
            // between the check and the call cannot cause a null invocation.
            var progressUpdated = ProgressUpdated;
            if (progressUpdated != null)
            {
                progressUpdated(progress);
            }
        }

        static void UpdateStatus(string status)
        {
            var statusUpdated = StatusUpdated;
            if(statusUpdated != null)
            {
                statusUpdated(status);
            }
        }

        public delegate void DatabaseUpdateCompletedEvent();
        public static DatabaseUpdateCompletedEvent DatabaseUpdateCompleted;

        public static void InitializeDatabase()
        {
            // A new forwarder is added on each call to InitializeDatabase. The cast truncates, so
            // progress 0.425 is reported as "42%".
            DatabaseUtils.ProgressUpdated += progress =>
            {
                UpdateProgress(progress);
                var progressPercentage = (int)(progress * 100);

                UpdateStatus($"Updating database ({progressPercentage}%)...");
            };

            Task.Run(() =>
            {
                var sw = Stopwatch.StartNew();

                var currentDatabaseVersion = CrossSettings.Current.GetValueOrDefault(CURRENT_DATABASE_VERSION_KEY, 0);

                // GetValueOrDefault returns 0 when no version has been stored, which sends a fresh
                // install to the setup path.
                if (currentDatabaseVersion == 0)
                {
                    SetupDatabase();
                }
                else
                {
                    UpdateDatabase();
                }

                // This runs even when setup or update failed, because their return values are
                // ignored here.
                AlvenixFilters.Initialize();

                sw.Stop();

                Logger.Info("Database Update took: " + sw.Elapsed);
                var databaseUpdateCompleted = DatabaseUpdateCompleted;
                if(databaseUpdateCompleted != null)
                {
                    databaseUpdateCompleted();
                }
            });
        }

        private static bool SetupDatabase()
        {
            var returnValue = false;
            try
            {
                UpdateStatus("Setting up FUT database...");

                string databaseName = AlvenixDatabaseConfig.Instance.DatabaseName;

                string databasePath = FileSystem.Current.LocalStorage.Path;
                // Removes the "/../Library" segment, so a path such as "/app/Documents/../Library"
                // becomes "/app/Documents".
                databasePath = databasePath.Replace("/../Library", string.Empty);

                var path = System.IO.Path.Combine(databasePath, databaseName);
                Logger.Info("DB Path given: " + path);

                // The async calls are blocked on with Result, which is acceptable here because
                // this runs inside the Task.Run worker. PCLStorage returns null when no file
                // exists at the path.
                IFile file = FileSystem.Current.GetFileFromPathAsync(path).Result;

                if (file == null)
                {
                    Logger.Info("Initializing database from packaged file.");

                    var assembly = typeof(DatabaseHelper).GetTypeInfo().Assembly;
                    using (var stream = assembly.GetManifestResourceStream("Dratavo.Media.Alvenix.Alvenix.db3"))
                    {
                        var directory = FileSystem.Current.GetFolderFromPathAsync(databasePath).Result;
                        var databaseFile = directory.CreateFileAsync(databaseName, CreationCollisionOption.ReplaceExisting).Result;
                        Logger.Info("Preparing file at " + directory.Path);

                        using (var db = databaseFile.OpenAsync(FileAccess.ReadAndWrite).Result)
                        {
                            stream.CopyTo(db);

                            // The version is stored only after the copy completes, so if the copy
                            // throws, the stored version stays 0 and the next start runs setup
                            // again.
                            CrossSettings.Current.AddOrUpdateValue(CURRENT_DATABASE_VERSION_KEY, LOCAL_DATABASE_VERSION);
                            Logger.Info($"Local DB copied to {databaseFile.Path} at version {LOCAL_DATABASE_VERSION}.");
                        }
                    }
                }
                else
                {
                    // An existing file while no version is stored is left by a copy that failed, so
                    // it is removed and the packaged file is copied again.
                    file.DeleteAsync().Wait();
                    // After the delete, the recursive call finds no file and takes the copy
                    // branch.
                    return SetupDatabase();
                }

               // The result of setup is the result of the update check, so it is false when
               // offline even though the copy succeeded.
               returnValue = UpdateDatabase();
            }
            catch(Exception ex)
            {
                Logger.Error("Failed to restore database from file.", ex, true);
            }

            return returnValue;
        }

        private static bool UpdateDatabase()
        {
            try
            {
                UpdateStatus("Checking for database update...");

                if (CrossConnectivity.Current.IsConnected)
                {
                    Logger.Info("Checking and performing database update...");

                    // Both callers reach this only after a version is stored, so the default of 1
                    // applies only if that key is missing.
                    var currentVersion = CrossSettings.Current.GetValueOrDefault(CURRENT_DATABASE_VERSION_KEY, 1);
                    AlvenixDatabaseConfig.Instance.CurrentDatabaseVersion = currentVersion.ToString();
                    var response = DatabaseUtils.UpdateDatabase(AlvenixDatabaseConfig.Instance, currentVersion.ToString());

                    if (response.Success)
                    {
                        // int.Parse throws on a non-numeric version. The catch below then resets
                        // progress to 0 and keeps the old stored version.
                        var version = int.Parse(response.Version);
                        CrossSettings.Current.AddOrUpdateValue(CURRENT_DATABASE_VERSION_KEY, version);
                        Logger.Info($"Database updated to version {version}.");

                        UpdateProgress(1.0f);
                    }

                    // True means the update check ran while connected, not that an update was
                    // applied: an unsuccessful response also returns true.
                    return true;
                }
                else
                {
                    Logger.Warn("Database Update failed due to lack of network availability.");
                    return false;
                }
            }
            catch(Exception ex)
            {
                UpdateProgress(0);
                Logger.Error("Failed to update local database.", ex, true);
                return false;
            }
        }
    }
}

/*
 * Downloads game data as JSON and loads it into a local SQLite database. A platform first calls
 * Initialize with an ISQLite that hands out connections, and every load path gets its connection
 * through it. UpdateDatabase asks the update URL whether the current version is stale, then
 * downloads, parses, builds a DependencyTree and hands everything to DataParser, timing each
 * phase. DownloadDatabase does a full load, from version 0 or from a given JSON string, creating
 * tables through SchemaParser before inserting data.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Dratavo.Media.Common;
using Dratavo.Media.Common.Helpers;
using Dratavo.Media.GameDatabase.Common.DatabaseImporter;
using Newtonsoft.Json;

namespace Dratavo.Media.GameDatabase.Common
{
	public static class DatabaseUtils
	{
		public delegate void ProgressUpdateEvent(float progress);
		/// <summary>
		/// This is a public delegate field rather than an event, so callers assign or combine
		/// handlers directly; it is passed on to DataParser.Parse.
		/// </summary>
		public static ProgressUpdateEvent ProgressUpdated;

		private static void UpdateProgress(float progress)
		{
			if (ProgressUpdated != null)
			{
				ProgressUpdated(progress);
			}
		}

		public interface ISQLite
		{
			SQLiteConnection GetConnection (string databaseName);
		}

		/// <summary>
		/// Set by Initialize and null until then; GetConnection throws while it is null.
		/// </summary>
		private static ISQLite _sqlInterface;

		public static void Initialize(ISQLite sqliteInterface)
		{
			_sqlInterface = sqliteInterface;
		}

		public static SQLiteConnection GetConnection(string databaseName)
		{
			if (_sqlInterface != null)
				return _sqlInterface.GetConnection(databaseName);
			else
				throw new Exception("DatabaseUtils must be initialized with an ISQLite interface.");
		}

		public class UpdateResponse
		{
			public UpdateResponse()
			{

			}
			public bool UpdateAvailable { get; set; }
		}

		public class DatabaseUpdateResponse
		{
			public DatabaseUpdateResponse()
			{
			}

			public bool Success { get; set; }
			public string Version { get; set; }
			public string Message { get; set; }
		}

		/// <summary>
		/// Returns Success false both for "No update necessary." and for any failure, so callers
		/// tell them apart by Message, and Version is set only after an update runs. Each web call
		/// blocks on Task.Result.
		/// </summary>
		public static DatabaseUpdateResponse UpdateDatabase(IDatabaseConfiguration configuration, string currentDatabaseVersion)
		{
			string webRequestResponse = null;
			string databaseVersion = null;
			try
			{
				Logger.Info(string.Format("Checking for update from version {0}.", currentDatabaseVersion));

				var retResponse = new DatabaseUpdateResponse() { Success = true };

				// Check if update is necessary.
				UpdateResponse updateResponse = null;
				// POST sends the version as a CurrentVersion field, while GET fills it into the
				// {0} placeholder of DatabaseUpdateUrl.
				if (configuration.UsePost)
				{
					Dictionary<string, string> postParams = new Dictionary<string, string>();
					postParams.Add("CurrentVersion", currentDatabaseVersion);
					var webRequestTask = WebRequestHelper.PostAsync(configuration.DatabaseUpdateUrl, postParams);
					webRequestResponse = webRequestTask.Result;

					updateResponse = JsonConvert.DeserializeObject<UpdateResponse>(webRequestResponse);
				}
				else
				{
					var url = string.Format(configuration.DatabaseUpdateUrl, currentDatabaseVersion);
					var webRequestTask = WebRequestHelper.GetAsync(url);
					webRequestResponse = webRequestTask.Result;

					updateResponse = JsonConvert.DeserializeObject<UpdateResponse>(webRequestResponse);
				}

				// A null result, as from a JSON body of null, is treated the same as an update
				// being available.
				if (updateResponse == null || updateResponse.UpdateAvailable)
				{
					// GET, but use params.
					var updateTiming = new Dictionary<string, object>();
					var totalTimer = Stopwatch.StartNew();
					var queryParams = new Dictionary<string, string>() { { "v", currentDatabaseVersion } };

					updateTiming.Add("Start Version", currentDatabaseVersion);

					// Get the data for the update.
					var phaseTimer = Stopwatch.StartNew();
					// The version goes both into the {0} placeholder of DatabaseDownloadUrl and
					// into the v query parameter.
					var webRequestTask = WebRequestHelper.GetAsync(string.Format(configuration.DatabaseDownloadUrl, currentDatabaseVersion), queryParams);
					webRequestResponse = webRequestTask.Result;
					phaseTimer.Stop();
					Logger.Info(string.Format("DatabaseUtils => UpdateDatabase() took {0}ms to perform web request.", phaseTimer.ElapsedMilliseconds));
					updateTiming.Add("Web Request Time (ms)", phaseTimer.ElapsedMilliseconds);
					// Restart zeroes and reruns the same stopwatch, so each logged figure covers
					// only its own phase, while totalTimer spans the whole update.
					phaseTimer.Restart();

					// Deserialize the update data.
					var database = DatabaseImporter.DataParser.GetDatabase(webRequestResponse);
					phaseTimer.Stop();
					Logger.Info(string.Format("DatabaseUtils => UpdateDatabase() took {0}ms to perform deserialization of web request data.", phaseTimer.ElapsedMilliseconds));
					updateTiming.Add("Deserialization Time (ms)", phaseTimer.ElapsedMilliseconds);

					// Get a database connection.
					var connection = GetConnection(configuration.DatabaseName);

					// Create a dependency tree and parse the data.
					phaseTimer.Restart();
					var tree = DatabaseImporter.DependencyTree.Parse(database.Schema);
					phaseTimer.Stop();
					Logger.Info(string.Format("DatabaseUtils => UpdateDatabase() took {0}ms to create DependencyTree.", phaseTimer.ElapsedMilliseconds));
					updateTiming.Add("Dependency Tree Construction Time (ms)", phaseTimer.ElapsedMilliseconds);
					phaseTimer.Restart();

					// Success comes straight from DataParser, and unlike DownloadDatabase, no
					// SchemaParser step runs first.
					retResponse.Success = DataParser.Parse(connection, database, tree, ProgressUpdated);
					phaseTimer.Stop();
					Logger.Info(string.Format("DatabaseUtils => UpdateDatabase() took {0}ms to parse data.", phaseTimer.ElapsedMilliseconds));
					updateTiming.Add("SQL Upsertion Time (ms)", phaseTimer.ElapsedMilliseconds);

					retResponse.Version = database.Version;
					retResponse.Message = string.Format("Database updated with success = {0}.", retResponse.Success);

					updateTiming.Add("End Version", database.Version);
					updateTiming.Add("Total Update Time (ms)", totalTimer.ElapsedMilliseconds);

					// Log to Answers.
					AnswersKit.Answers.Instance.LogCustom("Database Update", updateTiming);
				}
				else
				{
					retResponse.Success = false;
					retResponse.Message = "No update necessary.";
					Logger.Info(retResponse.Message);
				}

				return retResponse;
			}
			catch (JsonReaderException e)
			{
                Logger.Error("Failed to update database due to JSON exception. Web Request data will be below the stack trace.", e, true);
				Logger.Info("Web Request Data: " + webRequestResponse);
			}
			catch (Exception e)
			{
                Logger.Error("Failed to update database due to exception.", e, true);
			}

			return new DatabaseUpdateResponse() { Success = false, Message = "Failed to update database." };
		}

		/// <summary>
		/// Performs a full load from version 0, with 0 both in the URL placeholder and as v. It
		/// creates tables via SchemaParser with MsSql types and inserts data only if that
		/// succeeded. It awaits nothing, and any exception is logged and returned as false.
		/// </summary>
		public static async Task<bool> DownloadDatabase(IDatabaseConfiguration configuration)
		{
			try
			{
				bool ret = false;
				DatabaseImporter.Database db = null;

				var reqParams = new Dictionary<string, string>();
				reqParams.Add("v", "0");

				var webResponse = WebRequestHelper.GetAsync(string.Format(configuration.DatabaseDownloadUrl, 0), reqParams).Result;

				db = DataParser.GetDatabase(webResponse);

				// Get a database connection
				var connection = GetConnection(configuration.DatabaseName);

				// Create a dependency tree and parse the data.
				var tree = DatabaseImporter.DependencyTree.Parse(db.Schema);
				ret = SchemaParser.Parse(connection, db.Schema, tree, DatabaseType.MsSql);
				if (ret)
					ret = DataParser.Parse(connection, db, tree, ProgressUpdated);

				return ret;
			}
			catch (Exception e)
			{
				Logger.Error("GameDatabaseActivity => Failed to download database.", e, true);
				return false;
			}
		}

		/// <summary>
		/// Same load from JSON already in hand; with no try/catch, a parse or database exception is
		/// stored in the returned task and rethrown when it is awaited.
		/// </summary>
		public static async Task<bool> DownloadDatabase(IDatabaseConfiguration config, string dbJson)
		{
			// Parse the string into a database object.
			var db = DataParser.GetDatabase(dbJson);

			// Get a database connection
			var connection = GetConnection(config.DatabaseName);

			// Create a dependency tree and parse the data.
			var tree = DatabaseImporter.DependencyTree.Parse(db.Schema);
			var ret = SchemaParser.Parse(connection, db.Schema, tree, DatabaseType.MsSql);
			if (ret)
				ret = DataParser.Parse(connection, db, tree, ProgressUpdated);

			return ret;
		}
	}
}

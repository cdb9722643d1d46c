/*
 * Calls the app's service and database code directly against a local stub server. ServerFixture
 * picks a free loopback port, starts the stub on it and sets DRATAVO_SERVER and DEVICE_DATA_DIR
 * for the whole test process; Dispose stops the stub and deletes the folder. xUnit builds a new
 * ServerTests for each test, and each one copies the bundled database and initialises
 * DatabaseUtils with it, so every test starts from version 300. Authentication keeps login state
 * in static members between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dratavo.Media.Alvenix;
using Dratavo.Media.Alvenix.Models;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.GameDatabase.Common;
using SQLite;
using Xunit;

namespace Alvenix.Tests
{
	/// <summary>
	/// The stand-in web service (stubs/Server) on a port of its own, reached through DRATAVO_SERVER,
	/// with the phone's storage in a temporary folder.
	/// </summary>
	public class ServerFixture : IDisposable
	{
		/// <summary>
		/// A new folder with this prefix under the temp path.
		/// </summary>
		public readonly string Folder = Directory.CreateTempSubdirectory("alvenix-server-tests").FullName;
		private readonly IDisposable _server;

		public ServerFixture()
		{
			// Port 0 lets the system choose a free port; the listener is stopped at once so the
			// stub can bind to it.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			_server = StubServer.Program.Start(url);
			// Process-wide, so child processes started later inherit it too.
			Environment.SetEnvironmentVariable("DRATAVO_SERVER", url);
			Environment.SetEnvironmentVariable("DEVICE_DATA_DIR", Folder);
		}

		public void Dispose()
		{
			// The server is stopped before its folder is removed.
			_server.Dispose();
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>
	/// An ISQLite over a fresh copy of the bundled database (version 300).
	/// </summary>
	public class BundledCopy : DatabaseUtils.ISQLite
	{
		public readonly SQLiteConnection Connection;

		public BundledCopy(string folder)
		{
			var path = Path.Combine(folder, Guid.NewGuid() + ".db3");
			// Copies the embedded database to a new GUID-named file, so updates never touch the
			// resource or another test's copy.
			using (var bundled = typeof(Authentication).Assembly.GetManifestResourceStream("Dratavo.Media.Alvenix.Alvenix.db3"))
			using (var copy = File.Create(path))
				bundled.CopyTo(copy);
			Connection = new SQLiteConnection(path);
		}

		/// <summary>
		/// Ignores the name and always returns the one open connection.
		/// </summary>
		public SQLiteConnection GetConnection(string databaseName) => Connection;
	}

	[Collection("Database")]
	public class ServerTests : IClassFixture<ServerFixture>
	{
		private readonly BundledCopy _database;

		public ServerTests(ServerFixture server)
		{
			// Each test gets its own fresh copy.
			_database = new BundledCopy(server.Folder);
			DatabaseUtils.Initialize(_database);
		}

		[Fact]
		public void LoginChecksThePassword()
		{
			Assert.Equal(Authentication.AuthenticationResult.Failure, Authentication.Login("kevin_ut", "wrong"));
			Assert.False(Authentication.IsLoggedIn);
			Assert.Equal(Authentication.AuthenticationResult.Success, Authentication.Login("kevin_ut", "pitch2017"));
			Assert.True(Authentication.IsLoggedIn);
			Assert.Equal(1, Authentication.UserId);
		}

		[Fact]
		public void SquadsComeInTheOrderAsked()
		{
			var top = Authentication.LoadSquads("top", new Dictionary<string, string>()).data;
			var hot = Authentication.LoadSquads("hot", new Dictionary<string, string>()).data;
			// top is sorted by vote_sum descending, and hot has the same squads in another order.
			Assert.Equal(top.Select(s => s.vote_sum).OrderByDescending(v => v), top.Select(s => s.vote_sum));
			Assert.Equal(3, top[0]._id);
			Assert.Equal(1, hot[0]._id);
			Assert.Equal(top.Select(s => s._id).OrderBy(i => i), hot.Select(s => s._id).OrderBy(i => i));
		}

		[Fact]
		public void SquadFromIdHoldsTheServersPlayers()
		{
			var squad = Squad.FromId(1);
			Assert.Equal("Albion All-Stars", squad.Name);
			Assert.Equal("442", squad.FormationName);
			// The field's player ids in the order the server gives them.
			Assert.Equal(new[] { 10, 11, 6, 7, 8, 9, 2, 3, 4, 5, 1 }, squad.Field.Select(f => f.Player.Id));
			Assert.Equal(27, squad.Bench[4].Player.Id);
			// An empty reserve slot has a null Player rather than no entry.
			Assert.Null(squad.Reserve[1].Player);
		}

		[Fact]
		public void PostedCommentShowsFirstInTheThread()
		{
			Authentication.Login("marta.fc", "golazo!");
			var text = "Posted " + Guid.NewGuid();
			Authentication.PostComment(Player.CONTENT_TYPE, 16, text);

			var comments = new CommentsViewModel();
			var loaded = new ManualResetEventSlim();
			// Any property change counts as loaded, and the wait gives up after ten seconds.
			comments.PropertyChanged += (sender, e) => loaded.Set();
			comments.SetContent(Player.CONTENT_TYPE, 16);
			Assert.True(loaded.Wait(10000));

			var first = comments.CommentsModel.OfType<CommentMessageItem>().First();
			Assert.Equal(text, first.Message);
			Assert.Equal("marta.fc", first.Username);
		}

		[Fact]
		public void PlayerVoteChangesHypeAndIsRestored()
		{
			Authentication.Login("rheinfan", "schwarzgelb");
			// The hype goes from 1 to 3 after an up vote and back to 1 after a down vote.
			Assert.Equal("1", Authentication.LoadHype(10));
			Authentication.VotePlayer(true, 10, "marcus-reed");
			Assert.Equal("3", Authentication.LoadHype(10));
			Assert.False(Authentication.LoadPriorVotes(10).PlayerVote);
			Authentication.VotePlayer(false, 10, "marcus-reed");
			Assert.Equal("1", Authentication.LoadHype(10));
			Assert.True(Authentication.LoadPriorVotes(10).PlayerVote);
		}

		[Fact]
		public void UpdateTakesTheBundledDatabaseToTheNextVersion()
		{
			const string rating = "SELECT rating FROM ut17players_ut17player WHERE id = ?";
			Assert.Equal(87, _database.Connection.ExecuteScalar<int>(rating, 10));
			// Matches the bundled copy, so the update starts from 300.
			AlvenixDatabaseConfig.Instance.CurrentDatabaseVersion = "300";

			var response = DatabaseUtils.UpdateDatabase(AlvenixDatabaseConfig.Instance, "300");

			Assert.True(response.Success);
			Assert.Equal("301", response.Version);
			// Row 10's rating changes from 87 to 88, row 33 carries a name with an apostrophe, and
			// the table now holds 34 rows.
			Assert.Equal(88, _database.Connection.ExecuteScalar<int>(rating, 10));
			Assert.Equal("Callum O'Neill", _database.Connection.ExecuteScalar<string>("SELECT full_name FROM ut17players_ut17player WHERE id = 33"));
			Assert.Equal(34, _database.Connection.ExecuteScalar<int>("SELECT count(*) FROM ut17players_ut17player"));
		}
	}
}

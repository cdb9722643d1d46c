/*
 * Drives the app on the phone with text commands and checks the screen text they return. Every
 * test sends its lines to the one app held by PhoneFixture, whose state carries over between
 * tests. That is why several tests end by logging out, clearing the search or returning to
 * PLAYERS. Start runs a second app process on a storage folder, sends quit and returns its screen
 * followed by its log. LaterStart runs it on a copy of the phone's storage to see what was kept.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Alvenix.Tests
{
	/// <summary>
	/// Start-up, side navigation, player list, filters, details, login, logout and the tax
	/// calculator, run on the phone as a user would.
	/// </summary>
	[Collection("Phone")]
	public class PhoneBasicsTests
	{
		/// <summary>
		/// Only a prefix: logged out, the list goes on and ends with TAX CALCULATOR | LOGIN.
		/// </summary>
		private const string LoggedOut = "-- navigation: PLAYERS | SQUADS | SQUAD BUILDER | ";
		private const string LoggedIn = "-- navigation: PLAYERS | SQUADS | SQUAD BUILDER | MY SQUADS | TAX CALCULATOR | LOGOUT";
		private readonly PhoneFixture _fixture;

		public PhoneBasicsTests(PhoneFixture fixture)
		{
			_fixture = fixture;
		}

		/// <summary>
		/// Each line's screen replaces the previous one, so only the screen after the last line is
		/// returned.
		/// </summary>
		private string Run(params string[] lines) => lines.Aggregate("", (_, line) => _fixture.Phone.Run(line));

		private string Login(string password) => Run("menu LOGIN", "type username_field kevin_ut", "type password_field " + password, "tap login_button");

		/// <summary>
		/// Starts the app again in another process on a copy of the phone's storage: a later start.
		/// </summary>
		private string LaterStart()
		{
			var folder = Path.Combine(_fixture.Folder, "phone");
			var copy = Path.Combine(_fixture.Folder, "later-" + Guid.NewGuid());
			// Every file is copied with its relative path into a new folder, so the second process
			// never writes to the running phone's files.
			foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
			{
				// The remainder of the path keeps its leading separator, so it appends straight
				// onto copy.
				var target = copy + file.Substring(folder.Length);
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			return Start(copy);
		}

		/// <summary>
		/// Starts the app in another process on the storage folder given and quits: the screen and the log.
		/// </summary>
		private static string Start(string folder, string server = null)
		{
			// Runs AndroidDevice.dll from the test output folder with all three streams
			// redirected.
			var start = new ProcessStartInfo("dotnet", $"AndroidDevice.dll --data \"{folder}\"") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			if (server != null)
				start.Environment["DRATAVO_SERVER"] = server;
			using (var process = Process.Start(start))
			{
				// quit is queued before reading, so the app exits once start-up is done and the
				// reads below can end.
				process.StandardInput.WriteLine("quit");
				// Reading the error stream asynchronously while reading output to the end keeps a
				// full error pipe from stalling the process.
				var log = process.StandardError.ReadToEndAsync();
				var screen = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return screen + log.Result;
			}
		}

		[Fact]
		public void FirstStartCopiesDatabaseAndLaterStartKeepsLogin()
		{
			// The splash is captured before WaitQuiet, and the first screen after it.
			Assert.Contains("TextView #statusTextView", _fixture.SplashScreen);
			Assert.Contains("ProgressBar #progressBar progress=", _fixture.SplashScreen);
			Assert.Contains("#NameTextView \"Rafael Moreira\"", _fixture.FirstScreen);
			Assert.Contains(LoggedIn, Login("pitch2017"));
			// Taken while still logged in, so the logged-in navigation must come from stored
			// state. The update message and the missing "copied" show that the database was
			// neither updated nor copied again.
			var later = LaterStart();
			Run("menu LOGOUT");
			Assert.Contains(LoggedIn, later);
			Assert.Contains("No update necessary.", later);
			Assert.DoesNotContain("copied", later);
		}

		[Fact]
		public void StartOfflineAfterAnUnfinishedCopyCopiesAgainAndUsesTheBundledAssets()
		{
			var folder = Directory.CreateDirectory(Path.Combine(_fixture.Folder, "unfinished-" + Guid.NewGuid())).FullName;
			// An empty database file and an unreadable asset config make the start look like one
			// after an interrupted copy. Port 1 on loopback is where the test expects no server.
			File.WriteAllText(Path.Combine(folder, "Alvenix.db3"), "");
			File.WriteAllText(Path.Combine(folder, "settings.json"), "{\"AssetConfig\": \"not a config\"}");
			var start = Start(folder, "http://127.0.0.1:1");
			Assert.Contains("#NameTextView \"Rafael Moreira\"", start);
			Assert.Contains("Loaded backup asset config.", start);
		}

		[Fact]
		public void SideNavigationFollowsLoginState()
		{
			Assert.Contains(LoggedOut, Run("menu PLAYERS"));
			// show redraws the screen without changing state.
			Assert.EndsWith("TAX CALCULATOR | LOGIN", Run("show"));
			Assert.Contains(LoggedIn, Login("pitch2017"));
			Assert.Contains(LoggedOut, Run("menu LOGOUT"));
		}

		[Fact]
		public void SearchIgnoresAccentsAndLeavesOutGoalkeepers()
		{
			// With an empty search, the ratings must come in descending order.
			var ratings = Regex.Matches(Run("menu PLAYERS", "type SearchEditText \"\""), "#RatingTextView \"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToList();
			Assert.Equal(ratings.OrderByDescending(r => r), ratings);
			// The same two matches with and without the umlaut show that accents are ignored.
			Assert.Equal(2, Regex.Matches(Run("type SearchEditText muller"), "\"Lukas Müller\"").Count);
			Assert.Equal(2, Regex.Matches(Run("type SearchEditText müller"), "\"Lukas Müller\"").Count);
			Assert.Contains("\"Álvaro Martínez\"", Run("type SearchEditText alvaro"));
			Assert.DoesNotContain("#NameTextView", Run("type SearchEditText fletcher"));
			Assert.DoesNotContain("Oliver Bennett", Run("type SearchEditText \"\""));
		}

		[Fact]
		public void FiltersApplyAndReset()
		{
			// Chooses option 3 in the first field spinner and a range of 80 to 88.
			Run("menu PLAYERS", "type SearchEditText \"\"", "tap FilterImageView", "select filter_field_spinner#1 3", "type filter_range_min 80", "type filter_range_max 88");
			var names = Regex.Matches(Run("tap apply_button"), "#NameTextView \"(.*)\"").Select(m => m.Groups[1].Value);
			Assert.Equal(new[] { "Harry Caldwell", "Mathieu Lefèvre" }, names);
			var filters = Run("tap FilterImageView");
			// Reopened, the filters still show the chosen option.
			Assert.Contains("Spinner #filter_field_spinner \"CB\"", filters);
			filters = Run("tap reset_button");
			Assert.Contains("EditText #filter_range_min hint=\"Min\"", filters);
			Assert.DoesNotContain("\"CB\"", filters);
			Assert.Contains("\"Rafael Moreira\"", Run("tap apply_button"));
		}

		[Fact]
		public void DetailsShowCardStatsTraitsAndOtherVersions()
		{
			var details = Run("menu PLAYERS", "type SearchEditText holloway", "tap \"James Holloway\"");
			Assert.Contains("#player_revision \"IF\"", details);
			Assert.Contains("#card_rating \"86\"", details);
			Assert.Contains("#label \"Attacker Rating\"", details);
			Assert.Contains("#stat_group_name \"PACE\"", details);
			Assert.Contains("#label \"Workrates\"", details);
			// Tapping the other rating switches to that version of the card.
			details = Run("tap \"83\"");
			Assert.Contains("#player_revision \"NIF\"", details);
			Assert.Contains("#card_rating \"83\"", details);
			// The chosen version stays after the screen is left and shown again.
			Assert.Contains("#player_revision \"NIF\"", Run("tap \"Comments\"", "tap commentPostButton", "back"));
			Assert.Contains("#NameTextView", Run("menu PLAYERS", "type SearchEditText \"\""));
		}

		[Fact]
		public void LoginHandlesEmptyFieldsWrongPasswordAndBrowserLinks()
		{
			// The button stays disabled while the password is empty.
			Assert.Contains("#login_button \"LOGIN\" (disabled)", Run("menu LOGIN", "type username_field kevin_ut"));
			Assert.Contains("\"Invalid username or password.\"", Login("wrong"));
			Assert.Contains("BROWSER https://www.squadsite.example/accounts/register/", Run("tap signup_button"));
			Assert.Contains("BROWSER https://www.squadsite.example/accounts/password/reset/", Run("tap reset_password_button"));
			Run("menu PLAYERS");
		}

		[Fact]
		public void LogoutForgetsTheLogin()
		{
			Assert.Contains(LoggedIn, Login("pitch2017"));
			var screen = Run("menu TAX CALCULATOR", "menu LOGOUT");
			Assert.Contains("#StandardRecyclerView", screen);
			Assert.Contains(LoggedOut, screen);
			// A later start without LOGOUT shows that the logout was stored.
			Assert.DoesNotContain("LOGOUT", LaterStart());
		}

		[Fact]
		public void TaxCalculatorHandlesEmptyAndNonNumbers()
		{
			var screen = Run("menu TAX CALCULATOR", "type sell_price_edit_text 1000");
			// 950 is 95% of 1000 and 50 is the difference; 1000 / 0.95 = 1052.6 is shown as 1053.
			Assert.Contains("#your_share_value \"950\"", screen);
			Assert.Contains("#risk_reward_median \"50\"", screen);
			Assert.Contains("#sale_price_value \"1053\"", screen);
			// With empty input the share has no value after its id.
			Assert.Contains("TextView #your_share_value\n", Run("type sell_price_edit_text \"\""));
			// Input that is not a number gives 0.
			Assert.Contains("#sale_price_value \"0\"", Run("type sell_price_edit_text abc"));
		}
	}
}

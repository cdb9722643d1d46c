/*
 * Tests the shared view models against the bundled SQLite database. RecordingMasterView takes the
 * place of the platform view and logs every navigation call. BundledSQLite copies the embedded
 * Alvenix.db3 to a temporary file once per process and serves connections to it. Each test's
 * constructor installs a fresh recorder on MasterViewModel.Instance and clears the session. Pick
 * follows the user's path: clicking a card opens the player list modal, whose navigation parameter
 * names the builder the selection is sent back to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dratavo.Media.Alvenix;
using Dratavo.Media.Alvenix.Models;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.GameDatabase.Common;
using Dratavo.Media.GameDatabase.Common.Filters;
using SQLite;
using Xunit;

namespace Alvenix.Tests
{
	/// <summary>
	/// Records the navigation the view models ask for; main-thread work runs at once.
	/// </summary>
	public class RecordingMasterView : IMasterView
	{
		/// <summary>
		/// Logs the view key, "root " plus key, "back", the url, "first" or "refresh" for each
		/// call. Tests read the last entry or the tail.
		/// </summary>
		public readonly List<string> Calls = new List<string>();
		/// <summary>
		/// Only NavigateTo sets this. Pick casts it to int as the builder's id, and the save test
		/// compares it with the builder itself.
		/// </summary>
		public object LastParameter;

		public void NavigateTo(string viewKey, object parameter, bool animated) { Calls.Add(viewKey); LastParameter = parameter; }
		public void NavigateToRoot(string viewKey, object parameter = null) => Calls.Add("root " + viewKey);
		public void NavigateBack() => Calls.Add("back");
		public void NavigateToBrowser(string url) => Calls.Add(url);
		public void NavigateToFirstContent() => Calls.Add("first");
		public void CloseSideNavigation(bool animated) { }
		public void RefreshSideNavigationItems() => Calls.Add("refresh");
		/// <summary>
		/// Runs the action at once, so anything a view model posts to the main thread is done
		/// before the call returns.
		/// </summary>
		public void InvokeOnMainThread(Action action) => action();
	}

	/// <summary>
	/// The bundled Alvenix.db3, copied from the assembly to a temporary file.
	/// </summary>
	public class BundledSQLite : DatabaseUtils.ISQLite
	{
		/// <summary>
		/// Built once, on first use. Its constructor copies the database and initializes, and every
		/// CoreTests instance shares the same file.
		/// </summary>
		public static readonly BundledSQLite Instance = new BundledSQLite();
		/// <summary>
		/// A GUID file name in the temp folder, so each process works on its own copy.
		/// </summary>
		private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");

		private BundledSQLite()
		{
			// If the resource is missing the stream is null and CopyTo throws.
			using (var stream = typeof(Squad).Assembly.GetManifestResourceStream("Dratavo.Media.Alvenix.Alvenix.db3"))
			using (var file = File.Create(_path))
				stream.CopyTo(file);
			// DEVICE_DATA_DIR is set to a new temporary directory only when it has no value yet.
			// An existing value is kept.
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEVICE_DATA_DIR")))
				Environment.SetEnvironmentVariable("DEVICE_DATA_DIR", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
			// DatabaseUtils is initialized before AlvenixFilters.Initialize runs.
			DatabaseUtils.Initialize(this);
			AlvenixFilters.Initialize();
		}

		/// <summary>
		/// The database name is ignored. Each call opens a new connection to the same copied file.
		/// </summary>
		public SQLiteConnection GetConnection(string databaseName) => new SQLiteConnection(_path);
	}

	[Collection("Database")]
	public class CoreTests
	{
		private readonly RecordingMasterView _view = new RecordingMasterView();

		/// <summary>
		/// xUnit creates a new instance for each test, so every test starts with an empty recorder
		/// and no session id.
		/// </summary>
		public CoreTests()
		{
			// The first access to Instance performs the one-time copy and initialization.
			DatabaseUtils.Initialize(BundledSQLite.Instance);
			MasterViewModel.Instance.View = _view;
			Authentication.SessionId = null;
		}

		/// <summary>
		/// The card click must open the player list modal. The selection then reaches the builder
		/// through the id that navigation passed as its parameter.
		/// </summary>
		private void Pick(SquadBuilderViewModel vm, int slot, int playerId)
		{
			vm.CardClicked(slot);
			Assert.Equal(PlayersListViewModel.MODAL_KEY, _view.Calls.Last());
			new PlayersListViewModel { IsModal = true, CallbackViewModelId = (int)_view.LastParameter }.SelectPlayer(playerId);
		}

		[Fact]
		public void SquadBuilderPicksSwapsBenchesAndRemoves()
		{
			var vm = new SquadBuilderViewModel();
			var redraws = 0;
			// Counts field redraws, checked at the end as at least 6.
			vm.RedrawFieldEvent += (s, e) => redraws++;
			Assert.False(vm.IsReadOnlyMode);
			Assert.False(vm.IsSaveButtonEnabled);

			vm.SelectFormation(Formation.FromName("442"));
			Assert.Equal("442", vm.Formation.Name);
			Pick(vm, 0, 10); // Marcus Reed, ST 87, Northbridge, Albion, England
			Pick(vm, 1, 11); // Diego Gómez, ST 85, Kingsport, Albion, Argentina
			Pick(vm, 3, 7);  // James Holloway, CM 83, Northbridge, Albion, England
			Assert.Equal("CM", vm.DisplayedPlayers[3].Position);
			// Reed: links Gómez and Holloway, style 1.5+3+1.5 = 6 -> 3.5 x 3 = 10.5 -> 10 (capped);
			// Gómez: league only, 3 -> 3 x 3 = 9; Holloway: all three, 9 -> 10.
			Assert.Equal(new[] { 10, 9, 10 }, new[] { 0, 1, 3 }.Select(i => vm.DisplayedPlayers[i].Chemistry));
			Assert.Equal(29, vm.Chemistry);
			// 255 over 11 = 23.18; each adds its excess: 440.45 -> 440 / 11 = 40.
			Assert.Equal(40, vm.Rating);
			Assert.Equal(0.5f, vm.SquadViewModel.Squad.GetStarRating());
			Assert.True(vm.IsSaveButtonEnabled);

			// Holloway (CM) to the ST slot and Gómez (ST) to the CM slot: both out of position, 0.5.
			vm.SwapPositions(3, 1);
			// After the swap, slot 1 holds Holloway (id 7).
			Assert.Equal(7, vm.DisplayedPlayers[1].Player.Id);
			Assert.Equal(new[] { 10, 2, 2 }, new[] { 0, 1, 3 }.Select(i => vm.DisplayedPlayers[i].Chemistry));
			Assert.Equal(14, vm.Chemistry);

			// Holloway dragged onto the bench button goes to the first bench slot.
			vm.MoveToOtherFormation(1);
			Assert.Null(vm.DisplayedPlayers[1].Player);
			Assert.Equal(11, vm.Chemistry); // Reed 9 (league link to Gómez), Gómez 2
			// 255 over 12 = 21.25; field excess 129.5, bench floor(61.75 / 2) = 30: 414.5 -> 415 / 12 = 34.
			Assert.Equal(34, vm.Rating);
			// The bench view shows "FIELD" as the button title, hides the chemistry text and lists
			// 12 slots, with Holloway first. The second click returns to the field.
			vm.BenchButtonClicked();
			Assert.Equal("FIELD", vm.BenchButtonTitle);
			Assert.False(vm.IsChemistryTextVisible);
			Assert.Equal(Formation.Bench, vm.Formation);
			Assert.Equal(12, vm.DisplayedPlayers.Count);
			Assert.Equal(7, vm.DisplayedPlayers[0].Player.Id);
			vm.BenchButtonClicked();

			// Gómez removed through the edit dialog; Reed alone: 0.9 x 3 = 2.7 -> 3.
			vm.CardClicked(3);
			Assert.Equal(EditPlayerViewModel.MODAL_KEY, _view.Calls.Last());
			new EditPlayerViewModel(vm.Id).RemovePlayer();
			Assert.Null(vm.DisplayedPlayers[3].Player);
			Assert.Equal(3, vm.Chemistry);
			// 170 over 12 = 14.17; Reed adds 72.83, Holloway floor(34.42) = 34: 276.83 -> 277 / 12 = 23.
			Assert.Equal(23, vm.Rating);
			Assert.True(redraws >= 6);

			// Reed made loyal through the edit dialog keeps his position: 3 + 1, and the save sends it.
			vm.CardClicked(0);
			var edit = new EditPlayerViewModel(vm.Id);
			edit.SetLoyal(true);
			edit.SaveButtonClicked();
			Assert.Equal("ST", vm.DisplayedPlayers[0].Position);
			Assert.Equal(4, vm.Chemistry);
			Assert.Equal("true", vm.SquadViewModel.Squad.GetServerSaveParameters()["field_1_loyalty"]);
		}

		/// <summary>
		/// Every link must be mutual: for each slot, each linked slot lists it back.
		/// </summary>
		[Fact]
		public void FormationLinksGoBothWaysAndASquadWithoutOneConverts()
		{
			foreach (var formation in Formation.Formations)
				foreach (var slot in formation.FieldSlots)
					Assert.All(slot.Links, link => Assert.Contains(slot.Slot, formation.FieldSlots[link].Links));
			// A squad with no formation converts to data with a null formation.
			Assert.Null(new Squad().ToSquadData().formation);
		}

		[Fact]
		public void SquadSavedOnThePhoneIsFoundAfterReloading()
		{
			var vm = new SquadBuilderViewModel();
			vm.SelectFormation(Formation.FromName("433"));
			Pick(vm, 1, 28); // Marcus Reed IF, rare
			Pick(vm, 4, 30); // Lukas Müller IF
			vm.SaveButtonClicked();
			// The save button navigates with the builder itself as the parameter.
			Assert.Same(vm, _view.LastParameter);
			var save = vm.SaveSquadModalViewModel;
			Assert.False(save.IsLocalSaveButtonVisible);
			Assert.Equal(2, save.SquadPlayers.Count);
			save.UpdateName("Phone squad " + vm.Id);
			// A name alone leaves saving disabled. A cover url is needed too.
			Assert.False(save.IsSaveButtonEnabled);
			save.UpdateCoverUrl(save.SquadPlayers[0].Player.PortraitUrl);
			Assert.True(save.IsSaveButtonEnabled);
			save.SaveButtonClicked(false);
			// Saving ends with a navigation back, then a side navigation refresh.
			Assert.Equal(new[] { "back", "refresh" }, _view.Calls.Skip(_view.Calls.Count - 2));

			// Sets the private static _localSquads to null by reflection before LocalSquads is
			// read, so the lookup that follows is expected to come from what was saved.
			typeof(SquadManager).GetField("_localSquads", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			var stored = SquadManager.LocalSquads.Single(s => s.Name == "Phone squad " + vm.Id);
			Assert.Equal("433", stored.FormationName);
			Assert.Equal(28, stored.Field[1].Player.Id);
			Assert.True(stored.Field[1].Player.Rare);
			Assert.Equal("Lukas Müller", stored.Field[4].Player.full_name);
			Assert.Equal(vm.Chemistry, stored.Chemistry);

			// Opened from MY SQUADS, as SquadsListViewModel does.
			var opened = new SquadBuilderViewModel(new SquadViewModel(new Squad(stored)));
			Assert.False(opened.IsReadOnlyMode);
			Assert.True(opened.IsTrashButtonEnabled);
			Assert.False(opened.IsSaveButtonEnabled);
			Assert.Equal(vm.Chemistry, opened.Chemistry);
			// Swapping in the reopened builder enables saving but leaves the stored squad
			// unchanged, as the next assertion checks.
			opened.SwapPositions(1, 4);
			Assert.True(opened.IsSaveButtonEnabled);
			Assert.Equal(28, stored.Field[1].Player.Id);
			// The phone tests share this process and its squads.
			SquadManager.DeleteLocalSquad(stored);
		}

		[Fact]
		public void QueryFiltersAndFetchListing()
		{
			var name = (FuzzyRestraint)AlvenixFilters.NameField.Restraint;
			var level = AlvenixFilters.Groups.Last().Fields.Single(f => f.Label == "Level:");
			// The filters are static and shared, so finally resets the name and level even when an
			// assertion fails.
			try
			{
				var all = ListingLoader.Query(AlvenixFilters.Filter);
				// The unfiltered query excludes ids 1, 15 and 31.
				Assert.Equal(28, all.Count); // 31 players less three goalkeepers
				Assert.DoesNotContain(all, l => l.ID == 1 || l.ID == 15 || l.ID == 31);

				// "muller" matches without the umlaut and returns ids 30, then 8.
				name.RestraintValue = "muller";
				Assert.Equal(new[] { 30, 8 }, ListingLoader.Query(AlvenixFilters.Filter).Select(l => l.ID));
				name.RestraintValue = null;

				level.SelectedOption = level.Options.Single(o => o.DisplayName == "Gold");
				var gold = ListingLoader.Query(AlvenixFilters.Filter);
				Assert.Equal(18, gold.Count);
				Assert.Equal(25, gold[0].ID);
				// For the Gold level, every first column parses to 75 or more.
				Assert.All(gold, l => Assert.True(int.Parse(l.Columns[0]) >= 75));
			}
			finally
			{
				name.RestraintValue = null;
				level.SelectedOption = null;
			}

			var player = ListingLoader.FetchListing(7);
			Assert.Equal("Northbridge United", player.Club.name);
			Assert.Equal("Albion Premier League", player.League.name);
			Assert.Equal("England", player.Nation.name);
			Assert.Equal(new[] { 27 }, player.OtherVersions.Select(p => p.Id));
			Assert.Equal(Quality.Gold, player.Quality);
			// An unknown id gives null rather than throwing.
			Assert.Null(ListingLoader.FetchListing(9999));
		}
	}
}

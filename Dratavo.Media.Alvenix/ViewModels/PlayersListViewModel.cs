using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dratavo.Media.Common;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Commands;
using Dratavo.Media.Alvenix.Models;
using Dratavo.Media.GameDatabase.Common.Filters;
using Dratavo.Media.GameDatabase.Common.Listings;

namespace Dratavo.Media.Alvenix.ViewModels
{
	/// <summary>
	/// When CallbackViewModelId is set, a chosen player goes back to that view model instead of
	/// opening its details.
	/// </summary>
	public class PlayersListViewModel : BaseViewModel
	{
		public interface ICallback
		{
			void PlayerSelected(int playerId);
		}

		public const string MODAL_KEY = "PlayersListFragmentModal";

		private readonly FiltersViewModel _filtersViewModel;

		private List<DatabaseListing> _players; 
		private int _latestLoad;
		private PlayersListItemViewModel _selectedItem;

		public PlayersListViewModel()
		{
			Players = new List<DatabaseListing>();

			_filtersViewModel = new FiltersViewModel(AlvenixFilters.Groups);
		}

		public bool IsModal { get; set; }
		public int? CallbackViewModelId { get; set; }

		public List<DatabaseListing> Players
		{
			get { return _players; }
			set { SetProperty(ref _players, value); }
		}

		public PlayersListItemViewModel SelectedItem
		{
			get { return _selectedItem; }
			set { SetProperty(ref _selectedItem, value); }
		}

		public void SelectPlayer(int playerId)
		{
			if (!CallbackViewModelId.HasValue)
			{
				MasterViewModel.Instance.View.NavigateTo("PLAYER_DETAILS_VIEW", playerId, false);
				return;
			}

			// When the id does not resolve to an ICallback, the choice is dropped, but the view
			// still navigates back.
			var callbackVm = ViewModelManager.Fetch(CallbackViewModelId.Value) as ICallback;
			callbackVm?.PlayerSelected(playerId);

			MasterViewModel.Instance.View.NavigateBack();
		}

		/// <summary>
		/// This will schedule updates on a background thread to happen ASAP
		/// </summary>
		public void LoadListings()
		{
			// Each call starts its own task, so quick typing can run queries that overlap; only the
			// latest call's result is shown, so an older one can't overwrite it.
			var load = System.Threading.Interlocked.Increment(ref _latestLoad);
			Task.Run(() =>
			{
				try
				{
					var players = ListingLoader.Query(FieldFilter);
					lock (this)
					{
						if (load != _latestLoad)
							return;
						Players = players;
					}
					Logger.Info(string.Format("DatabaseViewController - Showing {0} listings.", players.Count));
				}
				catch (Exception e)
				{
					// On failure the previous Players list stays in place.
					Logger.Error("DatabaseViewController => Failed to query listings from local database.", e);
				}
			});
		}

		/// <summary>
		/// Called when the user modifies the search text field
		/// </summary>
		/// <param name="text">The newly entered text</param>
		public void SearchTextChanged(string text)
		{
			// Update the search filter and reload the list with the latest search values
			SearchRestraint.RestraintValue = text;
			// The search restraint has to be updated before reloading, since the query reads it
			// through FieldFilter.
			LoadListings();
		}

		/// <summary>
		/// Called when the user chooses to close the modal or leave the database page
		/// </summary>
		public void CancelButtonClicked()
		{
			MasterViewModel.Instance.View.NavigateBack();
		}

		/// <summary>
		/// Called when the user clicks the filters button
		/// </summary>
		public void FilterButtonClicked()
		{
			MasterViewModel.Instance.View.NavigateTo("FiltersViewModelKey", _filtersViewModel.Id, false);
		}

		private FieldFilter FieldFilter
		{
			// Modal mode is squad-builder picking, which uses its own filter and name field, so
			// searches there do not change the main list.
			get { return IsModal ? AlvenixFilters.SquadBuilderFilter : AlvenixFilters.Filter; }
		}

		public FuzzyRestraint SearchRestraint
		{
			get
			{
				var restraint = IsModal ? AlvenixFilters.SquadBuilderNameField.Restraint : AlvenixFilters.NameField.Restraint;
				// Null when the name field's restraint is not a FuzzyRestraint.
				return restraint as FuzzyRestraint;
			}
		}
	}
}

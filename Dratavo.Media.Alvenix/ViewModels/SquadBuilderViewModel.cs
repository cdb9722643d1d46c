/*
 * View model behind the squad builder pitch, where cards are placed, swapped, moved between field
 * and bench, removed, saved or deleted. All three constructors end in the one that takes a
 * SquadViewModel, and the SquadViewModel setter wires the squad's chemistry and rating events into
 * this model's properties. Card slots index DisplayedPlayers, which is the field or the combined
 * bench and reserves list, and Group turns such a slot into an array and index. Each edit runs
 * Recalculate, which ends by raising RedrawFieldEvent for the view. Navigation goes through
 * MasterViewModel.Instance.View, mostly passing this model's Id to the opened view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Dratavo.Media.Common;
using Dratavo.Media.Common.Commands;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Commands;
using Dratavo.Media.Alvenix.Models;

namespace Dratavo.Media.Alvenix.ViewModels
{
	public class SquadBuilderViewModel : BaseViewModel, PlayersListViewModel.ICallback
	{
		/// <summary>
		/// Card layout constants used only by CardWidth and CardHeight: margins in the same units
		/// as FieldWidth, at most five cards per row, and height equal to 1.25 times the width.
		/// </summary>
		private const int CARD_MARGIN = 10;
		private const int MAX_CARDS_ON_ROW = 5;
		private const float CARD_WIDTH_HEIGHT_PROPORTION = 1.25f;

		private double _fieldWidth;
		private bool _isReadOnlyMode;
		private int _chemistry;
		private int _rating;
		private SquadViewModel _squadViewModel;
		/// <summary>
		/// True shows the field and its formation; false shows the bench and reserves, with
		/// Formation.Bench.
		/// </summary>
		private bool _isShowingFormation = true;
		private bool _isLoading;
		/// <summary>
		/// Slot index within DisplayedPlayers, stored by CardClicked so PlayerSelected knows where
		/// to place the chosen player.
		/// </summary>
		private int _selectedSlot;

		public SquadBuilderViewModel() : this(new SquadViewModel(new Squad()))
		{
		}

		/// <summary>
		/// Starts with an empty squad so bindings have something to read while the real squad
		/// loads. Read-only mode is decided from SquadManager.UserSquads as it stands at
		/// construction.
		/// </summary>
		public SquadBuilderViewModel(int squadId) : this(new SquadViewModel(new Squad()))
		{
			// Only the logged-in user's own server squads can be edited.
			IsReadOnlyMode = !SquadManager.UserSquads.Any(s => s._id == squadId);
			IsLoading = true;
			// The squad loads off the main thread, and the swap, the loading flag and the redraw
			// happen back on the main thread.
			Task.Run(() =>
			{
				var squad = Squad.FromId(squadId);
				MasterViewModel.Instance.InvokeOnMainThread(() =>
				{
					// When FromId returns null the empty squad stays in place, and loading still
					// ends.
					if (squad != null)
					{
						SquadViewModel = new SquadViewModel(squad);
					}
					IsLoading = false;
					Redraw();
				});
			});
		}

		public SquadBuilderViewModel(SquadViewModel squadViewModel)
		{
			// Failures are logged and then rethrown, so the caller still sees the exception.
			try
			{
				SquadViewModel = squadViewModel;
				SquadViewModel.PropertyChanged += (sender, e) => SetCardPositions();

				IsReadOnlyMode = false;

				// Cards start empty; SetCardPositions, SetPlayer and FillCardsWithRandomPlayers
				// only work on cards already in this list.
				CardViewModels = new List<PitchCardViewModel>();
			}
			catch (Exception e)
			{
				Logger.Error("Failed to initialize SquadBuilderViewModel", e);
				throw;
			}
		}

		public double CardWidth
		{
			get
			{
				// Two outer margins plus four gaps between five cards: 20 + 40 = 60. With
				// FieldWidth 360 the card width is (360 - 60) / 5 = 60, and CardHeight is 75.
				var cardMarginTotal = CARD_MARGIN * 2 + (MAX_CARDS_ON_ROW - 1) * CARD_MARGIN;
				return (FieldWidth - cardMarginTotal) / MAX_CARDS_ON_ROW;
			}
		}

		public double CardHeight
		{
			get { return CardWidth * CARD_WIDTH_HEIGHT_PROPORTION; }
		}

		public double FieldWidth
		{
			get { return _fieldWidth; }
			set
			{
				// CardWidth and CardHeight derive from FieldWidth, so their change notices are
				// raised here as well.
				SetProperty(ref _fieldWidth, value);
				OnPropertyChanged("CardWidth");
				OnPropertyChanged("CardHeight");
			}
		}

		public double FieldHeight { get; set; }

		public bool IsReadOnlyMode
		{
			get { return _isReadOnlyMode; }
			set { SetProperty(ref _isReadOnlyMode, value); }
		}

		public int Chemistry
		{
			get { return _chemistry; }
			set { SetProperty(ref _chemistry, value); }
		}

		public int Rating
		{
			get { return _rating; }
			set { SetProperty(ref _rating, value); }
		}

		public SquadViewModel SquadViewModel
		{
			get { return _squadViewModel; }
			set
			{
				// Each assignment subscribes to the new squad's events and initializes that squad,
				// so Chemistry and Rating follow the squad now shown.
				SetProperty(ref _squadViewModel, value);
				// The squad raises these after each calculation, and the view model's values follow.
				value.Squad.ChemistryUpdated += (sender, e) => Chemistry = value.Squad.Chemistry;
				value.Squad.RatingUpdated += (sender, e) => Rating = (int)value.Squad.Rating;
				value.Squad.Initialize();
			}
		}

		public SaveSquadModalViewModel SaveSquadModalViewModel { get; private set; }

		public event EventHandler RedrawFieldEvent;

		public bool IsLoading
		{
			get { return _isLoading; }
			set { SetProperty(ref _isLoading, value); }
		}

		public FieldPlayer SelectedPlayer { get; private set; }

		public IList<FieldPlayer> DisplayedPlayers
		{
			// Slot numbers from the view refer to this list, so the same number means a field slot
			// or a bench and reserve slot depending on IsShowingFormation.
			get { return IsShowingFormation ? SquadViewModel.Squad.Field : SquadViewModel.Squad.BenchReservePlayers; }
		}

		public string BenchButtonTitle
		{
			get { return IsShowingFormation ? "BENCH" : "FIELD"; }
		}

		public bool IsFormationButtonVisible
		{
			get { return IsShowingFormation; }
		}

		public bool IsChemistryTextVisible
		{
			get { return IsShowingFormation; }
		}

		public bool IsSaveButtonEnabled
		{
			// Saving needs at least one player, and also a change from the squad this one was
			// opened from, when there is one.
			get { return SquadViewModel.Squad.HasPlayers && (SquadViewModel.Squad.OriginalSquad == null || !SquadViewModel.Squad.Equals(SquadViewModel.Squad.OriginalSquad)); }
		}

		public bool IsTrashButtonEnabled
		{
			// Deleting needs edit mode and either a server id or a copy kept on the phone.
			get { return !IsReadOnlyMode && (SquadViewModel.Squad.Id > 0 || LocalSquad != null); }
		}

		public bool IsCommentButtonVisible
		{
			get { return SquadViewModel.Squad.Id > 0; }
		}

		public string CommentButtonTitle
		{
			get { return string.Format("COMMENTS ({0})", SquadViewModel.Squad.CommentSum); }
		}

		/// <summary>
		/// The phone's copy of this squad, or null when it is not kept on the phone.
		/// </summary>
		private Squad LocalSquad
		{
			// Matches either this squad or the squad it was opened from, the same test
			// SquadManager.SaveLocalSquad uses when it replaces a copy.
			get { return SquadManager.LocalSquads.FirstOrDefault(s => s == SquadViewModel.Squad || s == SquadViewModel.Squad.OriginalSquad); }
		}

		public List<PitchCardViewModel> CardViewModels { get; private set; }

		public bool IsShowingFormation
		{
			get { return _isShowingFormation; }
			set
			{
				// An unchanged value returns early, so no change notices are raised and no cards
				// are repositioned.
				if (_isShowingFormation == value)
				{
					return;
				}

				SetProperty(ref _isShowingFormation, value);
				// Formation is derived from this flag, so its change is announced as well.
				OnPropertyChanged("Formation");

				SetCardPositions();
			}
		}

		public Formation Formation
		{
			get { return IsShowingFormation ? SquadViewModel?.Formation : Formation.Bench; }
		}

		public ICommand ChangeViewCommand { get; private set; }

		public void Redraw()
		{
			RedrawFieldEvent?.Invoke(this, EventArgs.Empty);
		}

		public void CardClicked(int slot)
		{
			// In read-only mode a card only opens player details, and an empty card does nothing.
			var fieldPlayer = DisplayedPlayers[slot];
			if (IsReadOnlyMode)
			{
				if (fieldPlayer.Player != null)
				{
					MasterViewModel.Instance.View.NavigateTo(AlvenixMenuItems.PLAYER_DETAILS_KEY, fieldPlayer.Player.Id, false);
				}
				return;
			}

			// The slot is kept before navigating so a later PlayerSelected callback can use it; an
			// occupied card also becomes SelectedPlayer for the edit modal.
			_selectedSlot = slot;
			if (fieldPlayer.Player == null)
			{
				MasterViewModel.Instance.View.NavigateTo(PlayersListViewModel.MODAL_KEY, Id, false);
			}
			else
			{
				SelectedPlayer = fieldPlayer;
				MasterViewModel.Instance.View.NavigateTo(EditPlayerViewModel.MODAL_KEY, Id, false);
			}
		}

		void PlayersListViewModel.ICallback.PlayerSelected(int playerId)
		{
			// The player goes to the side shown at callback time, at the slot remembered by
			// CardClicked.
			SquadViewModel.SetPlayer(IsShowingFormation, _selectedSlot, playerId);
			Recalculate();
		}

		public void FormationButtonClicked()
		{
			MasterViewModel.Instance.View.NavigateTo("FORMATION_SELECTION_VIEW", Id, false);
		}

		public void SelectFormation(Formation formation)
		{
			SquadViewModel.Formation = formation;
			MasterViewModel.Instance.View.NavigateBack();
			Redraw();
		}

		public void BenchButtonClicked()
		{
			IsShowingFormation = !IsShowingFormation;
			Redraw();
		}

		public void SwapPositions(int target, int source)
		{
			Exchange(IsShowingFormation, target, IsShowingFormation, source);
		}

		public void MoveToOtherFormation()
		{
			// SelectedPlayer is the occupied card last clicked; its position is found in the list
			// currently shown.
			MoveToOtherFormation(DisplayedPlayers.IndexOf(SelectedPlayer));
		}

		/// <summary>
		/// Moves the player into the first empty slot of the other side: field to bench and
		/// reserves, or back.
		/// </summary>
		public void MoveToOtherFormation(int slot)
		{
			var others = IsShowingFormation ? SquadViewModel.Squad.BenchReservePlayers : SquadViewModel.Squad.Field;
			// FindIndex gives -1 when the other side is full, and then nothing moves. For example,
			// on the field with the first empty bench or reserve slot at 9, Exchange receives 9
			// and Group turns it into reserve index 9 - BENCH_SIZE.
			var empty = Array.FindIndex(others, fp => fp.Player == null);
			if (empty >= 0)
			{
				Exchange(IsShowingFormation, slot, !IsShowingFormation, empty);
			}
		}

		public void RemovePlayer()
		{
			var slot = DisplayedPlayers.IndexOf(SelectedPlayer);
			// Group may rewrite slot into a reserve index, so the write below uses the adjusted
			// value.
			var players = Group(IsShowingFormation, ref slot);
			// The slot gets a new empty FieldPlayer rather than null, so later checks on fp.Player
			// still work.
			players[slot] = new FieldPlayer();
			Recalculate();
		}

		public void SaveButtonClicked()
		{
			// The modal edits the same Squad object, and this model is passed so the save view can
			// read SaveSquadModalViewModel.
			SaveSquadModalViewModel = new SaveSquadModalViewModel(SquadViewModel.Squad);
			MasterViewModel.Instance.View.NavigateTo("SAVE_SQUAD_VIEW", this, false);
		}

		public void TrashButtonClicked()
		{
			// Both values are taken on the calling thread, before the background task starts.
			var squad = SquadViewModel.Squad;
			var localSquad = LocalSquad;
			Task.Run(() =>
			{
				// A copy kept on the phone is deleted in place of the server squad, and the server
				// list is reloaded only after a server delete.
				if (localSquad != null)
				{
					SquadManager.DeleteLocalSquad(localSquad);
				}
				else
				{
					Authentication.DeleteUserSquad(squad.Id);
					SquadManager.UpdateUserSquads();
				}
				// The menu refresh and back navigation touch the UI, so they run on the main
				// thread after the delete.
				MasterViewModel.Instance.InvokeOnMainThread(() =>
				{
					MasterViewModel.Instance.View.RefreshSideNavigationItems();
					MasterViewModel.Instance.View.NavigateBack();
				});
			});
		}

		public void CommentButtonClicked()
		{
			var comments = new CommentsViewModel();
			comments.SetContent(Squad.CONTENT_TYPE, SquadViewModel.Squad.Id);
			MasterViewModel.Instance.View.NavigateTo(CommentsViewModel.VIEW_KEY, comments.Id, false);
		}

		/// <summary>
		/// Field slots are 0 to 10; off the field, 0 to 6 are the bench and 7 onward the reserves.
		/// </summary>
		private FieldPlayer[] Group(bool isField, ref int slot)
		{
			if (isField)
			{
				return SquadViewModel.Squad.Field;
			}
			if (slot < Squad.BENCH_SIZE)
			{
				return SquadViewModel.Squad.Bench;
			}
			// Reserve slots continue after the bench slots, so slot BENCH_SIZE + 2 becomes reserve
			// index 2.
			slot -= Squad.BENCH_SIZE;
			return SquadViewModel.Squad.Reserve;
		}

		private void Exchange(bool isFieldA, int a, bool isFieldB, int b)
		{
			// Both sides are resolved before the swap, so the two slots can sit in any of field,
			// bench or reserve, or in the same array.
			var playersA = Group(isFieldA, ref a);
			var playersB = Group(isFieldB, ref b);
			var fieldPlayer = playersA[a];
			playersA[a] = playersB[b];
			playersB[b] = fieldPlayer;
			Recalculate();
		}

		private void Recalculate()
		{
			// Chemistry is calculated before rating, and the redraw comes last so the view shows
			// both new values.
			SquadViewModel.Squad.CalculateChemistry();
			SquadViewModel.Squad.CalculateRating();
			Redraw();
		}

		public ICommand LaunchModalCommand { get; private set; }

		public void FillCardsWithRandomPlayers()
		{
			Task.Run(() =>
			{
				var random = new Random();
				// Each card gets a listing for one id picked at random from these four.
				var playerIds = new[] {7081, 55030, 55000, 30000};
				foreach (var card in CardViewModels)
				{
					card.Model = ListingLoader.FetchListing(playerIds[random.Next(playerIds.Length)]);
				}
			});
		}

		public void SetPlayer(int fieldPosition, int playerId)
		{
			Task.Run(() =>
			{
				if (fieldPosition < 0)
				{
					throw new ArgumentOutOfRangeException("fieldPosition");
				}
				if (playerId < 0)
				{
					throw new ArgumentException("playerId");
				}

				var player = ListingLoader.FetchListing(playerId);
				// The card and the squad array are both updated; a non-field position is split
				// into bench or reserve the same way Group does.
				CardViewModels[fieldPosition].Model = player;
				if (IsShowingFormation)
				{
					SquadViewModel.Squad.Field[fieldPosition].Player = player;
				}
				else
				{
					if (fieldPosition < Squad.BENCH_SIZE)
					{
						SquadViewModel.Squad.Bench[fieldPosition].Player = player;
					}
					else
					{
						SquadViewModel.Squad.Reserve[fieldPosition - Squad.BENCH_SIZE].Player = player;
					}
				}
				// This change notice is raised from the background task, not the main thread.
				OnPropertyChanged("SquadViewModel");
			});
		}

		public void SetCardPositions()
		{
			try
			{
				// Hide unused cards based on our slot positions, and show the others again
				for (int i = 0; i < CardViewModels.Count; i++)
				{
					// Cards past the formation's slot count are hidden; for example, with 11 cards
					// and 7 slots, cards 7 to 10 are hidden.
					CardViewModels[i].IsVisible = i < Formation.FieldSlots.Count;
				}
			}
			catch (Exception e)
			{
				// Errors here are logged and not rethrown, unlike in the constructor.
				Logger.Error("Failed to set cards positions.", e);
			}
		}
	}
}

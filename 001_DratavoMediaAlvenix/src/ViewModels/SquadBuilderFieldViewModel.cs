using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Dratavo.Media.Common;
using Dratavo.Media.Common.Commands;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Commands;
using Dratavo.Media.Alvenix.Models;

namespace Dratavo.Media.Alvenix.ViewModels
{
	public class SquadBuilderFieldViewModel : BaseViewModel
	{
		private const int CARD_MARGIN = 10;
		private const int MAX_CARDS_ON_ROW = 5;
		private const float CARD_WIDTH_HEIGHT_PROPORTION = 1.25f;

		private double _fieldWidth;
		private bool _isReadOnlyMode;
		private int _chemistry;
		private int _rating;
		private SquadViewModel _squadViewModel;
		private bool _isShowingFormation = true;

		public SquadBuilderFieldViewModel()
		{
			try
			{
				SquadViewModel = new SquadViewModel(new Squad());
				// Any change to the squad re-hides the spare cards.
				SquadViewModel.PropertyChanged += (sender, e) => SetCardPositions();

				IsReadOnlyMode = false;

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
				// Two outer margins plus four gaps between five cards: 2*10 + 4*10 = 60. A 560
				// field gives (560-60)/5 = 100 width and 125 height.
				var cardMarginTotal = CARD_MARGIN * 2 + (MAX_CARDS_ON_ROW - 1) * CARD_MARGIN;
				return (FieldWidth - cardMarginTotal) / 5d;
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
				SetProperty(ref _fieldWidth, value);
				// These are computed from FieldWidth, so their change has to be raised by hand.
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
			set { SetProperty(ref _squadViewModel, value); }
		}

		public List<PitchCardViewModel> CardViewModels { get; private set; }

		public bool IsShowingFormation
		{
			get { return _isShowingFormation; }
			set
			{
				// The early return keeps the card positions from being reset when the value has
				// not changed.
				if (_isShowingFormation == value)
				{
					return;
				}

				SetProperty(ref _isShowingFormation, value);
				OnPropertyChanged("Formation");

				SetCardPositions();
			}
		}

		public Formation Formation
		{
			// Bench mode always shows the fixed bench layout, whatever the squad's formation is.
			get { return IsShowingFormation ? SquadViewModel?.Formation : Formation.Bench; }
		}

		public ICommand ChangeViewCommand { get; private set; }

		public ICommand LaunchModalCommand { get; private set; }

		public void Foo()
		{
			Task.Run(() =>
			{
				var random = new Random();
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
				// These throw inside the task, so the caller never sees the exception.
				if (fieldPosition < 0)
				{
					throw new ArgumentOutOfRangeException("fieldPosition");
				}
				if (playerId < 0)
				{
					throw new ArgumentException("playerId");
				}

				var player = ListingLoader.FetchListing(playerId);
				CardViewModels[fieldPosition].Model = player;
				if (IsShowingFormation)
				{
					SquadViewModel.Squad.Field[fieldPosition].Player = player;
				}
				else
				{
					// Off the field, positions 0 to 6 are the bench and 7 onward are the reserves,
					// so 9 means Reserve[2].
					if (fieldPosition < 7)
					{
						SquadViewModel.Squad.Bench[fieldPosition].Player = player;
					}
					else
					{
						SquadViewModel.Squad.Reserve[fieldPosition - 7].Player = player;
					}
				}
				OnPropertyChanged("SquadViewModel");
			});
		}

		public void SetCardPositions()
		{
			try
			{
				// Hide unused cards based on our slot positions
				for (int i = Formation.FieldSlots.Count; i < CardViewModels.Count; i++)
				{
					CardViewModels[i].IsVisible = false;
				}
			}
			catch (Exception e)
			{
				Logger.Error("Failed to set cards positions.", e);
			}
		}
	}
}

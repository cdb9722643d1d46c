/*
 * Edits the position and loyalty of the player currently selected in a squad builder, which is
 * looked up by id. Changes made through UpdatePosition and SetLoyal are held here and only written
 * to the selected FieldPlayer when SaveButtonClicked runs. Saving then recalculates squad
 * chemistry, redraws the builder and navigates back; cancelling only navigates back. The remove
 * and move actions act on the builder directly and then close this view.
 */
using System.Collections.Generic;
using System.Linq;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;

namespace Dratavo.Media.Alvenix.ViewModels
{
    public class EditPlayerViewModel : BaseViewModel
    {
        #region Private Fields

        public const string MODAL_KEY = "EditPlayerViewModel";

        SquadBuilderViewModel _squadBuilderViewModel;
        string _selectedPosition;
        bool _isLoyal;

        #endregion

        #region Constructors

        public EditPlayerViewModel(int squadBuilderViewModelId)
        {
            // The id must belong to a SquadBuilderViewModel; any other kind of view model gives
            // null here.
            _squadBuilderViewModel = ViewModelManager.Fetch(squadBuilderViewModelId) as SquadBuilderViewModel;
            // Saving without a change keeps the player's own position and loyalty.
            _selectedPosition = SelectedPlayer.Position;
            _isLoyal = SelectedPlayer.IsLoyal;
        }

        #endregion

        #region Public Properties

        public List<string> Positions
        {
            get
            {
                // The choices come from the player's own position, not from the slot position
                // being edited, so picking one does not change the list.
                return Squad.AllRelatedPositions[_squadBuilderViewModel.SelectedPlayer.Player.position].ToList();
            }
        }

        public FieldPlayer SelectedPlayer
        {
            get
            {
                return _squadBuilderViewModel.SelectedPlayer;
            }
        }

        #endregion

        #region Public Methods

        public void UpdatePosition(string position)
        {
            _selectedPosition = position;
        }

        public void SetLoyal(bool isLoyal)
        {
            _isLoyal = isLoyal;
        }

        public string MoveToOtherFormationButtonTitle
        {
            get
            {
                // Names the action after the side currently shown: while the formation is showing,
                // the player moves to the bench.
                return this._squadBuilderViewModel.IsShowingFormation ? "MOVE TO BENCH" : "MOVE TO FIELD";
            }
        }

        public void MoveToOtherFormation()
        {
            // Moves the player first, then calls BenchButtonClicked on the builder, then closes
            // this view. Any position or loyalty change not yet saved here is not applied.
            _squadBuilderViewModel.MoveToOtherFormation();
            _squadBuilderViewModel.BenchButtonClicked();
            MasterViewModel.Instance.View.NavigateBack();
        }

        public void RemovePlayer()
        {
            _squadBuilderViewModel.RemovePlayer();
            MasterViewModel.Instance.View.NavigateBack();
        }

        public void SaveButtonClicked()
        {
            // Both fields are written before chemistry is recalculated, and the redraw comes after
            // so it shows the new values.
            _squadBuilderViewModel.SelectedPlayer.IsLoyal = _isLoyal;
            _squadBuilderViewModel.SelectedPlayer.Position =  _selectedPosition;
            _squadBuilderViewModel.SquadViewModel.Squad.CalculateChemistry();
            _squadBuilderViewModel.Redraw();
            MasterViewModel.Instance.View.NavigateBack();
        }

        public void CancelButtonClicked()
        {
            MasterViewModel.Instance.View.NavigateBack();
        }

        #endregion
    }
}

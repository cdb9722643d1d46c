/*
 * A modal fragment for editing one player in a squad. The user can change the player's position
 * and loyalty, remove the player, move the player to another formation, save or cancel, and each
 * action is forwarded to an EditPlayerViewModel. The fragment builds that view model itself from
 * the squad builder view model id in its arguments and disposes it in OnDestroy. Views are looked
 * up in OnCreateView. OnStart attaches the handlers and copies the current values into the
 * controls, and OnStop removes the handlers. The large player card is bound once after the first
 * layout pass that follows each start.
 */
namespace Dratavo.Media.Alvenix.Android.Views
{
    using System;
    using Dratavo.Media.Alvenix.ViewModels;
    using Dratavo.Media.GameDatabase.Android;
    using global::Android.OS;
    using global::Android.Support.V4.View;
    using global::Android.Views;
    using global::Android.Widget;
    using ViewModels = Dratavo.Media.Alvenix.ViewModels;

    public class EditPlayerModalFragment : GameDatabaseFragment, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private const string VIEW_MODEL_ARGS_KEY = "VIEWMODELKEY";

        /// <summary>
        /// The id is stored in the arguments and later passed to the EditPlayerViewModel
        /// constructor in OnCreate.
        /// </summary>
        public static EditPlayerModalFragment NewInstance(int squadBuilderViewModelId)
        {
            var fragment = new EditPlayerModalFragment();
            var bundle = new Bundle();
            bundle.PutInt(VIEW_MODEL_ARGS_KEY, squadBuilderViewModelId);
            fragment.Arguments = bundle;
            return fragment;
        }

        private EditPlayerViewModel _vm;
        private LargeCardViewHolder _cardViewHolder;

        private Spinner _positionSpinner;
        private Button _removeButton;
        private Button _moveButton;
        private Button _saveButton;
        private Button _cancelButton;
        private Switch _loyalSwitch;

        public override string AnalyticsScreenName => string.Empty;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ShouldDisableAppBar = false;

            // The fragment owns this view model: it is created once per fragment instance and
            // disposed in OnDestroy.
            _vm = new ViewModels.EditPlayerViewModel(Arguments.GetInt(VIEW_MODEL_ARGS_KEY));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var retVal = inflater.Inflate(Resource.Layout.EditPlayerModal, container, false);

            _cardViewHolder = new LargeCardViewHolder(retVal);

            _positionSpinner = retVal.FindViewById<Spinner>(Resource.Id.spinner);
            ViewCompat.SetNestedScrollingEnabled(_positionSpinner, false);

            _removeButton = retVal.FindViewById<Button>(Resource.Id.btn_remove_player);
            _moveButton = retVal.FindViewById<Button>(Resource.Id.btn_move_to_idx);
            _saveButton = retVal.FindViewById<Button>(Resource.Id.btn_edit_save);
            _cancelButton = retVal.FindViewById<Button>(Resource.Id.btn_edit_cancel);
            _loyalSwitch = retVal.FindViewById<Switch>(Resource.Id.switch_loyalty);

            // The spinner rows are _vm.Positions in list order, so a spinner index equals a list
            // index. OnStart and _positionSpinner_ItemSelected both rely on this.
            _positionSpinner.Adapter = new ArrayAdapter(Activity, global::Android.Resource.Layout.SimpleSpinnerDropDownItem, _vm.Positions);

            return retVal;
        }

        public override void OnStart()
        {
            base.OnStart();
            // This is added on every start and removed inside OnGlobalLayout, so the card is bound
            // once per start.
            this.View.ViewTreeObserver.AddOnGlobalLayoutListener(this);

            // The handlers are attached before the controls are set below. Those assignments can
            // raise ItemSelected or CheckedChange, which send the same values back to the view
            // model.
            _positionSpinner.ItemSelected += _positionSpinner_ItemSelected;
            _removeButton.Click += _removeButton_Click;
            _moveButton.Click += _moveButton_Click;
            _saveButton.Click += _saveButton_Click;
            _cancelButton.Click += _cancelButton_Click;
            _loyalSwitch.CheckedChange += _loyalSwitch_CheckedChange;

            _moveButton.Text = _vm.MoveToOtherFormationButtonTitle;
            // The selected player's position is mapped to its spinner row through its index in
            // Positions.
            _positionSpinner.SetSelection(_vm.Positions.IndexOf(_vm.SelectedPlayer.Position));
            _loyalSwitch.Checked = _vm.SelectedPlayer.IsLoyal;
        }

        public override void OnStop()
        {
            base.OnStop();
            // Removing exactly the handlers added in OnStart keeps a later restart from
            // subscribing twice.
            _positionSpinner.ItemSelected -= _positionSpinner_ItemSelected;
            _removeButton.Click -= _removeButton_Click;
            _moveButton.Click -= _moveButton_Click;
            _saveButton.Click -= _saveButton_Click;
            _cancelButton.Click -= _cancelButton_Click;
            _loyalSwitch.CheckedChange -= _loyalSwitch_CheckedChange;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            _vm.Dispose();
        }

        private void _removeButton_Click(object sender, EventArgs e)
        {
            _vm.RemovePlayer();
        }

        private void _moveButton_Click(object sender, EventArgs e)
        {
            _vm.MoveToOtherFormation();
        }

        private void _saveButton_Click(object sender, EventArgs e)
        {
            _vm.SaveButtonClicked();
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            _vm.CancelButtonClicked();
        }

        private void _loyalSwitch_CheckedChange(object sender, EventArgs e)
        {
            // The new state is read from the switch itself rather than from the event arguments.
            _vm.SetLoyal(_loyalSwitch.Checked);
        }

        private void _positionSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // e.Position is a spinner row, and it is a valid index into Positions because the
            // adapter was built from that same list.
            _vm.UpdatePosition(_vm.Positions[e.Position]);
        }

        public void OnGlobalLayout()
        {

            _cardViewHolder.Bind(new LargePlayerCardViewModel() { PlayerModel = _vm.SelectedPlayer.Player });

            // The listener removes itself so later layout passes do not bind the card again.
            this.View.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        }
    }
}

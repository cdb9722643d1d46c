/*
 * Drives the modal that saves the squad being built, binding a name field, a section spinner, an
 * optional "local" checkbox and a grid of cover images to a SaveSquadModalViewModel. OnCreateView
 * looks up and builds the widgets. OnResume pushes the view model's current values into them and
 * then attaches handlers, and OnPause detaches exactly the same set. Each handler forwards a
 * single user action to the view model. The view model reports back only through UpdateSaveButton,
 * which re-reads whether saving is allowed.
 */
using System;
using Android.Text;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.GameDatabase.Android;
using Dratavo.Media.Common.Android.Extensions;
using Dratavo.Media.Alvenix.Android.Adapters;
using Android.Support.V7.Widget;
using Android.Support.V4.View;
using Dratavo.Media.Common.Android.Adapters;
using Android.Widget;

namespace Dratavo.Media.Alvenix.Android.Views
{
    public class SaveSquadModalFragment : GameDatabaseFragment
    {
        private SaveSquadModalViewModel _vm;

        private SquadCoverImageAdapter _adapter;

        private TextView _localLabel;
        private CheckBox _localCheckbox;
        private EditText _nameEditText;
        private Spinner _sectionSpinner;
        private RecyclerView _coverImageRecyclerView;
        private Button _saveButton;
        private Button _cancelButton;

        public SaveSquadModalFragment() : base() { }

        /// <summary>
        /// The key stored is the id of the builder's nested SaveSquadModalViewModel, not the
        /// builder's own id, so this fragment only ever deals with the save-specific view model.
        /// </summary>
        public static SaveSquadModalFragment NewInstance(SquadBuilderViewModel vm)
        {
            var fragment = new SaveSquadModalFragment();
            var args = new global::Android.OS.Bundle();
            args.PutInt("VIEWMODELKEY", vm.SaveSquadModalViewModel.Id);
            fragment.Arguments = args;
            return fragment;
        }

        public override string AnalyticsScreenName
        {
            get { return "Squad Builder - Save Squad"; }
        }

        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // With no default given, a missing key reads as 0. The `as` cast leaves _vm null if
            // the fetched object is some other type.
            _vm = ViewModelManager.Fetch(this.Arguments.GetInt("VIEWMODELKEY")) as SaveSquadModalViewModel;
            this.ShouldDisableAppBar = false;
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater,
            global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.SquadBuilderSaveModalPartialView, container, false);

            _nameEditText = view.FindViewById<EditText>(Resource.Id.nameEditText);
            _sectionSpinner = view.FindViewById<Spinner>(Resource.Id.sectionSpinner);
            // The spinner rows come from _vm.SectionOptions, so a row's position is also its index
            // into that list, which the ItemSelected handler relies on.
            _sectionSpinner.Adapter = new ArrayAdapter(Activity, global::Android.Resource.Layout.SimpleSpinnerDropDownItem, _vm.SectionOptions);
            _localLabel = view.FindViewById<TextView>(Resource.Id.localCheckboxLabel);
            _localCheckbox = view.FindViewById<CheckBox>(Resource.Id.localSaveCheckbox);
   
            // The cover image grid lists the squad's players; picking one raises the adapter's
            // ItemSelected with a URL string that ends up in UpdateCoverUrl.
            _adapter = new SquadCoverImageAdapter(_vm.SquadPlayers);

            const int fiveColumns = 5;

            _coverImageRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.squadImageRecyclerView);
            _coverImageRecyclerView.SetAdapter(_adapter);
            _coverImageRecyclerView.SetLayoutManager(new GridLayoutManager(this.Activity, fiveColumns));
            _coverImageRecyclerView.AddItemDecoration(new GridSpacingItemDecoration(fiveColumns, 25));
            ViewCompat.SetNestedScrollingEnabled(_coverImageRecyclerView, false);
            _saveButton = view.FindViewById<Button>(Resource.Id.saveButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The name is written into the field before TextChanged is subscribed, so filling in
            // the saved name does not echo straight back into UpdateName.
            _nameEditText.Text = _vm.SquadName;
            _sectionSpinner.Enabled = _vm.IsSectionButtonEnabled;
            _sectionSpinner.SetSelection(_vm.SelectedIndexForSection);

            // Handlers are attached here and removed in OnPause, so a fragment that is paused and
            // resumed repeatedly keeps exactly one subscription per event rather than stacking
            // duplicates.
            _nameEditText.TextChanged += _nameEditText_TextChanged;
            _vm.UpdateSaveButton += UpdateSaveButton;
            _sectionSpinner.ItemSelected += _sectionSpinner_ItemSelected;
            _saveButton.Click += _saveButton_Click;
            _cancelButton.Click += _cancelButton_Click;
            _adapter.ItemSelected += _adapter_ItemSelected;

            // The label and checkbox are shown or hidden together; Gone rather than Invisible also
            // removes the space they would take up.
            if (_vm.IsLocalSaveButtonVisible)
            {
                _localLabel.Visibility = global::Android.Views.ViewStates.Visible;
                _localCheckbox.Visibility = global::Android.Views.ViewStates.Visible;
            }
            else
            {
                _localLabel.Visibility = global::Android.Views.ViewStates.Gone;
                _localCheckbox.Visibility = global::Android.Views.ViewStates.Gone;
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            _nameEditText.TextChanged -= _nameEditText_TextChanged;
            _vm.UpdateSaveButton -= UpdateSaveButton;
            _sectionSpinner.ItemSelected -= _sectionSpinner_ItemSelected;
            _saveButton.Click -= _saveButton_Click;
            _cancelButton.Click -= _cancelButton_Click;
            _adapter.ItemSelected -= _adapter_ItemSelected;
        }

        /// <summary>
        /// The button's enabled state changes only when the view model raises UpdateSaveButton;
        /// this handler just copies IsSaveButtonEnabled across.
        /// </summary>
        private void UpdateSaveButton(object sender, EventArgs e)
        {
            _saveButton.Enabled = _vm.IsSaveButtonEnabled;
        }

        private void _nameEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // Every edit sends the full current text, not just the changed characters, so the view
            // model always holds the whole name.
            _vm.UpdateName(e.Text.ToString());
        }

        private void _sectionSpinner_ItemSelected(object sender, global::Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            // e.Position indexes the same SectionOptions list the spinner adapter was built from,
            // so the view model receives the option object shown in that row.
            _vm.UpdateSection(_vm.SectionOptions[e.Position]);
        }

        private void _saveButton_Click(object sender, EventArgs e)
        {
            // When the checkbox is null the save is treated as not local; otherwise its checked
            // state is passed on, hidden or not.
            _vm.SaveButtonClicked(_localCheckbox != null ? _localCheckbox.Checked : false);
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            // Cancel saves nothing and simply asks the app-wide MasterViewModel's view to go back
            // one step.
            MasterViewModel.Instance.View.NavigateBack();
        }

        private void _adapter_ItemSelected(object sender, string url)
        {
            _vm.UpdateCoverUrl(url);
        }
    }
}

/*
 * Fragment that builds the filter form at run time from the FiltersViewModel found by the id in
 * its arguments. OnCreateView turns each field into a widget and registers a binder that copies
 * the model value into it; the widget's change events write user input straight back into the
 * field's restraint. Reset runs the view model first and then every binder again. The _applied
 * flag, set only by Apply, decides in OnDestroy whether the edits are reverted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Common.Android;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.GameDatabase.Common.Filters;

namespace Dratavo.Media.GameDatabase.Android.Filters
{
	/// <summary>
	/// The groups and fields of a FiltersViewModel, each shown by its kind: options to choose from,
	/// a range, free text or a switch. Reset clears them, Apply saves them and goes back, and leaving
	/// any other way reverts them to the last saved state.
	/// </summary>
	public class FilterFragment : GameDatabaseFragment
	{
		/// <summary>
		/// The view model is passed by id in the arguments bundle, which the fragment manager keeps
		/// when it recreates the fragment.
		/// </summary>
		private const string VIEW_MODEL_KEY = "FiltersViewModelId";
		private const string ANY_OPTION = "Any";

		/// <summary>
		/// One action per bound widget, each copying the current model value into that widget; they
		/// are rerun after a reset.
		/// </summary>
		private readonly List<Action> _binders = new List<Action>();
		private FiltersViewModel _viewModel;
		private Button _resetButton;
		private Button _applyButton;
		/// <summary>
		/// Set by Apply and read in OnDestroy; while false, destroying the fragment drops the
		/// edits.
		/// </summary>
		private bool _applied;

		public static FilterFragment NewInstance(int filtersViewModelId)
		{
			var args = new Bundle();
			args.PutInt(VIEW_MODEL_KEY, filtersViewModelId);
			return new FilterFragment { Arguments = args };
		}

		public override string AnalyticsScreenName => "Filters";

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			_viewModel = ViewModelManager.Fetch(Arguments.GetInt(VIEW_MODEL_KEY)) as FiltersViewModel;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_filters, container, false);
			var fieldsContainer = view.FindViewById<LinearLayout>(Resource.Id.filters_container);

			// OnCreateView can run again for the same fragment, so binders that point at the
			// previous widgets are dropped first.
			_binders.Clear();
			foreach (var group in _viewModel.Groups)
			{
				// A group with no label gets no heading, and its fields follow the previous ones
				// directly.
				if (!string.IsNullOrEmpty(group.Label))
				{
					var label = (TextView)inflater.Inflate(Resource.Layout.filter_group, fieldsContainer, false);
					label.Text = group.Label;
					fieldsContainer.AddView(label);
				}

				foreach (var field in group.Fields)
				{
					fieldsContainer.AddView(CreateFieldView(inflater, fieldsContainer, field));
				}
			}

			_resetButton = view.FindViewById<Button>(Resource.Id.reset_button);
			_resetButton.Click += OnResetClicked;
			_applyButton = view.FindViewById<Button>(Resource.Id.apply_button);
			_applyButton.Click += OnApplyClicked;

			return view;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			if (!_applied)
			{
				_viewModel.RevertChanges();
			}
		}

		private void OnResetClicked(object sender, EventArgs e)
		{
			_viewModel.ResetButtonTouched();
			// The reset changes the model values, so each widget is filled again from them.
			_binders.ForEach(bind => bind());
		}

		private void OnApplyClicked(object sender, EventArgs e)
		{
			// The flag is set before saving so that OnDestroy, whenever it runs, does not revert
			// the applied values.
			_applied = true;
			_viewModel.SaveFilters();
			_viewModel.ApplyButtonClicked();
		}

		/// <summary>
		/// Shows the field's value now and again after a reset.
		/// </summary>
		private void Bind(Action bind)
		{
			_binders.Add(bind);
			bind();
		}

		private View CreateFieldView(LayoutInflater inflater, ViewGroup parent, Field field)
		{
			// Options take precedence over the restraint type; then come int ranges, then boolean
			// switches, and any other field becomes a text box.
			if (field.Options != null)
			{
				return CreateOptionsView(inflater, parent, field);
			}

			if (field.Restraint is RangeRestraint<int> range)
			{
				return CreateRangeView(inflater, parent, field, range);
			}

			if (field.Restraint is EqualRestraint<bool> equal)
			{
				var switchView = (Switch)inflater.Inflate(Resource.Layout.filter_field_switch, parent, false);
				switchView.Text = field.Label;
				Bind(() => switchView.Checked = equal.RestraintValue);
				// Setting Checked in the binder also fires this handler, which only writes back
				// the value just read.
				switchView.CheckedChange += (sender, e) => equal.RestraintValue = e.IsChecked;
				return switchView;
			}

			var view = inflater.Inflate(Resource.Layout.filter_field_text, parent, false);
			view.FindViewById<TextView>(Resource.Id.filter_field_label).Text = field.Label;
			var text = view.FindViewById<EditText>(Resource.Id.filter_field_text);
			var fuzzy = field.Restraint as FuzzyRestraint;
			// A text field whose restraint is not a FuzzyRestraint still shows its label and box,
			// but is neither bound nor saved.
			if (fuzzy != null)
			{
				Bind(() => text.Text = fuzzy.RestraintValue);
				text.TextChanged += (sender, e) => fuzzy.RestraintValue = text.Text;
			}
			return view;
		}

		private View CreateOptionsView(LayoutInflater inflater, ViewGroup parent, Field field)
		{
			var view = inflater.Inflate(Resource.Layout.filter_field_options, parent, false);
			view.FindViewById<TextView>(Resource.Id.filter_field_label).Text = field.Label;

			var spinner = view.FindViewById<Spinner>(Resource.Id.filter_field_spinner);
			// When SelectedOption is null or not in the list, IndexOf gives -1, so the selection
			// is position 0, "Any".
			var names = new List<string> { ANY_OPTION };
			names.AddRange(field.Options.Select(o => o.DisplayName));
			spinner.Adapter = new ArrayAdapter(Activity, global::Android.Resource.Layout.SimpleSpinnerDropDownItem, names);

			// Position 0 is "Any", so option i shows at position i + 1.
			Bind(() => spinner.SetSelection(field.Options.IndexOf(field.SelectedOption) + 1));
			// The reverse mapping: position 0 clears the option, and with options A and B,
			// position 2 selects B.
			spinner.ItemSelected += (sender, e) => field.SelectedOption = e.Position == 0 ? null : field.Options[e.Position - 1];
			return view;
		}

		private View CreateRangeView(LayoutInflater inflater, ViewGroup parent, Field field, RangeRestraint<int> range)
		{
			var view = inflater.Inflate(Resource.Layout.filter_field_range, parent, false);
			view.FindViewById<TextView>(Resource.Id.filter_field_label).Text = field.Label;
			var min = view.FindViewById<EditText>(Resource.Id.filter_range_min);
			var max = view.FindViewById<EditText>(Resource.Id.filter_range_max);

			// Without this flag, setting min.Text would fire onChanged, clear the range and parse
			// the old max text before the binder reads range.UpperBound, so the stored bounds
			// would be lost.
			var binding = false;
			Bind(() =>
			{
				binding = true;
				min.Text = range.Valid ? range.LowerBound.ToString() : string.Empty;
				max.Text = range.Valid ? range.UpperBound.ToString() : string.Empty;
				binding = false;
			});

			EventHandler<global::Android.Text.TextChangedEventArgs> onChanged = (sender, e) =>
			{
				if (binding)
				{
					return;
				}

				// The range applies once both ends are numbers.
				range.Clear();
				// Clearing first means an emptied or non-numeric box drops its bound; for example,
				// min "5" and max "" leave only LowerBound set to 5.
				if (int.TryParse(min.Text, out var lower))
				{
					range.LowerBound = lower;
				}
				if (int.TryParse(max.Text, out var upper))
				{
					range.UpperBound = upper;
				}
			};
			// Both boxes share one handler that rereads both texts, so either edit rebuilds the
			// whole range.
			min.TextChanged += onChanged;
			max.TextChanged += onChanged;
			return view;
		}
	}
}

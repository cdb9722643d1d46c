/*
 * Turns a typed sell price into three figures and shows each in its own text view. Every edit
 * passes the whole input text to the view model's CalculateTax, which raises PropertyChanged for
 * each result, and the handler copies the named property into the matching view. Both
 * subscriptions are active only between OnResume and OnPause, so nothing is calculated or shown
 * while the fragment is paused.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Dratavo.Media.GameDatabase.Android;
using Android.Text;

namespace Dratavo.Media.Alvenix.Android.Views
{
	public class TaxCalculatorFragment : GameDatabaseFragment
	{
		#region fields

		TaxCalculatorViewModel _viewModel;

		EditText _inputEditText;
		TextView _yourCutTextView;
		TextView _EAsCutTextView;
		TextView _sellForTextView;

		#endregion

		#region methods

		public TaxCalculatorFragment()
		{
		}

		#region public

		public override string AnalyticsScreenName { get { return "Tax Calculator"; } }
		#endregion

		#region overrides

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Created once per fragment instance, before OnCreateView and OnResume use it.
			_viewModel = new TaxCalculatorViewModel();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_tax_calculator, container, false);

			_inputEditText = view.FindViewById<EditText>(Resource.Id.sell_price_edit_text);
			_yourCutTextView = view.FindViewById<TextView>(Resource.Id.your_share_value);
      _EAsCutTextView = view.FindViewById<TextView>(Resource.Id.risk_reward_median);
      _sellForTextView = view.FindViewById<TextView>(Resource.Id.sale_price_value);

			return view;
		}
	
		public override void OnResume()
		{
			base.OnResume();

			_viewModel.PropertyChanged += OnPropertyChanged;
			_inputEditText.TextChanged += _inputEditText_TextChanged;
		}

		public override void OnPause()
		{
			base.OnPause();

			_viewModel.PropertyChanged -= OnPropertyChanged;
			_inputEditText.TextChanged -= _inputEditText_TextChanged;
		}

		#endregion

		void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
      // Each result arrives as its own property change, so only the view for the property that
      // changed is updated.
      if (e.PropertyName == nameof(TaxCalculatorViewModel.YourCut))
      {
        _yourCutTextView.Text = _viewModel.YourCut;
      }
      else if (e.PropertyName == nameof(TaxCalculatorViewModel.EAsCut))
      {
        _EAsCutTextView.Text = _viewModel.EAsCut;
      } 
      else if (e.PropertyName == nameof(TaxCalculatorViewModel.SellFor))
      {
        _sellForTextView.Text = _viewModel.SellFor;
      }
		}

		void _inputEditText_TextChanged(object sender, TextChangedEventArgs e)
		{
			// e.Text is the field's full current text, not only the characters just typed.
			_viewModel.CalculateTax(e.Text.ToString());
		}

		#endregion
	}
}

/*
 * Turns a coin amount typed as text into three display strings: the seller's 95% share, the 5%
 * cut, and the listing price whose 95% share reaches the amount. Each result is assigned through
 * SetProperty so bound views update.
 */
using System;
using Dratavo.Media.Common.ViewModels;

namespace Dratavo.Media.Alvenix
{
	public class TaxCalculatorViewModel : BaseViewModel
	{
		private string _yourCut;
		private string _easCut;
		private string _sellFor;

		public TaxCalculatorViewModel()
		{
		}

		public string YourCut
		{
			get { return _yourCut; }
			set { SetProperty(ref _yourCut, value); }
		}

		public string EAsCut
		{
			get { return _easCut; }
			set { SetProperty(ref _easCut, value); }
		}

		public string SellFor
		{
			get { return _sellFor; }
			set { SetProperty(ref _sellFor, value); }
		}

		public void CalculateTax(string coins)
		{
			try
			{
				if (!string.IsNullOrEmpty(coins))
				{
					// Example: "1000" gives YourCut 950, EAsCut 50 and SellFor Ceiling(1052.63) =
					// 1053.
					YourCut = Math.Round(System.Convert.ToInt32(coins) * 0.95f).ToString();
					EAsCut = Math.Round(System.Convert.ToInt32(coins) * 0.05f).ToString();
					SellFor = Math.Ceiling(System.Convert.ToInt32(coins) / 0.95f).ToString();
				}
				else
				{
					YourCut = string.Empty;
					EAsCut = string.Empty;
					SellFor = string.Empty;
				}
			}
			catch
			{
				// Convert.ToInt32 throws on non-numeric or out-of-range text, so all three fields
				// fall back to "0".
				YourCut = "0";
				EAsCut = "0";
				SellFor = "0";
			}
		}
	}
}

/*
 * Hosts two squad lists as pager pages: the user's squads online and the squads stored on the
 * device. GetFragmentPages builds them in the order that MySquadsListPages numbers them, and
 * NewInstance stores the page to open first under the key StartPage.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.GameDatabase.Android;
using Dratavo.Media.GameDatabase.Android.ListingDetail;

namespace Dratavo.Media.Alvenix.Android.Views
{
	/// <summary>
	/// User squads pager fragment.
	/// </summary>
	public class UserSquadsPagerFragment : BaseListingDetailPagerFragment
	{
		#region enums

		/// <summary>
		/// Page order matches GetFragmentPages: index 0 is Alvenix (online), index 1 is Device.
		/// </summary>
		public enum MySquadsListPages
		{
			Alvenix,
			Device
		}

		#endregion

		#region methods

		public UserSquadsPagerFragment()
		{
		}

		/// <summary>
		/// The default of 0 is the Alvenix page; passing 1 opens Device, following the enum order.
		/// </summary>
		public static UserSquadsPagerFragment NewInstance(int startPage = 0)
		{
			Bundle args = new Bundle();
			args.PutInt("StartPage", startPage);

			return new UserSquadsPagerFragment() { Arguments = args };
		}

		public override string AnalyticsScreenName { get { return null; } }

		protected override List<Fragment> GetFragmentPages()
		{
			var pages = new List<Fragment>();

			pages.Add(SquadsListFragment.NewInstance("Alvenix", SquadsListViewModel.SquadDisplayMode.MySquads));
			// LocalSquads mode makes the list's adapter hide vote counts on each row.
			pages.Add(SquadsListFragment.NewInstance("Device", SquadsListViewModel.SquadDisplayMode.LocalSquads));

			return pages;
		}

		protected override View GetHeaderView(LayoutInflater inflater, ViewGroup container)
		{
			// Returning null supplies no header view for this pager.
			return null;
		}

		protected override TextView GetTitleView()
		{
			return (TextView)LayoutInflater.From(Activity).Inflate(Resource.Layout.fragment_chem_styles_pager_title, null, false);
		}

		#endregion
	}
}

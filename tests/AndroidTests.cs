/*
 * Drives the Android library through the main looper. Each UI step is posted with
 * Looper.MainLooper.Send and then waited on with WaitIdle, so assertions only see settled state.
 * TestMasterActivity maps every view key to a KeyFragment, or to a FilterFragment for "FILTERS",
 * so Shown can read which keys the fragment manager holds. CanOpenTwo is static state shared
 * between a test and the menu's can-execute check, and the navigation test sets it before
 * launching.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Common.Android;
using Dratavo.Media.Common.Android.Adapters;
using Dratavo.Media.Common.Commands;
using Dratavo.Media.Common.Models;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.GameDatabase.Android.Filters;
using Dratavo.Media.GameDatabase.Common.Filters;
using Xunit;

namespace Alvenix.Tests
{
	/// <summary>The Android library (Dratavo.Media.Common.Android) on the Android stand-in: navigation, the list adapter, filters.</summary>
	[Collection("Android")]
	public class AndroidTests
	{
		/// <summary>
		/// Read by the "Two" menu command's can-execute lambda. It is static so that lambda and the
		/// test see the same value, and it is set to false before Launch so the item starts hidden
		/// and disabled.
		/// </summary>
		public static bool CanOpenTwo;

		public class KeyFragment : Fragment
		{
			/// <summary>
			/// Holds the view key GetFragment was called with, which is what Shown reports for this
			/// fragment.
			/// </summary>
			public string Key;
		}

		public class TestMasterActivity : BaseMasterActivity
		{
			public override int LogoImageResourceId => 1;

			public override void PopulateMenuItems(List<NavigationMenuItem> items)
			{
				items.Add(new NavigationMenuItem { Title = "One", Command = new Command(o => NavigateToRoot("ONE")) });
				items.Add(new NavigationMenuItem { Title = "Two", Command = new Command(o => NavigateToRoot("TWO"), o => CanOpenTwo) });
			}

			public override Fragment GetFragment(string viewKey, object parameter)
			{
				// For "FILTERS" the parameter must be an int: the filter test passes the
				// FiltersViewModel's Id. Any other key gets a KeyFragment.
				return viewKey == "FILTERS" ? FilterFragment.NewInstance((int)parameter) : new KeyFragment { Key = viewKey };
			}
		}

		/// <summary>
		/// Fails the test if the looper does not go idle within 5000 ms. Device.Current is read
		/// back on the looper and cast to the test activity.
		/// </summary>
		private static TestMasterActivity Launch()
		{
			Looper.MainLooper.Send(() => Device.Launch(typeof(TestMasterActivity)));
			Assert.True(Looper.MainLooper.WaitIdle(5000));
			return (TestMasterActivity)Looper.MainLooper.Send(() => Device.Current);
		}

		/// <summary>
		/// Waits for idle after every action so the fragment transactions it posts have run before
		/// the next assertion.
		/// </summary>
		private static void OnUi(System.Action action)
		{
			Looper.MainLooper.Send(action);
			Assert.True(Looper.MainLooper.WaitIdle(5000));
		}

		/// <summary>
		/// Joins the Key of each fragment the manager lists and appends "?" to any that is not
		/// resumed. A fragment other than KeyFragment adds an empty key. An expected "B" therefore
		/// means exactly one fragment, keyed B and resumed.
		/// </summary>
		private static string Shown(TestMasterActivity activity) => Looper.MainLooper.Send(() =>
			string.Join(",", activity.SupportFragmentManager.Fragments.Select(f => (f as KeyFragment)?.Key + (f.IsResumed ? "" : "?"))));

		/// <summary>
		/// Pre-order, depth-first walk: the view itself, then each child's subtree in index order.
		/// A view that is not a ViewGroup yields only itself.
		/// </summary>
		private static IEnumerable<View> Views(View view)
		{
			yield return view;
			for (var i = 0; view is ViewGroup group && i < group.ChildCount; i++)
				foreach (var child in Views(group.GetChildAt(i)))
					yield return child;
		}

		[Fact]
		public void MasterNavigationKeepsTheBackStackAndTheMenuFollowsCanExecute()
		{
			CanOpenTwo = false;
			var activity = Launch();
			Assert.Same(activity, MasterViewModel.Instance.View);

			OnUi(() => activity.NavigateToRoot("ROOT"));
			// Root plus two NavigateTo calls give a back stack of 2, since the root is not pushed
			// onto it.
			OnUi(() => activity.NavigateTo("A", null, false));
			OnUi(() => activity.NavigateTo("B", null, false));
			Assert.Equal("B", Shown(activity));
			Assert.Equal(2, activity.SupportFragmentManager.BackStackEntryCount);

			// NavigateBack and OnBackPressed each pop one entry, ending at ROOT with an empty
			// stack.
			OnUi(() => activity.NavigateBack());
			Assert.Equal("A", Shown(activity));
			OnUi(() => activity.OnBackPressed());
			Assert.Equal("ROOT", Shown(activity));
			Assert.Equal(0, activity.SupportFragmentManager.BackStackEntryCount);

			OnUi(() => activity.NavigateTo("A", null, false));
			// NavigateToRoot empties the back stack even with A pushed on it.
			OnUi(() => activity.NavigateToRoot("C"));
			Assert.Equal("C", Shown(activity));
			Assert.Equal(0, activity.SupportFragmentManager.BackStackEntryCount);

			var navigation = Looper.MainLooper.Send(() => Views(activity.ContentView).OfType<Android.Support.Design.Widget.NavigationView>().Single());
			var two = navigation.Menu.GetItem(1);
			// With CanOpenTwo false the second item is neither visible nor enabled, and selecting
			// it returns false.
			Assert.False(two.IsVisible || two.IsEnabled);
			Assert.False(Looper.MainLooper.Send(() => navigation.Select(two)));

			CanOpenTwo = true;
			// The menu only picks up the changed CanExecute after RefreshSideNavigationItems.
			OnUi(() => activity.RefreshSideNavigationItems());
			Assert.True(two.IsVisible && two.IsEnabled);
			OnUi(() => navigation.Select(two));
			Assert.Equal("TWO", Shown(activity));
			OnUi(() => activity.Finish());
		}

		/// <summary>
		/// Gives view type 2 to "b" and 1 to any other item. Each bind is recorded as position plus
		/// item, so the test can check both order and data positions.
		/// </summary>
		private class LettersAdapter : BaseAdAdapter<string>
		{
			public readonly List<string> Bound = new List<string>();

			public LettersAdapter() : base(Application.Context) { }

			public override int GetDataItemViewType(int position) => Items[position] == "b" ? 2 : 1;

			public override void OnBindDataViewHolder(RecyclerView.ViewHolder viewHolder, int position) => Bound.Add(position + Items[position]);

			public override RecyclerView.ViewHolder OnCreateDataViewHolder(ViewGroup parent, int viewType) => new Holder(new View(parent.Context));

			private class Holder : RecyclerView.ViewHolder
			{
				public Holder(View view) : base(view) { }
			}
		}

		[Fact]
		public void AdAdapterRefreshRebindsEveryItemAtItsDataPosition()
		{
			var adapter = new LettersAdapter();
			var list = new RecyclerView(Application.Context, null);
			list.SetAdapter(adapter);
			Assert.Equal(0, list.ChildCount);

			// Three items give three child views, bound in order: "0a", "1b", "2c".
			adapter.Refresh(new[] { "a", "b", "c" });
			Assert.Equal(3, adapter.ItemCount);
			Assert.Equal(3, list.ChildCount);
			Assert.Equal(new[] { "0a", "1b", "2c" }, adapter.Bound);
			// GetItemViewType(1) passes through this adapter's type for "b", which is 2.
			Assert.Equal(2, adapter.GetItemViewType(1));

			adapter.Bound.Clear();
			// A null list empties the adapter and removes every child view.
			adapter.Refresh(null);
			Assert.Equal(0, adapter.ItemCount);
			Assert.Equal(0, list.ChildCount);
		}

		[Fact]
		public void FilterFragmentAppliesAndRevertsAField()
		{
			var foot = new Field("Foot:", "foot", FieldType.ENUMERATION, new[] { "Left", "Right" });
			var rating = new Field("Rating:", "rating", FieldType.RANGE_INT);
			var filters = new FiltersViewModel(new List<FieldGroup> { new FieldGroup("Player", new List<Field> { foot, rating }) });
			var activity = Launch();
			OnUi(() => activity.NavigateToRoot("LIST"));

			OnUi(() => activity.NavigateTo("FILTERS", filters.Id, false));
			// Returns the first view in the tree whose IdName matches. First throws if there is
			// none.
			View Find(string id) => Views(activity.ContentView).First(v => v.IdName == id);
			// Selection 2 ends up as "Right", the second option, so the spinner has one entry
			// ahead of the options.
			OnUi(() => ((Spinner)Find("filter_field_spinner")).SetSelection(2));
			OnUi(() => ((EditText)Find("filter_range_min")).Text = "80");
			OnUi(() => ((EditText)Find("filter_range_max")).Text = "90");
			OnUi(() => Find("apply_button").Tap());
			Assert.Equal("LIST", Shown(activity));
			Assert.Equal("Right", foot.SelectedOption.DisplayName);
			// Min 80 and max 90 become the clause "rating BETWEEN 80 AND 90".
			Assert.Equal("rating BETWEEN 80 AND 90", rating.Restraint.WhereClause);

			OnUi(() => activity.NavigateTo("FILTERS", filters.Id, false));
			OnUi(() => ((Spinner)Find("filter_field_spinner")).SetSelection(1));
			// Reset clears both fields while the fragment is still open.
			OnUi(() => Find("reset_button").Tap());
			Assert.Null(foot.SelectedOption);
			Assert.False(rating.Restraint.Valid);

			// Leaving with back instead of apply restores the values applied before: "Right" and a
			// valid range.
			OnUi(() => activity.OnBackPressed());
			Assert.Equal("LIST", Shown(activity));
			Assert.Equal("Right", foot.SelectedOption.DisplayName);
			Assert.True(rating.Restraint.Valid);
			OnUi(() => activity.Finish());
		}
	}
}

/*
 * Shows a scrollable list of squads in one of several display modes, chosen by the fragment
 * arguments that one of three factory methods writes. OnCreate reads the mode and builds a
 * SquadsListViewModel with the matching constructor. OnCreateView builds a RecyclerView whose
 * adapter is told the same mode, which picks the row layout. Between OnResume and OnPause the
 * fragment listens to the view model's PropertyChanged and Failed events and to the adapter's
 * ItemSelected event, and it asks the view model to load listings on every resume. A tapped row
 * travels from the view holder's click, through the adapter's ItemSelected event, to the view
 * model's SelectSquad.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Common;
using Dratavo.Media.Common.Android;
using Dratavo.Media.Common.Android.Adapters;
using Dratavo.Media.Common.Android.Extensions;
using static Dratavo.Media.Alvenix.Models.SquadResponse;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.GameDatabase.Android;
using Dratavo.Media.GameDatabase.Android.ListingDetail;
using Newtonsoft.Json;
using Android.Support.V7.Widget;
using Android.Content;
using Android.Support.V4.Content;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.Design.Widget;

namespace Dratavo.Media.Alvenix.Android.Views
{
	/// <summary>
	/// Squad list fragment.
	/// </summary>
	public class SquadsListFragment : GameDatabaseFragment, ITitledFragment
	{
		#region constants

		/// <summary>
		/// Bundle keys written by the NewInstance factories and read back by OnCreate and Title; a
		/// key changed on only one side makes the lookup return a default value.
		/// </summary>
		const string MODE_KEY = "ModeKey";
		const string ORDER_KEY = "OrderKey";
		const string PARAMS_KEY = "Params";
		const string TITLE_KEY = "Title";
		const string USER_ID_KEY = "UserId";

		#endregion

		#region fields

		TextView _userTitleView;
		TextView _errorTextView;
		SquadsListViewModel _viewModel;
		SquadsListAdapter _adapter;

		#endregion

		#region methods

		/// <summary>
		/// Initializes a new instance of the <see cref="SquadsListFragment"/> class.
		/// </summary>
		public SquadsListFragment()
		{
		}

		/// <summary>
		/// Builds a General-mode list; the order and the optional filter parameters go into the
		/// arguments bundle, which Android keeps when it recreates the fragment.
		/// </summary>
		public static SquadsListFragment NewInstance(string title, string order, Dictionary<string, string> parameters)
		{
			var fragment = new SquadsListFragment();

			var args = new Bundle();

			args.PutInt(MODE_KEY, (int)SquadsListViewModel.SquadDisplayMode.General);
			args.PutString(ORDER_KEY, order);
			args.PutString(TITLE_KEY, title);

			if (parameters != null)
			{
				// Bundle has no dictionary type, so the parameters are stored as a JSON string
				// that OnCreate parses back; a dictionary with key "a" and value "b" is stored as
				// {"a":"b"}.
				args.PutString(PARAMS_KEY, JsonConvert.SerializeObject(parameters));
			}

			fragment.Arguments = args;

			return fragment;
		}

		/// <summary>
		/// User-mode list for one user's squads; no title is stored, so Title returns null for
		/// these fragments.
		/// </summary>
		public static SquadsListFragment NewInstance(int userId)
		{
			var fragment = new SquadsListFragment();

			var args = new Bundle();

			args.PutInt(MODE_KEY, (int)SquadsListViewModel.SquadDisplayMode.User);
			args.PutInt(USER_ID_KEY, userId);

			fragment.Arguments = args;

			return fragment;
		}

		/// <summary>
		/// Builds a fragment for any other display mode, such as the MySquads and LocalSquads pages in
		/// the pager.
		/// </summary>
		public static SquadsListFragment NewInstance(string title, SquadsListViewModel.SquadDisplayMode mode)
		{
			var fragment = new SquadsListFragment();

			var args = new Bundle();

			args.PutInt(MODE_KEY, (int)mode);
			args.PutString(TITLE_KEY, title);

			fragment.Arguments = args;

			return fragment;
		}

		public override string AnalyticsScreenName { get { return "Squad List"; } }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// OnCreate expects Arguments set by one of the NewInstance factories, each of which
			// stores MODE_KEY.
			var mode = (SquadsListViewModel.SquadDisplayMode)Arguments.GetInt(MODE_KEY);

			if (mode == SquadsListViewModel.SquadDisplayMode.General)
			{
				var order = Arguments.GetString(ORDER_KEY);
				// When NewInstance got null parameters, PARAMS_KEY is absent and GetString returns
				// null; the view model then receives no parameters.
				var parameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(Arguments.GetString(PARAMS_KEY) ?? "{}");
				_viewModel = new SquadsListViewModel(order, parameters);
			}
			else if (mode == SquadsListViewModel.SquadDisplayMode.User)
			{
				var userId = Arguments.GetInt(USER_ID_KEY);
				_viewModel = new SquadsListViewModel(userId);
			}
			else
			{
				// Any mode other than General or User, such as MySquads or LocalSquads from the
				// pager, uses the constructor that takes only the mode.
				_viewModel = new SquadsListViewModel(mode);
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// attachToRoot is false because the fragment manager adds the returned view to the
			// container itself.
			var view = inflater.Inflate(Resource.Layout.fragment_squad_list, container, false);
			var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);
			_errorTextView = view.FindViewById<TextView>(Resource.Id.error_text_view);
			_errorTextView.SetTextColor(AlvenixColors.PRIMARY_COLOR.ToAndroid());

			// The adapter takes its mode from the view model, which OnCreate has already built, so
			// the row layout matches the list the view model loads.
			_adapter = new SquadsListAdapter(Activity, _viewModel.Mode);

			var layoutManager = new LinearLayoutManager(Activity);
			var dividerItemDecoration = new DividerItemDecoration(Activity, layoutManager.Orientation);

			recyclerView.SetAdapter(_adapter);
			recyclerView.SetLayoutManager(layoutManager);
			recyclerView.AddItemDecoration(dividerItemDecoration);

			// The user title and its separator are shown only in User mode;
			// _userTitleView stays null otherwise, which the UserHeader handler checks for.
			if (_viewModel.Mode == SquadsListViewModel.SquadDisplayMode.User)
			{
				_userTitleView = view.FindViewById<TextView>(Resource.Id.user_title_text_view);
				_userTitleView.Visibility = ViewStates.Visible;
				var separator = view.FindViewById(Resource.Id.user_title_separator);
				separator.Visibility = ViewStates.Visible;
			}

			return view;
		}

		public override void OnResume()
		{
			base.OnResume();

			// Subscribing here and unsubscribing in OnPause adds each handler once per resume
			// cycle, so repeated resumes don't stack duplicate handlers and no events reach the
			// views while the fragment is paused.
			_viewModel.PropertyChanged += OnViewModelPropertyChanged;
			_adapter.ItemSelected += OnSquadSelected;
			_viewModel.Failed += _viewModel_Failed;

			// Runs on every resume, so coming back to this fragment loads the list again.
			_viewModel.LoadListings();
		}

		public override void OnPause()
		{
			base.OnPause();

			_viewModel.PropertyChanged -= OnViewModelPropertyChanged;
			_adapter.ItemSelected -= OnSquadSelected;
			_viewModel.Failed -= _viewModel_Failed;
		}

		void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The handler runs on whatever thread raised the event; posting to the UI thread lets
			// it change views whichever thread that was.
			Activity.RunOnUiThread(() =>
			{
				if (e.PropertyName == nameof(SquadsListViewModel.Squads))
				{
					_adapter?.Refresh(_viewModel.Squads);
				}
				else if (e.PropertyName == nameof(SquadsListViewModel.UserHeader))   
				{
					if (_userTitleView != null)
					{
						_userTitleView.Text = _viewModel.UserHeader;
					}
				}
			});
		}

		/// <summary>
		/// Passes the tapped row's data on to the view model's SelectSquad.
		/// </summary>
		void OnSquadSelected(object sender, SquadData data)
		{
			_viewModel.SelectSquad(data);
		}

		void _viewModel_Failed(object sender, string msg)
		{
			// The failure message is shown in the error text view on the UI thread, for the same
			// reason as the property handler.
			Activity.RunOnUiThread(() =>
			{
				_errorTextView.Text = msg;
			});
		}

		#region public

		/// <summary>
		/// Null when Arguments is unset; the User factory never stores a title.
		/// </summary>
		public string Title { get { return Arguments?.GetString(TITLE_KEY); } }
		/// <summary>
		/// Gets the color resource identifier for title.
		/// </summary>
		public int TitleColorResId { get { return (int)global::Android.Graphics.Color.Black; } }

		#endregion

		#region inner classes

		/// <summary>
		/// Every row in one adapter uses the same layout: General shows the community row, every
		/// other mode shows the user row.
		/// </summary>
		class SquadsListAdapter : BaseAdAdapter<SquadData>
		{
			/// <summary>
			/// View type ids; General maps to 1 and the community row layout, and any other mode,
			/// for example MySquads, maps to 2 and the user row layout.
			/// </summary>
			const int SQUADS_LIST_VIEW_TYPE = 1;
			const int USER_SQUADS_LIST_VIEW_TYPE = 2;

			SquadsListViewModel.SquadDisplayMode _mode;

			public event EventHandler<SquadData> ItemSelected;

			public SquadsListAdapter(Context context, SquadsListViewModel.SquadDisplayMode mode) : base(context)
			{
				_mode = mode;
			}

			/// <summary>
			/// The position is ignored; the type depends only on the mode fixed when the adapter
			/// was built.
			/// </summary>
			public override int GetDataItemViewType(int position)
			{
				return _mode == SquadsListViewModel.SquadDisplayMode.General ? SQUADS_LIST_VIEW_TYPE : USER_SQUADS_LIST_VIEW_TYPE;
			}

			public override void OnBindDataViewHolder(RecyclerView.ViewHolder viewHolder, int position)
			{
				var item = Items[position];
				// The type is worked out again from the mode, and the casts use 'as', so a holder
				// of the other class is skipped without throwing.
				var viewType = GetDataItemViewType(position);

				if (viewType == SQUADS_LIST_VIEW_TYPE)
				{
					var squadsListViewHolder = viewHolder as SquadsListItemViewHolder;
					squadsListViewHolder?.Bind(item);
				}
				else
				{
					var userSquadsListViewHolder = viewHolder as UserSquadsListItemViewHolder;
					if (userSquadsListViewHolder != null)
					{
						// Squads stored on the device have no votes, so the vote count and icon
						// are hidden in LocalSquads mode.
						var showVotes = _mode != SquadsListViewModel.SquadDisplayMode.LocalSquads;
						userSquadsListViewHolder.Bind(item, showVotes);
					}
				}
			}

			public override RecyclerView.ViewHolder OnCreateDataViewHolder(ViewGroup parent, int viewType)
			{
				if (viewType == SQUADS_LIST_VIEW_TYPE)
				{
					var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_squads_list_item, parent, false);
					// Each holder gets OnItemSelected, so clicks from every row pass through the
					// adapter's single ItemSelected event.
					return new SquadsListItemViewHolder(view, OnItemSelected);
				}

				var userView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_user_squad_list_item, parent, false);
				return new UserSquadsListItemViewHolder(userView, OnItemSelected);
			}
	
			void OnItemSelected(SquadData item)
			{
				// The null-conditional call does nothing when no handler is attached, as between
				// OnPause and the next OnResume.
				ItemSelected?.Invoke(this, item);
			}
		}

		class SquadsListItemViewHolder : RecyclerView.ViewHolder
		{
			/// <summary>
			/// Holds the squad from the latest Bind, so the click handler attached once in the
			/// constructor reports the row's current data after the holder is recycled.
			/// </summary>
			SquadData _item;

			public TextView SquadHypeTextView;
			public TextView SquadNameTextView;
			public TextView SquadFormationTextView;
			public TextView SquadCommentCountTextView;
			public TextView SquadUsernameTextView;
			public ImageView SquadAvatarImageView;

			public SquadsListItemViewHolder(View view, Action<SquadData> clickListener) : base(view)
			{
				// The handler is attached once per holder rather than once per bind, so recycling
				// doesn't add handlers; clicks before the first Bind are ignored because _item is
				// still null.
				view.Click += (sender, e) =>
				{
					if (_item != null && clickListener != null)
					{
						clickListener(_item);
					}
				};

				SquadHypeTextView = view.FindViewById<TextView>(Resource.Id.hype_text_view);
				SquadNameTextView = view.FindViewById<TextView>(Resource.Id.squad_name_text_view);
				SquadFormationTextView = view.FindViewById<TextView>(Resource.Id.squad_formation_text_view);
				SquadCommentCountTextView = view.FindViewById<TextView>(Resource.Id.squad_comment_count_text_view);
				SquadUsernameTextView = view.FindViewById<TextView>(Resource.Id.username_text_view);
				SquadAvatarImageView = view.FindViewById<ImageView>(Resource.Id.avatar_image_view);
				var commentsImageView = view.FindViewById<ImageView>(Resource.Id.comments_image_view);
				// The comments icon is the same on every row, so it is set once when the holder is
				// created rather than on every bind.
				commentsImageView.CenterInsideFit(Resource.Drawable.ic_comments_small);
			}

			public void Bind(SquadData item)
			{
				_item = item;

				// The hype figure shows the squad's vote_sum.
				SquadHypeTextView.Text = item.vote_sum.ToString();
				SquadNameTextView.Text = item.name;
				SquadFormationTextView.Text = item.formation;
				SquadCommentCountTextView.Text = item.comment_sum.ToString();
				SquadUsernameTextView.Text = item.user;

				// The cover image is set on every bind, so a recycled row does not keep the
				// previous squad's avatar.
				SquadAvatarImageView.CenterInsideFit(item.cover_image);
			}
		}

		class UserSquadsListItemViewHolder : RecyclerView.ViewHolder
		{
			SquadData _item;

			public TextView SquadNameTextView;
			public TextView SquadFormationTextView;
			public TextView SquadDateStampTextView;
			public TextView SquadChemistryTextView;
			public TextView SquadUpVoteTextView;
			public ImageView SquadAvatarImageView;
			public ImageView SquadUpVoteImageView;

			/// <summary>
			/// Shares the click-handling pattern of SquadsListItemViewHolder, with a row that shows
			/// date, chemistry and optional votes.
			/// </summary>
			public UserSquadsListItemViewHolder(View view, Action<SquadData> clickListener) : base(view)
			{
				view.Click += (sender, e) =>
				{
					if (_item != null && clickListener != null)
					{
						clickListener(_item);
					}
				};

				SquadNameTextView = view.FindViewById<TextView>(Resource.Id.squad_name_text_view);
				SquadFormationTextView = view.FindViewById<TextView>(Resource.Id.squad_formation_text_view);
				SquadDateStampTextView = view.FindViewById<TextView>(Resource.Id.date_stamp);
				SquadChemistryTextView = view.FindViewById<TextView>(Resource.Id.squad_chemistry_text_view);
				SquadUpVoteTextView = view.FindViewById<TextView>(Resource.Id.upvote_text_view);
				SquadAvatarImageView = view.FindViewById<ImageView>(Resource.Id.avatar_image_view);
				var squadCardView = view.FindViewById<ImageView>(Resource.Id.squad_card_image_view);
				var squadCardContext = squadCardView.Context;
				squadCardView.CenterInsideFit(Resource.Drawable.ic_squad_overall_layout);
				// The squad card and upvote icons are tinted once with BlueColorPrimary using
				// Multiply, which scales each pixel's color by the tint.
				squadCardView.SetColorFilter(new global::Android.Graphics.Color(ContextCompat.GetColor(squadCardContext, Resource.Color.BlueColorPrimary)), PorterDuff.Mode.Multiply);
				SquadUpVoteImageView = view.FindViewById<ImageView>(Resource.Id.upvote_image_view);
				SquadUpVoteImageView.CenterInsideFit(Resource.Drawable.thumbsup_gray);
				var upVoteContext = SquadUpVoteImageView.Context;
				SquadUpVoteImageView.SetColorFilter(new global::Android.Graphics.Color(ContextCompat.GetColor(upVoteContext, Resource.Color.BlueColorPrimary)), PorterDuff.Mode.Multiply);
			}

			public void Bind(SquadData item, bool showVotes)
			{
				_item = item;

				SquadNameTextView.Text = item.name;
				SquadFormationTextView.Text = item.formation;
				// Formats as abbreviated month name, day without a leading zero and four-digit
				// year; the month name follows the current culture.
				SquadDateStampTextView.Text = item.CreatedTimestamp.ToString("MMM d yyyy");
				SquadChemistryTextView.Text = item.chemistry.ToString();
				SquadAvatarImageView.CenterInsideFit(item.cover_image);

				// Both branches set Visibility because a recycled holder may have been bound in
				// the other state.
				if (showVotes)
				{
					SquadUpVoteTextView.Visibility = ViewStates.Visible;
					SquadUpVoteTextView.Text = item.vote_sum.ToString();
					SquadUpVoteImageView.Visibility = ViewStates.Visible;
				}
				else
				{
					SquadUpVoteTextView.Visibility = ViewStates.Gone;
					SquadUpVoteImageView.Visibility = ViewStates.Gone;
				}
			}
		}

		#endregion

		#endregion
	}
}

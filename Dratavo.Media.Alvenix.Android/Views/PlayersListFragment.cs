/*
 * Shows a searchable list of player listings in a RecyclerView, with a PlayersListViewModel
 * holding the data and handling the actions. OnCreate builds the view model from the fragment
 * arguments. OnCreateView inflates the layout and sets padding and control visibility for modal or
 * non-modal use. OnResume attaches the event handlers and loads listings, and OnPause detaches
 * them again. Typing restarts a 500 ms one-shot timer, so the search runs on the
 * diacritic-stripped text only once input pauses; changes to Players refresh the adapter on the UI
 * thread, and row taps reach the view model through the view holder and adapter.
 */
using System;
using System.Text;
using System.Globalization;
using Dratavo.Media.Common.Android.Adapters;
using Dratavo.Media.Common.Android.Extensions;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.GameDatabase.Android;
using Dratavo.Media.GameDatabase.Common.Listings;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Dratavo.Media.Alvenix.Android.Views
{
    public class PlayersListFragment : GameDatabaseFragment
    {
        /// <summary>
        /// Argument bundle keys written by NewInstance and read back in OnCreate.
        /// </summary>
        const string CALLBACK_VM_ID_KEY = "CALLBACKVMID";
        const string IS_MODAL_KEY = "ISMODALVIEW";

        /// <summary>
        /// Debounce timer for search input, created in OnCreate and restarted on every text change.
        /// </summary>
        System.Timers.Timer _textChangedTimer;
        PlayersListViewModel _viewModel;
        PlayersListAdapter _adapter;
        EditText _searchEditText;
        ImageView _filterImageView;
        Button _cancelButton;

        public PlayersListFragment()
        {
        }

        /// <summary>
        /// The callback id is only put in the bundle when given, and OnCreate treats a missing key
        /// as -1, so passing -1 itself also ends up as no callback.
        /// </summary>
        public static PlayersListFragment NewInstance(int? callbackVmId = null, bool isModal = false)
        {
            var fragment = new PlayersListFragment();
            var bundle = new Bundle();

            if (callbackVmId != null)
            {
                bundle.PutInt(PlayersListFragment.CALLBACK_VM_ID_KEY, callbackVmId.Value);
            }

            bundle.PutBoolean(PlayersListFragment.IS_MODAL_KEY, isModal);
            fragment.Arguments = bundle;

            return fragment;
        }

        public override string AnalyticsScreenName => "Player List";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ShouldDisableAppBar = false;

            // With AutoReset off, Elapsed fires once per Start, 500 ms later, rather than
            // repeating.
            _textChangedTimer = new System.Timers.Timer(500);
            _textChangedTimer.AutoReset = false;

            _viewModel = new PlayersListViewModel();
            _viewModel.IsModal = Arguments.GetBoolean(PlayersListFragment.IS_MODAL_KEY, false);

            // A -1 default marks an absent key, mapped to a null CallbackViewModelId below.
            var vmId = Arguments.GetInt(PlayersListFragment.CALLBACK_VM_ID_KEY, -1);

            if (vmId == -1)
            {
                _viewModel.CallbackViewModelId = null;
            }
            else
            {
                _viewModel.CallbackViewModelId = vmId;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.PlayersListFeature, container, false);
            var viewGroup = view as ViewGroup;

            _searchEditText = view.FindViewById<EditText>(Resource.Id.SearchEditText);

            var searchImageView = view.FindViewById<ImageView>(Resource.Id.SearchImageView);
            searchImageView.CenterInsideFit(Resource.Drawable.SearchIcon);

            _filterImageView = view.FindViewById<ImageView>(Resource.Id.FilterImageView);
            _filterImageView.CenterInsideFit(Resource.Drawable.FilterIcon);

            _adapter = new PlayersListAdapter(Activity);
            _adapter.ItemSelected += OnPlayerSelected;

            var layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
            var divider = new DividerItemDecoration(Activity, layoutManager.Orientation);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.StandardRecyclerView);
            recyclerView.SetAdapter(_adapter);
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(divider);

            _cancelButton = view.FindViewById<Button>(Resource.Id.CancelButton);

            // Modal use turns off nested scrolling, hides the filter button and grows the bottom
            // padding by the top padding, so top 16 and bottom 8 become bottom 24; non-modal use
            // clears all padding and hides the cancel button.
            if (_viewModel.IsModal)
            {
                ViewCompat.SetNestedScrollingEnabled(recyclerView, false);

                var top = viewGroup.PaddingTop;
                var right = viewGroup.PaddingRight;
                var bottom = viewGroup.PaddingBottom;
                var left = viewGroup.PaddingLeft;

                viewGroup.SetPadding(left, top, right, bottom + top);

                _filterImageView.Visibility = ViewStates.Gone;
            }
            else
            {
                viewGroup.SetPadding(0, 0, 0, 0);
                _cancelButton.Visibility = ViewStates.Gone;
                _filterImageView.Visibility = ViewStates.Visible;
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Each handler attached here is detached in OnPause, so every resume adds exactly one
            // subscription and events do not fire twice after returning to the fragment.
            _textChangedTimer.Elapsed += _textChangedTimer_Elapsed;
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            _searchEditText.TextChanged += _searchEditText_TextChanged;
            _filterImageView.Click += _filterImageView_Click;
            _cancelButton.Click += _cancelButton_Click;

            // The handler is already attached, so setting Text raises TextChanged, which starts
            // the timer and repeats the saved search 500 ms later.
            _searchEditText.Text = _viewModel.SearchRestraint.RestraintValue;

            _viewModel.LoadListings();
        }

        public override void OnPause()
        {
            base.OnPause();

            _textChangedTimer.Elapsed -= _textChangedTimer_Elapsed;
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            _searchEditText.TextChanged -= _searchEditText_TextChanged;
            _filterImageView.Click -= _filterImageView_Click;
            _cancelButton.Click -= _cancelButton_Click;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
        }

        /// <summary>
        /// Runs on a System.Timers thread, not the UI thread, because the timer has no
        /// synchronizing object; the search itself is handed to the UI thread.
        /// </summary>
        void _textChangedTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The fragment may be detached when the timer fires, so a null Activity simply drops
            // the search; the EditText is read inside the UI-thread action.
            Activity?.RunOnUiThread(() => _viewModel.SearchTextChanged(RemoveDiacritics(_searchEditText.Text)));
        }

        void _searchEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stopping before Start restarts the countdown, so keystrokes at 0, 200 and 400 ms
            // produce one search at about 900 ms.
            if (_textChangedTimer.Enabled)
            {
                _textChangedTimer.Stop();
            }

            _textChangedTimer.Start();
        }

        void _cancelButton_Click(object sender, EventArgs e)
        {
            _viewModel.CancelButtonClicked();
        }

        void _filterImageView_Click(object sender, EventArgs e)
        {
            _viewModel.FilterButtonClicked();
        }

        void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // View model changes can be raised off the UI thread, so the adapter refresh is
            // marshalled back; only a Players change touches the list.
            Activity.RunOnUiThread(() =>
            {
                if (e.PropertyName == nameof(PlayersListViewModel.Players))
                {
                    _adapter?.Refresh(_viewModel.Players);
                }
            });
        }

        void OnPlayerSelected(object sender, int playerId)
        {
            _viewModel.SelectPlayer(playerId);
        }

        /// <summary>
        /// FormD decomposition splits an accented letter into a base letter plus combining marks,
        /// and the loop drops every NonSpacingMark, so "é" becomes "e" + U+0301 and then "e". The
        /// result is not recomposed, so other decomposed characters stay in decomposed form.
        /// </summary>
        public static string RemoveDiacritics(string s)
        {
            string normalized = s.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder();

            for (int i = 0; i < normalized.Length; i++)
            {
                Char c = normalized[i];

                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Binds DatabaseListing items to row view holders and reports taps upward as player ids
        /// through ItemSelected.
        /// </summary>
        private class PlayersListAdapter : BaseAdAdapter<DatabaseListing>
        {
            public PlayersListAdapter(Context context) : base(context)
            {
            }

            public event EventHandler<int> ItemSelected;

            /// <summary>
            /// Every data row shares one view type, so OnCreateDataViewHolder always builds the
            /// same holder.
            /// </summary>
            public override int GetDataItemViewType(int position)
            {
                return 1;
            }

            public override void OnBindDataViewHolder(RecyclerView.ViewHolder viewHolder, int position)
            {
                // The cast relies on OnCreateDataViewHolder creating only
                // PlayersListItemViewHolder instances.
                var holder = viewHolder as PlayersListItemViewHolder;
                holder.BindListing(Items[position]);
            }

            public override RecyclerView.ViewHolder OnCreateDataViewHolder(ViewGroup parent, int viewType)
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.PlayersListFeature_Item, parent, false);
                // OnItemSelected is passed as the click callback, linking each row's tap to this
                // adapter's event.
                return new PlayersListItemViewHolder(view, OnItemSelected);
            }

            void OnItemSelected(int itemId)
            {
                // With no subscriber the tap is ignored.
                if (ItemSelected != null)
                {
                    ItemSelected(this, itemId);
                }
            }
        }

        /// <summary>
        /// Each holder owns one item view model that is reset from a listing on every bind, so
        /// recycled rows reuse it.
        /// </summary>
        private class PlayersListItemViewHolder : RecyclerView.ViewHolder
        {
            public PlayersListItemViewModel ViewModel;
            public TextView RatingTextView;
            public TextView NameTextView;
            public TextView PositionTextView;
            public TextView ClubTextView;
            public TextView LeagueTextView;
            public ImageView AvatarImageView;
            public ImageView ClubImageView;
            public ImageView NationImageView;

            public PlayersListItemViewHolder(View view, Action<int> clickListener) : base(view)
            {
                ViewModel = new PlayersListItemViewModel();

                // The id is read at click time, so a recycled holder reports the listing it
                // currently shows, not the one it was built for.
                view.Click += (sender, e) =>
                {
                    if (ViewModel != null && clickListener != null)
                    {
                        clickListener(ViewModel.Id);
                    }
                };

                RatingTextView = view.FindViewById<TextView>(Resource.Id.RatingTextView);
                NameTextView = view.FindViewById<TextView>(Resource.Id.NameTextView);
                PositionTextView = view.FindViewById<TextView>(Resource.Id.PositionTextView);
                ClubTextView = view.FindViewById<TextView>(Resource.Id.ClubTextView);
                LeagueTextView = view.FindViewById<TextView>(Resource.Id.LeagueTextView);
                AvatarImageView = view.FindViewById<ImageView>(Resource.Id.AvatarImageView);
                ClubImageView = view.FindViewById<ImageView>(Resource.Id.ClubImageView);
                NationImageView = view.FindViewById<ImageView>(Resource.Id.NationImageView);
            }

            /// <summary>
            /// Loads the listing into the item view model first, then copies its fields into the
            /// views.
            /// </summary>
            public void BindListing(IListing listing)
            {
                ViewModel.SetListing(listing);

                SetRatingLabel(ViewModel);

                NameTextView.Text = ViewModel.Name;
                PositionTextView.Text = ViewModel.Position;
                ClubTextView.Text = ViewModel.Club;
                LeagueTextView.Text = ViewModel.League;

                // The avatar shows the missing-player drawable when its URL cannot be loaded; the
                // club and nation images have no fallback.
                AvatarImageView.CenterInsideFitWithError(Resource.Drawable.PlayerImageMissing, ViewModel.AvatarUrl);
                ClubImageView.CenterInsideFit(ViewModel.ClubUrl);
                NationImageView.CenterInsideFit(ViewModel.NationUrl);
            }

            void SetRatingLabel(PlayersListItemViewModel viewModel)
            {
                RatingTextView.Text = viewModel.Rating.ToString();

                Color startColor = viewModel.RatingGradientStart.ToAndroid();
                Color endColor = viewModel.RatingGradientEnd.ToAndroid();
                // The badge background runs from the start colour at top left to the end colour at
                // bottom right, with a corner radius of 5 pixels.
                GradientDrawable shape = new GradientDrawable(GradientDrawable.Orientation.TlBr, new int[] { startColor, endColor });
                shape.SetCornerRadius(5);

                RatingTextView.Background = shape;
            }
        }
    }
}

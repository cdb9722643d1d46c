/*
 * Shows a player's detail page: a large card, rating rows, up to three columns of stat sections,
 * traits, a hype line and up and down vote buttons. It takes its view models from the pager's
 * static PlayerPagerFragment.ViewModel in OnCreate, builds views in OnCreateView, and between
 * OnResume and OnPause listens to that model, the card model and the detail model. A PlayerModel
 * change rebuilds the card and the stat lists, PlayerHype refreshes the hype text, and VoteHistory
 * resets the vote buttons. Vote clicks go to the detail model, whose UpVoted or DownVoted events
 * dim the other button and lock both.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Common;
using Dratavo.Media.Common.Android;
using Dratavo.Media.Common.Android.Extensions;
using Dratavo.Media.Common.Android.Views;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Android.Adapters;
using Dratavo.Media.Alvenix.Models;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.GameDatabase.Android;
using Dratavo.Media.GameDatabase.Android.ListingDetail;

namespace Dratavo.Media.Alvenix.Android.Views
{
    public class PlayerDetailFragment : GameDatabaseFragment, ITitledFragment
    {
        private const float CARD_ASPECT_RATIO = 0.64f;
        private PlayerDetailViewModel _viewModel;
        private LargePlayerCardViewModel _cardViewModel;

        private LargeCardViewHolder _cardViewHolder;
        private LinearLayout _alvenixRatingContainer;
        private LinearLayout _statSectionContainer1;
        private LinearLayout _statSectionContainer2;
        private LinearLayout _statSectionContainer3;
        private LinearLayout _traitsContainer;
        private ImageButton _upVoteButton;
        private ImageButton _downVoteButton;
        private TextView _hypeTextView;

        public PlayerDetailFragment()
        {

        }

        /// <summary>
        /// The bundle is empty; the player comes from the shared pager view model, not from
        /// arguments.
        /// </summary>
        public static PlayerDetailFragment NewInstance()
        {
            var args = new Bundle();

            return new PlayerDetailFragment
            {
                Arguments = args
            };
        }

        public string Title => "Player";

        public int TitleColorResId => (int) Color.Black;

        public override string AnalyticsScreenName => "Player Details";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both models come from the static field on PlayerPagerFragment, so that field must
            // already be set; the pager creates it in its own OnCreate.
            _viewModel = PlayerPagerFragment.ViewModel.PlayerDetailViewModel;
            _cardViewModel = PlayerPagerFragment.ViewModel.LargePlayerCardViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = inflater.Inflate(Resource.Layout.fragment_player_details, container, false);

            _cardViewHolder = new LargeCardViewHolder(root);
            _alvenixRatingContainer = root.FindViewById<LinearLayout>(Resource.Id.alvenix_rating_container);
            _statSectionContainer1 = root.FindViewById<LinearLayout>(Resource.Id.stat_section_container_1);
            _statSectionContainer2 = root.FindViewById<LinearLayout>(Resource.Id.stat_section_container_2);
            _statSectionContainer3 = root.FindViewById<LinearLayout>(Resource.Id.stat_section_container_3);
            _traitsContainer = root.FindViewById<LinearLayout>(Resource.Id.traits_container);
            _upVoteButton = root.FindViewById<ImageButton>(Resource.Id.upvote_button);
            _upVoteButton.SetBackgroundColor(AlvenixColors.GREEN.ToAndroid());
            _downVoteButton = root.FindViewById<ImageButton>(Resource.Id.downvote_button);
            _downVoteButton.SetBackgroundColor(AlvenixColors.RED.ToAndroid());
            _hypeTextView = root.FindViewById<TextView>(Resource.Id.hype_view);
            // Hype is set once here from the current model; later changes arrive through
            // OnViewModelPropertyChanged.
            _hypeTextView.Text = _viewModel.PlayerHype;

            _upVoteButton.Click += OnVoteButtonClicked;
            _downVoteButton.Click += OnVoteButtonClicked;
            // This runs before the vote events are subscribed in OnResume, so a replayed vote
            // cannot yet dim or lock a button here; the call in OnResume repeats it with the
            // handlers attached.
            LoadVoteButtons();
            return root;
        }


        public override void OnResume()
        {
            base.OnResume();

            // Every handler added here is removed in OnPause, so repeated resumes never stack
            // handlers and a paused fragment gets no updates.
            PlayerPagerFragment.ViewModel.PropertyChanged += OnPlayerViewModelPropertyChanged;
            _cardViewModel.PropertyChanged += OnCardViewModelPropertyChanged;
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            _viewModel.UpVoted += OnUpVoted;
            _viewModel.DownVoted += OnDownVoted;
            LoadVoteButtons();
        }

        public override void OnPause()
        {
            base.OnPause();

            PlayerPagerFragment.ViewModel.PropertyChanged -= OnPlayerViewModelPropertyChanged;
            _cardViewModel.PropertyChanged -= OnCardViewModelPropertyChanged;
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            _viewModel.UpVoted -= OnUpVoted;
            _viewModel.DownVoted -= OnDownVoted;
        }

        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Updates are posted onto the UI thread, since views may only be touched there
            // whichever thread raises PropertyChanged.
            Activity.RunOnUiThread(() =>
            {
                if (e.PropertyName == "PlayerModel")
                {
                    // A new player rebuilds the ratings, stat sections and traits together; the
                    // card is rebuilt separately by the card model's own PlayerModel event.
                    LoadAlvenixRatings();
                    LoadStatSections();
                    LoadTraits();
                }
                else if (e.PropertyName == "PlayerHype")
                {
                    _hypeTextView.Text = _viewModel.PlayerHype;
                }
            });
        }

        private void OnCardViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Activity.RunOnUiThread(() =>
            {
                if (e.PropertyName == "PlayerModel")
                {
                    _cardViewHolder.Bind(_cardViewModel);
                }
            });
        }

        private void OnPlayerViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Activity.RunOnUiThread(() =>
            {
                if (e.PropertyName == "VoteHistory")
                {
                    LoadVoteButtons();
                }
            });
        }

        private void OnUpVoted(object sender, EventArgs e)
        {
            // The chosen up button stays fully opaque while the down button drops to half opacity,
            // and both lock so no second vote can be cast until LoadVoteButtons re-enables them.
            _downVoteButton.Alpha = 0.5f;
            DisableVoteButtons();
        }

        private void OnDownVoted(object sender, EventArgs e)
        {
            _upVoteButton.Alpha = 0.5f;
            DisableVoteButtons();
        }

        private void DisableVoteButtons()
        {
            _upVoteButton.Enabled = false;
            _downVoteButton.Enabled = false;
        }

        private void OnVoteButtonClicked(object sender, EventArgs e)
        {
            // Comparing sender with _upVoteButton picks the direction, true for up and false for
            // down; the second argument is true here and false when LoadVoteButtons replays a
            // vote. Logged-out users are sent to the login view instead.
            if (Authentication.IsLoggedIn)
            {
                _viewModel.Vote(_upVoteButton == sender, true);
            }
            else
            {
                MasterViewModel.Instance.View.NavigateTo("LOGIN_VIEW", false, false);
            }
        }

        private void LoadAlvenixRatings()
        {
            // Keeps the container's first child and removes the rest before refilling, so rows
            // don't pile up with each new player.
            _alvenixRatingContainer.RemoveViews(1, _alvenixRatingContainer.ChildCount - 1);
            LoadStats(_viewModel.Stats, _alvenixRatingContainer, Resource.Layout.list_item_white);
        }

        private void LoadVoteButtons()
        {
            // A null VoteHistory leaves both buttons locked.
            var playerVote = PlayerPagerFragment.ViewModel.VoteHistory;

            if (playerVote != null)
            {
                // Both buttons are first reset to enabled and opaque, then a recorded vote is
                // replayed with its value negated and false as the second argument; any UpVoted or
                // DownVoted it raises dims and locks them again.
                _upVoteButton.Enabled = _downVoteButton.Enabled = true;
                _upVoteButton.Alpha = _downVoteButton.Alpha = 1f;
                if (playerVote.PlayerVote.HasValue)
                {
                    _viewModel.Vote(!playerVote.PlayerVote.Value, false);
                }

            }
            else
            {
                DisableVoteButtons();
            }
        }

        /// <summary>
        /// Appends one row per stat to container without clearing it, so callers clear first. Rows
        /// are separated by dividers, none after the last: three stats add three rows and two
        /// dividers, five children in all.
        /// </summary>
        private void LoadStats(List<StatItem> stats, ViewGroup container, int layoutResource)
        {
            for (var i = 0; i < stats.Count; i++)
            {
                var context = container.Context;
                var view = LayoutInflater.From(context).Inflate(layoutResource, container, false);

                var labelView = view.FindViewById<TextView>(Resource.Id.label);
                labelView.Text = stats[i].Label;
                if (!string.IsNullOrEmpty(stats[i].IconUrl))
                {
                    // If loading the icon throws, a warning is logged and the row is still added
                    // without an icon.
                    try
                    {
                        var iconView = view.FindViewById<ImageView>(Resource.Id.icon);
                        iconView.CenterInsideFit(stats[i].IconUrl);
                    }
                    catch (Exception ex)
                    {
                        Dratavo.Media.Common.Logger.Warn("Might have loaded the wrong layout.", ex);
                    }
                }

                var statsText = new SpannableString(stats[i].Value);
                // Only the first star is coloured: in "85 ★", IndexOf gives 3 and the gold span
                // covers characters 3 up to 4, exclusive at both ends.
                var starIndex = stats[i].Value.IndexOf("★", StringComparison.Ordinal);
                if (starIndex >= 0)
                {
                    var colorSpan = new ForegroundColorSpan(AlvenixColors.GOLD.ToAndroid());
                    statsText.SetSpan(colorSpan, starIndex, starIndex + 1, SpanTypes.ExclusiveExclusive);
                }

                var valueView = view.FindViewById<TextView>(Resource.Id.value);
                valueView.TextFormatted = statsText;
                // When a numeric value is present, it picks the text colour through
                // AlvenixColors.GetStatColor; otherwise the layout's colour stays.
                if (stats[i].IntValue.HasValue)
                {
                    var color = AlvenixColors.GetStatColor(stats[i].IntValue.Value);
                    valueView.SetTextColor(color.ToAndroid());
                }

                container.AddView(view);
                if (i != stats.Count - 1)
                {
                    // Divider is full width and 1 dp tall, with a 5 dp bottom margin, both
                    // converted to pixels for the device.
                    var lineParms = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 
                                                                  AndroidUtils.DpToPixels(context, 1));
                    lineParms.BottomMargin = AndroidUtils.DpToPixels(context, 5);
                    var line = new View(context);
                    line.LayoutParameters = lineParms;
                    line.SetBackgroundColor(Color.LightGray);
                    container.AddView(line);
                }
            }
        }

        private void LoadStatSections()
        {
            _statSectionContainer1.RemoveAllViews();
            _statSectionContainer2.RemoveAllViews();
            _statSectionContainer3.RemoveAllViews();

            var statSections = _viewModel.StatSections;
            // With null sections the three columns are just left empty.
            if (statSections != null)
            {
                for (var i = 0; i < statSections.Count; i++)
                {
                    LinearLayout container;
                    // Sections fill columns two at a time: indices 0–1 go to the first, 2–3 to the
                    // second, and every index from 4 on to the third, so six sections give two per
                    // column and eight put four in the third.
                    if (i == 0 || i == 1)
                    {
                        container = _statSectionContainer1;
                    }
                    else if (i == 2 || i == 3)
                    {
                        container = _statSectionContainer2;
                    }
                    else
                    {
                        container = _statSectionContainer3;
                    }

                    var context = container.Context;
                    var view = (LinearLayout) LayoutInflater.From(context).Inflate(Resource.Layout.view_player_card_stat_section, container, false);

                    var groupNameView = view.FindViewById<TextView>(Resource.Id.stat_group_name);
                    groupNameView.Text = statSections[i].GroupName;

                    // GroupValue drives the arc percentage, the number shown and one colour shared
                    // by both.
                    var statColor = AlvenixColors.GetStatColor(statSections[i].GroupValue).ToAndroid();
                    var arcProgress = view.FindViewById<ArcProgressBar>(Resource.Id.stat_group_progress);
                    arcProgress.Percent = statSections[i].GroupValue;
                    arcProgress.Color = statColor;
                    var progressText = view.FindViewById<TextView>(Resource.Id.stat_group_count);
                    progressText.Text = statSections[i].GroupValue.ToString();
                    progressText.SetTextColor(statColor);

                    // The section's stats are appended inside the inflated section view itself,
                    // after its header views.
                    LoadStats(statSections[i].Stats, view, Resource.Layout.list_item_white);
                    container.AddView(view);
                }
            }
        }

        private void LoadTraits()
        {
            // Traits use their own row layout, list_item_trait, while the other lists use
            // list_item_white.
            _traitsContainer.RemoveAllViews();
            LoadStats(_viewModel.Traits, _traitsContainer, Resource.Layout.list_item_trait);
        }
    }
}

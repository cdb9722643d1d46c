/*
 * Hosts a player's pages, details then comments, under a header showing the player's slash image,
 * avatar, names, revision and chips for other versions. One PlayerViewModel lives in the static
 * ViewModel field, shared by every instance and read by PlayerDetailFragment. The player id
 * travels in the fragment arguments and is loaded on each resume; the resulting PlayerModel change
 * repaints the header. Tapping a version chip writes its id back into the arguments and loads it.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Common.Android.Extensions;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.GameDatabase.Android.ListingDetail;

namespace Dratavo.Media.Alvenix.Android.Views
{
    public class PlayerPagerFragment : BaseListingDetailPagerFragment
    {
        private const string PLAYER_ID_KEY = "PlayerId";

        /// <summary>
        /// Created on the first OnCreate and kept afterwards, so every pager instance and page
        /// reuses the same model and its loaded player.
        /// </summary>
        public static PlayerViewModel ViewModel;

        private View _headerView;
        private LinearLayout _headerRevisionsContainer;
        private ImageView _headerSlashImage;
        private ImageView _headerAvatarImage;
        private TextView _headerFirstName;
        private TextView _headerLastName;
        private TextView _headerRevision;

        /// <summary>
        /// Order matches the page list built by GetFragmentPages, details at index 0 and comments
        /// at 1.
        /// </summary>
        public enum PlayerPages
        {
            Details,
            Comments
        }

        public PlayerPagerFragment()
        {

        }

        public override string AnalyticsScreenName
        {
            get { return null; }
        }

        public static PlayerPagerFragment NewInstance(int playerId, PlayerPages startPage)
        {
            var playerPagerFragment = new PlayerPagerFragment();
            var args = new Bundle();
            args.PutInt(PLAYER_ID_KEY, playerId);
            // The start page is stored as its enum number, 0 for Details and 1 for Comments.
            args.PutInt("StartPage", (int) startPage);
            playerPagerFragment.Arguments = args;
            return playerPagerFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (ViewModel == null)
            {
                ViewModel = new PlayerViewModel();
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel.PropertyChanged += OnPropertyChanged;
            // The player (the version last chosen in the header) reloads on every resume, and
            // that raises the PlayerModel change which fills the header.
            ViewModel.LoadPlayer(Arguments.GetInt(PLAYER_ID_KEY));
        }

        public override void OnPause()
        {
            base.OnPause();
            // Detaching here means a paused pager no longer repaints its header, mirroring the
            // subscription in OnResume.
            ViewModel.PropertyChanged -= OnPropertyChanged;
        }

        protected override List<Fragment> GetFragmentPages()
        {
            var pages = new List<Fragment>();
            pages.Add(PlayerDetailFragment.NewInstance());
            // The comments page is keyed by the comments model's Id as it stands when the page
            // list is built.
            pages.Add(CommentsListFragment.NewInstance(ViewModel.PlayerCommentsViewModel.Id));

            return pages;
        }

        protected override View GetHeaderView(LayoutInflater inflater, ViewGroup container)
        {
            // Header view references are kept so the PlayerModel handler can fill them later; the
            // handler needs this method to have run first.
            _headerView = inflater.Inflate(Resource.Layout.view_player_card_header, container, false);

            _headerSlashImage = _headerView.FindViewById<ImageView>(Resource.Id.player_slash_image);
            _headerAvatarImage = _headerView.FindViewById<ImageView>(Resource.Id.player_avatar_image);
            _headerFirstName = _headerView.FindViewById<TextView>(Resource.Id.player_first_name);
            _headerLastName = _headerView.FindViewById<TextView>(Resource.Id.player_last_name);
            _headerRevision = _headerView.FindViewById<TextView>(Resource.Id.player_revision);
            _headerRevisionsContainer = _headerView.FindViewById<LinearLayout>(Resource.Id.other_versions_scroller);

            return _headerView;
        }

        protected override TextView GetTitleView()
        {
            return (TextView) LayoutInflater.From(Activity).Inflate(Resource.Layout.list_player_tab_layout, null, false);
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PlayerModel")
            {
                SetHeaderGradient();
                _headerSlashImage.CenterInsideFit(ViewModel.SlashUrl);
                _headerAvatarImage.CenterInsideFit(ViewModel.AvatarUrl);
                _headerFirstName.Text = ViewModel.FirstName;
                _headerLastName.Text = ViewModel.LastName;
                _headerRevision.Text = ViewModel.Revision;
                AddOtherVersions();
            }
        }

        private void SetHeaderGradient()
        {
            // A missing header colour falls back to transparent. Three of the four evenly spaced
            // stops are black, so along the bottom-left to top-right diagonal the player colour
            // fades into black over the first third and the rest is solid black.
            var startColor = ViewModel.HeaderGradientColor?.ToAndroid() ?? Color.Transparent;
            var gradient = new GradientDrawable(GradientDrawable.Orientation.BlTr,
                new int[] { (int) startColor, (int) Color.Black, (int) Color.Black, (int) Color.Black });

            _headerView.Background = gradient;
        }

        private void AddOtherVersions()
        {
            // Chips are cleared first so a reload doesn't add duplicates; one chip is then added
            // per other version, labelled with its rating.
            _headerRevisionsContainer.RemoveAllViews();
            foreach (var otherVersionItem in ViewModel.OtherVersionItems)
            {
                var startColor = otherVersionItem.GradientStartColor.ToAndroid();
                var endColor = otherVersionItem.GradientEndColor.ToAndroid();
                var gradient = new GradientDrawable(GradientDrawable.Orientation.TlBr,
                    new int[] { (int) startColor, (int) endColor });
                // Each chip gets its own top-left to bottom-right gradient from the item's two
                // colours, with a corner radius of 5 pixels.
                gradient.SetCornerRadius(5);

                var textView = (TextView) LayoutInflater.From(Activity).Inflate(Resource.Layout.view_player_card_revision,
                    _headerRevisionsContainer, false);
                textView.Text = otherVersionItem.Rating;
                textView.Background = gradient;
                // Each lambda captures its own otherVersionItem from the foreach, so every chip
                // loads its own player.
                textView.Click += (sender, e) =>
                {
                    // Loads the chosen version into the same shared view model, which in turn
                    // rebuilds this header and the detail page; a resume loads it again.
                    Arguments.PutInt(PLAYER_ID_KEY, otherVersionItem.PlayerId);
                    ViewModel.LoadPlayer(otherVersionItem.PlayerId);
                };
                _headerRevisionsContainer.AddView(textView);
            }
        }
    }
}

/*
 * Shows the comments of a CommentsViewModel in a vertical RecyclerView. The view model is found
 * through ViewModelManager by the integer id passed in the fragment's arguments. OnCreate fetches
 * the view model and OnCreateView builds the list and its adapter. Event handlers are attached in
 * OnResume and removed in OnPause, so comment updates reach the adapter only while the fragment is
 * resumed. Property changes are moved to the UI thread before the adapter is refreshed.
 */
namespace Dratavo.Media.Alvenix.Android.Views
{
    using System.ComponentModel;
    using Dratavo.Media.Common.ViewModels;
    using Dratavo.Media.Alvenix.Android.Adapters;
    using Dratavo.Media.Alvenix.ViewModels;
    using Dratavo.Media.GameDatabase.Android;
    using Dratavo.Media.GameDatabase.Android.ListingDetail;
    using global::Android.Graphics;
    using global::Android.OS;
    using global::Android.Support.V7.Widget;
    using global::Android.Views;

    public class CommentsListFragment : GameDatabaseFragment, ITitledFragment
    {
        private const string CONTENT_TYPE_ARGS_KEY = "ContentType";
        private const string CONTENT_ID_ARGS_KEY = "ContentId";
        private const string VIEW_MODEL_ARGS_KEY = "VIEWMODELKEY";

        /// <summary>
        /// Only the id goes into the arguments Bundle, and OnCreate resolves it again. vmId must be
        /// an id that ViewModelManager can fetch.
        /// </summary>
        public static CommentsListFragment NewInstance(int vmId)
        {
            var bundle = new Bundle();
            bundle.PutInt(VIEW_MODEL_ARGS_KEY, vmId);

            return new CommentsListFragment { Arguments = bundle };
        }

        private CommentsViewModel _viewModel;
        private CommentsListAdapter _adapter;

        public override string AnalyticsScreenName => "Comments";

        public string Title => "Comments";

        /// <summary>
        /// This is the ARGB value of black cast to int, not a resource id.
        /// </summary>
        public int TitleColorResId => (int)Color.Black;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The `as` cast gives null if the fetched object is not a CommentsViewModel, and the
            // subscriptions in OnResume would then throw.
            _viewModel = ViewModelManager.Fetch(Arguments.GetInt(VIEW_MODEL_ARGS_KEY)) as CommentsViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var retVal = inflater.Inflate(Resource.Layout.CommentsRecyclerView, container, false);

            var commentsRecyclerView = retVal.FindViewById<RecyclerView>(Resource.Id.recycler_comments);

            _adapter = new CommentsListAdapter(this.Activity);

            commentsRecyclerView.SetAdapter(_adapter);
            // False means the RecyclerView measures itself again when the adapter's contents
            // change.
            commentsRecyclerView.HasFixedSize = false;
            commentsRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

            return retVal;
        }

        public override void OnResume()
        {
            base.OnResume();

            // These three subscriptions must stay paired with the removals in OnPause. Otherwise
            // each resume adds another copy and handlers run several times.
            _viewModel.PropertyChanged += OnPropertyChanged;
            _viewModel.Failed += OnLoadCommentsFailed;
            _viewModel.PostCommentRequestGranted += OnPostCommentRequestGranted;
            // Comments that arrived before this (or while paused) are shown at once.
            _adapter.Refresh(_viewModel.CommentsModel);
        }

        public override void OnPause()
        {
            base.OnPause();

            _viewModel.PropertyChanged -= OnPropertyChanged;
            _viewModel.Failed -= OnLoadCommentsFailed;
            _viewModel.PostCommentRequestGranted -= OnPostCommentRequestGranted;

        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // PropertyChanged may be raised off the UI thread, so the adapter is refreshed only
            // inside RunOnUiThread.
            this.Activity.RunOnUiThread(() => {
                // Property changes other than CommentsModel are ignored.
                if (e.PropertyName == nameof(CommentsViewModel.CommentsModel))
                    _adapter.Refresh(_viewModel.CommentsModel);
            });

        }

        void OnLoadCommentsFailed(object sender, CommentsViewModel.CommentErrorArgs e)
        {
        }

        private void OnPostCommentRequestGranted(object sender, CommentsViewModel.CommentRequestGrantedArgs e)
        {
        }
    }
}

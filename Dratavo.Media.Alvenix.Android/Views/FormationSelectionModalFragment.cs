/*
 * Shows the available formations as a four-column grid inside a modal and hands the tapped
 * formation to the squad builder view model. The view model is never passed directly: NewInstance
 * stores only its integer key in the fragment arguments, and OnCreate looks the object up again
 * through ViewModelManager. Each pick from the FormationAdapter reaches the view model through
 * SelectFormation.
 */
using Android.Support.V7.Widget;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.GameDatabase.Android;
using Android.Support.V4.View;
using Dratavo.Media.Alvenix.Android.Adapters;
using Dratavo.Media.Common.Android.Adapters;
using Dratavo.Media.Alvenix.Models;

namespace Dratavo.Media.Alvenix.Android.Views
{
    public class FormationSelectionModalFragment : GameDatabaseFragment
    {
        /// <summary>
        /// Pixel spacing handed to GridSpacingItemDecoration together with the column count, so the
        /// gap between formation images matches the grid width.
        /// </summary>
        private const int IMAGE_PADDING = 30;

        private SquadBuilderViewModel _vm;

        public FormationSelectionModalFragment() : base() { }

        /// <summary>
        /// Only the view model key goes into the Bundle, because fragment arguments are kept when
        /// Android recreates the fragment while object references are not.
        /// </summary>
        public static FormationSelectionModalFragment NewInstance(int vmId)
        {
            FormationSelectionModalFragment fragment = new FormationSelectionModalFragment();
            global::Android.OS.Bundle args = new global::Android.OS.Bundle();
            args.PutInt("VIEWMODELKEY", vmId);
            fragment.Arguments = args;
            return fragment;
        }

        public override string AnalyticsScreenName 
        {
            get { return "Formations"; }
        }

        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.ShouldDisableAppBar = false;
            // A missing key yields -1, and the `as` cast leaves _vm null whenever the fetched
            // object is not a SquadBuilderViewModel.
            int VMKey = Arguments.GetInt("VIEWMODELKEY", -1);
            _vm = ViewModelManager.Fetch(VMKey) as SquadBuilderViewModel;
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater,
            global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = global::Android.Views.LayoutInflater.From(this.Activity).Inflate(Resource.Layout.FormationSelectionPartialView, null);
            int columns = 4;

            var formationRecyler = view.FindViewById<RecyclerView>(Resource.Id.formationRecyclerView);
            formationRecyler.HasFixedSize = true;

            // The adapter is given SelectFormation as its callback, which is the only route from a
            // tapped grid item to the view model.
            formationRecyler.SetAdapter(new FormationAdapter(Activity, SelectFormation));
            formationRecyler.SetLayoutManager(new GridLayoutManager(this.Activity, columns));
            formationRecyler.AddItemDecoration(new GridSpacingItemDecoration(columns, IMAGE_PADDING));

            ViewCompat.SetNestedScrollingEnabled(formationRecyler, false);

            return view;
        }

        private void SelectFormation(Formation formation)
        {
            _vm.SelectFormation(formation);
        }
    }
}

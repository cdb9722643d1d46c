/*
 * Supplies a RecyclerView list of every formation in the static Formation.Formations list, each
 * drawn as a dot-only squad diagram with the formation's name as its title. The base adapter
 * drives it: DataItemCount sizes the list, OnCreateDataViewHolder inflates a row and hands it the
 * selection callback, and OnBindDataViewHolder gives the holder the formation at that position.
 * Tapping a diagram passes the bound formation back through the callback given to the constructor.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Common;
using Dratavo.Media.Common.Android.Adapters;
using Dratavo.Media.Alvenix.Android.Views;
using Dratavo.Media.Alvenix.Models;

namespace Dratavo.Media.Alvenix.Android.Adapters
{
    public class FormationAdapter : BaseAdAdapter<FormationAdapter.FormationViewHolder>
    {
        private Action<Formation> _itemSelectedCallback;
        public FormationAdapter(Context context, Action<Formation> itemSelectedCallback) : base(context)
        {
            _itemSelectedCallback = itemSelectedCallback;
        }

        /// <summary>
        /// Every data row shares one view type, so the base can recycle any row for any position.
        /// </summary>
        public override int GetDataItemViewType(int position)
        {
            return 1;
        }

        public override RecyclerView.ViewHolder OnCreateDataViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context)
                                     .Inflate(Resource.Layout.list_formations_item, parent, false);
            return new FormationViewHolder(view, _itemSelectedCallback);
        }

        public override void OnBindDataViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            var holder = viewHolder as FormationViewHolder;
            // Position indexes straight into Formation.Formations, the same list whose Count is
            // DataItemCount, so positions stay in range only while that list is unchanged.
            holder.Formation = Formation.Formations[position];
        }

        public override int DataItemCount
        {
            get
            {
                return Formation.Formations.Count;
            }
        }

        public class FormationViewHolder : RecyclerView.ViewHolder
        {
            private SquadBuilderView _squadBuilderView;
            private TextView _textview;
            private Action<Formation> _onItemSelected;
            private Formation _formation;

            /// <summary>
            /// Each holder owns one empty Squad, set up once here; binding only changes its
            /// FormationName.
            /// </summary>
            public FormationViewHolder(View view, Action<Formation> onItemSelected): base(view)
            {
                _textview = view.FindViewById<TextView>(Resource.Id.formation_title);
                _squadBuilderView = view.FindViewById<SquadBuilderView>(Resource.Id.formation_view);
                _squadBuilderView.Squad = new Squad();
                _onItemSelected = onItemSelected;
                _squadBuilderView.SetBackgroundColor(Color.White);
                _squadBuilderView.Click += _squadBuilderView_Click;
                _squadBuilderView.DrawLines = false;
                _squadBuilderView.DrawDots = true;
            }

            public Formation Formation
            {
                get
                {
                    return _formation;
                }
                // Setting the formation updates both the diagram's squad and the title to
                // value.Name; a null value throws at value.Name.
                set
                {
                    _formation = value;
                    _squadBuilderView.Squad.FormationName = value.Name;
                    _textview.Text = value.Name;
                }

            }

            void _squadBuilderView_Click(object sender, EventArgs e)
            {
                // A null callback turns taps into no-ops.
                if (_onItemSelected != null) {
                    _onItemSelected(Formation);
                }
            }
        }


    }
}

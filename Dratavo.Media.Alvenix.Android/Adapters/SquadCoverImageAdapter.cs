/*
 * Collects image URLs from a list of squad players and shows them in a RecyclerView where one item
 * can be selected. The constructor gathers portraits first, then club icons, then nation icons,
 * and each group is de-duplicated separately. Every row stores its bound position in its Tag. A
 * click reads that position back, records it as the selection, raises ItemSelected with the URL
 * and rebinds all rows, so only the selected row is highlighted.
 */
namespace Dratavo.Media.Alvenix.Android.Adapters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Dratavo.Media.Common.Android.Extensions;
    using Dratavo.Media.Alvenix.Models;
    using global::Android.Graphics;
    using global::Android.Support.V7.Widget;
    using global::Android.Views;
    using global::Android.Widget;

    public class SquadCoverImageAdapter : RecyclerView.Adapter, View.IOnClickListener
    {
        public const int SIZE = 125;
        public const int PADDING = 10;
        
        /// <summary>
        /// -1 means nothing is selected, so no bound position matches and every row stays
        /// transparent.
        /// </summary>
        private int _selectedPosition = -1;
        private readonly List<string> _imageUrls = new List<string>();

        public SquadCoverImageAdapter(List<FieldPlayer> players)
        {
            // Distinct applies within each group only, so the same URL used as both a portrait and
            // an icon appears twice. Example: three players with different portraits, two clubs
            // and one nation give 3 + 2 + 1 = 6 items.
            this._imageUrls.AddRange(players.Select(fieldPlayer => fieldPlayer.Player.PortraitUrl).Distinct().ToList());
            this._imageUrls.AddRange(players.Select(fieldPlayer => fieldPlayer.Player.Club.IconUrl).Distinct().ToList());
            this._imageUrls.AddRange(players.Select(fieldPlayer => fieldPlayer.Player.Nation.IconUrl).Distinct().ToList());
        }

        public override int ItemCount
        {
            get { return _imageUrls.Count; }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as ImageViewHolder;
            viewHolder.ImageView.CenterInsideFit(_imageUrls[position]);
            // The shared click listener reads this Tag to find the URL. A recycled view gets its
            // Tag overwritten here, so it always matches the current position.
            viewHolder.Layout.Tag = position;
            UpdateSelectedColor(viewHolder.Layout, position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.SquadCoverImageViewHolder, parent, false) as LinearLayout;
            // The adapter itself is the click listener for every row; OnClick tells rows apart
            // only by their Tag.
            itemView.SetOnClickListener(this);

            return new ImageViewHolder(itemView);
        }

        public event EventHandler<string> ItemSelected;

        public void OnClick(View v)
        {
            // The unboxing cast relies on OnBindViewHolder having set Tag to an int before any
            // click.
            _selectedPosition = (int)v.Tag;
            var imageUrl = _imageUrls[_selectedPosition];

            if (ItemSelected != null)
                ItemSelected(this, imageUrl);

            // All rows are rebound so the previously highlighted row goes back to transparent
            // through UpdateSelectedColor.
            NotifyDataSetChanged();
        }

        private void UpdateSelectedColor(View v, int position)
        {
            if (_selectedPosition == position)
                v.SetBackgroundColor(AlvenixColors.PRIMARY_COLOR.ToAndroid());
            else
                v.SetBackgroundColor(Color.Transparent);
        }

        public class ImageViewHolder : RecyclerView.ViewHolder
        {
            public readonly LinearLayout Layout;
            public readonly ImageView ImageView;

            public ImageViewHolder(LinearLayout view) : base(view)
            {
                this.Layout = view;
                this.ImageView = view.FindViewById<ImageView>(Resource.Id.img_item);
            }
        }
    }
}

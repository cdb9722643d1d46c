/*
 * Draws the squad on a field image, with one mini card view per formation slot, and turns touches
 * on those cards into taps, swaps and moves to the bench. Twelve card views are created once per
 * view and then positioned from each slot's fractional offsets over the field view whenever
 * RedrawField runs. RedrawField runs when the view model raises RedrawFieldEvent, and once on the
 * first global layout, because slot positions need the field's measured size. A short touch on a
 * card calls CardClicked. A longer move on a filled slot starts a system drag whose clip text is
 * the source slot index. Dropping onto another card swaps the two slots, and dropping onto the
 * bench button moves the player out of the field. Event subscriptions are made in OnStart and
 * undone in OnStop.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Dratavo.Media.Common;
using Dratavo.Media.Common.Android.Extensions;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.GameDatabase.Android;
using Dratavo.Media.Alvenix.ViewModels;
using Android.Util;
using Dratavo.Media.Alvenix.Models;
using Android.Support.Design.Widget;
using Android.Content;

namespace Dratavo.Media.Alvenix.Android.Views
{
    public class SquadBuilderFragment : GameDatabaseFragment, View.IOnTouchListener, View.IOnDragListener, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Movement threshold between a tap and a drag, in dp; OnCreateView turns it into
        /// _epsilonPx so the comparisons against raw touch coordinates happen in pixels.
        /// </summary>
        private const int EPSILON_DP = 25;

        private float _epsilonPx;

        private Button _formationButton;
        private Button _benchButton;
        private Button _commentButton;
        private Button _saveButton;

        private ProgressBar _chemistryProgressBar;
        private ProgressBar _ratingProgressBar;

        private TextView _chemistryTextView;
        private TextView _ratingTextView;

        private ProgressBar _loadingSpinner;

        private SquadBuilderView _fieldView;
        private List<CardViewHolder> _cardViewHolders = new List<CardViewHolder>();
        private SquadBuilderViewModel _vm;

        private IMenuItem _deleteMenuItem;

        /// <summary>
        /// An extra card, never shown on the field, that is re-bound to the dragged slot and used
        /// as the source image for the drag shadow.
        /// </summary>
        private CardViewHolder _cardDragShadowViewHolder;

        private float dX;
        private float dY;
        /// <summary>
        /// Raw screen coordinates of the last Down event, compared against later Move and Up events
        /// to tell a tap from a drag.
        /// </summary>
        private float _touchDownX;
        private float _touchDownY;

        public SquadBuilderFragment() : base() { }

        public static SquadBuilderFragment NewInstance(int vmId)
        {
            SquadBuilderFragment fragment = new SquadBuilderFragment();
            global::Android.OS.Bundle args = new global::Android.OS.Bundle();
            args.PutInt("VIEWMODELKEY", vmId);
            fragment.Arguments = args;
            return fragment;
        }

        public override string AnalyticsScreenName 
        {
            get { return "Squad Builder"; }
        }

        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            int VMKey = Arguments.GetInt("VIEWMODELKEY", -1);
            _vm = ViewModelManager.Fetch(VMKey) as SquadBuilderViewModel;
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater,
            global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            _epsilonPx = ContextExtensions.ConvertDpToPixel(this.Context, EPSILON_DP);
            var view = (RelativeLayout) inflater.Inflate(Resource.Layout.SquadBuilderPartialView, container, false);

            view.FindViewById<ImageView>(Resource.Id.fieldImage).FitNoFade(Resource.Drawable.squadbuilder_field);

            _commentButton = view.FindViewById<Button>(Resource.Id.commentButton);
            _formationButton = view.FindViewById<Button>(Resource.Id.formationButton);
            _benchButton = view.FindViewById<Button>(Resource.Id.benchButton);
            _saveButton = view.FindViewById<Button>(Resource.Id.saveButton);
            // The bench button takes drag events like the cards do, so a card dropped on it can be
            // moved off the field.
            _benchButton.SetOnDragListener(this);

            // OnCreateView can run again for a new view hierarchy, so holders that belong to an
            // earlier view are dropped before new ones are added.
            _cardViewHolders.Clear();
            // Math.Max(11, 12) evaluates to 12, so twelve card views are created;
            // LayoutMiniCardViews later shows only as many as there are displayed players.
            for (int i = 0; i < Math.Max(11, 12); i++)
            {
                CardViewHolder cardViewHolder = CreateMiniCardView(view);
                _cardViewHolders.Add(cardViewHolder);
                view.AddView(cardViewHolder.ItemView);
                // Cards start hidden and are only made visible once LayoutMiniCardViews has bound
                // them and placed them at a slot.
                cardViewHolder.ItemView.Visibility = ViewStates.Invisible;
            }
        
            _fieldView = view.FindViewById<SquadBuilderView>(Resource.Id.fieldView);
            _fieldView.CardWidth = Resources.GetDimension(Resource.Dimension.squadbuilder_field_card_width);
            _fieldView.CardHeight = Resources.GetDimension(Resource.Dimension.squadbuilder_field_card_height) - this.Context.ConvertDpToPixel(10);
            _fieldView.DrawLines = true;

            _chemistryProgressBar = view.FindViewById<ProgressBar>(Resource.Id.chemistryProgressBar);
            _ratingProgressBar = view.FindViewById<ProgressBar>(Resource.Id.ratingProgressBar);
            _chemistryTextView = view.FindViewById<TextView>(Resource.Id.chemistryTextView);
            _ratingTextView = view.FindViewById<TextView>(Resource.Id.ratingTextView);
            _loadingSpinner = view.FindViewById<ProgressBar>(Resource.Id.loadingSpinner);

            // The shadow card is inflated into the same RelativeLayout and parked at -1000,-1000,
            // off screen but still laid out, so it has a real size when View.DragShadowBuilder
            // draws it. Its pedestal parts are hidden so the shadow shows only the card itself.
            var dragShadowView = (RelativeLayout) inflater.Inflate(Resource.Layout.MiniCardPartialView, view, false);
            dragShadowView.SetX(-1000);
            dragShadowView.SetY(-1000);
            _cardDragShadowViewHolder = new CardViewHolder(dragShadowView);
            _cardDragShadowViewHolder.PedestalImage.Visibility = ViewStates.Invisible;
            _cardDragShadowViewHolder.PedestalPositionTextView.Visibility = ViewStates.Invisible;
            view.AddView(dragShadowView);
            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            _vm.RedrawFieldEvent += RedrawField;

            _formationButton.Click += _formationButton_Click;
            _saveButton.Click += _saveButton_Click;
            _benchButton.Click += _benchButton_Click;
            _commentButton.Click += _commentButton_Click;

            // The global layout listener fires after the view is measured, which is when
            // _fieldView has the width and height that card placement needs; OnGlobalLayout
            // removes it after one call.
            this.View.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }

        public override void OnResume()
        {
            base.OnResume();
            this.HasOptionsMenu = true;

            // When loading has finished and the squad has no formation yet, the formation picker
            // opens on its own, so a new squad always starts by choosing one.
            if (_vm.IsLoading == false && _vm.SquadViewModel.Squad.Formation == null)
            {
                _vm.FormationButtonClicked();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            _vm.RedrawFieldEvent -= RedrawField;

            _formationButton.Click -= _formationButton_Click;
            _saveButton.Click -= _saveButton_Click;
            _benchButton.Click -= _benchButton_Click;
            _commentButton.Click -= _commentButton_Click;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            // The check keeps a second Delete item out of the same menu; a rebuilt menu (after a
            // modal) gets its own.
            if (_vm.SquadViewModel != null && _vm.IsReadOnlyMode == false && (_deleteMenuItem == null || menu.FindItem(_deleteMenuItem.ItemId) != _deleteMenuItem))
            {
                _deleteMenuItem = menu.Add("Delete").SetIcon(Resource.Drawable.Trash).SetShowAsActionFlags(ShowAsAction.Always);
                _deleteMenuItem.Icon.SetColorFilter(AlvenixColors.PRIMARY_COLOR.ToAndroid(), PorterDuff.Mode.SrcIn);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // _deleteMenuItem is null in read-only mode or when there was no squad view model.
            if (_deleteMenuItem != null && item.ItemId == _deleteMenuItem.ItemId && _vm.IsTrashButtonEnabled)
            {
                _vm.TrashButtonClicked();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Runs at most once per registration in OnStart. It removes itself so that later layout
        /// passes, including those caused by moving the cards, do not trigger another redraw.
        /// </summary>
        public void OnGlobalLayout()
        {
            RedrawField(this, null);
            this.View.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        }

        private void _formationButton_Click(object sender, EventArgs e)
        {
            _vm.FormationButtonClicked();
        }

        private void _benchButton_Click(object sender, EventArgs e)
        {
            _vm.BenchButtonClicked();
        }


        private void _saveButton_Click(object sender, EventArgs e)
        {
            _vm.SaveButtonClicked();
        }

        private void _commentButton_Click(object sender, EventArgs e)
        {
            _vm.CommentButtonClicked();
        }

        /// <summary>
        /// While the view model is loading, only the spinner is shown and the method returns early,
        /// leaving buttons and cards as they were until the next RedrawFieldEvent.
        /// </summary>
        private void RedrawField(object sender, EventArgs e)
        {
            if (_vm.IsLoading)
            {
                _loadingSpinner.Visibility = ViewStates.Visible;
                return;
            }

            _loadingSpinner.Visibility = ViewStates.Gone;

            _fieldView.Squad = _vm.SquadViewModel.Squad;

            // In read-only mode the formation name stays visible but cannot be tapped, and the
            // save button is removed; the bench title is left unchanged.
            if (_vm.IsReadOnlyMode)
            {
                _formationButton.Visibility = ViewStates.Visible;
                _formationButton.Enabled = false;
                _saveButton.Visibility = ViewStates.Gone;
            }
            else
            {
                _saveButton.Visibility = ViewStates.Visible;
                _saveButton.Enabled = _vm.IsSaveButtonEnabled;
                _benchButton.Text = _vm.BenchButtonTitle;
                _formationButton.Enabled = true;
                _formationButton.Visibility = _vm.IsFormationButtonVisible ? ViewStates.Visible : ViewStates.Invisible;
            }

            if (_deleteMenuItem != null)
            {
                _deleteMenuItem.SetEnabled(_vm.IsTrashButtonEnabled);
            }

            // "----" stands in for the formation name when the squad view model has no formation.
            _formationButton.Text = _vm.SquadViewModel.Formation != null ? _vm.SquadViewModel.Formation.Name : "----";

            _fieldView.DrawLines = _vm.IsShowingFormation;
            _fieldView.Invalidate();

            _commentButton.Visibility = _vm.IsCommentButtonVisible ? ViewStates.Visible : ViewStates.Invisible;
            _commentButton.Text = _vm.CommentButtonTitle;

            UpdateProgressBars();

            LayoutMiniCardViews();
        }

        private void UpdateProgressBars()
        {
            // Update the rating and chemistry views

            if (_vm.SquadViewModel != null)
            {
                // Rating and chemistry are recalculated on the squad before the view model's
                // Chemistry and Rating values are read below.
                _vm.SquadViewModel.Squad.CalculateRating();
                _vm.SquadViewModel.Squad.CalculateChemistry();
            }

            // Each bar's tint comes from its own stat through GetStatColor and is applied with
            // Multiply over the bar's existing drawable.
            _chemistryProgressBar.ProgressDrawable.SetColorFilter(AlvenixColors.GetStatColor(_vm.Chemistry).ToAndroid(), PorterDuff.Mode.Multiply);
            _ratingProgressBar.ProgressDrawable.SetColorFilter(AlvenixColors.GetStatColor(_vm.Rating).ToAndroid(), PorterDuff.Mode.Multiply);

            _chemistryProgressBar.Progress = _vm.Chemistry;
            _ratingProgressBar.Progress = _vm.Rating;

            _chemistryTextView.Text = _vm.Chemistry.ToString();
            // The text beside the rating bar shows the squad's star rating, while the bar itself
            // shows _vm.Rating.
            _ratingTextView.Text = _vm.SquadViewModel.Squad.GetStarRating().ToString();
        }

        /* View.IOnTouchListener */
        public bool OnTouch(View v, MotionEvent e)
        {
            // Read-only mode blocks only Move, so Down and Up still pass through and a tap can
            // still reach CardClicked.
            if (_vm.IsReadOnlyMode && e.Action == MotionEventActions.Move)
            {
                return false;
            }

            switch (e.Action)
            {
                case MotionEventActions.Down:

                    // Returning true on Down is what makes the Move and Up events of the same
                    // gesture arrive at this listener.
                    _touchDownX = e.RawX;
                    _touchDownY = e.RawY;

                    return true;

                case MotionEventActions.Up:

                    // It only counts as a tap when the finger stayed inside _epsilonPx on both
                    // axes since Down.
                    if (Math.Abs(_touchDownX - e.RawX) < _epsilonPx && Math.Abs(_touchDownY - e.RawY) < _epsilonPx)
                    {
                        _vm.CardClicked((int)v.Tag);
                    }

                    return true;

                case MotionEventActions.Move:

                    // Small moves within the threshold are ignored so a slightly shaky tap does
                    // not turn into a drag.
                    if (Math.Abs(_touchDownX - e.RawX) < _epsilonPx && Math.Abs(_touchDownY - e.RawY) < _epsilonPx)
                    {
                        break;
                    }

                    // A drag starts only from a slot that holds a player. The clip text carries
                    // the source slot index, which OnDrag reads back at the drop, and the shadow
                    // card is bound to that same slot before the drag begins.
                    if (_vm.DisplayedPlayers[(int)v.Tag].Player != null)
                    {
                        ClipData clipData = ClipData.NewPlainText(v.Tag.ToString(), v.Tag.ToString());
                        BindMiniCardView(_cardDragShadowViewHolder, (int)v.Tag);
                        View.DragShadowBuilder shadowBuilder = new View.DragShadowBuilder(_cardDragShadowViewHolder.ItemView);
                        v.StartDrag(clipData, shadowBuilder, null, 0);
                        return true;
                    }

                    break;

                default:
                    return false;
            }

            return false;
        }

        /* View.IOnDragListener */
        public bool OnDrag(View v, DragEvent e)
        {
            // Returning false here, including for Started, means no view takes part in the drag,
            // so nothing can be dropped in read-only mode.
            if (_vm.IsReadOnlyMode)
            {
                return false;
            }

            switch (e.Action)
            {
                case DragAction.Location:
                    // Location is accepted only over the bench button; over a card, false is
                    // returned.
                    return v == _benchButton;

                // Started falls through to return true, which registers each card and the bench
                // button to receive the rest of the drag, including Drop.
                case DragAction.Started:
                    //Start Event
                    break;

                case DragAction.Drop:

                    if (v == _benchButton)
                    {
                        // Both branches read the source slot from the clip text. Example: dragging
                        // the card at slot 3 onto the bench calls MoveToOtherFormation(3), while
                        // dropping it on the card tagged 7 calls SwapPositions(7, 3).
                        _vm.MoveToOtherFormation(Convert.ToInt32(e.ClipData.GetItemAt(0).Text));
                    }
                    else
                    {
                        Logger.Info("Item Dropped: " + (int)v.Tag + "," + Convert.ToInt32(e.ClipData.GetItemAt(0).Text));
                        _vm.SwapPositions((int)v.Tag, Convert.ToInt32(e.ClipData.GetItemAt(0).Text));
                    }

                    break;

                // Entered, Exited, Ended and any other action return false.
                default:
                    return false;
            }

            return true;
        }

        private CardViewHolder CreateMiniCardView(global::Android.Views.ViewGroup parent)
        {
            var view = global::Android.Views.LayoutInflater.From(this.Activity).Inflate(Resource.Layout.MiniCardPartialView, parent, false);

            // Every card is given this fragment as both touch and drag listener, so the same view
            // acts as a drag source and a drop target.
            view.SetOnTouchListener(this);
            view.SetOnDragListener(this);

            var viewHolder = new CardViewHolder(view);
            viewHolder.PedestalImage.FitNoFade(Resource.Drawable.pedestal);

            return viewHolder;
        }

        private void BindMiniCardView(CardViewHolder cardViewHolder, int position)
        {
            // The Tag stores the slot index, which OnTouch and OnDrag cast back to int to find out
            // which card was touched or dropped on.
            cardViewHolder.ItemView.Tag = position;

            var slot = _vm.Formation.FieldSlots[position];
            var displayedPlayer = _vm.DisplayedPlayers[position];
            // The slot rating computed for this slot and player picks the colour of the position
            // label under the card.
            int chemistry = Squad.GetSlotRating(slot, displayedPlayer);

            cardViewHolder.PedestalPositionTextView.SetTextColor(AlvenixColors.GetChemistryLabelColor(chemistry).ToAndroid());
            cardViewHolder.PedestalPositionTextView.Text = slot.Position;

            var player = displayedPlayer.Player;

            if (player != null)
            {
                cardViewHolder.BackgroundImage.FitNoFade(player.MiniCardImageUrl);
                cardViewHolder.RatingPositionTextView.Text = player.rating + " " + displayedPlayer.Position;

                cardViewHolder.ClubImageView.CenterInsideFit(player.Club?.IconUrl);
                cardViewHolder.NationImageView.CenterInsideFit(player.Nation?.IconUrl);
                cardViewHolder.AvatarImageView.CenterInsideFit(player.PortraitUrl);

                cardViewHolder.ChemistryTextView.Text = displayedPlayer.Chemistry.ToString();
                cardViewHolder.RatingPositionTextView.SetTextColor(player.GetTopCardFontColor().ToAndroid());
                cardViewHolder.ChemistryTextView.SetTextColor(player.GetBottomCardFontColor().ToAndroid());
                cardViewHolder.ChemistryTextView.Visibility = _vm.IsChemistryTextVisible ? ViewStates.Visible : ViewStates.Gone;
            }
            else
            {
                // An empty slot clears every image and text field, so a card view previously bound
                // to a player shows nothing left over from it.
                cardViewHolder.BackgroundImage.FitNoFade(Resource.Drawable.frame_default);
                cardViewHolder.RatingPositionTextView.Text = string.Empty;
                cardViewHolder.ClubImageView.SetImageDrawable(null);
                cardViewHolder.NationImageView.SetImageDrawable(null);
                cardViewHolder.AvatarImageView.SetImageDrawable(null);
                cardViewHolder.ChemistryTextView.Text = string.Empty;
            }
        }

        private void LayoutMiniCardViews()
        {
            for (int i = 0; i < _cardViewHolders.Count; i++)
            {
                var cardViewHolder = _cardViewHolders[i];

                // Card i is shown only when it has a displayed player and a formation exists. The
                // remaining cards out of the twelve are set to Gone.
                if (i < _vm.DisplayedPlayers.Count && _vm.SquadViewModel.Formation != null)
                {
                    cardViewHolder.ItemView.Visibility = ViewStates.Visible;
                    BindMiniCardView(cardViewHolder, i);
                    // The slot offsets are fractions of the field size, and half the card size is
                    // subtracted to centre the card on the slot. Example: Left 0, Width 1000,
                    // OffsetX 0.5 and CardWidth 120 give X = 0 + 500 - 60 = 440.
                    cardViewHolder.ItemView.SetX(_fieldView.Left + _fieldView.Width * _vm.Formation.FieldSlots[i].OffsetX - (_fieldView.CardWidth / 2));
                    cardViewHolder.ItemView.SetY(_fieldView.Top + _fieldView.Height * _vm.Formation.FieldSlots[i].OffsetY - (_fieldView.CardHeight / 2));
                }
                else
                {
                    cardViewHolder.ItemView.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Used here outside any RecyclerView, purely to look up a card's child views once and keep
        /// typed references to them, for the field cards and the drag shadow alike.
        /// </summary>
        public class CardViewHolder : global::Android.Support.V7.Widget.RecyclerView.ViewHolder
        {
            public readonly ImageView PedestalImage;
            public readonly TextView PedestalPositionTextView;
            public readonly ImageView BackgroundImage;
            public readonly TextView RatingPositionTextView;
            public readonly ImageView ClubImageView;
            public readonly ImageView NationImageView;
            public readonly ImageView AvatarImageView;
            public readonly TextView ChemistryTextView;

            public CardViewHolder(global::Android.Views.View view) : base(view)
            {
                PedestalImage = view.FindViewById<ImageView>(Resource.Id.pedestalImage);
                PedestalPositionTextView = view.FindViewById<TextView>(Resource.Id.pedestalPositionTextView);
                BackgroundImage = view.FindViewById<ImageView>(Resource.Id.backgroundImage);
                RatingPositionTextView = view.FindViewById<TextView>(Resource.Id.ratingPositionTextView);
                ClubImageView = view.FindViewById<ImageView>(Resource.Id.clubImageView);
                NationImageView = view.FindViewById<ImageView>(Resource.Id.nationImageView);
                AvatarImageView = view.FindViewById<ImageView>(Resource.Id.avatarImageView);
                ChemistryTextView = view.FindViewById<TextView>(Resource.Id.chemistryTextView);
            }
        }
    }

}

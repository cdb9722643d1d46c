/*
 * Fills the large player card layout from a LargePlayerCardViewModel. The constructor finds the
 * card's image and text views once and attaches autofit to the name and the twelve attribute
 * views. Bind then loads the four images, sets every text and colour, and sizes the rating,
 * position and attribute-name text from each view's current height. Because those sizes come from
 * Height, Bind gives the intended sizes only after the card has been laid out, and calling it
 * again after a layout change resizes them.
 */
using Android.Support.Percent;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Common.Android.Extensions;
using Dratavo.Media.Alvenix.ViewModels;
using Grantland.Widget;

namespace Dratavo.Media.Alvenix.Android.Views
{
    /// <summary>
    /// Not a RecyclerView holder; it just keeps view references for one inflated card, so the view
    /// passed in must contain every id looked up below.
    /// </summary>
    public class LargeCardViewHolder
    {
        private readonly PercentRelativeLayout _frontLayout;
        /// <summary>
        /// Fields are public and readonly, so callers can reach the views directly but cannot swap
        /// them after construction.
        /// </summary>
        public readonly ImageView Background;
        public readonly ImageView Avatar;
        public readonly ImageView ClubImage;
        public readonly ImageView NationImage;
        public readonly TextView Rating;
        public readonly TextView Position;
        public readonly TextView Name;
        public readonly TextView Attribute1Value;
        public readonly TextView Attribute2Value;
        public readonly TextView Attribute3Value;
        public readonly TextView Attribute4Value;
        public readonly TextView Attribute5Value;
        public readonly TextView Attribute6Value;
        public readonly TextView Attribute1Name;
        public readonly TextView Attribute2Name;
        public readonly TextView Attribute3Name;
        public readonly TextView Attribute4Name;
        public readonly TextView Attribute5Name;
        public readonly TextView Attribute6Name;



        public LargeCardViewHolder(View view)
        {
            _frontLayout = view.FindViewById<PercentRelativeLayout>(Resource.Id.front_layout);
            Background = view.FindViewById<ImageView>(Resource.Id.card_background);
            Avatar = view.FindViewById<ImageView>(Resource.Id.card_avatar);
            ClubImage = view.FindViewById<ImageView>(Resource.Id.card_club);
            NationImage = view.FindViewById<ImageView>(Resource.Id.card_nation);
            Rating = view.FindViewById<TextView>(Resource.Id.card_rating);
            Position = view.FindViewById<TextView>(Resource.Id.card_position);
            Name = view.FindViewById<TextView>(Resource.Id.card_name);
            Attribute1Value = view.FindViewById<TextView>(Resource.Id.card_attribute_1_value);
            Attribute2Value = view.FindViewById<TextView>(Resource.Id.card_attribute_2_value);
            Attribute3Value = view.FindViewById<TextView>(Resource.Id.card_attribute_3_value);
            Attribute4Value = view.FindViewById<TextView>(Resource.Id.card_attribute_4_value);
            Attribute5Value = view.FindViewById<TextView>(Resource.Id.card_attribute_5_value);
            Attribute6Value = view.FindViewById<TextView>(Resource.Id.card_attribute_6_value);
            Attribute1Name = view.FindViewById<TextView>(Resource.Id.card_attribute_1_name);
            Attribute2Name = view.FindViewById<TextView>(Resource.Id.card_attribute_2_name);
            Attribute3Name = view.FindViewById<TextView>(Resource.Id.card_attribute_3_name);
            Attribute4Name = view.FindViewById<TextView>(Resource.Id.card_attribute_4_name);
            Attribute5Name = view.FindViewById<TextView>(Resource.Id.card_attribute_5_name);
            Attribute6Name = view.FindViewById<TextView>(Resource.Id.card_attribute_6_name);

            // Autofit is attached only to the name and attribute views; rating and position are
            // sized by hand in Bind instead.
            AutofitHelper.Create(Name);
            AutofitHelper.Create(Attribute1Value);
            AutofitHelper.Create(Attribute2Value);
            AutofitHelper.Create(Attribute3Value);
            AutofitHelper.Create(Attribute4Value);
            AutofitHelper.Create(Attribute5Value);
            AutofitHelper.Create(Attribute6Value);
            AutofitHelper.Create(Attribute1Name);
            AutofitHelper.Create(Attribute2Name);
            AutofitHelper.Create(Attribute3Name);
            AutofitHelper.Create(Attribute4Name);
            AutofitHelper.Create(Attribute5Name);
            AutofitHelper.Create(Attribute6Name);
        }

        public void Bind(LargePlayerCardViewModel viewModel)
        {
            // Images are requested in the order background, avatar, club, nation, each fitted
            // centre-inside to its view from the URL in the view model.
            Background.CenterInsideFit(viewModel.LargePlayerCardUrl);
            Avatar.CenterInsideFit(viewModel.AvatarUrl);
            ClubImage.CenterInsideFit(viewModel.ClubUrl);
            NationImage.CenterInsideFit(viewModel.NationUrl);

            Rating.Text = viewModel.Rating;
            Position.Text = viewModel.Position;
            Name.Text = viewModel.Name;

            // Text size follows the view's pixel height: a 50 px tall rating view gets 50 × 0.8 =
            // 40 px text. Height is 0 before the first layout pass, so this depends on the card
            // having been measured.
            Rating.SetTextSize(ComplexUnitType.Px, Rating.Height * 0.8f);
            Position.SetTextSize(ComplexUnitType.Px, Position.Height * 0.8f);

            // Colours are grouped by band: TopColor for rating and position, MiddleColor for the
            // name, BottomColor for all twelve attribute texts.
            var topColor = viewModel.TopColor.ToAndroid();
            Rating.SetTextColor(topColor);
            Position.SetTextColor(topColor);

            Name.SetTextColor(viewModel.MiddleColor.ToAndroid());

            // Attribute slots 1 to 6 pair each value view with the name view of the same number.
            Attribute1Value.Text = viewModel.Attribute1;
            Attribute2Value.Text = viewModel.Attribute2;
            Attribute3Value.Text = viewModel.Attribute3;
            Attribute4Value.Text = viewModel.Attribute4;
            Attribute5Value.Text = viewModel.Attribute5;
            Attribute6Value.Text = viewModel.Attribute6;
            Attribute1Name.Text = viewModel.Attribute1Title;
            Attribute2Name.Text = viewModel.Attribute2Title;
            Attribute3Name.Text = viewModel.Attribute3Title;
            Attribute4Name.Text = viewModel.Attribute4Title;
            Attribute5Name.Text = viewModel.Attribute5Title;
            Attribute6Name.Text = viewModel.Attribute6Title;

            var bottomColor = viewModel.BottomColor.ToAndroid();
            Attribute1Value.SetTextColor(bottomColor);
            Attribute2Value.SetTextColor(bottomColor);
            Attribute3Value.SetTextColor(bottomColor);
            Attribute4Value.SetTextColor(bottomColor);
            Attribute5Value.SetTextColor(bottomColor);
            Attribute6Value.SetTextColor(bottomColor);
            Attribute1Name.SetTextColor(bottomColor);
            Attribute2Name.SetTextColor(bottomColor);
            Attribute3Name.SetTextColor(bottomColor);
            Attribute4Name.SetTextColor(bottomColor);
            Attribute5Name.SetTextColor(bottomColor);
            Attribute6Name.SetTextColor(bottomColor);

            // Attribute names are sized to their height minus 2 px, so a 30 px view gets 28 px
            // text; pixel units keep the device density from scaling the size again.
            Attribute1Name.SetTextSize(ComplexUnitType.Px, Attribute1Name.Height - 2);
            Attribute2Name.SetTextSize(ComplexUnitType.Px, Attribute2Name.Height - 2);
            Attribute3Name.SetTextSize(ComplexUnitType.Px, Attribute3Name.Height - 2);
            Attribute4Name.SetTextSize(ComplexUnitType.Px, Attribute4Name.Height - 2);
            Attribute5Name.SetTextSize(ComplexUnitType.Px, Attribute5Name.Height - 2);
            Attribute6Name.SetTextSize(ComplexUnitType.Px, Attribute6Name.Height - 2);
        }
    }
}

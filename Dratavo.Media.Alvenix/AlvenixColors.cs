/*
 * Holds the app's fixed RGB palette as static SharedColor fields and turns game values into
 * colours from it: quality tiers into light and dark shades, integer stats into a five-band scale,
 * and chemistry counts into separate line and label colours. All the methods are pure lookups over
 * these fields. Any value a method does not recognise gets a fallback colour rather than an error.
 */
using Dratavo.Media.Common;
using Dratavo.Media.Alvenix.Models;


namespace Dratavo.Media.Alvenix
{
    public static class AlvenixColors
    {
        public static readonly SharedColor PRIMARY_COLOR = SharedColor.FromRgb(149, 1, 0);
        public static readonly SharedColor MAIN_BACKGROUND = SharedColor.FromRgb(237, 237, 237);

        public static readonly SharedColor CONTROL_BACKGROUND = SharedColor.White;
        public static readonly SharedColor FONT_FOREGROUND = SharedColor.FromRgb(70, 83, 89);
        public static readonly SharedColor FONT_DARK = SharedColor.FromRgb(24, 24, 24);
        public static readonly SharedColor FONT_LIGHT = SharedColor.FromRgb(255, 255, 255);

        public static readonly SharedColor MENU_ITEM_BACKGROUND = SharedColor.FromRgb(255, 255, 255);
        public static readonly SharedColor DIVIDER_COLOR = SharedColor.FromRgb(222, 226, 228);

        public static readonly SharedColor PLAYER_SUBTITLE_FONT_FOREGROUND = SharedColor.FromRgb(185, 185, 185);

        /// <summary>
        /// These two rating backgrounds and EDIT_FONT_COLOR are not readonly, so any code may
        /// assign them at run time, and every later reader sees the new colour.
        /// </summary>
        public static SharedColor RATING_BACKGROUND_1 = SharedColor.FromRgb(57, 134, 226);
        public static SharedColor RATING_BACKGROUND_2 = SharedColor.FromRgb(27, 88, 159);

        public static readonly SharedColor GREEN = SharedColor.FromRgb(66, 198, 57);
        public static readonly SharedColor DARK_GREEN = SharedColor.FromRgb(65, 155, 60);
        public static readonly SharedColor YELLOW = SharedColor.FromRgb(240, 199, 63);
        public static readonly SharedColor ORANGE = SharedColor.FromRgb(226, 158, 45);
        public static readonly SharedColor RED = SharedColor.FromRgb(221, 80, 76);
        public static readonly SharedColor GOLD = SharedColor.FromRgb(205, 173, 0);

        public static readonly SharedColor BUTTON_DISABLED = SharedColor.FromRgb(157, 158, 157);

        public static readonly SharedColor CHEMISTRY_RED = SharedColor.FromRgb(255, 0, 0);
        public static readonly SharedColor CHEMISTRY_YELLOW = SharedColor.FromRgb(225, 148, 0);
        public static readonly SharedColor CHEMISTRY_GREEN = SharedColor.FromRgb(5, 207, 0);
        public static readonly SharedColor CHEMISTRY_BRIGHT_GREEN = SharedColor.FromRgb(6, 255, 0);
        public static readonly SharedColor CHEMISTRY_BRIGHT_GREEN_GLOW = SharedColor.FromRgb(102, 255, 4);

        /// <summary>
        /// PEDESTAL_EMPTY also serves as the label colour for a chemistry value outside 1 to 3.
        /// </summary>
        public static readonly SharedColor PEDESTAL = SharedColor.FromRgb(17, 136, 136);
        public static readonly SharedColor PEDESTAL_EMPTY = SharedColor.FromRgb(238, 238, 238);
        public static readonly SharedColor USERNAME_COLOR = SharedColor.FromRgb(51, 122, 183);

        public static readonly SharedColor DARK_GRAY_FONT = SharedColor.FromRgb(102, 102, 102);
        public static readonly SharedColor KARMA_FONT_COLOR = SharedColor.FromRgb(187, 187, 187);
        public static readonly SharedColor REPLY_BACKGROUND = SharedColor.FromRgb(204, 204, 204);

        public static SharedColor EDIT_FONT_COLOR = SharedColor.FromRgb(14, 118, 121);

        /// <summary>
        /// The light and dark shades for each tier are returned by the two quality methods below.
        /// </summary>
        public static readonly SharedColor GOLD_LIGHT = SharedColor.FromRgb(255, 227, 138);
        public static readonly SharedColor GOLD_DARK = SharedColor.FromRgb(188, 150, 0);

        public static readonly SharedColor SILVER_LIGHT = SharedColor.FromRgb(214, 219, 222);
        public static readonly SharedColor SILVER_DARK = SharedColor.FromRgb(174, 174, 174);

        public static readonly SharedColor BRONZE_LIGHT = SharedColor.FromRgb(210, 169, 126);
        public static readonly SharedColor BRONZE_DARK = SharedColor.FromRgb(141, 85, 62);

        /// <summary>
        /// Gold, Silver and Bronze map to their dark shade. Any other Quality value returns
        /// Transparent, so callers get a colour that draws nothing.
        /// </summary>
        public static SharedColor GetQualityDarkColor(Quality quality)
        {
            switch (quality)
            {
                case Quality.Gold:
                    return GOLD_DARK;
                case Quality.Silver:
                    return SILVER_DARK;
                case Quality.Bronze:
                    return BRONZE_DARK;
                default:
                    return SharedColor.Transparent;
            }
        }

        /// <summary>
        /// Uses the same tiers and the same Transparent fallback as GetQualityDarkColor, but
        /// returns the light shade of each pair.
        /// </summary>
        public static SharedColor GetQualityLightColor(Quality quality)
        {
            switch (quality)
            {
                case Quality.Gold:
                    return GOLD_LIGHT;
                case Quality.Silver:
                    return SILVER_LIGHT;
                case Quality.Bronze:
                    return BRONZE_LIGHT;
                default:
                    return SharedColor.Transparent;
            }
        }

        /// <summary>
        /// Bands have an inclusive lower bound: below 60 is red, 60–69 orange, 70–79 yellow, 80–89
        /// dark green, and 90 or more green. For example, 79 gives YELLOW and 80 gives DARK_GREEN.
        /// Negative values land in red, and there is no upper limit.
        /// </summary>
        public static SharedColor GetStatColor(int stat)
        {
            SharedColor returnItem;

            // Each test checks only an upper bound because the earlier branches have already
            // excluded every lower value, so reordering these checks would change the bands.
            if (stat < 60)
            {
                returnItem = RED;
            }
            else if (stat < 70)
            {
                returnItem = ORANGE;
            }
            else if(stat < 80)
            {
                returnItem = YELLOW;
            }
            else if (stat < 90)
            {
                returnItem = DARK_GREEN;
            }
            else
            {
                returnItem = GREEN;
            }

            return returnItem;
        }

        /// <summary>
        /// 3 gives bright green, 2 green and 1 yellow. Every other value, including 0, negatives
        /// and anything above 3, gives red.
        /// </summary>
        public static SharedColor GetChemistryLineColor(int chemistry)
        {
            SharedColor chemistryColor;
            switch (chemistry)
            {
                case 3:
                    chemistryColor = CHEMISTRY_BRIGHT_GREEN;
                    break;
                case 2:
                    chemistryColor = CHEMISTRY_GREEN;
                    break;
                case 1:
                    chemistryColor = CHEMISTRY_YELLOW;
                    break;
                default:
                    chemistryColor = CHEMISTRY_RED;
                    break;
            }
            return chemistryColor;
        }

        /// <summary>
        /// This is shifted one step down from the line colours: 3 gives bright green, 2 yellow and
        /// 1 red, and anything else gives the grey PEDESTAL_EMPTY. For example, chemistry 1 draws a
        /// yellow line but a red label.
        /// </summary>
        public static SharedColor GetChemistryLabelColor(int chemistry)
        {
            SharedColor chemistryColor;
            switch (chemistry)
            {
                case 3:
                    chemistryColor = CHEMISTRY_BRIGHT_GREEN;
                    break;
                case 2:
                    chemistryColor = CHEMISTRY_YELLOW;
                    break;
                case 1:
                    chemistryColor = CHEMISTRY_RED;
                    break;
                default:
                    chemistryColor = PEDESTAL_EMPTY;
                    break;
            }
            return chemistryColor;
        }
    }
}

/*
 * Picks text colours for the top, middle and bottom of a player card from the player's
 * CardFontColors map, using the keys "rating", "name" and "default". A missing "rating" or "name"
 * entry falls back to "default", and a missing "default" falls back to near-black RGB(3, 3, 3).
 */
using Dratavo.Media.Common;
using Dratavo.Media.Alvenix.Models;
using System.Collections.Generic;

namespace Dratavo.Media.Alvenix.Extensions
{
    public static class PlayerExtensions
    {
        /// <summary>
        /// For example, a map holding only "default" gives the top line that default colour, and an
        /// empty map gives RGB(3, 3, 3).
        /// </summary>
        public static SharedColor GetTopCardFontColor(this Player player)
        {
            var playerFontColors = player.CardFontColors;
            var defaultColor = GetDefaultTextColor(playerFontColors);
            var fontColor = defaultColor;

            if (playerFontColors.ContainsKey("rating"))
            {
                fontColor = playerFontColors["rating"];
            }

            return fontColor;
        }

        public static SharedColor GetMiddleCardFontColor(this Player player)
        {
            var playerFontColors = player.CardFontColors;
            var defaultColor = GetDefaultTextColor(playerFontColors);
            var fontColor = defaultColor;

            if (playerFontColors.ContainsKey("name"))
            {
                fontColor = playerFontColors["name"];
            }

            return fontColor;
        }

        /// <summary>
        /// The bottom area has no key of its own and always uses the default colour.
        /// </summary>
        public static SharedColor GetBottomCardFontColor(this Player player)
        {
            var playerFontColors = player.CardFontColors;
            return GetDefaultTextColor(playerFontColors);
        }

        /// <summary>
        /// CardFontColors must not be null, since ContainsKey is called on it directly.
        /// </summary>
        private static SharedColor GetDefaultTextColor(Dictionary<string, SharedColor> playerFontColors)
        {
            var defaultColor = SharedColor.FromRgb(3, 3, 3);

            if (playerFontColors.ContainsKey("default"))
            {
                defaultColor = playerFontColors["default"];
            }

            return defaultColor;
        }
    }
}

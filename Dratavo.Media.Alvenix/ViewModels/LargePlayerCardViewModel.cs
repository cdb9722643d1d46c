/*
 * Presents one Player on a large card. Every display property is a getter that reads PlayerModel
 * on demand, so nothing is cached. The text properties give null when no player is set, and the
 * three font colors fall back to SharedColor.Default.
 */
using System;

using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;
using Dratavo.Media.Alvenix.Commands;
using Dratavo.Media.Common;

namespace Dratavo.Media.Alvenix.ViewModels
{
    public class LargePlayerCardViewModel : BaseViewModel
    {
        Player _playerModel;
        public Player PlayerModel
        {
            get
            {
                return _playerModel;
            }
            set
            {
                // Only PlayerModel itself goes through SetProperty here. No notice is raised by
                // name for Rating, Name or the other derived getters, unlike
                // PitchCardViewModel.Model, which raises its dependents explicitly.
                SetProperty(ref _playerModel, value);
            }
        }

        public string Rating
        {
            get
            {
                // rating is turned into text with ToString, and the result is null when no player
                // is set.
                return PlayerModel?.rating.ToString();
            }
        }

        public string Position
        {
            get
            {
                return PlayerModel?.position;
            }
        }

        public string Name
        {
            get
            {
                // The ?. chain gives null when PlayerModel is null. A player whose short_name is
                // null makes ToUpper throw, and ToUpper uses the current culture.
                return PlayerModel?.short_name.ToUpper();
            }
        }

        /// <summary>
        /// Attribute1 to Attribute6 each show the player's matching attr value as text. Their
        /// labels come from the matching AttrNTitle properties below.
        /// </summary>
        public string Attribute1
        {
            get
            {
                return PlayerModel?.attr1.ToString();
            }
        }

        public string Attribute2
        {
            get
            {
                return PlayerModel?.attr2.ToString();
            }
        }

        public string Attribute3
        {
            get
            {
                return PlayerModel?.attr3.ToString();
            }
        }

        public string Attribute4
        {
            get
            {
                return PlayerModel?.attr4.ToString();
            }
        }

        public string Attribute5
        {
            get
            {
                return PlayerModel?.attr5.ToString();
            }
        }
        public string Attribute6
        {
            get
            {
                return PlayerModel?.attr6.ToString();
            }
        }
        /// <summary>
        /// Titles are passed through unchanged from the player, and are null when no player is set.
        /// </summary>
        public string Attribute1Title
        {
            get
            {
                return PlayerModel?.Attr1Title;
            }
        }

        public string Attribute2Title
        {
            get
            {
                return PlayerModel?.Attr2Title;
            }
        }

        public string Attribute3Title
        {
            get
            {
                return PlayerModel?.Attr3Title;
            }
        }

        public string Attribute4Title
        {
            get
            {
                return PlayerModel?.Attr4Title;
            }
        }

        public string Attribute5Title
        {
            get
            {
                return PlayerModel?.Attr5Title;
            }
        }
        public string Attribute6Title
        {
            get
            {
                return PlayerModel?.Attr6Title;
            }
        }
        public SharedColor TopColor
        {
            get
            {
                // Falls back to SharedColor.Default when no player is set. MiddleColor and
                // BottomColor use the same fallback with their own player methods.
                return PlayerModel?.GetTopCardFontColor() ?? SharedColor.Default;
            }
        }

        public SharedColor MiddleColor
        {
            get
            {
                return PlayerModel?.GetMiddleCardFontColor() ?? SharedColor.Default;
            }
        }

        public SharedColor BottomColor
        {
            get
            {
                return PlayerModel?.GetBottomCardFontColor() ?? SharedColor.Default;
            }
        }

        public string AvatarUrl
        {
            get
            {
                // Portrait image location taken from the player, or null when no player is set.
                return PlayerModel?.PortraitUrl;
            }
        }

        public string ClubUrl
        {
            get
            {
                // Both ?. steps give null when the player or its Club is missing, so the view gets
                // null rather than an exception. NationUrl below works the same way.
                return PlayerModel?.Club?.IconUrl;
            }
        }

        public string NationUrl
        {
            get
            {
                return PlayerModel?.Nation?.IconUrl;
            }
        }

        public string LargePlayerCardUrl
        {
            get
            {
                // Background image for the large card, taken from the player's LargeCardImageUrl.
                return PlayerModel?.LargeCardImageUrl;
            }
        }
    }
}

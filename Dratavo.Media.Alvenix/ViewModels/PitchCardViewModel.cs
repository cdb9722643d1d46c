/*
 * View model for a player card on the pitch. Setting Model raises change notices for every getter
 * derived from it, while the other values are plain notifying properties. Each instance owns its
 * own SelectFieldPlayerCommand.
 */
using System.Windows.Input;

using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;
using Dratavo.Media.Alvenix.Commands;


namespace Dratavo.Media.Alvenix.ViewModels
{
    public class PitchCardViewModel : BaseViewModel
    {
        Player _model;
        public Player Model
        {
            get
            {
                return _model;
            }
            set
            {
                // The field is assigned directly, so the named notices below fire on every set,
                // even for the same player. No notice is raised for Model itself.
                _model = value;
                OnPropertyChanged("PlayerRating");
                OnPropertyChanged("AvatarUrl");
                OnPropertyChanged("ClubUrl");
                OnPropertyChanged("NationUrl");
                OnPropertyChanged("MiniCardBackground");
                // Chemistry is reset to the fixed string "9" on every model change, overwriting
                // any value set earlier.
                Chemistry = "9";
            }
        }

        bool _isVisible;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                SetProperty(ref _isVisible, value);
            }
        }

        private string _playerPosition;
        public string PlayerPosition
        {
            get
            {
                return _playerPosition;
            }
            set
            {
                SetProperty(ref _playerPosition, value);
            }
        }

        private string _chemistry;
        public string Chemistry
        {
            get
            {
                return _chemistry;
            }
            set
            {
                SetProperty(ref _chemistry, value);
            }
        }

        public string PlayerRating
        {
            get
            {
                // Null when Model is not set. Otherwise rating is turned into text.
                return Model?.rating.ToString();
            }
        }

        public string AvatarUrl
        {
            get
            {
                return Model?.PortraitUrl;
            }
        }

        public string ClubUrl
        {
            get
            {
                // Null when there is no model or the model has no Club. NationUrl applies the same
                // rule to Nation.
                return Model?.Club?.IconUrl;
            }
        }

        public string NationUrl
        {
            get
            {
                return Model?.Nation?.IconUrl;
            }
        }

        public string MiniCardBackground
        {
            get
            {
                // Background image for the mini card, taken from the player's MiniCardImageUrl.
                return Model?.MiniCardImageUrl;
            }
        }

        public ICommand FieldPlayerSelectedCommand { get; private set; }

        private double _fontSize;
        public double FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                SetProperty(ref _fontSize, value);
            }
        }

        public PitchCardViewModel()
        {
            // A new command is created once per instance, and its private setter keeps outside
            // code from replacing it.
            FieldPlayerSelectedCommand = new SelectFieldPlayerCommand();
        }
    }
}

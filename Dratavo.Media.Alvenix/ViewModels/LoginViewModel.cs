/*
 * Drives a login form. Username and Password feed CanExecuteLogin, which is false while a login
 * runs or while either field is empty. Login copies the credentials and, on a background task,
 * calls Authentication.Login and, on success, SquadManager.UpdateUserSquads. It then switches to
 * the main thread to update state and messages. A successful login clears the password, stores the
 * user and session ids in CrossSettings, refreshes side navigation, and then either opens the
 * players view as root or navigates back.
 */
using System;

using Dratavo.Media.Common.ViewModels;
using System.Threading.Tasks;
using Plugin.Settings;
using Dratavo.Media.Alvenix.Commands;

namespace Dratavo.Media.Alvenix.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Settings keys under which OnLoginSuccess stores the authenticated user id and session
        /// id.
        /// </summary>
        public const string USER_ID_KEY = "USERNAME";
        public const string SESSION_ID_KEY = "SESSION_ID";

        bool _isLoggingIn;
        bool _isRoot;

        string _username;
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                SetProperty(ref _username, value);
                // CanExecuteLogin is computed, so it is raised by name whenever either input
                // changes. The Password setter does the same.
                OnPropertyChanged("CanExecuteLogin");
            }
        }
        string _password;
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                SetProperty(ref _password, value);
                OnPropertyChanged("CanExecuteLogin");
            }
        }

        public bool CanExecuteLogin
        {
            get
            {
                // For example, Username "a" with an empty Password gives false. Both fields filled
                // with no login in progress gives true.
                return !_isLoggingIn && !String.IsNullOrEmpty(Username) && !String.IsNullOrEmpty(Password);
            }
        }

        string _errorMessage;
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                SetProperty(ref _errorMessage, value);
            }
        }

        /// <summary>
        /// isRoot decides where OnLoginSuccess goes: true opens the players view as the new root,
        /// false navigates back.
        /// </summary>
        public LoginViewModel(bool isRoot)
        {

            _isRoot = isRoot;
        }

        public void Register()
        {
            MasterViewModel.Instance.View.NavigateToBrowser("https://www.squadsite.example/accounts/register/");
        }
        public void ResetPassword()
        {
            MasterViewModel.Instance.View.NavigateToBrowser("https://www.squadsite.example/accounts/password/reset/");
        }

        public void Login()
        {
            // The values are copied before the background task starts, so later edits to the
            // fields do not change the credentials sent.
            var username = Username;
            var password = Password;

            // Set before the task starts so CanExecuteLogin turns false at once, which blocks a
            // second login while this one runs.
            _isLoggingIn = true;
            OnPropertyChanged("CanExecuteLogin");

            Task.Run(() =>
            {
                // Both the login and, on success, the squad update run on the background thread,
                // before the UI hears the result.
                var result = Authentication.Login(username, password);
                if (result == Authentication.AuthenticationResult.Success)
                    SquadManager.UpdateUserSquads();

                // Property changes and navigation run on the main thread. _isLoggingIn is reset
                // there for every result, so the form is usable again after a failure or an error.
                MasterViewModel.Instance.InvokeOnMainThread(() =>
                {
                    _isLoggingIn = false;
                    OnPropertyChanged("CanExecuteLogin");

                    if (result == Authentication.AuthenticationResult.Success)
                    {
                        ErrorMessage = String.Empty;
                        OnLoginSuccess();

                    }
                    else if (result == Authentication.AuthenticationResult.Failure)
                    {
                        ErrorMessage = "Invalid username or password.";
                    }
                    else
                    {
                        // Any result other than Success or Failure gets this generic message.
                        ErrorMessage = "An error has occurred, please try again later.";
                    }
                });
            });
        }

        void OnLoginSuccess()
        {

            // Clearing Password through its setter also raises CanExecuteLogin, which is now false
            // because the password is empty.
            Password = String.Empty;

            CrossSettings.Current.AddOrUpdateValue(USER_ID_KEY, Authentication.UserId);
            CrossSettings.Current.AddOrUpdateValue(SESSION_ID_KEY, Authentication.SessionId);

            MasterViewModel.Instance.View.RefreshSideNavigationItems();

            if (_isRoot)
            {
                MasterViewModel.Instance.View.NavigateToRoot("PLAYERS_VIEW", null);
            }
            else
            {
                MasterViewModel.Instance.View.NavigateBack();
            }
        }
    }
}

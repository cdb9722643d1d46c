/*
 * A login screen that passes the typed username and password and the login, sign-up and
 * reset-password taps to a LoginViewModel. It shows the view model's CanExecuteLogin and
 * ErrorMessage. An isRoot flag from the arguments is given to the view model's constructor. Field
 * and button handlers are attached as lambdas in OnCreateView. PropertyChanged is observed only
 * between OnResume and OnPause.
 */
namespace Dratavo.Media.Alvenix.Android.Views {
    using System;
    using System.ComponentModel;
    using Dratavo.Media.Alvenix.ViewModels;
    using Dratavo.Media.GameDatabase.Android;
    using global::Android.OS;
    using global::Android.Text;
    using global::Android.Text.Method;
    using global::Android.Views;
    using global::Android.Widget;
    using EventHandler = global::System.EventHandler;
    using TextChangedEventArgs = global::Android.Text.TextChangedEventArgs;

    public class LoginFragment : GameDatabaseFragment {
        private const string IS_ROOT_KEY = "IsRootKey";
        
        /// <summary>
        /// isRoot defaults to true and is stored in the arguments so it survives re-creation of the
        /// fragment.
        /// </summary>
        public static LoginFragment NewInstance(bool isRoot = true) {
            LoginFragment fragment = new LoginFragment();
            var bundle = new Bundle();
            bundle.PutBoolean(IS_ROOT_KEY, isRoot);
            fragment.Arguments = bundle;
            return fragment;
        }

        private LoginViewModel _viewModel;
        private EditText _usernameField;
        private EditText _passwordField;
        private Button _loginButton;
        private TextView _errorMessage;
        private bool _isRoot;

        public override string AnalyticsScreenName => "Login";

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);

            if (Arguments != null) {
                // A missing key falls back to true. When the fragment has no Arguments at all,
                // _isRoot keeps its default of false.
                _isRoot = Arguments.GetBoolean(IS_ROOT_KEY, true);
            }
            _viewModel = new LoginViewModel(_isRoot);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            var view = inflater.Inflate(Resource.Layout.LoginScreen, container, false);

            _usernameField = view.FindViewById<EditText>(Resource.Id.username_field);
            // Every text change pushes the whole field text, so the view model always holds the
            // current contents.
            _usernameField.TextChanged += (sender, e) => _viewModel.Username = e.Text.ToString();

            _passwordField = view.FindViewById<EditText>(Resource.Id.password_field);
            _passwordField.TextChanged += (sender, e) => _viewModel.Password = e.Text.ToString();
            
            _loginButton = view.FindViewById<Button>(Resource.Id.login_button);
            _loginButton.Click += (sender, e) => _viewModel.Login();

            _errorMessage = view.FindViewById<TextView>(Resource.Id.login_error_message);

            var signupButton = view.FindViewById<Button>(Resource.Id.signup_button);
            signupButton.MovementMethod = null;
            signupButton.Click += (sender, e) => _viewModel.Register();

            var resetPasswordButton = view.FindViewById<Button>(Resource.Id.reset_password_button);
            resetPasswordButton.MovementMethod = null;
            resetPasswordButton.Click += (sender, e) => _viewModel.ResetPassword();

            return view;
        }

        public override void OnResume() {
            base.OnResume();
            _viewModel.PropertyChanged += OnPropertyChanged;
            // Changes made while not subscribed are applied now.
            _loginButton.Enabled = _viewModel.CanExecuteLogin;
            _errorMessage.Text = _viewModel.ErrorMessage;
        }

        public override void OnPause() {
            base.OnPause();
            // This removal mirrors the subscription in OnResume, so handlers do not pile up across
            // pause and resume cycles.
            _viewModel.PropertyChanged -= OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Between resumes the button's enabled state changes only through this notification.
            if (e.PropertyName == nameof(LoginViewModel.CanExecuteLogin)) {
                _loginButton.Enabled = _viewModel.CanExecuteLogin;
            }
            else if (e.PropertyName == nameof(LoginViewModel.ErrorMessage)) {
                _errorMessage.Text = _viewModel.ErrorMessage;
            }
        }
    }
}

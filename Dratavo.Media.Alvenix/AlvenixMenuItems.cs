/*
 * Builds the side navigation menu once, as a shared list of titled commands. Each command
 * navigates the master view to the root page named by one of the key constants. Some entries also
 * carry a can-execute predicate on squad counts or login state, which is evaluated whenever it is
 * asked for. This lets the view offer those entries only when they apply.
 */
using Dratavo.Media.Common.Commands;
using Dratavo.Media.Common.Models;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;
using Plugin.Settings;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dratavo.Media.Alvenix
{
    public class AlvenixMenuItems
    {
        /// <summary>
        /// These strings are passed to NavigateToRoot to choose the root view, so renaming one
        /// changes which page a menu entry opens.
        /// </summary>
        public const string PLAYERS_KEY = "PLAYERS_VIEW";
        public const string PLAYER_DETAILS_KEY = "PLAYER_DETAILS_VIEW";

        public const string SQUAD_BUILDER_RO_KEY = "SQUAD_BUILDER_RO_VIEW";
        public const string SQUAD_BUILDER_EDIT_KEY = "SQUAD_BUILDER_EDIT_VIEW";
        public const string MY_SQUADS_KEY = "MY_SQUADS_VIEW";
        public const string TOP_SQUADS_KEY = "TOP_SQUADS_VIEW";
        public const string USER_SQUADS_KEY = "USER_SQUADS_VIEW";
        public const string FILTERS_KEY = "FILTERS_VIEW";
        public const string TAX_CALC_KEY = "TAX_CALC_VIEW";

        public const string SETTINGS_KEY = "SETTINGS_VIEW";

        public const string LOGIN_KEY = "LOGIN_VIEW";
        public const string LOGOUT_KEY = "LOGOUT_VIEW";

        /// <summary>
        /// Items is a public mutable static list, so additions or removals by other code are seen
        /// by every user of the menu.
        /// </summary>
        public static List<NavigationMenuItem> Items;
        /// <summary>
        /// The static constructor runs once, before the class is first used. The order of the Add
        /// calls below is the order of the menu.
        /// </summary>
        static AlvenixMenuItems()
        {
            Items = new List<NavigationMenuItem>();

            Items.Add(new NavigationMenuItem
            {
                Title = "PLAYERS",
                Command = new Command((obj) => { MasterViewModel.Instance.View.NavigateToRoot(PLAYERS_KEY); })
            });

            Items.Add(new NavigationMenuItem
            {
                Title = "SQUADS",
                Command = new Command((obj) => { MasterViewModel.Instance.View.NavigateToRoot(TOP_SQUADS_KEY); })
            });

            Items.Add(new NavigationMenuItem
            {
                Title = "SQUAD BUILDER",
                Command = new Command((obj) => { MasterViewModel.Instance.View.NavigateToRoot(SQUAD_BUILDER_EDIT_KEY); })
            });

            // MY SQUADS passes 0 as an extra navigation argument. It can run only when the user
            // has at least one server squad or local squad.
            Items.Add(new NavigationMenuItem
            {
                Title = "MY SQUADS",
                Command = new Command((obj) => { MasterViewModel.Instance.View.NavigateToRoot(MY_SQUADS_KEY, 0); }, (arg) => { return SquadManager.UserSquads.Count > 0 || SquadManager.LocalSquads.Count > 0; })
            });

            Items.Add(new NavigationMenuItem
            {
                Title = "TAX CALCULATOR",
                Command = new Command((obj) => { MasterViewModel.Instance.View.NavigateToRoot(TAX_CALC_KEY); })
            });

            // LOGIN can run only while logged out, and LOGOUT below only while logged in, so for a
            // given login state exactly one of the two is available.
            Items.Add(new NavigationMenuItem
            {
                Title = "LOGIN",
                Command = new Command((obj) => { MasterViewModel.Instance.View.NavigateToRoot(LOGIN_KEY, true); }, (arg) => { return !Authentication.IsLoggedIn; })
            });

            Items.Add(new NavigationMenuItem
            {
                Title = "LOGOUT",
                Command = new Command((obj) =>
                {
                    // Logout runs off the UI thread. Refreshing the menu and navigating touch the
                    // view, so they are marshalled back to the main thread. The refresh comes
                    // after logout so the menu is rebuilt against the new login state.
                    Task.Run(() =>
                    {
                        Authentication.Logout();
                        // If Authentication.Logout throws, these saved keys are kept and no
                        // navigation happens, because the exception stays inside the task.
                        CrossSettings.Current.Remove("USERNAME");
                        CrossSettings.Current.Remove("SESSION_ID");
                        MasterViewModel.Instance.View.InvokeOnMainThread(() =>
                        {
                            MasterViewModel.Instance.View.RefreshSideNavigationItems();
                            MasterViewModel.Instance.View.NavigateToRoot(PLAYERS_KEY);
                        });
                        
                    });
                    
                }, (arg) => { return Authentication.IsLoggedIn; })
            });
        }
    }
}

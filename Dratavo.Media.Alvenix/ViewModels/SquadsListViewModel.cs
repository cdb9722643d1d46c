/*
 * Supplies a list of squads from one of four sources, chosen by which constructor is used: a
 * filtered general listing, one user's squads, the signed-in user's saved squads, or squads stored
 * on the device. Every constructor sets Mode and then calls Initialize, which starts the list
 * empty. LoadListings fetches for that mode on a background task, replaces Squads and reports
 * problems through Failed. SelectSquad builds a SquadBuilderViewModel for the chosen entry and
 * navigates to the builder on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dratavo.Media.Common;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Commands;
using Dratavo.Media.Alvenix.Models;

namespace Dratavo.Media.Alvenix.ViewModels
{
    public class SquadsListViewModel : BaseViewModel
    {
        /// <summary>
        /// The modes which cause different data sources to be used
        /// </summary>
        public enum SquadDisplayMode
        {
            General,
            User,
            MySquads,
            LocalSquads
        }

        /// <summary>
        /// Represents a general callback interface for callers to recieve callbacks
        /// </summary>
        public interface ICallback
        {
            void SquadSelected(int squadId);
        }

        #region Private Fields
        /// <summary>
        /// LoadListings replaces this list as a whole rather than editing it.
        /// </summary>
        private List<SquadResponse.SquadData> _squads;
        private SquadResponse.SquadData _selectedItem;
        private string _userHeader;
        /// <summary>
        /// The order and filter values are passed unchanged to the general listing request; both
        /// stay null in the other modes.
        /// </summary>
        private string _order;
        private Dictionary<string, string> _parameters;
#pragma warning disable CC0007 // Resolve compiler warning (qualifier)
        

        #endregion

        #region Constructor

        /// <summary>
        /// Generic constructor with List details
        /// </summary>
        public SquadsListViewModel(string order, Dictionary<string, string> parameters)
        {
            // Only this constructor sets the order and filters that General mode sends.
            Mode = SquadDisplayMode.General;
            _order = order;
            _parameters = parameters;

            Initialize();
        }

        /// <summary>
        /// User-specific constructor
        /// </summary>
        public SquadsListViewModel(int userId)
        {
            // LoadListings reads UserId to fetch both the header name and the squads.
            Mode = SquadDisplayMode.User;
            UserId = userId;
            Initialize();
        }

        /// <summary>
        /// My squad and local squad constructor
        /// </summary>
        public SquadsListViewModel(SquadDisplayMode mode)
        {
            // Passing General or User here leaves the order and filters null, or UserId at 0, for
            // those modes.
            Mode = mode;
            Initialize();
        }

        #endregion
        #region Events


        #endregion



        #region Public Properties

        public int? CallbackViewModelId { get; set; }

        public List<SquadResponse.SquadData> Squads { get { return _squads; } set { SetProperty(ref _squads, value); } }
        public SquadResponse.SquadData SelectedItem { get { return _selectedItem; } set { SetProperty(ref _selectedItem, value); } }

        /// <summary>
        /// A header view to display, used when the Mode is User
        /// </summary>
        public string UserHeader { get { return _userHeader; } set { SetProperty(ref _userHeader, value); } }

        public event EventHandler<string> Failed;

        /// <summary>
        /// Used for closing the modal
        /// </summary>
        public System.Windows.Input.ICommand CloseModalCommand { get; private set; }



#pragma warning restore CC0007 // Resolve compiler warning (qualifier)
        /// <summary>
        /// Used for opening the Filters dialog
        /// </summary>
        public System.Windows.Input.ICommand LaunchFiltersCommand { get; private set; }

        #endregion
        #region Public Methods
#pragma warning disable CC0057 // Unused parameters

        public SquadDisplayMode Mode { get; private set; }

        public int UserId { get; private set; }

        /// <summary>
        /// Votes are hidden only for squads stored on the device.
        /// </summary>
        public bool ShowVotes { get { return Mode != SquadDisplayMode.LocalSquads; } }

        /// <summary>
        /// Gives Squads an empty list before any load and creates the filters command.
        /// </summary>
        private void Initialize()
        {
            Squads = new List<SquadResponse.SquadData>();
            LaunchFiltersCommand = new LaunchFiltersCommand();
        }
        /// <summary>
        /// Select one of the squads from the list.
        /// If in local mode, we can assume the NSD as being the one we want.
        /// </summary>
        public void SelectSquad(SquadResponse.SquadData data)
        {
            // The builder view model is built on the background task; only the navigation, which
            // uses its Id, is sent to the main thread.
            Task.Run(() =>
                              {
                                  SquadBuilderViewModel vm;
                                  // Local entries carry the whole squad in data.Squad, so the
                                  // builder is made from it directly. Other modes pass the squad's
                                  // _id to the builder instead.
                                  if (Mode == SquadDisplayMode.LocalSquads)
                                  {
                                      vm = new SquadBuilderViewModel(new SquadViewModel(new Squad(data.Squad)));
                                  }
                                  else
                                  {
                                      vm = new SquadBuilderViewModel(data._id);
                                  }
                                  MasterViewModel.Instance.InvokeOnMainThread(() => MasterViewModel.Instance.View.NavigateTo("SquadBuilderView", vm.Id, false));
                              });
        }

        /// <summary>
        /// Loads the listing data from Alvenix again
        /// </summary>
        public void LoadListings()
        {
            // Runs on a background task, so Squads and UserHeader change, and Failed fires, off
            // the main thread.
            Task.Run(() =>
                              {
                                  try
                                  {
                                      SquadResponse results = null;
                                      List<SquadResponse.SquadData> finalResults = null;

                                      switch (Mode)
                                      {
                                          case SquadDisplayMode.General:
                                              // A null response leaves finalResults null, so the
                                              // list keeps its previous contents and no message is
                                              // raised.
                                              results = Authentication.LoadSquads(_order, _parameters);
                                              if (results != null)
                                              {
                                                  finalResults = results.data; 
                                                  Logger.Info(results == null ? null : results.data.Count.ToString());
                                              }
                                              break;
                                          case SquadDisplayMode.User:
                                              // The header is set even if the squad request then
                                              // fails. If the user lookup returns null, the
                                              // previous header stays.
                                              User user = User.FromId(UserId);
                                              if (user != null)
                                              {
                                                  UserHeader = string.Format("{0}'s Squads", user.username);
                                              }
                                              results = Authentication.LoadUserSquads(UserId);
                                              if (results != null)
                                              {
                                                  finalResults = results.data;
                                              }
                                              break;
                                          case SquadDisplayMode.MySquads:
                                              //In My squads mode, we are able to check the user's squads
                                              if (Authentication.IsLoggedIn)
                                              {
                                                  // Refreshes the manager's copy first, then takes its
                                                  // list as the result.
                                                  SquadManager.UpdateUserSquads();
                                                  finalResults = SquadManager.UserSquads;
                                              }
                                              else
                                              {
                                                  // Users who are not logged in get this message, and
                                                  // finalResults stays null, so the list is not
                                                  // cleared.
                                                  if (Failed != null) Failed(this, "Login to see your squads saved on Alvenix");
                                              }
                                              break;
                                          // Each saved squad is converted with ToSquadData, so the
                                          // result is a list even when the store is empty.
                                          case SquadDisplayMode.LocalSquads:
                                              //LoadingLocalSquads is the simplest, we only need to map from the saved squads
                                              finalResults = SquadManager.LocalSquads.Select(s => s.ToSquadData()).ToList();
                                              break;
                                      }

                                      if (finalResults != null)
                                      {
                                          // An empty list is shown too, so earlier squads don't stay on screen.
                                          Squads = finalResults;
                                          // For zero squads the list is replaced first, and then
                                          // Failed reports that there is nothing to show.
                                          if (finalResults.Count == 0)
                                          {
                                              if (Failed != null) Failed(this, "There are no squads to display.");
                                          }
                                      }

                                  }
                                  catch (Exception e)
                                  {
                                      // Any exception in the chosen branch is logged and reported
                                      // with a general message, and Squads keeps whatever it held
                                      // before.
                                      Logger.Error("Failed to load squads.", e, true);
                                      if (Failed != null) Failed(this, "Failed to load squads.");
                                  }
                              });

#pragma warning restore CC0057 // Unused parameters
        }
        #endregion
    }

    public class SquadsListItemViewModel
    {
        public SquadsListItemViewModel()
        {

        }
    }
}

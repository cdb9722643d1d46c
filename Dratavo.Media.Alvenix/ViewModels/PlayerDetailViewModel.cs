/*
 * Backs a player detail view by holding a Player, building labelled stat and trait rows from it,
 * and tracking the player's hype count. Setting PlayerModel starts a background load of the hype
 * from the server, and PlayerHype raises change notification when that load assigns it. Vote
 * changes the shown hype locally, raises UpVoted or DownVoted, and can send the vote to the server
 * in the background.
 */
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Dratavo.Media.Alvenix.ViewModels
{
    public class PlayerDetailViewModel : BaseViewModel
    {
        public event EventHandler UpVoted;
        public event EventHandler DownVoted;

        private Player _playerModel;

        private string _playerHype;
        
        /// <summary>
        /// With no player, Stats and Traits return empty lists and StatSections returns null until
        /// PlayerModel is set.
        /// </summary>
        public PlayerDetailViewModel()
        {
            
        }

        public PlayerDetailViewModel(Player player)
        {
            PlayerModel = player;
        }

        public Player PlayerModel
        {
            get
            {
                return _playerModel;
            }
            set
            {
                // SetProperty runs first so that LoadPlayerHype reads the new player. A reload
                // starts on every assignment, including null, which loads nothing.
                SetProperty(ref _playerModel, value);
                LoadPlayerHype();
            }
        }

        public string PlayerHype
        {
            get
            {
                return _playerHype;
            }
            set
            {
                SetProperty(ref _playerHype, value);
            }
        }

        /// <summary>
        /// A new list is built on every read, so its rows reflect the player at the moment of
        /// reading.
        /// </summary>
        public List<StatItem> Stats
        {
            get
            {
                if (PlayerModel != null)
                {
                    var returnItems = new List<StatItem>();
                    returnItems.Add(new StatItem("Attacker Rating", PlayerModel.attacker_stats));
                    returnItems.Add(new StatItem("Creator Rating", PlayerModel.creator_stats));
                    returnItems.Add(new StatItem("Defender Rating", PlayerModel.defender_stats));
                    returnItems.Add(new StatItem("Beast Rating", PlayerModel.beast_stats));
                    returnItems.Add(new StatItem("Heading Rating", PlayerModel.heading_stats));
                    // The two totals are converted with ToString, while the five ratings above are
                    // passed as they are.
                    returnItems.Add(new StatItem("Total Stats", PlayerModel.TotalStats.ToString()));
                    returnItems.Add(new StatItem("Total IGS", PlayerModel.TotalInGameStats.ToString()));

                    return returnItems;
                }
                else
                {
                    return new List<StatItem>();
                }
                
            }
        }

        public List<ItemGroup> StatSections
        {
            get
            {
                if(PlayerModel != null)
                {
                    return PlayerDetailStatItems.GetStatGroups(PlayerModel);
                }

                // Unlike Stats and Traits, this returns null rather than an empty list when there
                // is no player, so callers must handle null.
                return null;
            }
        }

        public List<StatItem> Traits
        {
            get
            {
                if(PlayerModel != null)
                {
                    var returnItems = new List<StatItem>();
                    // A missing club, league or nation gives a row with a null name and icon
                    // instead of throwing.
                    returnItems.Add(new StatItem("Club", PlayerModel?.Club?.name, PlayerModel?.Club?.IconUrl));
                    returnItems.Add(new StatItem("League", PlayerModel?.League?.name, PlayerModel?.League?.IconUrl));
                    returnItems.Add(new StatItem("Nation", PlayerModel?.Nation?.name, PlayerModel?.Nation?.IconUrl));
                    returnItems.Add(new StatItem("Source", PlayerModel.revision_source));
                    returnItems.Add(new StatItem("Skill Moves", PlayerModel.skill_moves + " ★"));
                    returnItems.Add(new StatItem("Weak Foot", PlayerModel.weak_foot_skill + " ★"));
                    returnItems.Add(new StatItem("Strong Foot", PlayerModel.foot));
                    // The age is whole days divided by 365 and truncated, measured against local
                    // time. For example, 9,000 days gives 24.66, which is shown as 24.
                    returnItems.Add(new StatItem("Age", ((int)((DateTime.Now - PlayerModel.BirthDate).TotalDays / 365D)).ToString(CultureInfo.InvariantCulture)));
                    returnItems.Add(new StatItem("Height", PlayerModel.HeightDisplayString));
                    returnItems.Add(new StatItem("Workrates", PlayerModel.AttackingWorkRateDisplayString + " / " + PlayerModel.DefendingWorkRateDisplayString));

                    return returnItems;
                }
                else
                {
                    return new List<StatItem>();
                }
            }
        }

        private void LoadPlayerHype()
        {
            if(PlayerModel != null)
            {
                Task.Run(() =>
                {
                    // The hype is assigned from the background thread once the server call
                    // returns, replacing any value set by Vote in the meantime.
                    PlayerHype = Authentication.LoadHype(PlayerModel.Id);
                });
            }
        }

        /// <summary>
        /// When sendToServer is false, only the event is raised: the count is left unchanged and
        /// the server is not called. With "12" an up vote shows "13". A null or non-numeric hype
        /// parses to 0, so it becomes "1" or "-1".
        /// </summary>
        public void Vote(bool isUpVote, bool sendToServer)
        {
            if (isUpVote)
            {
                if (sendToServer)
                {
                    var hype = 0;
                    int.TryParse(PlayerHype, out hype);
                    PlayerHype = (hype + 1).ToString();
                }

                var onUpVoted = UpVoted;

                if (onUpVoted != null)
                {
                    // Handlers receive null event args rather than EventArgs.Empty.
                    onUpVoted(this, null);
                }
            }
            else
            {
                if (sendToServer)
                {
                    var hype = 0;
                    int.TryParse(PlayerHype, out hype);
                    PlayerHype = (hype - 1).ToString();
                }

                var onDownVoted = DownVoted;

                if (onDownVoted != null)
                {
                    onDownVoted(this, null);
                }
            }

            if (sendToServer)
            {
                // The lambda reads PlayerModel when the task runs, so PlayerModel must still be
                // set then. Otherwise the call throws inside the task and the vote is not sent.
                Task.Run(() =>
                {
                    Authentication.VotePlayer(isUpVote, PlayerModel.Id, PlayerModel.slug);
                });
            }
        }
    }
}

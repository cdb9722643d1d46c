using Dratavo.Media.Common;
using Dratavo.Media.Common.Helpers;
using Dratavo.Media.GameDatabase.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dratavo.Media.Alvenix.Models
{
    /// <summary>
    /// Represents a team of football players that has been saved to Alvenix.
    /// </summary>
    public class Squad
    {

        /// <summary>
        /// The number of players who can be on the field at the same time.
        /// </summary>
        public const int FIELD_SIZE = 11;

        /// <summary>
        /// The number of additional players that can be contained within the Squad.
        /// </summary>
        public const int BENCH_SIZE = 7;

        /// <summary>
        /// The number of additional players that can be contained within the Squad.
        /// </summary>
        public const int RESERVE_SIZE = 5;

        /// <summary>
        /// The maximum possible chemistry a single player can have.
        /// </summary>
        private const int MAX_INDIVIDUAL_CHEMISTRY = 10;

        /// <summary>
        /// The maximum possible chemistry the Squad can have.
        /// </summary>
        private const int MAX_COMBINED_CHEMISTRY = 100;

        /// <summary>
        /// The value of the content-type field used to tie the squad to the game as a separate property.
        /// </summary>
        public static int CONTENT_TYPE = 578;

        /// <summary>
        /// A list of sections that the squad can be published within.
        /// </summary>
        public static List<string> SquadSections = new List<string>() { "Funny", "Sweaty", "Playable", "Newsworthy", "Community", "Creative" };

        /// <summary>
        /// A list of the field players in the Squad.
        /// </summary>
        public FieldPlayer[] Field = ArrayExtensions.Init(new FieldPlayer[FIELD_SIZE], () => new FieldPlayer());

        /// <summary>
        /// A list of the Bench players in the Squad.
        /// </summary>
        public FieldPlayer[] Bench = ArrayExtensions.Init(new FieldPlayer[BENCH_SIZE], () => new FieldPlayer());

        /// <summary>
        /// A list of the Reserve players in the Squad.
        /// </summary>
        public FieldPlayer[] Reserve = ArrayExtensions.Init(new FieldPlayer[RESERVE_SIZE], () => new FieldPlayer());

        /// <summary>
        /// Name of the Squad.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Name of the section this squad is currently classified as.
        /// </summary>
        public string Section { get; set; }

        /// <summary>
        /// Name of the squad's type.
        /// </summary>
        public string SquadType { get; set; }

        /// <summary>
        /// The Squad's image cover for display.
        /// </summary>
        public string CoverImageUrl { get; set; }

        /// <summary>
        /// The Squad's Alvenix id.
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// The Squad's creation date.
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// The Squad's current chemistry.
        /// </summary>
        public int Chemistry { get; private set; }

        /// <summary>
        /// The Squad's current rating.
        /// </summary>
        public float Rating { get; private set; }

        /// <summary>
        /// The Squad's comment sum.
        /// </summary>
        public int CommentSum { get; set; }

        /// <summary>
        /// The Formation being used by this Squad.
        /// </summary>
        private string _formationName;

        /// <summary>
        /// The Squad's original server copy (if exists).
        /// </summary>
        [JsonIgnore]
        public Squad OriginalSquad { get; set; }

        /// <summary>
        /// The name of the Formation being used by this Squad.
        /// </summary>
        public string FormationName
        {
            get
            {
                return _formationName;
            }

            set
            {
                // Recalculation runs only when the name actually changes. OnFormationUpdated
                // already recalculates both chemistry and rating, so chemistry is computed a
                // second time on the next line.
                if (_formationName != value)
                {
                    _formationName = value;
                    OnFormationUpdated(EventArgs.Empty);
                    CalculateChemistry();
                }
            }
        }

        /// <summary>
        /// The Formation being used by this Squad.
        /// </summary>
        [JsonIgnore]
        public Formation Formation
        {
            get
            {
                // The name is resolved anew on every access. The result can be null for an unknown
                // name, and the callers check for that.
                return Formation.FromName(FormationName);
            }
        }

        /// <summary>
        /// A collection of player objects for serialization to local or remote.
        /// </summary>
        [JsonIgnore]
        public List<FieldPlayer> Players
        {
            get
            {
                var players = new List<FieldPlayer>();
                players.AddRange(Field.Where(fp => fp.Player != null));
                players.AddRange(Bench.Where(fp => fp.Player != null));
                players.AddRange(Reserve.Where(fp => fp.Player != null));
                return players;
            }
        }

        /// <summary>
        /// A collection of players from the squad's bench and reserve.
        /// </summary>
        [JsonIgnore]
        public FieldPlayer[] BenchReservePlayers
        {
            get
            {
                // The result always holds 12 entries, bench first and then reserve, including
                // empty slots. Players, by contrast, leaves empty slots out.
                var players = new FieldPlayer[BENCH_SIZE + RESERVE_SIZE];
                this.Bench.CopyTo(players, 0);
                this.Reserve.CopyTo(players, this.Bench.Length);
                return players;
            }
        }

        /// <summary>
        /// Event raised when the field players have been updated.
        /// </summary>
        public event EventHandler<FieldPlayerUpdatedEventArgs> FieldPlayerUpdated;

        /// <summary>
        /// Event raised when the calculated chemistry of the squad has changed.
        /// </summary>
        public event EventHandler ChemistryUpdated;

        /// <summary>
        /// Event raised when the calculated rating of the squad has changed.
        /// </summary>
        public event EventHandler RatingUpdated;

        /// <summary>
        /// Event raised when the selected formation of the squad has changed.
        /// </summary>
        public event EventHandler FormationUpdated;

        /// <summary>
        /// A dictionary of positions with their related position counterparts.
        /// </summary>
        public static readonly Dictionary<string, HashSet<string>> RelatedPositions = new Dictionary<string, HashSet<string>>()
        {
            {"LF", new HashSet<string>(){ "LW"}},
            {"RWB", new HashSet<string>(){ "RB" }},
            {"RW", new HashSet<string>(){ "RM", "RF" }},
            {"LB", new HashSet<string>(){ "LWB" }},
            {"RB", new HashSet<string>(){ "RWB" }},
            {"CM", new HashSet<string>(){ "CAM", "CDM" }},
            {"CB", new HashSet<string>(){ string.Empty }},
            {"LM", new HashSet<string>(){ "LW" }},
            {"CF", new HashSet<string>(){ "CAM", "ST" }},
            {"ST", new HashSet<string>(){ "CF" }},
            {"LW", new HashSet<string>(){ "LM", "LF" }},
            {"RF", new HashSet<string>(){ "RW" }},
            {"CAM", new HashSet<string>(){ "CF", "CM" }},
            {"CDM", new HashSet<string>(){ "CM" }},
            {"LWB", new HashSet<string>(){ "LB" }},
            {"RM", new HashSet<string>(){ "RW" }},
            {"GK", new HashSet<string>(){ string.Empty }}
        };

        /// <summary>
        /// A dictionary of positions with their unrelated position counterparts.
        /// </summary>
        public static readonly Dictionary<string, HashSet<string>> UnrelatedPositions = new Dictionary<string, HashSet<string>>()
        {
            {"LF", new HashSet<string>(){ "ST", "CF", "RF", "LM" }},
            {"RWB", new HashSet<string>(){ "RM", "RW", "LWB" }},
            {"RW", new HashSet<string>(){ "LW", "RWB" }},
            {"LB", new HashSet<string>(){ "LM", "CB", "RB" }},
            {"RB", new HashSet<string>(){ "RM", "CB", "LB" }},
            {"CM", new HashSet<string>(){ "LM", "RM" }},
            {"CB", new HashSet<string>(){ "RB", "LB", "CDM" }},
            {"LM", new HashSet<string>(){ "LF", "CM", "LB", "RM", "LWB" }},
            {"CF", new HashSet<string>(){ "LF", "RF" }},
            {"ST", new HashSet<string>(){ "LF", "RF"}},
            {"LW", new HashSet<string>(){ "RW", "LWB" }},
            {"RF", new HashSet<string>(){ "ST", "CF", "LF", "RM" }},
            {"CAM", new HashSet<string>(){ "CDM" }},
            {"CDM", new HashSet<string>() { "CB", "CAM" }},
            {"LWB", new HashSet<string>(){ "LM", "LW", "RWB" }},
            {"RM", new HashSet<string>(){ "RF", "CM", "RB", "LM", "RWB" }},
            {"GK", new HashSet<string>(){ string.Empty }}
        };

        /// <summary>
        /// A dictionary of positions containing all of their related position counterparts.
        /// </summary>
        public static readonly Dictionary<string, HashSet<string>> AllRelatedPositions = new Dictionary<string, HashSet<string>>()
        {
            {"ST", new HashSet<string>(){"ST", "CF", "CM", "CAM","CDM"}},
            {"LF", new HashSet<string>(){"LF", "LM", "LW"}},
            {"CF", new HashSet<string>(){"CF","ST", "CM", "CAM","CDM"}},
            {"RF", new HashSet<string>(){"RF", "RW", "RM"}},
            {"LW", new HashSet<string>(){"LW", "LM", "LF"}},
            {"RW", new HashSet<string>(){"RW", "RM", "RF"}},
            {"CM", new HashSet<string>(){"CM", "CDM", "CAM","CF","ST"}},
            {"CAM", new HashSet<string>(){"CAM", "CM", "CDM", "CF", "ST"}},
            {"CDM", new HashSet<string>(){"CDM", "CM", "CAM", "CF", "ST"}},
            {"LM", new HashSet<string>(){"LM", "LW", "LF"}},
            {"RM", new HashSet<string>(){"RM", "RW", "RF"}},
            {"RB", new HashSet<string>(){"RB", "RWB"}},
            {"LB", new HashSet<string>(){"LB", "LWB"}},
            {"LWB", new HashSet<string>(){"LWB","LB"}},
            {"RWB", new HashSet<string>(){"RWB","RB"}},
            {"CB",new HashSet<string>(){"CB"}},
            {"GK",new HashSet<string>(){"GK"}}
        };

        public Squad()
        {
            Id = -1;
        }

        /// <summary>
        /// Constructor that initializes a squad based off of an existing squad.
        /// <param name="squad">The squad to stem from.</param>
        /// </summary>
        public Squad(Squad squad)
            : this(squad.Id, squad.Name, squad.FormationName, squad.CoverImageUrl)
        {
            this.Created = squad.Created;
            this.Section = squad.Section;
            Array.Copy(squad.Field.Select(fp => fp.Copy()).ToArray(), Field, FIELD_SIZE);
            Array.Copy(squad.Bench.Select(fp => fp.Copy()).ToArray(), Bench, BENCH_SIZE);
            Array.Copy(squad.Reserve.Select(fp => fp.Copy()).ToArray(), Reserve, RESERVE_SIZE);
            // The source is kept so that Equals can detect edits made after this copy.
            this.OriginalSquad = squad;
            this.CommentSum = squad.CommentSum;
        }

        /// <summary>
        /// Constructor for squad from a detailed request.
        /// </summary>
        /// <param name="response"></param>
        public Squad(SquadDetailResponse response)
            : this(response.Id, response.Name, response.Formation, response.CoverImage)
        {
            InitializePlayers(response.Players);
            this.CommentSum = response.CommentSum;
        }

        /// <summary>
        /// Constructor with empty field values.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="formationName"></param>
        /// <param name="coverImageUrl"></param>
        public Squad(int id, string name, string formationName, string coverImageUrl)
        {
            Id = id;
            Name = name;
            // This goes through the property setter, so chemistry and rating are calculated right
            // away. No handlers can be attached yet, and no players are loaded at this point.
            FormationName = formationName;
            CoverImageUrl = coverImageUrl;
        }
        
        public static Squad FromId(int id)
        {
            SquadDetailResponse response = Authentication.LoadSquadDetails(id);
            if (response != null)
            {
                // Wrapping the loaded squad makes its OriginalSquad the server copy. HasChanges
                // and CanSave compare against that copy.
                return new Squad(new Squad(response));
            }
            return null;
        }

        /// <summary>
        /// Initializes the squad's players based off of an array of SquadPlayerResponses.
        /// </summary>
        /// <param name="players"></param>
        private void InitializePlayers(SquadDetailResponse.SquadPlayerResponse[] players)
        {
            if (players == null)
                return;

            // The flat index maps onto sections: 0 to 10 is the field, 11 to 17 the bench, and 18
            // to 22 the reserve. A skipped entry leaves its slot empty without shifting later
            // players into it.
            for (int i = 0; i < players.Length; i++)
            {
                var playerResponse = players[i];

                // For some reason, if there's no player the id will be zero
                if (playerResponse.Id == 0)
                {
                    // An id of zero marks an empty slot, so the slot keeps its default
                    // FieldPlayer.
                    continue;
                }

                // This fetch happens once per filled slot, and the constructor waits for every
                // fetch to finish.
                var player = ListingLoader.FetchListing(playerResponse.Id);

                if (player == null)
                {
                    Logger.Warn("Failed to load player with id: " + playerResponse.Id);
                    continue;
                }

                // First 11 players are on the field
                if (i < FIELD_SIZE)
                {
                    // Only field players take their position and loyalty from the server entry.
                    // Bench and reserve players use the listing's own position.
                    Field[i].IsLoyal = playerResponse.Loyalty;
                    Field[i].Player = player;
                    Field[i].Position = playerResponse.Position;
                }
                // Next 7 players are on the bench
                else if (i < FIELD_SIZE + BENCH_SIZE)
                {
                    Bench[i - FIELD_SIZE].Player = player;
                    Bench[i - FIELD_SIZE].Position = player.position;
                }
                // Next 5 players are in reserve
                else if (i < FIELD_SIZE + BENCH_SIZE + RESERVE_SIZE)
                {
                    Reserve[i - FIELD_SIZE - BENCH_SIZE].Player = player;
                    Reserve[i - FIELD_SIZE - BENCH_SIZE].Position = player.position;
                }
                else
                {
                    Logger.Warn("Too many players were provided when initialiizing squad. Total Player Count: " + players.Length);
                    break;
                }
            }
        }

        /// <summary>
        /// Raise the FieldPlayerUpdated event.
        /// </summary>
        /// <param name="e">Event arguments specifying which field player changed.</param>
        private void OnFieldPlayerUpdated(FieldPlayerUpdatedEventArgs e)
        {
            var handler = FieldPlayerUpdated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raise the ChemistryUpdated event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        private void OnChemistryUpdated(EventArgs e)
        {
            var handler = ChemistryUpdated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raise the RatingUpdated event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        private void OnRatingUpdated(EventArgs e)
        {
            var handler = RatingUpdated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raise the FormationUpdated event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        private void OnFormationUpdated(EventArgs e)
        {
            var handler = FormationUpdated;
            if (handler != null)
            {
                handler(this, e);
            }

            CalculateChemistry();

            CalculateRating();
        }

        /// <summary>
        /// Loads the squad's source data.
        /// </summary>
        public void Initialize()
        {
            // Nothing is calculated when the formation name does not resolve.
            if (Formation != null)
            {
                OnFormationUpdated(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the chemistry rating for a given slot and player combination.
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="player"></param>
        /// <returns></returns>
        public static int GetSlotRating(FieldSlot slot, FieldPlayer player)
        {

            // Empty slots, a null slot and the SUB and RES slots always rate 0. For any other slot
            // position, the dictionary lookups below throw if the position is not a key.
            if (player.Player == null || slot == null || slot.Position == "SUB" || slot.Position == "RES")
            {
                return 0;
            }

            string slotPosition = slot.Position;
            string playerPosition = player.Position;

            // If the positions match perfectly
            if (slotPosition == playerPosition)
            {
                return 3;
            }
        
            // If the slot position is related to the position of the player
            var related = RelatedPositions[slotPosition];
            if (related.Contains(playerPosition))
            {
                return 2;
            }

            // If the player's roll is in the slot position's un-related list
            var unrelated = UnrelatedPositions[slotPosition];
            if (unrelated.Contains(playerPosition))
            {
                return 2;
            }

            // At this point the player is out of position
            return 1;
        }

        /// <summary>
        /// determines if we can save a squad based on minimum requirements.
        /// </summary>
        [JsonIgnore]
        public bool CanSave
        {
            get
            {
                if (!HasPlayers)
                    return false;

                if (string.IsNullOrEmpty(this.Name))
                    return false;

                if (string.IsNullOrEmpty(this.CoverImageUrl))
                    return false;

                // A squad identical to its server copy cannot be saved.
                if (OriginalSquad != null && this.Equals(OriginalSquad))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Determines if this squad has any players at all.
        /// </summary>
        [JsonIgnore]
        public bool HasPlayers
        {
            get
            {
                return Players.Select(fp => fp.Player != null).ToList().Count > 0;
            }
        }

        /// <summary>
        /// Determines if this squad has changes that need to be saved to Alvenix, 
        /// </summary>
        [JsonIgnore]
        public bool HasChanges
        {
            get
            {
                if (this.OriginalSquad != null)
                {
                    return !this.Equals(OriginalSquad);
                }
                else
                {
                    // With no server copy, any squad that meets the save requirements counts as
                    // changed.
                    return this.CanSave;
                }
            }
        }

        /// <summary>
        /// Saves the squad to the Alvenix Server.
        /// </summary>
        public Task Save()
        {
            // Background this operation
            return Task.Run(() =>
            {
                // Save the squad to the Alvenix Server
                try
                {
                    Authentication.SaveSquad(this);
                }
                catch (Exception ex)
                {
                    Logger.Error("Save squad failed.", ex, true);
                }

            });
        }

        /// <summary>
        /// Gets the star rating for this Squad.
        /// </summary>
        /// <returns></returns>
        public float GetStarRating()
        {
            // The thresholds are strict. Because Rating is whole, 83 or more gives 5 stars, while
            // a rating of exactly 82 gives 4.5.
            if (this.Rating > 82)
            {
                return 5;
            }
            else if (this.Rating > 78)
            {
                return 4.5F;
            }
            else if (this.Rating > 74)
            {
                return 4;
            }
            else if (this.Rating > 70)
            {
                return 3.5F;
            }
            else if (this.Rating > 68)
            {
                return 3;
            }
            else if (this.Rating > 66)
            {
                return 2.5F;
            }
            else if (this.Rating > 64)
            {
                return 2;
            }
            else if (this.Rating > 62)
            {
                return 1.5F;
            }
            else if (this.Rating > 59)
            {
                return 1;
            }
            else if (this.Rating > 1)
            {
                // Every rating from 2 to 59 gets half a star. A rating of 0 or 1 gets none.
                return 0.5F;
            }
            return 0;
        }

        /// <summary>
        /// Calculate the rating of this squad.
        /// </summary>
        public void CalculateRating()
        {
            try
            {
                float runningTotal = 0;
                // The divisor starts at 11 whatever the field holds, so an empty field slot counts
                // as a zero rating. A bench player raises the divisor only when present. Reserve
                // players never count.
                int currentRatedPlayers = Field.Length;
                FieldPlayer[] allPlayers = this.Field.Concat<FieldPlayer>(this.Bench).ToArray();

                // Average runningTotal between all players
                for (int i = 0; i < allPlayers.Length; i++)
                {
                    FieldPlayer field_player = allPlayers[i];

                    if (field_player.Player != null)
                    {
                        runningTotal += field_player.Player.rating;

                        // Only continue to increase counted rated players if this player is on the bench
                        if (i > Field.Length - 1)
                            currentRatedPlayers += 1;
                    }
                }

                // Calculate average rating
                var averageRating = Math.Min(100, (runningTotal / currentRatedPlayers));

                // Now we add points back for players that are higher than that Rating is Player is still
                // on the field of play
                foreach (FieldPlayer field_player in allPlayers)
                {
                    Player player = field_player.Player;

                    if (player == null)
                        continue;

                    if (player.rating > averageRating)
                    {
                        // Membership in the Field array decides whether a player above the average
                        // adds their full excess or half of it, floored.
                        if (Field.Contains(field_player))
                        {
                            runningTotal += player.rating - averageRating;
                        }
                        else
                        {
                            // If the player is on the bench or reserve, we want to calculate half the added rating
                            runningTotal += (float)Math.Floor((player.rating - averageRating) / 2);
                        }
                    }

                }

                // Set the rating for this squad
                this.Rating = (float)Math.Min(100, Math.Floor(Math.Round(runningTotal, MidpointRounding.AwayFromZero) / currentRatedPlayers));
                Logger.Info(string.Format("Calculated squad rating of {0}.", this.Rating));
                OnRatingUpdated(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logger.Warn("Calculate squad rating failed.", ex);
            }
        }

        /// <summary>
        /// Perform chemistry calculations for the current squad 
        /// and all of its players on the field.
        /// </summary>
        public void CalculateChemistry()
        {
            try
            {
                // If we have no formation, we cannot do any calculations
                if (Formation == null)
                    return;

                foreach (var slot in this.Formation.FieldSlots)
                {
                    // slot.Slot must be a valid Field index, from 0 to 10.
                    var currentPlayer = Field[slot.Slot].Player;

                    // Don't bother if we have no player at this slot
                    if (currentPlayer == null)
                    {
                        // An empty slot is reset to 0 so that a stale value is not included in the
                        // squad sum.
                        Field[slot.Slot].Chemistry = 0;
                        continue;
                    }

                    var ChemLink_Score = 0f;
                    var Position_Score = 0f;
                    var Club_Score = 0f;
                    var League_Score = 0f;
                    var Nation_Score = 0f;
                    var linkCount = 0F;

                    // If we have links, get all the field players for each, determine chemistry
                    // and add it to this player's chemistry.
                    if (slot.Links != null)
                    {
                        foreach (var link in slot.Links)
                        {
                            // Links are indexes into Field, just like slot.Slot. Empty linked
                            // slots are skipped before linkCount is increased, so the affinities
                            // are averaged only over neighbours that hold a player.
                            var fieldPlayerLink = Field[link];
                            var player = fieldPlayerLink.Player;

                            if (player == null)
                                continue;

                            linkCount += 1;

                            // Try to add club, league, and nation score
                            if (currentPlayer.ClubId == player.ClubId)
                            {
                                Club_Score += 1;
                            }

                            // A legend on either side of a link counts as a league match whatever
                            // the leagues are.
                            if (currentPlayer.league == player.league || currentPlayer.IsLegend || player.IsLegend)
                            {
                                League_Score += 1;
                            }

                            if (currentPlayer.nation == player.nation)
                            {
                                Nation_Score += 1;
                            }
                        }
                    }

                    // Calculate Club Affinity
                    Club_Score = linkCount == 0 ? 0 : ((Club_Score / linkCount) * 3f);

                    // Calculate League Affinity
                    League_Score = linkCount == 0 ? 0 : ((League_Score / linkCount) * 3f);

                    // Calculate Nation Affinity
                    Nation_Score = linkCount == 0 ? 0 : ((Nation_Score / linkCount) * 3f);

                    // Determine Chemistry Style Boost
                    var chemStyleScore = Club_Score + League_Score + Nation_Score;
                    if (chemStyleScore >= 5)
                        ChemLink_Score = 3.5f;
                    else if (chemStyleScore >= 3)
                        ChemLink_Score = 3;
                    else if (chemStyleScore >= 1)
                        ChemLink_Score = 2;
                    else
                        ChemLink_Score = 0.9f;

                    // Determine position link.
                    var playerPosition = Field[slot.Slot].Position;

                    if (playerPosition == slot.Position)
                    {
                        Position_Score = 3;
                    }
                    else if (RelatedPositions[slot.Position].Contains(playerPosition))
                    {
                        Position_Score = 2.5f;
                    }
                    else if (UnrelatedPositions[slot.Position].Contains(playerPosition))
                    {
                        Position_Score = 1.5f;
                    }
                    else
                    {
                        Position_Score = 0.5f;
                    }

                    // Determine Chemistry Point Gen           
                    int loyaltyBonus = Field[slot.Slot].IsLoyal ? 1 : 0;
                    // Raw chemistry is the style value times the position value, with .5 rounded
                    // away from zero. For example, a style score of 6 gives 3.5, and an exact
                    // position gives 3, so 10.5 rounds to 11. A loyal player then gets 12, which
                    // MAX_INDIVIDUAL_CHEMISTRY caps to 10. A style of 2 with a related position of 2.5 gives
                    // exactly 5.
                    var raw_chem_score = (int)Math.Round(ChemLink_Score * Position_Score, MidpointRounding.AwayFromZero);
                    var final_chemistry_score = raw_chem_score + loyaltyBonus;

                    // Set chemistry on the player
                    Field[slot.Slot].Chemistry = Math.Min(MAX_INDIVIDUAL_CHEMISTRY, final_chemistry_score);
                    OnFieldPlayerUpdated(new FieldPlayerUpdatedEventArgs(slot.Slot, Field[slot.Slot], true));
                }

                // Determine squad chemistry.
                var chemistry = Field.Sum(f => f.Chemistry);
                Chemistry = Math.Min(MAX_COMBINED_CHEMISTRY, chemistry);

                Logger.Info(string.Format("Calculated squad chemistry of {0}.", Chemistry));
                OnChemistryUpdated(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logger.Warn("Calculate squad chemistry failed.", ex);
            }
        }

        /// <summary>
        /// Converts the current squad to SquadDataResponse 
        /// for uploading to the server.
        /// </summary>
        /// <returns></returns>
        public SquadResponse.SquadData ToSquadData()
        {
			return new SquadResponse.SquadData()
            {
                Squad = this,
                section = Section,
                tags = new List<string>(),
                formation = Formation?.Name,
                name = Name,
                created = Created.ToString(),
                cover_image = CoverImageUrl,
                chemistry = Chemistry,
				field_1_player = Field[0].Player?.Id,
				field_2_player = Field[1].Player?.Id,
				field_3_player = Field[2].Player?.Id,
				field_4_player = Field[3].Player?.Id,
				field_5_player = Field[4].Player?.Id,
				field_6_player = Field[5].Player?.Id,
				field_7_player = Field[6].Player?.Id,
				field_8_player = Field[7].Player?.Id,
				field_9_player = Field[8].Player?.Id,
				field_10_player = Field[9].Player?.Id,
				field_11_player = Field[10].Player?.Id
            };
        }

        /// <summary>
        /// Determines if this squad is equal to another generic object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is Squad)
            {
                var squad = obj as Squad;

                // These attributes must equal the server copy
                // if there is one.

                if (this.Name != squad.Name)
                    return false;

                if (this.CoverImageUrl != squad.CoverImageUrl)
                    return false;

                if (this.FormationName != squad.FormationName)
                    return false;

                // Player slots must equal
                var currentPlayers = new List<FieldPlayer>();
                var squadPlayers = new List<FieldPlayer>();
                currentPlayers.AddRange(Field);
                currentPlayers.AddRange(Bench);
                currentPlayers.AddRange(Reserve);
                squadPlayers.AddRange(squad.Field);
                squadPlayers.AddRange(squad.Bench);
                squadPlayers.AddRange(squad.Reserve);
                
                // Both lists are built from the three section arrays. Their sizes differ only if
                // one of the public arrays was replaced with one of another length.
                if (currentPlayers.Count != squadPlayers.Count)
                    throw new Exception("The two squads' players lists differ in size.");

                // Check the field players
                for (int i = 0; i < currentPlayers.Count; i++)
                {
                    // Players are compared slot by slot. Moving the same player to a different
                    // slot therefore counts as a change, and so does changing position or loyalty.
                    if (currentPlayers[i].Player == null && squadPlayers[i].Player == null)
                        continue;
                    if (currentPlayers[i].Player == null || squadPlayers[i].Player == null)
                        return false;
                    if (currentPlayers[i].Player.Id != squadPlayers[i].Player.Id)
                        return false;
                    if (currentPlayers[i].Position != squadPlayers[i].Position)
                        return false;
                    if (currentPlayers[i].IsLoyal != squadPlayers[i].IsLoyal)
                        return false;
                }

                return true;
            }
            // Any object that is not a Squad falls back to the default equality.
            return base.Equals(obj);
        }

        /// <summary>
        /// Adapts the Squad as a Json package that is expected as part of a request
        /// to Alvenix.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetServerSaveParameters()
        {
            // Dictionary.Add throws on a duplicate key, so every key added below must be distinct.
            var parameters = new Dictionary<string, string>();
            parameters.Add("notify", string.Empty);
            parameters.Add("year", "17");
            parameters.Add("name", Name);
            parameters.Add("description", Name);
            parameters.Add("formation", FormationName);
            parameters.Add("chemistry", Chemistry.ToString());
            // A null section is sent as empty. Name, formation and cover image are passed through
            // as they are.
            parameters.Add("section", Section ?? string.Empty);
            parameters.Add("squad_type", "0");
            parameters.Add("cover_image", CoverImageUrl);
            parameters.Add("custom_data", string.Empty);
            parameters.Add("position_change_count", string.Empty);
            parameters.Add("manager_id", string.Empty);
            parameters.Add("manager_type", string.Empty);
            parameters.Add("manager_league_id", string.Empty);
            parameters.Add("manager_league_type", string.Empty);
            parameters.Add("manager_nation_id", string.Empty);
            parameters.Add("manager.nation_type", string.Empty);
            parameters.Add("pc_auction_average", "0");
            parameters.Add("ps_auction_average", "0");
            parameters.Add("xb_auction_average", "0");

            for (int i = 0; i < Field.Length; i++)
            {
                var field_player = Field[i];
                // Server keys are numbered from 1, so field_1 is Field[0]. The same holds for
                // bench and reserve.
                var index = i + 1;

                string id = string.Empty;
                string type = string.Empty;
                string loyalty = "false";
                string position = string.Empty;
                string chemistry = string.Empty;
                string chemistry_style = string.Empty;

                // Empty slots still send every key, with empty values, so the server receives all
                // eleven field entries.
                if (field_player.Player != null)
                {
                    // Update static values
                    id = field_player.Player.Id.ToString();
                    type = "539";

                    loyalty = field_player.IsLoyal ? "true" : "false";
                    position = field_player.Position;
                    chemistry = field_player.Chemistry.ToString();
                }

                parameters.Add(string.Format("field_{0}_id", index), id);
                parameters.Add(string.Format("field_{0}_type", index), type);
                parameters.Add(string.Format("field_{0}_loyalty", index), loyalty);
                parameters.Add(string.Format("field_{0}_position", index), position);
                parameters.Add(string.Format("field_{0}_chemistry", index), chemistry);
                parameters.Add(string.Format("field_{0}_chemistry_style", index), chemistry_style);
            }

            for (int i = 0; i < Bench.Length; i++)
            {
                var field_player = Bench[i];
                var index = i + 1;

                string id = string.Empty;
                string type = string.Empty;

                if (field_player.Player != null)
                {
                    // Update static values
                    id = field_player.Player.Id.ToString();
                    type = "539";
                }

                parameters.Add(string.Format("bench_{0}_id", index), id);
                parameters.Add(string.Format("bench_{0}_type", index), type);
            }

            for (int i = 0; i < Reserve.Length; i++)
            {
                var field_player = Reserve[i];
                var index = i + 1;

                string id = string.Empty;
                string type = string.Empty;

                if (field_player.Player != null)
                {
                    // Update static values
                    id = field_player.Player.Id.ToString();
                    type = "539";
                }

                parameters.Add(string.Format("reserve_{0}_id", index), id);
                parameters.Add(string.Format("reserve_{0}_type", index), type);
            }

            return parameters;
        }

        /// <summary>
        /// Event arguments passed to a FieldPlayerUpdatedEvent
        /// </summary>
        public class FieldPlayerUpdatedEventArgs : EventArgs
        {
            public FieldPlayerUpdatedEventArgs(int slot, FieldPlayer fieldPlayer, bool activePlayer)
            {
                Slot = slot;
                FieldPlayer = fieldPlayer;
                ActivePlayer = activePlayer;
            }

            public int Slot { get; set; }
            public FieldPlayer FieldPlayer { get; set; }
            public bool ActivePlayer { get; set; }
        }
    }

}

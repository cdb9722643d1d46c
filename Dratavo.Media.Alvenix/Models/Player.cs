/*
 * Maps one row of the player table to an object and derives display values from it. Stored columns
 * map by property name or by a Column attribute, and Club, League and Nation are filled through
 * their foreign keys when loaded with children. Derived members are hidden from JSON. They pick
 * card art, gradient and font colors from AlvenixAssetsConfig using the lowercased RevisionType,
 * the Rare flag and a Quality derived from rating. Lookup failures are logged and yield null,
 * transparent or an empty set, and the font color getters fall back through named keys to a
 * default color.
 */
namespace Dratavo.Media.Alvenix.Models
{
    using System;
    using System.Collections.Generic;
    using Dratavo.Media.Common;
    using Newtonsoft.Json;
    using SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>
    /// Properties without a Column attribute map to columns of the same name in this table.
    /// </summary>
    [Table("ut17players_ut17player")]
    public class Player
    {
        public Player()
        {
            // Created empty here so FetchListing can append other versions without a null check.
            this.OtherVersions = new List<Player>();
        }

        /// <summary>
        /// Centimetres-to-inches factor used by HeightDisplayString.
        /// </summary>
        private const double CM_TO_IN = 0.393701;
        private const int CLUB_EA_ID = 112658;
        private const int LEAGUE_EA_ID = 2118;

        /// <summary>
        /// Lazily filled caches for Attributes and AttributeTitles; once set they are never
        /// rebuilt.
        /// </summary>
        private int[] _attributes;
        private string[] _attributeTitles;

        [Column("id")]
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// The alternate image path is keyed by def_id, the normal one by player_id.
        /// </summary>
        [JsonIgnore]
        public string PortraitUrl
        {
            get
            {
                if (this.AltImage)
                {
                    return $"http://images.example/static/img/17/players_alt/p{this.def_id}.png";
                }

                return $"http://images.example/static/img/17/players/{this.player_id}.png";
            }
        }

        /// <summary>
        /// A non-rare card of revision "nif" uses the single non-rare table; every other
        /// combination is looked up by revision in the rare table, then by quality. RevisionType is
        /// lowercased before the try, so a null RevisionType throws to the caller instead of being
        /// logged. A lookup failure inside the try is logged and gives null.
        /// </summary>
        [JsonIgnore]
        public string LargeCardImageUrl
        {
            get
            {
                var revision = this.RevisionType.ToLower();
                var quality = this.Quality;

                try
                {
                    if (!this.Rare && revision == "nif")
                    {
                        return AlvenixAssetsConfig.Assets2017.Card.Large.NonRare.For(quality);
                    }

                    return AlvenixAssetsConfig.Assets2017.Card.Large.Rare[revision].For(quality);
                }
                catch (Exception ex)
                {
                    Logger.Warn($"Failed to get large player card image. {this.AssetConfigErrorDetails}", ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Same selection as LargeCardImageUrl, drawn from the mini card tables.
        /// </summary>
        [JsonIgnore]
        public string MiniCardImageUrl
        {
            get
            {
                var revision = this.RevisionType.ToLower();
                var quality = this.Quality;

                try
                {
                    if (!this.Rare && revision == "nif")
                    {
                        return AlvenixAssetsConfig.Assets2017.Card.Mini.NonRare.For(quality);
                    }

                    return AlvenixAssetsConfig.Assets2017.Card.Mini.Rare[revision].For(quality);
                }
                catch (Exception ex)
                {
                    Logger.Warn($"Failed to get mini player card image. {this.AssetConfigErrorDetails}", ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Unlike the card images, slash images have no non-rare branch: every player is looked up
        /// by revision and quality.
        /// </summary>
        [JsonIgnore]
        public string SlashImageUrl
        {
            get
            {
                var revision = this.RevisionType.ToLower();
                var quality = this.Quality;

                try
                {
                    return AlvenixAssetsConfig.Assets2017.Slash[revision].For(quality);
                }
                catch (Exception ex)
                {
                    Logger.Warn($"Failed to get the slash player image. {this.AssetConfigErrorDetails}", ex);
                }

                return null;
            }
        }

        /// <summary>
        /// The configured hex string is trimmed before parsing; a missing entry or an unparsable
        /// value is logged and gives SharedColor.Transparent instead of null.
        /// </summary>
        [JsonIgnore]
        public SharedColor BannerGradientColor
        {
            get
            {
                var revision = this.RevisionType.ToLower();
                var quality = this.Quality;

                try
                {
                    return SharedColor.FromHex(AlvenixAssetsConfig.Assets2017.Gradient.Banner[revision].For(quality).Trim());
                }
                catch (Exception ex)
                {
                    Logger.Warn($"Failed to get the banner gradient color. {this.AssetConfigErrorDetails}", ex);
                }

                return SharedColor.Transparent;
            }
        }

        /// <summary>
        /// GetRevisionGradientColors already catches its own failures and returns null, so this
        /// getter also returns null after a bad lookup.
        /// </summary>
        [JsonIgnore]
        public SharedColor[] RevisionGradientColors
        {
            get
            {
                var revision = this.RevisionType.ToLower();
                var quality = this.Quality;

                try
                {
                    return GetRevisionGradientColors(revision, quality);
                }
                catch (Exception ex)
                {
                    Logger.Warn($"Failed to get the revision gradient colors. {this.AssetConfigErrorDetails}", ex);
                }

                return null;
            }
        }

        /// <summary>
        /// The revision entry for a quality must hold exactly two hex strings, which become the two
        /// gradient stops in order. A list of one or three entries throws and, like any lookup or
        /// parse failure, is logged and turns into a null result.
        /// </summary>
        public static SharedColor[] GetRevisionGradientColors(string revision, Quality quality)
        {
            try
            {
                var returnValue = new SharedColor[2];

                var colors = AlvenixAssetsConfig.Assets2017.Gradient.Revision[revision].For(quality);
                if (colors.Length != 2)
                {
                    throw new Exception("Failed to obtain two colors for rating.");
                }

                returnValue[0] = SharedColor.FromHex(colors[0].Trim());
                returnValue[1] = SharedColor.FromHex(colors[1].Trim());

                return returnValue;
            }
            catch (Exception ex)
            {
                Logger.Warn($"Failed to get revision gradient colors. Revision: {revision}, Quality: {quality}", ex);
            }

            return null;
        }

        [JsonIgnore]
        public Dictionary<string, SharedColor> CardFontColors
        {
            get
            {
                // Created outside the try, so the same dictionary is returned on failure: empty if
                // the lookup failed, or holding the colors parsed before a bad hex value.
                var returnValue = new Dictionary<string, SharedColor>();
                var revision = this.RevisionType.ToLower();
                var quality = this.Quality;

                try
                {
                    Dictionary<string, string> fontColorData;

                    // Same choice as the card images: the non-rare table for non-rare "nif" cards,
                    // otherwise the rare table by revision.
                    if (!this.Rare && revision == "nif")
                    {
                        fontColorData = AlvenixAssetsConfig.Assets2017.Card.FontColors.NonRare.For(quality);
                    }
                    else
                    {
                        fontColorData = AlvenixAssetsConfig.Assets2017.Card.FontColors.Rare[revision].For(quality);
                    }

                    foreach (var kvp in fontColorData)
                    {
                        var key = kvp.Key;
                        var colorValue = SharedColor.FromHex(kvp.Value.Trim());

                        returnValue.Add(key, colorValue);
                    }

                    return returnValue;
                }
                catch (Exception ex)
                {
                    Logger.Warn($"Failed to get mini player card image. {this.AssetConfigErrorDetails}", ex);
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Used in warning messages; it lowercases RevisionType, so it also needs a non-null value.
        /// </summary>
        public string AssetConfigErrorDetails => $"Id: {this.Id}, Revision: {this.RevisionType.ToLower()}, Quality: {this.Quality}";

        [JsonIgnore]
        public string HeightDisplayString
        {
            get
            {
                // Example: 180 cm gives 70.87 inches, which prints as 180cm | 5'10" because both
                // the feet and the remaining inches are truncated, not rounded.
                double inches = this.height * CM_TO_IN;

                return $"{this.height}cm | {(int)(inches / 12)}'{(int)(inches % 12)}\"";
            }
        }

        /// <summary>
        /// Parses the stored text on every read with Convert.ToDateTime, which uses the current
        /// culture; text it cannot parse throws FormatException.
        /// </summary>
        [JsonIgnore]
        public DateTime BirthDate => Convert.ToDateTime(this.BirthDateString);

        /// <summary>
        /// Not filled from the table; FetchListing adds the rows that share this player_id.
        /// </summary>
        [JsonIgnore]
        public List<Player> OtherVersions { get; private set; }

        /// <summary>
        /// Quality comes from the rating through the GetQuality extension and drives every asset
        /// lookup.
        /// </summary>
        [JsonIgnore]
        public Quality Quality => rating.GetQuality();

        [JsonIgnore]
        public string QualityString => this.Quality.GetQualityString();

        // Attributes that show up in card
        public int ballcontrol { get; set; }
        public int crossing { get; set; }
        public int curve { get; set; }
        public int dribbling { get; set; }
        public int finishing { get; set; }
        public int freekickaccuracy { get; set; }
        public int headingaccuracy { get; set; }
        public int longpassing { get; set; }
        public int longshots { get; set; }
        public int marking { get; set; }
        public int penalties { get; set; }
        public int shortpassing { get; set; }
        public int shotpower { get; set; }
        public int slidingtackle { get; set; }
        public int standingtackle { get; set; }
        public int volleys { get; set; }
        public int acceleration { get; set; }
        public int agility { get; set; }
        public int balance { get; set; }
        public int jumping { get; set; }
        public int reactions { get; set; }
        public int sprintspeed { get; set; }
        public int stamina { get; set; }
        public int strength { get; set; }
        public int aggression { get; set; }
        public int interceptions { get; set; }
        public int positioning { get; set; }
        public int vision { get; set; }

        public int player_id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string short_name { get; set; }
        public string full_name { get; set; }
        public string slug { get; set; }

        /// <summary>
        /// Only the exact strings "True" and "true" count as true; null, "TRUE", "1" and anything
        /// else give false. The text columns not_in_packs, rare and alt_image are read through
        /// this.
        /// </summary>
        private bool CheckIfTrue(string strBool)
        {
            return strBool == "True" || strBool == "true";
        }

        [JsonIgnore]
        public bool NotInPacks => this.CheckIfTrue(this.not_in_packs);

        public string not_in_packs { get; set; }
        public int height { get; set; }

        [Column("birthdate")]
        public string BirthDateString { get; set; }

        public string foot { get; set; }
        public int skill_moves { get; set; }
        public int weak_foot_skill { get; set; }
        public int revision_id { get; set; }

        /// <summary>
        /// Its lowercased form is the key for every rare card, slash and gradient lookup.
        /// </summary>
        [Column("revision_type")]
        public string RevisionType { get; set; }

        public string revision_source { get; set; }
        public int rating { get; set; }
        public string position { get; set; }
        public int attacking_work_rate { get; set; }
        public int defending_work_rate { get; set; }
        /// <summary>
        /// attr1 to attr6 are the six face values shown on the card, labelled by Attr1Title to
        /// Attr6Title and summed by TotalStats.
        /// </summary>
        public int attr1 { get; set; }
        public int attr2 { get; set; }
        public int attr3 { get; set; }
        public int attr4 { get; set; }
        public int attr5 { get; set; }
        public int attr6 { get; set; }

        /// <summary>
        /// The non-rare asset tables are used only when this is false and the revision is "nif".
        /// </summary>
        [JsonIgnore]
        public bool Rare => this.CheckIfTrue(this.rare);

        public string rare { get; set; }

        [JsonIgnore]
        public bool AltImage => this.CheckIfTrue(this.alt_image);

        public string alt_image { get; set; }
        public DateTime created { get; set; }
        public int def_id { get; set; }
        public int attacker_stats { get; set; }
        public int creator_stats { get; set; }
        public int defender_stats { get; set; }
        public int beast_stats { get; set; }
        public int heading_stats { get; set; }

        /// <summary>
        /// The work rate columns hold numeric values that AlvenixAssetsConfig turns into display
        /// text.
        /// </summary>
        [JsonIgnore]
        public string AttackingWorkRateDisplayString
        {
            get
            {
                return AlvenixAssetsConfig.GetWorkRateFromDbValue(this.attacking_work_rate);
            }
        }

        [JsonIgnore]
        public string DefendingWorkRateDisplayString
        {
            get
            {
                return AlvenixAssetsConfig.GetWorkRateFromDbValue(this.defending_work_rate);
            }
        }

        /// <summary>
        /// Sum of the six face values; for example, 80, 70, 75, 78, 40 and 72 give 415.
        /// </summary>
        [JsonIgnore]
        public int TotalStats =>
            this.attr1 +
            this.attr2 +
            this.attr3 +
            this.attr4 +
            this.attr5 +
            this.attr6;

        // Sum of the in game stats - almost like OVR number
        [JsonIgnore]
        public int TotalInGameStats =>
                this.acceleration +
                this.sprintspeed +
                this.positioning +
                this.finishing +
                this.shotpower +
                this.longshots +
                this.volleys +
                this.penalties +
                this.vision +
                this.crossing +
                this.freekickaccuracy +
                this.shortpassing +
                this.longpassing +
                this.curve +
                this.agility +
                this.balance +
                this.reactions +
                this.ballcontrol +
                this.dribbling +
                this.interceptions +
                this.headingaccuracy +
                this.marking +
                this.standingtackle +
                this.slidingtackle +
                this.jumping +
                this.stamina +
                this.strength +
                this.aggression;

        // Attribute difference between GK and other positions
        [JsonIgnore]
        public string Attr1Title => this.position != "GK" ? "PAC" : "DIV";

        /// <summary>
        /// The check is an exact, case-sensitive match on "GK"; any other position, including null,
        /// gets the outfield label.
        /// </summary>
        [JsonIgnore]
        public string Attr2Title => this.position != "GK" ? "SHO" : "HAN";

        [JsonIgnore]
        public string Attr3Title => this.position != "GK" ? "PAS" : "KIC";

        [JsonIgnore]
        public string Attr4Title => this.position != "GK" ? "DRI" : "REF";

        [JsonIgnore]
        public string Attr5Title => this.position != "GK" ? "DEF" : "SPE";

        [JsonIgnore]
        public string Attr6Title => this.position != "GK" ? "PHY" : "POS";

        /// <summary>
        /// Reads Club.club_id and League.league_id, so the relations must be loaded, as
        /// GetWithChildren does. Club is always read, but League is read only when the club does
        /// not match; a null relation that is read throws NullReferenceException.
        /// </summary>
        [JsonIgnore]
        public bool IsLegend => this.Club.club_id == CLUB_EA_ID ||
            this.League.league_id == LEAGUE_EA_ID;

        /// <summary>
        /// Built once on first read, so later changes to attr1 through attr6 are not reflected; the
        /// order matches AttributeTitles.
        /// </summary>
        [JsonIgnore]
        public int[] Attributes
        {
            get
            {
                if (this._attributes == null)
                {
                    this._attributes = new[] { this.attr1, this.attr2, this.attr3, this.attr4, this.attr5, this.attr6 };
                }

                return this._attributes;
            }
        }

        /// <summary>
        /// Also cached on first read, so a later change of position keeps the old titles.
        /// </summary>
        [JsonIgnore]
        public string[] AttributeTitles
        {
            get
            {
                if (this._attributeTitles == null)
                {
                    this._attributeTitles = new[] { this.Attr1Title, this.Attr2Title, this.Attr3Title, this.Attr4Title, this.Attr5Title, this.Attr6Title };
                }

                return this._attributeTitles;
            }
        }

        /// <summary>
        /// Stored in the club column; the OneToOne Club below is resolved from it when children are
        /// loaded.
        /// </summary>
        [Column("club")]
        [ForeignKey(typeof(Club))]
        public int ClubId { get; set; }

        [ForeignKey(typeof(League))]
        public int league { get; set; }

        [ForeignKey(typeof(Nation))]
        public int nation { get; set; }

        [OneToOne]
        public Club Club { get; set; }

        [OneToOne]
        public League League { get; set; }

        [OneToOne]
        public Nation Nation { get; set; }

        public static int CONTENT_TYPE = 539;

        /// <summary>
        /// Uses the "rating" font color if configured, else the default from GetDefaultTextColor;
        /// each call rebuilds CardFontColors.
        /// </summary>
        public SharedColor GetTopCardFontColor()
        {
            var colors = this.CardFontColors;
            var defaultColor = GetDefaultTextColor(colors);
            var topCardColor = defaultColor;

            if (colors.ContainsKey("rating"))
            {
                topCardColor = colors["rating"];
            }

            return topCardColor;
        }

        /// <summary>
        /// The bottom text has no key of its own and always uses the default color.
        /// </summary>
        public SharedColor GetBottomCardFontColor()
        {
            var colors = this.CardFontColors;
            return GetDefaultTextColor(colors);
        }

        /// <summary>
        /// Uses the "name" font color if present, otherwise the default color.
        /// </summary>
        public SharedColor GetMiddleCardFontColor()
        {
            var colors = this.CardFontColors;
            var defaultColor = GetDefaultTextColor(colors);
            var middleCardColor = defaultColor;

            if (colors.ContainsKey("name"))
            {
                middleCardColor = colors["name"];
            }

            return middleCardColor;
        }

        /// <summary>
        /// Falls back to AlvenixColors.FONT_DARK when no "default" key exists, which includes the
        /// empty dictionary returned after a failed lookup.
        /// </summary>
        private static SharedColor GetDefaultTextColor(Dictionary<string, SharedColor> playerFontColors)
        {
            var defaultColor = AlvenixColors.FONT_DARK;

            if (playerFontColors.ContainsKey("default"))
            {
                defaultColor = playerFontColors["default"];
            }

            return defaultColor;
        }
    }
}

/*
 * Builds two static player filters: one with only a name field, and one with name, position,
 * level, rating, nation, league and foot fields. Initialize must run before any static property is
 * read, because until then they are null and Groups is empty. Both filters come from
 * InitializeFilter, which sets the player table and its joins to the club, league and nation
 * tables. Options for the choice fields are read from the local SQLite database through
 * FetchOptions during Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratavo.Media.Alvenix.Models;
using Dratavo.Media.GameDatabase.Common;
using Dratavo.Media.GameDatabase.Common.Filters;
namespace Dratavo.Media.Alvenix
{
    public static class AlvenixFilters
    {
        public static FieldFilter Filter { get; private set; }
        /// <summary>
        /// Initialize appends to this public field rather than replacing it, so a second call would
        /// add a second group and pass both groups to Filter.
        /// </summary>
        public static List<FieldGroup> Groups = new List<FieldGroup>();
        public static Field NameField { get; private set; }
        public static FieldFilter SquadBuilderFilter { get; private set; }
        public static Field SquadBuilderNameField { get; private set; }
        public static void Initialize()
        {
            List<Field> fields = new List<Field>();

            // Each filter gets its own InitializeFilter instance, so the two never share foreign
            // key or order lists.
            SquadBuilderFilter = InitializeFilter();
            SquadBuilderNameField = new Field("Name:", "slug", 1);
            fields.Add(SquadBuilderNameField);

            List<FieldGroup> groups = new List<FieldGroup>();
            groups.Add(new FieldGroup(string.Empty, fields));
            SquadBuilderFilter.AddRestraints(groups);

            Filter = InitializeFilter();
            fields = new List<Field>();

            NameField = new Field("Name:", "slug", 1);
            fields.Add(NameField);
            // If an option query fails, the field gets an empty option array and initialization
            // carries on.
            fields.Add(new Field("Position:", "position", 3, FetchOptions("ut17players_ut17player", "position").ToArray()));
            // Level and Rating both target the rating column. Level offers the preset
            // LevelOptions, while Rating is a separate field on the same column.
            fields.Add(new Field("Level:", "rating", 3, LevelOptions));
            fields.Add(new Field("Rating:", "rating", 0));
            fields.Add(new Field("Nation:", "ut17players_ut17nation.name", 3, FetchOptions("ut17players_ut17nation", "name").ToArray()));
            fields.Add(new Field("League:", "ut17players_ut17league.name", 3, FetchOptions("ut17players_ut17league", "name").ToArray()));
            fields.Add(new Field("Foot:", "foot", 3, FetchOptions("ut17players_ut17player", "foot").ToArray()));

            Groups.Add(new FieldGroup(string.Empty, fields));

            Filter.AddRestraints(Groups);
            // Added on top of the group restraints: an inverted equality restraint on position
            // against GK.
            Filter.AddRestraint(new EqualRestraint<string>("position", "GK") { Inverted = true });
        }

        /// <summary>
        /// A static initializer fills this list before Initialize can read it. The three rating
        /// ranges meet at 64/65 and 74/75, so they cover 0 to 100 with no gap.
        /// </summary>
        static List<Field.ComplexOption> LevelOptions = new List<Field.ComplexOption>()
        {
            new Field.ComplexOption("Gold", new RangeRestraint<int>("rating", 75, 100)),
            new Field.ComplexOption("Silver", new RangeRestraint<int>("rating", 65, 74)),
            new Field.ComplexOption("Bronze", new RangeRestraint<int>("rating", 0, 64)),
            new Field.ComplexOption("In Form", new EqualRestraint<string>("revision_type", "IF")),
            new Field.ComplexOption("Non In Form", new EqualRestraint<string>("revision_type", "NIF")),
            new Field.ComplexOption("Rare", new EqualRestraint<bool>("rare", true)),
            new Field.ComplexOption("Non Rare", new EqualRestraint<bool>("rare", false))
        };

        static FieldFilter InitializeFilter()
        {
            FieldFilter resultFilter = new FieldFilter("ut17players_ut17player",
                new List<FieldFilter.ForeignKey>(),
                new string[] { "full_name" },
                new string[] { "rating", "position", "ut17players_ut17club.name", "ut17players_ut17league.name" },
                new string[] { },
                new string[] {  "player_id",
                                "ut17players_ut17club.club_id",
                                "ut17players_ut17nation.nation_id",
                                "revision_id",
                                "alt_image",
                                "def_id",
                                "revision_type"},
                new List<IDatabaseColorMap>());
            // These three joins link player.club, player.league and player.nation to the id column
            // of each related table. The nation and league name fields depend on them.
            resultFilter.ForeignKeys.Add(new FieldFilter.ForeignKey("ut17players_ut17player.club", "ut17players_ut17club", "id", FieldFilter.ForeignKey.JoinType.Outer));
            resultFilter.ForeignKeys.Add(new FieldFilter.ForeignKey("ut17players_ut17player.league", "ut17players_ut17league", "id", FieldFilter.ForeignKey.JoinType.Outer));
            resultFilter.ForeignKeys.Add(new FieldFilter.ForeignKey("ut17players_ut17player.nation", "ut17players_ut17nation", "id", FieldFilter.ForeignKey.JoinType.Outer));
            resultFilter.OrderByColumnNames.Add("column1");

            return resultFilter;
        }

        static List<string> FetchOptions(string table, string column)
        {
            try
            {
                SQLite.SQLiteConnection connection = DatabaseUtils.GetConnection(AlvenixDatabaseConfig.Instance.DatabaseName);
                // The column is aliased as Column so that sqlite-net maps it onto
                // FilterQueryResult.Column by name. For example, table ut17players_ut17player and
                // column foot give SELECT DISTINCT foot AS Column FROM ut17players_ut17player.
                string query = string.Format("SELECT DISTINCT {1} AS Column FROM {0}", table, column);
                var list = connection.Query<FilterQueryResult>(query);
                return list.Select(x => x.Column).ToList();
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into an empty list, so Initialize continues.
                Common.Logger.Error("Failed to populate options for enumeration filter.", ex, true);
                return new List<string>();
            }
        }

        class FilterQueryResult
        {
            /// <summary>
            /// sqlite-net's Query&lt;T&gt; needs a parameterless constructor to create each result
            /// row.
            /// </summary>
            public FilterQueryResult()
            {
            }

            public string Column { get; set; }
        }
    }
}

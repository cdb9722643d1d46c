/*
 * Tests of the game-database library: a JSON payload is imported into SQLite through DatabaseUtils
 * and DataParser, DependencyTree orders tables by foreign keys, PricesGraph builds a chart model,
 * and FieldFilter turns restraints into SQL. TempSQLite gives each import test its own database
 * file and one shared connection, so the test reads through the same connection the importer
 * writes through. DatabaseUtils keeps its provider and its ProgressUpdated event in static state.
 * Because of that, the import test removes its handler in finally. This class shares the Database
 * collection with ServerTests, which also calls DatabaseUtils.Initialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dratavo.Media.GameDatabase.Common;
using Dratavo.Media.GameDatabase.Common.DatabaseImporter;
using Dratavo.Media.GameDatabase.Common.Filters;
using OxyPlot;
using OxyPlot.Series;
using SQLite;
using Xunit;

namespace Alvenix.Tests
{
	/// <summary>
	/// An ISQLite over one temporary file, as a platform would hand it on.
	/// </summary>
	public class TempSQLite : DatabaseUtils.ISQLite, IDatabaseConfiguration
	{
		/// <summary>
		/// A new GUID-named file under the temp folder for each instance, so two instances never
		/// share a database.
		/// </summary>
		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".db3");
		private SQLiteConnection _connection;

		/// <summary>
		/// The connection is opened on the first call and the same one is returned afterwards,
		/// whatever name is passed.
		/// </summary>
		public SQLiteConnection GetConnection(string databaseName) => _connection ??= new SQLiteConnection(Path);

		/// <summary>
		/// The configuration carries no server addresses: the tests hand the payload straight to
		/// DownloadDatabase.
		/// </summary>
		public bool UsePost => false;
		public string DatabaseUpdateUrl => null;
		public string DatabaseDownloadUrl => null;
		public string DatabaseName => "test.db3";
	}

	[Collection("Database")]
	public class GameDatabaseTests
	{
		/// <summary>
		/// Four tables: players references clubs, and clubs references leagues, while notes
		/// references nothing. The data lists players first, so the importer must reorder rows by
		/// reference. NVARCHAR(MAX), the apostrophe and the accent test type mapping and quoting.
		/// </summary>
		private const string Payload = @"{""Version"": ""5"", ""Schema"": {""Tables"": [
			{""Name"": ""players"", ""Columns"": [{""Name"": ""ID"", ""Type"": ""int""}, {""Name"": ""name"", ""Type"": ""NVARCHAR(MAX)""}, {""Name"": ""club"", ""Type"": ""int"", ""FKTable"": ""clubs"", ""FKColumn"": ""ID""}]},
			{""Name"": ""clubs"", ""Columns"": [{""Name"": ""ID"", ""Type"": ""int""}, {""Name"": ""league"", ""Type"": ""int"", ""FKTable"": ""leagues"", ""FKColumn"": ""ID""}]},
			{""Name"": ""leagues"", ""Columns"": [{""Name"": ""ID"", ""Type"": ""int""}]},
			{""Name"": ""notes"", ""Columns"": [{""Name"": ""ID"", ""Type"": ""int""}, {""Name"": ""text"", ""Type"": ""text""}]}]},
			""Data"": [
			{""TableName"": ""players"", ""Data"": [{""ID"": ""1"", ""name"": ""O'Neil"", ""club"": ""10""}, {""ID"": ""2"", ""name"": ""Gómez"", ""club"": ""10""}]},
			{""TableName"": ""clubs"", ""Data"": [{""ID"": ""10"", ""league"": ""100""}]},
			{""TableName"": ""leagues"", ""Data"": [{""ID"": ""100""}]},
			{""TableName"": ""notes"", ""Data"": [{""ID"": ""7"", ""text"": ""kept""}]}]}";

		[Fact]
		public void DownloadDatabaseCreatesTablesInsertsAndUpserts()
		{
			var sqlite = new TempSQLite();
			// Initialised with the same object later passed to DownloadDatabase.
			DatabaseUtils.Initialize(sqlite);
			var progress = new List<float>();
			// Kept in a variable so that exactly this delegate can be removed from the static
			// event in finally.
			DatabaseUtils.ProgressUpdateEvent handler = p => progress.Add(p);
			DatabaseUtils.ProgressUpdated += handler;
			try
			{
				// Result blocks until the import task finishes.
				Assert.True(DatabaseUtils.DownloadDatabase(sqlite, Payload).Result);
				var connection = sqlite.GetConnection(sqlite.DatabaseName);
				Assert.Equal(new[] { "O'Neil", "Gómez" }, connection.QueryScalars<string>("SELECT name FROM players ORDER BY ID"));
				Assert.Equal("kept", connection.ExecuteScalar<string>("SELECT text FROM notes"));
				Assert.Equal("nvarchar(4000)", connection.ExecuteScalar<string>("SELECT type FROM pragma_table_info('players') WHERE name = 'name'"));
				// Zero reports are dropped and repeats collapsed; the rest climb in steps of 0.2
				// from 0.2 to 0.8 for this four-table payload.
				Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 0.8f }, progress.Where(p => p > 0).Distinct());

				// A later update changes a row and adds one, keyed on ID.
				var update = DataParser.GetDatabase(@"{""Version"": ""6"", ""Schema"": {""Tables"": [{""Name"": ""players"", ""Columns"": []}]},
					""Data"": [{""TableName"": ""players"", ""Data"": [{""ID"": ""2"", ""name"": ""Gomez II""}, {""ID"": ""3"", ""name"": ""New"", ""club"": ""10""}]}]}");
				// The update's schema lists players with no columns, so the dependency tree is
				// built from that alone.
				Assert.True(DataParser.Parse(connection, update, DependencyTree.Parse(update.Schema), null));
				Assert.Equal(new[] { "O'Neil", "Gomez II", "New" }, connection.QueryScalars<string>("SELECT name FROM players ORDER BY ID"));
				// Row 2's update leaves out club, so the stored 10 stays: the upsert touches only
				// the columns given.
				Assert.Equal(10, connection.ExecuteScalar<int>("SELECT club FROM players WHERE ID = 2"));

				// A row that can't be written fails the update.
				var bad = DataParser.GetDatabase(@"{""Version"": ""7"", ""Schema"": {""Tables"": [{""Name"": ""players"", ""Columns"": []}]},
					""Data"": [{""TableName"": ""players"", ""Data"": [{""ID"": ""4"", ""nickname"": ""x""}, {""ID"": ""5"", ""name"": ""Later""}]}]}");
				// The nickname column doesn't exist in players, and Parse reports this by
				// returning false rather than throwing.
				Assert.False(DataParser.Parse(connection, bad, DependencyTree.Parse(bad.Schema), null));

				// A second full download replaces a table outside the dependency order with its new schema.
				var notesWithAuthor = Payload.Replace(@"""text"", ""Type"": ""text""}", @"""text"", ""Type"": ""text""}, {""Name"": ""author"", ""Type"": ""text""}")
					.Replace(@"""text"": ""kept""", @"""text"": ""kept"", ""author"": ""Ana""");
				// notes has no foreign keys, so it stays out of GetDependencies, yet the second
				// download must still recreate it with the added author column.
				Assert.True(DatabaseUtils.DownloadDatabase(sqlite, notesWithAuthor).Result);
				Assert.Equal("Ana", connection.ExecuteScalar<string>("SELECT author FROM notes"));
			}
			finally
			{
				// Without this the handler would stay on the static event and collect progress
				// from later tests.
				DatabaseUtils.ProgressUpdated -= handler;
			}
		}

		[Fact]
		public void DependencyTreePutsReferencedTablesFirst()
		{
			var tree = DependencyTree.Parse(DataParser.GetDatabase(Payload).Schema);
			// Only tables in a foreign-key relation come back, with referenced ones first; Tables
			// holds all four, notes included.
			Assert.Equal(new[] { "leagues", "clubs", "players" }, tree.GetDependencies().Select(n => n.TableName));
			Assert.Equal(4, tree.Tables.Count);

			// A table that references itself and is referenced by another.
			var selfReferencing = new DependencyTree();
			// A self-reference must neither loop nor list clubs twice.
			selfReferencing.AddDependency("clubs", "clubs");
			selfReferencing.AddDependency("players", "clubs");
			Assert.Equal(new[] { "clubs", "players" }, selfReferencing.GetDependencies().Select(n => n.TableName));
		}

		[Fact]
		public void PricesGraphBuildsAxesAndSeries()
		{
			var points = new List<DataPoint> { new DataPoint(1, 100), new DataPoint(2, 150) };
			// Large content gives font size 22 and marker size 8; the default size gives marker
			// size 4, as the last line checks.
			var model = new PricesGraph(points, MarkerType.Circle, PricesGraph.ContentSize.Large).GetViewModel();
			Assert.Equal(2, model.Axes.Count);
			Assert.Equal(22, model.DefaultFontSize);
			var series = Assert.IsType<LineSeries>(Assert.Single(model.Series));
			Assert.Equal(points, series.Points);
			Assert.Equal(8, series.MarkerSize);
			Assert.Equal(4, new PricesGraph(points, MarkerType.Circle).GetViewModel().Series.Cast<LineSeries>().Single().MarkerSize);
		}

		/// <summary>
		/// Main table p, joined to c, n and l. The joins come out as LEFT JOIN by default, INNER
		/// JOIN for Inner and LEFT OUTER JOIN for Outer, as the expected SQL shows. The title is
		/// p.name, the column is c.name and the image is p.image, with all given fields in one
		/// group.
		/// </summary>
		private static FieldFilter NewFilter(params Field[] fields)
		{
			var filter = new FieldFilter("p", new List<FieldFilter.ForeignKey>
			{
				new FieldFilter.ForeignKey("p.club", "c", "id"),
				new FieldFilter.ForeignKey("p.nation", "n", "id", FieldFilter.ForeignKey.JoinType.Inner),
				new FieldFilter.ForeignKey("p.league", "l", "id", FieldFilter.ForeignKey.JoinType.Outer),
			}, new[] { "p.name" }, new[] { "c.name" }, new string[0], new[] { "p.image" }, null);
			filter.AddRestraints(new List<FieldGroup> { new FieldGroup("g", fields.ToList()) });
			// The order columns come out in the order added, each DESC.
			filter.OrderByColumnNames.Add("p.rating");
			filter.OrderByColumnNames.Add("p.id");
			return filter;
		}

		[Fact]
		public void GenerateSqlWritesEachRestraintKind()
		{
			var rating = new Field("Rating", "p.rating", FieldType.RANGE_INT);
			var name = new Field("Name", "p.name", FieldType.FREE_TEXT);
			var level = new Field("Level", "p.level", FieldType.ENUMERATION, new[] { "gold", "silver" });
			var rare = new Field("Rare", "p.rare", FieldType.BOOLEAN);
			var filter = NewFilter(rating, name, level, rare);

			// A boolean field nobody set restrains nothing.
			Assert.False(filter.HasActiveFilters());
			// With no active restraint there is no WHERE. p.ID, the title1/column1/image1 aliases,
			// GROUP BY p.ID and LIMIT 1000 are always there.
			Assert.Equal("SELECT p.ID,p.name AS title1,c.name AS column1,p.image AS image1 FROM p LEFT JOIN c ON p.club = c.id INNER JOIN n ON p.nation = n.id LEFT OUTER JOIN l ON p.league = l.id"
				+ " GROUP BY p.ID ORDER BY p.rating DESC,p.id DESC LIMIT 1000;", filter.GenerateSql());

			var range = (RangeRestraint<int>)rating.Restraint;
			range.LowerBound = 80;
			range.UpperBound = 90;
			// Inverting a range turns BETWEEN into NOT BETWEEN.
			range.Inverted = true;
			((FuzzyRestraint)name.Restraint).RestraintValue = "O'N";
			// Options[1] restrains the column to 'silver'.
			level.SelectedOption = level.Options[1];
			((EqualRestraint<bool>)rare.Restraint).RestraintValue = false;
			// An inverted boolean equality is written with <>, the value as the bool's text
			// 'False'.
			rare.Restraint.Inverted = true;
			// A restraint added directly is used unless a field already restrains its column.
			filter.AddRestraint(new EqualRestraint<string>("p.position", "ST"));
			// p.level is already restrained by the level field, so 'gold' stays out of the SQL
			// until the field is reset.
			filter.AddRestraint(new EqualRestraint<string>("p.level", "gold"));

			// The quote in O'N is doubled for SQL, and the fuzzy value is wrapped in % on both
			// sides.
			Assert.Contains(" WHERE p.rating NOT BETWEEN 80 AND 90 AND p.name LIKE '%O''N%' AND p.level = 'silver' AND p.rare <> 'False' AND p.position = 'ST' GROUP BY", filter.GenerateSql());
			Assert.True(filter.HasActiveFilters());

			// The reset clears the field restraints but keeps both added ones, so 'gold' now
			// applies to p.level.
			filter.ResetRestraints();
			Assert.Contains(" WHERE p.position = 'ST' AND p.level = 'gold' GROUP BY", filter.GenerateSql());
		}

		[Fact]
		public void RestraintsSaveRevertAndClear()
		{
			var rating = new Field("Rating", "p.rating", FieldType.RANGE_INT);
			var name = new Field("Name", "p.name", FieldType.FREE_TEXT);
			var level = new Field("Level", "p.level", FieldType.ENUMERATION, new[] { "gold", "silver" });
			var viewModel = new FiltersViewModel(new List<FieldGroup> { new FieldGroup("g", new List<Field> { rating, name, level }) });
			var range = (RangeRestraint<int>)rating.Restraint;
			var fuzzy = (FuzzyRestraint)name.Restraint;

			range.LowerBound = 50;
			range.UpperBound = 60;
			fuzzy.RestraintValue = "mü";
			level.SelectedOption = level.Options[0];
			// Takes a snapshot that RevertChanges returns to.
			viewModel.SaveFilters();

			range.UpperBound = 99;
			fuzzy.RestraintValue = "x";
			level.SelectedOption = level.Options[1];
			// The range prints its bounds as lower-upper, so 50-60 shows the save held.
			viewModel.RevertChanges();
			Assert.Equal("50-60", range.ToString());
			Assert.Equal("mü", fuzzy.RestraintValue);
			Assert.Same(level.Options[0], level.SelectedOption);
			// A second cancel returns to the same saved state.
			viewModel.RevertChanges();
			Assert.Equal("mü", fuzzy.RestraintValue);

			// A reset leaves the restraints invalid and clears the option selection, not only the
			// values.
			viewModel.ResetButtonTouched();
			Assert.False(range.Valid);
			Assert.False(fuzzy.Valid);
			Assert.Null(level.SelectedOption);
			// The bounds are checked on construction: lower 9 above upper 1 throws.
			Assert.Throws<ArgumentException>(() => new RangeRestraint<int>("p.rating", 9, 1));
		}
	}
}

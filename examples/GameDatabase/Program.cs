// Example of the game-database library's calls: downloads the game database into a folder, from the
// web service (DRATAVO_SERVER) or from a JSON file, then builds a price graph from standard input.
// Usage: dotnet run --project examples/GameDatabase -- DIR [DATABASE.json] < prices (one "DATE PRICE" a line)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Dratavo.Media.Alvenix;
using Dratavo.Media.GameDatabase.Common;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using SQLite;

namespace GameDatabaseExample
{
	/// <summary>
	/// The caller's ISQLite: one connection to a file in the folder given.
	/// </summary>
	public class FolderSQLite : DatabaseUtils.ISQLite
	{
		private readonly string _folder;
		private SQLiteConnection _connection;

		public FolderSQLite(string folder)
		{
			_folder = folder;
		}

		public SQLiteConnection GetConnection(string databaseName) => _connection ??= new SQLiteConnection(Path.Combine(_folder, databaseName));
	}

	public static class Program
	{
		public static async Task Main(string[] args)
		{
			Directory.CreateDirectory(args[0]);
			var sqlite = new FolderSQLite(args[0]);
			DatabaseUtils.Initialize(sqlite);

			var config = AlvenixDatabaseConfig.Instance;
			var result = args.Length > 1
				? await DatabaseUtils.DownloadDatabase(config, File.ReadAllText(args[1]))
				: await DatabaseUtils.DownloadDatabase(config);
			Console.WriteLine(result);

			var connection = sqlite.GetConnection(config.DatabaseName);
			foreach (var table in connection.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name"))
				Console.WriteLine($"{table}: {connection.ExecuteScalar<int>($"SELECT COUNT(*) FROM \"{table.Replace("\"", "\"\"")}\"")} rows");

			var points = new List<DataPoint>();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 2)
					points.Add(new DataPoint(DateTimeAxis.ToDouble(DateTime.Parse(parts[0], CultureInfo.InvariantCulture)), double.Parse(parts[1], CultureInfo.InvariantCulture)));
			}

			var model = new PricesGraph(points, MarkerType.Circle).GetViewModel();
			foreach (var axis in model.Axes)
				Console.WriteLine($"axis {axis.GetType().Name} {axis.Position}");
			foreach (LineSeries series in model.Series)
				Console.WriteLine($"series {series.GetType().Name}: {series.Points.Count} points, marker size {series.MarkerSize}");
		}
	}
}

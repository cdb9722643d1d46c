// Stand-in for the app's web service: the player database it serves, read from the app's bundled
// SQL (version 300) and brought to the next version by the rows in seed.json.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace StubServer
{
	/// <summary>
	/// The constructor splits the SQL into tokens with one regex, dropping "--" comments, and cuts
	/// them into statements at semicolons. Read turns CREATE TABLE statements into Tables with
	/// column types and foreign keys, and INSERT INTO statements into rows of strings, with NULL
	/// read as null. The update's rows then replace the bundled row with the same id, or are
	/// appended, and each one is recorded in Changes. Payload chooses by the caller's version: all
	/// tables and rows below From, the changed tables with only their Changes rows from From up to
	/// Latest, and nothing at Latest or above. It clears any foreign key that points to a table not
	/// sent.
	/// </summary>
	public class Column
	{
		public string Name, Type, FKTable, FKColumn;
	}

	public class Table
	{
		public string Name;
		public List<Column> Columns = new List<Column>();
		public List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();
	}

	public class BundledDatabase
	{
		static readonly Regex TokenPattern = new Regex(@"--[^\n]*|""((?:[^""]|"""")*)""|'((?:[^']|'')*)'|(-?\d+(?:\.\d+)?)|(\w+)|(\S)");

		public readonly List<Table> Tables = new List<Table>();
		public readonly Dictionary<string, List<Dictionary<string, string>>> Changes = new Dictionary<string, List<Dictionary<string, string>>>();
		public int From, Latest;

		/// <summary>Reads the CREATE TABLE and INSERT statements of the bundled SQL, then applies the update rows:
		/// a row keeps the columns of the bundled row with its id (or of the row named by "like") and overrides them.</summary>
		public BundledDatabase(string sql, Update update)
		{
			From = update.from;
			Latest = update.version;
			var tokens = TokenPattern.Matches(sql ?? "").Where(m => !m.Value.StartsWith("--")).ToList();
			var statement = new List<Match>();
			foreach (var token in tokens)
			{
				if (token.Value != ";") { statement.Add(token); continue; }
				Read(statement);
				statement = new List<Match>();
			}
			foreach (var table in update.tables)
			{
				var target = Tables.Find(t => t.Name == table.Key);
				if (target == null) continue;
				var rows = Changes[table.Key] = new List<Dictionary<string, string>>();
				foreach (var change in table.Value)
				{
					var basis = target.Rows.Find(r => r["id"] == change["id"]);
					var like = change.TryGetValue("like", out var likeId) ? target.Rows.Find(r => r["id"] == likeId) : basis;
					var row = new Dictionary<string, string>(like ?? new Dictionary<string, string>());
					foreach (var value in change.Where(v => v.Key != "like")) row[value.Key] = value.Value;
					if (basis != null) target.Rows[target.Rows.IndexOf(basis)] = row; else target.Rows.Add(row);
					rows.Add(row);
				}
			}
		}

		static string Text(Match m) => m.Groups[1].Success ? m.Groups[1].Value.Replace("\"\"", "\"") : m.Groups[2].Success ? m.Groups[2].Value.Replace("''", "'") : m.Value;

		void Read(List<Match> s)
		{
			string Word(int i) => i < s.Count && s[i].Groups[4].Success ? s[i].Value.ToUpperInvariant() : null;
			if (Word(0) == "CREATE" && Word(1) == "TABLE")
			{
				var at = Word(2) == "IF" ? 5 : 2;
				var table = new Table { Name = Text(s[at]) };
				foreach (var part in Split(s, at + 1))
				{
					var first = part[0].Groups[4].Success ? part[0].Value.ToUpperInvariant() : null;
					if (first == "FOREIGN")
					{
						var refs = part.FindIndex(t => t.Value.ToUpperInvariant() == "REFERENCES");
						var column = table.Columns.Find(c => c.Name == Text(part[3]));
						if (column != null) { column.FKTable = Text(part[refs + 1]); column.FKColumn = Text(part[refs + 3]); }
					}
					else if (first != "PRIMARY" && first != "UNIQUE" && first != "CONSTRAINT" && first != "CHECK")
					{
						var refs = part.FindIndex(t => t.Value.ToUpperInvariant() == "REFERENCES");
						var type = part.Skip(1).Take((refs < 0 ? part.Count : refs) - 1).Select(Text);
						table.Columns.Add(new Column
						{
							Name = Text(part[0]),
							Type = string.Join(" ", type).Replace(" ( ", "(").Replace(" )", ")"),
							FKTable = refs < 0 ? null : Text(part[refs + 1]),
							FKColumn = refs < 0 || refs + 3 >= part.Count ? null : Text(part[refs + 3])
						});
					}
				}
				Tables.Add(table);
			}
			else if (Word(0) == "INSERT" && Word(1) == "INTO")
			{
				var table = Tables.Find(t => t.Name == Text(s[2]));
				var at = 3;
				var columns = table.Columns.Select(c => c.Name).ToList();
				if (s[at].Value == "(")
				{
					columns = Split(s, at).Select(p => Text(p[0])).ToList();
					while (s[at].Value != ")") at++;
					at++;
				}
				for (at++; at < s.Count; at++)
				{
					if (s[at].Value != "(") continue;
					var values = Split(s, at);
					table.Rows.Add(columns.Select((c, i) => (c, v: values[i].Count == 1 && values[i][0].Groups[4].Success && values[i][0].Value.ToUpperInvariant() == "NULL" ? null : Text(values[i][0])))
						.ToDictionary(x => x.c, x => x.v));
					while (s[at].Value != ")") at++;
				}
			}
		}

		/// <summary>The parts between commas inside the parentheses that open at s[open].</summary>
		static List<List<Match>> Split(List<Match> s, int open)
		{
			var parts = new List<List<Match>> { new List<Match>() };
			for (int i = open + 1, depth = 0; i < s.Count; i++)
			{
				var v = s[i].Groups[5].Success ? s[i].Value : null;
				if (v == ")" && depth-- == 0) break;
				if (v == "(") depth++;
				if (v == "," && depth == 0) parts.Add(new List<Match>());
				else parts[parts.Count - 1].Add(s[i]);
			}
			return parts;
		}

		/// <summary>The payload DataParser.GetDatabase reads: everything for version 0 (or unknown), the
		/// update rows for a version from the bundled one on, nothing once up to date.</summary>
		public object Payload(int version)
		{
			var tables = version >= Latest ? new List<Table>()
				: version >= From ? Tables.Where(t => Changes.ContainsKey(t.Name)).ToList()
				: Tables;
			var names = tables.Select(t => t.Name).ToHashSet();
			return new
			{
				Version = Latest.ToString(),
				Schema = new
				{
					Tables = tables.Select(t => new
					{
						t.Name,
						Columns = t.Columns.Select(c => new Column { Name = c.Name, Type = c.Type, FKTable = names.Contains(c.FKTable ?? "") ? c.FKTable : null, FKColumn = names.Contains(c.FKTable ?? "") ? c.FKColumn : null })
					})
				},
				Data = tables.Select(t => new { TableName = t.Name, Data = version >= From ? Changes[t.Name] : t.Rows })
			};
		}
	}
}

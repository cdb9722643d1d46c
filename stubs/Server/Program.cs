// Stand-in for the app's web service (squadhub.example, fansite.example, api.example): answers by
// path, whatever the host, the calls the app makes, from seed.json and from what the app posts.
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServer
{
	public static class Program
	{
		public static void Main(string[] args) => Build(args).Run();

		/// <summary>Starts a fresh server (state from the seed) on url, in process; disposing stops it.</summary>
		public static IDisposable Start(string url)
		{
			var app = Build(new[] { "--urls", url, "--Logging:LogLevel:Default=Warning" });
			app.StartAsync().GetAwaiter().GetResult();
			return new Running(app);
		}

		class Running : IDisposable
		{
			readonly WebApplication _app;
			public Running(WebApplication app) { _app = app; }
			public void Dispose() { _app.StopAsync().GetAwaiter().GetResult(); _app.DisposeAsync().AsTask().GetAwaiter().GetResult(); }
		}

		static WebApplication Build(string[] args)
		{
			var app = WebApplication.CreateBuilder(args).Build();
			app.Run(new Service(Resource("seed.json"), Resource("AssetsConfig.json"), Resource("Alvenix.sql")).Handle);
			return app;
		}

		static string Resource(string name)
		{
			using (var stream = typeof(Program).Assembly.GetManifestResourceStream(name))
				return stream == null ? null : new StreamReader(stream).ReadToEnd();
		}
	}

	class Raw
	{
		public string Json;
	}

	class Service
	{
		const int CommentType = 10;
		const int SquadType = 578;
		static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly Seed _state;
		readonly string _assets;
		readonly BundledDatabase _database;
		readonly HashSet<string> _tokens = new HashSet<string>();
		readonly Dictionary<string, int> _sessions = new Dictionary<string, int>();
		readonly DateTime _started = DateTime.Now;

		public Service(string seed, string assets, string sql)
		{
			_state = JsonSerializer.Deserialize<Seed>(seed, Json);
			_assets = assets;
			_database = new BundledDatabase(sql, _state.database);
			foreach (var s in _state.squads) s.created = _started.AddHours(-s.ageHours);
			foreach (var c in _state.comments) c.created = _started.AddHours(-c.ageHours);
			foreach (var v in _state.votes) v.created = _started.AddHours(-v.ageHours);
		}

		public async Task Handle(HttpContext ctx)
		{
			var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
			int status;
			object answer;
			lock (this)
				(status, answer) = Answer(ctx, form);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json; charset=utf-8";
			await ctx.Response.WriteAsync(answer is Raw raw ? raw.Json : JsonSerializer.Serialize(answer, Json));
		}

		(int, object) Answer(HttpContext ctx, IFormCollection form)
		{
			var request = ctx.Request;
			var path = request.Path.Value;
			var user = CurrentUser(request);
			Match m = null;
			bool On(string method, string pattern) => request.Method == method && (m = Regex.Match(path, "^" + pattern + "$")).Success;
			int N(int group) => int.Parse(m.Groups[group].Value);
			string Query(string key) => request.Query[key].FirstOrDefault();

			// As Django checks: the header's token must be the csrftoken cookie (or one this server gave).
			var token = request.Headers["X-CSRFToken"].FirstOrDefault();
			// Only POST is checked here, unlike Django, which checks every unsafe method. Also
			// unlike Django, a token this server issued passes even without a matching cookie.
			if (request.Method == "POST" && (string.IsNullOrEmpty(token) || (token != request.Cookies["csrftoken"] && !_tokens.Contains(token))))
				return (403, new { detail = "CSRF Failed: CSRF token missing or incorrect." });

			if (On("GET", "/api/authentication/token/"))
				return (200, new { csrftoken = NewToken(ctx) });

			if (On("POST", "/api/login/"))
			{
				var found = _state.users.Find(u => u.username == form["username"] && u.password == form["password"]);
				if (found == null)
					return (200, new { Success = false, UserId = 0 });
				var session = Guid.NewGuid().ToString("N");
				_sessions[session] = found.id;
				ctx.Response.Cookies.Append("sessionid", session, new CookieOptions { HttpOnly = true });
				NewToken(ctx);
				return (200, new { Success = true, UserId = found.id });
			}

			if (On("GET", "/comments/get/signature/(\\d+)/"))
			{
				var u = _state.users.Find(x => x.id == N(1));
				if (u == null)
					return (404, new { detail = "Not found." });
				var karma = _state.comments.Where(c => c.user == u.id).Sum(c => VoteSum(CommentType, c.id)) + _state.squads.Where(s => s.user == u.id).Sum(s => VoteSum(SquadType, s.id));
				var profile = new { u.avatar, karma, u.level, u.level_class, user_url = UserUrl(u.username), u.username };
				return (200, new Raw { Json = "{\"signature\": {\"" + u.id + "\": " + JsonSerializer.Serialize(profile, Json) + "}}" });
			}

			if (On("GET", "/comments/get/(\\d+)/(\\d+)/"))
			{
				var parent = int.TryParse(Query("parentId"), out var p) ? _state.comments.Find(c => c.id == p) : null;
				var comments = parent != null
					? Replies(parent.id).Select(c => Thread(c, true))
					: Replies(null).Where(c => c.type == N(1) && c.obj == N(2)).OrderByDescending(c => c.sticky).Select(c => Thread(c, false));
				var list = comments.ToList();
				return (200, new { comments = list, next_page = (string)null, users = _state.comments.Where(c => c.type == N(1) && c.obj == N(2)).Select(c => c.user).Distinct(), top_level = parent == null });
			}

			if (On("POST", "/comments/create/(\\d+)/(\\d+)/") || On("POST", "/comments/reply/(\\d+)/"))
			{
				var parent = m.Groups[2].Success ? null : _state.comments.Find(c => c.id == N(1));
				if (user == null || (parent == null && !m.Groups[2].Success) || string.IsNullOrWhiteSpace(form["content"]))
					return (user == null ? 403 : 400, new { Success = false });
				var comment = new Comment
				{
					id = _state.comments.Max(c => c.id) + 1,
					type = parent?.type ?? N(1),
					obj = parent?.obj ?? N(2),
					parent = parent?.id,
					user = user.id,
					content = form["content"],
					created = DateTime.Now
				};
				_state.comments.Add(comment);
				return (200, new { Success = true, comment = Item(comment) });
			}

			if (On("POST", "/votes/vote/(\\d+)/(\\d+)/(up|down)/.*"))
			{
				if (user == null || (N(1) == CommentType && !_state.comments.Exists(c => c.id == N(2))))
					return (user == null ? 403 : 404, new { Success = false });
				_state.votes.RemoveAll(v => v.user == user.id && v.type == N(1) && v.obj == N(2));
				_state.votes.Add(new Vote { user = user.id, type = N(1), obj = N(2), up = m.Groups[3].Value == "up", created = DateTime.Now });
				return (200, new { Success = true, sum = VoteSum(N(1), N(2)) });
			}

			if (On("POST", "/votes/status/(\\d+)/(\\d+)/"))
			{
				var own = user == null ? null : _state.votes.Find(v => v.user == user.id && v.type == N(1) && v.obj == N(2));
				var comments = Query("no_comments") == "true" || user == null ? new List<object>()
					: _state.votes.Where(v => v.user == user.id && v.type == CommentType && _state.comments.Exists(c => c.id == v.obj && c.type == N(1) && c.obj == N(2)))
						.Select(v => (object)new { pk = v.obj, direction = !v.up }).ToList();
				return (200, new { @object = own == null ? (bool?)null : !own.up, comments });
			}

			if (On("POST", "/votes/sum/(\\d+)/(\\d+)/"))
				return (200, VoteSum(N(1), N(2)));

			if (On("GET", "/ut/api/squads/"))
			{
				var order = Query("order");
				var weekAgo = DateTime.Now.AddDays(-7);
				var squads = order == "top_week" ? _state.squads.Where(s => s.created > weekAgo).OrderByDescending(s => VoteSum(SquadType, s.id))
					: order == "hot" ? _state.squads.OrderByDescending(Hotness)
					: _state.squads.OrderByDescending(s => VoteSum(SquadType, s.id));
				return (200, Page(squads.ThenByDescending(s => s.created).ToList(), int.TryParse(Query("page"), out var page) ? page : 1));
			}

			if (On("GET", "/api/squads/user/(\\d+)/"))
				return (200, Page(_state.squads.Where(s => s.user == N(1)).OrderByDescending(s => VoteSum(SquadType, s.id)).ThenByDescending(s => s.created).ToList(), 1));

			if (On("GET", "/api/squads/get/17/(\\d+)/"))
			{
				var squad = _state.squads.Find(s => s.id == N(1));
				if (squad == null)
					return (404, new { detail = "Not found." });
				var players = squad.field.Select(f => f == null ? EmptySlot() : new { player = (int?)f.player, Chemistry = (int?)f.chemistry, Loyalty = f.loyalty, Position = f.position })
					.Concat(squad.bench.Concat(squad.reserve).Select(id => id == null ? EmptySlot() : new { player = id, Chemistry = (int?)null, Loyalty = false, Position = (string)null }));
				return (200, new { squad.id, Formation = squad.formation, User = Username(squad.user), Name = squad.name, cover_image = squad.cover_image, Chemistry = squad.chemistry, comment_sum = CommentSum(squad.id), Players = players });
			}

			if (On("POST", "/ut/api/squads/") || On("POST", "/squad-builder/edit/(\\d+)/"))
			{
				var squad = m.Groups[1].Success ? _state.squads.Find(s => s.id == N(1)) : new Squad { id = _state.squads.Max(s => s.id) + 1, created = DateTime.Now };
				if (user == null || squad == null || (m.Groups[1].Success && squad.user != user.id))
					return (user == null ? 403 : 404, new { Success = false });
				Fill(squad, form, user.id);
				if (!_state.squads.Contains(squad))
					_state.squads.Add(squad);
				return (200, new { Success = true, squad.id });
			}

			if (On("POST", "/api/squads/delete/17/(\\d+)/"))
			{
				var removed = user == null ? 0 : _state.squads.RemoveAll(s => s.id == N(1) && s.user == user.id);
				return (removed == 1 ? 200 : 403, new { Success = removed == 1 });
			}

			if (On("GET", "/api/config/assets/"))
				return _assets == null ? (404, new { detail = "Not found." }) : (200, new Raw { Json = _assets });

			if (On("GET", "/api/17/database/update-available/"))
				return (200, new { UpdateAvailable = !(int.TryParse(Query("CurrentVersion"), out var current) && current >= _database.Latest) });

			if (On("GET", "/api/17/database/(\\d*)/"))
				return (200, _database.Payload(int.TryParse(Query("v") ?? m.Groups[1].Value, out var version) ? version : 0));

			return (404, new { detail = "Not found." });
		}

		static object EmptySlot() => new { player = (int?)null, Chemistry = (int?)null, Loyalty = false, Position = (string)null };

		string NewToken(HttpContext ctx)
		{
			var token = Guid.NewGuid().ToString("N");
			_tokens.Add(token);
			ctx.Response.Cookies.Append("csrftoken", token);
			return token;
		}

		/// <summary>The user of the sessionid header, else of the sessionid cookie.</summary>
		User CurrentUser(HttpRequest request)
		{
			var session = request.Headers["sessionid"].FirstOrDefault();
			if (string.IsNullOrEmpty(session))
				session = request.Cookies["sessionid"];
			return session != null && _sessions.TryGetValue(session, out var id) ? _state.users.Find(u => u.id == id) : null;
		}

		string Username(int id) => _state.users.Find(u => u.id == id)?.username;
		static string UserUrl(string username) => "/users/" + username + "/";
		static string Stamp(DateTime t) => t.ToString("yyyy-MM-dd'T'HH:mm:ss");
		int VoteSum(int type, int id) => _state.votes.Where(v => v.type == type && v.obj == id).Sum(v => v.up ? 1 : -1);
		int CommentSum(int squadId) => _state.comments.Count(c => c.type == SquadType && c.obj == squadId);
		double Hotness(Squad s) => (VoteSum(SquadType, s.id) + CommentSum(s.id) + 1) / Math.Pow((DateTime.Now - s.created).TotalHours + 2, 1.5);
		IEnumerable<Comment> Replies(int? parent) => _state.comments.Where(c => c.parent == parent).OrderByDescending(c => c.created);

		int Depth(Comment c) => c.parent == null ? 0 : 1 + Depth(_state.comments.Find(p => p.id == c.parent));

		/// <summary>A comment with its replies (null when it has none); a held comment's replies are left out (more) unless full.</summary>
		object Thread(Comment c, bool full)
		{
			var replies = Replies(c.id).ToList();
			var cut = c.held && !full;
			return new { item = Item(c), children = cut ? new List<object>() : replies.Count == 0 ? null : replies.Select(r => Thread(r, full)).ToList(), more = cut && replies.Count > 0 };
		}

		object Item(Comment c)
		{
			var author = _state.users.Find(u => u.id == c.user);
			return new
			{
				_id = c.id,
				c.id,
				c.content,
				content_type = c.type,
				created = Stamp(c.created),
				created_timestamp = new DateTimeOffset(c.created).ToUnixTimeSeconds(),
				deleted = false,
				depth = Depth(c),
				moderated = false,
				modified = Stamp(c.created),
				modified_timestamp = new DateTimeOffset(c.created).ToUnixTimeSeconds(),
				object_id = c.obj,
				starred = c.starred ? "true" : "false",
				c.sticky,
				url = "/comments/" + c.id + "/",
				user_url = UserUrl(author.username),
				author.username,
				vote_sum = VoteSum(CommentType, c.id),
				c.user
			};
		}

		object Page(List<Squad> squads, int page)
		{
			const int size = 20;
			return new
			{
				total_results = squads.Count,
				total_pages = (squads.Count + size - 1) / size,
				page,
				agg = (string)null,
				data = squads.Skip((page - 1) * size).Take(size).Select(s =>
				{
					var data = new Dictionary<string, object>
					{
						["_id"] = s.id, ["_score"] = Hotness(s).ToString("0.0000"), ["name"] = s.name, ["slug"] = Regex.Replace(s.name.ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-'),
						["formation"] = s.formation, ["section"] = s.section, ["tags"] = new string[0], ["chemistry"] = s.chemistry, ["cover_image"] = s.cover_image,
						["user_id"] = s.user.ToString(), ["user"] = Username(s.user), ["user_url"] = UserUrl(Username(s.user)), ["created"] = Stamp(s.created),
						["url"] = "/squads/17/" + s.id + "/", ["vote_sum"] = VoteSum(SquadType, s.id), ["comment_sum"] = CommentSum(s.id), ["is_full"] = s.field.All(f => f != null)
					};
					for (int i = 0; i < 11; i++)
						data["field_" + (i + 1) + "_player"] = s.field[i]?.player;
					return data;
				})
			};
		}

		/// <summary>Reads Squad.GetServerSaveParameters' form into the squad.</summary>
		static void Fill(Squad squad, IFormCollection form, int user)
		{
			int? Id(string key) => int.TryParse(form[key], out var id) ? id : (int?)null;
			squad.user = user;
			squad.name = form["name"];
			squad.formation = form["formation"];
			squad.section = form["section"];
			squad.cover_image = form["cover_image"];
			squad.chemistry = Id("chemistry") ?? 0;
			squad.field = Enumerable.Range(1, 11).Select(i => Id("field_" + i + "_id") is int id
				? new Slot { player = id, position = form["field_" + i + "_position"], chemistry = Id("field_" + i + "_chemistry") ?? 0, loyalty = form["field_" + i + "_loyalty"] == "true" }
				: null).ToArray();
			squad.bench = Enumerable.Range(1, 7).Select(i => Id("bench_" + i + "_id")).ToArray();
			squad.reserve = Enumerable.Range(1, 5).Select(i => Id("reserve_" + i + "_id")).ToArray();
		}
	}
}

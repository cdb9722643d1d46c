// Stand-in for the app's web service: the records it keeps, as seed.json gives them and as the app
// adds to them while the server runs. Ages are in hours before the server started.
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace StubServer
{
	public class User
	{
		public int id, level;
		public string username, password, avatar, level_class;
	}

	public class Slot
	{
		public int player, chemistry;
		public string position;
		public bool loyalty;
	}

	public class Squad
	{
		public int id, user, chemistry;
		public string name, formation, section, cover_image;
		public double ageHours;
		public DateTime created;
		/// <summary>11 field slots, then 7 bench and 5 reserve; null is an empty slot.</summary>
		public Slot[] field = new Slot[11];
		public int?[] bench = new int?[7], reserve = new int?[5];
	}

	public class Comment
	{
		public int id, type, user;
		[JsonPropertyName("object")] public int obj;
		public int? parent;
		public string content;
		public double ageHours;
		public DateTime created;
		/// <summary>Its replies are held back from the thread until asked for.</summary>
		public bool held, sticky, starred;
	}

	public class Vote
	{
		public int user, type;
		[JsonPropertyName("object")] public int obj;
		public bool up;
		public double ageHours;
		public DateTime created;
	}

	public class Update
	{
		public int from, version;
		/// <summary>Rows by table; a row with a new id copies the row named by "like".</summary>
		public Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();
	}

	public class Seed
	{
		public List<User> users = new List<User>();
		public List<Squad> squads = new List<Squad>();
		public List<Comment> comments = new List<Comment>();
		public List<Vote> votes = new List<Vote>();
		public Update database = new Update();
	}
}

using System;
using System.Collections.Generic;
using Dratavo.Media.Alvenix.Models;
using Newtonsoft.Json;
using Plugin.Settings;

namespace Dratavo.Media.Alvenix
{
	/// <summary>
	/// The logged-in user's server squads, and the squads kept on the phone (in the settings, as
	/// JSON).
	/// </summary>
	public static class SquadManager
	{
		private const string LOCAL_SQUADS_KEY = "LOCAL_SQUADS";

		private static readonly object _lock = new object();
		private static List<Squad> _localSquads;

		public static List<SquadResponse.SquadData> UserSquads { get; private set; } = new List<SquadResponse.SquadData>();

		/// <summary>
		/// Read from the settings on first use.
		/// </summary>
		public static List<Squad> LocalSquads
		{
			get
			{
				lock (_lock)
				{
					if (_localSquads == null)
					{
						_localSquads = JsonConvert.DeserializeObject<List<Squad>>(CrossSettings.Current.GetValueOrDefault(LOCAL_SQUADS_KEY, "[]"));
						_localSquads.ForEach(s => s.Initialize());
					}
					return _localSquads;
				}
			}
		}

		public static void UpdateUserSquads()
		{
			var response = Authentication.LoadUserSquads(Authentication.UserId);
			if (response?.data != null)
			{
				UserSquads = response.data;
			}
		}

		public static void ClearUserSquads()
		{
			UserSquads = new List<SquadResponse.SquadData>();
		}

		/// <summary>
		/// Keeps the squad on the phone, in place of the copy it was opened from.
		/// </summary>
		public static void SaveLocalSquad(Squad squad)
		{
			if (squad.Created == default(DateTime))
			{
				squad.Created = DateTime.Now;
			}
			LocalSquads.RemoveAll(s => s == squad || s == squad.OriginalSquad);
			LocalSquads.Add(squad);
			StoreLocalSquads();
		}

		public static void DeleteLocalSquad(Squad squad)
		{
			LocalSquads.RemoveAll(s => s == squad);
			StoreLocalSquads();
		}

		private static void StoreLocalSquads()
		{
			CrossSettings.Current.AddOrUpdateValue(LOCAL_SQUADS_KEY, JsonConvert.SerializeObject(LocalSquads));
		}
	}
}

/*
 * A fixed set of game platforms, each with a display title, key, image name and API path segment.
 * The constructor is private, and the three static fields are the only instances created.
 */
using System;

namespace Dratavo.Media.GameDatabase.Common.Settings
{
	public class Platform : IEquatable<Platform>
	{
		public const string XBOX_KEY = "xboxone";
		public const string PS4_KEY = "ps4";
		public const string ORIGIN_KEY = "origin";

		public readonly string Title;
		public readonly string Key;
		public readonly string ImagePath;
		public readonly string ApiEndpoint;

		private Platform(string title, string key, string imagePath, string apiEndpoint)
		{
			Title = title;
			Key = key;
			ImagePath = imagePath;
			ApiEndpoint = apiEndpoint;
		}

		/// <summary>
		/// Equality compares only Key and Title, case-sensitively; ImagePath and ApiEndpoint are
		/// ignored.
		/// </summary>
		public bool Equals(Platform other) {
			if (other == null)
				return false;

			return other.Key.Equals(Key) && other.Title.Equals(Title);
		}

		public static Platform XboxPlatform = new Platform("Xbox One", XBOX_KEY, "XboxOneLogo", "xbox-one");
		public static Platform Ps4Platform = new Platform("Playstation 4", PS4_KEY, "PlayStation4Logo", "playstation-4");
		public static Platform OriginPlatform = new Platform("Origin", ORIGIN_KEY, "OriginLogo", "origin");
	}
}

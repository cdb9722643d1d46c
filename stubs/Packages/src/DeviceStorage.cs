// Stand-in helper shared by the package stand-ins: the phone's storage folder.
using System;
using System.IO;

namespace StubPackages
{
	internal static class DeviceStorage
	{
		/// <summary>
		/// DEVICE_DATA_DIR when the stand-in phone gives one, else a folder under the user's home.
		/// </summary>
		public static string Folder
		{
			get
			{
				var folder = Environment.GetEnvironmentVariable("DEVICE_DATA_DIR");
				if (string.IsNullOrEmpty(folder))
					folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".alvenix-device");
				Directory.CreateDirectory(folder);
				return folder;
			}
		}
	}
}

/*
 * Settings read by DatabaseUtils: update and download URLs, the POST choice and the local database
 * name.
 */
namespace Dratavo.Media.GameDatabase.Common
{
	public interface IDatabaseConfiguration
	{
		bool UsePost { get; }
		string DatabaseUpdateUrl { get; }
		string DatabaseDownloadUrl { get; }
		string DatabaseName { get; }
	}
}

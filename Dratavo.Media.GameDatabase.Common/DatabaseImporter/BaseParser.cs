/*
 * Abstract base for the importer parser classes; it holds no state.
 */
namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public abstract class BaseParser
	{
		public BaseParser()
		{
		}
	}
}

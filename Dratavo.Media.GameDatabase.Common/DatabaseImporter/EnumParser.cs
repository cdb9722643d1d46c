/*
 * Parser type deriving from BaseParser, with only an empty constructor.
 */
using Dratavo.Media.Common;

namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public class EnumParser : BaseParser
	{
		public EnumParser() : base()
		{
		}
	}
}

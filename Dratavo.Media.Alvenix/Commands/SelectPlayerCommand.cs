/*
 * CanExecute is true only for a boxed int; null, a string such as "5" and every other type make it
 * false.
 */
using Dratavo.Media.Common.Commands;

namespace Dratavo.Media.Alvenix.Commands
{
	public class SelectPlayerCommand : BaseCommand
	{
		public SelectPlayerCommand()
		{
		}

		public override bool CanExecute(object parameter)
		{
			return parameter is int;
		}

		public override void Execute(object parameter)
		{
		}
	}
}

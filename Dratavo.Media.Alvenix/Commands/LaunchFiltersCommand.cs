/*
 * A parameterless command that reports itself executable for every parameter, null included.
 */
using Dratavo.Media.Common.Commands;

namespace Dratavo.Media.Alvenix.Commands
{
	public class LaunchFiltersCommand : BaseCommand
	{
		public LaunchFiltersCommand()
		{
		}

		public override bool CanExecute(object parameter)
		{
			return true;
		}

		public override void Execute(object parameter)
		{
		}
	}
}

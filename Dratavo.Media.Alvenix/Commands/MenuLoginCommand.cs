/*
 * The inverse of the logout check: CanExecute returns true only while Authentication reports that
 * no user is logged in.
 */
using Dratavo.Media.Common.Commands;

namespace Dratavo.Media.Alvenix.Commands
{
	public class MenuLoginCommand : BaseCommand
	{
		public MenuLoginCommand()
		{
		}

		public override bool CanExecute(object parameter)
		{
			return !Authentication.IsLoggedIn;
		}

		public override void Execute(object parameter)
		{
		}
	}
}

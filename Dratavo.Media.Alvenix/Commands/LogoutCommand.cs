/*
 * CanExecute depends only on Authentication.IsLoggedIn, returning true while a user is logged in,
 * whatever the parameter.
 */
using Dratavo.Media.Common.Commands;

namespace Dratavo.Media.Alvenix.Commands
{
	public class LogoutCommand : BaseCommand
	{
		public LogoutCommand()
		{
		}

		public override bool CanExecute(object parameter)
		{
			return Authentication.IsLoggedIn;
		}

		public override void Execute(object parameter)
		{
		}
	}
}

/*
 * Holds the squad builder view model it is given, and CanExecute returns true for any parameter,
 * including null.
 */
using Dratavo.Media.Common.Commands;
using Dratavo.Media.Alvenix.ViewModels;

namespace Dratavo.Media.Alvenix.Commands
{
	public class ChangeFormationCommand : BaseCommand
	{
		private SquadBuilderViewModel _vm;

		public ChangeFormationCommand(SquadBuilderViewModel vm)
		{
			_vm = vm;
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

/*
 * Each Execute flips the squad builder's IsShowingFormation flag, so two runs in a row restore the
 * starting view; CanExecute returns true for any parameter.
 */
using Dratavo.Media.Common.Commands;
using Dratavo.Media.Alvenix.ViewModels;

namespace Dratavo.Media.Alvenix.Commands
{
	public class ChangeSquadViewCommand : BaseCommand
	{
		private readonly SquadBuilderViewModel _vm;

		public ChangeSquadViewCommand(SquadBuilderViewModel vm)
		{
			_vm = vm;
		}

		public override bool CanExecute(object parameter)
		{
			return true;
		}

		public override void Execute(object parameter)
		{
			_vm.IsShowingFormation = !_vm.IsShowingFormation;
		}
	}
}

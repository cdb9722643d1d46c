using System.Windows.Input;

namespace Dratavo.Media.Common.Models
{
	/// <summary>
	/// A side navigation entry: shown while its Command can execute, run when chosen.
	/// </summary>
	public class NavigationMenuItem
	{
		public string Title { get; set; }

		public ICommand Command { get; set; }
	}
}

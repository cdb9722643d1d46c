/*
 * Backs the filters screen: it holds groups of fields and applies Save, Revert or Clear to every
 * field in every group.
 */
using System.Collections.Generic;
using Dratavo.Media.Common.ViewModels;

namespace Dratavo.Media.GameDatabase.Common.Filters
{
	public class FiltersViewModel: BaseViewModel
	{
		public const string VIEW_KEY = "FiltersViewModelKey";

		public List<FieldGroup> Groups { get; private set; }

		public FiltersViewModel(List<FieldGroup> groups)
		{
			Groups = groups;
		}

		public void SaveFilters()
		{
			foreach (var group in Groups)
			{
				foreach (var field in group.Fields)
				{
					field.Save();
				}
			}
		}

		public void RevertChanges()
		{
			foreach (var group in Groups)
			{
				foreach (var field in group.Fields)
				{
					field.Revert();
				}
			}
		}

		public void ResetButtonTouched()
		{
			foreach (var group in Groups)
			{
				foreach (var field in group.Fields)
				{
					field.Clear();
				}
			}
		}

		/// <summary>
		/// Only navigates back through the master view model; it calls no Save on the fields
		/// itself.
		/// </summary>
		public void ApplyButtonClicked()
		{
			MasterViewModel.Instance.View.NavigateBack();
		}
	}
}

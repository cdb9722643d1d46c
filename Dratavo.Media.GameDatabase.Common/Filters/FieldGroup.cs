using System;
using System.Collections.Generic;

namespace Dratavo.Media.GameDatabase.Common.Filters
{
	/// <summary>
	/// A collection of restraints that will be visually bound together.
	/// </summary>
	public class FieldGroup
	{
		/// <summary>
		/// Gets or sets the label to be displayed in the GUI for this group.
		/// </summary>
		public string Label { get; set; }

		/// <summary>
		/// Gets the list of restraints in this group.
		/// </summary>
		public List<Field> Fields { get; private set; }

		/// <summary>
		/// Creates a new instance of the FieldGroup class.
		/// </summary>
		/// <param name="label">The label to be displayed in the GUI.</param>
		/// <param name="fields">The list of fields within this group.</param>
		public FieldGroup(string label, List<Field> fields)
		{
			// Fields is iterated by FieldFilter without null checks, so a null list is rejected
			// here.
			if (fields == null)
			{
				throw new ArgumentNullException("fields");
			}

			Label = label;
			Fields = fields;
		}
	}
}

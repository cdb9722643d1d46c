using System.Collections.Generic;

namespace Dratavo.Media.GameDatabase.Common.Filters
{
	/// <summary>
	/// Contains a <see cref="IFieldRestraint"/> and has the ability to visually bind to itself.
	/// </summary>
	public class Field
	{
		#region Fields

		private ComplexOption _savedSelectedOption;
		private IFieldRestraint _restraint;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the label to be displayed in the GUI describing this field.
		/// </summary>
		public string Label { get; set; }

		/// <summary>
		/// The type of field this is.  See <see cref="Filters.FieldType"/>
		/// </summary>
		public int FieldType { get; set; }

		/// <summary>
		/// If used, contains options that the user can choose from in the GUI.
		/// </summary>
		public List<ComplexOption> Options { get; set; }

		/// <summary>
		/// User selected option, if any.
		/// </summary>
		public ComplexOption SelectedOption { get; set; }

		/// <summary>
		/// The restraint that will be applied to the field.
		/// </summary>
		public IFieldRestraint Restraint
		{
			// A selected option's own restraint takes precedence over the field's restraint, so
			// choosing an option changes what Restraint returns.
			get { return SelectedOption != null && SelectedOption.Restraint != null ? SelectedOption.Restraint : _restraint; }
			set { _restraint = value; }
		}

		#endregion

		public Field(string label, string columnName, int fieldType)
		{
			Label = label;
			FieldType = fieldType;
			Restraint = GetFieldRestraint(columnName, fieldType);
		}

		/// <summary>
		/// Each option gets its own EqualRestraint&lt;string&gt; on the same column; this assumes
		/// fieldType produces an EqualRestraint&lt;string&gt;, otherwise the cast yields null and
		/// the assignment throws.
		/// </summary>
		public Field(string label, string columnName, int fieldType, string[] options)
		{
			Label = label;
			FieldType = fieldType;
			Restraint = GetFieldRestraint(columnName, fieldType);

			Options = new List<ComplexOption>();

			foreach (var option in options)
			{
				var restraint = GetFieldRestraint(columnName, fieldType) as EqualRestraint<string>;
				restraint.RestraintValue = option;

				Options.Add(new ComplexOption(option, restraint));
			}
		}

		/// <summary>
		/// No field restraint is created here, so Restraint is non-null only while an option with a
		/// restraint is selected.
		/// </summary>
		public Field(string label, string columnName, int fieldType, List<ComplexOption> options)
		{
			Label = label;
			FieldType = fieldType;
			Options = options;
		}

		#region IRestraint methods

		/// <summary>
		/// Saves the current state so that future reverts return to this point.
		/// </summary>
		public void Save()
		{
			// For option fields only the selection is saved; the option restraints carry fixed
			// values and need no saving.
			if (Options != null)
			{
				_savedSelectedOption = SelectedOption;
			}
			else if (Restraint != null)
			{
				Restraint.Save();
			}
		}

		/// <summary>
		/// Reverts this field's restraint back to the most recently saved state, if any.
		/// </summary>
		public void Revert()
		{
			if (Options != null)
			{
				SelectedOption = _savedSelectedOption;
			}
			else if (Restraint != null)
			{
				Restraint.Revert();
			}
		}

		/// <summary>
		/// Clears the field of all user input.
		/// </summary>
		public void Clear()
		{
			if (Options != null)
			{
				SelectedOption = null;
			}
			else if (Restraint != null)
			{
				Restraint.Clear();
			}
		}

		#endregion

		#region Restraint Creation

		/// <summary>
		/// Creates a new field restraint class. See <see cref="IFieldRestraint"/>
		/// </summary>
		private static IFieldRestraint GetFieldRestraint(string columnName, int fieldType)
		{
			// MULTISELECT and unknown types return null, and callers skip fields whose Restraint
			// is null.
			switch (fieldType)
			{
				case Filters.FieldType.RANGE_INT:
					return new RangeRestraint<int>(columnName);
				case Filters.FieldType.FREE_TEXT:
					return new FuzzyRestraint(columnName);
				case Filters.FieldType.BOOLEAN:
					return new EqualRestraint<bool>(columnName);
				case Filters.FieldType.ENUMERATION:
					return new EqualRestraint<string>(columnName);
				default:
					return null;
			}
		}

		#endregion

		/// <summary>
		/// A simple class used as a key/value pair
		/// </summary>
		public class ComplexOption
		{
			public ComplexOption(string name, IFieldRestraint restraint)
			{
				DisplayName = name;
				Restraint = restraint;
			}

			public string DisplayName { get; set; }
			public IFieldRestraint Restraint { get; set; }
		}
	}
}

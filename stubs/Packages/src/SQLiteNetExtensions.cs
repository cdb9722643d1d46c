// Stand-in for the SQLiteNetExtensions package, which NuGet doesn't serve here: the relationship
// attributes, and GetWithChildren / GetAllWithChildren loading [OneToOne] children through their
// [ForeignKey] properties over sqlite-net.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Attributes
{
	[Flags]
	public enum CascadeOperation
	{
		None = 0,
		CascadeRead = 1,
		CascadeInsert = 2,
		CascadeDelete = 4,
		All = CascadeRead | CascadeInsert | CascadeDelete,
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class ForeignKeyAttribute : IndexedAttribute
	{
		public ForeignKeyAttribute(Type foreignType)
		{
			ForeignType = foreignType;
		}

		public Type ForeignType { get; }
	}

	/// <summary>
	/// A relationship property is no column of its own.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class OneToOneAttribute : IgnoreAttribute
	{
		public CascadeOperation CascadeOperations { get; set; }
	}
}

namespace SQLiteNetExtensions.Extensions
{
	public static class ReadOperations
	{
		/// <summary>
		/// The row with that primary key and its children; throws when there is no such row.
		/// </summary>
		public static T GetWithChildren<T>(this SQLiteConnection connection, object primaryKey) where T : new()
		{
			var element = connection.Get<T>(primaryKey);
			LoadChildren(connection, element);
			return element;
		}

		public static List<T> GetAllWithChildren<T>(this SQLiteConnection connection, Expression<Func<T, bool>> filter = null) where T : new()
		{
			var query = connection.Table<T>();
			var elements = (filter == null ? query : query.Where(filter)).ToList();
			foreach (var element in elements)
				LoadChildren(connection, element);
			return elements;
		}

		/// <summary>
		/// Fills each [OneToOne] property from the row its [ForeignKey] property names, and the
		/// children's own relationships marked to cascade reads.
		/// </summary>
		private static void LoadChildren(SQLiteConnection connection, object element, bool cascadeOnly = false)
		{
			var properties = element.GetType().GetProperties();
			foreach (var relation in properties)
			{
				var attribute = relation.GetCustomAttribute<OneToOneAttribute>();
				if (attribute == null || (cascadeOnly && !attribute.CascadeOperations.HasFlag(CascadeOperation.CascadeRead)))
					continue;
				var key = properties.FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == relation.PropertyType);
				if (key == null)
					continue;
				var child = connection.Find(key.GetValue(element), connection.GetMapping(relation.PropertyType));
				relation.SetValue(element, child);
				if (child != null)
					LoadChildren(connection, child, true);
			}
		}
	}
}

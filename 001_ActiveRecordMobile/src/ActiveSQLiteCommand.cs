/*
 * Command type produced by ActiveSQLiteConnection. For every object SQLite-net materializes, it
 * checks the type's ancestry for ActiveModel<> and, on a match, invokes AfterFetch, which sets
 * Exists on the model.
 */
using System;

using SQLite;

namespace ActiveRecord.Mobile
{
	public class ActiveSQLiteCommand : SQLiteCommand
	{
		public ActiveSQLiteCommand (SQLiteConnection conn) : base(conn)
		{
		}

		/// <summary>
		/// Invoked by SQLite-net for each row object it creates; calls the non-public
		/// AfterFetch on ActiveModel subclasses.
		/// </summary>
		protected override void OnInstanceCreated (object obj)
		{
			var type = obj.GetType ();
			if (IsSubclassOfRawGeneric(typeof(ActiveModel<>), type))
			{
				var afterFetchMethod = type.GetMethod("AfterFetch", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				afterFetchMethod.Invoke(obj, null);
			}
		}

		/// <summary>
		/// Walks the base-type chain, comparing open generic definitions. For class Note :
		/// ActiveModel&lt;Note&gt;, Note itself fails, and its base ActiveModel&lt;Note&gt; reduces
		/// to ActiveModel&lt;&gt; and matches.
		/// </summary>
		bool IsSubclassOfRawGeneric(Type generic, Type toCheck) {
			while (toCheck != null && toCheck != typeof(object)) {
				var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
				if (generic == cur) {
					return true;
				}
				toCheck = toCheck.BaseType;
			}
			return false;
		}
	}
}

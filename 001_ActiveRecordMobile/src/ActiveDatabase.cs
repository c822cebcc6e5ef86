/*
 * Keeps a static registry of named databases, each a file path plus an identifier, and hands out
 * fresh SQLite connections to them. Create builds an instance, creates the tables for the given
 * types through a short-lived connection, then registers it under its identifier, replacing any
 * earlier entry. DefaultDatabase and DatabaseWithIdentifier look entries up and throw if nothing
 * is registered under that key. Every connection comes from NewConnection, so rows read through it
 * trigger the model fetch hook.
 */
using System;
using System.Collections.Generic;

using SQLite;

namespace ActiveRecord.Mobile
{
	public class ActiveDatabase
	{
		public const string DEFAULT_DB_ID = "ActiveDatabase.Default";

		public static ActiveDatabase DefaultDatabase
		{
			get { return _databases[DEFAULT_DB_ID]; }
		}

		public static ActiveDatabase DatabaseWithIdentifier(string identifier)
		{
			return _databases[identifier];
		}

		public string Path { get; protected set; }
		public string Identifier { get; protected set; }

		ActiveDatabase (string path, string identifier)
		{
			if (string.IsNullOrWhiteSpace(path))
				throw new ArgumentException("path must not be null or whitespace", "path");
			if (string.IsNullOrWhiteSpace(identifier))
				throw new ArgumentException("identifier must not be null or whitespace", "identifier");

			Path = path;
			Identifier = identifier;
		}

		public static void CreateDefaultDatabase(string path, params Type[] types)
		{
			Create(path, DEFAULT_DB_ID, types);
		}

		public static void Create (string path, string identifier, params Type[] types)
		{			
			//Recreate the database if the old one is already registered
			if (_databases.ContainsKey(identifier))
			{
				// The old entry is dropped first, so if the constructor or migration below throws,
				// nothing stays registered under this identifier.
				_databases.Remove(identifier);
			}

			var db = new ActiveDatabase (path, identifier);
			db.RunMigration (types);

			_databases.Add (identifier, db);
		}

		int RunMigration (params Type[] types)
		{
			if (ReferenceEquals (types, null) || types.Length == 0)
				throw new ArgumentException ("You must provide types for tables.");

			// Adds up the CreateTable results, cast to int, over a single connection that is
			// disposed when the loop ends.
			int res = 0;
			using (var conn = NewConnection (storeDateTimeAsTicks: true))
			{
				foreach(var t in types)
					res += (int) conn.CreateTable(t);
			}

			return res;
		}

		public SQLiteConnection NewConnection (bool storeDateTimeAsTicks = true)
		{
			return new ActiveSQLiteConnection (Path, storeDateTimeAsTicks: storeDateTimeAsTicks);
		}

		/// <summary>
		/// Two instances with the same Identifier compare equal and hash alike.
		/// </summary>
		public override bool Equals (object obj)
		{
			// Reference equality is tried first, and the identifier comparison only runs for a
			// distinct ActiveDatabase instance.
			bool ret = base.Equals (obj);
			if (!ret && obj is ActiveDatabase)
			{
				var db = obj as ActiveDatabase;
				ret = db.Identifier.Equals(Identifier);
			}

			return ret;
		}

		public override int GetHashCode ()
		{
			return Identifier.GetHashCode ();
		}

		[Obsolete("Use CreateDefaultDatabase instead.")]
		public static void Create (string path, params Type[] types)
		{
			CreateDefaultDatabase(path, types);
		}

		[Obsolete("Use DefaultDatabase instead.")]
		public static ActiveDatabase Instance
		{
			get { return DefaultDatabase; }
		}

		//MARK: - Privates

		static Dictionary<string, ActiveDatabase> _databases = new Dictionary<string, ActiveDatabase>(3);
	}
}

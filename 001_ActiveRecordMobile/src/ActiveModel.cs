using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Collections.Generic;

using SQLite;

namespace ActiveRecord.Mobile
{
	public class ActiveModel<T> where T : ActiveModel<T>, new ()
	{
		static ActiveDatabase _db;

		/// <summary>
		/// Resolved once per closed type T and cached, so re-creating a database under the same
		/// identifier later is not seen by a model that already resolved it.
		/// </summary>
		static ActiveDatabase Db
		{
			get
			{
				if (ReferenceEquals (null, _db))
				{
					var attribute = Attribute.GetCustomAttribute(typeof (T), typeof(ActiveDatabaseAttribute)) as ActiveDatabaseAttribute;
					if (!ReferenceEquals (null, attribute))
					{
						_db = ActiveDatabase.DatabaseWithIdentifier(attribute.Id);
					}
					else
					{
						_db = ActiveDatabase.DefaultDatabase;
					}
				}

				return _db;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the object exists in database.
		/// </summary>
		/// <value><c>true</c> if exists; otherwise, <c>false</c>.</value>
		public bool Exists { get; private set; }


		/// <summary>
		/// Gets the first instance that matches the primary key value.
		/// </summary>
		/// <returns>The instance.</returns>
		/// <param name="id">Primary Key</param>
		public static T Find(object id)
		{
			T ret = null;

			using (var conn = Db.NewConnection (storeDateTimeAsTicks: true))
			{
				ret = conn.Find<T> (id);
			}

			return ret;
		}

		/// <summary>
		/// Get all objects from database for T in a ActiveArray.
		/// 
		/// ActiveArray allows to make memory and performances optimisation.
		/// You can set a limit to memory consuption by defining the number of arrays.
		/// Note that the FIFO algorithm will drop old arrays when they reach. That means that an old element don't belong to the master-array anymore in FIFO.
		/// This method will fetch items in database progressively. You can load the entire contents without knowing queries limits with arrays specifying a
		/// take value to 0.
		/// </summary>
		public static ActiveArray<T> All(int take = 0, int batchSize = 20)
		{
			// The connection is not disposed here; it stays open for the returned ActiveArray,
			// which pages through it lazily.
			var conn = Db.NewConnection (storeDateTimeAsTicks: true);

			TableQuery<T> query = conn.Table<T> ();

			return new ActiveArray<T> (query, batchSize, take);
		}

		/// <summary>
		/// Gets all the instance in database for T ordered by property.
		/// 
		/// ActiveArray allows to make memory and performances optimisation.
		/// You can set a limit to memory consuption by defining the number of arrays.
		/// Note that the FIFO algorithm will drop old arrays when they reach. That means that an old element don't belong to the master-array anymore in FIFO.
		/// This method will fetch items in database progressively. You can load the entire contents without knowing queries limits with arrays specifying a
		/// take value to 0.
		/// </summary>
		/// <returns>The all instance.</returns>
		public static ActiveArray<T> AllOrderBy<U>(Expression<Func<T, U>> keySelector, bool asc = true, int take = 0, int batchSize = 20)
		{
			var conn = Db.NewConnection (storeDateTimeAsTicks: true);

			TableQuery<T> query = null;
			if (asc) {
				query = conn.Table<T> ().OrderBy (keySelector);
			} else {
				query = conn.Table<T> ().OrderByDescending (keySelector);
			}

			return new ActiveArray<T> (query, batchSize, take);
		}

		/// <summary>
		/// Counts all instance in database for T.
		/// </summary>
		/// <returns>The number of instances.</returns>
		public static int Count()
		{
			int ret = 0;

			using (var conn = Db.NewConnection (storeDateTimeAsTicks: true))
			{
				ret = conn.Table<T> ().Count ();
			}

			return ret;
		}

		/// <summary>
		/// Deletes all instance in database for T.
		/// </summary>
		public static int DeleteAll()
		{
			int ret = 0;

			using (var conn = Db.NewConnection (storeDateTimeAsTicks: true))
			{
				ret = conn.DeleteAll<T> ();
			}

			return ret;
		}

		/// <summary>
		/// Get all instance in database for T that match the predicate.
		/// 
		/// ActiveArray allows to make memory and performances optimisation.
		/// You can set a limit to memory consuption by defining the number of arrays.
		/// Note that the FIFO algorithm will drop old arrays when they reach. That means that an old element don't belong to the master-array anymore in FIFO.
		/// This method will fetch items in database progressively. You can load the entire contents without knowing queries limits with arrays specifying a
		/// take value to 0.
		/// </summary>
		/// <param name="predicate">Lambda Expression</param>
		public static ActiveArray<T> Where(Expression<Func<T, bool>> predicate, int take = 0, int batchSize = 20)
		{
			var conn = Db.NewConnection (storeDateTimeAsTicks: true);

			var query = conn.Table<T> ().Where (predicate);

			return new ActiveArray<T> (query, batchSize, take);
		}

		/// <summary>
		/// The caller must dispose the returned disposable, which is the connection the query runs
		/// on.
		/// </summary>
		public static TableQuery<T> Query(out IDisposable disposable)
		{
			var conn = Db.NewConnection (storeDateTimeAsTicks: true);
			disposable = conn;

			return conn.Table<T> ();
		}

		/// <summary>
		/// Deletes all instance in database for T that match the predicates.
		/// </summary>
		/// <param name="predicates">Lambda Expressions</param>
		public static int DeleteWhere(params Expression<Func<T, bool>>[] predicates)
		{
			int ret = 0;

			// Predicates are combined with AND; with none given, every row of the table is
			// deleted.
			using (var conn = Db.NewConnection (storeDateTimeAsTicks: true))
			{
				var query = conn.Table<T> ();
				foreach(var item in predicates)
				{
					query = query.Where (item);
				}

				ret = query.Delete ();
			}

			return ret;
		}

		/// <summary>
		/// Saves all objects.
		/// </summary>
		/// <param name="objects"></param>
		/// <exception cref="SQLiteException"></exception>
		/// <exception cref="NotSupportedException">
		/// If insertion is attempted on a table with a composite primary key.
		/// </exception>	
		public static int InsertAll(IEnumerable<T> objects)
		{
			int res = 0;

			// BeforeSave runs on every item before any insert, so objects is enumerated twice and
			// must yield the same items both times.
			using (var conn = Db.NewConnection (storeDateTimeAsTicks: true))
			{
				foreach(var item in objects)
				{
					item.BeforeSave ();
				}
				res = conn.InsertAll (objects);
			}

			return res;
		}

		public static int InsertOrReplaceAll(IEnumerable<T> objects)
		{
			int res = 0;

			using (var conn = Db.NewConnection (storeDateTimeAsTicks: true))
			{
				foreach(var item in objects)
				{
					item.BeforeSave ();
				}
				res = conn.InsertAll (objects, "OR REPLACE");
			}

			return res;
		}

		/// <summary>
		/// Saves the object.
		/// </summary>
		/// <exception cref="SQLiteException"></exception>
		/// <exception cref="NotSupportedException">
		/// If insertion is attempted on a table with a composite primary key.
		/// </exception>
		public bool Save()
		{
			bool isSaved = false;

			using (var conn = Db.NewConnection (storeDateTimeAsTicks: true))
			{
				// A constraint failure on Insert or Update falls back to InsertOrReplace; any
				// other SQLiteException is swallowed and Save returns false.
				try {
					BeforeSave ();

					if (Exists) {
						// Exists is true only for objects loaded from the database through
						// AfterFetch; a newly built object is inserted.
						isSaved = conn.Update (this) == 1;
					} else {
						isSaved = conn.Insert (this) == 1;
					}

				} catch (SQLiteException e) {

					if (e.Result == SQLite3.Result.Constraint) {
						isSaved = conn.InsertOrReplace (this) == 1;
					}
				}
			}

			return isSaved;
		}

		/// <summary>
		/// Deletes the object.
		/// </summary>
		public bool Delete()
		{
			bool isDeleted = false;

			using (var conn = Db.NewConnection (storeDateTimeAsTicks: true))
			{
				BeforeDeletion ();
				isDeleted = conn.Delete (this) == 1;
			}

			return isDeleted;
		}

		public override bool Equals (object obj)
		{
			// Objects of type T are compared by the value of the last property marked PrimaryKey;
			// without one, reference equality applies.
			if (!(obj is T))
				return base.Equals (obj);

			PropertyInfo pk = null;
			foreach (var prop in GetType().GetProperties())
			{
				foreach (var attrib in prop.GetCustomAttributes(true))
				{
					if (attrib is PrimaryKeyAttribute)
						pk = prop;
				}
			}

			if (pk == null)
				return base.Equals (obj);

			var myid = pk.GetGetMethod().Invoke(this, null);
			var otherid = pk.GetGetMethod().Invoke(obj, null);

			// Throws NullReferenceException when this object's key is null.
			return myid.Equals (otherid);
		}

		public override int GetHashCode ()
		{
			PropertyInfo pk = null;
			foreach (var prop in GetType().GetProperties())
			{
				foreach (var attrib in prop.GetCustomAttributes(true))
				{
					if (attrib is PrimaryKeyAttribute)
						pk = prop;
				}
			}

			if (pk == null)
				return base.GetHashCode ();

			var myid = pk.GetGetMethod().Invoke(this, null);
			return myid == null ? 0 : myid.GetHashCode ();
		}

		protected virtual void BeforeSave()
		{
			
		}

		protected virtual void BeforeDeletion()
		{

		}

		/// <summary>
		/// Called by ActiveSQLiteCommand for every object it materialises; overrides must call the
		/// base so that Exists is set.
		/// </summary>
		protected virtual void AfterFetch()
		{
			Exists = true;
		}
	}
}

/*
 * SQLite connection whose commands are all ActiveSQLiteCommand instances, so models loaded through
 * it run their fetch hook. The shorter constructor opens the file read-write and creates it when
 * absent.
 */
using SQLite;

namespace ActiveRecord.Mobile
{
	public class ActiveSQLiteConnection : SQLiteConnection
	{
		public ActiveSQLiteConnection (string databasePath, bool storeDateTimeAsTicks = true) :
		this(databasePath, openFlags: SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite, storeDateTimeAsTicks: storeDateTimeAsTicks)
		{
		}

		public ActiveSQLiteConnection (string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = true) : base(databasePath, openFlags, storeDateTimeAsTicks)
		{
		}

		/// <summary>
		/// Create an instance of <see cref="ActiveRecord.Mobile.ActiveSQLiteCommand"/>
		/// </summary>
		/// <returns>The new command.</returns>
		protected override SQLiteCommand NewCommand ()
		{
			return new ActiveSQLiteCommand (this);
		}
	}
}

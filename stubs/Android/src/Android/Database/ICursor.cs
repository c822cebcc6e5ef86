// Stand-in for Android.Database.ICursor (Android host): rows of a query, read column by column.
namespace Android.Database
{
	public interface ICursor
	{
		int Count { get; }
		bool MoveToFirst ();
		bool MoveToNext ();
		int GetColumnIndex (string columnName);
		int GetInt (int columnIndex);
		long GetLong (int columnIndex);
		string GetString (int columnIndex);
	}
}

// Stand-in for Android.Database.ICursor (Android host): rows of a query, read column by column.
namespace Android.Database
{
	public interface ICursor
	{
		bool MoveToFirst ();
		int GetColumnIndex (string columnName);
		int GetInt (int columnIndex);
	}
}

// Stand-in for Android.Provider.ContactsContract (Android host): the contacts app's intent extras and types.
namespace Android.Provider
{
	public static class ContactsContract
	{
		public static class Intents
		{
			public static class Insert
			{
				public const string Name = "name";
				public const string Email = "email";
				public const string Phone = "phone";
				public const string PostalAddress = "postal";
			}
		}

		public static class RawContacts
		{
			public const string ContentType = "vnd.android.cursor.dir/raw_contact";
		}
	}
}

/*
 * Names which registered database a model class uses, defaulting to DEFAULT_DB_ID.
 */
using System;

namespace ActiveRecord.Mobile
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActiveDatabaseAttribute : Attribute
	{
		public string Id { get; set; }

		public ActiveDatabaseAttribute(string id = ActiveDatabase.DEFAULT_DB_ID)
		{
			Id = id;
		}
	}
}

/*
 * Persisted schedule row for an item: a validity window stored as Unix timestamps plus seven
 * weekday flags. BeginAt and EndAt convert the stored timestamps on first read and cache the
 * result. The three-argument constructor fills gaps: a missing begin becomes a date far in the
 * past, a missing end becomes the last millisecond of the begin day, and null days enables every
 * weekday.
 */
using System;
using System.Runtime.Serialization;
using SQLite;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	[Table("schedules")]
	[DataContract]
	public class Schedule : ActiveModel<Schedule>
	{
		#region Variables

		[IgnoreDataMember]
		private DateTime _beginAt;

		[IgnoreDataMember]
		private DateTime _endAt;

		#endregion


		#region Properties

		[PrimaryKey]
		[IgnoreDataMember]
		public string Id { get; set; }

		[IgnoreDataMember]
		public string ItemId { get; set; }

		[DataMember(Name = "begin_at")]
		public long BeginAtUnix { get; set; }

		[DataMember(Name = "end_at")]
		public long EndAtUnix { get; set; }

		[IgnoreDataMember]
		[Ignore]
		public DateTime BeginAt
		{
			get {
				// default(DateTime) means "not yet converted"; once cached, a later change to
				// BeginAtUnix is not reflected here.
				if(_beginAt == default(DateTime))
					_beginAt = DateTime_UnixTimestamp.AsUnixTimestamp(BeginAtUnix);

				return _beginAt;
			}
		}

		[IgnoreDataMember]
		[Ignore]
		public DateTime EndAt
		{
			get {
				if(_endAt == default(DateTime))
					_endAt = DateTime_UnixTimestamp.AsUnixTimestamp(EndAtUnix);

				return _endAt;
			}
		}

		[DataMember(Name = "monday")]
		public bool Monday { get; set; }

		[DataMember(Name = "tuesday")]
		public bool Tuesday { get; set; }

		[DataMember(Name = "wednesday")]
		public bool Wednesday { get; set; }

		[DataMember(Name = "thursday")]
		public bool Thursday { get; set; }

		[DataMember(Name = "friday")]
		public bool Friday { get; set; }

		[DataMember(Name = "saturday")]
		public bool Saturday { get; set; }

		[DataMember(Name = "sunday")]
		public bool Sunday { get; set; }

		#endregion


		#region Functions

		public Boolean HappensBetweenDaysOfWeek(DayOfWeek dayOfWeek1, DayOfWeek dayOfWeek2)
		{
			Boolean result = false;

			// Walks the inclusive range of DayOfWeek numbers, Sunday 0 to Saturday 6, so argument
			// order does not matter and the range never wraps: Friday and Monday check Monday
			// through Friday, not the weekend.
			int minDay = (int)Math.Min((int)dayOfWeek1, (int)dayOfWeek2);
			int maxDay = (int)Math.Max((int)dayOfWeek1, (int)dayOfWeek2);

			for(int i = minDay; i <= maxDay; i++)
			{
				if((Sunday && i == (int)DayOfWeek.Sunday)
				   || (Monday && i == (int)DayOfWeek.Monday)
				   || (Tuesday && i == (int)DayOfWeek.Tuesday)
				   || (Wednesday && i == (int)DayOfWeek.Wednesday)
				   || (Thursday && i == (int)DayOfWeek.Thursday)
				   || (Friday && i == (int)DayOfWeek.Friday)
				   || (Saturday && i == (int)DayOfWeek.Saturday))
				{
					result = true;
					break;
				}
			}

			return result;
		}


		public Schedule()
		{
			// Only this constructor assigns a fresh Guid id; the three-argument constructor leaves
			// Id null.
			this.Id = Guid.NewGuid().ToString();
		}

		public Schedule(long? beginAt, long? endAt, bool[] days)
		{
			if(beginAt == null)
				beginAt = DateTime_UnixTimestamp.ToUnixTimestamp(DateTime.Now.AddYears(-1000));
			
			if(endAt == null)
			{
				if(beginAt != null)
				{
					DateTime begindDate = DateTime_UnixTimestamp.AsUnixTimestamp(beginAt.Value);

					// Example: a begin at 10:00 on some day gives an end at 23:59:59.999 of that
					// same day.
					DateTime dateTemp = new DateTime(begindDate.Year, begindDate.Month, begindDate.Day, 23, 59, 59, 999);
					endAt = DateTime_UnixTimestamp.ToUnixTimestamp(dateTemp);
				}
				else
					endAt = DateTime_UnixTimestamp.ToUnixTimestamp(DateTime.Now.AddYears(1000));
			}
			
			BeginAtUnix = beginAt.Value;
			EndAtUnix = endAt.Value;

			if(days != null)
			{
				// days is read Monday first, index 0 Monday to index 6 Sunday, unlike DayOfWeek,
				// which starts at Sunday; it needs at least seven entries.
				Monday = days[0];
				Tuesday = days[1];
				Wednesday = days[2];
				Thursday = days[3];
				Friday = days[4];
				Saturday = days[5];
				Sunday = days[6];
			}
			else
			{
				Monday = true;
				Tuesday = true;
				Wednesday = true;
				Thursday = true;
				Friday = true;
				Saturday = true;
				Sunday = true;
			}
		}

		#endregion
	}
}

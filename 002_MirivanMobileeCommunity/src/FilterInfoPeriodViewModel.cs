/*
 * Turns a period filter's option value into a concrete date range. A numeric value N runs from
 * today's midnight to N days later plus 23.99 hours, while "Custom" or "0" covers today's day
 * bounds. The dates are observable and join the base option fields in equality, hashing and
 * cloning.
 */
using System;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
  public class FilterInfoPeriodViewModel : FilterInfoViewModel
  {
    private DateTime _beginDate;
    private DateTime _endDate;

    public FilterInfoPeriodViewModel (Filter model, FilterDesignViewModel designViewModel, string optionValue)
    :base (model, designViewModel)
    {
      if (model.Type != FilterType.Period) {
        throw new NotSupportedException ("Only period filter is supported here. Provided filter : " + model);
      }

      DateTime today = DateTime.Now;

      // A value that is neither of these and does not parse as an integer leaves both dates at
      // default(DateTime).
      if (optionValue != "Custom" && optionValue != "0") {
        int numberOfDays;
        if (int.TryParse (optionValue, out numberOfDays)) {
          DateTime begin = new DateTime (today.Year, today.Month, today.Day);
          // For example, a value of "7" read on the 3rd gives 00:00 on the 3rd through 23:59:24 on
          // the 10th, since 23.99 hours is 23 h 59 min 24 s.
          DateTime end = begin.AddDays (numberOfDays).AddHours (23.99);
          if (numberOfDays == 1) {
            // The end is computed before this shift, so a value of "1" covers only tomorrow, from
            // midnight to 23:59:24.
            begin = begin.AddDays (1);
          }
          BeginDate = begin;
          EndDate = end;
        }
      } else {
        // period when user wants to specify info during a custom time range
        BeginDate = today.BeginningOfTheDay();
        EndDate = today.EndOfTheDay();
      }

      // The base constructor does not set OptionValue, so this constructor stores it itself.
      OptionValue = optionValue;
    }

    public DateTime BeginDate
    {
      get { return _beginDate; }
      protected set { 
        this.RaiseAndSetIfChanged (ref _beginDate, value);
      }
    }

    public DateTime EndDate
    {
      get { return _endDate; }
      protected set { 
        this.RaiseAndSetIfChanged (ref _endDate, value);
      }
    }

    #region ICloneable implementation

    public override object Clone ()
    {
      // The constructor recomputes dates from DateTime.Now, so the initializer copies them to keep
      // the original range.
      return new FilterInfoPeriodViewModel (Model, DesignViewModel, OptionValue) {
        Title = Title?.Clone() as string, 
        Option = Option?.Clone() as string, 
        IsChosen = IsChosen,
        IsAnOption = IsAnOption,
        Order = Order,
        IsSelectAllOption = IsSelectAllOption,
        BeginDate = BeginDate,
        EndDate = EndDate
      };
    }

    public override bool Equals (object obj)
    {
      // The "is" test lets subclasses compare here; base.Equals then checks option, value, model
      // and chosen state before the dates.
      if (!(obj is FilterInfoPeriodViewModel)) {
        return false;
      }

      if (!base.Equals (obj)) {
        return false;
      }

      var other = (FilterInfoPeriodViewModel)obj;

      return BeginDate == other.BeginDate &&
              EndDate == other.EndDate;
    }

    public override int GetHashCode ()
    {
      return base.GetHashCode () ^ BeginDate.GetHashCode() ^ EndDate.GetHashCode();
    }

    public override string ToString ()
    {
      return string.Format ("[FilterInfoPeriodViewModel: Title={0}, Key={1}, IsChosen={2}, IsAnOption={3}, Order={4}, BeginDate={5}, EndDate={6}]", Title, Option, IsChosen, IsAnOption, Order, BeginDate, EndDate);
    }
    #endregion
  }
}

/*
 * Extends a period option with a date range the user picks. Choosing the option activates it,
 * which shows the date pickers and switches the title to a translated text holding the begin and
 * end dates. Unchoosing it deactivates it and restores a fixed translated title. UpdateBeginDate
 * and UpdateEndDate snap dates to day bounds and push the other end so the range never inverts.
 * Equality treats any two inactive instances as equal, so the dates count only while the option is
 * active.
 */
using System;
using i18nNet;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
  public class FilterInfoCustomPeriodViewModel : FilterInfoPeriodViewModel
  {
    /// <summary>
    /// This is translated before formatting, so each translation must keep {0} for the begin date
    /// and {1} for the end date.
    /// </summary>
    private const string TITLE_FORMAT = "custom_period_begin:{0}_end:{1}";
    private bool _showPickers;
    private bool _isActive;

    public FilterInfoCustomPeriodViewModel (Filter model, FilterDesignViewModel designViewModel, 
                                            string optionValue, 
                                            FilterCustomPeriodDesignViewModel customPeriodDesignViewModel)     
      : base (model, designViewModel, optionValue)
    {
      ScreenTitle = "custom_period_screen_name".Translate();
      BeginDatePickerLabel = "custom_period_begin_date_picker_label".Translate();
      EndDatePickerLabel = "custom_period_end_date_picker_label".Translate();
      Description = "custom_period_filter_description".Translate();
      SwitchLabel = "custom_period_switch_label".Translate();
      CustomPeriodDesignViewModel = customPeriodDesignViewModel;

      // A new instance starts inactive, so this sets the plain "Custom Period" title.
      UpdateTitle();
    }

    public bool IsActive
    {
      get { return _isActive; }
      private set {
        this.RaiseAndSetIfChanged (ref _isActive, value);
      }
    }

    public bool ShowPickers
    {
      get { return _showPickers; }
      private set {
        this.RaiseAndSetIfChanged (ref _showPickers, value);
      }
    }

    public string ScreenTitle { get; private set; }
    public string BeginDatePickerLabel { get; private set; }
    public string EndDatePickerLabel { get; private set; }
    public string Description { get; private set; }
    public string SwitchLabel { get; private set; }
    public FilterCustomPeriodDesignViewModel CustomPeriodDesignViewModel { get; private set; }

    public override bool IsChosen
    {
      get
      {
        return base.IsChosen;
      }
      set
      {
        // IsChosen drives activation here, and Activate and Deactivate do nothing when the state
        // already matches.
        base.IsChosen = value;
        if (value) {
          Activate();
        } else {
          Deactivate ();
        }
      }
    }

    public void UpdateBeginDate(DateTime beginDate)
    {
      // If the new begin passes the end, the end moves to the end of the following day. For
      // example, a begin on the 10th while the end is on the 5th moves the end to the EndOfTheDay
      // of the 11th.
      BeginDate = beginDate.BeginningOfTheDay();
      if (BeginDate > EndDate) {
        EndDate = BeginDate.AddDays(1).EndOfTheDay();
      }
      UpdateTitle();
    }

    public void UpdateEndDate(DateTime endDate)
    {
      // This mirrors UpdateBeginDate: an end before the begin pulls the begin back to the
      // BeginningOfTheDay of the previous day.
      EndDate = endDate.EndOfTheDay();
      if (EndDate < BeginDate)
      {
        BeginDate = EndDate.AddDays(-1).BeginningOfTheDay();
      }
      UpdateTitle();
    }

    public void Activate()
    {
      if (! IsActive)
      {
        IsActive = true;
        ShowPickers = true;
        UpdateTitle();
      }
    }

    public void Deactivate()
    {
      if (IsActive)
      {
        IsActive = false;
        ShowPickers = false;
        UpdateTitle();
      }
    }

    public override object Clone ()
    {
      // Title is not copied, because it is rebuilt below. Setting IsChosen in this initializer
      // already runs Activate or Deactivate, while the dates still hold the values the constructor
      // computed.
      var clone = new FilterInfoCustomPeriodViewModel (Model, DesignViewModel, OptionValue, CustomPeriodDesignViewModel)
      {
        Option = Option?.Clone() as string, 
        IsChosen = IsChosen,
        IsAnOption = IsAnOption,
        Order = Order,
        IsSelectAllOption = IsSelectAllOption,
        BeginDate = BeginDate,
        EndDate = EndDate
      };
      // IsActive can be changed through the public Activate and Deactivate methods apart from
      // IsChosen, so it is copied explicitly after the initializer.
      if (IsActive) {
        clone.Activate();
      } else {
        clone.Deactivate();
      }
      // This is needed because the IsChosen assignment may have built the title from the
      // constructor's dates before BeginDate and EndDate were copied.
      clone.UpdateTitle();

      return clone;
    }

    public override string ToString ()
    {
      return string.Format ("[FilterInfoCustomPeriodViewModel: Title={0}, Key={1}, IsChosen={2}, IsAnOption={3}, Order={4}, BeginDate={5}, EndDate={6}, IsActive={7}]", Title, Option, IsChosen, IsAnOption, Order, BeginDate, EndDate, IsActive);
    }

    private void UpdateTitle()
    {
      if (IsActive)
      {
        Title = string.Format (TITLE_FORMAT.Translate(), BeginDate, EndDate);
      }
      else
      {
        Title = "Custom Period".Translate();
      }
    }

    public override bool Equals (object obj)
    {
      if (obj == null) {
        return false;
      }
      if (ReferenceEquals (this, obj)) {
        return true;
      }
      // The exact type check keeps a plain period entry from ever equaling a custom one.
      if (obj.GetType () != typeof(FilterInfoCustomPeriodViewModel)) {
        return false;
      }
      var other = (FilterInfoCustomPeriodViewModel)obj;

      // Two active instances must also pass the period comparison of option, value, model, chosen
      // state and dates. Two inactive instances are equal whatever those fields hold.
      return (IsActive == other.IsActive && base.Equals (obj)) || (!IsActive && ! other.IsActive);
    }

    public override int GetHashCode ()
    {
      // Every inactive instance hashes to 0, which matches Equals treating all inactive instances
      // as equal.
      return IsActive ? IsActive.GetHashCode () ^ base.GetHashCode () : 0;
    }
  }
}

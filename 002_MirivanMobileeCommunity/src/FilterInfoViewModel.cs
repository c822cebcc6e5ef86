/*
 * Represents one entry in a filter list, either a header or a selectable option, and builds these
 * entries from filters. FromFilter yields a header, a select-all entry for multi-choice filters,
 * then one entry per option, using the period types for period filters. When a model is present,
 * the constructor loads checked and unchecked images and binds Image to one of them, following
 * IsChosen and IsAnOption. The subscriptions are handed to RegisterDisposable. Equality and
 * hashing use the option, its value, the model and the chosen state.
 */
using System;
using System.Collections.Generic;
using ReactiveUI;
using System.Linq;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using Splat;

namespace Mirivan.Mobile.eCommunity
{
  public class FilterInfoViewModel : BaseViewModel, ICloneable
  {
    private string _option;
    private bool _isSelectAllOption;
    private bool _isChosen;
    private bool _isAnOption;
    private Filter _model;
    private CVImage _image;
    private CVImage _checkedImage;
    private CVImage _uncheckedImage;

    public FilterInfoViewModel (Filter model, FilterDesignViewModel designViewModel, 
                                string checkedImagePath = "", string uncheckedImagePath = "")
    {
      Model = model;
      DesignViewModel = designViewModel;

      // With a null model, no images are loaded and nothing is bound, so Image stays null.
      if (Model != null) {
        // An explicit path loads from the app bundle; otherwise the model's file path loads from
        // the cache.
        if (! string.IsNullOrEmpty (checkedImagePath)) {
          _checkedImage = CVImage.FromAppBundle (checkedImagePath);

        } else {
          _checkedImage = CVImage.FromCache (Model.CheckedImageFilePath);
        }
        if (! string.IsNullOrEmpty(uncheckedImagePath)) {
          _uncheckedImage = CVImage.FromAppBundle (uncheckedImagePath);

        } else {
          _uncheckedImage = CVImage.FromCache (Model.UncheckedImageFilePath);
        }


        // Headers, which have IsAnOption false, get a null image. A chosen option gets the checked
        // image and an unchosen one gets the unchecked image.
        RegisterDisposable (this.WhenAnyValue (self => self.IsChosen, self => self.IsAnOption, (chosen, option) => new {
          Chosen = chosen,
          Option = option
        })
        .Select(x => {
          if (x.Option) {
            return x.Chosen ? _checkedImage : _uncheckedImage;
          }
          return null;
        })
        .BindTo (this, self => self.Image));

        // Replacing UncheckedImage picks the image again, using the current IsAnOption and
        // IsChosen.
        RegisterDisposable (this.WhenAnyValue (self => self.UncheckedImage)
        .Select(_ => { 
          if (IsAnOption) {
            return IsChosen ? _checkedImage : _uncheckedImage;
          }
          return null;
        })
        .BindTo (this, self => self.Image));
      }
    }

    public CVImage CheckedImage
    {
      get { return _checkedImage; }
      set { this.RaiseAndSetIfChanged (ref _checkedImage, value); }
    }

    public CVImage UncheckedImage
    {
      get { return _uncheckedImage; }
      set { this.RaiseAndSetIfChanged (ref _uncheckedImage, value); }
    }

    public string Option { 
      get { return _option; }
      protected set {
        this.RaiseAndSetIfChanged (ref _option, value);
      } 
    }

    public string OptionValue { get; protected set; }

    public bool IsSelectAllOption { 
      get { return _isSelectAllOption; }
      protected set {
        this.RaiseAndSetIfChanged (ref _isSelectAllOption, value);
      } 
    }

    /// <summary>
    /// This is virtual so the custom period entry can activate and deactivate when chosen.
    /// </summary>
    public virtual bool IsChosen { 
      get { return _isChosen; }
      set {
        this.RaiseAndSetIfChanged (ref _isChosen, value);
      }
    }

    public bool IsAnOption {
      get { return _isAnOption; }
      protected set {
        this.RaiseAndSetIfChanged (ref _isAnOption, value);
      } 
    }

    public Filter Model { 
      get { return _model; }
      protected set {
        this.RaiseAndSetIfChanged (ref _model, value);
      } 
    }

    public FilterDesignViewModel DesignViewModel { get; protected set; }

    /// <summary>
    /// This is the position within one filter's entries, because the counter restarts at 0 for each
    /// filter.
    /// </summary>
    public int Order { get; set; }

    public CVImage Image {
      get { return _image; }
      protected set {
        this.RaiseAndSetIfChanged (ref _image, value);
      }
    }

    public static IEnumerable<FilterInfoViewModel> FromFilters(IEnumerable<Filter> filters,  
                                                               FilterDesignViewModel sectionsFilterDesignVM,
                                                               FilterDesignViewModel optionsFilterDesignVM,
                                                               FilterCustomPeriodDesignViewModel customPeriodDesignVM)
    {
      // The checks run at call time, while SelectMany defers FromFilter until the result is
      // enumerated. customPeriodDesignVM is not checked.
      Assert.ThrowIfNull (sectionsFilterDesignVM, "sectionsFilterDesignVM");
      Assert.ThrowIfNull (optionsFilterDesignVM, "optionsFilterDesignVM");

      return filters.SelectMany (f => FromFilter (f, sectionsFilterDesignVM, optionsFilterDesignVM, customPeriodDesignVM));
    }

    public static IEnumerable<FilterInfoViewModel> FromFilter(Filter filter, 
                                                              FilterDesignViewModel sectionsFilterDesignVM,
                                                              FilterDesignViewModel optionsFilterDesignVM,
                                                              FilterCustomPeriodDesignViewModel customPeriodDesignVM)
    {
      var resultList = new List<FilterInfoViewModel> ();
      // For example, a multi-choice filter with two options numbers the header 0, select-all 1,
      // and the options 2 and 3.
      int order = 0;

      // The header uses the sections design; a null Hint yields the title " :".
      resultList.Add(new FilterInfoViewModel (filter, sectionsFilterDesignVM) {
        Title = string.Format("{0} :", filter.Hint?.Translate()), 
        Order = order++, 
      });

      // select all option is only available in multi-choice mode
      if (filter.Type == FilterType.MultiChoice) {
        // Select-all starts chosen and carries an empty Option.
        resultList.Add(new FilterInfoViewModel (filter, optionsFilterDesignVM) {
          Title = filter.SelectAllText?.Translate(), 
          Order = order++,
          IsAnOption = true, 
          Option = string.Empty,
          IsChosen = true,
          IsSelectAllOption = true
        });
      }

      // Only News and Period option titles go through translation.
      bool shouldTranslateOptionTitle = filter.Type == FilterType.News || filter.Type == FilterType.Period;

      if (filter.Type == FilterType.Period) {
        // OptionsValues is read at each option's index, so it needs an entry for every option.
        resultList.AddRange(filter.Options.Select((option, index) => 
          {
            FilterInfoViewModel retVal;
            // The match is on the exact option text. No Title is set, because the custom entry
            // builds its own.
            if (option == "Custom Period") {
              retVal = new FilterInfoCustomPeriodViewModel(filter, optionsFilterDesignVM,
                                                           filter.OptionsValues[index],
                                                           customPeriodDesignVM){
                Option = option,
                IsAnOption = true,
                IsChosen = false,
                Order = order++
              };
            } else {
              retVal = new FilterInfoPeriodViewModel(filter, optionsFilterDesignVM,
                                                     filter.OptionsValues[index]){
                Title = (shouldTranslateOptionTitle ? option.Translate() : option), 
                Option = option,
                IsAnOption = true,
                IsChosen = false,
                Order = order++
              };
            }
            return retVal;
          }));
      } else {
        // Options start chosen only for multi-choice filters, and OptionValue is assigned here
        // because the base constructor leaves it unset.
        resultList.AddRange (filter.Options.Select((option, index) => 
        new FilterInfoViewModel (filter, optionsFilterDesignVM){
          Title = (shouldTranslateOptionTitle ? option.Translate() : option), 
          Option = option,
          OptionValue = filter.OptionsValues [index],
          IsAnOption = true,
          IsChosen = filter.Type == FilterType.MultiChoice,
          Order = order++
        }));
      }

      return resultList;
    }

    public override string ToString ()
    {
      return string.Format ("[FilterInfoViewModel: Title={0}, Key={1}, IsChosen={2}, IsAnOption={3}, Order={4}]", Title, Option, IsChosen, IsAnOption, Order);
    }

    #region ICloneable implementation

    public virtual object Clone ()
    {
      // The clone gets no image paths, so its images come from the model's cached files even when
      // the original used bundle paths.
      return new FilterInfoViewModel (Model, DesignViewModel) {
        Title = Title?.Clone() as string, 
        Option = Option?.Clone() as string, 
        OptionValue = OptionValue?.Clone() as string,
        IsChosen = IsChosen, 
        IsAnOption = IsAnOption,
        Order = Order,
        IsSelectAllOption = IsSelectAllOption
      };
    }

    public override bool Equals (object obj)
    {
      if (obj == null) {
        return false;
      }
      if (ReferenceEquals (this, obj)) {
        return true;
      }

      var other = obj as FilterInfoViewModel;
      if (other == null) {
        return false;
      }

      // Title, Order, IsAnOption and IsSelectAllOption do not affect equality; Model is compared
      // with ==.
      return Option == other.Option &&
        OptionValue == other.OptionValue &&
        Model == other.Model &&
        IsChosen == other.IsChosen;
    }

    public override int GetHashCode ()
    {
      // Null fields add 0, and the same four fields as in Equals are combined with XOR.
      return (Option != null ? Option.GetHashCode () : 0) ^ (OptionValue != null ? OptionValue.GetHashCode () : 0) ^ (Model != null ? Model.GetHashCode () : 0) ^ IsChosen.GetHashCode ();
    }

    #endregion
  }
}

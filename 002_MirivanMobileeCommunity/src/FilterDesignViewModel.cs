/*
 * Pairs a background and a text color for drawing filter entries; after construction, only the
 * background can be set publicly.
 */
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
  public class FilterDesignViewModel
  {
    public CVColor BackgroundColor { get; set;  }

    public CVColor TextColor { get; protected set; }

    public FilterDesignViewModel (CVColor bgColor, CVColor textColor)
    {
      BackgroundColor = bgColor;
      TextColor = textColor;
    }
  }
}

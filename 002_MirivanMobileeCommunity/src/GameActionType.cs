/*
 * Enumerates game action kinds with explicit, non-contiguous values: 7, 9, 10, 12 and 16 have no
 * name, so casting any integer can give an unnamed value.
 */
namespace Mirivan.Mobile.eCommunity
{
    public enum GameActionType
    {
      Quiz               = 1,
      Picture            = 2,
      Video              = 3,
      SimpleQuestion     = 4,
      YesNoQuestion      = 5,
      TagQuestion        = 6,
      GeolocationQuestion = 8,
      Hangman             = 11,
      Sound               = 13,
      Gallery             = 14,
      Aggregator          = 15,
      Event               = 17,
      Url                 = 18,
      HtmlPackage         = 19,
      ChronoGame          = 20,
    }
}

/*
 * Wraps HTML with the DI-registered IHtmlWrapper, or with one shared DefaultHtmlWrapper when none
 * is registered.
 */
namespace Mirivan.Mobile.eCommunity
{
public static class HtmlHelper
{
    private static IHtmlWrapper _defaultWrapper = new DefaultHtmlWrapper();

    public static string WrapHtmlForMobile(string html)
    {
        return
            (DI.GetService<IHtmlWrapper>() ?? _defaultWrapper)
                .WrapHtmlForMobile(html);
    }
}
}

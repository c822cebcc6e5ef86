/*
 * Gives an observable image for a resource path that follows the current language. Each non-null
 * language change resolves a "_<code>.png" variant beside a plain ".png" fallback and emits the
 * image, or null when the chosen file is missing.
 */
using Mirivan.Mobile.Toolkit;
using System;
using System.IO;
using System.Reactive.Linq;

namespace Mirivan.Mobile.eCommunity
{
    public static class LocalizedImageUtil
    {
        public static IObservable<CVImage> LocalizedImageWithFilePath(string imageFilePathWithoutExtension,
                                                                          ILanguagesViewModel languagesVM = null)
        {
            // The language view model can be injected, for example in tests, and otherwise comes
            // from the service locator.
            languagesVM = languagesVM ?? DI.GetService<ILanguagesViewModel>();
            var fallbackPath = imageFilePathWithoutExtension + ".png";
            var localizedImageFileFormat = imageFilePathWithoutExtension + "_{0}.png";

            return languagesVM.CurrentLanguageObs.WhereNotNull().Select(lang => {
                // Example: "img/logo" with language "fr" passes "img/logo_fr.png" and
                // "img/logo.png" to CVAppResourcesUtil.CheckPathExists, which picks the path.
                var path = ImageFilePathWithLang(localizedImageFileFormat, fallbackPath, lang.Code);
                return File.Exists(path) ? CVImage.FromCache(path) : null;
            });
        }

        private static string ImageFilePathWithLang(string imageFileFormat, string fallbackPath, string langCode)
        {
            return CVAppResourcesUtil.CheckPathExists(string.Format(imageFileFormat, langCode), fallbackPath);
        }
    }

}

using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Mirivan.Mobile.Toolkit
{
	public static class String_Extension
	{
        /// <summary>
        /// "y" counts as a vowel.
        /// </summary>
        private static string[] VOWELS = new[] { "a", "e", "i", "o", "u", "y" };

        /// <summary>
        /// Determines whether the provided string starts with a vowel or not.
        /// </summary>
        /// <returns><c>true</c> if this instance starts with a vowel; otherwise, <c>false</c>.</returns>
        public static bool StartsWithVowel (this string This)
		{
			// Null, empty or whitespace-only input returns false.
			if (string.IsNullOrWhiteSpace (This))
				return false;

			// Only the first character is compared.
			var aString = This.Substring (0, 1).ToLower ();
			var result = -1;
			foreach (var vowel in VOWELS) 
			{
				result = string.Compare (aString, vowel, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
				if (result == 0) 
					break;
			}

			return result == 0;
		}

		/// <summary>
		/// If the given <paramref name="count"/> is greater than 1,
        /// returns the string in its plural form (or provided <paramref name="pluralizedVersion"/>); otherwise
        /// returns the string in its singular form. Prepends the count number as well.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="pluralizedVersion">Pluralized version.</param>
        public static string Pluralize (this string This, uint count, string pluralizedVersion = null)
		{
            var str = "";
            // Any language code containing "fr" uses French rules. Every other culture uses
            // English rules.
            if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.Contains("fr")) {
                str = PluralizeFrench (This, count, pluralizedVersion);
            } else {
                str = PluralizeEnglish (This, count, pluralizedVersion);
            }
            return str;
		}

        static string PluralizeEnglish (this string This, uint count, string pluralizedVersion = null)
        {
            var str = This;
            // In English, 0 takes the plural, so the results are "0 files", "1 file" and "3
            // files".
            if (count == 0 || count > 1) {
                str = pluralizedVersion ?? This + "s";
            }
            return string.Format ("{0} {1}", count, str);
        }

        static string PluralizeFrench (this string This, uint count, string pluralizedVersion = null)
        {
            var str = This;
            // In French, 0 and 1 stay singular, as in "0 fichier" and "2 fichiers".
            if (count > 1) {
                str = pluralizedVersion ?? This + "s";
            }
            return string.Format ("{0} {1}", count, str);
        }

        /// <summary>
        /// Returns a string as an unaccented string, i.e.
        /// the diacritics (characters known as zero-width combining) are removed from their combining
        /// characters.
        /// </summary>
        /// <returns>The unaccented string.</returns>
        /// <param name="s">String.</param>
        public static string RemoveDiacritics (this string This) 
		{ 
            // FormD splits "é" into "e" plus a combining mark. The marks are dropped and FormC
            // recombines the rest, so "é" becomes "e".
            string normalizedString = This.Normalize(NormalizationForm.FormD); 
            StringBuilder stringBuilder = new StringBuilder(); 

            for (int i = 0; i < normalizedString.Length; i++) 
                { 
                char c = normalizedString[i]; 
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) 
                    { 
                    stringBuilder.Append(c); 
                } 
            } 

            return (stringBuilder.ToString().Normalize(NormalizationForm.FormC));             
		}

        /// <summary>
        /// Returns the same string or throws an <see cref="ArgumentNullException"/>
        /// if it is null or containing white-spaces only.
        /// </summary>
        /// <returns>The string or <c>null</c>.</returns>
        public static string ThrowIfNullOrWhiteSpace (this string self, string argName = "") {
            // Whitespace-only also throws ArgumentNullException. argName defaults to "".
            if (string.IsNullOrWhiteSpace (self)) {
                throw new ArgumentNullException (argName);
            }
            return self;
        }

		/// <summary>
		/// Uppercases only the first letter of the provided string.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="This">String.</param>
		public static string UpperCaseFirstLetter (this string This)
		{
			// An empty string is returned as is. Uppercasing follows the current culture.
			if (This.Length == 0) {
				return This;
			}
			return string.Format ("{0}{1}", char.ToUpper (This.First ()), string.Join ("", This.Skip (1)));
		}

		/// <summary>
		/// Yields a list of indices where the specified <value> has been found in the given <see cref="String"/>.
		/// </summary>
		/// <param name="value">The string to find in this instance.</param>
		/// <exception cref="ArgumentException">Thrown if <value> is empty.</exception>
		public static List<int> AllIndexesOf (this string str, string value)
		{
			// An empty value is rejected because the index would never advance and the loop would
			// not end.
			if (String.IsNullOrEmpty (value))
				throw new ArgumentException ("the string to find may not be empty", "value");
			List<int> indexes = new List<int> ();
			// Searching resumes after each match, so overlaps are not counted: "aaa" with "aa"
			// gives [0].
			for (int index = 0; ; index += value.Length) {
				index = str.IndexOf (value, index);
				if (index == -1) {
					return indexes;
				}
				indexes.Add (index);
			}
		}
	}
}

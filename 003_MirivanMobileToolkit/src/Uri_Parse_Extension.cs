using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Mirivan.Mobile.Toolkit
{
	public static class Uri_Parse_Extension
	{
		/// <summary>
		/// Parses the HTTP GET query part and provides an extended <see cref="NameValueCollection"/> above it.
		/// </summary>
		/// <returns>The query.</returns>
		public static NameValueCollection ParseQuery (this Uri This)
		{
			// Query includes the leading '?', which Substring(1) removes. The Uri must be
			// absolute. An empty query gives an empty collection.
			if (This.Query.Length == 0) {
				return new NameValueCollection ();
			}
			return
                // take the input (without ?)
                This.Query.Substring (1).Split ('&')
                // ensure it contains at least =
                .Where (param => param.Contains ("="))
                // split key & values at the first =
                .Select (param => param.Split (new [] { '=' }, 2))
                // ensure it contains a key and its value
                .Where (x => x.Length == 2)
                // aggregate values into the NameValueCollection
                .Aggregate<string[], NameValueCollection>(
                    new NameValueCollection (20), (parameters, x) => {
                        // Repeated keys are kept. Lookup then joins them with commas, so "a=1&a=2"
                        // gives "1,2".
                        parameters.Add (x [0], x [1]);
                        return parameters;
			});
		}

		/// <summary>
		/// Parses the HTTP GET query part and provides a simple <see cref="Dictionary<string,string>"/> above it.
		/// </summary>
		/// <returns>The query to dictionary.</returns>
		public static Dictionary<string,string> ParseQueryToDictionary (this Uri This)
		{
			if (This.Query.Length == 0) {
				return new Dictionary<string, string> ();
			}
			return
                // take the input (without ?)
                This.Query.Substring (1).Split ('&')
                // ensure it contains at least =
                .Where (param => param.Contains ("="))
                // split key & values at the first =
                .Select (param => param.Split (new [] { '=' }, 2))
                // ensure it contains a key and its value
                .Where (x => x.Length == 2)
                // aggregate values into the dictionary collection
                .Aggregate<string[], Dictionary<string, string>>(
                    new Dictionary<string,string> (), (parameters, x) => {
                        // Repeated keys are joined with commas, as in ParseQuery, so "a=1&a=2"
                        // gives "1,2".
                        parameters [x [0]] = parameters.ContainsKey (x [0]) ? parameters [x [0]] + "," + x [1] : x [1];
                        return parameters;
			});
		}
	}
}

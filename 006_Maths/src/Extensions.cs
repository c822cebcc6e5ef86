using System.Collections.Generic;
using System.Linq;

namespace Maths {
	public static class Extensions {
		/// <summary>
		/// Multiplies num, num-1, num-2 and so on while the factor is above zero: 4 gives 24, 2.5
		/// gives 2.5*1.5*0.5 = 1.875, and zero or any negative gives 1.
		/// </summary>
		public static double Factorial(this double num) {
			double x = 1;
			double i = num;
			while(i > 0) {
				x *= i;
				i--;
			}
			return x;
		}
		public static double ToDouble(this string str) {
			if(str.ToCharArray().Contains('!')) {
				return str.Replace("!", "").Doublify().Factorial();
			}
			else
				return str.Doublify();
		}
		private static double Doublify(this string str) {
			try {
				return System.Convert.ToDouble(str);
			}
			catch {
				return MathParse.Parse(str).Evaluate(0);
			}
		}
		public static double GetDouble(this string str) {
			if(str.ToCharArray().Contains('!')) {
				return System.Convert.ToDouble(str.Replace("!", "")).Factorial();
			}
			else
				return System.Convert.ToDouble(str);
		}
		public static bool IsNumber(this string str) {
			try {
				System.Convert.ToDouble(str.Replace("!", ""));
				return true;
			}
			catch(System.FormatException) {
				return false;
			}
		}
		/// <summary>
		/// temp is the same reference as list, so the caller's own list loses the item before it is
		/// returned.
		/// </summary>
		public static IList<T> Without<T>(this IList<T> list, T item) {
			IList<T> temp = list;
			temp.Remove(item);
			return temp;
		}
		public static IList<T> WithoutAt<T>(this IList<T> list, int index) {
			IList<T> temp = list;
			temp.RemoveAt(index);
			return temp;
		}
		/// <summary>
		/// Keeps indices start through start+num inclusive, so Sublist(2, 3) yields the items at
		/// indices 2 to 5.
		/// </summary>
		public static IEnumerable<T> Sublist<T>(this IList<T> list, int start, int num){
			return list.Where((y, i) => i >= start && i <= start + num);
		}
		/// <summary>
		/// includes last character
		/// </summary>
		public static IEnumerable<T> MiddleBit<T>(this IList<T> list, int start, int end) {
			return list.Sublist(start, end - start);
		}
		/// <summary>
		/// Adds every window of each requested length in turn: "abc" with {2} gives "ab" then "bc",
		/// and a length above str.Length adds nothing.
		/// </summary>
		public static List<string> Substrings(this string str, int[] lengths) {
			List<string> result = new List<string>();
			foreach(int length in lengths) {
				for(int i = 0; i <= str.Length - length; i++) {
					result.Add(str.Substring(i, length));
				}
			}
			return result;
		}
	}
}

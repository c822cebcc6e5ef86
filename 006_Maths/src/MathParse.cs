/*
 * Turns formula text into a Formula tree. The text is normalised, implied operators are inserted,
 * e and π become numbers, and each prefix function and its argument are wrapped in parentheses.
 * GetBrackLists pairs the parentheses, the Bracket constructor splits the text into a nested tree
 * of Terms and strings, AddInferredBrackets regroups each level by operator precedence, and
 * ParseBracket turns the result into Terms and Operations.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Maths {
	public class MathParse {
		public static List<char> operators = new List<char>() {
			'+',
			'-',
			'*',
			'/',
			'^'
		};
		public static List<string> prefixes = new List<string>() {
			"abs", "sin", "cos", "tan", "asin", "acos", "atan", "sinh", "cosh", "log", "ln", "root"
		};
		private MathParse() {
		}
		public static Formula Parse(string formula) {
			return new MathParse().ParseString(formula);
		}
		public Formula ParseString(string formula){
			Bracket b = GetBrackets(formula.Replace("sqrt", "root").Replace("square root", "root").Replace("of", ""));
			Bracket c = AddInferredBrackets(b);
			object i = ParseBracket(c);
			return new Formula(i);
		}
		/// <summary>
		/// A three-child bracket is left, operator, right; a two-child bracket is a prefix name
		/// followed by its argument; a single child is unwrapped.
		/// </summary>
		private object ParseBracket(Bracket bracket) {
			if(bracket.Children.Count == 3) {
				return NewOperation(bracket.Children[1] as string, bracket.Children[0], bracket.Children[2]);
			}
			else if(bracket.Children.Count == 2) {
				if(bracket.Children[1].GetType() == typeof (Bracket)) {
					object o = ParseBracket(bracket.Children[1] as Bracket);
					if(o.GetType() == typeof(Operation)) {
						Operation operation = o as Operation;
						return new Term(operation, new List<string>{
							bracket.Children[0] as string
						});
					}
					else {
						// Term(Operation, ...) needs an Operation, so a bare inner Term becomes
						// term + 0 before the prefix is applied.
						Operation operation = new Operation("+", o as Term, new Term(0));
						return new Term(operation, new List<string>{
							bracket.Children[0] as string
						});
					}
				}
				else {
					return bracket.Children[1] as Term;
				}
			}
			else {
				if(bracket.Children[0].GetType() == typeof(Bracket))
					return ParseBracket(bracket.Children[0] as Bracket);
				return bracket.Children[0];
			}
		}
		private Operation NewOperation(string o, object one, object two) {
			object left = one;
			object right = two;
			if(left.GetType() == typeof(Bracket)) {
				left = ParseBracket(left as Bracket);
			}
			if(right.GetType() == typeof(Bracket)) {
				right = ParseBracket(right as Bracket);
			}
			return Operation.Create(o, left, right);
		}
		/// <summary>
		/// Runs Bodmas for '^', '/', '*', '-' and then '+', so tighter operators are grouped first:
		/// for 1+2*3 the '*' pass gives [1, +, [2, *, 3]] and the '+' pass then wraps that level.
		/// </summary>
		private Bracket AddInferredBrackets(Bracket bracket) {
			Bracket b = bracket;
			for(int i = operators.Count - 1; i >= 0; i--) {
				b = Bodmas(b, i);
			}
			return b;
		}
		/// <summary>
		/// Wraps each operand, operators[op], operand run into a new Bracket and chains repeats to
		/// the left, so a-b-c becomes [[a, -, b], -, c]; nested Brackets are handled recursively.
		/// </summary>
		private Bracket Bodmas(Bracket bracket, int op) {
			List<object> children = new List<object>();

			for(int counter = 0; counter < bracket.Children.Count; counter++) {
				string c = "";
				// Past the last child the indexer throws and c stays empty, which matches no
				// operator.
				try {
					c = bracket.Children[counter + 1] as string;
				}
				catch (System.ArgumentOutOfRangeException) {

				}
				if(c == operators[op] + "") {
					object merged = new Bracket(new List<object>(){
						CondBodmas(bracket.Children[counter], op),
						CondBodmas(bracket.Children[counter + 1], op),
						CondBodmas(bracket.Children[counter + 2], op)
					});
					counter += 2;
					while(counter + 1 < bracket.Children.Count && bracket.Children[counter + 1] as string == operators[op] + "") {
						merged = new Bracket(new List<object>(){
							merged,
							CondBodmas(bracket.Children[counter + 1], op),
							CondBodmas(bracket.Children[counter + 2], op)
						});
						counter += 2;
					}
					children.Add(merged);
				}
				else {
					if(bracket.Children[counter].GetType() == typeof(Bracket))
						children.Add(Bodmas(bracket.Children[counter] as Bracket, op));
					else
						children.Add(bracket.Children[counter]);
				}
			}
			return new Bracket(children);
		}
		private object CondBodmas(object obj, int op) {
			return obj.GetType() == typeof(Bracket) ? Bodmas(obj as Bracket, op) : obj;
		}
		/// <summary>
		/// A leading '-' or one after '(' gets a 0 in front; a digit followed by a non-digit
		/// operand gets '*'; ')', x, π or e followed by anything but an operator, ')' or '!' gets
		/// '^' before a digit and '*' otherwise. So "2x" becomes "2*x" and "x2" becomes "x^2".
		/// </summary>
		public static string AddInferredOperators(string originalstring) {
			string s = originalstring;
			if(s[0] == '-') {
				s = s.Insert(0, "0");
			}
			char[] nums = {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.'};
			// Reading s[i + 1] at the last character throws, and the catch ends the scan with the
			// string built so far.
			try {
				for(int i = 0; i < s.Length; i++) {
					if(s[i] == '(' && s[i + 1] == '-') {
						s = s.Insert(i + 1, "0");
					}
					if((s[i] == ')' || s[i] == 'x' || s[i] == '\u03C0' || s[i] == 'e') && (!operators.Contains(s[i + 1])) && s[i + 1] != ')' && s[i + 1] != '!') {
						if(nums.Contains(s[i + 1])) {
							s = s.Insert(i + 1, "^");
						}
						else {
							s = s.Insert(i + 1, "*");
						}
					}
					else if(nums.Contains(s[i]) && (!operators.Contains(s[i + 1])) && (!nums.Contains(s[i + 1])) && s[i + 1] != ')' && s[i + 1] != '!') {
						s = s.Insert(i + 1, "*");
					}
				}
			}
			catch (System.IndexOutOfRangeException) {
			}
			return s;
		}
		/// <summary>
		/// With before false, the position after each prefix is recorded and the argument is
		/// wrapped: "sin2+1" becomes "sin(2)+1"; with before true, the prefix start is recorded and
		/// the prefix and argument are wrapped together, giving "(sin(2))+1".
		/// </summary>
		private string AddBrackets(string origstring, bool before, List<int>[] bracklists){
			string s = origstring;
			List<int> l = bracklists[0];
			List<int> r = bracklists[1];
			List<int> lefts = new List<int>();
			foreach(string prefix in prefixes) {
				int chars = -1;
				// Steps through every occurrence of this prefix. Matches of shorter names such as "sin"
				// inside "asin" and "sinh" are skipped, and lefts.Contains keeps positions unique.
				while(chars < s.Length) {
					chars++;
					if(s.IndexOf(prefix, chars) != -1) {
						chars = s.IndexOf(prefix, chars);
						if(before == true) {
							if(s[chars] != '(' && !lefts.Contains(chars) && !InsideLongerPrefix(s, chars, prefix)) {
								lefts.Add(chars);
							}
						}
						chars += prefix.Length;
						if(before == false) {
							if(s[chars] != '(' && !lefts.Contains(chars) && !InsideLongerPrefix(s, chars - prefix.Length, prefix)) {
								lefts.Add(chars);
							}
						}
					}
				}
			}
			if(before == true)
				lefts.Reverse();
			for(int i = 0; i < lefts.Count; i++) {
				int temp = lefts[i];
				s = s.Insert(temp, "(");
				if(!l.Contains(temp))
					l.Add(temp);
				// Each insertion shifts every later index by one, so pending positions and both
				// bracket lists are moved to stay aligned with s.
				lefts = lefts.Select(y => y > temp ? y + 1 : y).ToList();
				r = r.Select(y => y > temp ? y + 1 : y).ToList();
				l = l.Select(y => y > temp ? y + 1 : y).ToList();
				try {
					// Walks right to the next operator character, jumping from a recorded '(' to
					// its ')' so operators inside nested brackets don't end the argument.
					while(!operators.Contains(s[temp])) {
						if(l.IndexOf(temp) != -1) {
							try {
								temp = r[l.IndexOf(temp)];
							}
							catch (System.ArgumentOutOfRangeException) {

							}
						}
						temp++;
					}
					s = s.Insert(temp, ")");
					if(!r.Contains(temp))
						r.Add(temp);
					lefts = lefts.Select(y => y > temp ? y + 1 : y).ToList();
					r = r.Select(y => y > temp ? y + 1 : y).ToList();
					l = l.Select(y => y > temp ? y + 1 : y).ToList();
					List<int>[] pairs = GetBrackLists(s);
					l = pairs[0];
					r = pairs[1];
				}
				catch (System.IndexOutOfRangeException) {
					// Running off the end means the argument reaches the end of the string, so ')'
					// is appended there.
					if(temp == s.Length)
						s += ")";
				}
			}
			return s;
		}
		/// <summary>
		/// Lines each longer prefix up at index minus the offset of prefix inside it; for "asin",
		/// the "sin" found at index 1 aligns "asin" at index 0 and returns true.
		/// </summary>
		private static bool InsideLongerPrefix(string s, int index, string prefix) {
			foreach(string p in prefixes) {
				int offset = p.IndexOf(prefix);
				if(p.Length > prefix.Length && offset != -1 && index - offset >= 0 && string.CompareOrdinal(s, index - offset, p, 0, p.Length) == 0)
					return true;
			}
			return false;
		}
		private string AddBrackets(string str) {
			string teststring = AddInferredOperators(str).Replace("e", System.Math.E + "").Replace("π", System.Math.PI + "");
			string leftfirst = AddBrackets(teststring, false, GetBrackLists(teststring));
			return AddBrackets(leftfirst, true, GetBrackLists(leftfirst));
		}
		private Bracket GetBrackets(string origstring) {
			string s = origstring.Replace(" ", "").Replace("²", "2").Replace("pi", "π").ToLower();
			string bs = AddBrackets(s);
			List<int>[] k = GetBrackLists(bs);
			return new Bracket(bs, k[0], k[1]);
		}
		/// <summary>
		/// Returns opening positions in order and, at the same index, each one's closing position,
		/// with each ')' closing the latest unclosed '(': "(a(b))" gives [0, 2] and [5, 4].
		/// </summary>
		private List<int>[] GetBrackLists(string str) {
			List<int> left = new List<int>();
			int[] l = new int[str.ToCharArray().Where(y => y == ')').Count()];
			if(!(str.ToCharArray().Where(y => y == '(').Count() == l.Count()))
				throw new System.InvalidOperationException();
			for(int i = 0; i < str.Length; i++) {
				if(str[i] == '(')
					left.Add(i);
				if(str[i] == ')') {
					int j = left.Count - 1;
					while(l[j] != 0) {
						j--;
					}
					l[j] = i;
				}
			}
			return new List<int>[] { left, l.ToList() };
		}

		class Bracket {
			public List<object> Children = new List<object>();

			private void AddChild(string str) {
				string s = str;
				if(!string.IsNullOrEmpty(s.Replace(" ", ""))) {
					foreach(char c in operators) {
						// Marking each operator lets one Split separate operators from operands,
						// so "2+x" gives "2", "+" and "x"; numbers become constant Terms, "x" and
						// "x!" variable Terms, and anything else stays a string.
						s = s.Replace(c + "", "|op|" + c + "|op|");
					}
					List<object> objs = new List<object>();
					foreach(string o in s.Split(new string[] { "|op|" }, System.StringSplitOptions.RemoveEmptyEntries)) {
						object t;
						if(o.IsNumber())
							t = new Term(o.GetDouble());
						else if(o == "x")
							t = new Term();
						else if(o == "x!")
							t = new Term(true);
						else
							t = o;
						objs.Add(t);
					}
					Children.AddRange(objs);
				}
			}

			/// <summary>
			/// Text outside top-level pairs goes through AddChild, and each top-level pair becomes
			/// a child Bracket built from its inner text, with nested positions rebased by
			/// subtracting i + 1; moving i to the pair's ')' skips the nested pairs.
			/// </summary>
			public Bracket(string str, List<int> left, List<int> right) {
				Children = new List<object>();
				if(str.Contains("(")) {
					if(left[0] != 0)
						AddChild(str.Substring(0, left[0]));
					List<char> chars = new List<char>();
					for(int i = left[0]; i < str.Length; i++) {
						int j = left.IndexOf(i);
						if(j != -1) {
							AddChild(new string(chars.ToArray()));
							chars.Clear();
							string s = str.Substring(left[j] + 1, right[j] - left[j] - 1);
							List<int> newleft = left.Where(y => y > i && y < right[j]).Select(y => y - i - 1).ToList();
							List<int> newright = right.Where(y => y > i && y < right[j]).Select(y => y - i - 1).ToList();
							Children.Add(new Bracket(s, newleft, newright));
							i = right[j];
						}
						else {
							if(str[i] != '(' && str[i] != ')')
								chars.Add(str[i]);
						}
					}
					AddChild(new string(chars.ToArray()));
				}
				else {
					AddChild(str);
				}
			}

			public Bracket(IList<object> child) {
				Children = child.ToList();
			}
		}
	}
}

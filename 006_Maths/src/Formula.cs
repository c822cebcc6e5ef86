/*
 * Represents a parsed formula as a tree that is evaluated at one x value. Formula wraps the root,
 * which is either an Operation joining two operands with an Operator, or a Term that produces a
 * base number and pipes it through a chain of one-argument Expression functions. Each side of an
 * Operation is a Term or another Operation, and a Term can hold an Operation, so Evaluate passes x
 * down the tree and combines results on the way back up.
 */
using System.Collections.Generic;
using System.Linq;

namespace Maths {
	public class Formula {
		private Operation _operation;
		private Term _term;
		private bool? _isOperation = null;
		/// <summary>
		/// Only an exact Term or Operation runtime type is recognised; for anything else
		/// _isOperation stays null and Evaluate returns -1.
		/// </summary>
		public Formula(object o) {
			if(o.GetType() == typeof (Term)) {
				_term = o as Term;
				_isOperation = false;
			}
			if(o.GetType() == typeof (Operation)) {
				_operation = o as Operation;
				_isOperation = true;
			}
		}
		public double Evaluate(double value) {
			if(_isOperation == true && _isOperation != null)
				return _operation.Evaluate(value);
			else if(_isOperation == false && _isOperation != null)
				return _term.Evaluate(value);
			return -1;
		}
	}
	public class Operation {
		/// <summary>
		/// The flags record which pair of operand fields is set: bothTerms means ta and tb, oneTerm
		/// with termIsLeft means ta and ob, oneTerm alone means oa and tb, and neither flag means
		/// oa and ob.
		/// </summary>
		public bool bothTerms = false;
		public bool oneTerm = false;
		public bool termIsLeft = false;
		public Term ta;
		public Term tb;
		public Operation oa;
		public Operation ob;
		public Operator o;

		public static Operation Create(string o, object a, object b) {
			return Create(new Operator(o), a, b);
		}
		/// <summary>
		/// Chooses the constructor from the exact runtime types of a and b; any other combination,
		/// such as a string operand, returns null.
		/// </summary>
		public static Operation Create(Operator o, object a, object b) {
			if(a.GetType() == typeof(Term) && b.GetType() == typeof(Term))
				return new Operation(o, a as Term, b as Term);
			else if(a.GetType() == typeof(Operation) && b.GetType() == typeof(Term))
				return new Operation(o, a as Operation, b as Term);
			else if(a.GetType() == typeof(Term) && b.GetType() == typeof(Operation))
				return new Operation(o, a as Term, b as Operation);
			else if(a.GetType() == typeof(Operation) && b.GetType() == typeof(Operation))
				return new Operation(o, a as Operation, b as Operation);
			return null;
		}
		public Operation(Operator o, Term a, Term b) {
			bothTerms = true;
			ta = a;
			tb = b;
			this.o = o;
		}
		public Operation(Operator o, Term a, Operation b) {
			oneTerm = true;
			termIsLeft = true;
			ta = a;
			ob = b;
			this.o = o;
		}
		public Operation(Operator o, Operation a, Term b) {
			oneTerm = true;
			tb = b;
			oa = a;
			this.o = o;
		}
		public Operation(string o, Operation a, Term b) {
			oneTerm = true;
			tb = b;
			oa = a;
			this.o = new Operator(o);
		}
		public Operation(Operator o, Operation a, Operation b) {
			this.o = o;
			oa = a;
			ob = b;
		}

		public Operation(string o, Term a, Term b) {
			bothTerms = true;
			ta = a;
			tb = b;
			this.o = new Operator(o);
		}
		public Operation(string o, Term a, Operation b) {
			oneTerm = true;
			termIsLeft = true;
			ta = a;
			ob = b;
			this.o = new Operator(o);
		}
		public Operation(string o, Operation a, Operation b) {
			this.o = new Operator(o);
			oa = a;
			ob = b;
		}

		/// <summary>
		/// Uses bothTerms for two terms, oneTerm with termIsLeft deciding which side is the
		/// term, and otherwise treats both sides as operations.
		/// </summary>
		public double Evaluate(double x) {
			if(bothTerms) {
				// A constant term is given its own value and other terms get x, though
				// Term.Evaluate ignores its argument for constants anyway.
				return o.Evaluate(ta.Evaluate(ta.hasValue ? ta.value : x), tb.Evaluate(tb.hasValue ? tb.value : x));
			}
			else if(oneTerm) {
				if(termIsLeft)
					return o.Evaluate(ta.Evaluate(x), ob.Evaluate(x));
				else return o.Evaluate(oa.Evaluate(x), tb.Evaluate(x));
			}
			else return o.Evaluate(oa.Evaluate(x), ob.Evaluate(x));
		}
	}
	/// <summary>
	/// A Term's base number comes from one source, tested in this order: the constant value, op
	/// evaluated at x, op evaluated at the stored value (hasBoth), or x itself. The factorial flag
	/// only affects the plain-x case.
	/// </summary>
	public class Term {
		public bool hasValue;
		public double value;
		private bool hasOp, hasBoth, factorial;
		public Operation op;
		public List<Expression> expressions;
		public Term(bool factorial) {
			expressions = new List<Expression>();
			this.factorial = factorial;
			hasValue = false;
			hasOp = false;
			hasBoth = false;
		}
		public Term() {
			expressions = new List<Expression>();
			factorial = false;
			hasValue = false;
			hasOp = false;
			hasBoth = false;
		}

		public Term(List<Expression> expressions) {
			this.expressions = expressions;
			factorial = false;
			hasValue = false;
			hasOp = false;
			hasBoth = false;
		}
		public Term(List<string> expressions) {
			// Entries equal to "x" are dropped here and in the other string-list constructors, so
			// only function names become Expressions.
			this.expressions = expressions.Where(y => y != "x").Select(y => new Expression(y)).ToList();
			factorial = false;
			hasValue = false;
			hasOp = false;
			hasBoth = false;
		}

		public Term(double value) {
			expressions = new List<Expression>();
			factorial = false;
			hasValue = true;
			hasOp = false;
			hasBoth = false;
			this.value = value;
		}
		public Term(double value, List<string> expressions) {
			this.expressions = expressions.Where(y => y != "x").Select(y => new Expression(y)).ToList();
			factorial = false;
			hasValue = true;
			hasOp = false;
			hasBoth = false;
			this.value = value;
		}

		public Term(Operation value, List<string> expressions) {
			this.expressions = expressions.Where(y => y != "x").Select(y => new Expression(y)).ToList();
			factorial = false;
			hasOp = true;
			hasValue = false;
			hasBoth = false;
			op = value;
		}
		public Term(Operation op, double value, List<string> expressions) {
			this.expressions = expressions.Where(y => y != "x").Select(y => new Expression(y)).ToList();
			factorial = false;
			hasOp = false;
			hasValue = false;
			hasBoth = true;
			this.op = op;
			this.value = value;
		}

		public Term(double value, List<Expression> expressions) {
			this.expressions = expressions;
			factorial = false;
			hasValue = true;
			hasOp = false;
			hasBoth = false;
			this.value = value;
		}
		public Term(Operation value, List<Expression> expressions) {
			this.expressions = expressions;
			hasOp = true;
			factorial = false;
			hasValue = false;
			hasBoth = false;
			op = value;
		}
		public Term(Operation op, double value, List<Expression> expressions) {
			this.expressions = expressions;
			factorial = false;
			hasOp = false;
			hasValue = false;
			hasBoth = true;
			this.op = op;
			this.value = value;
		}

		/// <summary>
		/// Example: a plain-x term with expressions [sin, abs] evaluated at num = -1 returns
		/// abs(sin(-1)), about 0.841.
		/// </summary>
		public double Evaluate(double num) {
			if(hasValue)
				return Eval(value);
			else if(hasOp)
				return Eval(op.Evaluate(num));
			else if(hasBoth)
				return Eval(op.Evaluate(value));
			else if(!factorial)
				return Eval(num);
			else return Eval(num).Factorial();
		}
		private double Eval(double num) {
			double temp = num;

			// Expressions run in list order, each taking the previous result, so the first entry
			// is the innermost function.
			foreach(Expression e in expressions) {
				temp = e.Evaluate(temp);
			}
			return temp;
		}
	}
	public class Operator {
		public string type { get; set; }
		public Operator(string type) {
			this.type = type;
		}
		/// <summary>
		/// Any type other than the five listed operators gives 0; "/" follows double arithmetic, so
		/// dividing by zero gives infinity or NaN instead of throwing.
		/// </summary>
		public double Evaluate(double a, double b) {
			switch(type) {
				case "+":
					return a + b;
				case "-":
					return a - b;
				case "*":
					return a * b;
				case "/":
					return a / b;
				case "^":
					return System.Math.Pow(a, b);
			}
			return 0;
		}
	}
	public class Expression {
		public string type;
		public Expression(string type) {
			this.type = type;
		}
		/// <summary>
		/// Trig functions work in radians; "log" is base 10, "ln" is natural log and "root" is
		/// square root. An unrecognised name gives 0.
		/// </summary>
		public double Evaluate(double num) {
			switch(type) {
				case "abs":
					return System.Math.Abs(num);
				case "sin":
					return System.Math.Sin(num);
				case "cos":
					return System.Math.Cos(num);
				case "tan":
					return System.Math.Tan(num);
				case "log":
					return System.Math.Log10(num);
				case "ln":
					return System.Math.Log(num, System.Math.E);
				case "asin":
					return System.Math.Asin(num);
				case "acos":
					return System.Math.Acos(num);
				case "atan":
					return System.Math.Atan(num);
				case "sinh":
					return System.Math.Sinh(num);
				case "cosh":
					return System.Math.Cosh(num);
				case "root":
					return System.Math.Sqrt(num);
			}
			return 0;
		}
	}
}

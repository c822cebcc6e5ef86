using System;
using System.Globalization;
using Maths;

// Usage: MathsExample "2x^2 + sin(x)" 3   (or, with no arguments, a formula and x on two lines)
static class Program
{
	static void Main (string[] args)
	{
		var formula = args.Length > 0 ? args[0] : Console.ReadLine ();
		var x = args.Length > 1 ? args[1] : Console.ReadLine ();
		Console.WriteLine (MathParse.Parse (formula).Evaluate (double.Parse (x, CultureInfo.InvariantCulture)).ToString (CultureInfo.InvariantCulture));
	}
}

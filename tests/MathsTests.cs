/*
 * Checks the formula parser. Parse builds an expression, and Evaluate computes it for a given x.
 * Results are compared to 10 decimals.
 */
using Maths;
using Xunit;

public class MathsTests
{
	static double Eval (string formula, double x) => MathParse.Parse (formula).Evaluate (x);

	[Fact]
	public void ParsesAndEvaluatesAFormulaInX ()
	{
		Assert.Equal (18 + System.Math.Sin (3), Eval ("2x^2 + sin(x)", 3), 10);
	}

	/// <summary>
	/// Operators of the same level group left first, so 1-2-3-4 = ((1-2)-3)-4 = -8 and 10/2/5/2 =
	/// 0.5. Powers group left too: 2^3^2 = 8^2 = 64, not 2^9.
	/// </summary>
	[Theory]
	[InlineData ("2+3*4", 0, 14)]
	[InlineData ("(2+3)*4", 0, 20)]
	[InlineData ("1-2-3", 0, -4)]
	[InlineData ("10/2/5", 0, 1)]
	[InlineData ("1-2-3-4", 0, -8)]
	[InlineData ("10/2/5/2", 0, 0.5)]
	[InlineData ("2^3^2", 0, 64)]
	public void OperatorsFollowPrecedenceAndGroupLeftFirst (string formula, double x, double expected)
	{
		Assert.Equal (expected, Eval (formula, x), 10);
	}

	/// <summary>
	/// Side-by-side terms multiply: x2 at x = 3 gives 9, and 2(-x) at x = 3 gives -6.
	/// </summary>
	[Theory]
	[InlineData ("2x", 5, 10)]
	[InlineData ("3(x+1)", 1, 6)]
	[InlineData ("x2", 3, 9)]
	[InlineData ("-x+1", 4, -3)]
	[InlineData ("2(-x)", 3, -6)]
	public void InfersTheOperatorsTheUserLeftOut (string formula, double x, double expected)
	{
		Assert.Equal (expected, Eval (formula, x), 10);
	}

	/// <summary>
	/// Words such as "square root of" are parsed as well, and 2pi is 2 times pi.
	/// </summary>
	[Theory]
	[InlineData ("sqrt(x)", 16, 4)]
	[InlineData ("square root of x", 9, 3)]
	[InlineData ("abs(x)", -3, 3)]
	[InlineData ("log(100)", 0, 2)]
	[InlineData ("ln(e)", 0, 1)]
	[InlineData ("2pi", 0, 2 * System.Math.PI)]
	[InlineData ("asin(x)", 1, System.Math.PI / 2)]
	[InlineData ("x!", 4, 24)]
	[InlineData ("3!+1", 0, 7)]
	public void FunctionsAndConstants (string formula, double x, double expected)
	{
		Assert.Equal (expected, Eval (formula, x), 10);
	}

	[Fact]
	public void UnbalancedBracketsAreRejected ()
	{
		Assert.Throws<System.InvalidOperationException> (() => MathParse.Parse ("(x+1"));
	}

	[Fact]
	public void TextThatIsNotANumberIsEvaluatedAsAFormulaAtZero ()
	{
		// "5!" is not a plain number, so it is parsed as a formula and evaluated at x = 0, giving
		// 120; "x+7" gives 7.
		Assert.Equal (120, "5!".ToDouble ());
		Assert.Equal (7, "x+7".ToDouble ());
	}
}

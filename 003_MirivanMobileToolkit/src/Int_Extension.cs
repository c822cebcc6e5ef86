namespace Mirivan.Mobile.Toolkit
{
	public static class Int_Extension
	{
        /// <summary>
        /// Determines whether the provided <see cref="Int"/> is an even number.
        /// </summary>
        /// <returns><c>true</c> if this instance is even; otherwise, <c>false</c>.</returns>
        public static bool IsEven (this int self)
		{
			// Negative numbers work too: -3 % 2 is -1, so it is odd, and -4 % 2 is 0.
			return self % 2 == 0;
		}
	}
}

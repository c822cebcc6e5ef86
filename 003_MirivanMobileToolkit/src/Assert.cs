using System;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// Hosts static-like methods to perform tests at runtime.
	/// </summary>
	public static class Assert
	{
		/// <summary>
		/// Throws an <see cref="System.ArgumentNullException"/> exception if <see cref="T"/> is <c>null</c>.
		/// </summary>
		/// <returns>The non-null T.</returns>
		/// <param name="argument">Argument.</param>
		/// <param name="paramName">Parameter name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T ThrowIfNull<T> (this T argument, string paramName = null) where T : class
		{
			// Returns the argument so the check can be chained inline, for example x =
			// arg.ThrowIfNull("arg"). paramName may be null.
			if (argument == null) {
				throw new ArgumentNullException (paramName);
			}
			return argument;
		}
	}
}

/*
 * An argument error whose message names the coordinate that was rejected.
 */
using System;

namespace Mirivan.Mobile.Toolkit
{
	public class CVInvalidLocationCoordinate2DException : ArgumentException
	{
		public CVInvalidLocationCoordinate2DException (CVLocationCoordinate2D coordinate)
			: base (string.Format ("{0} is not a valid coordinate.", coordinate))
		{
		}
	}
}

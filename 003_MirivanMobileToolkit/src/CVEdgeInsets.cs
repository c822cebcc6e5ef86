namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// A rectangular space with padding around its borders.
	/// Emulation of Apple UIEdgeInsets.
	/// </summary>
	public struct CVEdgeInsets
	{
		/// <summary>
		/// Padding space on the top lane.
		/// </summary>
		public float Top {get; set;}
		/// <summary>
		/// Padding space on the right lane.
		/// </summary>
		public float Right {get; set;}
		/// <summary>
		/// Padding space on the bottom lane.
		/// </summary>
		public float Bottom {get; set;}
		/// <summary>
		/// Padding space on the left lane.
		/// </summary>
		public float Left {get; set;}

		/// <summary>
		/// This allows to retrieve a value that represents zero padding 
		/// since you cannot assign the 'default' value of a struct in C#.
		/// </summary>
		/// <value>The (0, 0, 0, 0) edge insets.</value>
		public static CVEdgeInsets Zero
		{
			get{
				// Gives all four sides 0. CVImage holds insets as nullable so that "no insets"
				// stays distinct from Zero.
				return default (CVEdgeInsets);
			}
		}
	}
}

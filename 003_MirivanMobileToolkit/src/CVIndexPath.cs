/*
 * Holds a mutable section and row pair; Empty returns one shared instance, so changing it affects
 * every user.
 */
namespace Mirivan.Mobile.Toolkit
{
	public class CVIndexPath
	{
		public int Section { get; set; }
		public int Row { get; set; }

		public CVIndexPath (int section = 0, int row = 0)
		{
			Section = section;
			Row = row;
		}

		private static CVIndexPath _empty = new CVIndexPath(0,0);
		public static CVIndexPath Empty
		{
			get
			{
				return _empty;
			}
		}
	}
}

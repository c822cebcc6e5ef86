using System;

namespace Mirivan.Mobile.Toolkit
{
	public static class CVGeometry
	{
		/// <summary>
		/// Converts the degrees to rad.
		/// </summary>
		/// <returns>The degrees in radians.</returns>
		/// <param name="degrees">Degrees.</param>
		public static double DegreesToRadians(double degrees)
		{
			return degrees * (Math.PI / 180);
		}

		/// <summary>
		/// Converts the Radians to degrees.
		/// </summary>
		/// <returns>The radians in degrees.</returns>
		/// <param name="radians">Rad.</param>
		public static double RadiansToDegrees(double radians)
		{
			return radians * (180.0 / Math.PI);
		}

		/// <summary>
		/// Returns an insets to center an horizontal list of elements based on a surounding view witdh and the element witdh.
		/// </summary>
		/// <returns>The insets.</returns>
		/// <param name="gridWidth">Grid width.</param>
		/// <param name="itemWidth">Item width.</param>
		public static CVEdgeInsets HorizontalInsetForGrid(float gridWidth, float itemWidth)
        {
            // Counts the whole items that fit. Example: width 100 and item 30 give 3 items and 10
            // left over, so each side gets 5.
            double nItem = Math.Floor(gridWidth / itemWidth);
            float x = (float)((gridWidth - itemWidth * nItem) / 2.0);
            return new CVEdgeInsets { Left = x, Right = x };
        }
        /// <summary>
		/// Returns an insets to center an horizontal list of elements based on a surounding view witdh and the element witdh.
		/// </summary>
		/// <returns>The insets.</returns>
		/// <param name="gridWidth">Grid width.</param>
		/// <param name="numberOfColumns">Number of columns.</param>
		public static CVEdgeInsets HorizontalInsetForGrid(float gridWidth, uint numberOfColumns)
        {
            // The result of this call is discarded.
            ItemWidthForGrid(gridWidth, numberOfColumns);
            // This splits the remainder of width divided by column count, not the space left after
            // the items. Example: 100 % 3 = 1, so each side gets 0.5.
            float x = gridWidth % (float)(numberOfColumns) / 2.0f;
            return new CVEdgeInsets { Left = x, Right = x };
        }

		/// <summary>
		/// Returns the width ofs an element based on the gridWidth and the minimumItemWidth.
		/// </summary>
		/// <returns>The width for grid item.</returns>
		/// <param name="gridWidth">Grid width.</param>
		/// <param name="minimumItemWidth">Minimum item width.</param>
		/// <param name="margins">Margins.</param>
		public static double ItemWidthForGrid(double gridWidth, double minimumItemWidth, double margins)
        {
            // Counts the items that fit together with their margins, and always at least one.
            int nItems = Math.Max(1, (int)Math.Floor((gridWidth - margins) / (minimumItemWidth + margins)));
            // There are nItems-1 gaps between items plus two outer margins. Example: width 100,
            // minimum 30 and margin 5 give 2 items and 15 of margins, so each item is floor(85/2)
            // = 42.
            var sumMargins = margins * (nItems - 1 + 2);
            return Math.Floor((gridWidth - sumMargins) / nItems);
        }

		/// <summary>
		/// Returns the width ofs an element based on the gridWidth and the number of columns.
		/// </summary>
		/// <returns>The width for grid item.</returns>
		/// <param name="gridWidth">Grid width.</param>
		/// <param name="numberOfColumns">Number of columns.</param>
		public static float ItemWidthForGrid(float gridWidth, uint numberOfColumns)
        {
            // The result is floored, so columns times width can fall short of gridWidth by up to
            // one unit per column.
            return Convert.ToSingle(Math.Floor(gridWidth / (float)(numberOfColumns)));
        }
	}
}

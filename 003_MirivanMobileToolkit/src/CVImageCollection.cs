using System.Collections.Generic;
using System.Collections;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// Represents a union of many images.
	/// </summary>
	public class CVImageCollection : CVImage, IEnumerable<CVImage>
	{
		private readonly IEnumerable<CVImage> _storage;

		/// <summary>
		/// Initializes a new instance of the <see cref="Mirivan.Mobile.Toolkit.CVImageCollection"/> class.
		/// </summary>
		/// <param name="images">The collection of images.</param>
		public CVImageCollection (IEnumerable<CVImage> images)
		{
			// Keeps the given sequence without copying it. Enumeration sees later changes and
			// reruns lazy queries. Origin stays Unknown.
			_storage = images;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Mirivan.Mobile.Toolkit.CVImageCollection"/> class.
		/// </summary>
		/// <param name="image">The single image.</param>
		public CVImageCollection (CVImage image)
		{
			// Wraps the image in a one-element array. A null image becomes a single null element.
			_storage = new CVImage[] { image };
		}

		/// <summary>
		/// Store all images in this collection.
		/// </summary>
		/// <returns>The enumerator.</returns>
		public IEnumerator<CVImage> GetEnumerator ()
		{
			return _storage.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return _storage.GetEnumerator ();
		}
	}
}

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// Describes a media file.
	/// </summary>
	public class CVMediaFile
	{
		/// <summary>
		/// Constructs a media file from the provided file path.
		/// </summary>
		/// <param name="path">File path.</param>
		public CVMediaFile (string path)
		{
			// The path is stored as given and not checked.
			Path = path;
		}

		/// <summary>
		/// Gets the path of the file.
		/// </summary>
		/// <value>The path.</value>
		public string Path { get; private set; }
	}
}

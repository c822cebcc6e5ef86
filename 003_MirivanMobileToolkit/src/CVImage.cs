using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// Describes the source of a particular image.
	/// </summary>
	public enum CVImageOrigin
	{
		AppBundle,
		Cache,
		Web,
		Unknown,
		// Names the callers use for the same origins.
		Bundle = AppBundle,
		Embedded = AppBundle,
		File = Cache,
		Local = Cache,
		Remote = Web,
	}

	/// <summary>
	/// Represents a platform-independent image with instructions how to transform it.
	/// </summary>
	public class CVImage
	{
		/// <summary>
		/// Gets the origin of the image (i.e. where you need to go to find it).
		/// </summary>
		/// <value>The origin.</value>
		public CVImageOrigin Origin { get; private set; }

		/// <summary>
		/// Gets the identifier of the image (i.e. what are you looking for).
		/// </summary>
		/// <value>The identifier.</value>
		public string Identifier { get; private set; }

		/// <summary>
		/// Gets the color of the tint.
		/// </summary>
		/// <value>The color of the tint.</value>
		public CVColor TintColor { get; private set;}

		/// <summary>
		/// Gets the cap insets. Used by resizable images.
		/// </summary>
		/// <value>The cap insets.</value>
		public CVEdgeInsets? CapInsets { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Mirivan.Mobile.Toolkit.CVImage"/> class with an unknown origin.
		/// </summary>
		protected CVImage ()
		{
			// Used by Copy, which then overwrites Origin and every other property.
			Origin = CVImageOrigin.Unknown;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Mirivan.Mobile.Toolkit.CVImage"/> class.
		/// </summary>
		/// <param name="origin">The origin of the image.</param>
		/// <param name="identifier">The identifier of the image.</param>
		protected CVImage (CVImageOrigin origin, string identifier)
		{
			Origin = origin;
			Identifier = identifier;
		}

		/// <summary>
		/// Gets the bundle identifier if the image is stored within an app bundle.
		/// </summary>
		/// <value>The bundle identifier.</value>
		public string BundleIdentifier {
			get {
				// What Identifier means depends on Origin. This returns it only for AppBundle
				// images and null otherwise.
				if (Origin == CVImageOrigin.AppBundle) {
					return Identifier;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the cache path standard representation if the image is stored within the cache.
		/// </summary>
		/// <value>The bundle identifier.</value>
		public string CachePath {
			get {
				if (Origin == CVImageOrigin.Cache) {
					return Identifier;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the URI object that represents the image.
		/// </summary>
		/// <value>The URI object representing the image.</value>
		public Uri Uri {
			get {
				if (Origin == CVImageOrigin.Web) {
					// For Web, Identifier holds the full URI text stored by FromWeb.
					return new Uri (Identifier);
				}
				if (Origin == CVImageOrigin.Cache) {
					return new Uri (string.Format ("file://{0}", Identifier));
				}
				return null;
			}
		}

		/// <summary>
		/// Determines whether the provided image is a web image.
		/// </summary>
		/// <value><c>true</c> if this instance is web image; otherwise, <c>false</c>.</value>
		public bool IsWebImage {
			get{
				return Origin == CVImageOrigin.Web;
			}
		}

		/// <summary>
		/// Creates a copy of this image with the new tint color.
		/// </summary>
		/// <returns>The tinted image.</returns>
		/// <param name="color">New color.</param>
		public CVImage CreateTintedImageWithColor (CVColor color)
		{
			// Tints a copy and leaves this instance unchanged. A null color clears the tint on the
			// copy.
			var image = Copy ();
			image.TintColor = color;
			return image;
		}

		/// <summary>
		/// Creates a resizable copy of this image.
		/// </summary>
		/// <returns>The resizable image.</returns>
		/// <param name="capInsets">Cap insets.</param>
		public CVImage CreateResizableImage (CVEdgeInsets capInsets)
		{
			// Sets the insets on a copy. The original keeps its own CapInsets.
			var image = Copy ();
			image.CapInsets = capInsets;
			return image;
		}

		/// <summary>
		/// Returns a deep copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public CVImage Copy ()
		{
			// Always builds a plain CVImage, even when called on a subclass such as
			// CVImageCollection. TintColor is shared by reference.
			return new CVImage () { Origin = Origin, Identifier = Identifier, TintColor = TintColor, CapInsets = CapInsets };
		}

		/// <summary>
		/// Constructs an image from the specified app bundle identifier.
		/// </summary>
		/// <returns>An app bundle image.</returns>
		/// <param name="appBundleIdentifier">App bundle identifier.</param>
		public static CVImage FromAppBundle (string appBundleIdentifier)
		{
			// Null input returns null instead of throwing, so callers must check the result.
			if (appBundleIdentifier == null) {
				return null;
			}
			return new CVImage (CVImageOrigin.AppBundle, appBundleIdentifier);
		}

		/// <summary>
		/// Constructs an image from the specified cache absolute path.
		/// </summary>
		/// <returns>A cache image.</returns>
		/// <param name="absoluteCachePath">Non-relative cache absolute path.</param>
		public static CVImage FromCache (string absoluteCachePath)
		{
			// Null input returns null. The path is stored as given and not checked.
			if (absoluteCachePath == null) {
				return null;
			}
			return new CVImage (CVImageOrigin.Cache, absoluteCachePath);
		}

		/// <summary>
		/// Constructs an image from the specified web URI.
		/// </summary>
		/// <returns>A web image.</returns>
		/// <param name="webUri">Web URI.</param>
		public static CVImage FromWeb (Uri webUri)
		{
			// Null input returns null. The URI is stored as text and parsed again by Uri.
			if (webUri == null) {
				return null;
			}
			return new CVImage (CVImageOrigin.Web, webUri.ToString ());
		}
	}
}

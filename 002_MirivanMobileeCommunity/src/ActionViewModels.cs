/*
 * Provides view models for the detail screens of gallery, video, sound and event actions. Each
 * constructor sets an analytics title, then reads its own data block from the GameAction and turns
 * it into bindable properties. Video and sound prefer a copy already in CVCache and fall back to
 * the remote address. The event model reuses the gallery pipeline through the overridable
 * GetPicturesUrlsFromAction, which the base constructor calls.
 */
using System;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using System.Collections.Generic;
using i18nNet;
using System.IO;
using System.Linq;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionGalleryViewModel : ActionViewModel
	{
		private IReadOnlyList<CVImage> _gallery;

		public IReadOnlyList<CVImage> Gallery {
			get { return _gallery; }
			protected set { this.RaiseAndSetIfChanged (ref _gallery, value); }
		}

		public ReactiveUI.Legacy.ReactiveCommand SelectGalleryImageAtIndexCommand { get; protected set; }

		public ReactiveUI.Legacy.ReactiveCommand SelectGalleryImageCommand { get; protected set; }

		/// <summary>
		/// The call to GetPicturesUrlsFromAction is virtual, so a subclass override runs before
		/// that subclass's own constructor body.
		/// </summary>
		public ActionGalleryViewModel (GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null) : base (action, actionDesignVM, router)
		{
			AnalyticsTitle = AnalyticsEvents.Screens.ActionGalleryDetailWithTitle (action.Name);

			SetupGalleryWithPicturesUrls (GetPicturesUrlsFromAction (action));
		}

		protected virtual string[] GetPicturesUrlsFromAction (GameAction action)
		{
			string[] picturesUrls = null;

			var galleryData = action.GalleryData;
			if (galleryData != null) {
				picturesUrls = galleryData.PicturesUrls;
			}

			// This falls back to the action's single picture. If the gallery has no pictures and
			// PictureUrl is "p", the result is ["p"]. If both are null, the result is [null], and
			// SetupGalleryWithPicturesUrls later drops that entry.
			if (picturesUrls == null || (picturesUrls.Count () == 0 && action.PictureUrl != null)) {
				picturesUrls = new []{ action.PictureUrl };
			}

			return picturesUrls;
		}

		protected void SetupGalleryWithPicturesUrls (string[] picturesUrls)
		{
			if (picturesUrls == null) {
				Gallery = new List<CVImage> ();
			} else {
				// First, get all images from urls
				Gallery = picturesUrls.Where (url => !String.IsNullOrWhiteSpace (url))
                    .Select (url => new Uri(url)).WhereNotNull()
                    .Select (CVImage.FromWeb).ToList();
			}

			// Both the command and its subscription go to RegisterDisposable. Only CVImage
			// parameters pass the filter, and each one opens the circuit gallery image screen
			// through _router.
			SelectGalleryImageCommand = new ReactiveUI.Legacy.ReactiveCommand ();
			RegisterDisposable (SelectGalleryImageCommand);
			RegisterDisposable (SelectGalleryImageCommand
				.Where (x => x is CVImage)
				.Cast<CVImage> ()
				.Subscribe (image => _router.NavigateToCircuitGalleryImage (CircuitDesignVM, image, true)));

			SelectGalleryImageAtIndexCommand = new ReactiveUI.Legacy.ReactiveCommand ();
			RegisterDisposable (SelectGalleryImageAtIndexCommand);
			// Only int parameters pass. They are checked with WhereIndexIsValidForList against
			// Gallery, mapped to that image, and then forwarded to SelectGalleryImageCommand, so
			// both commands end in the same navigation.
			RegisterDisposable (SelectGalleryImageAtIndexCommand
				.Where (x => x is Int32)
				.Cast<int> ()
				.WhereIndexIsValidForList (this, self => self.Gallery)
                .Select(index => Gallery[index])
				.Subscribe (image => SelectGalleryImageCommand.Execute (image)));
		}
	}

	public class ActionVideoViewModel : ActionViewModel
	{
		private Uri _videoUri;

		public Uri VideoUri {
			get { return _videoUri; }
			protected set { this.RaiseAndSetIfChanged (ref _videoUri, value); }
		}

		/// <summary>
		/// VideoUri stays null when the action has no video data or no address.
		/// </summary>
		public ActionVideoViewModel (GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null) : base (action, actionDesignVM, router)
		{
			AnalyticsTitle = AnalyticsEvents.Screens.ActionVideoDetailWithTitle (action.Name);

			var videoData = action.VideoData;
			if (videoData != null) {
				Uri uri = videoData.VideoUri;
				if (uri != null) {
					// Search for local version
					var cacheLocalVersion = CVCache.SharedCache.CachePathForUrl (uri.AbsoluteUri);

					if (File.Exists (cacheLocalVersion)) {
						var localUriBuilder = new UriBuilder ();
						localUriBuilder.Scheme = "file://";
						localUriBuilder.Path = cacheLocalVersion;

						VideoUri = localUriBuilder.Uri;
					} else {
						VideoUri = uri;
					}
				}
			}
		}
	}

	public class ActionSoundViewModel : ActionViewModel
	{
		private CVImage _picture;

		public CVImage Picture {
			get { return _picture; }
			protected set { this.RaiseAndSetIfChanged (ref _picture, value); }
		}

		private Uri _soundUri;

		public Uri SoundUri {
			get {
				return _soundUri;
			}
			protected set { 
				this.RaiseAndSetIfChanged (ref _soundUri, value); 
			}
		}

		/// <summary>
		/// Follows the same cache-first rule as the video model, but builds the file URI by
		/// prefixing the cached path. The picture is loaded from the web whenever a picture address
		/// is present.
		/// </summary>
		public ActionSoundViewModel (GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null) : base (action, actionDesignVM, router)
		{
			AnalyticsTitle = AnalyticsEvents.Screens.ActionSoundDetailWithTitle (action.Name);

			var soundData = action.SoundData;
			if (soundData != null) {
                // Sound
				var soundUri = soundData.SoundUri;
				if (soundUri != null) {
					var cacheLocalVersion = CVCache.SharedCache.CachePathForUrl (soundUri.AbsoluteUri);

					if (File.Exists (cacheLocalVersion)) {
						SoundUri = new Uri ("file://" + cacheLocalVersion);
					} else {
						SoundUri = soundUri;
					}
				}

                // Picture
                var pictureUri = soundData.PictureUri;
                if (pictureUri != null)
                    Picture = CVImage.FromWeb(pictureUri);
			}
		}
	}

	/// <summary>
	/// Shows an event as a gallery with a schedule line. Its pictures come from the event data
	/// instead of the gallery data.
	/// </summary>
	public class ActionEventViewModel : ActionGalleryViewModel
	{
		private const string SCHEDULE_FORMAT = "dd MMM yyyy";

		private string _formattedSchedule;

		public string FormattedSchedule {
			get { return _formattedSchedule; }
			protected set { this.RaiseAndSetIfChanged (ref _formattedSchedule, value); }
		}

		private ActionEventData _eventData;

		public ActionEventViewModel (GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null) : base (action, actionDesignVM, router)
		{
			AnalyticsTitle = AnalyticsEvents.Screens.ActionEventDetailWithTitle (action.Name);

			// This reuses the event data that the override already loaded during the base
			// constructor.
			var eventData = GetEventData (action);
			if (eventData != null) {
				SetupFormattedSchedule (eventData.BeginDate, eventData.EndDate);
			}
		}

		protected override string[] GetPicturesUrlsFromAction (GameAction action)
		{
			string[] picturesUrls = null;
			var eventData = GetEventData (action);
			if (eventData != null) {
				picturesUrls = eventData.PicturesUrls;
			}
			// Uses the same fallback as the gallery version: missing pictures, or an empty list
			// while PictureUrl is set, become a single-element array holding PictureUrl.
			if (picturesUrls == null || (picturesUrls.Count () == 0 && action.PictureUrl != null)) {
				picturesUrls = new[]{ action.PictureUrl };
			}

			return picturesUrls;
		}

		/// <summary>
		/// The translated template is chosen by which timestamps exist: both give the "from…to"
		/// text, only begin gives "begin at", only end gives "until", and neither gives an empty
		/// string. Each present date is converted with AsUnixTimestamp and formatted "dd MMM yyyy"
		/// in the culture of i18n.PreferredLanguage.
		/// </summary>
		private void SetupFormattedSchedule (long? beginDate, long? endDate)
		{
			var currentCulture = new System.Globalization.CultureInfo (i18nNet.i18n.PreferredLanguage);

			if (beginDate.HasValue && endDate.HasValue) {
				var beginDateStr = Toolkit.DateTime_UnixTimestamp.AsUnixTimestamp (beginDate.Value).ToString (SCHEDULE_FORMAT, currentCulture);
				var endDateStr = Toolkit.DateTime_UnixTimestamp.AsUnixTimestamp (endDate.Value).ToString (SCHEDULE_FORMAT, currentCulture);

				FormattedSchedule = string.Format ("event.from_{0}_to_{1}".Translate (), beginDateStr, endDateStr);
			} else if (beginDate.HasValue) {
				var beginDateStr = Toolkit.DateTime_UnixTimestamp.AsUnixTimestamp (beginDate.Value).ToString (SCHEDULE_FORMAT, currentCulture);

				FormattedSchedule = string.Format ("event.begin_at_{0}".Translate (), beginDateStr);
			} else if (endDate.HasValue) {
				var endDateStr = Toolkit.DateTime_UnixTimestamp.AsUnixTimestamp (endDate.Value).ToString (SCHEDULE_FORMAT, currentCulture);

				FormattedSchedule = string.Format ("event.until_{0}".Translate (), endDateStr);
			} else {
				FormattedSchedule = "";
			}
		}

		/// <summary>
		/// The result is loaded lazily and kept in _eventData. This works when the base constructor
		/// calls the override before this class's constructor body runs, and later calls reuse the
		/// same object.
		/// </summary>
		private ActionEventData GetEventData (GameAction action)
		{
			if (_eventData == null) {
				_eventData = action.EventData;
			}
			return _eventData;
		}
	}
}

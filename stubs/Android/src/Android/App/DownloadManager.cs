// Stand-in for Android.App.DownloadManager (Android host): downloads files in the background. Enqueue starts the
// HTTP GET (with the request's headers, through the process's proxy settings) and writes the body to the
// destination file; when it ends, the download's status is Successful or Failed and ActionDownloadComplete is
// broadcast with its id (ContextHost.SendBroadcast). InvokeQuery gives the downloads' status.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Database;

namespace Android.App
{
	public class DownloadManager : Java.Lang.Object
	{
		public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
		public const string ExtraDownloadId = "extra_download_id";
		public const string ColumnStatus = "status";

		public class Request : Java.Lang.Object
		{
			public Request (Android.Net.Uri uri)
			{
				Uri = uri;
				Headers = new List<KeyValuePair<string, string>> ();
				VisibleInDownloadsUi = true;
			}

			public Android.Net.Uri Uri { get; private set; }
			public Android.Net.Uri DestinationUri { get; private set; }
			public List<KeyValuePair<string, string>> Headers { get; private set; }
			public string Title { get; private set; }
			public string Description { get; private set; }
			public bool VisibleInDownloadsUi { get; private set; }
			public DownloadVisibility NotificationVisibility { get; private set; }
			/// <summary>
			/// Title, description, visibility, notification visibility and allowed network types
			/// are only stored; nothing here shows a notification or checks the network, as Android
			/// does.
			/// </summary>
			public DownloadNetwork AllowedNetworkTypes { get; private set; }

			public Request AddRequestHeader (string header, string value) { Headers.Add (new KeyValuePair<string, string> (header, value)); return this; }
			public Request SetDestinationUri (Android.Net.Uri uri) { DestinationUri = uri; return this; }
			public Request SetTitle (string title) { Title = title; return this; }
			public Request SetDescription (string description) { Description = description; return this; }
			public Request SetVisibleInDownloadsUi (bool isVisible) { VisibleInDownloadsUi = isVisible; return this; }
			public Request SetNotificationVisibility (DownloadVisibility visibility) { NotificationVisibility = visibility; return this; }
			public Request SetAllowedNetworkTypes (DownloadNetwork flags) { AllowedNetworkTypes = flags; return this; }
		}

		public class Query : Java.Lang.Object
		{
			internal long[] Ids { get; private set; }

			public Query SetFilterById (params long[] ids)
			{
				Ids = ids;
				return this;
			}
		}

		class Download
		{
			public long Id;
			public Request Request;
			public DownloadStatus Status;
		}

		static readonly HttpClient _http = new HttpClient ();
		readonly ContextHost _host;
		readonly List<Download> _downloads = new List<Download> ();
		long _nextId = 1;

		internal DownloadManager (ContextHost host)
		{
			_host = host;
		}

		public long Enqueue (Request request)
		{
			Download download;
			lock (_downloads) {
				download = new Download { Id = _nextId++, Request = request, Status = DownloadStatus.Pending };
				_downloads.Add (download);
			}
			Task.Run (() => Run (download));
			return download.Id;
		}

		/// <summary>
		/// A download goes Pending, Running, then Successful or Failed; unlike Android, there are
		/// no retries and Paused is never set.
		/// </summary>
		async Task Run (Download download)
		{
			download.Status = DownloadStatus.Running;
			var status = DownloadStatus.Failed;
			try {
				using (var message = new HttpRequestMessage (HttpMethod.Get, download.Request.Uri.ToString ())) {
					foreach (var header in download.Request.Headers)
						message.Headers.TryAddWithoutValidation (header.Key, header.Value);
					using (var response = await _http.SendAsync (message)) {
						if (response.IsSuccessStatusCode) {
							var path = new Uri (download.Request.DestinationUri.ToString ()).LocalPath;
							Directory.CreateDirectory (Path.GetDirectoryName (path));
							using (var file = File.Create (path))
								await response.Content.CopyToAsync (file);
							status = DownloadStatus.Successful;
						}
					}
				}
			} catch (Exception e) when (e is HttpRequestException || e is IOException || e is TaskCanceledException || e is UriFormatException) {
			}
			download.Status = status;
			_host.SendBroadcast (new Intent (ActionDownloadComplete).PutExtra (ExtraDownloadId, download.Id));
		}

		public ICursor InvokeQuery (Query query)
		{
			lock (_downloads) {
				var rows = _downloads.Where (d => query.Ids == null || query.Ids.Contains (d.Id))
					.Select (d => new object[] { (int)d.Status }).ToList ();
				// The cursor has only the status column, where Android's also carries columns such
				// as the local URI and the failure reason.
				return new Cursor (new[] { ColumnStatus }, rows);
			}
		}

		class Cursor : Java.Lang.Object, ICursor
		{
			readonly string[] _columns;
			readonly List<object[]> _rows;
			int _position = -1;

			public Cursor (string[] columns, List<object[]> rows)
			{
				_columns = columns;
				_rows = rows;
			}

			public bool MoveToFirst ()
			{
				_position = 0;
				return _rows.Count > 0;
			}

			public int GetColumnIndex (string columnName)
			{
				return Array.IndexOf (_columns, columnName);
			}

			public int GetInt (int columnIndex)
			{
				return Convert.ToInt32 (_rows [_position] [columnIndex]);
			}
		}
	}

	public enum DownloadStatus
	{
		Pending = 1,
		Running = 2,
		Paused = 4,
		Successful = 8,
		Failed = 16
	}

	public enum DownloadVisibility
	{
		Visible = 0,
		VisibleNotifyCompleted = 1,
		Hidden = 2
	}

	[Flags]
	public enum DownloadNetwork
	{
		Mobile = 1,
		Wifi = 2
	}
}

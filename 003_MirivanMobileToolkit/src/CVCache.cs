using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.Cryptography;
using System.Text;
using Android.Content;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// Keeps downloaded resources in a folder, one file per URL named by NameGeneratorFunction, and the
	/// latest ones in memory up to the size limit (in bytes).
	/// </summary>
	public class CVCache
	{
		static readonly HttpClient _httpClient = new HttpClient ();

		readonly string _basePath;
		readonly long _sizeLimit;
		readonly Dictionary<string, byte[]> _inMemory = new Dictionary<string, byte[]> ();
		readonly Queue<string> _inMemoryOrder = new Queue<string> ();
		long _inMemorySize;
		readonly BehaviorSubject<long> _cacheDirectorySizeSubj;

		public static CVCache SharedCache { get; set; }

		public CVCache (Context context, long sizeLimit)
		{
			_basePath = Path.Combine (context.GetExternalFilesDir (null).AbsolutePath, "ecommunity", "cache");
			_sizeLimit = sizeLimit;
			NameGeneratorFunction = DefaultName;
			_cacheDirectorySizeSubj = new BehaviorSubject<long> (0);
			RefreshCacheSize ();
		}

		/// <summary>
		/// Maps a URL to its file name in the cache. The default is the lowercase hex MD5 of the URL (UTF-8)
		/// followed by the extension of the URL's path, e.g. ".../a.png" gives "&lt;md5&gt;.png".
		/// </summary>
		public Func<string, string> NameGeneratorFunction { get; set; }

		static string DefaultName (string url)
		{
			Uri uri;
			var path = Uri.TryCreate (url, UriKind.Absolute, out uri) ? uri.AbsolutePath : url.Split ('?', '#') [0];
			return Convert.ToHexString (MD5.HashData (Encoding.UTF8.GetBytes (url))).ToLowerInvariant () + Path.GetExtension (path);
		}

		/// <summary>
		/// The cache folder, made again if it was deleted.
		/// </summary>
		public string CachePath {
			get {
				Directory.CreateDirectory (_basePath);
				return _basePath;
			}
		}

		public string CachePathForUrl (string url)
		{
			return Path.Combine (CachePath, NameGeneratorFunction (url));
		}

		/// <summary>
		/// The folder's size, measured now.
		/// </summary>
		public long CacheDirectorySize {
			get {
				RefreshCacheSize ();
				return _cacheDirectorySizeSubj.Value;
			}
		}

		public IObservable<long> CacheDirectorySizeObs {
			get { return _cacheDirectorySizeSubj; }
		}

		public void RefreshCacheSize ()
		{
			var size = Directory.Exists (_basePath)
				? new DirectoryInfo (_basePath).EnumerateFiles ("*", SearchOption.AllDirectories).Sum (f => f.Length)
				: 0L;
			_cacheDirectorySizeSubj.OnNext (size);
		}

		public void ClearInMemoryCache ()
		{
			lock (_inMemory) {
				_inMemory.Clear ();
				_inMemoryOrder.Clear ();
				_inMemorySize = 0;
			}
		}

		/// <summary>
		/// Gives the resource of the URL once, from memory, else from its cache file, else downloaded into
		/// its cache file; fails when the download fails.
		/// </summary>
		public IObservable<CVCacheResult> ResourceForUrlAsync (string url)
		{
			return Observable.FromAsync (async ct => {
				var path = CachePathForUrl (url);
				byte[] data;
				lock (_inMemory) {
					if (_inMemory.TryGetValue (url, out data)) {
						return new CVCacheResult (path, data, url);
					}
				}
				if (File.Exists (path)) {
					data = File.ReadAllBytes (path);
				} else {
					data = await _httpClient.GetByteArrayAsync (url, ct);
					var tmpPath = path + ".download";
					File.WriteAllBytes (tmpPath, data);
					File.Move (tmpPath, path, true);
					_cacheDirectorySizeSubj.OnNext (_cacheDirectorySizeSubj.Value + data.Length);
				}
				KeepInMemory (url, data);
				return new CVCacheResult (path, data, url);
			});
		}

		void KeepInMemory (string url, byte[] data)
		{
			lock (_inMemory) {
				if (data.Length > _sizeLimit || _inMemory.ContainsKey (url)) {
					return;
				}
				_inMemory [url] = data;
				_inMemoryOrder.Enqueue (url);
				_inMemorySize += data.Length;
				// The oldest entries leave first.
				while (_inMemorySize > _sizeLimit) {
					var oldest = _inMemoryOrder.Dequeue ();
					_inMemorySize -= _inMemory [oldest].Length;
					_inMemory.Remove (oldest);
				}
			}
		}
	}
}

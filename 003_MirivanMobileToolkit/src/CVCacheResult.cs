/*
 * Carries the outcome of one caching attempt: a path or data on success, or an exception on
 * failure.
 */
using System;

namespace Mirivan.Mobile.Toolkit
{
	public class CVCacheResult
	{
		public CVCacheResult (string cachePath = null, byte[] cachedData = null, string url = null, Exception failureReason = null)
		{
			this.CachePath = cachePath;
			this.CachedData = cachedData;
			this.Url = url;
			this.FailureReason = failureReason;
		}

		public string CachePath { get; set; }
		public byte[] CachedData { get; set; }
		public string Url { get; set; }

		public Exception FailureReason { get; set; }

		/// <summary>
		/// Failure results carry no path or data, so callers can check FailureReason for non-null.
		/// </summary>
		public static CVCacheResult FailedResult(Exception failureReason, string url = null)
		{
			return new CVCacheResult (null, null, url, failureReason);
		}
	}
}

/*
 * Snapshot of count-based caching progress that outside code cannot change, where each step raises
 * Received by one toward Total.
 */
using System;

namespace Mirivan.Mobile.Toolkit
{
	public class CVCacheProgression
	{
		public CVCacheResult LastCacheResult {
			get ;
			protected set;
		}

		public long Received {
			get ;
			protected set;
		}

		public long Total {
			get ;
			protected set;
		}

		/// <summary>
		/// Fraction of items received, e.g. 3 of 4 gives 0.75; a Total of zero gives NaN or
		/// infinity rather than throwing.
		/// </summary>
		public float Progress {
			get {
				return (float)this.Received / (float)this.Total;
			}
		}

		public long Remaining {
			get {
				return this.Total - this.Received;
			}
		}

		public CVCacheProgression (CVCacheResult lastCacheResult = null, long received = 0L, long total = 1L)
		{
			this.LastCacheResult = lastCacheResult;
			this.Received = received;
			this.Total = total;
		}

		/// <summary>
		/// Returns a new object with Received one higher; a null argument keeps the previous
		/// result.
		/// </summary>
		public CVCacheProgression IncrementalCopy(CVCacheResult lastCacheResult = null)
		{
			return new CVCacheProgression (lastCacheResult ?? this.LastCacheResult, this.Received + 1, this.Total);
		}
	}
}

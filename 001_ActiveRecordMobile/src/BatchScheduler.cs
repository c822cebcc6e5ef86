/*
 * Pages a table query into fixed-size batches cached in a small set of slots, fetching a batch
 * from the database only when one of its elements is requested. The total length is counted once
 * at construction and capped by a positive limit. Subclasses decide which slot a newly loaded
 * batch replaces.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using SQLite;

namespace ActiveRecord.Mobile {

	public abstract class BatchScheduler<T> where T: new()
	{
		protected TableQuery<T> _query;

		protected int _batchSize;

		protected int _batchesNumber;

		protected int _length;

		protected int _limit;

		protected T[][] _batches;

		/// <summary>
		/// Batch number held in each slot of _batches, or -1 when the slot is empty.
		/// </summary>
		protected int[] _loadedBatchesNumber;

		protected abstract int LoadBatch(int batchNum);

		public BatchScheduler (TableQuery<T> query, int batchSize, int batchesNumber, int limit)
		{
			_query = query;
			_batchSize = batchSize;
			_batchesNumber = batchesNumber;
			int count = query.Count ();
			_length = (limit > 0 && limit <= count) ? limit : count;
			_limit = limit;

			Reset ();
		}

		public int Count()
		{
			return _length;
		}

		public T ElementAt(int index)
		{
			// With a batch size of 20, index 45 lands in batch 2 at offset 5.
			var batchIndex = index / _batchSize;
			var localIndex = index % _batchSize;

			var arrayIndex = LoadBatchIfNeeded (batchIndex);

			return _batches [arrayIndex] [localIndex];
		}

		public List<T> ToList()
		{
			var query = _query;
			if (_limit > 0) {
				query = _query.Take (_limit);
			}
			return query.ToList ();
		}

		int LoadBatchIfNeeded(int batchNum)
		{
			int existIndex = -1;

			if ((existIndex = IndexOfLoadedBatch(batchNum)) < 0) {
				return LoadBatch (batchNum);
			}

			return existIndex;
		}

		protected T[] BatchAtIndex(int batchNum)
		{
			var skip = batchNum * _batchSize;
			var toTake = _batchSize;

			// Trims the final batch: with a length of 45 and a size of 20, batch 2 skips 40 and
			// takes 5.
			if ((skip + toTake) > _length)
				toTake = _length - skip;

			return _query.Skip (skip).Take (toTake).ToArray ();
		}

		int IndexOfLoadedBatch(int batchNum)
		{
			for (int i = 0;i < _loadedBatchesNumber.Length;i++) {
				if (_loadedBatchesNumber [i] == batchNum) {
					return i;
				}
			}

			return -1;
		}

		void InitializeLoadedBatchesNumber()
		{
			for (int i = 0;i < _loadedBatchesNumber.Length;i++) {
				_loadedBatchesNumber [i] = -1;
			}
		}

		public void Reset()
		{
			_batches = new T[_batchesNumber][];
			_loadedBatchesNumber = new int[_batchesNumber];
			InitializeLoadedBatchesNumber ();
		}
	}
}

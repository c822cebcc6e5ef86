/*
 * Replaces cached batches in round-robin order. The cursor starts at -1 and wraps to 0 after the
 * last slot, so with 3 slots, loads fill slots 0, 1 and 2, then overwrite 0.
 */
using SQLite;

namespace ActiveRecord.Mobile {
	public class FIFOBatchScheduler<T> : BatchScheduler<T> where T: new()
	{
		int _current;

		public FIFOBatchScheduler (TableQuery<T> query, int batchSize, int batchesNumber, int limit) : base (query, batchSize, batchesNumber, limit)
		{
			_current = -1;
		}

		protected override int LoadBatch(int batchNum)
		{
			//FIFO ALGO

			_current++;

			if (_current == _batchesNumber) {
				_current = 0;
			}

			var batch = BatchAtIndex (batchNum);

			_batches [_current] = batch;
			_loadedBatchesNumber [_current] = batchNum;

			return _current;
		}
	}
}

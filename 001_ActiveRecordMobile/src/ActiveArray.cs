/*
 * Exposes the rows of a SQLite TableQuery as an indexable, enumerable collection whose elements
 * are read through a FIFOBatchScheduler in batches of the given size. The indexer, ToList and both
 * enumeration paths all hand off to that one scheduler. The class is also its own enumerator, with
 * one cursor shared by MoveNext and Current. Disposing it disposes the query's connection, so
 * enumeration must finish before Dispose.
 */
namespace ActiveRecord.Mobile
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using SQLite;

    ///	<summary>
    /// Array of T objects. Fetches the required objects on demand in batch mode.
    /// </summary>
    [Obsolete("Buggy. Do. Not. Use.")]
    public class ActiveArray<T> : IEnumerable<T>, IEnumerator<T> where T : new()
    {
        /// <summary>
        /// Cursor for the self-enumerator; -1 means before the first element, so the first MoveNext
        /// lands on index 0.
        /// </summary>
        int _current;
        BatchScheduler<T> _scheduler;
        IDisposable _connectionToken;

        /// <summary>
        /// Set once in the constructor from the scheduler; MoveNext and GetEnumerator ask the
        /// scheduler again rather than reading this value.
        /// </summary>
        public int Count { get; set; }

        public ActiveArray(TableQuery<T> query, int batchSize, int take = 0)
        {
            _current = -1;
            _scheduler = new FIFOBatchScheduler<T>(query, batchSize, 3, take);
            _connectionToken = query.Connection;
            this.Count = _scheduler.Count();
        }

        public T this[int index]
        {
            get
            {
                return _scheduler.ElementAt(index);
            }
        }

        public List<T> ToList()
        {
            return _scheduler.ToList();
        }

        #region IEnumerable implementation
        public IEnumerator<T> GetEnumerator()
        {
            // Returns a separate iterator, so disposing it at the end of a foreach leaves
            // this array and its connection open.
            for (int i = 0; i < _scheduler.Count(); i++)
            {
                yield return _scheduler.ElementAt(i);
            }
        }
        #endregion
        #region IEnumerable implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region IEnumerator implementation
        public bool MoveNext()
        {
            _current++;
            return (_current < _scheduler.Count());
        }

        public void Reset()
        {
            _current = -1;
            // Both the cursor and the scheduler are reset, so they start the next pass together.
            _scheduler.Reset();
        }

        public object Current
        {
            get
            {
                return _scheduler.ElementAt(_current);
            }
        }

        T IEnumerator<T>.Current
        {
            get
            {
                return _scheduler.ElementAt(_current);
            }
        }
        #endregion

        #region IDisposable implementation
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The connection belongs to the query passed to the constructor, so this disposes
                // it for anything else sharing that query.
                _connectionToken.Dispose();
            }
        }
        #endregion
    }
}

// Stand-in for ReactiveUI.ReactiveList<T> and IReadOnlyReactiveList<T> (ReactiveUI 6): a list reporting its changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Subjects;

namespace ReactiveUI
{
	public interface IReadOnlyReactiveList<out T> : IReadOnlyList<T>
	{
		IObservable<NotifyCollectionChangedEventArgs> Changed { get; }
	}

	/// <summary>
	/// Only changes to the list itself are reported. ReactiveUI's ReactiveList can also track its
	/// items' own property changes through ChangeTrackingEnabled and ItemChanged, which this stub
	/// does not have.
	/// </summary>
	public class ReactiveList<T> : IList<T>, IReadOnlyReactiveList<T>, INotifyCollectionChanged, INotifyPropertyChanged
	{
		readonly List<T> _items;
		readonly Subject<NotifyCollectionChangedEventArgs> _changed = new Subject<NotifyCollectionChangedEventArgs> ();
		readonly Subject<int> _countChanged = new Subject<int> ();
		readonly Subject<bool> _isEmptyChanged = new Subject<bool> ();

		public ReactiveList () : this (null)
		{
		}

		public ReactiveList (IEnumerable<T> initialContents)
		{
			_items = initialContents == null ? new List<T> () : new List<T> (initialContents);
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;
		public event PropertyChangedEventHandler PropertyChanged;

		// Each change, after it is made.
		public IObservable<NotifyCollectionChangedEventArgs> Changed => _changed;
		// The new count, each time it changes.
		public IObservable<int> CountChanged => _countChanged;
		// The new emptiness, each time it changes.
		public IObservable<bool> IsEmptyChanged => _isEmptyChanged;

		public bool IsEmpty => _items.Count == 0;
		public int Count => _items.Count;
		public bool IsReadOnly => false;

		public T this [int index] {
			get { return _items [index]; }
			set {
				var old = _items [index];
				_items [index] = value;
				Notify (0, new NotifyCollectionChangedEventArgs (NotifyCollectionChangedAction.Replace, value, old, index));
			}
		}

		public void Add (T item)
		{
			Insert (_items.Count, item);
		}

		public void Insert (int index, T item)
		{
			_items.Insert (index, item);
			Notify (-1, new NotifyCollectionChangedEventArgs (NotifyCollectionChangedAction.Add, item, index));
		}

		public void AddRange (IEnumerable<T> collection)
		{
			InsertRange (_items.Count, collection);
		}

		public void InsertRange (int index, IEnumerable<T> collection)
		{
			var added = collection.ToList ();
			if (added.Count == 0)
				return;
			_items.InsertRange (index, added);
			Notify (-added.Count, new NotifyCollectionChangedEventArgs (NotifyCollectionChangedAction.Add, added, index));
		}

		public bool Remove (T item)
		{
			var index = _items.IndexOf (item);
			if (index < 0)
				return false;
			RemoveAt (index);
			return true;
		}

		public void RemoveAt (int index)
		{
			var item = _items [index];
			_items.RemoveAt (index);
			Notify (1, new NotifyCollectionChangedEventArgs (NotifyCollectionChangedAction.Remove, item, index));
		}

		public void RemoveAll (IEnumerable<T> items)
		{
			var before = _items.Count;
			foreach (var item in items.ToList ())
				_items.Remove (item);
			if (_items.Count != before)
				Notify (before - _items.Count, new NotifyCollectionChangedEventArgs (NotifyCollectionChangedAction.Reset));
		}

		public void Clear ()
		{
			var before = _items.Count;
			_items.Clear ();
			Notify (before, new NotifyCollectionChangedEventArgs (NotifyCollectionChangedAction.Reset));
		}

		public int IndexOf (T item) => _items.IndexOf (item);
		public bool Contains (T item) => _items.Contains (item);
		public void CopyTo (T[] array, int arrayIndex) => _items.CopyTo (array, arrayIndex);
		public IEnumerator<T> GetEnumerator () => _items.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => _items.GetEnumerator ();

		// removed: how many items the change took away (negative when it added some).
		void Notify (int removed, NotifyCollectionChangedEventArgs args)
		{
			var count = _items.Count;
			var wasEmpty = count + removed == 0;
			// Every notification goes out after the change is made. ReactiveUI's ReactiveList also
			// reports a change before it happens, through Changing and BeforeItemsAdded, which
			// this stub does not have.
			CollectionChanged?.Invoke (this, args);
			_changed.OnNext (args);
			if (removed != 0) {
				PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (nameof (Count)));
				_countChanged.OnNext (count);
			}
			if (wasEmpty != IsEmpty) {
				PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (nameof (IsEmpty)));
				_isEmptyChanged.OnNext (IsEmpty);
			}
		}
	}
}

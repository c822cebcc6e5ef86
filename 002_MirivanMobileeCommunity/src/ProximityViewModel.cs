using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Linq;

using ReactiveUI;
using ReactiveUI.Legacy;
using Mirivan.Mobile.Toolkit;
using ReactiveCommand = ReactiveUI.Legacy.ReactiveCommand;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// View model that allow to order a list of item by proximity to your position,
	/// It observe the user geolocation and fetch the item observable each distance,
	/// then each time this two changed, ordering occured to give you an ordered list of geolocalizable items.
	/// You can implement it by injecting the a collection of items (as observable) and
	/// define and afterHook if necessary.
	/// </summary>
	public class ProximityViewModel<T> : BaseViewModel where T : Geolocalizable
	{
		/// <summary>
		/// Without a geolocator argument one is taken from the container, and a missing one throws
		/// at construction.
		/// </summary>
		public ProximityViewModel (IObservable<IEnumerable<T>> itemsObs, ICVGeolocator geolocator = null, Func<IEnumerable<ProximityElement<T>>, IEnumerable<ProximityElement<T>>> afterOrderingHook = null)
		{
			SetupDependencies (itemsObs, geolocator, afterOrderingHook);

			// Observe the user location and geoloc
			SetupUserLocationObserving ();

			SetupOrdering ();
		}

		#region Properties
		/// <summary>
		/// An action that you can define to make stuff after ordering,
		/// you have the possibility to alter items order, delete some element ...
		/// By default in your VM you should not have any Action code, 
		/// override this method to inject your code.
		/// </summary>
		public Func<IEnumerable<ProximityElement<T>>, IEnumerable<ProximityElement<T>>> AfterOrderingHook { get; set; }
		/// <summary>
		/// Gets the start locating user.
		/// </summary>
		/// <value>The start locating user.</value>
		public ReactiveCommand StartLocatingUser { get; protected set; }
		/// <summary>
		/// Gets the stop locating user.
		/// </summary>
		/// <value>The stop locating user.</value>
		public ReactiveCommand StopLocatingUser { get; protected set; }
		/// <summary>
		/// Gets the ordered items.
		/// </summary>
		/// <value>The ordered items.</value>
		public ReactiveList<ProximityElement<T>> OrderedItems {
			get { return _orderedItems; }
			protected set { this.RaiseAndSetIfChanged (ref _orderedItems, value); }
		}
		/// <summary>
		/// Gets the user position.
		/// </summary>
		/// <value>The user position.</value>
		public CVLocation UserPosition {
			get { return _userPosition; }
			protected set { this.RaiseAndSetIfChanged (ref _userPosition, value); }
		}
		/// <summary>
		/// Gets a value indicating whether this instance is ordering.
		/// </summary>
		/// <value><c>true</c> if this instance is ordering; otherwise, <c>false</c>.</value>
		public bool IsOrdering {
			get { return _isOrdering; }
			protected set { this.RaiseAndSetIfChanged (ref _isOrdering, value); }
		}
		#endregion

		#region Setup

		private void SetupDependencies (IObservable<IEnumerable<T>> itemsObs, ICVGeolocator geolocator, Func<IEnumerable<ProximityElement<T>>, IEnumerable<ProximityElement<T>>> afterOrderingHook)
		{
			AfterOrderingHook = afterOrderingHook;
			_itemsObs = itemsObs.ThrowIfNull ("itemsObs");
			_geolocator = geolocator ?? DI.GetService<ICVGeolocator>().ThrowIfNull("geolocator");
			// Listening asks for 10 metres, but tracking stops at anything within 15 metres, so a
			// reading a little short of the request is accepted.
			_geolocator.DesiredAccuracy = 10.0;
		}

		private void SetupUserLocationObserving ()
		{
			// start to catch user location if not already started, and stop once accurate enough
			StartLocatingUser = new ReactiveCommand ();
			RegisterDisposable (StartLocatingUser);
			// A second start while listening is already active is ignored, so at most one
			// subscription is ever held.
			RegisterDisposable (StartLocatingUser.Where (_ => _geolocationToken == null).Subscribe (_ => {
				_geolocationToken = _geolocator.Listen(0, _geolocator.DesiredAccuracy, false)
					.Do(location =>
						{
							CVLog.Debug("location accuracy : {0}", location.Accuracy);
						})
					.Select (position => new CVLocation(position.Latitude, position.Longitude) { 
						Accuracy = position.Accuracy
					})
					.Subscribe(location =>
					{
						UserPosition = location;

						// Once a fix is within 15 metres, listening stops; UserPosition keeps that
						// last fix until StartLocatingUser runs again.
						if(_geolocationToken != null && location.Accuracy <= 15.0)
						{
							_geolocationToken.Dispose();
							_geolocationToken = null;
						}
					}, ex => {
						CVLog.Warning (ex);
					});
			}));

			// log thrown exceptions (like permission)
			RegisterDisposable(StartLocatingUser.ThrownExceptions.CVCatchAndLogIt(CVLogLevel.Error));

			// stop _locationToken
			StopLocatingUser = new ReactiveCommand ();
			RegisterDisposable (StopLocatingUser);
			// Stopping when nothing is active does nothing.
			RegisterDisposable(StopLocatingUser.Where(_ => _geolocationToken != null).Subscribe (_ => {
				_geolocationToken.Dispose();
				_geolocationToken = null;
			}));
		}

		private void SetupOrdering ()
		{
			OrderedItems = new ReactiveList<ProximityElement<T>>();

			// compute the closed item !
			var toObserve = Observable.CombineLatest (this.WhenAnyValue (self => self.UserPosition),
				               _itemsObs,
				               (CVLocation userPos, IEnumerable<T> items) => new Tuple<CVLocation, IEnumerable<T>> (userPos, items));
			// CombineLatest emits nothing until the items observable emits, and UserPosition may
			// still be null, in which case the list keeps its source order.
			RegisterDisposable (toObserve.Subscribe (tuple => {
				var userPos = tuple.Item1;
				var items = tuple.Item2;

				if (items != null) {
					// ordering
					IsOrdering = true;
					
					// wrap item
					var computedList = items.Select (item =>
						                            new ProximityElement<T> (
							                                 item.DistanceFromLocation(userPos),
							                                 item)).ToList();

					// order
					if(userPos != null)
					{
						// Items at distance -1 mean the distance is unknown; they are placed after
						// every known distance. Any other negative value is dropped from the list.
						var itemsWithKnownDistance = computedList.Where(item => item.Distance >= 0.0).OrderBy(item => item.Distance).ToList();
						var itemsUnknownDistance = computedList.Where(item => item.Distance == -1.0).ToList();
						computedList = new List<ProximityElement<T>>();
						computedList.AddRange(itemsWithKnownDistance);
						computedList.AddRange(itemsUnknownDistance);
					}

					// hook
					if (AfterOrderingHook != null) {
						// The hook sees the list after sorting and may reorder or remove entries;
						// its result is what gets shown.
						computedList = AfterOrderingHook (computedList).ToList();
					}

					OrderedItems.Clear ();
					OrderedItems.AddRangeWP (computedList);
				}
				// When the items are null this reset runs anyway, and OrderedItems keeps its
				// previous contents.
				IsOrdering = false;
			}));
		}
		#endregion

		#region Fields
		private CVLocation _userPosition;
		private ReactiveList<ProximityElement<T>> _orderedItems;
		private bool _isOrdering;
		private ICVGeolocator _geolocator;
		private IDisposable _geolocationToken;
		private IObservable<IEnumerable<T>> _itemsObs;
		#endregion
	}
}

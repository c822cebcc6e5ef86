/*
 * Turns a stream of user positions into the current area, publishing null when no area contains
 * the position. A ReplaySubject of size one lets late subscribers receive the last area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class AreaAwareService : DisposableViewModel
	{
		private IEnumerable<IArea> _areas;
		private IObservable<CVLocation> _userPosObs;
		private ISubject<IArea> _currentAreaSubject;
		
		private bool _started = false;
		
		public AreaAwareService (IEnumerable<IArea> areas, IObservable<CVLocation> userPosObs)
		{
			_areas = areas.ThrowIfNull("areas");
			_userPosObs = userPosObs.ThrowIfNull("userPosObs");
			
			SetupCurrentAreaObs();
		}

		
		#region Public properties
		public IObservable<IArea> CurrentAreaObs { get { return _currentAreaSubject; } }
		#endregion
		
		#region Setup
		private void SetupCurrentAreaObs ()
		{
			_currentAreaSubject = new ReplaySubject<IArea> (1);
			RegisterDisposable (_userPosObs.Subscribe (userPos =>			
			{
				// Positions that arrive while monitoring is stopped are dropped, not kept for
				// later.
				if (!_started)
				{
					return;
				}
			
				var areasMatching = 
					_areas.Where (area => area.ContainsLocation (userPos));
				
				if (areasMatching.Count() == 0)
				{
					_currentAreaSubject.OnNext(null);
					return;
				}
				
				// The lowest Priority value wins: if areas with priority 2 and 0 both contain the
				// position, the one with priority 0 is published.
				var currentArea = areasMatching.OrderBy (area => area.Priority).First ();
				_currentAreaSubject.OnNext(currentArea);
			}));
		}
		#endregion
		
		
		#region Monitoring methods
		public void StartMonitoring()
		{
			_started = true;
		}
		public void StopMonitoring()
		{
			_started = false;
		}
		#endregion
	}
}

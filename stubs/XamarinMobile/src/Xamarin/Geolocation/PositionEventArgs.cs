// Stand-in for Xamarin.Geolocation.PositionEventArgs (Xamarin.Mobile): a new position for a listener.
using System;

namespace Xamarin.Geolocation
{
	public class PositionEventArgs : EventArgs
	{
		public PositionEventArgs (Position position)
		{
			Position = position;
		}

		public Position Position { get; private set; }
	}
}

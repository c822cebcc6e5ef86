// Stand-in for ReactiveUI.ReactiveObject (ReactiveUI 6): a view model base raising property change notifications.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ReactiveUI
{
	/// <summary>
	/// Only the two events are raised, synchronously and each time. Unlike ReactiveUI's
	/// ReactiveObject, this stub has no Changing or Changed observables, and its notifications
	/// cannot be suppressed.
	/// </summary>
	public class ReactiveObject : INotifyPropertyChanged, INotifyPropertyChanging
	{
		public event PropertyChangedEventHandler PropertyChanged;
		public event PropertyChangingEventHandler PropertyChanging;

		internal void OnPropertyChanging (string propertyName)
		{
			PropertyChanging?.Invoke (this, new PropertyChangingEventArgs (propertyName));
		}

		internal void OnPropertyChanged (string propertyName)
		{
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
		}
	}

	public static class IReactiveObjectExtensions
	{
		public static TRet RaiseAndSetIfChanged<TObj, TRet> (this TObj This, ref TRet backingField, TRet newValue, [CallerMemberName] string propertyName = null) where TObj : ReactiveObject
		{
			if (EqualityComparer<TRet>.Default.Equals (backingField, newValue))
				return newValue;
			This.OnPropertyChanging (propertyName);
			backingField = newValue;
			This.OnPropertyChanged (propertyName);
			return newValue;
		}

		public static void RaisePropertyChanging<TObj> (this TObj This, string propertyName) where TObj : ReactiveObject
		{
			This.OnPropertyChanging (propertyName);
		}

		public static void RaisePropertyChanged<TObj> (this TObj This, string propertyName) where TObj : ReactiveObject
		{
			This.OnPropertyChanged (propertyName);
		}
	}
}

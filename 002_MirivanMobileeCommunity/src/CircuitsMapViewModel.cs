/*
 * Turns each list of circuits emitted by an observable into a fresh list of map pins, and tracks
 * which pin is selected through two commands. Each pin carries its title, icons, coordinate, an
 * action that routes to the circuit's detail, and a KML observable that loads nothing until
 * subscribed. Every subscription and command is registered with the base class for disposal.
 */
using System;
using System.Collections.Generic;
using SharpKml.Engine;
using ReactiveUI;
using System.Reactive.Linq;
using System.Windows.Input;
using Mirivan.Mobile.Toolkit;
using System.Linq;
using System.Threading;

namespace Mirivan.Mobile.eCommunity
{

	/// <summary>
	/// Holds one circuit's pin data; every property is set once in the constructor.
	/// </summary>
	public class CircuitPinViewModel : IGeolocalizable
	{
		public CircuitPinViewModel(string title, CVImage pinIcon, CVLocationCoordinate2D coordinate, IObservable<KmlFile> kmlObs, Action navigateToDetail, CVImage locomotionIcon)
		{
			Title = title;
			PinIcon = pinIcon;
			Coordinate = coordinate;
			KmlObs = kmlObs;
			NavigateToDetail = navigateToDetail;
			LocomotionIcon = locomotionIcon;
		}

		public string Title { get; private set; }

		public CVImage PinIcon { get; private set; }

		public CVImage LocomotionIcon { get; private set; }

		public CVLocationCoordinate2D Coordinate { get; private set; }

		public IObservable<KmlFile> KmlObs { get; private set; }

		public Action NavigateToDetail { get; private set; }

		#region IGeolocalizable implementation

		/// <summary>
		/// Latitude and Longitude are read from Coordinate to satisfy IGeolocalizable.
		/// </summary>
		public double Latitude
		{
			get { return Coordinate.Latitude; }
		}

		public double Longitude
		{
			get { return Coordinate.Longitude; }
		}

		#endregion
	}

	public class CircuitsMapViewModel : DisposableViewModel
	{
		CircuitPinViewModel _selectedPin;
		IReadOnlyList<CircuitPinViewModel> _circuitsPins;

		public CircuitsMapViewModel (IObservable<IEnumerable<CircuitViewModel>> circuitViewModelsObs, ITourRouter router = null)
		{
			circuitViewModelsObs.ThrowIfNull("circuitViewModelsObs");
			// The router comes from DI when none is passed, and construction throws if neither
			// source supplies one.
			router = router ?? DI.GetService<ITourRouter>().ThrowIfNull("router");

			SetupPins(circuitViewModelsObs, router);
			SetupSelection();
		}

		public IReadOnlyList<CircuitPinViewModel> CircuitsPins
		{
			get { return _circuitsPins; }
			private set { this.RaiseAndSetIfChanged(ref _circuitsPins, value); }
		}

		public CircuitPinViewModel SelectedPin
		{
			get { return _selectedPin; }
			private set { this.RaiseAndSetIfChanged(ref _selectedPin, value); }
		}

		public ICommand<CircuitPinViewModel> SelectPin
		{
			get ;
			private set;
		}

		public ICommand DeselectSelectedPin
		{
			get;
			private set;
		}

		void SetupPins(IObservable<IEnumerable<CircuitViewModel>> circuitViewModelsObs, ITourRouter router)
		{
			// Starts with an empty list so CircuitsPins is not null before the first emission; the
			// field is set directly, so no change notification is raised for it.
			_circuitsPins = new ReactiveList<CircuitPinViewModel>();

			RegisterDisposable(
				circuitViewModelsObs
					.Select((circuits) => circuits.Select((c) => PinFromCircuit(c, router)).ToList())
					.BindTo(this, self => self.CircuitsPins));
		}

		void SetupSelection()
		{
			var selectPinCommand = ReactiveCommand.Create();
			RegisterDisposable(selectPinCommand);

			// The SelectPin parameter must be a CircuitPinViewModel or null, because it is cast
			// before being bound to SelectedPin.
			RegisterDisposable(selectPinCommand.Cast<CircuitPinViewModel>().BindTo(this, self => self.SelectedPin));
			SelectPin = selectPinCommand.Decorate<CircuitPinViewModel>();

			var deselectPinCommand = ReactiveCommand.Create();
			RegisterDisposable(deselectPinCommand);
			RegisterDisposable(deselectPinCommand.Subscribe((_) => { SelectedPin = null; }));
			DeselectSelectedPin = deselectPinCommand;
		}

		CircuitPinViewModel PinFromCircuit(CircuitViewModel circuitViewModel, ITourRouter router)
		{
			var circuit = circuitViewModel.GetCircuit();

			var title = circuitViewModel.Title;
			// The pin reuses the departure step image, tinted with the circuit's background
			// colour.
			var pinIcon = StepViewModel.PinImageForStepType(StepType.Departure, false, true, CVColor.GreyColor, circuit.BackgroundColor);

			var coordinate = circuitViewModel.Coordinate;

			Action navigateToDetail = () => router.NavigateToCircuit(circuitViewModel, true);

			// A failed KML load becomes a single null KmlFile, so map subscribers receive null
			// instead of an error.
			var kmlObs = DeferedKmlLoadForCircuit(circuit).Catch((Exception _) =>
				{
					return Observable.Return<KmlFile>(null);
				});

			var locomotionIcon = EnDurResources.Images.GetLocomotionImage(circuitViewModel.GetCircuit().LocomotionMode).CreateTintedImageWithColor(circuit.BackgroundColor);

			return new CircuitPinViewModel(title, pinIcon, coordinate, kmlObs, navigateToDetail, locomotionIcon);
		}

		IObservable<KmlFile> DeferedKmlLoadForCircuit(Circuit circuit)
		{
			// Observable.Create defers the load: each subscription starts its own GetKmlFile call,
			// and disposing that subscription cancels its token and unsubscribes.
			return Observable.Create<KmlFile>((o) =>
				{
					var cts = new CancellationTokenSource();
					var disposable = circuit.GetKmlFile(false, cts.Token).Subscribe(o);

					return () =>
					{
						cts.Cancel();
						disposable.Dispose();
					};
				});
		}
	}
}

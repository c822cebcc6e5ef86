/*
 * Drives an ordered list of itinerary steps. One step is selected at a time; next, previous and
 * direct-selection commands move it, and CanSelectNextStep/CanSelectPreviousStep are recomputed
 * after every change. Start and stop commands open and close a position feed. Each step receives
 * that feed, and the first step whose radius contains the user becomes the entered step: it is
 * selected, unlocked and, when a speech synthesizer exists, its instruction is spoken. The
 * constructor assigns Steps before running the setup methods because they read it. All commands
 * and subscriptions are registered with the base class for disposal.
 */
using System;
using System.Collections.Generic;
using Mirivan.Mobile.Toolkit;
using System.Windows.Input;
using ReactiveUI;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using SharpKml.Engine;
using System.Diagnostics;
using Xamarin.Geolocation;
using System.Linq;

namespace Mirivan.Mobile.eCommunity
{
	public class ItineraryViewModel : AnalyticsViewModel
	{
		ItineraryStepViewModel _selectedStep;
		bool _canSelectNextStep;
		bool _canSelectPreviousStep;
		ItineraryStepViewModel _userEnteredStep;
		double _entranceDetectionRadius;
		List<ItineraryStepViewModel> _steps;
		/// <summary>
		/// Null while location is not being tracked; otherwise it holds the position subscription
		/// together with every per-step subscription.
		/// </summary>
		IDisposable _geolocationToken;

		readonly ICVGeolocator _geolocator;
		readonly ICVSpeechSynthesizer _speechSynthesizer;
		/// <summary>
		/// Stays null when the constructor receives no KML observable.
		/// </summary>
		IObservable<KmlFile> _kmlObs;

		public ItineraryViewModel(List<ItineraryStepViewModel> steps, IObservable<KmlFile> kmlObs = null, ICVGeolocator geolocator = null, ICVSpeechSynthesizer speechSynthesizer = null)
		{
			// A geolocator is required, but the speech synthesizer may be null, which turns
			// vocalisation off.
			_geolocator = geolocator ?? DI.GetService<ICVGeolocator>().ThrowIfNull("geolocator");
			_speechSynthesizer = speechSynthesizer ?? DI.GetService<ICVSpeechSynthesizer>();

			Steps = steps.ThrowIfNull("steps");

			SetupKmlObservation(kmlObs);
			SetupSelection();
			SetupNavigation();
			SetupVocalisation();
		}

		/// <summary>
		/// Wraps a single KML file in Observable.Return, so even a null kml gives a non-null KmlObs
		/// that emits null.
		/// </summary>
		public ItineraryViewModel(List<ItineraryStepViewModel> steps, KmlFile kml, ICVGeolocator geolocator = null, ICVSpeechSynthesizer speechSynthesizer = null)
			: this(steps, Observable.Return(kml), geolocator, speechSynthesizer)
		{
		}
		
		public List<ItineraryStepViewModel> Steps
		{
			get { return _steps; }
			private set { this.RaiseAndSetIfChanged(ref _steps, value); }
		}
		
		public ItineraryStepViewModel SelectedStep
		{
			get { return _selectedStep; }
			private set { this.RaiseAndSetIfChanged(ref _selectedStep, value); }
		}
		
		public bool CanSelectNextStep
		{
			get { return _canSelectNextStep; }
			private set { this.RaiseAndSetIfChanged(ref _canSelectNextStep, value); }
		}
		
		public bool CanSelectPreviousStep
		{
			get { return _canSelectPreviousStep; }
			private set { this.RaiseAndSetIfChanged(ref _canSelectPreviousStep, value); }
		}

		public ItineraryStepViewModel UserEnteredStep
		{
			get { return _userEnteredStep; }
			private set { this.RaiseAndSetIfChanged(ref _userEnteredStep, value); }
		}

		public ICommand SelectNextStep { get; private set; }

		public ICommand SelectPreviousStep { get; private set; }
		
		public ICommand<ItineraryStepViewModel> SelectStep { get; private set; }

		public ICommand StartUpdatingUserLocation { get; private set; }

		public ICommand StopUpdatingUserLocation { get; private set; }

		public ICommand StopSpeakingUserInstruction { get; private set; }

		public IObservable<KmlFile> KmlObs
		{
			get { return _kmlObs; }
		}

		/// <summary>
		/// Returns one coordinate per step in list order, including steps whose Location is not
		/// valid.
		/// </summary>
		public CVLocationCoordinate2D[] GetRoutingPath()
		{
			return Steps.Select(step => step.Location.Coordinate).ToArray();
		}

		/// <summary>
		/// Normally returns (selected, next); on the last step it returns (previous, last). With
		/// steps A, B, C: selecting A gives (A, B), and selecting C gives (B, C). With a single
		/// step A the result is (null, A).
		/// </summary>
		public Tuple<ItineraryStepViewModel, ItineraryStepViewModel> GetStepsToZoomOn()
		{
			ItineraryStepViewModel previous = null;
			ItineraryStepViewModel next = null;

			if (IsLastStep(SelectedStep))
			{
				previous = GetPreviousStep();
				next = SelectedStep;
			}
			else
			{
				previous = SelectedStep;
				next = GetNextStep();
			}

			return Tuple.Create(previous, next);
		}

		ItineraryStepViewModel GetNextStep()
		{
			ItineraryStepViewModel result = null;
			// IndexOf returns -1 for a step not in the list, so the next step is then Steps[0],
			// while GetPreviousStep computes -2 and returns null.
			int index = Steps.ToList().IndexOf(SelectedStep) + 1;

			if (index < Steps.Count)
				result = Steps[index];

			return result;
		}

		ItineraryStepViewModel GetPreviousStep()
		{
			ItineraryStepViewModel result = null;
			int index = Steps.ToList().IndexOf(SelectedStep) - 1;

			if (index >= 0)
				result = Steps[index];

			return result;
		}

		bool IsLastStep(ItineraryStepViewModel step)
		{
			// Compares with ==, so this is a reference check unless the step type overloads the
			// operator.
			return Steps.Last() == step;
		}

		void SetupKmlObservation(IObservable<KmlFile> kmlObs)
		{
			if (kmlObs != null)
			{
				// A load error is logged and replaced by a single null KmlFile, which ends the
				// sequence.
				_kmlObs = kmlObs.Catch((Exception ex) =>
				{
					CVLog.Warning("Error loading kml : {0}", ex);

					return Observable.Return<KmlFile>(null);
				});
			}
		}

		void SetupSelection()
		{
			// Selection is enabled only while Steps is non-null and non-empty; because Steps is
			// set only in the constructor, this value does not change afterwards.
			IObservable<bool> isSelectionEnabledObs =
				this.WhenAnyValue(self => self.Steps).Select((steps) =>
					steps != null && steps.Count > 0);

			var canSelectNextStepObs =
				Observable.CombineLatest(
					isSelectionEnabledObs,
					this.WhenAnyValue(self => self.CanSelectNextStep),
					(canSelect, canSelectNext) => canSelect && canSelectNext);
			
			var canSelectPreviousStepObs =
				Observable.CombineLatest(
					isSelectionEnabledObs,
					this.WhenAnyValue(self => self.CanSelectPreviousStep),
					(canSelect, canSelectPrevious) => canSelect && canSelectPrevious);
			
			var nextStepCommand = ReactiveCommand.Create(canSelectNextStepObs);
			RegisterDisposable(nextStepCommand);
			SelectNextStep = nextStepCommand;

			var previousStepCommand = ReactiveCommand.Create(canSelectPreviousStepObs);
			RegisterDisposable(previousStepCommand);
			SelectPreviousStep = previousStepCommand;

			var stepSelectionCommand = ReactiveCommand.Create(isSelectionEnabledObs);
			RegisterDisposable(stepSelectionCommand);
			SelectStep = stepSelectionCommand.Decorate<ItineraryStepViewModel>();

			// With no steps, the commands exist but nothing is bound to them and SelectedStep
			// stays null; they also stay disabled because isSelectionEnabledObs is false.
			if (Steps.Count > 0)
			{
				SelectedStep = Steps[0];

				// WhereNotNull keeps the selection at the ends, so Next on the last step leaves it
				// unchanged.
				RegisterDisposable(nextStepCommand.Select(_ => GetNextStep()).WhereNotNull().BindTo(this, self => self.SelectedStep));
				RegisterDisposable(previousStepCommand.Select(_ => GetPreviousStep()).WhereNotNull().BindTo(this, self => self.SelectedStep));
				// Example with three steps: index 0 gives next true and previous false, index 1
				// gives both true, and index 2 gives next false and previous true.
				RegisterDisposable(
					this.WhenAnyValue(self => self.SelectedStep)
						.WhereNotNull()
						.Select(selectedStep => Steps.ToList().IndexOf(selectedStep))
						.Subscribe((index) =>
					{
						CanSelectNextStep = index < Steps.Count - 1;
						CanSelectPreviousStep = index > 0;
					}));

				// A step outside the list is still accepted; its index of -1 gives
				// CanSelectNextStep true and CanSelectPreviousStep false.
				RegisterDisposable(stepSelectionCommand.Cast<ItineraryStepViewModel>().BindTo(this, self => self.SelectedStep));
			}
		}

		void SetupNavigation()
		{
			var startUpdatingUserLocationCommand = ReactiveCommand.Create();
			RegisterDisposable(startUpdatingUserLocationCommand);
			StartUpdatingUserLocation = startUpdatingUserLocationCommand;

			// The null-token guard makes Start do nothing while tracking is already running.
			RegisterDisposable(startUpdatingUserLocationCommand.Where(_ => _geolocationToken == null).Subscribe(_ =>
			{
				var userLocationObs = _geolocator
					.Listen(1, _geolocator.DesiredAccuracy, false)
					.Select((position) => new CVLocation(position.Latitude, position.Longitude));

				// The "0.#" format keeps at most one decimal, so 12.34 becomes "12.3" and 12.0
				// becomes "12". A single formatter is shared by every step.
				var formatter = new CVDistanceFormatter(CVDistanceUnitSystem.Metric, "0.#", false);
				formatter.IncludePreposition = true;

				var stepTokens = new CompositeDisposable();
				foreach (var step in Steps)
				{
					// These subscriptions are released together with the position subscription
					// when location updates are stopped.
					stepTokens.Add(step.SetUserLocationObs(userLocationObs, formatter));
				}

				_geolocationToken = userLocationObs.Subscribe(userLocation =>
				{
					// The first step in list order that is inside its radius wins, not the nearest
					// one; steps without a valid location are skipped.
					var nextStepInRange = Steps.FirstOrDefault<ItineraryStepViewModel>((step) =>
						step.Location.IsValid && step.Location.DistanceFromLocation(userLocation) <= step.EnterDetectionRadius);

					if (nextStepInRange != null)
					{
						// This runs on every position update inside a step, so Unlock repeats each
						// time, but UserEnteredStep only raises a change when the step differs.
						UserEnteredStep = nextStepInRange;
						SelectedStep = UserEnteredStep;
						UserEnteredStep.Unlock();
					}
				}, CVLog.Debug);
				// Combining the two lets a single Dispose in Stop release both the position feed
				// and the per-step subscriptions.
				_geolocationToken = new CompositeDisposable(_geolocationToken, stepTokens);
			}));
			// Exceptions thrown while the start command runs are logged as warnings.
			RegisterDisposable(startUpdatingUserLocationCommand.ThrownExceptions.CVCatchAndLogIt(CVLogLevel.Warning));

			var stopUpdatingUserLocationCommand = ReactiveCommand.Create();
			RegisterDisposable(stopUpdatingUserLocationCommand);
			StopUpdatingUserLocation = stopUpdatingUserLocationCommand;

			RegisterDisposable(stopUpdatingUserLocationCommand.Where(_ => _geolocationToken != null).Subscribe(_ =>
			{
				// Disposes the position subscription and the per-step subscriptions made when
				// starting.
				_geolocationToken.Dispose();
				// Resetting the token to null lets a later Start subscribe again.
				_geolocationToken = null;
			}));
		}

		void SetupVocalisation()
		{
			if (_speechSynthesizer != null)
			{
				// Each change of UserEnteredStep to a non-null step speaks that step's instruction
				// text once.
				RegisterDisposable(this.WhenAnyValue(self => self.UserEnteredStep)
					.WhereNotNull()
					.Select(step => step.Instruction.ToString())
					.Subscribe((instruction) => _speechSynthesizer.Speak(instruction, null)));
			}

			var stopSpeakingUserInstructionCommand = ReactiveCommand.Create();
			RegisterDisposable(stopSpeakingUserInstructionCommand);
			StopSpeakingUserInstruction = stopSpeakingUserInstructionCommand;

			// Stop acts only while speech is in progress, and ends speech at a word boundary.
			RegisterDisposable(stopSpeakingUserInstructionCommand.Where(_ => _speechSynthesizer != null && _speechSynthesizer.IsSpeaking).Subscribe(_ =>
			{
				_speechSynthesizer.StopSpeaking(CVSpeechBoundary.Word);
			}));
		}
	}
}

/*
 * Builds and maintains the ordered list of step view models for a circuit, and tracks which step
 * is selected, which is current and which comes next. The constructor stores dependencies, builds
 * the linked step list, wires the selection commands to the tour router, and then watches
 * CurrentStepVM. Whenever a non-null current step is set, it is unlocked, the next step is
 * computed if any step is still locked, the current and next flags are refreshed on every step,
 * and the guidance steps are rebuilt between current and next. SetupSteps must run before
 * SetupCurrentStep, because the latter reads Steps.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Java.Util;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using Splat;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class StepsViewModel : BaseViewModel
	{
		string _circuitTitle;
		Circuit _circuit;
		ITourRouter _router;
		IObservable<CVLocation> _userPositionObs;
		CircuitDesignViewModel _circuitDesignVM;
		StepViewModel _selectedStep;
		StepViewModel _currentStepVM;

		public StepsViewModel (
			Circuit circuit,
			CircuitDesignViewModel circuitDesignVM,
			IObservable<CVLocation> userPositionObs,
			StepViewModel currentStepVM,
			ITourRouter router = null)
		{
			// Dependencies are stored first because every later setup step reads _circuit and the
			// other fields.
			SetupDependencies (circuit, circuitDesignVM, userPositionObs, currentStepVM, router);

			CircuitTitle = circuit.Title;

			SetupSteps ();
			SetupSelection ();
			SetupSeparatorColor ();
			SetupCurrentStep ();
		}

		//=========================================================================
		#region Public API

		public string CircuitTitle {
			get { return _circuitTitle; }
			protected set { this.RaiseAndSetIfChanged (ref _circuitTitle, value);}
		}

		public CVColor SeparatorColor { get; protected set; }

		public IObservable<CVLocation> UserPositionObs {
			get { return _userPositionObs; }
		}

		public ReactiveList<StepViewModel> Steps { get; protected set; }

		public ReactiveCommand SelectStepCommand { get; protected set; }

		public ReactiveCommand SelectStepAtIndexCommand { get; protected set; }

		public ReactiveCommand DeselectSelectedStepCommand { get; protected set; }

		public StepViewModel SelectedStep {
			get { return _selectedStep; }
			protected set { this.RaiseAndSetIfChanged (ref _selectedStep, value); }
		}

		public StepViewModel CurrentStepVM {
			get { return _currentStepVM; }
			set { this.RaiseAndSetIfChanged (ref _currentStepVM, value); }
		}

		public StepViewModel NextStepVM { get; protected set; }

		/// <summary>
		/// When the need to show the route button exists, an observable should be provided to allow the 
		/// viewmodel to decide if the button is shown or not.
		/// </summary>
		public void SetStepsShowRouteButtonObs (IObservable<bool> showRouteButtonObs)
		{
			if (Steps != null)
				Steps.ForEach (step => {
					step.SetShowRouteButtonObs(showRouteButtonObs);
				});
		}

		#endregion

		//=========================================================================
		#region Setup

		void SetupSeparatorColor ()
		{
			SeparatorColor = _circuit.BackgroundColor.ColorWithAlpha (0.5f);
		}

		void SetupDependencies (Circuit circuit, CircuitDesignViewModel circuitDesignVM, IObservable<CVLocation> userPositionObs, StepViewModel currentStepVM, ITourRouter router)
		{
			_circuit = Assert.ThrowIfNull (circuit, "circuit");
			// An explicit router takes precedence; otherwise one is resolved from DI, and
			// construction throws if neither exists.
			_router = router ?? Assert.ThrowIfNull(DI.GetService<ITourRouter>(), "router");
			_userPositionObs = Assert.ThrowIfNull (userPositionObs, "userPositionObs");
			_circuitDesignVM = Assert.ThrowIfNull (circuitDesignVM, "circuitDesignVM");

			// Set before SetupSteps so that the existing current view model is reused in Steps
			// rather than duplicated.
			CurrentStepVM = currentStepVM;
		}

		void SetupSteps ()
		{
			// Guidance steps are left out here and only inserted later, between the current and
			// next steps.
			var steps =
				_circuit.Steps
					.Where (step => !(step.Type == StepType.Guidance))
					.OrderBy (step => step.Order)
					.Select (step => {
						if (CurrentStepVM != null && step.Id == CurrentStepVM.Id)
							return CurrentStepVM;

						return new StepViewModel (step, _circuit, _circuitDesignVM, _userPositionObs);
					})
					.Aggregate (new List<StepViewModel>(), (currentSteps,curStep) => {
						if (currentSteps.Count > 0)
							currentSteps.Last().NextStepVM = curStep;
						currentSteps.Add (curStep);
						return currentSteps;
					});
			if (steps.Count > 1)
				steps.Last().NextStepVM = steps.First();
			
			// Steps are disposed together with this view model.
			steps.ForEach(RegisterDisposable);
			
			Steps = new ReactiveList<StepViewModel> (steps);
		}

		void SetupSelection ()
		{
			SelectStepCommand = new ReactiveCommand ();
			RegisterDisposable (SelectStepCommand);
			// Do runs before Subscribe, so SelectedStep is already updated when the router
			// navigates.
			RegisterDisposable (
				SelectStepCommand
					.Cast <StepViewModel>()
					.Do (step => SelectedStep = step)
					.Subscribe (stepVM => {
						_router.NavigateToStep(stepVM, true);
					})
			);

			SelectStepAtIndexCommand = new ReactiveCommand ();
			RegisterDisposable (SelectStepAtIndexCommand);
			RegisterDisposable (
				SelectStepAtIndexCommand
					.Cast <int>()
					.Select (index => Steps[index])
					.Subscribe (vm => SelectStepCommand.Execute (vm))
			);

			DeselectSelectedStepCommand = new ReactiveCommand ();
			RegisterDisposable (DeselectSelectedStepCommand);
			RegisterDisposable (
				DeselectSelectedStepCommand
					.Where (_ => SelectedStep != null)
					.Subscribe (_ => SelectedStep = null)
			);
		}

		void SetupCurrentStep ()
		{
			// WhenAnyValue emits the current value on subscription, so a current step passed to
			// the constructor is processed immediately.
			RegisterDisposable (this.WhenAnyValue (self => self.CurrentStepVM).WhereNotNull().Subscribe (currentStep => {
				CurrentStepVM.Unlock();

				NextStepVM = null;
				var isLocked = Steps.Any (step => step.Locked);
				
				// A next step is only computed while some step is still locked.
				if (isLocked) {
					// Guidance steps from the previous pass are still in the list, so they are
					// skipped. With [A,B,C] and current B, the next step is C; with current C the
					// sequence is empty, and the fallback below picks A.
					NextStepVM = Steps
						.Skip (Steps.IndexOf(currentStep) + 1)
						.SkipWhile (stepVM => stepVM.Type == StepType.Guidance)
						.FirstOrDefault ();
					if (NextStepVM == null)
						NextStepVM = Steps.First (step => !(step.Type == StepType.Guidance));
				}

				Steps.ForEach(step => {
					step.IsCurrentStep = step.Id == currentStep.Id;
					if (NextStepVM != null)
						step.IsNextStep = step.Id == NextStepVM.Id;
					else
						step.IsNextStep = false;
				});

				// Old guidance steps are removed only after the flags are set, and a new route is
				// added only when a next step exists.
				RemoveCurrentGuidanceSteps();
				if (isLocked)
					InsertGuidanceStepsBetweenCurrentAndNextSteps();
			}));
		}

		void RemoveCurrentGuidanceSteps ()
		{
			var guidanceStepsToRemove = Steps
				.Where(step => step.Type == StepType.Guidance)
				.ToList();
			Steps.RemoveAll(guidanceStepsToRemove);
		}

		void InsertGuidanceStepsBetweenCurrentAndNextSteps ()
		{
			var fromStepID = CurrentStepVM.Id;
			var toStepID = NextStepVM.Id;
			var guidanceSteps = _circuit.GetRoute (fromStepID, toStepID, false)
				.Select (step => new StepViewModel(step, _circuit, _circuitDesignVM, _userPositionObs))
				.ToList ();

			// The route is inserted directly after the current step, so it sits between the
			// current and next steps.
			Steps.InsertRange (Steps.IndexOf (CurrentStepVM) + 1, guidanceSteps);
		}

		#endregion
	}
}

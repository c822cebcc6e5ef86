/*
 * Loads a circuit through the tour client registered in DI and falls back to the locally stored
 * copy when the remote call fails. It also decides how to move a user from one tour step to the
 * next. Navigation measures the distance between the user and the current step. When the user's
 * location is unknown, or the user is beyond twice the step's alert radius, it first asks through
 * a ReactiveUI UserError; otherwise it routes straight to the next step. The subscription to that
 * prompt is handed to the caller to own.
 */
using System;
using System.Threading;
using System.Reactive.Linq;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using System.Reactive.Disposables;
using i18nNet;




namespace Mirivan.Mobile.eCommunity
{
    public class Circuits
    {
        #region Initialization

        /// <summary>
        /// Any error from client.GetById, including a timeout or cancellation, is caught. The local
        /// record with the same id is then emitted instead. Only when none exists does the
        /// observable fail, with a CVHumanException keyed circuit_unavailable.
        /// </summary>
        public static IObservable<Circuit> GetById(string circuitId,
                                                   TimeSpan timeout = default(TimeSpan),
                                                   CancellationToken ct = default(CancellationToken),
                                                   TimeSpan refreshDelay = default(TimeSpan))
        {
            var client = DI.GetService<ITourClient>();

            return client.GetById(circuitId, timeout, ct, refreshDelay)
                         .Catch((Exception e) =>
                                {
                                    var circuit = ActiveModel<Circuit>.Find(circuitId);

                                    if(circuit != null)
                                    {
                                        return Observable.Return(circuit);
                                    }

                                    throw new CVHumanException(null)
                                    {
                                        LocalizedDescription = "circuit_unavailable"
                                    };
                                });
        }

        #endregion

        #region Navigate

        public static void NavigateToNextStep(CVLocation userLocation, StepViewModel currentStep, StepViewModel nextStep, ITourRouter router, Action<IDisposable> registerDisposable)
        {
            StepViewModel stepToNavigateTo = nextStep;

            var sLoc = new CVLocation (currentStep.Coordinate.Latitude, currentStep.Coordinate.Longitude);

            // -1 marks an unknown distance. It stays -1 when userLocation is null, and that case
            // joins the prompting branch below.
            var distance = -1.0;
            if (userLocation != null)
            {
                distance = sLoc.DistanceFromLocation (userLocation);
            }

            // Example: with AlertRadius 50, a user 120 away (more than 100) sees the prompt, while
            // a user 80 away is routed to the next step at once.
            if (userLocation == null || distance > currentStep.AlertRadius * 2 || distance == -1)
            {
                var distanceFormatter = new Mirivan.Mobile.Toolkit.CVDistanceFormatter();
                var disposable = UserError.Throw(
                    new UserError(
                        String.Empty,
                        String.Format ("you_are_at_{0}_from_step_redirect_to_native_app".Translate (), distanceFormatter.StringFromDistance(distance)),
                        new[] { new RecoveryCommand("cancel".Translate(), null) { IsCancel = true, RecoveryResult = RecoveryOptionResult.CancelOperation }, new RecoveryCommand("ok".Translate(), null) { RecoveryResult = RecoveryOptionResult.RetryOperation } }))
                    .Subscribe(result => {
                            // Only the ok command, whose result is RetryOperation, routes to
                            // nextStep through RouteToThisStep. Cancel leaves the user where they
                            // are.
                            if (result == RecoveryOptionResult.RetryOperation)
                            {
                                router.RouteToThisStep(stepToNavigateTo, NavigationContext.Default);
                            }
                        });
                // The caller receives the subscription so it can dispose it, which stops a later
                // answer from triggering the route.
                registerDisposable (disposable);
            } 

            else router.RouteToNextStep(currentStep, NavigationContext.Default);
        }

        #endregion            
    }
}

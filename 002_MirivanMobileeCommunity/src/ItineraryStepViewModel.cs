/*
 * Models one itinerary stop shown on a map: its location, title, instruction, pin and optional
 * button, plus a live distance to the user. FromStep builds it from a Step and uses the circuit's
 * background colour as the colour the pin takes once unlocked. The pin starts tinted dark grey.
 * Unlock re-tints the pin and the pin number with the stored colour. SetLastCircuitStep turns the
 * step into the final one, with a QR flash button and an arrival instruction.
 */
using System;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using System.Windows.Input;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
    public class ItineraryStepViewModel : ReactiveObject
    {
        public static ItineraryStepViewModel FromStep(Step step)
        {
            return new ItineraryStepViewModel(
                new CVLocation(step.Latitude, step.Longitude),
                step.Title,
                step.InstructionToNextStep,
                StepViewModel.PinImageForStepType(step.Type, true, false, CVColor.DarkGreyColor, step.Circuit.BackgroundColor),
                step.Circuit.BackgroundColor,
                step.AlertRadius
            );
        }

        /// <summary>
        /// Colour that Unlock applies. It is kept aside until then so that the locked pin stays
        /// grey.
        /// </summary>
        CVColor _pinUnlockedColor;
        IObservable<CVLocation> _userLocationObs;

        public CVLocation Location { get; private set; }
        public string Title { get; private set; }
        public string Instruction { get; private set; }
        /// <summary>
        /// Radius used to detect arrival at the step. It defaults to 50 when not given, and
        /// FromStep passes the step's AlertRadius.
        /// </summary>
        public float EnterDetectionRadius { get; private set; }
        public CVColor PinCircleColor { get; protected set; }
        public CVColor PinNumberColor { get; protected set; }

        CVImage _pinIcon;
        public CVImage PinIcon {
            get{ return _pinIcon; }
            private set{ this.RaiseAndSetIfChanged (ref _pinIcon, value); }
        }

        string _formattedDistanceFromUser;
        public string FormattedDistanceFromUser {
            get{ return _formattedDistanceFromUser; }
            private set{ this.RaiseAndSetIfChanged (ref _formattedDistanceFromUser, value); }
        }

        public int PinNumber { get; set; }
        public ButtonViewModel Button { get; set; }

        public ItineraryStepViewModel(CVLocation location,
                                      string title,
                                      string instruction,
                                      CVImage pinIcon,
                                      CVColor pinUnlockedColor,
									  float enterDetectionRadius = 50f,
									  ButtonViewModel button = null)
        {
            Location = location.ThrowIfNull("location");
            Title = title;
            Instruction = instruction;
            // Whatever icon is passed in, the pin starts in the locked dark grey tint.
            PinIcon = pinIcon.CreateTintedImageWithColor(CVColor.DarkGreyColor);
            EnterDetectionRadius = enterDetectionRadius;
            Button = button;

            PinCircleColor = CVColor.WhiteColor;
            PinNumberColor = CVColor.DarkGreyColor;
            _pinUnlockedColor = pinUnlockedColor;
        }

        public void SetLastCircuitStep(ICommand flashQRCodeCommand)
        {
            Button = new ButtonViewModel ("circuits.steps.flash_step".Translate(), 
                EnDurResources.Images.FlashQRCodeIcon, 
                flashQRCodeCommand);
            Instruction = "you_have_arrived".Translate();
        }

        public void Unlock()
        {
            PinNumberColor = _pinUnlockedColor;
            // Tints the current icon again, replacing the grey; PinCircleColor stays white.
            PinIcon = PinIcon.CreateTintedImageWithColor(_pinUnlockedColor);
        }

        /// <summary>
        /// Each location update recomputes the distance from that location to this step and
        /// reformats it for FormattedDistanceFromUser. Each call starts its own subscription, and
        /// disposing the returned one is what stops the updates.
        /// </summary>
        public IDisposable SetUserLocationObs(IObservable<CVLocation> userLocationObs, CVDistanceFormatter distanceFormatter)
        {
            _userLocationObs = userLocationObs;
            return _userLocationObs.Subscribe(loc =>
                {
                    var distanceInMeter = loc.DistanceFromLocation(Location);
                    FormattedDistanceFromUser = distanceFormatter.StringFromDistance(distanceInMeter);
                });
        }
    }
}

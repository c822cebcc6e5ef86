/*
 * Holds a button's title, an optional CVImage or icon, and the command run when the button is
 * pushed. Constructors that take an Action<object> wrap it in a ReactiveCommand that calls the
 * action and then emits a single Unit. SubtitleButtonViewModel adds a subtitle stream to either
 * the icon form or the file-name form.
 */
using System;
using System.Windows.Input;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
    public class ButtonViewModel : BaseViewModel
    {
        public ButtonViewModel (string title, CVImage image, ICommand push)
        {
            Title = title;
            Image = image;
            Push = push;
        }

        /// <summary>
        /// Each constructor sets either Image or Icon, never both; the other stays null.
        /// </summary>
        public ButtonViewModel (string title, CVImage image, Action<object> onPush)
        {
            Push = ReactiveCommand.CreateAsyncObservable (o => {
                onPush (o);
                return System.Reactive.Linq.Observable.Return (System.Reactive.Unit.Default);
            });
            Title = title;
            Image = image;
        }

        public ButtonViewModel (string title, LocalizedTriggerableImageViewModel icon, ICommand push)
        {
            Title = title;
            Icon = icon;
            Push = push;
        }

        public ButtonViewModel (string title, string iconFileName, Action<object> onPush)
        {
            // Push is created before Icon because the icon is built with the same command, so
            // tapping the icon runs onPush too.
            Push = ReactiveCommand.CreateAsyncObservable (o => {
                onPush (o);
                return System.Reactive.Linq.Observable.Return (System.Reactive.Unit.Default);
            });
            Title = title;
            Icon = new LocalizedTriggerableImageViewModel (iconFileName, null, Push);
        }

        public LocalizedTriggerableImageViewModel Icon { get; private set; }
        public CVImage Image { get; private set; }

        public ICommand Push { get; private set; }
    }

    public class SubtitleButtonViewModel : ButtonViewModel
    {
        public SubtitleButtonViewModel (string title, LocalizedTriggerableImageViewModel icon,
            ICommand push, IObservable<string> subtitleObs) : base (title, icon, push)
        {
            SubtitleObs = subtitleObs;
        }

        public SubtitleButtonViewModel (string title, string iconFileName, Action<object> onPush,
            IObservable<string> subtitleObs) : base (title, iconFileName, onPush)
        {
            SubtitleObs = subtitleObs;
        }

        /// <summary>
        /// Stored as given and not subscribed here; whoever binds the button subscribes to it to
        /// receive subtitle changes.
        /// </summary>
        public IObservable<string> SubtitleObs { get; private set; }
    }
}

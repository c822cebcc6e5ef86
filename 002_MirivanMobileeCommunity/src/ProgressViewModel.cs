/*
 * Holds the state of a progress display as four properties: value, status text, button text and
 * button visibility. Each property raises a change notification when set and is also exposed as an
 * observable. The observables come from WhenAnyValue, so a subscriber first gets the current value
 * and then every change. Setting an equal value emits nothing.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Input;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
    public class ProgressViewModel : DisposableViewModel, IProgressViewModel
    {
        float _progress;
        string _progressStatus;
        string _progressButtonText;
        bool _progressButtonHidden;

        public float Progress
        {
            get { return _progress; }
            set { this.RaiseAndSetIfChanged(ref _progress, value); }
        }

        public IObservable<float> ProgressObs
        {
            get { return this.WhenAnyValue(self => self.Progress); }
        }

        public string ProgressStatus
        {
            get { return _progressStatus; }
            set { this.RaiseAndSetIfChanged(ref _progressStatus, value); }
        }

        public IObservable<string> ProgressStatusObs
        {
            get { return this.WhenAnyValue(self => self.ProgressStatus); }
        }

        public string ProgressButtonText
        {
            get { return _progressButtonText; }
            set { this.RaiseAndSetIfChanged(ref _progressButtonText, value); }
        }

        public IObservable<string> ProgressButtonTextObs
        {
            get { return this.WhenAnyValue(self => self.ProgressButtonText); }
        }

        public bool ProgressButtonHidden
        {
            get { return _progressButtonHidden; }
            set { this.RaiseAndSetIfChanged(ref _progressButtonHidden, value); }
        }

        public IObservable<bool> ProgressButtonHiddenObs
        {
            get { return this.WhenAnyValue(self => self.ProgressButtonHidden); }
        }

        /// <summary>
        /// Plain property: replacing the command raises no change notification, so it needs to be
        /// set before a view reads it.
        /// </summary>
        public ICommand ProgressStartOrCancelCommand { get; set; }
    }
}

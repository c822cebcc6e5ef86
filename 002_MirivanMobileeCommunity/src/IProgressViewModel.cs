/*
 * Progress contract exposing a float progress stream, status and button text streams, a
 * button-hidden flag, and one start-or-cancel command.
 */
using System;
using System.Windows.Input;

namespace Mirivan.Mobile.eCommunity
{
    public interface IProgressViewModel
    {
        IObservable<float> ProgressObs { get; }

        IObservable<string> ProgressStatusObs { get; }

        IObservable<string> ProgressButtonTextObs { get; }

        IObservable<bool> ProgressButtonHiddenObs { get; }

        ICommand ProgressStartOrCancelCommand { get; }

        string ProgressStatus { get; }
    }
}

/*
 * Exposes an image bound from an observable, plus an optional command, for a tappable image.
 * SetImageObs keeps at most one binding: it disposes the previous one before binding a new source.
 * Dispose releases that binding after the base cleanup.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Input;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public class TriggerableImageViewModel : DisposableViewModel
	{
		IDisposable _imageObservingToken;
		CVImage _image;
		bool _noUsePlaceHolder;

		public TriggerableImageViewModel() : base()
		{
		}

		public TriggerableImageViewModel(CVImage image, ICommand command)
		{
			// A fixed image is wrapped in Observable.Return so that every source goes through the
			// same binding path.
			SetupDependencies(Observable.Return(image), command);
		}

		public TriggerableImageViewModel(IObservable<CVImage> imageObs, ICommand command)
		{
			SetupDependencies(imageObs, command);
		}

		/// <summary>
		/// Only sets the placeholder flag; Image stays null and Command unset until SetImageObs or
		/// a derived class supplies them.
		/// </summary>
		public TriggerableImageViewModel(bool noUsePlaceHolder)
		{
			NoUsePlaceHolder = noUsePlaceHolder;
		}

		void DisposeImageObservingToken()
		{
			if (_imageObservingToken != null) {
				_imageObservingToken.Dispose();
				_imageObservingToken = null;
			}
		}

		public void SetImageObs(IObservable<CVImage> imageObs)
		{
			DisposeImageObservingToken();

			// A null source only clears the binding, and Image keeps its last value.
			if (imageObs != null) {
				_imageObservingToken =
					imageObs
					.BindTo(this, self => self.Image);
			}
		}

		public CVImage Image {
			get => _image;
			set => this.RaiseAndSetIfChanged(ref _image, value);
		}

		public bool NoUsePlaceHolder {
			get => _noUsePlaceHolder;
			set => this.RaiseAndSetIfChanged(ref _noUsePlaceHolder, value);
		}

		public ICommand Command { get; protected set; }

		void SetupDependencies(IObservable<CVImage> imageObs, ICommand command)
		{
			Command = command;
			SetImageObs(imageObs);
		}

		public override void Dispose()
		{
			base.Dispose();

			DisposeImageObservingToken();
		}
	}
}

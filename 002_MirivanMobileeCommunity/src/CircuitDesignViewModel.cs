/*
 * Wraps one non-null Circuit and exposes the colors and images a view uses to style its navigation
 * bar and toolbar. The colors are read from the circuit on each get. The four images are loaded
 * once in the constructor through EnDurResources.Images.
 */
using System;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class CircuitDesignViewModel
	{
		private Circuit _circuit;

		public CircuitDesignViewModel (Circuit circuit)
		{
			// _circuit must be stored before SetupDesign runs, because every image lookup there
			// reads _circuit.Type or _circuit.LocomotionMode.
			_circuit = Assert.ThrowIfNull(circuit, "circuit");

			SetupDesign();
		}

		public CVColor NavBarBackgroundColor
		{
			get { return _circuit.BackgroundColor; }
		}

		public CVColor NavBarTextColor
		{
			get { return _circuit.ForegroundColor; }
		}

		public CVImage NavBarBackgroundImage
		{
			get;
			protected set;
		}

		public CVImage NavBarBackgroundImageLandscape
		{
			get;
			protected set;
		}

		public CVImage NavBarLocomotionImage
		{
			get;
			protected set;
		}

		public CVImage NavBarLocomotionImageLandscape
		{
			get;
			protected set;
		}

		public CVColor ToolbarBackgroundColor
		{
			get { return NavBarBackgroundColor; }
		}

		public CVColor ToolbarTextColor
		{
			get { return NavBarTextColor; }
		}

		public Circuit GetCircuit()
		{
			return _circuit;
		}

		private void SetupDesign()
		{
			NavBarBackgroundImage = EnDurResources.Images.GetCircuitTypeBackgroundImage(_circuit.Type);
			NavBarBackgroundImageLandscape = EnDurResources.Images.GetCircuitTypeBackgroundImage(_circuit.Type, true);

			// The locomotion images are tinted with the foreground color as it is at construction,
			// so a later change to it does not reach these stored images.
			NavBarLocomotionImage = EnDurResources.Images.GetCircuitLocomotionBackgroundImage(_circuit.LocomotionMode).CreateTintedImageWithColor(NavBarTextColor);
			NavBarLocomotionImageLandscape = EnDurResources.Images.GetCircuitLocomotionBackgroundImage(_circuit.LocomotionMode, true).CreateTintedImageWithColor(NavBarTextColor);
		}
	}
}

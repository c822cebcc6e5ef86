/*
 * Presents a mini game solved by scanning a tag over BLE, NFC or QR code, each enabled separately
 * in the action's ActionTagData. A scan arrives through the IScanService methods, which store its
 * content and technology. ScanUrl then runs the base ValidateAnswer, which calls
 * ValidateUserInput. The view model can place itself in DI as the IScanService and later put the
 * previous one back.
 */
using System;
using ReactiveUI;
using static Mirivan.Mobile.eCommunity.EnDurResources;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionTagViewModel : MiniGameViewModel, IScanService
	{
		private ActionTagData _data;
		private string 		  _tagContent;
		private TechnologyType _type;

		private IScanService _currentScanService;

		public ActionTagViewModel (GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null)
			: base (action, actionDesignVM, router)
		{
			_data = action.TagData;
		}

		/// <summary>
		/// Must run before RemoveCustomScanService, which re-registers whatever is saved here.
		/// </summary>
		public void SetupCustomScanService() {
			_currentScanService = DI.GetService<IScanService> ();
			DI.RegisterConstant (this, typeof (IScanService));
		}

		public void RemoveCustomScanService() {
			DI.RegisterConstant (_currentScanService, typeof (IScanService));
			_currentScanService = null;
		}

		protected override string GetPictureUrl (GameAction action)
		{
			return action.PictureUrl;
		}

		protected override bool ValidateUserInput ()
		{
			bool isValid = false;
			// A type outside these three cases leaves the answer invalid, and a disabled
			// technology always fails.
			switch (_type) {
			case TechnologyType.BLE:
				// Matching is by substring in either direction: with BLEId "ABC", both "ABC" and
				// "x/ABC/y" pass, and so does "AB".
				isValid = _data.BLEEnabled && (_data.BLEId.Contains(_tagContent) || _tagContent.Contains(_data.BLEId));
				break;
			case TechnologyType.NFC:
				isValid = _data.NFCEnabled && (_data.NFCId.Contains(_tagContent) || _tagContent.Contains(_data.NFCId));
				break;
			case TechnologyType.QRCode:
				isValid = _data.QREnabled && (_data.QRId.Contains(_tagContent) || _tagContent.Contains(_data.QRId));
				break;
			}
			return isValid;
		}

		protected override string GetMessageForValidity (bool isValid)
		{
			if (!isValid) {
				return _data.WrongAnswer;
			}

			return _data.CorrectAnswer;
		}

		public bool NFCEnabled {
			get { return _data.NFCEnabled; }
		}

		public bool QRCodeEnabled {
			get { return _data.QREnabled; }
		}

		public bool BLEEnabled {
			get { return _data.BLEEnabled; }
		}

		/// <summary>
		/// Each read builds a new tinted image.
		/// </summary>
		public CVImage NFCIcon {
			get { return Images.FlashNFCIcon.CreateTintedImageWithColor (CVColor.DarkGreyColor); }
		}

		public CVImage QRCodeIcon {
			get { return Images.FlashQRCodeIcon.CreateTintedImageWithColor (CVColor.DarkGreyColor); }
		}

		public CVImage BLEIcon {
			get { return Images.FlashBLEIcon.CreateTintedImageWithColor (CVColor.DarkGreyColor); }
		}

		/// <summary>
		/// Only evaluates ValidateUserInput. Unlike ScanUrl it does not go through ValidateAnswer,
		/// so IsValid, the saved answer and the message stay as they were.
		/// </summary>
		public void UserFlashedTag (string tagContent, TechnologyType type) {
			_tagContent = tagContent;
			_type = type;
			ValidateUserInput ();
		}

		public void ScanUrl (string url, TechnologyType type) {
			_tagContent = url;
			_type = type;
			ValidateAnswer ();
		}

		public void QRCodeButtonClicked() {
			var router = DI.GetService<ITourRouter> ();
			router.NavigateToQRCodeScanner (this, true);
		}

	}
}

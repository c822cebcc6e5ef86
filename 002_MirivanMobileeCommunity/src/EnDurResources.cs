/*
 * Maps the app's UI images to bundle resource names and loads them through CVImage.FromAppBundle.
 * Fixed icons are static properties, each backed by a private name constant. Circuit type,
 * locomotion mode, difficulty and game action images get their names from small private builders
 * that turn a value into a formatted string. No image is kept here: every property get or method
 * call asks the bundle again. A nested Sounds class holds a sound file name as a public constant.
 */
using System;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class EnDurResources
	{
		public static class Images
		{
			/// <summary>
			/// This folder prefix is used only by ActionIconWithActionType; every other lookup in
			/// this class passes a bare name to FromAppBundle.
			/// </summary>
			private const string BundledImagesFolder = "drawable/";

			#region Circuit View Ids

			/// <summary>
			/// {0} is filled with a difficulty clamped to 0..9 by CircuitDifficultyIdentifier,
			/// giving names difficulty0 through difficulty9.
			/// </summary>
			private const string CircuitDifficultyIdentifierFormat = "difficulty{0}";
			/// <summary>
			/// {0} takes the locomotion token chosen in LocomotionIdentifier, for example bike or
			/// walk.
			/// </summary>
			private const string LocomotionIdentifierFormat = "ic_circuit_locomotion_{0}";
			private const string CircuitLocomotionArrowImageIdentifier = "circuit_locomotion_bg_arrow";
			/// <summary>
			/// The type and locomotion background formats take a token that may end in -landscape,
			/// so each value has a portrait name and a landscape name.
			/// </summary>
			private const string CircuitTypeBackgroundIdentifierFormat = "ic_circuit_type_background_{0}";
			private const string CircuitLocomotionBackgroundIdentifierFormat = "ic_circuit_locomotion_background_{0}";

			/// <summary>
			/// Four names for the preload buttons, read by the getters in the Circuits List View
			/// region below.
			/// </summary>
			private const string CircuitPreloadButtonIconIdentifier = "preload_button_icon";
			private const string CircuitRemovePreloadDataButtonIconIdentifier = "ic_action_delete";
			private const string CircuitNotPreloadedButtonIconIdentifier = "circuit_not_preloaded_button_icon";
			private const string CircuitPreloadedButtonIconIdentifier = "circuit_preloaded_button_icon";

			private const string CircuitFlagImageIdentifier = "circuit_flag";

			/// <summary>
			/// The normal and selected tab images are two separate resources; this class holds no
			/// selection state.
			/// </summary>
			private const string CircuitTabIdentifier = "circuit_tab";
			private const string CircuitTabSelectedIdentifier = "circuit_tab_selected";

			private const string CircuitCreditsButtonIconIdentifier ="ic_credits";
			private const string CircuitRouteButtonIconIdentifier ="ic_route";
			private const string StepReportIncidentButtonIconIdentifier = "ic_report_problem_white_48dp";
			private const string CircuitEncyclopediaButtonIconIdentifier = "ic_encyclopedia";

			private const string CircuitsSummarySectionHeaderArrowIdentifier = "ic_circuits_summary_section_arrow";

			private const string CircuitDiscoveryMenuIconIdentifier = "ic_action_overflow";

			/// <summary>
			/// Unlike the plain getters, this one passes the loaded image through
			/// CreateResizableImage with fixed left, right, top and bottom insets, so a new result
			/// is built on each get.
			/// </summary>
			public static CVImage CircuitLocomotionArrowImage
			{
				get { return CVImage.FromAppBundle(CircuitLocomotionArrowImageIdentifier).CreateResizableImage(new CVEdgeInsets { Left = 1, Right = 18, Top = 19, Bottom = 20 }); }
			}
			#endregion

			#region Circuits List View
			/// <summary>
			/// Declared beside the list getters and read by ArrowIcon at the end of this region.
			/// </summary>
			private const string ArrowIconIdentifier = "ic_arrow";
			/// <summary>
			/// Each getter in this region makes a fresh FromAppBundle lookup on every access, so
			/// keeping the result is up to the caller.
			/// </summary>
			public static CVImage CircuitPreloadButtonIcon
			{
				get { return CVImage.FromAppBundle(CircuitPreloadButtonIconIdentifier); }
			}

			public static CVImage CircuitRemovePreloadDataButtonIcon
			{
				get { return CVImage.FromAppBundle(CircuitRemovePreloadDataButtonIconIdentifier); }
			}

			public static CVImage CircuitPreloadedButtonIcon
			{
				get { return CVImage.FromAppBundle(CircuitPreloadedButtonIconIdentifier); }
			}

			public static CVImage CircuitNotPreloadedButtonIcon
			{
				get { return CVImage.FromAppBundle(CircuitNotPreloadedButtonIconIdentifier); }
			}

			public static CVImage CircuitFlagImage
			{
				get { return CVImage.FromAppBundle(CircuitFlagImageIdentifier); }
			}

			public static CVImage CircuitTab
			{
				get { return CVImage.FromAppBundle(CircuitTabIdentifier); }
			}

			public static CVImage CircuitTabSelected
			{
				get { return CVImage.FromAppBundle(CircuitTabSelectedIdentifier); }
			}

			public static CVImage CircuitCreditsButtonIcon
			{
				get { return CVImage.FromAppBundle(CircuitCreditsButtonIconIdentifier); }
			}

			public static CVImage CircuitRouteButtonIcon
			{
				get { return CVImage.FromAppBundle(CircuitRouteButtonIconIdentifier); }
			}

			public static CVImage StepReportIncidentButtonIcon
			{
				get { return CVImage.FromAppBundle(StepReportIncidentButtonIconIdentifier); }
			}

			public static CVImage CircuitEncyclopediaButtonIcon
			{
				get { return CVImage.FromAppBundle(CircuitEncyclopediaButtonIconIdentifier); }
			}

			public static CVImage CircuitsSummarySectionHeaderArrow
			{
				get { return CVImage.FromAppBundle(CircuitsSummarySectionHeaderArrowIdentifier); }
			}

			public static CVImage CircuitDiscoveryMenuIcon
			{
				get { return CVImage.FromAppBundle(CircuitDiscoveryMenuIconIdentifier); }
			}

			public static CVImage ArrowIcon
			{
				get { return CVImage.FromAppBundle(ArrowIconIdentifier); }
			}
			#endregion

			/// <summary>
			/// Name constants for the remaining feature getters. Each is read by exactly one
			/// property below.
			/// </summary>
			private const string PinStepGuidanceIconIdentifier = "ic_pin_step_guidance";
			private const string StepIconIdentifier = "ic_step";
			private const string StepGuidanceIconIdentifier = "ic_step_guidance";
			private const string AroundMeMapIconIdentifier = "ic_menu_map";
			private const string AroundMeListIconIdentifier = "ic_menu_list";
			/// <summary>
			/// Filter and favorite each come as a pair of names, the plain one and one ending in
			/// _on, exposed as separate getters.
			/// </summary>
			private const string FilterIconIdentifier = "ic_menu_refine";
			private const string FilterOnIconIdentifier = "ic_menu_refine_on";
			private const string FavorisIconIdentifier = "ic_favorite_off";
			private const string FavorisOnIconIdentifier = "ic_favorite_on";
			/// <summary>
			/// Has the same value as CircuitRouteButtonIconIdentifier, so RouteIcon and
			/// CircuitRouteButtonIcon load the same resource.
			/// </summary>
			private const string RouteIconIdentifier = "ic_route";
			private const string ContactIconIdentifier = "ic_contact";
			private const string ReminderIconIdentifier = "ic_reminder";
			private const string ShareIconIdentifier = "ic_share";
			private const string FlashQRCodeIconIdentifier = "ic_flash_qrcode";
			/// <summary>
			/// The three flash names are separate resources, named for QR code, NFC and Bluetooth
			/// searching.
			/// </summary>
			private const string FlashNFCIconIdentifier = "ic_nfc_white_48dp";
			private const string FlashBLEIconIdentifier = "ic_bluetooth_searching_white_48dp";
			private const string CheckIconIdentifier = "ic_check";

			/// <summary>
			/// Blue, orange and red map to ic_temp_3, ic_temp_2 and ic_temp_1, so the number counts
			/// down as the color moves toward red.
			/// </summary>
			private const string ActionChronoTempBlueIconIdentifier = "ic_temp_3";
			private const string ActionChronoTempOrangeIconIdentifier = "ic_temp_2";
			private const string ActionChronoTempRedIconIdentifier = "ic_temp_1";

			private const string ActionChronoCheckIconIdentifier = "ic_chrono_check";

			/// <summary>
			/// The checked and unchecked quiz answer states are two resources with separate
			/// getters.
			/// </summary>
			private const string ActionQuizAnswerCheckedIconIdentifier = "ic_action_quiz_answer_checked";
			private const string ActionQuizAnswerUncheckedIconIdentifier = "ic_action_quiz_answer_unchecked";

			/// <summary>
			/// Postcard camera controls: switch camera, take photo, and a highlighted variant of
			/// take photo.
			/// </summary>
			private const string CartePostaleToggleCameraButtonImageIdentifier = "ic_action_switch_camera";
			private const string CartePostaleTakePhotoButtonImageIdentifier = "ic_action_camera";
			private const string CartePostaleTakePhotoHighlightedButtonImageIdentifier = "ic_action_camera_highlighted";

			/// <summary>
			/// The audio player names come as on/off pairs for sound and for speaker, separate play
			/// and pause buttons, and a background.
			/// </summary>
			private const string AudioPlayerBackgroundImageIdentifier = "ic_audio_player_background_image";
			private const string AudioPlayerSoundOffImageIdentifier = "ic_audio_player_sound_off";
			private const string AudioPlayerSoundOnImageIdentifier = "ic_audio_player_sound_on";
			private const string AudioPlayerPlayButtonImageIdentifier = "ic_audio_player_play_button";
			private const string AudioPlayerPauseButtonImageIdentifier = "ic_audio_player_pause_button";
			private const string AudioPlayerSpeakerOffImageIdentifier = "ic_audio_player_speaker_off";
			private const string AudioPlayerSpeakerOnImageIdentifier = "ic_audio_player_speaker_on";

			#region Search
			private const string SearchIconIdentifier = "ic_search";
			public static CVImage SearchIcon
			{
				get { return CVImage.FromAppBundle(SearchIconIdentifier); }
			}
			#endregion

			#region Encyclopedia

			/// <summary>
			/// Same text as the name ActionIconWithActionType builds for action value 15, but this
			/// one is looked up without the drawable/ prefix.
			/// </summary>
			private const string EncyclopediaImageFolderIdentifier = "ic_action_15";

			public static CVImage EncyclopediaImageFolder
			{
				get { return CVImage.FromAppBundle(EncyclopediaImageFolderIdentifier); }
			}

			#endregion

			#region Form

			/// <summary>
			/// The form icons keep their name constant next to the getter, unlike the constants
			/// grouped higher up in this class.
			/// </summary>
			private const string FormSendIconIdentifier = "ic_send_white_48dp";
			public static CVImage FormSendIcon
			{
				get { return CVImage.FromAppBundle(FormSendIconIdentifier); }
			}

			private const string FormDeleteIconIdentifier = "ic_delete_white";
			public static CVImage FormDeleteIcon
			{
				get { return CVImage.FromAppBundle(FormDeleteIconIdentifier); }
			}

			#endregion

			public static CVImage PinStepGuidanceIcon
			{
				get { return CVImage.FromAppBundle(PinStepGuidanceIconIdentifier); }
			}

			public static CVImage StepIcon
			{
				get { return CVImage.FromAppBundle(StepIconIdentifier); }
			}

			public static CVImage StepGuidanceIcon
			{
				get { return CVImage.FromAppBundle(StepGuidanceIconIdentifier); }
			}

			public static CVImage AroundMeMapIcon
			{
				get { return CVImage.FromAppBundle(AroundMeMapIconIdentifier); }
			}

			public static CVImage AroundMeListIcon
			{
				get { return CVImage.FromAppBundle(AroundMeListIconIdentifier); }
			}

			public static CVImage FilterIcon
			{
				get { return CVImage.FromAppBundle(FilterIconIdentifier); }
			}

			public static CVImage FilterOnIcon
			{
				get { return CVImage.FromAppBundle(FilterOnIconIdentifier); }
			}

			public static CVImage FavorisIcon
			{
				get { return CVImage.FromAppBundle(FavorisIconIdentifier); }
			}

			public static CVImage FavorisOnIcon
			{
				get { return CVImage.FromAppBundle(FavorisOnIconIdentifier); }
			}

			public static CVImage RouteIcon
			{
				get { return CVImage.FromAppBundle(RouteIconIdentifier); }
			}

			public static CVImage ContactIcon
			{
				get { return CVImage.FromAppBundle(ContactIconIdentifier); }
			}

			public static CVImage ReminderIcon
			{
				get { return CVImage.FromAppBundle(ReminderIconIdentifier); }
			}

			public static CVImage ShareIcon
			{
				get { return CVImage.FromAppBundle(ShareIconIdentifier); }
			}

			public static CVImage FlashQRCodeIcon
			{
				get { return CVImage.FromAppBundle(FlashQRCodeIconIdentifier); }
			}

			public static CVImage FlashNFCIcon
			{
				get { return CVImage.FromAppBundle(FlashNFCIconIdentifier); }
			}

			public static CVImage FlashBLEIcon
			{
				get { return CVImage.FromAppBundle(FlashBLEIconIdentifier); }
			}

			public static CVImage CheckIcon
			{
				get { return CVImage.FromAppBundle(CheckIconIdentifier); }
			}
			#region Action Chrono
			public static CVImage ActionChronoTempBlueIcon
			{
				get { return CVImage.FromAppBundle(ActionChronoTempBlueIconIdentifier); }
			}

			public static CVImage ActionChronoTempOrangeIcon
			{
				get { return CVImage.FromAppBundle(ActionChronoTempOrangeIconIdentifier); }
			}

			public static CVImage ActionChronoTempRedIcon
			{
				get { return CVImage.FromAppBundle(ActionChronoTempRedIconIdentifier); }
			}

			public static CVImage ActionChronoCheckIcon
			{
				get { return CVImage.FromAppBundle(ActionChronoCheckIconIdentifier); }
			}

			#endregion

			#region Action Quiz

			public static CVImage ActionQuizAnswerCheckedIcon
			{
				get { return CVImage.FromAppBundle(ActionQuizAnswerCheckedIconIdentifier); }
			}

			public static CVImage ActionQuizAnswerUncheckedIcon
			{
				get { return CVImage.FromAppBundle(ActionQuizAnswerUncheckedIconIdentifier); }
			}

			#endregion

			#region Action Carte postale

			public static CVImage CartePostaleToggleCameraButtonImage
			{
				get { return CVImage.FromAppBundle(CartePostaleToggleCameraButtonImageIdentifier); }
			}

			public static CVImage CartePostaleTakePhotoButtonImage
			{
				get { return CVImage.FromAppBundle(CartePostaleTakePhotoButtonImageIdentifier); }
			}

			public static CVImage CartePostaleTakePhotoHighlightedButtonImage
			{
				get { return CVImage.FromAppBundle(CartePostaleTakePhotoHighlightedButtonImageIdentifier); }
			}

			#endregion

			#region Audio Player

			public static CVImage AudioPlayerBackgroundImage
			{
				get { return CVImage.FromAppBundle(AudioPlayerBackgroundImageIdentifier); }
			}

			public static CVImage AudioPlayerSoundOffImage
			{
				get { return CVImage.FromAppBundle(AudioPlayerSoundOffImageIdentifier); }
			}

			public static CVImage AudioPlayerSoundOnImage
			{
				get { return CVImage.FromAppBundle(AudioPlayerSoundOnImageIdentifier); }
			}

			public static CVImage AudioPlayerPlayButtonImage
			{
				get { return CVImage.FromAppBundle(AudioPlayerPlayButtonImageIdentifier); }
			}

			public static CVImage AudioPlayerPauseButtonImage
			{
				get { return CVImage.FromAppBundle(AudioPlayerPauseButtonImageIdentifier); }
			}

			public static CVImage AudioPlayerSpeakerOffImage
			{
				get { return CVImage.FromAppBundle(AudioPlayerSpeakerOffImageIdentifier); }
			}

			public static CVImage AudioPlayerSpeakerOnImage
			{
				get { return CVImage.FromAppBundle(AudioPlayerSpeakerOnImageIdentifier); }
			}
			#endregion

			/// <summary>
			/// Looks up the circuit type background. For example, CircuitType.Mountain gives
			/// ic_circuit_type_background_mountain, and with landscape true it gives
			/// ic_circuit_type_background_mountain-landscape.
			/// </summary>
			public static CVImage GetCircuitTypeBackgroundImage(CircuitType circuitType, bool landscape = false)
			{
				return CVImage.FromAppBundle(CircuitTypeBackgroundIdentifier(circuitType, landscape));
			}

			/// <summary>
			/// Same pattern for locomotion backgrounds: Walk with landscape true gives
			/// ic_circuit_locomotion_background_walk-landscape.
			/// </summary>
			public static CVImage GetCircuitLocomotionBackgroundImage(LocomotionModeType locomotionMode, bool landscape = false)
			{
				return CVImage.FromAppBundle(CircuitLocomotionBackgroundIdentifier(locomotionMode, landscape));
			}

			/// <summary>
			/// Accepts any int because the name builder clamps it, so a level of 12 loads
			/// difficulty9 and -3 loads difficulty0.
			/// </summary>
			public static CVImage GetCircuitDifficultyImage(int difficultyLevel)
			{
				return CVImage.FromAppBundle(CircuitDifficultyIdentifier(difficultyLevel));
			}

			/// <summary>
			/// Unlike the background lookups, this has no landscape variant; Bicycle gives
			/// ic_circuit_locomotion_bike.
			/// </summary>
			public static CVImage GetLocomotionImage(LocomotionModeType locomotionMode) {
				return CVImage.FromAppBundle(LocomotionIdentifier(locomotionMode));
			}

			private static string CircuitDifficultyIdentifier(int difficultyLevel)
			{
				// Clamps to 0..9 so that only the ten names difficulty0 to difficulty9 can be
				// produced; a value inside the range, such as 4, passes through as difficulty4.
				if (difficultyLevel < 0)
					difficultyLevel = 0;
				else if (difficultyLevel > 9)
					difficultyLevel = 9;

				return String.Format(CircuitDifficultyIdentifierFormat, difficultyLevel);
			}

			/// <summary>
			/// Maps eight locomotion modes to lowercase tokens. These tokens match those in
			/// CircuitLocomotionBackgroundIdentifier, so a new mode needs a case in both switches.
			/// </summary>
			private static string LocomotionIdentifier(LocomotionModeType locomotionMode)
			{
				// Stays empty for any mode without a case, which yields the bare prefix
				// ic_circuit_locomotion_.
				var locomotionModeStr = "";
				switch (locomotionMode)
				{
					case LocomotionModeType.Bicycle:
						locomotionModeStr = "bike";
						break;

					case LocomotionModeType.Walk:
						locomotionModeStr = "walk";
						break;

					case LocomotionModeType.Horse:
						locomotionModeStr = "horse";
						break;

					case LocomotionModeType.Boat:
						locomotionModeStr = "boat";
						break;

					case LocomotionModeType.Plane:
						locomotionModeStr = "plane";
						break;

					case LocomotionModeType.Car:
						locomotionModeStr = "car";
						break;

					case LocomotionModeType.Moto:
						locomotionModeStr = "moto";
						break;

					case LocomotionModeType.Paramotor:
						locomotionModeStr = "paramotor";
						break;
				}

				return String.Format(LocomotionIdentifierFormat, locomotionModeStr);
			}

			/// <summary>
			/// Six circuit types get a token. The tokens must match bundled resource names exactly
			/// and are not derived from the enum names; for example, CountrySide maps to campaign.
			/// </summary>
			private static string CircuitTypeBackgroundIdentifier(CircuitType circuitType, bool landscape = false)
			{
				// An unmatched type leaves this empty, so the name becomes
				// ic_circuit_type_background_, or ic_circuit_type_background_-landscape in
				// landscape.
				var circuitTypeStr = "";
				switch (circuitType)
				{
					case CircuitType.CountrySide:
						circuitTypeStr = "campaign";
						break;
					case CircuitType.Cartography:
						circuitTypeStr = "catography";
						break;
					case CircuitType.Cloud:
						circuitTypeStr = "cloud";
						break;
					case CircuitType.Forest:
						circuitTypeStr = "forest";
						break;
					case CircuitType.Mountain:
						circuitTypeStr = "mountain";
						break;
					case CircuitType.City:
						circuitTypeStr = "city";
						break;
				}

				// The suffix is appended to the token before formatting, so it lands at the very
				// end of the resource name.
				if (landscape)
					circuitTypeStr += "-landscape";				

				return String.Format(CircuitTypeBackgroundIdentifierFormat, circuitTypeStr);
			}

			private static string CircuitLocomotionBackgroundIdentifier(LocomotionModeType locomotionMode, bool landscape = false)
			{
				// Uses the same tokens as LocomotionIdentifier; an unmatched mode also leaves this
				// empty before the landscape suffix is added.
				var locomotionModeStr = "";
				switch (locomotionMode)
				{
					case LocomotionModeType.Bicycle:
						locomotionModeStr = "bike";
						break;

					case LocomotionModeType.Walk:
						locomotionModeStr = "walk";
						break;

					case LocomotionModeType.Horse:
						locomotionModeStr = "horse";
						break;

					case LocomotionModeType.Boat:
						locomotionModeStr = "boat";
						break;

					case LocomotionModeType.Plane:
						locomotionModeStr = "plane";
						break;

					case LocomotionModeType.Car:
						locomotionModeStr = "car";
						break;

					case LocomotionModeType.Moto:
						locomotionModeStr = "moto";
						break;

					case LocomotionModeType.Paramotor:
						locomotionModeStr = "paramotor";
						break;
				}

				if (landscape)
					locomotionModeStr += "-landscape";				

				return String.Format(CircuitLocomotionBackgroundIdentifierFormat, locomotionModeStr);
			}

			/// <summary>
			/// Builds the name from the enum's integer value. For example, a GameActionType whose
			/// value is 3 gives drawable/ic_action_3, so renumbering the enum changes which image
			/// loads.
			/// </summary>
			public static CVImage ActionIconWithActionType(GameActionType type) {
				return CVImage.FromAppBundle(String.Format("{0}ic_action_{1}", BundledImagesFolder, (int) type));
			}
		}

		/// <summary>
		/// Holds sound file names for callers; nothing here loads audio.
		/// </summary>
		public static class Sounds
		{
			private const string BundledSoundsFolder = "drawable/";

			/// <summary>
			/// A file name with its extension, exposed as a public constant for callers to pass to
			/// their own audio loading.
			/// </summary>
			public const string ScanSoundIdentifier = "scan.m4a";
		}

	}
}

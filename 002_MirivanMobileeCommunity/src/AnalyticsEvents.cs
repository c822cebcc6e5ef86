/*
 * Defines the French texts and ready-made event objects the app hands to its analytics layer.
 * Screens holds screen names, Labels holds label texts, and Actions and Categories hold action and
 * category values. Events combines them into AnalyticsEvent instances with Action, Category, Label
 * and sometimes a numeric Value. Constants ending in Format are String.Format patterns, and the
 * helper methods fill their {0} or {1} slots with titles supplied by the caller. Every factory in
 * Events sets Category to Categories.UserAction, and changing any text here changes the value
 * recorded for every event that uses it.
 */
using System;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class AnalyticsEvents
	{
		#region Screens

		/// <summary>
		/// Screen names: the fixed ones are used as they stand, and the Format ones carry one {0}
		/// slot that the helpers below fill.
		/// </summary>
		public static class Screens
		{
			public const string Home					= "Accueil";
			public const string Login					= "Login";
			/// <summary>
			/// The inner quotes are escaped so the title appears between double quotes, e.g.
			/// SummaryWithTitle("Musées") gives Sommaire "Musées".
			/// </summary>
			public const string SummaryFormat 			= "Sommaire \"{0}\"";
			public const string DetailFormat 			= "Détail \"{0}\"";
			public const string MapFormat 				= "Carte \"{0}\"";
			public const string Settings				= "Paramètres";
			public const string LangSelection			= "Choix des Langues";
			public const string CircuitDownloadFormat	= "Préchargement du parcours \"{0}\"";
			public const string TotemSummaryFormat		= "Sommaire des totems de la catégorie \"{0}\"";
			public const string Tutorial				= "Tutoriel";
			public const string QRCodeScan				= "Scanner QRCode";
			public const string CircuitDetailFormat		= "Parcours \"{0}\"";
			public const string EncyclopediaFolderFormat= "Encyclopédie du circuit \"{0}\"";
			public const string StepActions				= "Actions d'une étape";
			public const string AppCredits				= "Crédits";
			public const string CircuitCreditFormat		= "Crédits du circuit \"{0}\"";
			public const string CircuitsSummary			= "Sommaire des circuits";
			public const string StepDetailFormat		= "Détail d'étape \"{0}\"";
			public const string ActionPictureDetailFormat = "Détail de l'image \"{0}\"";
			public const string ActionQuizDetailFormat	= "Détail du quiz \"{0}\"";
			public const string ActionGalleryDetailFormat = "Détail de la galerie \"{0}\"";
			public const string ActionVideoDetailFormat = "Détail de la vidéo \"{0}\"";
			public const string ActionSoundDetailFormat = "Détail du son \"{0}\"";
			public const string ActionEventDetailFormat = "Détail de l'évènement \"{0}\"";
			public const string CartePostale			= "Carte Postale";
			public const string FormAttachmentsSummaryFormat = "Formulaire \"{0}\" - Sommaire des pièces jointes";

			/// <summary>
			/// Each helper below is a one-line String.Format over its matching constant;
			/// String.Format writes a null argument as nothing, so ActionQuizDetailWithTitle(null)
			/// leaves empty quotes after Détail du quiz.
			/// </summary>
			public static string ActionPictureDetailWithTitle(string title) {
				return String.Format(ActionPictureDetailFormat, title);
			}
			public static string ActionQuizDetailWithTitle(string title) {
				return String.Format(ActionQuizDetailFormat, title);
			}
			public static string ActionGalleryDetailWithTitle(string title) {
				return String.Format(ActionGalleryDetailFormat, title);
			}
			public static string ActionVideoDetailWithTitle(string title) {
				return String.Format(ActionVideoDetailFormat, title);
			}
			public static string ActionSoundDetailWithTitle(string title) {
				return String.Format(ActionSoundDetailFormat, title);
			}
			public static string ActionEventDetailWithTitle(string title) {
				return String.Format(ActionEventDetailFormat, title);
			}
			public static string SummaryWithTitle(string title) {
				return String.Format(SummaryFormat, title);
			}
			public static string DetailWithTitle(string title) {
				return String.Format(DetailFormat, title);
			}
			public static string CircuitDownload(string circuitTitle) {
				return String.Format(CircuitDownloadFormat, circuitTitle);
			}
			public static string TotemsSummaryWithCategory(string category) {
				return String.Format(TotemSummaryFormat, category);
			}
			public static string CircuitDetailWithTitle(string title) {
				return String.Format(CircuitDetailFormat, title);
			}
			public static string EncyclopediaFolderWithName(string name) {
				return String.Format(EncyclopediaFolderFormat, name);
			}
			public static string CircuitCreditWithTitle(string title) {
				return String.Format(CircuitCreditFormat, title);
			}
			public static string StepDetailWithTitle(string title) {
				return String.Format(StepDetailFormat, title);
			}
			/// <summary>
			/// Takes the form id rather than a title, e.g. id "42" gives Formulaire "42" - Sommaire
			/// des pièces jointes.
			/// </summary>
			public static string FormAttachmentsSummaryWithFormId(string id) {
				return String.Format(FormAttachmentsSummaryFormat, id);
			}
		}

		#endregion

		#region Labels

		/// <summary>
		/// Label texts for events; like Screens, each Format entry needs String.Format with one
		/// argument per slot.
		/// </summary>
		public static class Labels 
		{
			public const string ConnectionTrial  			= "Tentative de connexion";
			public const string ConnectionSucceded  		= "Connexion Réussie ?";
			public const string ListMode					= "Mode Liste";
			public const string MapMode						= "Mode Carte";
			/// <summary>
			/// Events.GeolocationAuthorized sends this label with a Value of 1 or 0 for the yes/no
			/// answer.
			/// </summary>
			public const string GeolocationAuthorized		= "Géolocalisation Autorisée ?";
			public const string PinSelected					= "Punaise Sélectionnée";
			public const string RouteToStationFormat		= "Guidage vers la station \"{0}\"";
			public const string ActualitesButtonTouched 	= "Bouton \"Actualités\" Touché";
			public const string HelpButtonTouched   		= "Bouton \"Aide\" Touché";
			public const string ParametersButtonTouched 	= "Bouton \"Paramètres\" Touché";
			public const string DeleteData					= "Supprimer les données";
			public const string LogOut						= "Déconnexion";
			public const string BackToHome					= "Retour à l'Accueil";
			public const string SearchFormat 				= "Recherche de : \"{0}\"";
			public const string LinkFormat 					= "Lien \"{0}\" Touché";
			/// <summary>
			/// Two slots, {0} written bare and {1} in quotes, e.g. String.Format(NavigationFormat,
			/// NavigationFormatNext, "Étape 2") gives Navigation Suivant vers "Étape 2".
			/// </summary>
			public const string NavigationFormat 			= "Navigation {0} vers \"{1}\"";
			public const string NavigationFormatPrevious 	= "Précédent";
			public const string NavigationFormatNext 		= "Suivant";
			/// <summary>
			/// Each doubled backslash is a C# escape for one literal backslash used as a separator:
			/// StepScanned("Ville", "Tour") gives Scan du parcours \ Ville \ Tour.
			/// </summary>
			public const string StepScannedFormat 			= "Scan du parcours \\ {0} \\ {1}";
			public const string LanguageSelectedFormat 		= "Sélection de la langue \"{0}\"";
			public const string PreloadData 				= "Précharger les données";
			public const string RefreshFormat				= "Rafraîchissement \"{0}\"";	
			public const string Tutorial					= "Tutorial";
			public const string DataVersion					= "Version des données";
			public const string CircuitDownloadedFormat		= "Parcours préchargé : \"{0}\"";
			/// <summary>
			/// Although the name has no Format suffix, this constant and the next one hold a {0}
			/// slot, and Events.CircuitDownloadLaunched and CircuitDownloadCancelled pass them
			/// through String.Format.
			/// </summary>
			public const string CircuitDownloadLaunched		= "Lancement du préchargement du parcours : \"{0}\"";
			public const string CircuitDownloadCancelled	= "Annulation du préchargement du parcours : \"{0}\"";
			public const string FilterOptionSelectedFormat	= "Sélection du filtre : \"{0}\"";
			public const string ExternalRouteToStepFormat	= "Guidage vers l'étape \"{0}\"";
			public const string InAppRouteToStepFormat		= "Guidage (dans l'application) de l'étape \"{0}\" vers l'étape \"{1}\"";
			public const string OnlineMapSwitch 			= "Carte mode en ligne";
			public const string OfflineMapSwitch 			= "Carte mode hors-ligne";
			public const string CircuitDiscoverMode         = "Parcours : Mode Découvrir";
			public const string CircuitMapMode              = "Parcours : Mode Carte";
			public const string CircuitStepsMode            = "Parcours : Mode Étapes";
			public const string CircuitCurrentStepMode      = "Parcours : En cours";

			/// <summary>
			/// The pattern is written inline rather than kept as a constant, so its wording lives
			/// only in this method.
			/// </summary>
			public static string TotemScanned(string totemName) {
				return String.Format("Scan du totem : \"{0}\"", totemName);
			}
			/// <summary>
			/// Maps the scan technology to the text used as the Action of scan events; a
			/// TechnologyType value outside these four cases skips every branch and returns the
			/// initial value of res.
			/// </summary>
			public static string ScanMessageWithTechnology(TechnologyType type) {
				var res = "";
				switch (type) { 
				case TechnologyType.QRCode: 
					res = "QRCode scanné";
					break;
				case TechnologyType.NFC: 
					res = "NFC scanné";
					break;
				case TechnologyType.BLE: 
					res = "BLE scanné";
					break;
				case TechnologyType.GPS: 
					res = "GPS scanné";
					break;
				}
				return res;
			}
			/// <summary>
			/// Order in the text is service, then item title, then subtitle after a space, e.g.
			/// ("Tour", "Nord", "Patrimoine", QRCode) gives Scan du service \ Patrimoine \ Tour
			/// Nord.
			/// </summary>
			public static string ItemScanned(string itemTitle, string itemSubtitle, string serviceTitle, TechnologyType type) {
				return String.Format("Scan du service \\ {0} \\ {1} {2}", serviceTitle, itemTitle, itemSubtitle);
			}
			public static string StepScanned(string circuitTitle, string stepTitle)
			{
				return String.Format(StepScannedFormat, circuitTitle, stepTitle);
			}
			public static string ExternalRouteToStep(string stepTitle)
			{
				return String.Format(ExternalRouteToStepFormat, stepTitle);
			}
			public static string InAppRouteToStep(string departureStepTitle, string arrivalStepTitle)
			{
				return String.Format(InAppRouteToStepFormat, departureStepTitle, arrivalStepTitle);
			}
			/// <summary>
			/// Chooses between the two switch labels rather than formatting, so only these two
			/// texts can result.
			/// </summary>
			public static string SwitchMapOnlineOffline(bool isOnline)
			{
				return isOnline ? OnlineMapSwitch : OfflineMapSwitch;
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Factories for complete events. Methods take the part of the label that varies, while the
		/// get-only properties have fixed content but build a new AnalyticsEvent on every read, so
		/// a caller that modifies a returned instance does not affect later reads.
		/// </summary>
		public static class Events
		{
			public static AnalyticsEvent ButtonTapped(string label) {
				return new AnalyticsEvent () {
					Action = Actions.ButtonTapped,
					Category = Categories.UserAction,
					Label = label,
				};
			}
			/// <summary>
			/// Convert.ToSingle turns true into 1 and false into 0, which gives a numeric Value
			/// alongside the fixed label.
			/// </summary>
			public static AnalyticsEvent GeolocationAuthorized(bool authorized) {
				return new AnalyticsEvent () {
					Action = Actions.AuthorizeGeolocation,
					Category = Categories.UserAction,
					Label = Labels.GeolocationAuthorized,
					Value = Convert.ToSingle (authorized)
				};
			}
			/// <summary>
			/// Value carries the element count and is 1 when the argument is omitted.
			/// </summary>
			public static AnalyticsEvent PinSelected(int numberOfElements = 1) {
				return new AnalyticsEvent () {
					Action = Actions.PinSelected,
					Category = Categories.UserAction,
					Label = Labels.PinSelected,
					Value = Convert.ToSingle(numberOfElements)
				};
			}
			public static AnalyticsEvent SummaryListMode {
				get { return new AnalyticsEvent ()
					{
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.ListMode
					};
				}
			}
			public static AnalyticsEvent SummaryMapMode {
				get { return new AnalyticsEvent ()
					{
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.MapMode
					};
				}
			}
			public static AnalyticsEvent DeleteData {
				get { return new AnalyticsEvent ()
					{
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.DeleteData
					};
				}
			}
			public static AnalyticsEvent BackToHome {
				get { return new AnalyticsEvent ()
					{
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.BackToHome
					};
				}
			}
			/// <summary>
			/// Action here is LinkTouched rather than ButtonTapped, and the link text goes inside
			/// the quoted label.
			/// </summary>
			public static AnalyticsEvent LinkClicked(string link) {
				return new AnalyticsEvent () {
					Action = Actions.LinkTouched,
					Category = Categories.UserAction,
					Label = String.Format(Labels.LinkFormat, link),
				};
			}
			public static AnalyticsEvent LanguageSelected(string language) {
				return new AnalyticsEvent () {
					Action = Actions.ButtonTapped,
					Category = Categories.UserAction,
					Label = String.Format(Labels.LanguageSelectedFormat, language),
				};
			}
			public static AnalyticsEvent PreloadData {
				get	{ return new AnalyticsEvent()
					{
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.PreloadData
					};
				}
			}
			public static AnalyticsEvent Tutorial {
				get	{ return new AnalyticsEvent() {
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.Tutorial
					};
				}
			}
			public static AnalyticsEvent DataVersion {
				get	{ return new AnalyticsEvent() {
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.DataVersion
					};
				}
			}
			/// <summary>
			/// chosenDelay is inserted as text, so the caller decides how the delay is worded.
			/// </summary>
			public static AnalyticsEvent Refresh(string chosenDelay) {
				return new AnalyticsEvent () {
					Action = Actions.ButtonTapped,
					Category = Categories.UserAction,
					Label = String.Format(Labels.RefreshFormat, chosenDelay),
				};
			}
			/// <summary>
			/// Completed, launched and cancelled downloads all use ButtonTapped and differ only in
			/// their label.
			/// </summary>
			public static AnalyticsEvent CircuitDownloaded(string circuitTitle) {
				return new AnalyticsEvent() {
					Action = Actions.ButtonTapped,
					Category = Categories.UserAction,
					Label = String.Format(Labels.CircuitDownloadedFormat, circuitTitle)
				};
			}
			public static AnalyticsEvent CircuitDownloadCancelled(string circuitTitle) {
				return new AnalyticsEvent() {
					Action = Actions.ButtonTapped,
					Category = Categories.UserAction,
					Label = String.Format(Labels.CircuitDownloadCancelled, circuitTitle)
				};
			}
			public static AnalyticsEvent CircuitDownloadLaunched(string circuitTitle) {
				return new AnalyticsEvent() {
					Action = Actions.ButtonTapped,
					Category = Categories.UserAction,
					Label = String.Format(Labels.CircuitDownloadLaunched, circuitTitle)
				};
			}
			/// <summary>
			/// Uses Actions.Selection, so filter choices are kept apart from ButtonTapped events.
			/// </summary>
			public static AnalyticsEvent FilterOptionSelected(string optionName) {
				return new AnalyticsEvent() {
					Action = Actions.Selection,
					Category = Categories.UserAction,
					Label = String.Format(Labels.FilterOptionSelectedFormat, optionName)
				};
			}
			/// <summary>
			/// Action comes from Labels.ScanMessageWithTechnology rather than from Actions, so
			/// scans are grouped by technology while the label names the service and the item.
			/// </summary>
			public static AnalyticsEvent ItemScanned(string itemTitle, string itemSubtitle, string serviceTitle, TechnologyType type) {
				return new AnalyticsEvent () {
					Action = Labels.ScanMessageWithTechnology(type),
					Category = Categories.UserAction,
					Label = Labels.ItemScanned(itemTitle, itemSubtitle, serviceTitle, type),	
				};
			}
			/// <summary>
			/// The raw service title is the whole label, with no surrounding text.
			/// </summary>
			public static AnalyticsEvent ServiceSelected(string serviceTitle) {
				return new AnalyticsEvent () {
					Action = Actions.ServiceSelection,
					Category = Categories.UserAction,
					Label = serviceTitle
				};
			}
			/// <summary>
			/// Action is QRCodeScanned whatever the technology, which differs from ItemScanned and
			/// StepScanned.
			/// </summary>
			public static AnalyticsEvent TotemScanned(string totemName) {
				return new AnalyticsEvent () {
					Action = Actions.QRCodeScanned,
					Category = Categories.UserAction,
					Label = Labels.TotemScanned(totemName)
				};
			}
			/// <summary>
			/// Same pattern as ItemScanned: the technology text becomes the Action, and the circuit
			/// and step titles go into the label.
			/// </summary>
			public static AnalyticsEvent StepScanned(string circuitTitle, string stepTitle, TechnologyType type)
			{
				return new AnalyticsEvent () {
					Action = Labels.ScanMessageWithTechnology(type),
					Category = Categories.UserAction,
					Label = Labels.StepScanned(circuitTitle, stepTitle),	
				};
			}
			public static AnalyticsEvent ExternalRouteToStep(string stepTitle)
			{
				return new AnalyticsEvent () {
					Action = Actions.ButtonTapped,
					Category = Categories.UserAction,
					Label = Labels.ExternalRouteToStep(stepTitle),	
				};
			}
			/// <summary>
			/// The departure title fills the first quoted slot and the arrival title the second.
			/// </summary>
			public static AnalyticsEvent InAppRouteToStep(string departureStepTitle, string arrivalStepTitle)
			{
				return new AnalyticsEvent () {
					Action = Actions.ButtonTapped,
					Category = Categories.UserAction,
					Label = Labels.InAppRouteToStep(departureStepTitle, arrivalStepTitle),	
				};
			}
			public static AnalyticsEvent SwitchMapOnlineOffline(bool isOnline)
			{
				return new AnalyticsEvent () {
					Action = Actions.ButtonTapped,
					Category = Categories.UserAction,
					Label = Labels.SwitchMapOnlineOffline(isOnline),	
				};
			}
			public static AnalyticsEvent CircuitDiscoverMode {
				get	{ return new AnalyticsEvent()
					{
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.CircuitDiscoverMode
					};
				}
			}
			public static AnalyticsEvent CircuitMapMode {
				get	{ return new AnalyticsEvent()
					{
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.CircuitMapMode
					};
				}
			}
			public static AnalyticsEvent CircuitStepsMode {
				get	{ return new AnalyticsEvent()
					{
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.CircuitStepsMode
					};
				}
			}
			public static AnalyticsEvent CircuitCurrentStepMode {
				get	{ return new AnalyticsEvent()
					{
						Action = Actions.ButtonTapped,
						Category = Categories.UserAction,
						Label = Labels.CircuitCurrentStepMode
					};
				}
			}
		}

		#endregion

		#region Actions

		/// <summary>
		/// Action values placed on events; the scan events above take their Action from
		/// Labels.ScanMessageWithTechnology instead.
		/// </summary>
		public static class Actions
		{
			public const string FormSent                  = "Formulaire Envoyé";
			public const string UserConnection			  = "Connexion Utilisateur";
			public const string ButtonTapped 			  = "Bouton Touché";
			public const string AuthorizeGeolocation 	  = "Géolocalisation Autorisée";
			public const string PinSelected  			  = "Punaise Sélectionnée";
			public const string Search 					  = "Recherche";
			public const string LinkTouched 			  = "Lien Touché";
			public const string NavigationGesture 		  = "Geste de Navigation";
			public const string QRCodeScanned 			  = "QRCode Scanné";
			public const string Scan  		  			  = "Scan";
			public const string Selection  		  		  = "Sélection";
			public const string SliderValueChanged  	  = "Curseur Bougé";
			public const string ServiceSelection 	  	  = "Sommaire sélectionné";
		}

		#endregion

		#region Categories

		/// <summary>
		/// Broad grouping stored in each event's Category field.
		/// </summary>
		public static class Categories
		{
			public const string UserAction 				  = "Action Utilisateur";
			public const string ServerResponse 			  = "Réponse Serveur";
		}

		#endregion
	}
}

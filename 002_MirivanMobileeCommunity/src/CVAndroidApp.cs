/*
 * Android application base class that prepares shared services when the process starts. OnCreate
 * sets up logging and Insights, stores the application context in static holders, then builds the
 * cache, database, dependency registrations and image loader in a fixed order. SetupDatabase,
 * SetupDI and Router are virtual, so subclasses can replace the database setup, the registrations
 * or the router type. The static AppContext set in OnCreate is read later by SetupDI and
 * NavigateToSplashscreen.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Runtime;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity.Domain.Circuits;
using Mirivan.Mobile.eCommunity.Domain.Forms;
using Com.Nostra13.Universalimageloader.Cache.Disc;
using Com.Nostra13.Universalimageloader.Cache.Memory;
using Com.Nostra13.Universalimageloader.Cache.Memory.Impl;
using Com.Nostra13.Universalimageloader.Core;
using i18nNet;
using Java.IO;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public abstract class CVAndroidApp : Application
	{
		/// <summary>
		/// Null until OnCreate assigns it, so static callers that run before application startup
		/// would get null.
		/// </summary>
		public static Context AppContext;

		/// <summary>
		/// Constructor the Xamarin runtime uses to wrap an existing Java object; it only forwards
		/// the handle and its ownership.
		/// </summary>
		public CVAndroidApp(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Returns true only when the check reports Success. Any other code returns false, and a
		/// dialog is shown first only when the error is user-recoverable and a dialog could be
		/// created.
		/// </summary>
		public static bool CheckPlayServices(Activity activity)
		{
			int resultCode = Android.Gms.Common.GooglePlayServicesUtil.IsGooglePlayServicesAvailable(activity);
			if(resultCode != Android.Gms.Common.ConnectionResult.Success) {
				if(Android.Gms.Common.GooglePlayServicesUtil.IsUserRecoverableError(resultCode)) {
					// Resolve or download Google Play Services
					var errorDialog = Android.Gms.Common.GooglePlayServicesUtil.GetErrorDialog(resultCode, activity, 0);
					if(errorDialog != null) {
						errorDialog.Show();
					}
				}
				return false;
			}
			return true;
		}

		public override void OnCreate()
		{
			base.OnCreate();

			#region Insights
			// Insights starts only with a non-blank key, and a failure is logged as a warning so
			// startup goes on.
			if(!string.IsNullOrWhiteSpace(CVAppSettings.Insights.ApiKey)) {
				try {
					Xamarin.Insights.Initialize(CVAppSettings.Insights.ApiKey, this);
				} catch(Exception ex){
					CVLog.Warning("SetupAnalyticsAndInsightsKeysFromAppResources : " + ex.Message + " " + ex.StackTrace);
				}
			}
			CVLog.LogLevel = CVLogLevel.Info;
			#endregion

			#region Android Context
			// Must be assigned before SetupDI runs, because SetupDI passes AppContext to
			// CVGeolocator and CVGeocoder.
			AppContext = this.ApplicationContext;
			AndroidContext.SharedContext = this.ApplicationContext;
			#endregion

			#region CVUserDefaults
			CVUserPreferences.Instance.Context = this;
			#endregion

			#region Toolkit : CVCache
			// 26214400 bytes is 25 × 1024 × 1024, a 25 MiB cache.
			CVCache.SharedCache = new CVCache(this.ApplicationContext, 26214400L);
			#endregion

			#region i18n
			i18n.Context = this;
			#endregion

			// SetupDI reads i18n.PreferredLanguage for the HTTP clients, so it needs i18n.Context,
			// which is set just above. The translation reload only happens afterwards.
			SetupDatabase();
			SetupDI();
			CVAppResourcesUtil.ImportResourcesFromAppBundle();
			i18n.ReloadTranslations();
			
			#region Setup Analytics and Insights keys
			CVAppSettings.SetupAnalyticsAndInsightsKeysFromAppResources();
			#endregion

			#region Setup ImageLoader
			// Images are cached on disk under the app cache directory, and held in memory through
			// a weak cache with only one size kept per image.
			var config = new ImageLoaderConfiguration.Builder(ApplicationContext)
				.DiscCache(new CustomDiscCache(new Java.IO.File(MobileDirectory.AppCacheDirectory), new FileNameGenerator()))
				.MemoryCache(new WeakMemoryCache())
				.DenyCacheImageMultipleSizesInMemory()
				.Build();
			ImageLoader.Instance.Init(config);
			#endregion
		}

		public static void NavigateToSplashscreen(Context context)
		{
			// The intent targets the router's starter activity. ClearTop finishes any activities
			// above that activity if it is already in the task.
			Intent intent = new Intent(AppContext, AResource.Router.StarterActivityType);
			intent.AddFlags(ActivityFlags.ClearTop);
			context.StartActivity(intent);
		}

		protected virtual void SetupDatabase() {
			// The database lives in the personal folder as eCommunity.db3.
			string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			path = System.IO.Path.Combine(path, "eCommunity.db3");

			CVLog.Debug(path);

			// Both branches create the database at the path. With a seed, Create is then called
			// again with the bundled seed.db3 stream, which is disposed once that call returns.
			if(AResource.Database.UseSeed == false) {
				ECommunityDatabase.Create(path);
			} else {
				ECommunityDatabase.Create(path);
				using(var stream = Assets.Open("seed.db3")) {
					ECommunityDatabase.Create(path, stream, 1);
				}
			}
		}

		protected virtual void SetupDI() {
			CVLog.Debug("SetupDI");
			DI.RegisterConstant(new Fonts(), typeof(IFonts), null);

			ECommunityClient ecommunity = new ECommunityClient(CVAppSettings.Urls.Aggregator);
			ecommunity.AcceptLanguage = i18n.PreferredLanguage;
			TourClient tour = new TourClient(CVAppSettings.Urls.Tour);
			tour.AcceptLanguage = i18n.PreferredLanguage;

			DI.RegisterConstant(ecommunity, typeof(IECommunityClient), null);
			DI.RegisterConstant(tour, typeof(ITourClient), null);

			DI.RegisterConstant(new GoogleAnalyticsClient(), typeof(IAnalyticsClient), null);

			// The header is added after registration, but it goes onto the same client object that
			// was passed to RegisterConstant.
			ecommunity.DefaultHeaders.Add("X-ecommunity-appid", CVAppSettings.App.AppId);

			// This goes through the virtual factory so a subclass can supply its own Router. The
			// one instance is registered under three service types.
			Router router = Router();

			DI.RegisterConstant(router, typeof(Router), null);
			DI.RegisterConstant(router, typeof(IECommunityRouter), null);
			DI.RegisterConstant(router, typeof(ITourRouter), null);
			DI.RegisterConstant(new CVGeolocator(AppContext), typeof(ICVGeolocator), null);
			DI.RegisterConstant(new CVGeocoder(AppContext), typeof(ICVGeocoder), null);

			LanguagesViewModel language_view_model = new LanguagesViewModel();
			language_view_model.RestoreFromPreferences();

			DI.RegisterConstant(language_view_model, typeof(ILanguagesViewModel), null);

			var currentResources = AppResources.GetCurrentResources();
			DesignViewModel designViewModel = new DesignViewModel(router);
			// The design view model gets app resources only when some are present; otherwise it
			// keeps its constructor state.
			if(currentResources != null)
			{
				designViewModel.UpdateWithAppResources(currentResources);
			}
			DI.RegisterConstant(designViewModel, typeof(IDesignViewModel), null);

			DI.RegisterConstant(new ScannedStepService(), typeof(IScannedStepService), null);
			DI.RegisterConstant(new ScanService(CVAppSettings.Urls.Tour), typeof(IScanService), null);
			DI.RegisterConstant(new ScannedItemService(), typeof(IScannedItemService), null);
			DI.RegisterConstant(new CVSoundPlayer(this), typeof(ICVSoundPlayer), null);
			DI.RegisterConstant(new CVAudioRecorder(), typeof(ICVAudioRecorder), null);


			DI.RegisterConstant(new SoundPlayer(this), typeof(ISoundPlayer), null);

			// A single GcmService object is registered both as its concrete type and as the
			// push-registration interface.
			var gcmService = new GcmService();
			DI.RegisterConstant(gcmService, typeof(GcmService), null);
			DI.RegisterConstant(gcmService, typeof(IPushNotificationsRegistrer), null);
			DI.RegisterConstant(new PushNotificationsReceiver(), typeof(IPushNotificationsReceiver), null);

			DI.RegisterConstant(new EPNSClient(), typeof(IEPNSClient), null);
			DI.RegisterConstant(new PushNotificationsService(), typeof(PushNotificationsService), null);

			DI.RegisterConstant(new Forms(ecommunity), typeof(IForms), null);

			DI.RegisterConstant(new BLEScanner(this.ApplicationContext), typeof(IBLEScanner), null);

			DI.RegisterConstant(new CircuitsViewModels(tour), typeof(ICircuitsViewModels), null);
		}

		protected virtual Router Router() {
			return new Router();
		}

		private void Linker() {
			// Keep code to avoid linking bugs

			new System.ComponentModel.ArrayConverter();
			new System.ComponentModel.TypeConverter();

			new System.ComponentModel.BooleanConverter();
			new System.ComponentModel.StringConverter();
			new System.ComponentModel.CharConverter();
			new System.ComponentModel.DateTimeConverter();
			new System.ComponentModel.SingleConverter();
			// EnumConverter needs a type argument, and typeof(int) serves only to reach the
			// constructor.
			new System.ComponentModel.EnumConverter(typeof(int));
			new System.ComponentModel.Int32Converter();
		}
	}
}

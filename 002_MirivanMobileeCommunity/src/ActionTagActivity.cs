/*
 * Shows the tag action screen and reads NFC tags while it is in the foreground. OnCreate builds
 * the fragment and action bar from the intent's view model, then gets the device's NFC adapter and
 * a pending intent that targets this activity. OnResume and OnPause switch foreground dispatch on
 * and off. Each tag that arrives comes through OnNewIntent, where its records are decoded and
 * passed to the view model's ScanUrl. Every adapter call is skipped when the device has no NFC
 * adapter.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Nfc;
using Android.Nfc.Tech;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;

namespace Mirivan.Mobile.eCommunity
{
	[Activity(Label = "", 
		Theme = "@style/AppTheme", 
		UiOptions = Android.Content.PM.UiOptions.SplitActionBarWhenNarrow, 
		ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation
		       | Android.Content.PM.ConfigChanges.Keyboard
		       | Android.Content.PM.ConfigChanges.KeyboardHidden
		       | Android.Content.PM.ConfigChanges.ScreenSize
	)]
	public class ActionTagActivity : BaseActivity, NfcAdapter.ICreateNdefMessageCallback
	{
		public const string ExtraViewModel = "viewmodel";
		
		NfcAdapter _adapter;
		PendingIntent _pendingIntent;
		IntentFilter[] _intentFiltersArray;
		string[][] _techListsArray;

        public ActionTagViewModel ViewModel { get; set; } 
		
		protected override void OnCreate(Bundle savedInstanceState)
		{
            ViewModel = Intent.GetExtra<ActionTagViewModel>(ExtraViewModel);
            
            base.OnCreate(savedInstanceState);
			
            if (ShouldReturnAfterBaseCreate())
                return;
			
			SetContentView(AResource.Layout.ActivitySingleFragment);
			var fragmentTransaction = SupportFragmentManager.BeginTransaction();
			fragmentTransaction.Replace(AResource.Id.FragmentContainer, ActionTagFragment.NewInstance(ViewModel));
			fragmentTransaction.Commit();

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			
			if (ViewModel.CircuitDesignVM != null) {
                SupportActionBar.SetHomeAsUpIndicator(ActionBarIcon.Create(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha,
                    ViewModel.CircuitDesignVM.NavBarTextColor));
				this.SetStatusColorWithActionBarColor(ViewModel.CircuitDesignVM.NavBarBackgroundColor.ToAndroidColor());
				var background = new SupportActionBarCircuitBackgroundDrawable(ViewModel.CircuitDesignVM);
				SupportActionBar.SetBackgroundDrawable(background);
			}
					
			_adapter = NfcAdapter.GetDefaultAdapter(this);
			
			// SingleTop makes a tag delivered through this pending intent reach the running
			// instance via OnNewIntent instead of starting a new activity.
			_pendingIntent = PendingIntent.GetActivity(this, 0, new Intent(this, typeof(ActionTagActivity)).AddFlags(ActivityFlags.SingleTop), 0);
			var filter = new IntentFilter(NfcAdapter.ActionNdefDiscovered);
			
			try {
				filter.AddDataType("*/*");
			} catch (Exception) {
			}
			
			// Null filters and null tech lists make foreground dispatch a wildcard, so every tag
			// is sent to this activity while it is resumed.
			_intentFiltersArray = null;
			_techListsArray = null;
			 
			if (_adapter != null)
				_adapter.SetNdefPushMessageCallback(this, this);
		}

		protected override string GetActionBarTitle()
		{
			return "";
		}

		public override string ScreenName()
		{
            return ViewModel.AnalyticsTitle;
		}
 
 		protected override void OnResume()
 		{
 			base.OnResume();
 			
			if (_adapter != null)
	 			_adapter.EnableForegroundDispatch(this, _pendingIntent, _intentFiltersArray, _techListsArray);
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
 			
			var ndef = Ndef.Get((Android.Nfc.Tag)intent.GetParcelableExtra(NfcAdapter.ExtraTag));
			
			if (ndef != null && ndef.CachedNdefMessage != null) {
				// Each record's payload is read as UTF-8 text and scanned separately, so a tag
				// with three records gives three ScanUrl calls.
				foreach (NdefRecord rec in ndef.CachedNdefMessage.GetRecords()) {
					var url = Encoding.UTF8.GetString(rec.GetPayload());
					Toolkit.CVLog.Debug("******************" + url);
					ViewModel.ScanUrl(url, TechnologyType.NFC);
				}
			
			}
			
		}
		
		protected override void OnPause()
		{
			base.OnPause();
			
			// Foreground dispatch must be turned off before the activity leaves the foreground, so
			// this undoes the OnResume call.
			if (_adapter != null)
				_adapter.DisableForegroundDispatch(this);
		}
		
		public NdefMessage CreateNdefMessage(NfcEvent e)
		{
			// Returning null pushes no NDEF message to a peer device.
			return null;
		}
		
	}
}

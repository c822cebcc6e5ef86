/*
 * Starts recording audio as soon as the screen opens, with a two-minute limit, and shows the
 * remaining time. Whenever the view model reports a recorded file path, the static SoundPicked
 * event is raised with that file. The home button, shown with the accept icon, stops recording and
 * closes the screen.
 */
namespace Mirivan.Mobile.eCommunity
{
	using System;
	using Android.App;
	using Android.OS;
	using ReactiveUI;
	using Android.Widget;
	using Android.Views;
	using System.Reactive.Linq;
	using System.Reactive.Subjects;
	using System.Reactive.Disposables;
	using Android.Content.PM;
	using Mirivan.Mobile.Toolkit;
	using EventArgs = System.EventArgs;

	[Activity (Theme = "@style/AppTheme", 
		UiOptions = UiOptions.SplitActionBarWhenNarrow)]		
	public class SoundPickerActivity : BaseActivity
	{
		AudioRecordViewModel _viewmodel;
		TextView _timeTextView;

		/// <summary>
		/// Static, so a caller can subscribe before starting the activity; handlers stay attached
		/// until they remove themselves.
		/// </summary>
		public static event EventHandler<SoundPickedEventArgs> SoundPicked;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			if (ShouldReturnAfterBaseCreate())
				return;

			SetContentView(Resource.Layout.activity_soundpicker);

			SupportActionBar.Title = "";
			SupportActionBar.SetHomeButtonEnabled (true);
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create (Resource.Drawable.ic_action_accept, null));

			_viewmodel = new AudioRecordViewModel (TimeSpan.FromMinutes (2));
			_viewmodel.StartRecordingCommand.Execute (null);
			// WhereNotNull skips the initial null path, so the event fires only once a path is
			// set.
			RegisterDisposable (_viewmodel.WhenAnyValue (vm => vm.CurrentRecordedFilePath).WhereNotNull ()
				.Subscribe(filePath => SoundPicked(this, SoundPickedEventArgs.CreateWithFile(_viewmodel.CurrentRecordedFilePath))));

			_timeTextView = FindViewById<TextView> (Resource.Id.time_textview);
			RegisterDisposable (_viewmodel.WhenAnyValue (vm => vm.RemainingTime).Subscribe(time => {
				// Each time update is applied to the view through the shared UI thread dispatcher.
				CVUIThreadDispatcher.SharedDispatcher.Invoke(()=> { _timeTextView.Text = time; });
			}));
		}

		protected override string GetActionBarTitle ()
		{
			return "";
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch(item.ItemId)
			{
			case Android.Resource.Id.Home:
				// Home means done here: recording stops, then the screen closes without using the
				// base Customize.OnBackPressed hook.
				_viewmodel.StopRecordingCommand.Execute(null);
				this.Finish();
				return true;
			}
			return base.OnOptionsItemSelected (item);
		}
	}
}

/*
 * Drives an Android screen for a timed game: before it starts, a description, a picture and a go
 * button; while it runs, a countdown, a signal-strength gauge, a range progress bar and a list of
 * researches. OnCreate builds the list adapter over the view model's Researches, and OnCreateView
 * finds the views, applies colours and subscribes to view model properties, sending each change to
 * the UI thread as a visibility, text or size update. The nested adapter binds each research to a
 * ViewHolder that owns its subscriptions and drops them on rebind or recycle, while
 * SignalStrengthView paints a gradient with a thin bar placed by the current strength.
 */
namespace Mirivan.Mobile.eCommunity
{
	using System;
	using System.Reactive.Linq;
	using SharpKml.Base;
	using Toolkit;
	using Android.Content;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.OS;
	using Color = Android.Graphics.Color;
	using Android.Support.V7.Widget;
	using Android.Util;
	using Android.Views;
	using Android.Widget;
	using ReactiveUI;
	using System.Linq;
	using System.Collections.Generic;
	using System.Collections;
	
	public class ActionChronoGameFragment : BaseFragment
	{
		private LinearLayout _notGameLayout;
		private TextView _descriptionTextView;
		private FrameLayout _goButtonLayout;
		private ImageView _imageview;
		private LinearLayout _gameLayout;
		private TextView _remainingTimeTextView;
		private TextView _yourResearchesLabel;
		private RecyclerView _recyclerview;
		private RelativeLayout _conclusionLayout;
		private View _finalRangeProgressView;
		private LinearLayout _signalStrengthLayout;
		private TextView _signalStrengthLabel;

		/// <summary>
		/// Created in OnCreate so it exists before OnCreateView attaches it; it keeps a reference
		/// to the view model's Researches collection and reads it on demand.
		/// </summary>
		private ResearchesAdapter _adapter;

		public ActionChronoGameViewModel ViewModel { get; set; }

		/// <summary>
		/// ViewModel has to be set before the fragment is created, because OnCreate and
		/// OnCreateView both dereference it.
		/// </summary>
		public static ActionChronoGameFragment NewInstance(ActionChronoGameViewModel vm)
		{
			return new ActionChronoGameFragment { ViewModel = vm };
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			_adapter = new ResearchesAdapter (ViewModel.Researches, Activity);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate (Resource.Layout.fragment_action_chrono_game, container, false);

			_notGameLayout = view.FindViewById<LinearLayout> (Resource.Id.not_game_layout);
			_descriptionTextView = view.FindViewById<TextView> (Resource.Id.description_textview);
			_goButtonLayout = view.FindViewById<FrameLayout> (Resource.Id.go_button_layout);
			_imageview = view.FindViewById<ImageView> (Resource.Id.imageview);
			_gameLayout = view.FindViewById<LinearLayout> (Resource.Id.game_layout);
			_remainingTimeTextView = view.FindViewById<TextView> (Resource.Id.remaining_time_textview);
			_yourResearchesLabel = view.FindViewById<TextView> (Resource.Id.your_researches_textview);
			_recyclerview = view.FindViewById<RecyclerView> (Resource.Id.recyclerview);
			_conclusionLayout = view.FindViewById<RelativeLayout> (Resource.Id.conclusion_layout);
			_finalRangeProgressView = view.FindViewById<View> (Resource.Id.final_range_progress_view);
			_signalStrengthLayout = view.FindViewById<LinearLayout> (Resource.Id.signal_strength_layout);
			_signalStrengthLabel = view.FindViewById<TextView> (Resource.Id.signal_strength_label);

			_signalStrengthLabel.Text = ViewModel.SignalStrengthLabel;
			// Gauge height of 54dp in pixels, e.g. 108 px at a density of 2.0.
			var height = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 54, Resources.DisplayMetrics);

			// The gauge is built in code and placed in the placeholder layout; the subscriptions
			// below capture this local instance.
			var signalStrengthView = new SignalStrengthView (Activity, 
				                          ViewModel.SignalStrengthBackgroundStartColor.ToAndroidColor (),
				                          ViewModel.SignalStrengthBackgroundEndColor.ToAndroidColor (),
				                          ViewModel.SignalStrengthIndicatorColor.ToAndroidColor ());
			
			signalStrengthView.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, height);
			_signalStrengthLayout.AddView (signalStrengthView);

			_finalRangeProgressView.SetBackgroundColor (ViewModel.FinalRangeProgressColor.ToAndroidColor());
			
			_recyclerview.HasFixedSize = true;
			_recyclerview.SetLayoutManager(new LinearLayoutManager (Activity));
			_recyclerview.SetAdapter (_adapter);

			var textColor = ViewModel.TextColor.ToAndroidColor ();
			var timeColor = ViewModel.TimeColor.ToAndroidColor ();

			_signalStrengthLabel.SetTextColor (textColor);
			_descriptionTextView.SetTextColor (textColor);
			_yourResearchesLabel.SetTextColor (textColor);
			_remainingTimeTextView.SetTextColor (timeColor);
			_remainingTimeTextView.SetBackgroundColor (textColor);

			// Screen width in pixels, read once; the progress bar width below is scaled from it.
			var deviceWidth = Activity.Window.WindowManager.DefaultDisplay.Width;

			// WhenAnyValue emits the current value on subscription, so the initial state is drawn
			// at once; there is no UI dispatch here because SetSignalStrength dispatches itself.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.SignalStrength).Subscribe ((strength) => 
			{
				signalStrengthView.SetSignalStrength(strength);
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowSignalStrength).Subscribe ((show) => 
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					signalStrengthView.SetVisible(show, ViewStates.Gone);
				});
			}));

			// Progress is a fraction of the screen width: on a 1080 px screen a progress of 0.5
			// gives a bar 540 px wide and 12dp high; replacing LayoutParameters makes the view lay
			// out again.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.FinalRangeProgress).Subscribe ((progress) => 
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					var width = (int)(deviceWidth * progress);
					var progressBarHeight = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 12, Resources.DisplayMetrics);
					_finalRangeProgressView.LayoutParameters = new LinearLayout.LayoutParams(width, progressBarHeight);
				});
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowConclusion).Subscribe ((show) => 
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					_conclusionLayout.SetVisible(show, ViewStates.Gone);
				});
			}));

			// The game and not-game layouts stay mutually exclusive: one is shown while the other
			// is Gone.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowGame).Subscribe ((show) => 
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					_gameLayout.SetVisible(show, ViewStates.Gone);
					_notGameLayout.SetVisible(!show, ViewStates.Gone);
				});
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowGoButton).Subscribe ((show) => 
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					_goButtonLayout.SetVisible(show, ViewStates.Gone);
				});
			}));

			// A description change also reloads the picture from PictureUrl, so the image is set
			// again whichever of the two properties changes.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.Description).Subscribe ((text) => 
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					ImageViewTool.SetImageWithUrl(ViewModel.PictureUrl, _imageview);
					_descriptionTextView.Text = text;
				});
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.PictureUrl).Subscribe ((text) => 
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					ImageViewTool.SetImageWithUrl(ViewModel.PictureUrl, _imageview);
				});
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.RemainingTime).Subscribe ((text) => 
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					_remainingTimeTextView.Text = text;
				});
			}));

			// Any change to the collection refreshes the whole list, and the adapter then counts
			// the items again.
			RegisterDisposable (ViewModel.Researches.Changed.Subscribe ((_) => 
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					_adapter.NotifyDataSetChanged();
				});
			}));

			_yourResearchesLabel.Text = ViewModel.YourResearchesLabel;
			// The handler is attached to the freshly inflated go button each time the view is
			// created.
			_goButtonLayout.Click += (a, b) => {
				ViewModel.StartChrono();
			};

			// Optional hook, taken from ActionMiniGameFragment's Customize and run last, so it
			// receives the fully bound view together with the view model.
			if (ActionMiniGameFragment.Customize.AfterOnCreateView != null) {
				ActionMiniGameFragment.Customize.AfterOnCreateView (view, ViewModel);
			}

			return view;
		}

		/// <summary>
		/// Serves rows from a plain enumerable, so both the count and each positional lookup go
		/// through LINQ rather than an indexed list.
		/// </summary>
		public class ResearchesAdapter : RecyclerView.Adapter
		{
			private IEnumerable<ActionChronoGameViewModel.ResearchViewModel> _items;
			private Context _context;

			public ResearchesAdapter(IEnumerable<ActionChronoGameViewModel.ResearchViewModel> items, Context context)
			{
				_items = items;
				_context = context;
			}

			public override int ItemCount {
				get {
					// Count() walks the sequence unless it implements ICollection<T>, so this cost
					// depends on the collection type.
					return _items.Count ();
				}
			}

			public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
			{
				// The cast holds because OnCreateViewHolder creates only this ViewHolder type.
				var researchHolder = holder as ViewHolder;
				var research = _items.ElementAt (position);
				researchHolder.Configure (research);
			}

			public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
			{
				var view = LayoutInflater.From(_context).Inflate(Resource.Layout.adapter_chrono_game_research, null, false);
				return new ViewHolder (view);
			}

			/// <summary>
			/// Recycling drops the holder's subscriptions and click handler, so a row that has left
			/// the screen stops reacting to its old research.
			/// </summary>
			public override void OnViewRecycled(Java.Lang.Object holder)
			{
				base.OnViewRecycled(holder);
				if (holder is ViewHolder) {
					(holder as ViewHolder).Dispose();
				}
			}

			public class ViewHolder : RecyclerView.ViewHolder
			{
				private ImageView _iconImageView;
				private TextView _nameTextView;
				private RelativeLayout _nameBorderLayout;
				private ImageView _flashImageView;

				/// <summary>
				/// Each handle is non-null only while the holder is bound to a research.
				/// </summary>
				private IDisposable _backgroundColorDisposable;
				private IDisposable _flashDisposable;
				private IDisposable _nameDisposable;
				private IDisposable _showIconDisposable;
				private EventHandler _flashClickHandler;

				public ViewHolder(View view): base(view)
				{
					_iconImageView = view.FindViewById<ImageView> (Resource.Id.icon_imageview);
					_nameTextView = view.FindViewById<TextView> (Resource.Id.name_textview);
					_flashImageView = view.FindViewById<ImageView> (Resource.Id.flash_imageview);
					_nameBorderLayout = view.FindViewById<RelativeLayout> (Resource.Id.name_border_layout);

					// The loader animation starts once per holder and keeps running; ShowIcon only
					// toggles its visibility. The ble_loader drawable must be an
					// AnimationDrawable, or the as-cast yields null and Start throws.
					_iconImageView.SetBackgroundResource (Resource.Drawable.ble_loader);
					(_iconImageView.Background as AnimationDrawable).Start ();
				}

				public void Configure(ActionChronoGameViewModel.ResearchViewModel viewmodel)
				{
					// Without this, a rebound row would keep the previous research's subscriptions
					// updating it and would gain a second click handler, so one tap would call
					// ScanQRCode on both research view models.
					Dispose ();

					ImageViewTool.SetImageCVImage (EnDurResources.Images.FlashQRCodeIcon.CreateTintedImageWithColor(CVColor.WhiteColor), _flashImageView);

					var textColor = viewmodel.TextColor.ToAndroidColor ();
					_nameTextView.SetTextColor (textColor);
					_nameTextView.SetBackgroundColor (Color.White);
					_nameBorderLayout.SetBackgroundColor (textColor);

					// Each subscription fires immediately with the current value, so the row takes
					// its colour, visibility and name at bind time.
					_backgroundColorDisposable = viewmodel.WhenAnyValue (vm => vm.BackgroundColor).Subscribe((color) => {
						CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
							ItemView.SetBackgroundColor (color.ToAndroidColor ());
						});
					});

					_flashDisposable = viewmodel.WhenAnyValue (vm => vm.ShowFlashButton).Subscribe((show) => {
						CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
							_flashImageView.SetVisible(show, ViewStates.Gone);
						});
					});

					_showIconDisposable = viewmodel.WhenAnyValue (vm => vm.ShowIcon).Subscribe((show) => {
						CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
							_iconImageView.SetVisible(show, ViewStates.Gone);
						});
					});

					_nameDisposable = viewmodel.WhenAnyValue (vm => vm.Name).Subscribe((icon) => {
						CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
							_nameTextView.Text = viewmodel.Name;
						});
					});

					// Kept in a field so Dispose can unsubscribe the exact delegate that was
					// added.
					_flashClickHandler = (a, b) => {
						viewmodel.ScanQRCode();
					};
					_flashImageView.Click += _flashClickHandler;
				}

				/// <summary>
				/// Each handle is nulled after disposal, so calling this twice, as Configure and
				/// then recycling do, is harmless; it leaves the loader animation and the views
				/// untouched.
				/// </summary>
				public void Dispose()
				{
					if (_backgroundColorDisposable != null) {
						_backgroundColorDisposable.Dispose ();
						_backgroundColorDisposable = null;
					}

					if (_flashDisposable != null) {
						_flashDisposable.Dispose ();
						_flashDisposable = null;
					}

					if (_nameDisposable != null) {
						_nameDisposable.Dispose ();
						_nameDisposable = null;
					}

					if (_showIconDisposable != null) {
						_showIconDisposable.Dispose ();
						_showIconDisposable = null;
					}

					if (_flashClickHandler != null) {
						_flashImageView.Click -= _flashClickHandler;
						_flashClickHandler = null;
					}
				}
			}
		}

		public class SignalStrengthView : View
		{
			private double _strength;
			private Paint _indicatorPaint;
			private double _width;
			private Drawable _backgroundDrawable;

			public SignalStrengthView (Context context, Color backgroundStartColor, Color backgroundEndColor, Color indicatorColor) : base(context)
			{
				var colors = new [] { (int)backgroundStartColor, (int)backgroundEndColor }; 
				_backgroundDrawable = new GradientDrawable(GradientDrawable.Orientation.LeftRight, colors);
				_indicatorPaint = new Paint ();
				_indicatorPaint.Color = indicatorColor;
				_indicatorPaint.AntiAlias = true;
				_indicatorPaint.SetStyle (Paint.Style.Fill);
				// Indicator bar width of 6dp in pixels, e.g. 12 px at a density of 2.0.
				_width = TypedValue.ApplyDimension (ComplexUnitType.Dip, 6, context.Resources.DisplayMetrics);
			}

			/// <summary>
			/// The value is stored and a repaint requested on the UI thread; OnDraw treats it as a
			/// fraction of the view width.
			/// </summary>
			public void SetSignalStrength(double strength)
			{
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
					_strength = strength;
					Invalidate();
				});
			}

			protected override void OnDraw (Canvas canvas)
			{
				base.OnDraw (canvas);

				// The gradient is stretched over the whole canvas on every draw, before the bar is
				// painted on top.
				_backgroundDrawable.SetBounds (0, 0, canvas.Width, canvas.Height);
				_backgroundDrawable.Draw (canvas);

				// Example: on a 1000 px canvas with strength 0.3 and a 12 px bar width, the bar
				// spans x 300 to 312 at full height.
				var x1 = (int)(canvas.Width * _strength);
				var y1 = 0;
				var x2 = (int)(x1 + _width);
				var y2 = canvas.Height;
				canvas.DrawRect (x1, y1, x2, y2, _indicatorPaint);
			}
		}
	}
}

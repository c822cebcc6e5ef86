/*
 * An Android LinearLayout that shows a "more info" button and an expandable list of action
 * categories, kept in sync with an ActionCategoriesViewModel through ReactiveUI subscriptions.
 * Every constructor inflates the layout and looks up the child views. Bindings are built only when
 * a view model is present. They are rebuilt whenever the view model is set or the widget is
 * attached to a window, and disposed on detach. Tapping the button runs the toggle command, whose
 * ShowActionCategories change rotates the icon and animates the list height, while tapping a row
 * runs the selection command with that row's index. The static Customize delegates, when non-null,
 * adjust colors, tint, row height, text views and icon visibility for every instance.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
    public class ActionCategoriesWidget : LinearLayout, IViewFor<ActionCategoriesViewModel>, IActivatable
    {
        /// <summary>
        /// Constructor used when the runtime wraps an existing Java object; like the other three,
        /// it calls Initialize so the child views are resolved whichever way the widget is created.
        /// </summary>
        public ActionCategoriesWidget(IntPtr intptr, JniHandleOwnership handle) : base (intptr, handle)
        {
            Initialize();
        }

        public ActionCategoriesWidget(Context context) : base (context)
        {
            Initialize();
        }

        public ActionCategoriesWidget(Context context, IAttributeSet attrs) : base (context, attrs)
        {
            Initialize();
        }

        public ActionCategoriesWidget(Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
        {
            Initialize();
        }
            
        private TextView _moreInfoTextview;
        private ImageView _moreInfoImageview;

        private LinearLayout _actionCategoriesLayout;
        private RelativeLayout _moreInfoButtonLayout;

        /// <summary>
        /// Shared by the rotation and height animations; it is replaced on each SetupBindings.
        /// </summary>
        private AccelerateDecelerateInterpolator _interpolator;

        /// <summary>
        /// Null until SetScrollView is called; it is handed as is to each HeightAnimation.
        /// </summary>
        private ScrollView _scrollview;


        private void Initialize()
        {
            // Passing this as root attaches the inflated views as children, which SetupViews then
            // finds with FindViewById.
            Inflate(Context, Resource.Layout.widget_action_categories, this);
        
            SetupViews();
        }

        /// <summary>
        /// Holds every subscription made by the current SetupBindings and is null while no bindings
        /// are active; RegisterDisposable relies on it having been created first.
        /// </summary>
        private CompositeDisposable _subscribers;

        private void RegisterDisposable(IDisposable disposable)
        {
            _subscribers.Add(disposable);
        }

        /// <summary>
        /// The field is read each time the expand animation is built, so a later call affects only
        /// later animations.
        /// </summary>
        public void SetScrollView(ScrollView scrollview)
        {
            _scrollview = scrollview;
        }

        private void SetupViews()
        {
            _moreInfoTextview = Assert.ThrowIfNull(FindViewById<TextView>(Resource.Id.more_info_textview), "_moreInfoTextview");
            _moreInfoImageview = Assert.ThrowIfNull(FindViewById<ImageView>(Resource.Id.more_info_imageview), "_moreInfoImageview");
            _moreInfoButtonLayout = Assert.ThrowIfNull(FindViewById<RelativeLayout>(Resource.Id.more_info_button_layout), "_moreInfoButtonLayout");
            _actionCategoriesLayout = Assert.ThrowIfNull(FindViewById<LinearLayout>(Resource.Id.action_categories_layout), "_actionCategoriesLayout");

            // Removing before adding leaves exactly one handler even if this method runs more than
            // once.
            _moreInfoButtonLayout.Click -= _moreInfoButtonLayout_Click;
            _moreInfoButtonLayout.Click += _moreInfoButtonLayout_Click;
        }

        /// <summary>
        /// With no view model this returns before creating _subscribers, leaving the widget
        /// unbound; otherwise every row is rebuilt from scratch below.
        /// </summary>
        private void SetupBindings() {
            if (ViewModel == null) return;
            

            // Composite disposable for any subscriptions
            _subscribers = new CompositeDisposable();

            _interpolator =  new AccelerateDecelerateInterpolator();

            // Assigned once, so later changes to the button text are not reflected until the next
            // rebind.
            _moreInfoTextview.Text = ViewModel.MoreInfosButtonText;
            // Null icons are filtered out, so the image keeps its previous drawable rather than
            // being cleared.
            RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.MoreInfosButtonIcon)
                .WhereNotNull()
                .Subscribe(icon =>
                    {
                        if (Customize.ConfigureImageTint != null)
                        {
                            _moreInfoImageview.SetImageDrawable(Customize.ConfigureImageTint(icon.ToDrawable()));
                        }
                        else
                        {
                            _moreInfoImageview.SetImageDrawable(icon.ToDrawable());
                        }

                    }));

            RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.ShowActionCategories)
                .Subscribe(show =>
                    {
                        // Showing rotates from 0 to 180 degrees and hiding rotates back; FillAfter
                        // keeps the final angle so the icon stays flipped after the animation
                        // ends.
                        float fromDegrees = show ? 0 : 180;
                        float toDegrees = show ? 180 : 0;

                        var rotation = new RotateAnimation(fromDegrees, toDegrees, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                        rotation.Duration = 500;
                        rotation.FillAfter = true;
                        rotation.Interpolator = _interpolator;
                        _moreInfoImageview.StartAnimation(rotation);

                        // Row height in dp, optionally rewritten by the hook. Example: 3
                        // categories at 56 dp give 168 dp, which becomes 336 px at density 2.0;
                        // hiding animates to 0.
                        float rowHeightDp = 56f;
                        if (Customize.ConfigureCellHeight != null)
                        {
                            rowHeightDp = Customize.ConfigureCellHeight(rowHeightDp);
                        }

                        var expandedHeightDp = rowHeightDp * ViewModel.ActionCategories.Count;
                        var targetHeight = show ? TypedValue.ApplyDimension(ComplexUnitType.Dip, expandedHeightDp, Context.Resources.DisplayMetrics) : 0;
                        // The cast truncates any fractional pixel value.
                        var heightAnimation = new HeightAnimation(_actionCategoriesLayout, (int)targetHeight, _scrollview);
                        heightAnimation.Duration = 500;
                        heightAnimation.FillAfter = true;
                        heightAnimation.Interpolator = _interpolator;
                        _actionCategoriesLayout.StartAnimation(heightAnimation);      
                    }));


            // UI : Colors 
            RegisterDisposable(ViewModel.MoreInfosButtonTextColorObs
                .Subscribe(color => 
                    {
                        // Text color runs through the ConfigureSelectedBackgroundColor hook when
                        // one is set.
                        if (Customize.ConfigureSelectedBackgroundColor != null)
                        {
                            _moreInfoTextview.SetTextColor(Customize.ConfigureSelectedBackgroundColor(color.ToAndroidColor()));
                        }
                        else
                        {
                            _moreInfoTextview.SetTextColor(color.ToAndroidColor());
                        }
                    }));

            // CombineLatest waits until both color streams have emitted once, then re-emits the
            // latest pair whenever either changes, so the selector is rebuilt with current colors.
            RegisterDisposable(ViewModel.MoreInfosButtonBackgroundColorObs.CombineLatest(ViewModel.MoreInfosButtonHighlightedBackgroundColorObs, (bg, bgH) => Tuple.Create(bg, bgH))
                .Subscribe(tuple => 
                    {
                        var bg = tuple.Item1.ToAndroidColor();
                        var bgH = tuple.Item2.ToAndroidColor();

                        // The text view background is set only when the hook exists; otherwise
                        // only the layout receives a background.
                        if (Customize.ConfigureBackgroundColor != null)
                        {
                            bg = Customize.ConfigureBackgroundColor(bg);
                            _moreInfoTextview.SetBackgroundColor(bg);
                        }
                        if (Customize.ConfigureSelectedBackgroundColor != null)
                        {
                            bgH = Customize.ConfigureSelectedBackgroundColor(bgH);
                        }

                        // The button background is a drawable built from the normal color bg and
                        // the highlighted color bgH.
                        _moreInfoButtonLayout.SetBackgroundDrawable(bg.SelectorDrawableFromColors(bgH));
                    }));

            var inflater = LayoutInflater.From(Context);
                       
                       
            // A 6 dp tall, full-width layout shared by every separator added below.
            LinearLayout.LayoutParams separatorLP = new LinearLayout.LayoutParams(LayoutParams.MatchParent, (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 6, Context.Resources.DisplayMetrics));

            // First() waits for and takes only the first emitted color, so later separator color
            // changes are ignored until the next rebind.
            var separatorColor = ViewModel.ActionCategoriesSeparatorColorObs.First().ToAndroidColor();
            if (Customize.ConfigureBackgroundColor != null)
            {
                separatorColor = Customize.ConfigureBackgroundColor(separatorColor);
            }

            // Clearing the rows left from the previous binding keeps a re-attach or new view model
            // from duplicating them.
            _actionCategoriesLayout.RemoveAllViews();
            var rootSeparatorView = new LinearLayout(Context);
            rootSeparatorView.LayoutParameters = separatorLP;
            rootSeparatorView.SetBackgroundColor(separatorColor);
            _actionCategoriesLayout.AddView(rootSeparatorView);


            // Captured by the lambda and incremented after each row, so rows are tagged 0..n-1 in
            // list order; separators get no tag.
            int index = 0;
            ViewModel.ActionCategories.ForEach(cat => 
                {
                    View view = inflater.Inflate(Resource.Layout.adapter_step_action_category_element, null);

                    TextView textview = view.FindViewById<TextView>(Resource.Id.textview); 
                    ImageView imageview = view.FindViewById<ImageView>(Resource.Id.imageview); 
                    LinearLayout background_layout = view.FindViewById<LinearLayout>(Resource.Id.background_layout);  
                    view.Tag = index; // Set tag for item selection
                    // Each handler is added to a freshly inflated view; the old row views were
                    // removed above.
                    view.Click += view_Click;

                    textview.Text = cat.Title;

                    RegisterDisposable(cat.WhenAnyValue(vm => vm.IconImage)
                        .WhereNotNull()
                        .Select(icon => icon.ToDrawable())
                        .WhereNotNull()
                        .Subscribe(icon => 
                            {
                                // The drawable is set through the UI dispatcher because the icon
                                // stream may emit off the UI thread. Mutate gives this view its
                                // own drawable state.
                                CVUIThreadDispatcher.SharedDispatcher.Invoke(() => imageview.SetImageDrawable(icon.Mutate()));
                            }));

                    var stateDrawable = new StateListDrawable();
                    // StateListDrawable uses the first matching state, so the pressed color is
                    // listed before the wildcard default.
                    stateDrawable.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(cat.ActionDesignViewModel.ActionCategoryBackgroundHighlightedColorObs.First().ToAndroidColor()));
                    stateDrawable.AddState(StateSet.WildCard.ToArray(), new ColorDrawable(cat.ActionDesignViewModel.ActionCategoryBackgroundColorObs.First().ToAndroidColor()));
                    background_layout.SetBackgroundDrawable(stateDrawable);

                    textview.SetTextColor(cat.ActionDesignViewModel.ActionCategoryTextColorObs.First().ToAndroidColor());

                    // Custom
                    if (Customize.ConfigureTextView != null)
                    {
                        // The tag is cleared before the hook runs on the text view.
                        textview.Tag = null; // hot fix, we override text view anyway
                        Customize.ConfigureTextView(textview);
                    }

                    // The image is hidden only when the hook exists and returns false.
                    if (Customize.ConfigureShouldDisplayImage != null && !Customize.ConfigureShouldDisplayImage())
                    {
                        imageview.Visibility = ViewStates.Gone;
                    }


                    _actionCategoriesLayout.AddView(view);

                    LinearLayout separatorView = new LinearLayout(Context);
                    separatorView.LayoutParameters = separatorLP;
                    // The hook is applied to the already adjusted separatorColor, so with the
                    // initial call the k-th row's color has passed through it k+1 times.
                    if (Customize.ConfigureBackgroundColor != null)
                    {
                        separatorColor = Customize.ConfigureBackgroundColor(separatorColor);
                    }
                    // The row view gets the separator color, while its inner background_layout
                    // carries the pressed/normal selector.
                    view.SetBackgroundColor(separatorColor);
                    separatorView.SetBackgroundColor(separatorColor);
                    _actionCategoriesLayout.AddView(separatorView);

                    index++;
                });

            _actionCategoriesLayout.Invalidate();
        }

        public override void DrawableHotspotChanged(float x, float y)
        {
            base.DrawableHotspotChanged(x, y);
        }

        private void view_Click(object sender, EventArgs e)
        {
            // The Tag is the boxed int set when the row was built, so unboxing yields the
            // category's position in ActionCategories.
            var indexOfSelectAction = (int)((View)sender).Tag;
            ViewModel.SelectActionCategoryAtIndexCommand.Execute(indexOfSelectAction);
        }

        private void _moreInfoButtonLayout_Click(object sender, EventArgs e)
        {
            ViewModel.ToggleShowActionCategoriesCommand.Execute(null);
        }

        /// <summary>
        /// Disposing ends every registered subscription; nulling the field lets this method run
        /// repeatedly without error.
        /// </summary>
        private void TearDownBindings() {
            
            if (_subscribers != null) 
            {
                _subscribers.Dispose();
                _subscribers = null;
            }
        }

        /// <summary>
        /// Tearing down first keeps a re-attach from leaving two sets of live subscriptions.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            TearDownBindings();
            SetupBindings();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            // Only subscriptions are released; the row views stay in place until the next
            // SetupBindings clears them.
            TearDownBindings();
        }
  

        #region ViewModel
        ActionCategoriesViewModel _ViewModel;
        public ActionCategoriesViewModel ViewModel
        {
            get { return _ViewModel; }
            // Rebinds immediately, even when the widget is not attached; assigning null only tears
            // down.
            set 
            {
                _ViewModel = value;
                TearDownBindings();
                SetupBindings();
            }
        }
        
        /// <summary>
        /// Non-generic IViewFor access; a value of another type throws InvalidCastException on the
        /// cast, while null passes through.
        /// </summary>
        object IViewFor.ViewModel 
        {
            get { return ViewModel; }
            set { ViewModel = (ActionCategoriesViewModel)value; }
        }
        #endregion

        /// <summary>
        /// Static, so the hooks apply to every instance; they are read during SetupBindings and
        /// inside subscription callbacks, so changes show up on the next rebind or emission.
        /// </summary>
        public static class Customize 
        {
            public static Func<Drawable, Drawable> ConfigureImageTint;

            public static Func<Color, Color> ConfigureBackgroundColor;
            public static Func<Color, Color> ConfigureSelectedBackgroundColor;

            public static Action<TextView> ConfigureTextView;
            public static Action<TextView> ConfigureInvertTextView;

            public static Func<float, float> ConfigureCellHeight;

            public static Func<bool> ConfigureShouldDisplayImage;
        }

    }
}

/*
 * Builds the common screen for mini-game actions: a title, a tappable picture or image carousel,
 * an HTML description, a game area that a subclass fills, and a validate button. OnCreateView
 * inflates the layout, stores its views in protected fields, then runs title, mini-game and
 * validate setup in that order before calling the optional AfterOnCreateView hook. Subclasses
 * supply the view model through GetViewModel and their controls through ConfigureMiniGame.
 * Reactive subscriptions are passed to RegisterDisposable.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI;
using System.Linq;
using Android.App;
using Android.Graphics.Drawables.Shapes;
namespace Mirivan.Mobile.eCommunity
{
    public abstract class ActionMiniGameFragment : BaseFragment
    {
        /// <summary>
        /// These views are looked up in OnCreateView before any setup runs, so subclasses can use
        /// them inside ConfigureMiniGame.
        /// </summary>
        protected FrameLayout _framelayout;
        protected ImageView _imageview;
        protected CVImagesCarouselWidget _carousel;
        protected TextView _titleTextview;
        protected TextView _descriptionTextview;
        protected LinearLayout _miniGameLayout;
        protected TextView _validateTextview;
        protected RelativeLayout _conclusionLayout;

        public class Customize
        {
            /// <summary>
            /// Optional global hook run at the end of OnCreateView with the created view and the
            /// view model; when it is null, nothing is called.
            /// </summary>
            public static Action<View,ActionViewModel> AfterOnCreateView;
        }
        protected abstract MiniGameViewModel GetViewModel ();
        
        protected abstract void ConfigureMiniGame (LinearLayout minigameLayout);       

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate (Resource.Layout.fragment_action_minigame, container, false);

            _titleTextview = view.FindViewById<TextView> (Resource.Id.title_textview);
            _framelayout = view.FindViewById<FrameLayout> (Resource.Id.framelayout);
            _imageview = view.FindViewById<ImageView> (Resource.Id.imageview);
            _carousel = view.FindViewById<CVImagesCarouselWidget> (Resource.Id.gallery);
            _descriptionTextview = view.FindViewById<TextView> (Resource.Id.description_textview);
            _validateTextview = view.FindViewById<TextView> (Resource.Id.validate_textview);
            _miniGameLayout = view.FindViewById<LinearLayout> (Resource.Id.mini_game_layout);
            _conclusionLayout = view.FindViewById<RelativeLayout> (Resource.Id.conclusion_layout);

            _descriptionTextview.SetTextColor(Color.Black);

            SetupTitle ();
            SetupMiniGame ();        
            SetupValidate ();

            Customize.AfterOnCreateView?.Invoke (view, GetViewModel ());

            return view;
        }

        void SetupTitle (){
            // Clears the image on every Picture change and loads a new one only when the picture
            // is non-null, so a null picture leaves the view empty rather than showing the
            // previous image.
            RegisterDisposable (GetViewModel ()
                .WhenAnyValue (v => v.Picture)
                .Subscribe (picture => {
                _imageview.SetImageDrawable (null);
                if (picture != null) {
                    ImageViewTool.SetImageCVImage (GetViewModel ().Picture.Image, _imageview);
                }
            }));
            _titleTextview.Text = GetViewModel ().Title;
            _titleTextview.SetTextColor(GetViewModel ().TitleTextColor.ToAndroidColor());
            _titleTextview.SetBackgroundColor(GetViewModel ().TitleBackgroundColor.ToAndroidColor());

            // Tapping the picture area runs the picture's command.
            _framelayout.Click += _frameLayout_Click;       
        }

        void SetupMiniGame ()
        {
            // Switches between question mode and conclusion mode whenever
            // ShowMiniGameAndValidateButton changes. In question mode the carousel is used when
            // the action has at least one gallery image, and the single image view otherwise. In
            // conclusion mode the carousel is hidden, and the image view shows only when a
            // conclusion picture URL exists.
            RegisterDisposable (GetViewModel ()
                .WhenAnyValue (vm => vm.ShowMiniGameAndValidateButton)
                .Subscribe (showQuestion => {
                CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
                    var questionVisibility = showQuestion ? ViewStates.Visible : ViewStates.Gone;
                    _miniGameLayout.Visibility = questionVisibility;
                    _validateTextview.Visibility = questionVisibility;

                    if (showQuestion) {
                        var action = GetViewModel ().Action;
                        if (action.Galery == null || action.Galery.Count == 0) {
                            _carousel.SetVisible (false);
                            _imageview.SetVisible (true);
                        } else {
                            _carousel.SetVisible (true);
                            _imageview.SetVisible (false);
                            var designVM = GetViewModel ().CircuitDesignVM;
                            _carousel.SetCVImages (action.GetGalery ());
                            _carousel.SetIndicatorColors (designVM.NavBarBackgroundColor, designVM.NavBarTextColor);
                        }
                    } else {
                        bool hasConclusionPicture = GetViewModel ().Action.ConclusionPictureUrl != null;
                        _imageview.SetVisible (hasConclusionPicture);
                        _carousel.SetVisible (false);
                    }
                    // The conclusion area is always the inverse of the game area and the validate
                    // button.
                    _conclusionLayout.SetVisible (!showQuestion);
                });
            }));
            RegisterDisposable (GetViewModel ()
                .WhenAnyValue (vm => vm.Description)
                .Subscribe (desc => {
                    // A null description clears the text; any other value is parsed as HTML, so
                    // markup in it is rendered.
                    if (desc == null) {
                        _descriptionTextview.Text = "";
                    } else {
                        _descriptionTextview.TextFormatted = Html.FromHtml (desc);
                    }
            }));
            // Runs last, after the base subscriptions are registered, so subclasses can adjust
            // views such as the validate button.
            ConfigureMiniGame (_miniGameLayout);
        }

        void SetupValidate ()
        {
            _validateTextview.Click += _validateTextview_Click;       

            StateListDrawable sld = new StateListDrawable ();
            // A state list uses the first entry that matches, so the pressed color has to be added
            // before the wildcard default or it would never show.
            sld.AddState (new int [] { Android.Resource.Attribute.StatePressed },
                new ColorDrawable (GetViewModel ().ValidateButtonHighlightedBackgroundColor.ToAndroidColor ()));
            sld.AddState (global::Android.Util.StateSet.WildCard.ToArray (),
                new Android.Graphics.Drawables.ColorDrawable (GetViewModel ().ValidateButtonBackgroundColor.ToAndroidColor ()));

            _validateTextview.SetBackgroundDrawable (sld);
            _validateTextview.SetTextColor (GetViewModel ().ValidateButtonTextColor.ToAndroidColor ());
            _validateTextview.Text = GetViewModel ().ValidateButtonText;  
        }

        /// <summary>
        /// Virtual so that subclasses can push their own input into the view model before
        /// ValidateAnswer runs.
        /// </summary>
        protected virtual void _validateTextview_Click (object sender, EventArgs e)
        {
            GetViewModel ().ValidateAnswer ();
        }

        void _frameLayout_Click (object sender, EventArgs e)
        {
            GetViewModel ().Picture.Command.Execute (null);
        }

        public override void OnDestroyView ()
        {
            base.OnDestroyView ();
            // Detaches the picture click handler that SetupTitle attached.
            _framelayout.Click -= _frameLayout_Click;
        }
    }
}

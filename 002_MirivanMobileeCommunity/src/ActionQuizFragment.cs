/*
 * Fills the mini-game area with one tappable row per quiz answer, each showing the answer text and
 * an icon that updates reactively. Each row's position is stored in its Tag, and a tap sends that
 * position to the view model's select command.
 */
using System;
using System.Diagnostics;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI;
using Android.App;
using Android.Graphics.Drawables.Shapes;
namespace Mirivan.Mobile.eCommunity
{
    public class ActionQuizFragment : ActionMiniGameFragment
    {
        public static ActionQuizFragment NewInstance (ActionQuizViewModel viewmodel)
        {
            return new ActionQuizFragment {
                ViewModel = viewmodel
            };
        }

        public ActionQuizViewModel ViewModel { get; set; }

        void view_Click (object sender, EventArgs e)
        {
            // Tag holds the zero-based position set in ConfigureMiniGame; tapping the third row
            // executes the command with 2.
            var index = (int)((View)sender).Tag;
            ViewModel.SelectAnswerAtIndexCommand.Execute (index);
        }
        void _frameLayout_Click (object sender, EventArgs e)
        {
            ViewModel.Picture.Command.Execute (null);
        }

        protected override MiniGameViewModel GetViewModel ()
        {
            return ViewModel;
        }

        protected override void ConfigureMiniGame (LinearLayout minigameLayout)
        {
            LayoutInflater inflater = LayoutInflater.FromContext (Activity);
            int position = 0;
            ViewModel.Answers.ForEach (answer => {
                // Inflated without a parent, so the row's root layout attributes from XML are
                // ignored and AddView applies the container's default layout parameters.
                View view = inflater.Inflate (Resource.Layout.adapter_action_quiz_answer_element, null);
                TextView textview = view.FindViewById<TextView> (Resource.Id.textview);
                ImageView imageview = view.FindViewById<ImageView> (Resource.Id.imageview);

                view.Tag = position;
                textview.Text = answer.Value;
                // Black text is forced only when no global text view customization is registered.
                if (BaseFragment.Customize.ConfigureTextView == null) {
                    textview.SetTextColor (Color.Black);
                }

                view.Click += view_Click;

                // Null icons are skipped. Each other icon is turned into a drawable and passed to
                // the optional ConfigureDrawable hook, then mutated before display so changes to
                // it do not reach other users of the same drawable state.
                RegisterDisposable (answer
                    .WhenAnyValue (vm => vm.Icon)
                    .WhereNotNull ()
                    .Subscribe ((icon) => {
                    Drawable dr = icon.ToDrawable (true);
                    Customize.ConfigureDrawable?.Invoke (dr);
                    if (dr != null) {
                        CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
                            imageview.SetImageDrawable (dr.Mutate ());
                        });
                    }
                }));

                minigameLayout.AddView (view);
                position++;
            });
        }

        public static class Customize
        {
            /// <summary>
            /// Optional global hook that can adjust each answer icon before it is shown; it is
            /// called even when the conversion yields null.
            /// </summary>
            public static Action<Drawable> ConfigureDrawable;
        }
    }
}

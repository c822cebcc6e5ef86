/*
 * Provides a free-text answer mini-game: a single EditText whose text is copied into the view
 * model when the validate button is pressed. The field's placeholder comes from the view model's
 * TextFieldPlaceholder.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI;
using Android.App;
using Android.Graphics.Drawables.Shapes;

namespace Mirivan.Mobile.eCommunity
{
    public class ActionSimpleQuestionFragment : ActionMiniGameFragment
    {
        EditText _answerEdittext;

        public static ActionSimpleQuestionFragment NewInstance (ActionSimpleQuestionViewModel viewmodel)
        {
            return new ActionSimpleQuestionFragment {
                ViewModel = viewmodel
            };
        }

        public ActionSimpleQuestionViewModel ViewModel { get; set; }

        /// <summary>
        /// UserAnswer must be set before the base handler runs ValidateAnswer; in the reverse order
        /// the answer would be checked against the previous text.
        /// </summary>
        protected override void _validateTextview_Click (object sender, EventArgs e)
        {
            ViewModel.UserAnswer = _answerEdittext.Text;
            base._validateTextview_Click (sender, e);
        }
        void _frameLayout_Click (object sender, EventArgs e)
        {
            ViewModel.Picture.Command.Execute (null);
        }

        protected override void ConfigureMiniGame (LinearLayout minigameLayout)
        {
            _answerEdittext = new EditText (Activity);

            // Focusable in touch mode so a tap focuses the field and brings up the keyboard.
            _answerEdittext.Focusable = true;
  			_answerEdittext.FocusableInTouchMode = true;
            LinearLayout.LayoutParams lptw = new LinearLayout.LayoutParams (LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent); 
            // 12 dip top margin converted to pixels, for example 36 px at a density of 3.0, which
            // separates the field from the content above it.
            lptw.SetMargins (0, (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 12, Resources.DisplayMetrics), 0, 0);
            _answerEdittext.SetTextColor(Color.Black);
            _answerEdittext.Hint = ViewModel.TextFieldPlaceholder;
            minigameLayout.AddView (_answerEdittext);
            _answerEdittext.LayoutParameters = lptw;
        }

        protected override MiniGameViewModel GetViewModel ()
        {
            return ViewModel;
        }
    }
}

/*
 * Holds one quiz answer's text and correctness, plus a check state whose icon follows it. Both
 * icons are tinted once, in the constructor.
 */
using System.Linq;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public class AnswerViewModel : DisposableViewModel
	{
		private bool _checked;
		private CVImage _icon;
		
		public AnswerViewModel (ActionQuizDataAnswer answer, CVColor iconColor)
		{
			Checked = false;
			Value = answer.Value;
			IsCorrect = answer.IsCorrect;
			
			var checkedIcon = EnDurResources.Images.ActionQuizAnswerCheckedIcon.CreateTintedImageWithColor(iconColor);
			var uncheckedIcon = EnDurResources.Images.ActionQuizAnswerUncheckedIcon.CreateTintedImageWithColor(iconColor);
			
			// WhenAnyValue emits the current value on subscription, so Icon is set to the
			// unchecked icon right away and is swapped on every later change of Checked.
			RegisterDisposable(this.WhenAnyValue(self => self.Checked).Select(check => check ? checkedIcon : uncheckedIcon).BindTo(this, self => self.Icon));
		}
		
		
		
		#region Public properties
		public bool Checked
		{
			get { return _checked; }
			set { this.RaiseAndSetIfChanged(ref _checked, value); }
		}
		
		public CVImage Icon
		{
			get { return _icon; }
			set { this.RaiseAndSetIfChanged(ref _icon, value); }
		}
		
		public string Value {get; protected set;}
		public bool IsCorrect {get; protected set;}
		#endregion
	}
}

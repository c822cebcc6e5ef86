/*
 * Exposes a game action's name, question, conclusion and a boolean read from its data as
 * change-notifying properties, and hands the action's own picture URL to the base class.
 */
using System;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using System.Reactive.Subjects;
using System.Reactive;
using System.Reactive.Linq;

namespace Mirivan.Mobile.eCommunity
{	
	public class ActionQuestionYesNoViewModel : ActionPictureViewModel
	{		
		bool _isCorrect;
		string _conclusion;
		string _question;
		string _title;

		public bool IsCorrect
		{
			get { return _isCorrect; }
			set { this.RaiseAndSetIfChanged(ref _isCorrect, value); }
		}

		public string Conclusion
		{
			get { return _conclusion; }
			set { this.RaiseAndSetIfChanged(ref _conclusion, value);  }
		}

		public string Question
		{
			get { return _question; }
			set { this.RaiseAndSetIfChanged(ref _question, value);  }
		}

		public string Title
		{
			get { return _title; }
			set { this.RaiseAndSetIfChanged(ref _title, value);  }
		}

		public ActionQuestionYesNoViewModel (GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null) : base (action, actionDesignVM, router)
		{
			Title = action.Name;
			Question = action.Question;
			Conclusion = action.Conclusion;
			// If Data is a string, only "true" or "false" (any case) convert; other text such as
			// "1" throws FormatException, and a null value gives false.
			IsCorrect = Convert.ToBoolean(action.Data);
		}

		/// <summary>
		/// Returns the action's picture URL unchanged, so a null URL is passed on as null.
		/// </summary>
		protected override string GetPictureUrl (GameAction action)
		{
			return action.PictureUrl;
		}
	}
}

/*
 * Runs a single-choice quiz: the action's Data is parsed as JSON into answers, the player toggles
 * one answer at a time, and validation compares every answer's checked state with its correctness.
 * The base class decides when to validate and shows the correct or wrong text from the parsed
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionQuizViewModel : MiniGameViewModel
	{
		private ActionQuizData _data;
		
		public ActionQuizViewModel(GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null) : base(action, actionDesignVM, router)
		{
			AnalyticsTitle = AnalyticsEvents.Screens.ActionQuizDetailWithTitle(action.Name);
			ValidateButtonText = "validate".Translate();
			SetupData();
			SetupQuestionsAndAnswers();
		}
		
		
		
		#region Public properties
		public IReadOnlyList<AnswerViewModel> Answers { get; protected set; }
		public ReactiveCommand SelectAnswerAtIndexCommand { get; protected set; }
		public ReactiveCommand SelectAnswerCommand { get; protected set; }
		#endregion
		
		
		
		#region ActionModalDisplayingViewModel implementation
		protected override string GetPictureUrl (GameAction action)
		{
			return action.PictureUrl;
		}
		
		protected override bool WrapDescriptionInHtml ()
		{
			return false;
		}
		#endregion
		
		
		
		#region Setup methods
		private void SetupData()
		{
			_data = ActionQuizData.FromJson(Action.Data);
		}
		#endregion
		
		
		
		#region Game logic
		/// <summary>
		/// Valid only when every correct answer is checked and every wrong one is not; for example,
		/// with A correct and B wrong, checking A alone passes, while checking nothing or checking
		/// B fails. Returns false when no answers were built.
		/// </summary>
		protected override bool ValidateUserInput()
		{
			if (Answers != null)
			{
				return Answers.All(a => a.IsCorrect == a.Checked);
			}
			
			return false;
		}
		
		protected override string GetMessageForValidity(bool isValid)
		{
			if (!isValid)
			{
				return _data.WrongAnswer;
			}
			
			return _data.CorrectAnswer;
		}
		
		
		#endregion
		
		
		
		#region
		private void SetupQuestionsAndAnswers()
		{
			if (_data != null)
			{
				// First() waits synchronously for the category text colour, which is used to tint
				// each answer's icons.
				Answers = _data.Answers.Select(a => new AnswerViewModel(a, _actionDesignVM.ActionCategoryTextColorObs.First())).ToList();
			}
			
			SelectAnswerCommand = new ReactiveCommand();
			RegisterDisposable(SelectAnswerCommand);
			// Toggles the tapped answer and unchecks all the others, so at most one answer is
			// checked; tapping the checked answer again leaves none checked.
			RegisterDisposable(SelectAnswerCommand.Cast<AnswerViewModel>().Subscribe( answer =>
			{
				answer.Checked = !answer.Checked;
				Answers.Where(a => a != answer).ForEach(a => a.Checked = false);
			}));
			
			SelectAnswerAtIndexCommand = new ReactiveCommand();
			RegisterDisposable(SelectAnswerAtIndexCommand);
			// Turns an index into the matching answer and routes it through SelectAnswerCommand,
			// so both commands follow the same selection rule.
			RegisterDisposable(SelectAnswerAtIndexCommand.Cast<int>().Select(index => Answers[index]).Subscribe(vm => SelectAnswerCommand.Execute(vm)));
		}
		#endregion
	}
}

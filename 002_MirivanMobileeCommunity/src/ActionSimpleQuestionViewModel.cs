/*
 * Checks a player's typed answer to a question action. The constructor takes the question data
 * from the action and sets the translated placeholder and button text. ValidateUserInput passes
 * UserAnswer through RemoveDiacritics and tests it against the regex that ActionSimpleQuestionData
 * compiles while it is deserialized. GetMessageForValidity then turns that result into the correct
 * or incorrect message, and both are overrides of MiniGameViewModel hooks.
 */
using System.Text.RegularExpressions;
using ReactiveUI;
using i18nNet;
using System;
using System.Runtime.Serialization;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public class ActionSimpleQuestionViewModel : MiniGameViewModel
    {
        private ActionSimpleQuestionData _simpleQuestionData;
        public String UserAnswer { get; set; }
        public String TextFieldPlaceholder { get; private set; }
        bool _textFieldVisible = false;

        public ActionSimpleQuestionViewModel (GameAction action, ActionDesignViewModel actionDesignVM,
            ITourRouter router = null) :
        base (action, actionDesignVM, router)
        {
            _simpleQuestionData = action.SimpleQuestionData;
            // Starts empty rather than null, so validating before any input tests an empty string,
            // which passes only for a pattern that can match empty text.
            UserAnswer = "";
            TextFieldPlaceholder = "your_answer".Translate ();
            ValidateButtonText = "validate".Translate ();
        }

        protected override string GetPictureUrl (GameAction action)
        {
            return action.PictureUrl;
        }

        private string SanitizedUserAnswer (string userAnswer)
        {
            return userAnswer.RemoveDiacritics ();
        }

        /// <summary>
        /// Patterns are compiled case-insensitive and unanchored, so any substring match is
        /// accepted. If the pattern failed to compile, PossibleAnswers is null and no answer is accepted.
        /// </summary>
        private bool IsAnswerValid (string answer)
        {
            return _simpleQuestionData.PossibleAnswers != null && _simpleQuestionData.PossibleAnswers.IsMatch (answer);
        }

        protected override bool WrapDescriptionInHtml ()
        {
            return true;
        }

        protected override bool ValidateUserInput ()
        {
            // Only the answer goes through RemoveDiacritics, not the pattern, so the pattern is
            // matched against the converted text.
            var sanitizedAnswer = SanitizedUserAnswer (UserAnswer);
            return IsAnswerValid (sanitizedAnswer);
        }

        /// <summary>
        /// Members missing from the serialized data stay null, so either message returned here can
        /// be null.
        /// </summary>
        protected override string GetMessageForValidity (bool isValid)
        {
            if (isValid == false) {
                return _simpleQuestionData.IncorrectAnswerMessage;
            } else {
                return _simpleQuestionData.CorrectAnswerMessage;
            }
        }
    }

    [DataContract]
    public class ActionSimpleQuestionData
    {
        public ActionSimpleQuestionData ()
        {
        }

        [DataMember (Name = "correct_answer_message")]
        public string CorrectAnswerMessage { get; private set; }

        [DataMember (Name = "incorrect_answer_message")]
        public string IncorrectAnswerMessage { get; private set; }

        private string _rawPossibleAnswers;

        [IgnoreDataMember]
        public Regex PossibleAnswers { get; private set; }

        /// <summary>
        /// Private member that receives the serialized possible_answers text; its setter is the
        /// only place PossibleAnswers is assigned.
        /// </summary>
        [DataMember (Name = "possible_answers")]
        string RawPossibleAnswers
        {
            get
            {
                return _rawPossibleAnswers;
            }
            set
            {
                _rawPossibleAnswers = value;
                try {
                    PossibleAnswers = new Regex (value, RegexOptions.IgnoreCase);
                } catch (Exception ex) {
                    CVLog.Debug ("Error creating Regex from {0}. Error: {1}.", value, ex);
                }
            }
        }
    }
}

/*
 * Holds one quiz answer option and whether it is correct.
 */
namespace Mirivan.Mobile.eCommunity
{
	public class ActionQuizDataAnswer
	{
		public string Value { get; set; }
		public bool IsCorrect { get; set; }
	}
}

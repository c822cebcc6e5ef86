/*
 * Holds a quiz: the correct and wrong answer texts and the list of answer options, read from JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionQuizData
	{
		public static ActionQuizData FromJson(string data)
		{
			// A null input returns null instead of being passed to Json.NET.
			if(data == null)
				return null;

			return JsonConvert.DeserializeObject<ActionQuizData>(data);
		}

		public string CorrectAnswer { get; set; }

		public string WrongAnswer { get; set; }

		public List<ActionQuizDataAnswer> Answers { get; set; }
	}
}

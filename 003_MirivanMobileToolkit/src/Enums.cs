namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// None sits below Critical at -1, so comparing a level against a threshold with &lt;= keeps
	/// None filtering out every message.
	/// </summary>
	public enum CVLogLevel
	{
		None = -1,
		Critical = 0,
		Error = Critical,
		Warning = 1,
		Info = 2,
		Debug = 3,
	}

	public enum CVSpeechBoundary {
        Immediate = 0,
        //
        // Summary:
        //     Pauses utterance at the next word.
        Word = 1,
	}
}

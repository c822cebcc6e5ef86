/*
 * Carries a sound-pick result as a file name, a cancellation or an error; the factories set one
 * field and leave the others at defaults.
 */
namespace Mirivan.Mobile.eCommunity
{
	using System;

	public class SoundPickedEventArgs
	{
		public bool Canceled{ get; private set;}
		public Exception Error{ get; private set; }
		public String FileName { get; set; }

		public static SoundPickedEventArgs CreateWithFile(string fileName)
		{
			return new SoundPickedEventArgs{
				FileName = fileName
			};
		}

		public static SoundPickedEventArgs CreateCanceled()
		{
			return new SoundPickedEventArgs{
				Canceled = true
			};
		}

		public static SoundPickedEventArgs CreateWithError(Exception e)
		{
			return new SoundPickedEventArgs{
				Error = e
			};
		}
	}
}

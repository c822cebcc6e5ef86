/*
 * Contract that plays a short sound chosen by a string identifier.
 */
using System.Reactive.Subjects;
using System.Reactive;

namespace Mirivan.Mobile.Toolkit
{
	public interface ICVSoundPlayer
	{
		void PlaySound(string soundIdentifier);
	}
}

// Stand-in for Java.Lang.ICharSequence (Android host): text, plain or styled.
namespace Java.Lang
{
	public interface ICharSequence
	{
		int Length ();
		string ToString ();
	}
}

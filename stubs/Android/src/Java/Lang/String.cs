// Stand-in for Java.Lang.String (Android host): a Java string, as a char sequence.
namespace Java.Lang
{
	public sealed class String : Object, ICharSequence
	{
		readonly string _value;

		public String (string value)
		{
			_value = value ?? "";
		}

		public int Length ()
		{
			return _value.Length;
		}

		public override bool Equals (object obj)
		{
			return obj is String && ((String)obj)._value == _value;
		}

		public override int GetHashCode ()
		{
			return _value.GetHashCode ();
		}

		public override string ToString ()
		{
			return _value;
		}
	}
}

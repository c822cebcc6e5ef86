// Stand-in for Java.Lang.Integer (Android host): a boxed int.
namespace Java.Lang
{
	public sealed class Integer : Object
	{
		readonly int _value;

		public Integer (int value)
		{
			_value = value;
		}

		public int IntValue ()
		{
			return _value;
		}

		public override bool Equals (object obj)
		{
			return obj is Integer && ((Integer)obj)._value == _value;
		}

		public override int GetHashCode ()
		{
			return _value;
		}

		public override string ToString ()
		{
			return _value.ToString (System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}

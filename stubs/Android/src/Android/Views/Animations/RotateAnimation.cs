// Stand-in for Android.Views.Animations.RotateAnimation (Android host): turns a view around a pivot; keeps the
// angle it has reached.
namespace Android.Views.Animations
{
	public class RotateAnimation : Animation
	{
		readonly float _fromDegrees, _toDegrees;

		public RotateAnimation (float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue)
		{
			_fromDegrees = fromDegrees;
			_toDegrees = toDegrees;
			PivotX = pivotXValue;
			PivotY = pivotYValue;
		}

		public float PivotX { get; private set; }
		public float PivotY { get; private set; }
		public float Degrees { get; private set; }

		protected override void ApplyTransformation (float interpolatedTime, Transformation t)
		{
			Degrees = _fromDegrees + (_toDegrees - _fromDegrees) * interpolatedTime;
		}
	}
}

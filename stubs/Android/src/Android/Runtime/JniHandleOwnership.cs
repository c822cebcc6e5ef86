// Stand-in for Android.Runtime.JniHandleOwnership (Xamarin.Android runtime): how a Java handle is taken over.
namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2
	}
}

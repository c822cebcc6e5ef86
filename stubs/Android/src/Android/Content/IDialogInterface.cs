// Stand-in for Android.Content.IDialogInterface (Android host): a dialog as its listeners see it.
namespace Android.Content
{
	public interface IDialogInterface
	{
		void Dismiss ();
	}

	public interface IDialogInterfaceOnClickListener
	{
		void OnClick (IDialogInterface dialog, int which);
	}
}

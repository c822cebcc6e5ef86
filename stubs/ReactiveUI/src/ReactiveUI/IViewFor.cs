// Stand-in for ReactiveUI.IViewFor, IViewFor<T> and IActivatable (ReactiveUI 6): a view's view model.
namespace ReactiveUI
{
	public interface IViewFor
	{
		object ViewModel { get; set; }
	}

	public interface IViewFor<T> : IViewFor where T : class
	{
		new T ViewModel { get; set; }
	}

	public interface IActivatable
	{
	}
}

using System.Windows.Input;

namespace Mirivan.Mobile.Toolkit
{
    /// <summary>
    /// ICommand TExpectedExecuteParameter.
    /// So I don't have to keep casting my commands and not being warned at compile time that they are
    /// invalid.
    /// </summary>
	public interface ICommand<TExpectedExecuteParameter> : ICommand
	{
		/// <summary>
		/// Typed overloads sit beside the untyped ICommand members, so implementations must keep
		/// both sets consistent.
		/// </summary>
		void Execute (TExpectedExecuteParameter parameter);
		bool CanExecute (TExpectedExecuteParameter parameter);
	}
}

using System;
using System.Windows.Input;

namespace Mirivan.Mobile.Toolkit
{
	public static class ICommand_TypeInfoWrapping_Extension
	{
        public static ICommand<TExpectedExecuteParameter> Decorate <TExpectedExecuteParameter> (this ICommand self)
        {   
            // Any ICommand can be wrapped. The type check happens on each call, not when wrapping.
            return new TypedCommandWrapper<TExpectedExecuteParameter> (self);
        }

        private class TypedCommandWrapper<TExpectedExecuteParameter> : ICommand<TExpectedExecuteParameter> {
		    private readonly ICommand _command;

		    public TypedCommandWrapper (ICommand wrappedCommand)
		    {
		        _command = wrappedCommand;
		    }

		    public event EventHandler CanExecuteChanged {
		        // Handlers are attached to the wrapped command itself.
		        add { _command.CanExecuteChanged += value; }
		        remove { _command.CanExecuteChanged -= value; }
		    }

			/// <summary>
			/// Execute the specified parameter and only accepts <see cref="TExpectedExecuteParameter"/> parameter.
			/// </summary>
			/// <param name="parameter">Parameter.</param>
			public void Execute (TExpectedExecuteParameter parameter)
			{
				// The typed overloads skip the check. A null argument for a reference type goes
				// straight through.
				_command.Execute (parameter);
			}

			/// <summary>
			/// Determines whether this command can execute the specified parameter.
			/// </summary>
			/// <returns><c>true</c> if this instance can execute the specified parameter; otherwise, <c>false</c>.</returns>
			/// <param name="parameter">Parameter.</param>
			public bool CanExecute (TExpectedExecuteParameter parameter)
			{
				return _command.CanExecute (parameter);
			}

			/// <summary>
			/// Determines whether this command can execute the specified parameter.
			/// </summary>
			/// <returns><c>true</c> if this instance can execute the specified parameter; otherwise, <c>false</c>.</returns>
			/// <param name="parameter">Parameter.</param>
			public bool CanExecute (object parameter)
			{
				// A mismatched type, including null, reports false without asking the wrapped
				// command.
				return parameter is TExpectedExecuteParameter && _command.CanExecute (parameter);
			}

			/// <summary>
			/// Execute the specified parameter and only accepts <see cref="TExpectedExecuteParameter"/> parameter.
			/// </summary>
			/// <param name="parameter">Parameter.</param>
			public void Execute (object parameter)
			{
				// A mismatched or null parameter is logged and ignored rather than thrown.
				if (parameter is TExpectedExecuteParameter) {
					_command.Execute (parameter);
				} else {
					CVLog.Warning ("Parameter {0} of type {1} is not supported. Expected parameter of type {2}.", parameter == null ? "null" : parameter, parameter == null ? "null" : parameter.GetType ().ToString (), typeof(TExpectedExecuteParameter));
				}
			}
		}
	}
}

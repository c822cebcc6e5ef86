/*
 * Builds the credits screen for a circuit: the circuit's credits text is wrapped as mobile HTML
 * into Content, and an analytics screen title is derived from the circuit title.
 */
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
    /// This viewModel controls a CircuitCredits screen.
    /// </summary>
    public class CircuitCreditsViewModel : AnalyticsViewModel
	{
		private Circuit _circuit;
		private string _content;
		
        /// <summary>
        /// The circuit design VM
        /// </summary>
        /// <value>The circuit design VM.</value>
		public CircuitDesignViewModel CircuitDesignVM {get; protected set;}
		
		public CircuitCreditsViewModel (Circuit circuit, CircuitDesignViewModel circuitDesignVM)
		{
			// Dependencies must be set first, because both setup steps read _circuit.
			SetupDependencies(circuit, circuitDesignVM);
			
			SetupHtmlContent();
			SetupAnalyticsTitle();
		}
		
		#region Setup
		private void SetupDependencies(Circuit circuit, CircuitDesignViewModel circuitDesignVM)
		{
			_circuit = circuit.ThrowIfNull("circuit");
			CircuitDesignVM = circuitDesignVM.ThrowIfNull("circuitDesignVM");
		}
		#endregion
		
		#region Public properties
        /// <summary>
        /// Content of the credit.
        /// </summary>
        /// <value>The content.</value>
		public string Content
		{
			get { return _content; }
			protected set { this.RaiseAndSetIfChanged(ref _content, value); }
		}
		#endregion
		
		#region Setup
		private void SetupHtmlContent()
		{
			// Content raises change notifications, so a view bound to it sees this value once
			// construction ends.
			Content = HtmlHelper.WrapHtmlForMobile(_circuit.Credits);
		}

		
		private void SetupAnalyticsTitle()
		{
			AnalyticsTitle = AnalyticsEvents.Screens.CircuitCreditWithTitle(_circuit.Title);
		}
		#endregion
	}
}

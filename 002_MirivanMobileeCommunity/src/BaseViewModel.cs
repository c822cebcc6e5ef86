using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
    /// Base class for all view model.
    /// </summary>
    public abstract class BaseViewModel : DisposableViewModel
	{
		private string _title;
		
        /// <summary>
        /// A title.
        /// </summary>
        /// <value>The title.</value>
		public virtual string Title
		{
			get { return _title; }
			set { this.RaiseAndSetIfChanged(ref _title, value); }
		}
		
		/// <summary>
		/// No setup here; subclasses set Title themselves.
		/// </summary>
		protected BaseViewModel ()
		{
		}
	}
}

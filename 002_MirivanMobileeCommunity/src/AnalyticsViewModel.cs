using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Analytics view model for displaying a title
	/// </summary>
	public abstract class AnalyticsViewModel : BaseViewModel, IAnalyticsViewModel
	{		
		/// <summary>
		/// Raises a change notification only when the title actually changes.
		/// </summary>
		string _analyticsTitle;
		/// <summary>
		/// The analytics title.
		/// </summary>
		public virtual string AnalyticsTitle {
			get {
				return _analyticsTitle; 
			}
			set {
				this.RaiseAndSetIfChanged(ref _analyticsTitle, value);
			}
		}
	}
}

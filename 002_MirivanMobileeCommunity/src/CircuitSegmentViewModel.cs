/*
 * Pairs a circuit segment type with its title and maps the type to the analytics event for that
 * mode.
 */
namespace Mirivan.Mobile.eCommunity
{
	public class CircuitSegmentViewModel
	{
		public CircuitSegmentType SegmentType
		{
			get;
			protected set;
		}

		public string SegmentTitle
		{
			get;
			protected set;
		}

		public CircuitSegmentViewModel (CircuitSegmentType segmentType, string segmentTitle)
		{
			SegmentType = segmentType;
			SegmentTitle = segmentTitle;
		}

		/// <summary>
		/// This is recomputed on each get. Discovery, Steps, Map and CurrentStep each map to one
		/// event. Any other SegmentType leaves the result null, so callers must handle null.
		/// </summary>
		public AnalyticsEvent AnalyticsEvent {
			get {
				AnalyticsEvent analyticsEvent = null;
				switch (SegmentType)
				{
				case CircuitSegmentType.Discovery:
					analyticsEvent = AnalyticsEvents.Events.CircuitDiscoverMode;
					break;
				case CircuitSegmentType.Steps:
					analyticsEvent = AnalyticsEvents.Events.CircuitStepsMode;
					break;
				case CircuitSegmentType.Map:
					analyticsEvent = AnalyticsEvents.Events.CircuitMapMode;					
					break;
				case CircuitSegmentType.CurrentStep:
					analyticsEvent = AnalyticsEvents.Events.CircuitCurrentStepMode;					
					break;
				}
				return analyticsEvent;
			}
		}
	}
}

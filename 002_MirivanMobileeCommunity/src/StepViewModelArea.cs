/*
 * Circular area centred on a step's coordinate with its alert radius, keeping the step for
 * callers.
 */
namespace Mirivan.Mobile.eCommunity
{
	public class StepViewModelArea : CircleArea
	{
		public StepViewModel StepViewModel {get; protected set;}
		
		public StepViewModelArea (StepViewModel stepVM) : base (stepVM.Coordinate, stepVM.AlertRadius)
		{
			StepViewModel = stepVM;
		}
	}
}

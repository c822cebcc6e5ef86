/*
 * Three loading states: Loading, Loaded and Failed.
 */
namespace Mirivan.Mobile.eCommunity.Legacy
{
	public enum LoadginStatusEnum
	{
		Loading,
		Loaded,
		Failed
	};
}

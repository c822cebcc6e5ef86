namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Marks a source of T (circuit view models, forms).
	/// </summary>
	public interface IRepository<T>
	{
	}
}

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// A circuit is an entity identified by Id, with only a title exposed here.
	/// </summary>
	public interface ICircuit : IEntity
	{
		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>The title.</value>
		string Title { get; }
	}
}

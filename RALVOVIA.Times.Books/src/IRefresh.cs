namespace RALVOVIA.Times.Books
{
	/// <summary>
	/// Refreshes a thing. Implemented by NewsPaper, Section & Source.
	/// </summary>
	public interface IRefresh : IMenuAction
	{
		/// <summary>
		/// The text to use to display in a context menu
		/// </summary>
		string MenuText
		{
			// IMarkAsRead also declares MenuText; distinct texts for both menus need explicit
			// interface implementations.
			get;
		}

		/// <summary>
		/// Called to notify the object that it should refresh itself.
		/// </summary>
		void Refresh();
	}
}

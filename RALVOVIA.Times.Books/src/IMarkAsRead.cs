namespace RALVOVIA.Times.Books
{
	/// <summary>
	/// Marks a thing as read. Implemented by NewsPaper, Section & Source.
	/// </summary>
	public interface IMarkAsRead : IMenuAction
	{
		/// <summary>
		/// The text to use to display in a context menu
		/// </summary>
		string MenuText
		{
			// IRefresh declares MenuText too; a class implementing both shares one property unless
			// implemented explicitly.
			get;
		}

		/// <summary>
		/// Called to notify the object that it should mark itself as read.
		/// </summary>
		void MarkAsRead();
	}
}

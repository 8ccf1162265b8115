namespace RALVOVIA.Times.Books
{
	/// <summary>
	/// Marks a fragment or book that offers actions in the newspaper's menus (IMarkAsRead, IRefresh,
	/// IBookmarkable). It declares no members: each action interface declares its own MenuText,
	/// which implementers give explicitly.
	/// </summary>
	public interface IMenuAction
	{
	}
}

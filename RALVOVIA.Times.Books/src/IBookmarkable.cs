namespace RALVOVIA.Times.Books
{
	/// <summary>
	/// Describe a "Bookmarkable" object. An object that is a candidat for the "Bookmark
	/// module" of the viewer.
	/// </summary>
	public interface IBookmarkable : IMenuAction
	{
		/// <summary>
		/// Gets or sets whether this object is actually "Bookmarked" or not.
		/// </summary>
		bool Bookmarked
		{
			// Both accessors are required, so the flag can be changed, not just read.
			get;
			set;
		}
	}
}

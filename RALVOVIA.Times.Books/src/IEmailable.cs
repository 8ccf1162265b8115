namespace RALVOVIA.Times.Books
{
	/// <summary>
	/// Marks a fragment showing a news that can be sent by e-mail or read online; the form finds it
	/// in the selected fragment's containers and takes the news from the fragment.
	/// </summary>
	public interface IEmailable : IMenuAction
	{
	}
}

/*
 * Shows one news channel as a checkbox title followed by its description, and writes the checkbox
 * state back to the channel's Selected flag in the database whenever it changes. The constructor
 * builds both child fragments inside this container and then adds a small gap after them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
	public class ChannelSelectorFragment : MultiFragment
	{
		private int mChannelId;
		private CheckboxTitleFragment mTitle;

		public ChannelSelectorFragment(MultiFragment container, NewsChannel channel)
			: base(container)
		{
			mChannelId = channel.Id;

			Book book = this.Book;

			mTitle = new CheckboxTitleFragment(this, channel.Title, Fonts.NewsTitleFontGroup, channel.Selected);
			mTitle.CheckChanged += new CheckboxTitleFragment.CheckChangedEventDelegate(this.mTitle_CheckChanged);
			Html html = new Html(this, channel.Description, Fonts.NewsFontGroup, false, ParagraphAlignment.Justify);
			// An empty description lays out to an empty rectangle, so its fragment is dropped.
			if (html.Rectangle.IsEmpty)
				this.Fragments.Remove(html);

			// The gap is 2/206 of the page height, e.g. 4 for a 412-pixel page.
			book.Region.AddVerticalSpace(book.Region.PageHeight * 2 / 206);
		}

		private void mTitle_CheckChanged(CheckboxTitleFragment sender)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// The record is reloaded by its stored id rather than kept from the constructor;
				// the finally restores the default cursor even when the load or update throws.
				NewsChannel channel = NewsSession.Database.GetRecord<NewsChannel>(mChannelId);
				channel.Selected = this.Checked;
				channel.Update();
			}
			catch
			{
			}
			finally
			{
				Cursor.Current = null;
			}
		}

		public int ChannelId
		{
			get
			{
				return mChannelId;
			}
		}

		public bool Checked
		{
			// False while the title fragment does not exist yet.
			get { return mTitle != null && mTitle.Checked; }
		}

	}
}

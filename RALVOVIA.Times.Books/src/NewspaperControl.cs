/*
 * Book control that holds the newspaper view, exposes it through a static Singleton, and changes
 * the shown book by assigning new book instances to Book. A second instance throws in its
 * constructor, and nothing here clears the static field, so the first instance stays the
 * singleton. Refresh progress for a section passes through here to the guide book.
 */
using System;
using System.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
	public class NewspaperControl : BookControl
	{
		private static NewspaperControl mSingleton;

		public static NewspaperControl Singleton 
		{
			get { return mSingleton; }
		}

		public NewspaperControl() : base()
		{
			if (mSingleton != null)
			{
				throw new Exception("Cannot have two NewspaperControl instances");
			}
			mSingleton = this;
		}

		public void HandleSectionRefresh(NewsSection section, float newProgress, float imageProgress, float filesProgress)
		{
			// Avoid useless repaint, only on SectionGuideBook
			if (this.Book is SectionGuideBook)
			{
				((SectionGuideBook)this.Book).HandleSectionRefresh(section, newProgress, imageProgress, filesProgress);
			}
		}

		public void GotoFrontPage()
		{
			this.Book = new FrontPageBook();
		}

		public void GotoSectionGuide(bool recreateIfAlreadyInSectionGuide)
		{
			// With false, a section guide that is already showing is left in place instead of
			// being rebuilt.
			if (recreateIfAlreadyInSectionGuide || !(this.Book is SectionGuideBook))
				this.Book = new SectionGuideBook();
		}

		/// <summary>
		/// Only a channel book has a headlines position to jump to; other books ignore the call.
		/// </summary>
		public void GotoSectionHeadlines()
		{
			if (this.Book is ChannelBook)
			{
				((ChannelBook)this.Book).GotoHeadlines();
			}
		}

		public void GotoAbout()
		{
			this.Book = new AboutBook();
		}

		private void GotoSection(int sectionId)
		{
			this.Book = new SectionBook(sectionId);
		}

		/// <summary>
		/// Returns to the first page of the current book without building a new one.
		/// </summary>
		private void GotoBookStart()
		{
			this.Book.PageNumber = 0;
		}

		private void ShowSectionGuide()
		{
			GotoSectionGuide(false);
		}

		private void ShowChannelSection()
		{
			// The cast throws unless the current book is a ChannelBook.
			GotoSection(((ChannelBook)this.Book).SectionId);
		}

	}
}

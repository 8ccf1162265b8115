/*
 * Hosts the newspaper pages as a book control, and its navigation methods switch pages by
 * assigning a new Book. Setting a NewspaperBook also replaces the form's left menu with the one
 * that book creates. Presses in the top 16 pixels are routed to the book's left or right corner
 * action, depending on which half of the width was pressed. Section refresh progress is forwarded
 * only while the section guide is showing.
 */
using RALVOVIA.Times;
using System.Windows.Forms;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Books;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	/// <summary>
	/// control commun à toutes les pages du journal
	/// </summary>
	public class NewspaperControl : BookControl
	{
		public NewspaperControl()
		{
			IconbarVisible = Options.ShowIconBar;
		}

		#region Menu Management

		public void PrepareMenu(Menu menu)
		{
			menu.MenuItems.Add(new A6MenuItem(Resources.FrontPage, new A6MenuItemDelegate(GotoFrontPage)));
			menu.MenuItems.Add(new A6MenuItem(Resources.SectionGuide, delegate() { GotoSectionGuide(false); }));
			menu.MenuItems.Add(new A6MenuItemSeparator());
			menu.MenuItems.Add(new A6MenuItem(Resources.RefreshNewspaper, new A6MenuItemDelegate(RefreshAll)));
		}
		#endregion

		public void HandleSectionRefresh(NewsSection section, float progress)
		{
			if (Book is SectionGuideBook)
				(Book as SectionGuideBook).HandleSectionRefresh(section, progress);
		}

		#region Navigation

		public override Book Book
		{
			get { return (NewspaperBook)base.Book; }
			set
			{
				base.Book = value;
				// This needs TopLevelControl to be a NewspaperForm. A book that is not a
				// NewspaperBook leaves the left menu unchanged.
				if (value is NewspaperBook)
					((NewspaperForm)TopLevelControl).ChangeLeftMenu((value as NewspaperBook).CreateLeftMenu());
			}
		}

		public void GotoFrontPage()
		{
			Book = new FrontPageBook();
		}

		public void GotoSectionGuide(bool recreateIfAlreadyInSectionGuide)
		{
			if (recreateIfAlreadyInSectionGuide || !(Book is SectionGuideBook))
				Book = new SectionGuideBook();
		}

		public void GotoAbout()
		{
			Book = new AboutBook();
		}
		#endregion

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Y < 16)
			{
				if (e.X < Width / 2)
					((NewspaperBook)Book).DoTopLeftCornerClickAction();
				else
					((NewspaperBook)Book).DoTopRightCornerClickAction();
			}
			else
			{
				base.OnMouseDown(e);
			}
		}

		private void RefreshAll()
		{
			foreach (NewsSection section in Globals.Database.Records<NewsSection>())
				section.Refresh();
			// Refresh is called on every section first, and then the guide is shown, without being
			// rebuilt if it is already open.
			GotoSectionGuide(false);
		}
	}
}

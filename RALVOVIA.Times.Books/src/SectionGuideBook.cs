/*
 * Book listing each active section as a SectionEntry, in the order of
 * Globals.SortedActiveSections, under the guide's own header images. During a refresh it passes
 * progress for a section to that section's entry, so only that row repaints.
 */
using System.Drawing;
using RALVOVIA.Databases;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
	public class SectionGuideBook : NewspaperBook
	{
		public void HandleSectionRefresh(NewsSection section, float newProgress, float imageProgress, float filesProgress)
		{
			foreach (Fragment fragment in this.Fragments)
			{
				// Stops at the first entry for the section.
				if (fragment is SectionEntry && ((SectionEntry)fragment).SectionId == section.Id)
				{
					((SectionEntry)fragment).HandleSectionRefresh(section, newProgress, imageProgress, filesProgress);
					break;
				}
			}
		}

		protected override System.Drawing.Bitmap CreateHeaderImage()
		{
			return Resources.ImgGuid;
		}

		protected override System.Drawing.Bitmap CreateSmallHeaderImage()
		{
			return Resources.ImgGuidSM;
		}

		protected override void Build()
		{
			// The top gap is the first-page margin plus 4/294 of the page height, and each entry
			// gets another 4/294 before it.
			this.Region.AddVerticalSpace(FIRST_PAGE_TOP_MARGIN + this.Region.PageHeight * 4 / 294);
			foreach (NewsSection section in Globals.SortedActiveSections)
			{
				try
				{
					this.Region.AddVerticalSpace(this.Region.PageHeight * 4 / 294);

					// Each section is reread before its entry copies the counts; a section that
					// throws is skipped.
					section.ReRead();

					new SectionEntry(this, section);
				}
				catch
				{
				}
			}

			// Shows the no-news message when the book ended up with no fragments, e.g. no active
			// sections or all of them failed.
			if (this.Fragments.Count == 0)
				new Html(this, Resources.NoNewsAtThisTime, Fonts.NewsFontGroup, false, ParagraphAlignment.Center);
		}

	}

}

/*
 * Builds the section guide page with one SectionEntry per active section, in the sorted order,
 * re-reading each section first. Sections that throw are skipped, and a no-news message appears
 * when no fragment was added. Refresh progress for a section goes to its entry. Headers use the
 * GUID and GUIDSM linguistic images, and the left menu leads back to the front page.
 */
using System;
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Page containing a list of ChannelEntries
	/// </summary>
	public class SectionGuideBook : NewspaperBook
	{
		public override RALVOVIA.Windows.Forms.A6MenuItem CreateLeftMenu()
		{
			return new RALVOVIA.Windows.Forms.A6MenuItem(Resources.FrontPage, delegate() { Globals.NewspaperControl.GotoFrontPage(); });
		}

		public void HandleSectionRefresh(NewsSection section, float progress)
		{
			foreach (Fragment i in Fragments)
				if (i is SectionEntry && (i as SectionEntry).SectionId == section.Id)
				{
					(i as SectionEntry).HandleSectionRefresh(section, progress);
					// The search stops at the first entry with the section's id.
					return;
				}
		}

		protected override Bitmap CreateHeaderImage()
		{
			return HeaderImages.GetLinguisticHeader("GUID");
		}

		protected override Bitmap CreateSmallHeaderImage()
		{
			return HeaderImages.GetLinguisticHeader("GUIDSM");
		}

		protected override void Build()
		{
			Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 34));
			foreach (NewsSection section in Globals.SortedActiveSections)
				try
				{
					section.ReRead();
					new SectionEntry(this, section);
					Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 4));
				}
				catch (Exception)
				{
					continue; //section deleted
				}
			if (Fragments.Count == 0)
				new Html(this, Resources.NoNewsAtThisTime, Fonts.Tahoma7, false, ParagraphAlignment.Centered);
		}
	}
}

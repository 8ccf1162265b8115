/*
 * Builds one section's page, with a centred list of its channels as ChannelEntry items, filler
 * space, then each channel's headlines and a small logo at the end. The section is loaded from the
 * database by id when the page is built. Channels that throw while building are skipped. Choosing
 * a channel entry selects the matching ChannelHeadlines fragment. When the section has a
 * preconfigured code, the header images come from HeaderImages and the title is not painted over
 * them.
 */
using System;
using System.Collections.Generic;
using RALVOVIA.Books;
using System.Drawing;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Page containing all headlines of channels of a section
	/// </summary>
	public class SectionBook : NewspaperBook
	{
		int mSectionId;
		string mSectionPreconfCode = "";
		/// <summary>
		/// This is handed to every ChannelHeadlines fragment, and it stays 0 unless the
		/// searched-headline constructor is used.
		/// </summary>
		int mSearchedHeadlineNewsId = 0;

		public SectionBook(NewsSection section)
		{
			mSectionId = section.Id;
			mSectionPreconfCode = section.PreConfiguredId;
			Title = section.Title;
			Subtitle = Resources.Headlines;
		}

		public SectionBook(int sectionId)
			: this(Globals.Database.GetRecord<NewsSection>(sectionId))
		{ }

		public SectionBook(int sectionId, int searchedHeadlineNewsId)
			: this(sectionId)
		{
			mSearchedHeadlineNewsId = searchedHeadlineNewsId;
			PageNumber = 999999;
		}

		public int SectionId
		{
			get { return mSectionId; }
		}

		protected override void DrawBackground(Graphics g, Rectangle clipRect, bool isFirstPage)
		{
			base.DrawBackground(g, clipRect, isFirstPage);
			if (mSectionPreconfCode == "") //titre dessiné sur l'image du header sinon
			{
				// The title is drawn in white uppercase in a band from 14 to 54 pixels below the
				// top, inset by 10 pixels on each side.
				Rectangle r = Rectangle;
				r.Inflate(-10, 0);
				r.Y += 14;
				r.Height = 40;
				Utils.DrawString(g, Title.ToUpper(), Fonts.Tahoma14.Bold, Color.White, r, Alignment.MiddleLeft, true);
			}
		}

		protected override Bitmap CreateHeaderImage()
		{
			if (mSectionPreconfCode == "")
				return base.CreateHeaderImage();
			// GetHeader itself falls back to gene.png when the section's own file is missing, and
			// the null check covers a null bitmap from it.
			return HeaderImages.GetHeader(mSectionPreconfCode) ?? base.CreateHeaderImage();
		}

		protected override Bitmap CreateSmallHeaderImage()
		{
			if (mSectionPreconfCode == "")
				return base.CreateSmallHeaderImage();
			return HeaderImages.GetSmallHeader(mSectionPreconfCode) ?? base.CreateSmallHeaderImage();
		}

		public override void DoTopRightCornerClickAction()
		{
			PageNumber = 0;
		}

		protected override void Build()
		{
			NewsSection section = Globals.Database.GetRecord<NewsSection>(mSectionId);
			// The channels are copied into a list so that Count can be checked and the channels
			// walked twice, first for the entries and then for the headlines.
			List<NewsChannel> channels = new List<NewsChannel>(section.NewsChannels(true));

			// This space is added before the empty check, so the no-news message also starts below
			// it.
			Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 34));

			if (channels.Count == 0)
			{
				AddNoNewsMessage(Fonts.Tahoma8);
				return;
			}

			if (channels.Count > 0)
			{
				Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 4));
				new Html(this, Resources.NewsSourcesInThisSection, Fonts.Tahoma10, true, ParagraphAlignment.Centered);
				Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 4));

				foreach (NewsChannel channel in channels)
					try
					{
						ChannelEntry channelEntry = new ChannelEntry(this, channel);
						// Choosing this entry later calls ChannelHeadline_OnChannelSelect with the
						// channel's id.
						channelEntry.OnChannelSelect += new ChannelEntry.OnChannelSelectDelegate(ChannelHeadline_OnChannelSelect);
						Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 4));
					}
					catch (Exception)
					{
						continue; //channel deleted
					}
				Region.AddVerticalSpace(9999999); //insère des fragments "vides" au besoin pour remplir la page
			}
			foreach (NewsChannel channel in channels)
				try
				{
					Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 3));
					new ChannelHeadlines(this, channel, mSearchedHeadlineNewsId);
				}
				catch (Exception)
				{
					continue; //channel deleted
				}
			new ImageFragment(this, Medias.GetBitmap("A6small.png"), ImageAlignment.Centered);
		}

		private void ChannelHeadline_OnChannelSelect(int channelId)
		{
			// Every fragment is examined, so each headline block with that channel id is selected.
			foreach (Fragment i in Fragments)
				if (i is ChannelHeadlines && (i as ChannelHeadlines).ChannelId == channelId)
					i.Select(); //scrolls to the channel
		}

		private void AddNoNewsMessage(FontGroup fontGroup)
		{
			new Html(this, Resources.NoNewsAtThisTime, Fonts.Tahoma8,
				false, ParagraphAlignment.Centered);
		}
	}
}

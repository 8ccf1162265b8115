using System;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Books;
using RALVOVIA.Databases;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Headline listing for a channel.
	/// </summary>
	public class ChannelHeadlines : MultiFragment
	{
		int mChannelId;

		/// <summary>
		/// Draws the channel title between two 4-unit gaps scaled for the display DPI, then either
		/// one headline per news item or a single no-news note when the channel has none. The book
		/// opens at the page of the headline of focusNewsId.
		/// </summary>
		public ChannelHeadlines (MultiFragment container, NewsChannel channel, int focusNewsId) : base (container)
		{
			mChannelId = channel.Id;
			Book book = Book;

			book.Region.AddVerticalSpace (Utils.AdjustToDpi (book.GraphicsForMeasurements, 4));
			new Html (this, channel.Title, Fonts.Tahoma10, true, ParagraphAlignment.Center);
			book.Region.AddVerticalSpace (Utils.AdjustToDpi (book.GraphicsForMeasurements, 4));

			RecordList<News> newsList = channel.News;
			
			if (newsList.Count == 0) AddNoNewsMessage (Fonts.Tahoma8);
			else
			{
				foreach (News news in newsList)
				{
					NewsHeadline newsHeadline = new NewsHeadline (this, news);
					if (news.Id == focusNewsId) book.PageNumber = newsHeadline.PageNumber;
					book.Region.AddVerticalSpace (Utils.AdjustToDpi (book.GraphicsForMeasurements, 4));
				}
			}


		}

		/// <summary>
		/// Gets this chennel's id.
		/// </summary>
		public int ChannelId
		{
			get { return mChannelId; }
		}

		/// <summary>
		/// Defines wether or not this channel headlilnes are splittable (to be handled in two pages).
		/// </summary>
		public override bool Splittable
		{



			
			
			// The title is added first, so any fragment past index 0 is content that can go onto a
			// following page.
			get
			{
				if (Fragments.Count < 2) return false;
				if (Fragments.Count > 2) return true;

				// Fragments.Coun == 2.  It depends on wether the last fragment is empty, meaning no space in last page.
				Fragment last = Fragments[Fragments.Count - 1];
				// if RectangleF is Empty. The fragment wasn't drawn. Only happens when there's no space in last page.
				if (last.RectangleF.IsEmpty) return false;
				return true;
			}
		}

		public override void Select ()
		{
			// Skips the title at index 0. With fewer than two fragments there is nothing to
			// select.
			if (Fragments.Count >= 2) Fragments[1].Select ();
		}

		private void AddNoNewsMessage (FontGroup fontGroup)
		{
			new Html (this, Resources.NoNewsAtThisTime, Fonts.Tahoma8, false, ParagraphAlignment.Center);
		}
	}
}

/*
 * Lays out a page of channel search results passed to the constructor, with one
 * ChannelSearchFragment per result, and exposes the created fragments through
 * ChannelSearchFragments. A result whose fragment constructor throws is skipped silently. When the
 * book ends up with no fragments, a centered no-results message is shown instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times
{
	public class ChannelSearchBook : Book
	{
		private ChannelSearchResult[] mResults;
		
		private List<ChannelSearchFragment> mChannelSearchFragments = new List<ChannelSearchFragment>();
		
		public ChannelSearchBook(ChannelSearchResult[] results)
		{
			mResults = results;
		}
		
		protected override Rectangle GetPageRect(Rectangle bookRect)
		{
			// The page is inset 7 pixels on each side. For example, a 240-wide book gives a
			// 226-wide page starting at X + 7.
			return new Rectangle(bookRect.X + 7, bookRect.Y, bookRect.Width - 14, bookRect.Height);
		}
		
		public List<ChannelSearchFragment> ChannelSearchFragments
		{
			get
			{
				return mChannelSearchFragments;
			}
		}
		
		protected override void Build()
		{
			// The search ran before (AddChannelsOnlineDialog); the book lists its results.
			{
		        foreach (ChannelSearchResult channelSearchResult in mResults)
				{
					try
					{
						ChannelSearchFragment frag = new ChannelSearchFragment(this, channelSearchResult);
						mChannelSearchFragments.Add(frag);
					}
					catch(Exception)
					{
					}
				}
				
				if (Fragments.Count == 0)
				{
					new Html(this, Resources.NoResultsFound, Fonts.Tahoma8, false, ParagraphAlignment.Center);
				}
			}
		}
	}
}

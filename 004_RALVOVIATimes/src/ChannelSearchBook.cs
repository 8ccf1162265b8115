using System;
using System.Collections.Generic;
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.NewsAgent.NewsEngine;

namespace RALVOVIA.Times
{
	public class ChannelSearchBook : Book
	{
		private string mSearchWords;
		
		private List<ChannelSearchFragment> mChannelSearchFragments = new List<ChannelSearchFragment>();
		
		public ChannelSearchBook(string searchWords)
		{
			mSearchWords = searchWords;
		}
		
		protected override Rectangle GetPageRect(Rectangle bookRect)
		{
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
			using(ChannelSearch channelSearch = new ChannelSearch())
			{
		        foreach (ChannelSearchResult channelSearchResult in channelSearch.Search(mSearchWords))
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

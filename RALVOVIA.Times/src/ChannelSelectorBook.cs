/*
 * Builds a checklist page of one news section's channels, reports the channel behind the selected
 * fragment, and tells whether any listed channel is checked. Channels with InternalCode 0 are
 * always listed. Internal ones appear only for "en" or "fr" when the matching Options flag is set.
 * With nothing listed, a centered no-sources message is shown.
 */
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Books;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times
{
	public class ChannelSelectorBook : Book
	{
		private NewsSection mSection;
		
		public ChannelSelectorBook(NewsSection section)
		{
			mSection = section;
		}

		public NewsChannel SelectedNewsChannel
		{
			get
			{
				Fragment fragment = this.SelectedFragment;
				// With no selection there is no record lookup, and the property returns null.
				if (fragment == null)
				{
					return null;
				}
				
				// What gets selected is the channel's checkbox title, inside its ChannelSelectorFragment.
				return NewsSession.Database.GetRecord<NewsChannel>(((ChannelSelectorFragment)fragment.Container).ChannelId);
			}
		}

		/// <summary>
		/// Only direct ChannelSelectorFragment children are examined, so a page holding just the
		/// no-sources message returns false.
		/// </summary>
		public bool AtLeastOneChannelChecked()
		{
			foreach (Fragment fragment in this.Fragments)
			{
				if (fragment is ChannelSelectorFragment)
				{
					if (((ChannelSelectorFragment)fragment).Checked)
						return true;
				}
			}
			return false;
		}

		protected override Rectangle GetPageRect(Rectangle bookRect)
		{
			return new Rectangle(bookRect.X + 7, bookRect.Y, bookRect.Width - 14, bookRect.Height);
		}

		protected override void Build()
		{
			foreach (NewsChannel channel in mSection.SortedNewsChannel)
			{
				if (channel.InternalCode == 0) // Standard channel
				{
					new ChannelSelectorFragment(this, channel);
				}
				else // Internal channel
				{
					// Internal channels in any language other than "en" or "fr" fall to the
					// default case and are never listed.
					switch (channel.Language)
					{
						case "en":
							if (Options.SpeaksEnglish)
							{
								new ChannelSelectorFragment(this, channel);
							}
							break;

						case "fr":
							if (Options.SpeaksFrench)
							{
								new ChannelSelectorFragment(this, channel);
							}
							break;
							
						default:
							break;
					}
				}
			}
			
			if (Fragments.Count == 0)
			{
				new Html(this, Resources.NoNewsSources, Fonts.Tahoma8, false, ParagraphAlignment.Center);
			}
		}
	}
}

/*
 * Shows one news channel as a selectable row: the title is laid out as text, the total and unread
 * counts are painted at the right edge, and a click raises OnChannelSelect with the channel id.
 * The counts are copied from the channel when the row is built.
 */
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Databases;

namespace RALVOVIA.Times
{
	public class ChannelEntry : MultiFragment
	{
		const float NEW_QTY_WIDTH = 48f;
		const float QTY_WIDTH = 44f;

		static readonly Color HILITE_COLOR = Color.FromArgb(220, 50, 40);

		// ----------
		int mChannelId;
		int mNewNewsQty;
		int mNewsQty;

		public event OnChannelSelectDelegate OnChannelSelect;

		public delegate void OnChannelSelectDelegate(int channelId);

		public ChannelEntry(MultiFragment container, NewsChannel channel)
			: base(container)
		{
			mChannelId = channel.Id;
			mNewNewsQty = channel.NewNewsQty;
			mNewsQty = channel.NewsQty;

			Book book = Book;

			var region = book.Region;
			// The right indent grows by 2*48 + 2*44 = 184 only while the title is built, so the
			// title stops short of the area where Draw paints the counts.
			region.RightIndent += (2 * NEW_QTY_WIDTH + 2 * QTY_WIDTH);

			new Html(this, channel.Title, Fonts.Tahoma8, false, ParagraphAlignment.Left);

			region.RightIndent -= (2 * NEW_QTY_WIDTH + 2 * QTY_WIDTH);

			Rectangle rect = Rectangle;
			rect.X = book.PageRectangle.X;
			rect.Width = book.PageRectangle.Width;

			Rectangle = rect;
		}

		public override void Draw(Graphics g, System.Drawing.Rectangle clipRect
			, int verticalOffset)
		{
			base.Draw(g, clipRect, verticalOffset);

			Rectangle r = Rectangle;
			r.Offset(0, verticalOffset + 2);

			Utils.DrawString(g, mNewsQty + " news", Fonts.Tahoma7.Regular, Color.Black, r, Alignment.TopRight, false);

			if (mNewNewsQty != 0)
			{
				// Moving X left keeps the width, so right alignment puts the unread count to the
				// left of the total instead of on top of it.
				r.X -= (int) Utils.AdjustToDpi(g, QTY_WIDTH);
				Utils.DrawString(g, mNewNewsQty.ToString() + " unread", Fonts.Tahoma7.Regular, HILITE_COLOR, r, Alignment.TopRight, false);
			}
		}

		public override void DoClickAction()
		{
			if (OnChannelSelect != null)
				OnChannelSelect(mChannelId);
		}

		public override bool Selectable
		{
			get { return true; }
		}

		public override bool Splittable
		{
			get { return false; }
		}
	}
}

/*
 * Represents one channel as a checkbox row. The constructor lays out the title and an optional
 * description indented past the checkbox, then stretches the row to the full page width, and Draw
 * paints the checkbox before the text. Clicks right of the indent select the row, and other clicks
 * go to base handling. The click action toggles the checked state and saves it to the channel
 * record, first asking for confirmation when unchecking a channel that still has news.
 */
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Databases;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Windows.Forms;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
	public class ChannelSelectorFragment : MultiFragment
	{
		private const float INDENT = 15.0f;
		private const int CHECKBOX_SIZE = 12;
		
		private int mChannelId;
		private bool mChecked;

		public ChannelSelectorFragment(MultiFragment container, NewsChannel channel) : base(container)
		{
			mChannelId = channel.Id;
			// mChecked is copied from the record here, and after that only DoClickAction changes
			// it.
			mChecked = channel.Selected;
			
			FontGroup boldFontGroup = Options.UseLargeFonts ? Fonts.Tahoma9 : Fonts.Tahoma8;
			FontGroup lightFontGroup = Options.UseLargeFonts ? Fonts.Tahoma8 : Fonts.Tahoma7;

			Book book = base.Book;

			book.Region.AddVerticalSpace(Utils.AdjustToDpi(book.GraphicsForMeasurements, 2.0f));

			// Items
			book.Region.LeftIndent += Utils.AdjustToDpi(book.GraphicsForMeasurements, INDENT);
			
			Html htmlTitle = new Html(this, channel.Title, boldFontGroup, true, ParagraphAlignment.Left);
			
			Html htmlDescription = new Html(this, channel.Description, lightFontGroup, false, ParagraphAlignment.Justify);
			// A description that lays out to an empty rectangle is removed, so the row keeps no
			// blank child.
			if (htmlDescription.Rectangle.IsEmpty)
			{
				base.Fragments.Remove(htmlDescription);
			}
			
			// The indent is removed by the same DPI-adjusted amount, so later fragments start at
			// the original margin.
			book.Region.LeftIndent -= Utils.AdjustToDpi(book.GraphicsForMeasurements, INDENT);
			
			book.Region.AddVerticalSpace(Utils.AdjustToDpi(book.GraphicsForMeasurements, 2.0f));

			// The row spans the whole page width, so the checkbox at its left edge and clicks
			// anywhere across the row fall inside it.
			Rectangle rect = this.Rectangle;
			rect.X = book.PageRectangle.X;
			rect.Width = book.PageRectangle.Width;
			this.Rectangle = rect;
		}

		public int ChannelId
		{
			get
			{
				return mChannelId;
			}
		}

		public bool Checked
		{
			get
			{
				return mChecked;
			}
		}
		
		public override void Draw(Graphics g, Rectangle clipRect, int verticalOffset)
		{
			Rectangle rect = this.Rectangle;
			rect.Offset(0, verticalOffset);
			// The checkbox is a fixed 12-pixel square at the row's top-left corner and is not
			// DPI-adjusted, unlike the indent.
			rect.Width = CHECKBOX_SIZE;
			rect.Height = CHECKBOX_SIZE;
			RALVOVIA.Windows.Forms.Utils.DrawCheckBox(g, rect, mChecked ? CheckState.Checked : CheckState.Unchecked);
				
			base.Draw(g, clipRect, verticalOffset);
		}
		
		public override bool Splittable
		{
			get
			{
				return false;
			}
		}
		
		public override bool Selectable
		{
			get
			{
				return true;
			}
		}
		
		public override void DoClickAction()
		{
			NewsChannel channel = Globals.Database.GetRecord<NewsChannel>(mChannelId);
			
			// Confirmation is asked only when unchecking a channel that has news. Declining
			// returns before the state or the record changes.
			if (mChecked && channel.News.Count > 0)
			{
				if (ShowDeleteMessage() != DialogResult.Yes)
				{
					return;
				}
			}
			
			// The local flag is flipped first, then the row is redrawn and the same value is
			// written to the record and saved.
			mChecked = !mChecked;
			Invalidate();
			channel.Selected = mChecked;
			channel.Update();
		}

		public override void Click(int x, int y)
		{
			// Points past the DPI-adjusted INDENT, where the text begins, select the row. Points
			// over the checkbox strip go to base.Click.
			if (x > this.Rectangle.Left + (int)Utils.AdjustToDpi(Book.GraphicsForMeasurements, INDENT))
			{
				this.Select();
			}
			else
			{
				base.Click(x,y);
			}
		}
		
		private DialogResult ShowDeleteMessage()
		{
			Cursor.Current = null;
			// The default button is No (Button2), so accepting the default keeps the channel
			// active.
			DialogResult confirm = MessageBox.Show(
				"Do you want to deactivate this news source and delete all its current news?",
				"Deactivate News Source?",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2);

			return confirm;
		}
	}
}

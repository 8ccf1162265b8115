/*
 * Draws a clickable, unsplittable row for one news section. The constructor lays out the section
 * title with 92 units reserved on the right, then widens the row to the full page width. Draw
 * fills that reserved space with the total and unread counts when the refresh progress is exactly
 * 1.0, and with a progress bar otherwise. HandleSectionRefresh replaces the cached counts and
 * progress and invalidates, so the next Draw shows them. Clicking the row opens a SectionBook for
 * the section.
 */
using System.Drawing;
using RALVOVIA.Databases;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Books;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
	{
	public class SectionEntry: MultiFragment
		{
		#region Constants

		private const float NEW_QTY_WIDTH = 48.0f;
		/// <summary>
		/// Horizontal shift, before DPI adjustment, that places the unread label to the left of the
		/// total count.
		/// </summary>
		private const float QTY_WIDTH = 44.0f;
		private static readonly Color HILITE_COLOR = Color.FromArgb( 220, 50, 40 );

		#endregion

		#region Private

		private int mSectionId;
		private int mNewNewsQty;
		private int mNewsQty;
		private float mRefreshProgress;
		#endregion
	
		public SectionEntry( MultiFragment container, NewsSection section ) : base( container )
			{
			mSectionId = section.Id;
			mNewNewsQty = section.NewNewsQty;
			mNewsQty = section.NewsQty;
			mRefreshProgress = Globals.Session.GetSectionRefreshProgress( section.Id );

			Book book = this.Book;
			// The indent is raised only while the title is created and restored straight away, so
			// later fragments keep their margins.
			book.Region.RightIndent += 92.0f;
			new Html( this, section.Title, Fonts.Tahoma8, false, ParagraphAlignment.Left );
			book.Region.RightIndent -= 92.0f;

			// Rectangle is a struct, so a copy is changed and then assigned back.
			Rectangle r = Rectangle;
			r.X = book.PageRectangle.X;
			r.Width = book.PageRectangle.Width;
			Rectangle = r;
			}

		public int SectionId { get { return this.mSectionId; } }
		
		public void HandleSectionRefresh( NewsSection section, float progress )
			{
			mSectionId = section.Id;
			mNewNewsQty = section.NewNewsQty;
			mNewsQty = section.NewsQty;
			mRefreshProgress = progress;
			Invalidate();
			}

		public override void Draw( Graphics g, Rectangle clipRect, int verticalOffset )
			{
			base.Draw (g, clipRect, verticalOffset);

			Rectangle r = this.Rectangle;

			// This is exact float equality: 0.999 still shows the bar, not the counts.
			if ( mRefreshProgress == 1.0f )
				{
				r.Offset(0, verticalOffset + 2);
				Utils.DrawString( g, mNewsQty + " news", Fonts.Tahoma7.Regular, Color.Black, r, Alignment.TopRight );
				if ( mNewNewsQty != 0 )
					{
					// Moving X left while keeping the width moves the right edge too, so TopRight
					// alignment puts the unread text left of the count.
					r.X -= (int) Utils.AdjustToDpi( g, QTY_WIDTH );
					Utils.DrawString( g, mNewNewsQty + " unread", Fonts.Tahoma7.Regular, HILITE_COLOR, r, Alignment.TopRight );	
					}
				}
			else
				{
				r.Offset( 0, verticalOffset );
				// The bar covers the rightmost 92 units (DPI-adjusted) and is one Tahoma8 line
				// tall.
				int width = (int)Utils.AdjustToDpi( g, 92.0f );
				r.X = r.Right - width;
				r.Width = width;				
				r.Height = (int) g.MeasureString(" ", Fonts.Tahoma8.Regular).Height;
				PaintProgressBar( g, r, mRefreshProgress );
				}
			}

		public override void DoClickAction()
			{
			Globals.NewspaperControl.Book = new SectionBook( mSectionId );
			}
	
		public override bool Selectable
			{
			get
				{
				return true;
				}
			}

		public override bool Splittable
			{
			get
				{
				return false;
				}
			}	

		private void PaintProgressBar( Graphics g, Rectangle r, float progress )
			{
			// Clamps the value to 0..1, so for example 1.3 draws as a full bar labelled 100%.
			if ( progress > 1.0f )
				progress = 1.0f;
			if ( progress < 0.0f )
				progress = 0.0f;

			// paint borde
			using ( Pen p = new Pen( Color.Black ) )
				g.DrawRectangle( p, r.X, r.Y, r.Width - 1, r.Height - 1 );
		
			Rectangle q = r;
			q.Inflate( -2, -2 );
			// Example: progress 0.5 on a 92-pixel bar gives a 46-pixel fill.
			q.Width = (int) ( r.Width * progress  );
			using ( Brush b = new SolidBrush( HILITE_COLOR ) )
				g.FillRectangle( b, q );

			// Truncates rather than rounds: 0.999 shows "99%".
			int value = (int) ( progress * 100.0f );
			Utils.DrawString( g, value + "%", Fonts.Tahoma7.Regular, Color.Black, r, Alignment.MiddleCenter ); 
			}
		}
	}

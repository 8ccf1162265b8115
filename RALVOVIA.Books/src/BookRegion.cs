/*
 * Tracks a layout cursor that flows text and floated images down a run of fixed-height pages. mY
 * is an absolute vertical position across all pages (page n covers n*PageHeight up to
 * (n+1)*PageHeight), and xText is the horizontal position on the current line. Left- and
 * right-aligned images narrow the text margins until mY passes their bottoms. Requests for text
 * and image space go through CheckOverflow, which raises OnOverflow when a block would cross into
 * another page and lets the handler move mY.
 */
using System;
using System.Drawing;

namespace RALVOVIA.Books
{
    public class BookRegion
    {
        public event OnOverflowDelegate OnOverflow;

		private int mLeft, mPageWidth, mPageHeight, mPageNo;

		/// <summary>
		/// hText is the height of the last text rectangle, which CarriageReturn uses as the line
		/// advance; the image edges and bottoms describe the floats that narrow the text margins.
		/// </summary>
		private float mY, mLeftImageRight, mLeftImageBottom, mRightImageLeft, mRightImageBottom,
			xText, hText, mLeftIndent, mRightIndent;

		public int PageHeight { get { return mPageHeight; } }

		public int PageWidth { get { return mPageWidth; } }

		public int PageQuantity { get { return mPageNo + 1; } }

		public BookRegion(int left, int pageWidth, int pageHeight)
        {
			mLeft = left;
			mPageWidth = pageWidth;
			mPageHeight = pageHeight;

			mPageNo = 0;
			mY = 0;

			mLeftImageRight = left;
			xText = 0;
			mRightImageLeft = left + pageWidth;
			mLeftImageBottom = mY;
			mRightImageBottom = mY;
			hText = 0;
		}

		public float TextWidth { get { return TextRightMargin - TextLeftMargin - mLeftIndent - mRightIndent; } }

		public float RemainingTextWidth { get { return TextRightMargin - xText - mRightIndent; } }

		public float LeftIndent
		{
			get { return mLeftIndent; }
			set
			{
				// Raising the indent pushes a cursor that sits left of the new line start up to
				// it; lowering it leaves the cursor where it is.
				if (xText < TextLeftMargin + value) xText = TextLeftMargin + value;
				mLeftIndent = value;
			}
		}

		public float Height { get { return mY; } }
		public float RightIndent
		{
			get { return mRightIndent; }
			set
			{
				// If the cursor already lies past the narrowed right limit, the current line is
				// ended and the cursor goes back to the line start.
				if (xText > TextRightMargin - value)
				{
					CarriageReturn();
					xText = TextLeftMargin + mLeftIndent;
				}
				mRightIndent = value;
			}
		}

		public RectangleF GetTextRectangle(float width, float height)
		{
			// A width wider than what remains on the line starts a new line first; the overflow
			// check may then move mY before the rectangle is built from it.
			if (width > RemainingTextWidth) CarriageReturn();

			CheckOverflow(height);
			RectangleF areaText = new RectangleF(xText, mY, width, height);
			xText += width;
			hText = height;
			return areaText;
		}

		public RectangleF GetTextRectangle(float height)
		{
			if (RemainingTextWidth == 0) CarriageReturn();
			RectangleF areaText = GetTextRectangle(RemainingTextWidth, height);
			// Takes the rest of the line, then moves down by the full height, which also resets
			// xText to the line start.
			AddVerticalSpace(height);
			return areaText;
		}

		public RectangleF GetLeftAlignedRectangle(float width, float height)
        {
			CarriageReturn();
			CheckOverflow(height);

			// Text on the following lines starts at the image's right edge until mY passes
			// mLeftImageBottom, as TextLeftMargin checks.
			mLeftImageRight = mLeft + width;
			mLeftImageBottom = mY + height;
			xText = mLeftImageRight;
			return new RectangleF(mLeft, mY, width, height);
		}

		public RectangleF GetRightAlignedRectangle(float width, float height)
		{
			if (RemainingTextWidth < width) CarriageReturn();
			CheckOverflow(height);

			mRightImageLeft = mLeft + mPageWidth - width;
			mRightImageBottom = mY + height;
			return new RectangleF(mRightImageLeft, mY, width, height);
		}

		public void AddVerticalSpace(float value)
		{
			mY += value;
			// Clamps to the bottom of the current page: with page height 100 on page 0, mY 95 plus
			// 10 stops at 100.
			int limit = (mPageNo + 1)*mPageHeight;
			if (mY > limit) mY = limit;
			xText = TextLeftMargin + mLeftIndent;
		}

		public void CarriageReturn()
        {
			// A cursor already at the line start means nothing was placed on this line, so no
			// blank line is added.
			if (xText != TextLeftMargin + mLeftIndent)
            {
				mY += hText;
				xText = TextLeftMargin + mLeftIndent;
			}
		}

		public void GotoClearLine()
        {
			mY = Math.Max(mY, Math.Max(mLeftImageBottom, mRightImageBottom));
			xText = TextLeftMargin + mLeftIndent;
		}

		public BookRegion Clone()
        {
			// The copy carries position, float and page state; indents and event subscribers are
			// not carried over.
			return new BookRegion(mLeft, mPageWidth, mPageHeight) { mY = mY, mLeft = mLeft, mLeftImageRight = mLeftImageRight, mLeftImageBottom = mLeftImageBottom, mRightImageLeft = mRightImageLeft, mRightImageBottom = mRightImageBottom, xText = xText, hText = hText, mPageNo = mPageNo };
        }

		public void CopyFromClone(BookRegion clone)
        {
            // Restores position, float and page state in place, so this instance keeps its own
            // indents and OnOverflow subscribers.
            mLeft = clone.mLeft;
            mPageWidth = clone.mPageWidth;
            mPageHeight = clone.mPageHeight;

            mY = clone.mY;
			mLeftImageRight = clone.mLeftImageRight;
			mLeftImageBottom = clone.mLeftImageBottom;
			mRightImageLeft = clone.mRightImageLeft;
			mRightImageBottom = clone.mRightImageBottom;
			xText = clone.xText;
			hText = clone.hText;
			mPageNo = clone.mPageNo;
		}

		private bool CheckOverflow(float height)
        {
			if (height == 0) return false;

			// Finds the page of the block's last unit: page height 100, mY 90 and height 20 give
			// ceil(110)-1 = 109, and 109/100 = page 1, so the block crosses out of page 0.
			int newPageNo = (int)Math.Ceiling(mY + height) - 1;
			newPageNo /= mPageHeight;
			if (newPageNo != mPageNo)
			{
				// Without a handler mPageNo stays unchanged and only true is returned.
				if (OnOverflow != null)
				{
					mPageNo = newPageNo;
					float increment = OnOverflow(mPageNo * mPageHeight);
					// A zero return snaps mY to the new page top; any other value is added to the
					// current mY.
					mY = (increment == 0) ? mPageNo*mPageHeight : mY + increment;
				}
				return true;
			}
			return false;
		}


		/// <summary>
		/// While mY is still within a left float, lines start at the image's right edge instead of
		/// the region's left edge.
		/// </summary>
		private float TextLeftMargin { get { return (mY > mLeftImageBottom) ? mLeft : mLeftImageRight; } }

		private float TextRightMargin { get { return (mY > mRightImageBottom) ? mLeft + mPageWidth : mRightImageLeft; } }
		/// <summary>
		/// The handler receives the Y where the new page starts and returns an offset for mY, zero
		/// meaning the page top.
		/// </summary>
		public delegate float OnOverflowDelegate(float newPageY);
	}
}

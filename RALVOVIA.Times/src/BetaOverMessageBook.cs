/*
 * Shows a fixed message page. The constructor sets the header texts from resources, Build lays out
 * a large title and an HTML body, and the page uses a set header image and no left menu.
 */
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	public class BetaOverMessageBook : NewspaperBook
	{
		public BetaOverMessageBook()
		{
			this.Title = Resources.BetaOverHeaderLeft;
			this.Subtitle = Resources.BetaOverHeaderRight;
		}

		protected override void Build()
		{
			this.Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 34));
			// Title size scales with the page height. For example, a 234-pixel rectangle gives
			// (234 - 34) * 0.25 = 50.
			int titleFontSize = (int)((Rectangle.Height - 34) * 0.25);
			new Title(this, Resources.BetaOverTitle, titleFontSize, Fonts.Tahoma8);

			new Html(this, Resources.BetaOverMsg, Fonts.Tahoma8);
		}

		protected override Bitmap CreateHeaderImage()
		{
			return HeaderImages.GetLinguisticHeader("geneFP");
		}	

		#region Navigation

		public override A6MenuItem CreateLeftMenu()
		{
			return null;
		}
		#endregion Navigation
	}
}

using System;
using System.Drawing;
using System.Reflection;
using RALVOVIA.Books;

namespace RALVOVIA.Times.Books
	{
	public class AboutBook : NewspaperBook
		{
		public AboutBook()
			{
			Title = "About Section";
			Subtitle = "";
			}

		protected override Bitmap CreateHeaderImage()
			{
			// "ImgAbouSM" is the small variant.
			return Resources.ImgAbou;
			}

		protected override Bitmap CreateSmallHeaderImage()
			{
			return Resources.ImgAbouSM;
			}
		
		protected override void Build()
			{
			// Shown as "Beta 4, Build " plus the executing assembly's four-part version.
			Version version = Assembly.GetExecutingAssembly().GetName().Version;

			// Spacing values are given at 96 dpi and scaled by AdjustToDpi. For example, 42
			// becomes 84 at 192 dpi.
			Region.AddVerticalSpace( Utils.AdjustToDpi( GraphicsForMeasurements, 42 ) );
			// The Html objects are not stored, so passing this as the container is what places
			// them, and their order here is their order on the page.
			new Html( this, Resources.EditorInChief, Fonts.Tahoma8, true , ParagraphAlignment.Center );
			new Html( this, Utils.GetOwnerName(), Fonts.Tahoma10, false , ParagraphAlignment.Center );
			Region.AddVerticalSpace( Utils.AdjustToDpi( GraphicsForMeasurements, 8 ) );

			new Html( this, Resources.SoftwareDesign, Fonts.Tahoma8, true , ParagraphAlignment.Center );
			new Html( this, Resources.LanraRiaInc, Fonts.Tahoma10, false , ParagraphAlignment.Center );
			new Html( this, "<a href=\"www.newsdesk.example\">www.newsdesk.example</a", Fonts.Tahoma10, false , ParagraphAlignment.Center );
			Region.AddVerticalSpace( Utils.AdjustToDpi( GraphicsForMeasurements, 8 ) );
			
			new Html( this, "version", Fonts.Tahoma8, true , ParagraphAlignment.Center );
			new Html( this, "Beta 4, Build " + version.ToString(), Fonts.Tahoma10, false , ParagraphAlignment.Center );
			Region.AddVerticalSpace( Utils.AdjustToDpi( GraphicsForMeasurements, 8 ) );
			
			new Html( this, "copyright", Fonts.Tahoma8, true , ParagraphAlignment.Center );
			new Html( this, Resources.LanraRiaInc, Fonts.Tahoma10, false , ParagraphAlignment.Center );
			new Html( this, Resources.AllRightsReserved, Fonts.Tahoma10, false , ParagraphAlignment.Center );
			}

		}
	// end of class
	}

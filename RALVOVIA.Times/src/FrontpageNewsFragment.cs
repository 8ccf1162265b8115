/*
 * A front-page news block: a MultiFragment that creates an optional left-aligned image fragment,
 * then the HTML text fragment, each with itself as their container.
 */
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.NewsAgent;
using RALVOVIA.NewsAgent.NewsEngine;

namespace RALVOVIA.Times
{
	public class FrontpageNewsFragment : MultiFragment
	{
		public FrontpageNewsFragment (MultiFragment container, string text, Image image, FontGroup fontGroup) : base (container)
		{
			if (image != null)
			{
				new ImageFragment (this, image, ImageAlignment.Left);
			}
			
			new Html (this, text, fontGroup);
		}
	}
}

/*
 * Builds an italic, unsplittable HTML line that shows a news item's date, short time and optional
 * author, using the current UI culture's patterns.
 */
using System;
using RALVOVIA.Books;
using System.Globalization;

namespace RALVOVIA.Times.Books
	{
	public class NewsDateAuthorFragment : Html
		{
		public NewsDateAuthorFragment( MultiFragment container, DateTime dateTime, string author, ParagraphAlignment alignment ) : 
			base( container, DateAuthorToString( dateTime, author ), Fonts.NewsFontGroup, false, alignment )
			{
			}

		public static string DateAuthorToString( DateTime dateTime, string author )
			{
			DateTimeFormatInfo dtfi = CultureInfo.CurrentUICulture.DateTimeFormat;
			// Shortens month and weekday names. For example, "dddd, MMMM d, yyyy" becomes "ddd,
			// MMM d, yyyy", so a date prints as "Mon, Jan 5, …" instead of spelling the names out.
			string longDatePattern = dtfi.LongDatePattern.Replace("MMMM", "MMM").Replace("dddd", "ddd");
			string shortTimePattern = dtfi.ShortTimePattern;
			string date = dateTime.ToString( longDatePattern );
			string time = dateTime.ToString( shortTimePattern );
			// An empty author leaves out the third comma-separated part.
			if ( author == "")
				return String.Format( "<i>{0}, {1}</i>", date, time );
			else
				return String.Format( "<i>{0}, {1}, {2}</i>", date, time, author );
			}

		public override bool Splittable
			{
			get
				{
				return false;
				}
			}
		}
	}
